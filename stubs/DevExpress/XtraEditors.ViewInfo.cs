// Stand-in for DevExpress.XtraEditors.Registrator / .ViewInfo / .Drawing and
// DevExpress.Utils.Drawing / .Paint: editor class registration, view infos (value -> display
// text and bounds) and painters that draw an editor's look with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Registrator
{
	/// <summary>Names one kind of editor with its control, settings, view info and painter classes.</summary>
	public partial class EditorClassInfo
	{
		public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType,
			BaseEditPainter painter, bool designTimeVisible, Image image)
		{
			Name = name; EditorType = editorType; RepositoryType = repositoryType; ViewInfoType = viewInfoType;
			Painter = painter; DesignTimeVisible = designTimeVisible; Image = image;
		}
		public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType,
			BaseEditPainter painter, bool designTimeVisible)
			: this(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, null) { }
		public string Name { get; private set; }
		public Type EditorType { get; private set; }
		public Type RepositoryType { get; private set; }
		public Type ViewInfoType { get; private set; }
		public BaseEditPainter Painter { get; private set; }
		public bool DesignTimeVisible { get; private set; }
		public Image Image { get; private set; }

		public RepositoryItem CreateRepositoryItem() { return (RepositoryItem)Activator.CreateInstance(RepositoryType, true); }
		public BaseEditViewInfo CreateViewInfo(RepositoryItem item)
		{
			return (BaseEditViewInfo)Activator.CreateInstance(ViewInfoType ?? typeof(TextEditViewInfo), new object[] { item });
		}
	}

	public partial class EditorClassInfoCollection
	{
		readonly Dictionary<string, EditorClassInfo> map = new Dictionary<string, EditorClassInfo>();
		public EditorClassInfo this[string name] { get { EditorClassInfo i; return name != null && map.TryGetValue(name, out i) ? i : null; } }
		public void Add(EditorClassInfo info) { map[info.Name] = info; }
		public bool Contains(string name) { return map.ContainsKey(name); }
		public int Count { get { return map.Count; } }
	}

	/// <summary>The registered editor kinds.</summary>
	public partial class EditorRegistrationInfo
	{
		static EditorRegistrationInfo def;
		readonly EditorClassInfoCollection editors = new EditorClassInfoCollection();
		public static EditorRegistrationInfo Default
		{
			get
			{
				if (def == null)
				{
					def = new EditorRegistrationInfo();
					def.RegisterStandard();
				}
				return def;
			}
		}
		public EditorClassInfoCollection Editors { get { return editors; } }

		void RegisterStandard()
		{
			editors.Add(new EditorClassInfo("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit), typeof(TextEditViewInfo), new TextEditPainter(), true));
			editors.Add(new EditorClassInfo("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("ComboBox", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("MRUEdit", typeof(MRUEdit), typeof(RepositoryItemMRUEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("SpinEdit", typeof(SpinEdit), typeof(RepositoryItemSpinEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("MemoEdit", typeof(MemoEdit), typeof(RepositoryItemMemoEdit), typeof(MemoEditViewInfo), new MemoEditPainter(), true));
			editors.Add(new EditorClassInfo("CheckEdit", typeof(CheckEdit), typeof(RepositoryItemCheckEdit), typeof(TextEditViewInfo), new TextEditPainter(), true));
			editors.Add(new EditorClassInfo("ColorEdit", typeof(ColorEdit), typeof(RepositoryItemColorEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("DateEdit", typeof(DateEdit), typeof(RepositoryItemDateEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true));
			editors.Add(new EditorClassInfo("ProgressBar", typeof(ProgressBarControl), typeof(RepositoryItemProgressBar), typeof(TextEditViewInfo), new TextEditPainter(), true));
		}
	}
}

namespace DevExpress.XtraEditors.ViewInfo
{
	/// <summary>What an editor shows for a value, and where.</summary>
	public partial class BaseEditViewInfo
	{
		readonly AppearanceObject paintAppearance = new AppearanceObject();
		string displayText;

		public BaseEditViewInfo(RepositoryItem item)
		{
			Item = item;
			if (item != null) paintAppearance.Assign(item.Appearance);
		}
		public RepositoryItem Item { get; private set; }
		public object EditValue { get; set; }
		public Rectangle Bounds { get; set; }
		/// <summary>
		/// ClientRect and ContentRect are the whole Bounds in this stub. In DevExpress they leave
		/// out the border and, for button editors, the buttons, so text drawn here can run under
		/// where those would be.
		/// </summary>
		public Rectangle ClientRect { get { return Bounds; } }
		public virtual Rectangle ContentRect { get { return Bounds; } }
		public AppearanceObject PaintAppearance { get { return paintAppearance; } }
		public bool Focused { get; set; }

		/// <summary>The text for EditValue; computed once per value.</summary>
		public string DisplayText
		{
			get { return displayText ?? (displayText = GetDisplayText()); }
		}
		public void Refresh() { displayText = null; }

		protected virtual string GetDisplayText()
		{
			return Item != null ? Item.GetDisplayText(EditValue) : Convert.ToString(EditValue);
		}

		/// <summary>Size of a text drawn in the paint font, wrapped at maxWidth.</summary>
		protected virtual Size CalcTextSizeCore(Graphics g, string text, int maxWidth)
		{
			SizeF s = g.MeasureString(text ?? "", paintAppearance.Font, Math.Max(1, maxWidth));
			return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
		}
	}

	public partial class TextEditViewInfo : BaseEditViewInfo
	{
		public TextEditViewInfo(RepositoryItem item) : base(item) { }
		public new RepositoryItemTextEdit Item { get { return base.Item as RepositoryItemTextEdit; } }
	}

	public partial class ButtonEditViewInfo : TextEditViewInfo
	{
		public ButtonEditViewInfo(RepositoryItem item) : base(item) { }
		public new RepositoryItemButtonEdit Item { get { return base.Item as RepositoryItemButtonEdit; } }
	}

	public partial class MemoEditViewInfo : TextEditViewInfo
	{
		public MemoEditViewInfo(RepositoryItem item) : base(item) { }
		public new RepositoryItemMemoEdit Item { get { return base.Item as RepositoryItemMemoEdit; } }
	}

	public partial class BaseListBoxViewInfo
	{
		/// <summary>Black or white, whichever reads better on the given colour.</summary>
		public static Color GetContrastColor(Color color)
		{
			int lum = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
			return lum > 128 ? Color.Black : Color.White;
		}
	}
}

namespace DevExpress.XtraEditors.Drawing
{
	/// <summary>What a painter draws on and with.</summary>
	public partial class ControlGraphicsInfoArgs
	{
		public ControlGraphicsInfoArgs(object viewInfo, GraphicsCache cache, Rectangle bounds)
		{
			ViewInfo = viewInfo; Cache = cache; Bounds = bounds;
		}
		public object ViewInfo { get; private set; }
		public GraphicsCache Cache { get; private set; }
		public Graphics Graphics { get { return Cache.Graphics; } }
		public DevExpress.Utils.Paint.XPaint Paint { get { return Cache.Paint; } }
		public Rectangle Bounds { get; private set; }
	}

	/// <summary>A button of a button editor that was pressed.</summary>
	public partial class EditorButtonObjectInfoArgs
	{
		public EditorButtonObjectInfoArgs(EditorButton button) { Button = button; }
		public EditorButton Button { get; private set; }
		public Rectangle Bounds { get; set; }
	}

	/// <summary>Draws an editor's value (used for grid cells).</summary>
	public partial class BaseEditPainter
	{
		public BaseEditPainter() { }

		/// <summary>
		/// This stub's Draw paints only the display text. DevExpress painters also paint the
		/// editor's background, border and, for button editors, the buttons.
		/// </summary>
		public virtual void Draw(ControlGraphicsInfoArgs info)
		{
			DrawContent(info);
		}

		protected virtual void DrawContent(ControlGraphicsInfoArgs info)
		{
			BaseEditViewInfo vi = info.ViewInfo as BaseEditViewInfo;
			if (vi == null) return;
			string text = vi.DisplayText;
			if (string.IsNullOrEmpty(text)) return;
			Color fore = vi.PaintAppearance.ForeColor.IsEmpty ? SystemColors.WindowText : vi.PaintAppearance.ForeColor;
			TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
			HorzAlignment ha = vi.PaintAppearance.TextOptions.HAlignment;
			if (ha == HorzAlignment.Center) flags |= TextFormatFlags.HorizontalCenter;
			else if (ha == HorzAlignment.Far) flags |= TextFormatFlags.Right;
			TextRenderer.DrawText(info.Graphics, text, vi.PaintAppearance.Font, vi.ContentRect, fore, flags);
		}
	}

	public partial class TextEditPainter : BaseEditPainter { }
	public partial class ButtonEditPainter : TextEditPainter { }
	public partial class MemoEditPainter : TextEditPainter { }
}

namespace DevExpress.Utils.Drawing
{
	/// <summary>A graphics surface with its paint helper.</summary>
	public partial class GraphicsCache : IDisposable
	{
		public GraphicsCache(Graphics g) : this(g, DevExpress.Utils.Paint.XPaint.Graphics) { }
		public GraphicsCache(Graphics g, DevExpress.Utils.Paint.XPaint paint) { Graphics = g; Paint = paint; }
		public GraphicsCache(PaintEventArgs e) : this(e.Graphics) { }
		public Graphics Graphics { get; private set; }
		public DevExpress.Utils.Paint.XPaint Paint { get; private set; }
		/// <summary>
		/// DevExpress's Dispose frees the pens, brushes and fonts that the cache created. This stub
		/// creates none, so it has nothing to free.
		/// </summary>
		public void Dispose() { } // the Graphics belongs to the caller
	}
}

namespace DevExpress.Utils.Paint
{
	/// <summary>Drawing helpers for the screen.</summary>
	public partial class XPaint
	{
		static readonly XPaint graphics = new XPaint();
		public static XPaint Graphics { get { return graphics; } }

		/// <summary>Draws a dotted focus frame in the given colours.</summary>
		public virtual void DrawFocusRectangle(System.Drawing.Graphics g, Rectangle r, Color foreColor, Color backColor)
		{
			ControlPaint.DrawFocusRectangle(g, r, foreColor, backColor);
		}
	}
}

namespace DevExpress.XtraEditors.ViewInfo
{
	/// <summary>A view info whose height depends on its content (the grid sizes rows with it).</summary>
	public interface IHeightAdaptable
	{
		int CalcHeight(GraphicsCache cache, int width);
	}
}
