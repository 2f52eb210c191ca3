// Stand-in for Crownwood DotNetMagic tab control and tab page: a control that owns its pages
// directly (pages are child controls docked to fill), with a painted tab strip for choosing,
// closing and right-clicking pages.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
	public enum VisualAppearance
	{
		MultiDocument,
		MultiForm,
		MultiBox
	}

	public enum IDE2005Style
	{
		Standard,
		StandardDark,
		Enhanced,
		EnhancedDark
	}

	public enum OfficeColor
	{
		Disable,
		Base,
		Light,
		Lighter,
		Dark,
		Darker
	}

	/// <summary>A page of a TabControl.</summary>
	public partial class TabPage : Panel
	{
		string toolTip = string.Empty;
		Image image;
		ImageList imageList;
		int imageIndex = -1;

		public TabPage() : this(string.Empty) { }

		public TabPage(string title)
		{
			Text = title;
			Dock = DockStyle.Fill;
		}

		/// <summary>The text shown on the tab (the same as Text).</summary>
		public string Title
		{
			get { return Text; }
			set { Text = value; NotifyOwner(); }
		}

		public string ToolTip
		{
			get { return toolTip; }
			set { toolTip = value ?? string.Empty; }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; NotifyOwner(); }
		}

		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; NotifyOwner(); }
		}

		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; NotifyOwner(); }
		}

		/// <summary>
		/// In this stub these six colours are only stored. OnPaint fills tabs with
		/// SystemColors.Window or Control and writes their text in ControlText, whereas DotNetMagic
		/// paints a page's tab with that page's own active and inactive colours.
		/// </summary>
		public Color ActiveGradientHighColor { get; set; }
		public Color ActiveGradientLowColor { get; set; }
		public Color ActiveTextColor { get; set; }
		public Color InactiveGradientHighColor { get; set; }
		public Color InactiveGradientLowColor { get; set; }
		public Color InactiveTextColor { get; set; }

		/// <summary>Whether this page is the selected page of its tab control.</summary>
		public bool Selected
		{
			get
			{
				TabControl owner = Parent as TabControl;
				return owner != null ? owner.SelectedTab == this : selectedWhenDetached;
			}
			set
			{
				TabControl owner = Parent as TabControl;
				if (owner == null)
					selectedWhenDetached = value;
				else if (value)
					owner.SelectedTab = this;
			}
		}
		bool selectedWhenDetached;

		internal bool TakeDetachedSelection()
		{
			bool selected = selectedWhenDetached;
			selectedWhenDetached = false;
			return selected;
		}

		internal Image TabImage
		{
			get
			{
				if (image != null)
					return image;
				if (imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
					return imageList.Images[imageIndex];
				return null;
			}
		}

		/// <summary>Mouse events on the page's tab are raised as the page's own mouse events.</summary>
		internal void RaiseTabMouseUp(MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			NotifyOwner();
		}

		void NotifyOwner()
		{
			TabControl owner = Parent as TabControl;
			if (owner != null)
				owner.InvalidateStrip();
		}
	}

	/// <summary>The ordered pages of a TabControl; adding a page parents it to the control.</summary>
	public partial class TabPageCollection : CollectionBase
	{
		readonly TabControl owner;

		internal TabPageCollection(TabControl owner) { this.owner = owner; }

		public TabPage this[int index] { get { return (TabPage)List[index]; } }
		public int Add(TabPage page) { return List.Add(page); }
		public void AddRange(TabPage[] pages) { foreach (TabPage page in pages) Add(page); }
		public void Insert(int index, TabPage page) { List.Insert(index, page); }
		public void Remove(TabPage page) { if (List.Contains(page)) List.Remove(page); }
		public int IndexOf(TabPage page) { return List.IndexOf(page); }
		public bool Contains(TabPage page) { return List.Contains(page); }

		protected override void OnInsertComplete(int index, object value) { owner.PageAdded((TabPage)value); }
		protected override void OnRemoveComplete(int index, object value) { owner.PageRemoved((TabPage)value, index); }
		protected override void OnClear()
		{
			foreach (TabPage page in new ArrayList(InnerList))
				owner.Controls.Remove(page);
		}
		protected override void OnClearComplete() { owner.PagesCleared(); }
	}

	/// <summary>A tab control whose pages are its child controls.</summary>
	public partial class TabControl : Panel
	{
		public enum HideTabsModes
		{
			ShowAlways,
			HideAlways,
			HideUsingLogic,
			HideWithoutMouse
		}

		/// <summary>The appearance values, as TabControl.VisualAppearance.X names them.</summary>
		public static class VisualAppearance
		{
			public const Crownwood.DotNetMagic.Controls.VisualAppearance MultiDocument = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
			public const Crownwood.DotNetMagic.Controls.VisualAppearance MultiForm = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiForm;
			public const Crownwood.DotNetMagic.Controls.VisualAppearance MultiBox = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiBox;
		}

		const int StripHeight = 22;
		const int CloseBoxSize = 14;

		readonly TabPageCollection tabPages;
		readonly ToolTip tips = new ToolTip();
		TabPage selectedTab;
		HideTabsModes hideTabsMode = HideTabsModes.ShowAlways;
		bool positionTop = true;
		bool showClose = true;
		Rectangle[] tabRects = new Rectangle[0];
		TabPage tipPage;

		public TabControl()
		{
			tabPages = new TabPageCollection(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiForm;
			Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
			ToolTips = true;
			ShowArrows = true;
			UpdatePadding();
		}

		#region Look (kept; the strip is drawn in one plain style)
		/// <summary>
		/// In this stub the look properties below are stored and never read, and OnPaint always
		/// draws one flat strip. DotNetMagic, by contrast, draws its tabs according to Appearance,
		/// Style and the border options.
		/// </summary>
		public Crownwood.DotNetMagic.Controls.VisualAppearance Appearance { get; set; }
		public Crownwood.DotNetMagic.Common.VisualStyle Style { get; set; }
		public Crownwood.DotNetMagic.Common.VisualStyle OfficeStyle { get; set; }
		public IDE2005Style IDE2005Style { get; set; }
		public bool IDE2005HeaderBorder { get; set; }
		public bool IDE2005PixelBorder { get; set; }
		public bool IDEPixelBorder { get; set; }
		public bool IDEPixelArea { get; set; }
		public bool OfficeHeaderBorder { get; set; }
		public bool OfficePixelBorder { get; set; }
		public bool OfficeDockSides { get; set; }
		/// <summary>
		/// ShowArrows, Multiline, AllowDragReorder and DragOverSelect have no effect in this stub:
		/// tabs never scroll, wrap into rows or move by dragging. DotNetMagic acts on each of these
		/// settings.
		/// </summary>
		public bool ShowArrows { get; set; }
		public bool ShowDropSelect { get; set; }
		public bool TextTips { get; set; }
		public bool DragOverSelect { get; set; }
		public bool AllowDragReorder { get; set; }
		public bool BoldSelectedPage { get; set; }
		public bool Multiline { get; set; }
		#endregion

		/// <summary>Shows each page's ToolTip when the pointer rests on its tab.</summary>
		public bool ToolTips { get; set; }

		public bool ShowClose
		{
			get { return showClose; }
			set { showClose = value; InvalidateStrip(); }
		}

		public bool PositionTop
		{
			get { return positionTop; }
			set { positionTop = value; UpdatePadding(); }
		}

		public HideTabsModes HideTabsMode
		{
			get { return hideTabsMode; }
			set { hideTabsMode = value; UpdatePadding(); }
		}

		public TabPageCollection TabPages { get { return tabPages; } }

		public TabPage SelectedTab
		{
			get { return selectedTab; }
			set
			{
				if (value != null && !tabPages.Contains(value))
					return;
				if (selectedTab != value)
				{
					TabPage old = selectedTab;
					selectedTab = value;
					ShowSelected();
					OnSelectionChanged(old, value, false);
				}
			}
		}

		public int SelectedIndex
		{
			get { return selectedTab == null ? -1 : tabPages.IndexOf(selectedTab); }
			set
			{
				if (value >= 0 && value < tabPages.Count)
					SelectedTab = tabPages[value];
				else
					pendingIndex = value;
			}
		}
		int pendingIndex = -1;

		/// <summary>Raised after the selected page changed.</summary>
		public event EventHandler SelectionChanged;

		/// <summary>Raised when a page of this control receives the focus.</summary>
		public event EventHandler PageGotFocus;

		/// <summary>Raised when the close box of the strip is clicked.</summary>
		public event EventHandler ClosePressed;

		/// <summary>Raised when the strip is right-clicked; the point is in screen coordinates.</summary>
		public event EventHandler<TabStripMouseEventArgs> TabStripRightClick;

		/// <summary>Announces a selection change (also called by hand when the page did not change).</summary>
		public virtual void OnSelectionChanged(TabPage oldPage, TabPage newPage, bool forced)
		{
			InvalidateStrip();
			EventHandler handler = SelectionChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>The page whose tab is under the point (client coordinates), or null.</summary>
		public TabPage GetTab(Point pt)
		{
			for (int i = 0; i < tabRects.Length && i < tabPages.Count; i++)
				if (tabRects[i].Contains(pt))
					return tabPages[i];
			return null;
		}

		internal bool StripVisible
		{
			get
			{
				if (hideTabsMode == HideTabsModes.HideAlways)
					return false;
				if (hideTabsMode == HideTabsModes.HideUsingLogic)
					return tabPages.Count > 1;
				return true;
			}
		}

		internal void InvalidateStrip()
		{
			Invalidate(StripBounds);
		}

		Rectangle StripBounds
		{
			get
			{
				if (!StripVisible)
					return Rectangle.Empty;
				return positionTop ? new Rectangle(0, 0, Width, StripHeight) : new Rectangle(0, Height - StripHeight, Width, StripHeight);
			}
		}

		Rectangle CloseBox
		{
			get
			{
				Rectangle strip = StripBounds;
				return new Rectangle(strip.Right - CloseBoxSize - 4, strip.Top + (StripHeight - CloseBoxSize) / 2, CloseBoxSize, CloseBoxSize);
			}
		}

		void UpdatePadding()
		{
			if (!StripVisible)
				Padding = new Padding(0);
			else
				Padding = positionTop ? new Padding(0, StripHeight, 0, 0) : new Padding(0, 0, 0, StripHeight);
			Invalidate();
		}

		internal void PageAdded(TabPage page)
		{
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			if (page.Parent != this)
				Controls.Add(page);
			page.GotFocus += page_GotFocus;
			page.Enter += page_GotFocus;
			UpdatePadding();
			if (pendingIndex >= 0 && pendingIndex < tabPages.Count)
			{
				int index = pendingIndex;
				pendingIndex = -1;
				SelectedTab = tabPages[index];
			}
			else if (selectedTab == null || page.TakeDetachedSelection())
				SelectedTab = page;
			else
				InvalidateStrip();
		}

		internal void PageRemoved(TabPage page, int index)
		{
			page.GotFocus -= page_GotFocus;
			page.Enter -= page_GotFocus;
			if (page.Parent == this)
				Controls.Remove(page);
			UpdatePadding();
			if (selectedTab == page)
			{
				TabPage old = selectedTab;
				selectedTab = null;
				if (tabPages.Count > 0)
					selectedTab = tabPages[Math.Min(index, tabPages.Count - 1)];
				ShowSelected();
				OnSelectionChanged(old, selectedTab, false);
			}
			else
				InvalidateStrip();
		}

		internal void PagesCleared()
		{
			TabPage old = selectedTab;
			selectedTab = null;
			UpdatePadding();
			if (old != null)
				OnSelectionChanged(old, null, false);
		}

		void ShowSelected()
		{
			foreach (TabPage page in tabPages)
			{
				if (page != selectedTab)
					page.Visible = false;
			}
			if (selectedTab != null)
			{
				selectedTab.Visible = true;
				selectedTab.BringToFront();
			}
			InvalidateStrip();
		}

		void page_GotFocus(object sender, EventArgs e)
		{
			EventHandler handler = PageGotFocus;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>The control shows its selected page itself, whatever the page's own Visible was set to.</summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			ShowSelected();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			// A page given to the control as a child control becomes one of its tabs.
			TabPage page = e.Control as TabPage;
			if (page != null && !tabPages.Contains(page))
				tabPages.Add(page);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			// A page taken away by its parent's Controls collection leaves the tabs as well.
			TabPage page = e.Control as TabPage;
			if (page != null && tabPages.Contains(page))
				tabPages.Remove(page);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!StripVisible)
				return;
			Graphics g = e.Graphics;
			Rectangle strip = StripBounds;
			using (Brush back = new SolidBrush(SystemColors.ControlDark))
				g.FillRectangle(back, strip);
			Font bold = new Font(Font, FontStyle.Bold);
			int x = strip.Left + 2;
			tabRects = new Rectangle[tabPages.Count];
			for (int i = 0; i < tabPages.Count; i++)
			{
				TabPage page = tabPages[i];
				Font font = page == selectedTab ? bold : Font;
				Image img = page.TabImage;
				int width = TextRenderer.MeasureText(g, page.Title, font).Width + 12 + (img != null ? 18 : 0);
				Rectangle r = new Rectangle(x, strip.Top + 2, width, StripHeight - 2);
				tabRects[i] = r;
				using (Brush b = new SolidBrush(page == selectedTab ? SystemColors.Window : SystemColors.Control))
					g.FillRectangle(b, r);
				g.DrawRectangle(SystemPens.ControlDarkDark, r);
				int tx = r.Left + 6;
				if (img != null)
				{
					g.DrawImage(img, new Rectangle(tx, r.Top + (r.Height - 16) / 2, 16, 16));
					tx += 18;
				}
				TextRenderer.DrawText(g, page.Title, font, new Rectangle(tx, r.Top, r.Right - tx, r.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
				x += width + 1;
			}
			bold.Dispose();
			if (showClose && tabPages.Count > 0)
			{
				Rectangle c = CloseBox;
				g.DrawLine(SystemPens.ControlText, c.Left + 3, c.Top + 3, c.Right - 3, c.Bottom - 3);
				g.DrawLine(SystemPens.ControlText, c.Right - 3, c.Top + 3, c.Left + 3, c.Bottom - 3);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				TabPage page = GetTab(e.Location);
				if (page != null)
				{
					SelectedTab = page;
					page.Focus();
					page.SelectNextControl(page, true, true, true, false);
					page_GotFocus(page, EventArgs.Empty);
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			TabPage page = GetTab(e.Location);
			if (e.Button == MouseButtons.Left && showClose && tabPages.Count > 0 && CloseBox.Contains(e.Location))
			{
				EventHandler handler = ClosePressed;
				if (handler != null)
					handler(this, EventArgs.Empty);
				return;
			}
			if (e.Button == MouseButtons.Right && StripBounds.Contains(e.Location))
			{
				if (page != null)
					SelectedTab = page;
				EventHandler<TabStripMouseEventArgs> handler = TabStripRightClick;
				if (handler != null)
					handler(this, new TabStripMouseEventArgs(page, PointToScreen(e.Location)));
			}
			if (page != null)
				page.RaiseTabMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!ToolTips)
				return;
			TabPage page = GetTab(e.Location);
			if (page != tipPage)
			{
				tipPage = page;
				tips.SetToolTip(this, page != null && page.ToolTip.Length > 0 ? page.ToolTip : null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				tips.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>A right click on the tab strip: the page under the pointer and the screen point.</summary>
	public partial class TabStripMouseEventArgs : EventArgs
	{
		public TabStripMouseEventArgs(TabPage page, Point screenPoint)
		{
			TabPage = page;
			ScreenPoint = screenPoint;
		}

		public TabPage TabPage { get; private set; }
		public Point ScreenPoint { get; private set; }
	}
}
