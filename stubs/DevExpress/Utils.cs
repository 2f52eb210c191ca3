// Stand-in for DevExpress.Utils (appearance, formatting and alignment types) on plain
// Windows Forms / System.Drawing.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum DefaultBoolean { True, False, Default }
	public enum FormatType { None, Numeric, DateTime, Custom }
	public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }
	public enum WordWrap { Default, Wrap, NoWrap }
	public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
	[Flags]
	public enum StyleOptions { None = 0, StyleEnabled = 1, UseBackColor = 2, UseForeColor = 4, UseFont = 8, UseHorzAlignment = 16, UseVertAlignment = 32, UseWordWrap = 64, UseImage = 128, UseDrawFocusRect = 256, UseDrawEndEllipsis = 512 }

	/// <summary>How values are turned into text.</summary>
	public partial class FormatInfo
	{
		string formatString = "";
		public FormatInfo() { }
		public FormatType FormatType { get; set; }
		public string FormatString { get { return formatString; } set { formatString = value ?? ""; } }
		public IFormatProvider Format { get; set; }
		public bool IsEmpty { get { return FormatType == FormatType.None && formatString.Length == 0 && Format == null; } }
		public void Assign(FormatInfo info)
		{
			if (info == null) return;
			FormatType = info.FormatType; FormatString = info.FormatString; Format = info.Format;
		}
		public void Reset() { FormatType = FormatType.None; formatString = ""; Format = null; }

		/// <summary>Formats a value with this format (the value's own text when there is none).</summary>
		public virtual string GetDisplayText(object val)
		{
			if (val == null || val is DBNull) return "";
			ICustomFormatter custom = Format != null ? Format.GetFormat(typeof(ICustomFormatter)) as ICustomFormatter : null;
			if (custom != null) return custom.Format(formatString, val, Format);
			// Unlike DevExpress, which ignores FormatString while FormatType is None, this stub
			// goes on to apply a non-empty FormatString whatever the FormatType.
			if (FormatType == FormatType.None && formatString.Length == 0) return Convert.ToString(val);
			IFormattable f = val as IFormattable;
			if (f == null) return val.ToString();
			if (formatString.Length == 0) return f.ToString(null, Format);
			if (formatString.Contains("{")) return string.Format(Format, formatString, val);
			return f.ToString(formatString, Format);
		}
	}

	public partial class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
		public WordWrap WordWrap { get; set; }
		public Trimming Trimming { get; set; }
		public void Assign(TextOptions o) { HAlignment = o.HAlignment; VAlignment = o.VAlignment; WordWrap = o.WordWrap; Trimming = o.Trimming; }

		/// <summary>
		/// VAlignment, WordWrap and Trimming are not carried over, so grid cells are always centred
		/// vertically; DevExpress grids honour all of these text options.
		/// </summary>
		internal DataGridViewContentAlignment ToContentAlignment()
		{
			switch (HAlignment)
			{
				case HorzAlignment.Center: return DataGridViewContentAlignment.MiddleCenter;
				case HorzAlignment.Far: return DataGridViewContentAlignment.MiddleRight;
				case HorzAlignment.Near: return DataGridViewContentAlignment.MiddleLeft;
			}
			return DataGridViewContentAlignment.NotSet;
		}
	}

	public partial class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }
		public bool UseBorderColor { get; set; }
		public bool UseImage { get; set; }
	}

	/// <summary>Colours, font and text alignment of a visual element.</summary>
	public partial class AppearanceObject
	{
		Color backColor = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty, backColor2 = Color.Empty;
		Font font;
		readonly AppearanceOptions options = new AppearanceOptions();
		readonly TextOptions textOptions = new TextOptions();

		public AppearanceObject() { }
		public AppearanceObject(string name) { Name = name; }

		public string Name { get; set; }
		public Color BackColor { get { return backColor; } set { backColor = value; options.UseBackColor = !value.IsEmpty; OnChanged(); } }
		public Color BackColor2 { get { return backColor2; } set { backColor2 = value; OnChanged(); } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; options.UseForeColor = !value.IsEmpty; OnChanged(); } }
		public Color BorderColor { get { return borderColor; } set { borderColor = value; options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
		public Font Font { get { return font ?? Control.DefaultFont; } set { font = value; options.UseFont = value != null; OnChanged(); } }
		public int FontHeight { get { return Font.Height; } }
		public System.Drawing.Drawing2D.LinearGradientMode GradientMode { get; set; }
		public AppearanceOptions Options { get { return options; } }
		public TextOptions TextOptions { get { return textOptions; } }
		public HorzAlignment HAlignment { get { return textOptions.HAlignment; } }
		public Image Image { get; set; }

		public event EventHandler Changed;
		void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

		/// <summary>
		/// Unlike DevExpress Assign, this copy leaves out Image, GradientMode and the
		/// UseBorderColor and UseImage options.
		/// </summary>
		public void Assign(AppearanceObject a)
		{
			if (a == null) return;
			backColor = a.backColor; foreColor = a.foreColor; borderColor = a.borderColor; font = a.font; backColor2 = a.backColor2;
			options.UseBackColor = a.options.UseBackColor; options.UseForeColor = a.options.UseForeColor;
			options.UseFont = a.options.UseFont; options.UseTextOptions = a.options.UseTextOptions;
			textOptions.Assign(a.textOptions);
			OnChanged();
		}
		/// <summary>
		/// Only the colours and the font are cleared here; Options, TextOptions, Image and
		/// GradientMode keep their values, whereas DevExpress Reset restores all appearance
		/// settings.
		/// </summary>
		public void Reset() { backColor = foreColor = borderColor = backColor2 = Color.Empty; font = null; OnChanged(); }

		/// <summary>Applies the colours and font that are set to a grid cell style.</summary>
		internal void ApplyTo(DataGridViewCellStyle style)
		{
			if (!backColor.IsEmpty) style.BackColor = backColor;
			if (!foreColor.IsEmpty) style.ForeColor = foreColor;
			if (font != null) style.Font = font;
			DataGridViewContentAlignment al = textOptions.ToContentAlignment();
			if (al != DataGridViewContentAlignment.NotSet) style.Alignment = al;
		}
		internal void ApplyTo(Control c)
		{
			if (!backColor.IsEmpty) c.BackColor = backColor;
			if (!foreColor.IsEmpty) c.ForeColor = foreColor;
			if (font != null) c.Font = font;
		}
	}


	/// <summary>An old-style named view style (colours, font, alignment).</summary>
	public partial class ViewStyle : AppearanceObject
	{
		public ViewStyle() { }
		public ViewStyle(string name, string parentName, Font font, string fontName, StyleOptions options,
			bool useBackColor, bool useForeColor, bool useFont, HorzAlignment hAlignment, VertAlignment vAlignment,
			Image image, Color backColor, Color foreColor)
			: base(name)
		{
			if (font != null) Font = font;
			StyleOptions = options;
			TextOptions.HAlignment = hAlignment;
			TextOptions.VAlignment = vAlignment;
			Image = image;
			BackColor = backColor;
			ForeColor = foreColor;
		}
		public StyleOptions StyleOptions { get; set; }
	}
}
