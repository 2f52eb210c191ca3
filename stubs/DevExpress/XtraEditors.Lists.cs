// Stand-in for DevExpress.XtraEditors list controls, button and progress bar on plain Windows
// Forms: ListBoxControl on a ListBox, CheckedListBoxControl on a CheckedListBox, SimpleButton on
// a Button, ProgressBarControl drawn with System.Drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public partial class ListBoxDrawItemEventArgs : EventArgs
	{
		public ListBoxDrawItemEventArgs(Graphics g, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
		{
			Graphics = g; Appearance = appearance; Bounds = bounds; Item = item; Index = index; State = state;
		}
		public Graphics Graphics { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public Rectangle Bounds { get; private set; }
		public object Item { get; private set; }
		public int Index { get; private set; }
		public DrawItemState State { get; private set; }
		public bool Handled { get; set; }
	}
	public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

	/// <summary>A list box.</summary>
	public partial class ListBoxControl : ListBox, ISupportInitialize
	{
		readonly UserLookAndFeel lookAndFeel;
		readonly AppearanceObject appearance = new AppearanceObject();
		ListBoxDrawItemEventHandler drawItem;
		ToolTip toolTip;
		string toolTipText = "";

		public ListBoxControl() { lookAndFeel = new UserLookAndFeel(this); IntegralHeight = false; }

		/// <summary>
		/// The look-and-feel object is created here but never consulted when the list is drawn,
		/// whereas DevExpress uses it to choose the skin or paint style.
		/// </summary>
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public AppearanceObject Appearance { get { return appearance; } }
		/// <summary>
		/// BorderStyle is only stored in this stub, so the list keeps its ListBox border, unlike
		/// DevExpress, which draws the border that the chosen BorderStyles value names.
		/// </summary>
		public BorderStyles BorderStyle { get; set; }
		public int ItemCount { get { return Items.Count; } }
		/// <summary>
		/// HotTrackItems is only stored, and this stub never highlights the item under the mouse,
		/// unlike DevExpress, where setting it makes the hovered item look selected.
		/// </summary>
		public bool HotTrackItems { get; set; }

		SortOrder sortOrder = SortOrder.None;
		/// <summary>Keeps the items sorted by their text (ascending or descending), or in added order.</summary>
		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set
			{
				sortOrder = value;
				Sorted = value == SortOrder.Ascending;
				if (value == SortOrder.Descending)
				{
					object[] items = new object[Items.Count];
					Items.CopyTo(items, 0);
					Array.Sort(items, (a, b) => -string.Compare(GetItemText(a), GetItemText(b), StringComparison.CurrentCulture));
					BeginUpdate();
					Items.Clear();
					Items.AddRange(items);
					EndUpdate();
				}
			}
		}

		/// <summary>The tool tip shown over the list.</summary>
		public string ToolTip
		{
			get { return toolTipText; }
			set
			{
				value = value ?? "";
				if (value == toolTipText) return;
				toolTipText = value;
				if (toolTip == null) toolTip = new ToolTip();
				toolTip.SetToolTip(this, value);
			}
		}

		/// <summary>Lets the handler draw an item; DrawMode becomes owner-drawn while one is attached.</summary>
		public new event ListBoxDrawItemEventHandler DrawItem
		{
			// Owner-drawn items leave room for a 16-pixel image, as the handlers draw one.
			add { drawItem += value; DrawMode = DrawMode.OwnerDrawFixed; ItemHeight = Math.Max(ItemHeight, 18); }
			remove { drawItem -= value; if (drawItem == null) DrawMode = DrawMode.Normal; }
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (drawItem != null && e.Index >= 0 && e.Index < Items.Count)
			{
				ListBoxDrawItemEventArgs de = new ListBoxDrawItemEventArgs(e.Graphics, appearance, e.Bounds, Items[e.Index], e.Index, e.State);
				drawItem(this, de);
				if (de.Handled) return;
			}
			e.DrawBackground();
			if (e.Index >= 0 && e.Index < Items.Count)
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			e.DrawFocusRectangle();
		}

		/// <summary>The selected item (no value member is used).</summary>
		public new object SelectedValue { get { return SelectedItem; } set { SelectedItem = value; } }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing && toolTip != null) { toolTip.Dispose(); toolTip = null; }
			base.Dispose(disposing);
		}
	}

	/// <summary>The items of a checked list box, as CheckedListBoxItem objects.</summary>
	public partial class CheckedListBoxItemCollection : IEnumerable
	{
		readonly CheckedListBoxControl owner;
		internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { this.owner = owner; }
		CheckedListBox.ObjectCollection Base { get { return owner.BaseItems; } }

		public int Count { get { return Base.Count; } }
		public CheckedListBoxItem this[int index] { get { return (CheckedListBoxItem)Base[index]; } }
		public IEnumerator GetEnumerator() { return new ArrayList(Base).GetEnumerator(); }
		public int Add(CheckedListBoxItem item)
		{
			item.Owner = null;
			int i = Base.Add(item);
			item.Owner = owner;
			owner.SetItemCheckState(i, item.StoredState);
			return i;
		}
		public int Add(object value) { return Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); }
		public int Add(object value, bool isChecked) { return Add(new CheckedListBoxItem(value, isChecked)); }
		public int Add(object value, CheckState state) { return Add(new CheckedListBoxItem(value, state)); }
		public int Add(object value, string description) { return Add(new CheckedListBoxItem(value, description)); }
		public void AddRange(CheckedListBoxItem[] items) { foreach (CheckedListBoxItem i in items) Add(i); }
		public void Clear() { foreach (CheckedListBoxItem i in this) i.Owner = null; Base.Clear(); }
		public void Remove(CheckedListBoxItem item) { Base.Remove(item); item.Owner = null; }
		public void RemoveAt(int index) { Remove(this[index]); }
		public int IndexOf(object valueOrItem)
		{
			for (int i = 0; i < Count; i++)
				if (ReferenceEquals(this[i], valueOrItem) || Equals(this[i].Value, valueOrItem)) return i;
			return -1;
		}
		public bool Contains(object valueOrItem) { return IndexOf(valueOrItem) >= 0; }
	}

	/// <summary>A list box with a check box for each item.</summary>
	public partial class CheckedListBoxControl : CheckedListBox, ISupportInitialize
	{
		readonly UserLookAndFeel lookAndFeel;
		readonly CheckedListBoxItemCollection items;
		DevExpress.XtraEditors.Controls.ItemCheckEventHandler itemCheck;

		public CheckedListBoxControl()
		{
			lookAndFeel = new UserLookAndFeel(this);
			items = new CheckedListBoxItemCollection(this);
			IntegralHeight = false;
			base.ItemCheck += OnBaseItemCheck;
		}

		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public BorderStyles BorderStyle { get; set; }
		internal ObjectCollection BaseItems { get { return base.Items; } }
		public new CheckedListBoxItemCollection Items { get { return items; } }
		public int ItemCount { get { return items.Count; } }

		/// <summary>The checked items, as CheckedListBoxItem objects.</summary>
		public new IList CheckedItems
		{
			get
			{
				ArrayList l = new ArrayList();
				for (int i = 0; i < items.Count; i++)
					if (GetItemCheckState(i) == CheckState.Checked) l.Add(items[i]);
				return l;
			}
		}

		/// <summary>
		/// Handlers get the new check state, as in DevExpress, but once the handle exists this stub
		/// raises the event later through BeginInvoke rather than while the check change is being
		/// made.
		/// </summary>
		public new event DevExpress.XtraEditors.Controls.ItemCheckEventHandler ItemCheck
		{
			add { itemCheck += value; }
			remove { itemCheck -= value; }
		}

		int pending = -1;
		void OnBaseItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (e.Index >= 0 && e.Index < items.Count && !items[e.Index].Enabled)
			{
				e.NewValue = e.CurrentValue;
				return;
			}
			if (itemCheck == null) return;
			if (!IsHandleCreated)
			{
				itemCheck(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(e.Index, e.NewValue));
				return;
			}
			// The base raises ItemCheck before the state changes; the handlers here see the new state.
			pending = e.Index;
			BeginInvoke((MethodInvoker)delegate
			{
				int i = pending;
				pending = -1;
				if (i >= 0 && i < items.Count && itemCheck != null)
					itemCheck(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(i, GetItemCheckState(i)));
			});
		}

		internal CheckState GetItemState(CheckedListBoxItem item)
		{
			int i = base.Items.IndexOf(item);
			return i >= 0 ? GetItemCheckState(i) : item.StoredState;
		}
		internal void SetItemState(CheckedListBoxItem item, CheckState state)
		{
			int i = base.Items.IndexOf(item);
			if (i >= 0 && GetItemCheckState(i) != state) SetItemCheckState(i, state);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (e.Index >= 0 && e.Index < items.Count && !items[e.Index].Enabled)
			{
				e.DrawBackground();
				Rectangle box = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + (e.Bounds.Height - 13) / 2, 13, 13);
				ControlPaint.DrawCheckBox(e.Graphics, box, ButtonState.Inactive | (GetItemChecked(e.Index) ? ButtonState.Checked : ButtonState.Normal));
				Rectangle text = new Rectangle(box.Right + 3, e.Bounds.Y, e.Bounds.Width - box.Width - 4, e.Bounds.Height);
				TextRenderer.DrawText(e.Graphics, items[e.Index].ToString(), Font, text, SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
				return;
			}
			base.OnDrawItem(e);
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	/// <summary>A push button.</summary>
	public partial class SimpleButton : Button
	{
		readonly UserLookAndFeel lookAndFeel;
		readonly AppearanceObject appearance = new AppearanceObject();
		public SimpleButton() { lookAndFeel = new UserLookAndFeel(this); }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		/// <summary>
		/// These appearance settings are never applied to the button in this stub, unlike
		/// DevExpress, where they set its colours and font.
		/// </summary>
		public AppearanceObject Appearance { get { return appearance; } }
		/// <summary>
		/// ButtonStyle is only stored, so the button keeps its Windows Forms look, whereas
		/// DevExpress paints the border style it names.
		/// </summary>
		public BorderStyles ButtonStyle { get; set; }
		public bool AllowFocus { get { return GetStyle(ControlStyles.Selectable); } set { SetStyle(ControlStyles.Selectable, value); TabStop = value; } }
	}

	/// <summary>A progress bar drawn from its settings (colours, broken or solid, percent title).</summary>
	public partial class ProgressBarControl : BaseEdit
	{
		public ProgressBarControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			editValue = 0;
			Size = new Size(100, 18);
		}
		public new RepositoryItemProgressBar Properties { get { return (RepositoryItemProgressBar)base.Properties; } }
		protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemProgressBar(); }

		/// <summary>The current position, kept within Minimum..Maximum.</summary>
		public int Position
		{
			get { try { return Convert.ToInt32(editValue ?? 0); } catch (FormatException) { return 0; } catch (InvalidCastException) { return 0; } }
			set
			{
				value = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value));
				EditValue = value;
			}
		}

		public void PerformStep() { Position += Properties.Step; }
		public void Increment(int value) { Position += value; }
		public void Reset() { Position = Properties.Minimum; }

		internal override void ShowValueCore() { Invalidate(); Update(); }
		internal override void OnPropertiesChanged() { base.OnPropertiesChanged(); Invalidate(); }

		protected override void OnPaint(PaintEventArgs e)
		{
			RepositoryItemProgressBar p = Properties;
			Graphics g = e.Graphics;
			Rectangle r = ClientRectangle;
			Color back = !p.Appearance.BackColor.IsEmpty ? p.Appearance.BackColor : p.Style != null && !p.Style.BackColor.IsEmpty ? p.Style.BackColor : SystemColors.Window;
			using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, r);
			ControlPaint.DrawBorder3D(g, r, Border3DStyle.SunkenOuter);
			r.Inflate(-2, -2);
			int range = Math.Max(1, p.Maximum - p.Minimum);
			double frac = Math.Max(0, Math.Min(1, (Position - p.Minimum) / (double)range));
			int w = (int)(r.Width * frac);
			if (w > 0 && r.Height > 0)
			{
				Rectangle fill = new Rectangle(r.X, r.Y, w, r.Height);
				Color c1 = p.StartColor.IsEmpty ? SystemColors.Highlight : p.StartColor;
				Color c2 = p.EndColor.IsEmpty ? c1 : p.EndColor;
				using (LinearGradientBrush lb = new LinearGradientBrush(new Rectangle(r.X, r.Y, Math.Max(1, r.Width), r.Height), c1, c2, LinearGradientMode.Horizontal))
				{
					if (p.ProgressViewStyle == ProgressViewStyle.Broken)
					{
						int block = Math.Max(4, r.Height * 2 / 3);
						for (int x = fill.X; x < fill.Right; x += block + 2)
							g.FillRectangle(lb, new Rectangle(x, fill.Y, Math.Min(block, fill.Right - x), fill.Height));
					}
					else
						g.FillRectangle(lb, fill);
				}
			}
			if (p.ShowTitle)
			{
				int percent = (int)Math.Round(frac * 100);
				string title = !p.DisplayFormat.IsEmpty ? p.DisplayFormat.GetDisplayText(p.PercentView ? (object)percent : Position)
					: p.PercentView ? string.Format("{0}%", percent) : Position.ToString();
				Font f = p.Style != null && p.Style.Options.UseFont ? p.Style.Font : Font;
				Color fore = !p.Appearance.ForeColor.IsEmpty ? p.Appearance.ForeColor : p.Style != null && !p.Style.ForeColor.IsEmpty ? p.Style.ForeColor : SystemColors.WindowText;
				TextRenderer.DrawText(g, title, f, ClientRectangle, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}
		}
	}
}
