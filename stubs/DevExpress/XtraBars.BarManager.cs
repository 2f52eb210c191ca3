// Stand-in for DevExpress XtraBars (bar manager and bars) built on plain Windows Forms:
// the main menu bar is a MenuStrip, toolbars are ToolStrips in the dock controls, the status
// bar is a StatusStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Helpers.Docking;

namespace DevExpress.XtraBars
{
	/// <summary>Options of one bar.</summary>
	public partial class OptionsBar
	{
		readonly Bar bar;
		bool hidden, useWholeRow, multiLine;
		internal OptionsBar(Bar bar) { this.bar = bar; }
		/// <summary>
		/// These options, down to RotateWhenVertical, are only stored; for example, a toolbar strip
		/// shows its grip even when DrawDragBorder is false, unlike a DevExpress bar.
		/// </summary>
		public bool AllowDelete { get; set; }
		public bool AllowRename { get; set; }
		public bool AllowQuickCustomization { get; set; }
		public bool DisableClose { get; set; }
		public bool DisableCustomization { get; set; }
		public bool DrawDragBorder { get; set; }
		public bool DrawSizeGrip { get; set; }
		public bool RotateWhenVertical { get; set; }
		/// <summary>A hidden bar is never shown, whatever its Visible.</summary>
		public bool Hidden { get { return hidden; } set { hidden = value; bar.UpdateStrip(); } }
		public bool UseWholeRow { get { return useWholeRow; } set { useWholeRow = value; bar.UpdateStrip(); } }
		/// <summary>
		/// Only stored: the strip never wraps its items onto more lines, while a DevExpress bar
		/// with MultiLine set does.
		/// </summary>
		public bool MultiLine { get { return multiLine; } set { multiLine = value; } }
	}

	/// <summary>A toolbar, the main menu or the status bar.</summary>
	public partial class Bar : Component, IBarLinksOwner
	{
		BarManager manager;
		string barName = "", text = "";
		bool visible = true;
		BarDockStyle dockStyle = BarDockStyle.Top;
		readonly BarItemLinkCollection itemLinks;
		readonly LinksInfo linksPersistInfo;
		readonly OptionsBar optionsBar;
		ToolStrip strip;

		public Bar()
		{
			itemLinks = new BarItemLinkCollection(this);
			linksPersistInfo = new LinksInfo(this);
			optionsBar = new OptionsBar(this);
			CanDockStyle = BarCanDockStyle.All;
			BarItemHorzIndent = BarItemVertIndent = -1;
		}
		public Bar(BarManager manager) : this(manager, "") { }
		public Bar(BarManager manager, string name) : this()
		{
			barName = text = name ?? "";
			if (manager != null) manager.Bars.Add(this);
		}

		public BarManager Manager { get { return manager; } internal set { manager = value; } }
		public string BarName { get { return barName; } set { barName = value ?? ""; if (text.Length == 0) Text = barName; } }
		public string Text { get { return text; } set { text = value ?? ""; if (strip != null) strip.Text = text; } }
		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible == value) return;
				visible = value;
				UpdateStrip();
			}
		}
		public OptionsBar OptionsBar { get { return optionsBar; } }
		public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
		public LinksInfo LinksPersistInfo { get { return linksPersistInfo; } }
		public bool IsMainMenu { get { return manager != null && manager.MainMenu == this; } }
		public bool IsStatusBar { get { return manager != null && manager.StatusBar == this; } }
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		public BarDockStyle DockStyle { get { return dockStyle; } set { dockStyle = value; if (manager != null) manager.LayoutBars(); } }
		/// <summary>
		/// Only stored: the strips sit in ordinary panels rather than tool strip panels, so a user
		/// cannot drag a bar to another side as with DevExpress bars.
		/// </summary>
		public BarCanDockStyle CanDockStyle { get; set; }
		public int Offset { get; set; }
		/// <summary>
		/// A bar with DockStyle None is not shown in a floating window here, because LayoutBars
		/// docks it at the top; FloatLocation and FloatSize are only stored.
		/// </summary>
		public bool IsFloating { get { return dockStyle == BarDockStyle.None; } }
		public Point FloatLocation { get; set; }
		public Size FloatSize { get; set; }
		public int BarItemHorzIndent { get; set; }
		public int BarItemVertIndent { get; set; }
		public object Tag { get; set; }

		public BarItemLink AddItem(BarItem item) { return itemLinks.Add(item); }
		public void AddItems(BarItem[] items) { foreach (BarItem i in items) AddItem(i); }
		public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return itemLinks.Insert(beforeLink, item); }
		public void RemoveLink(BarItemLink link) { itemLinks.Remove(link); }

		/// <summary>Puts the bar at its DockRow/DockCol in its dock site.</summary>
		public void ApplyDockRowCol() { if (manager != null) manager.LayoutBars(); }

		BarManager IBarLinksOwner.Manager { get { return manager; } }
		bool IBarLinksOwner.IsMenu { get { return false; } }
		void IBarLinksOwner.LinksChanged() { RebuildItems(); }

		internal bool IsShown { get { return visible && !optionsBar.Hidden; } }

		/// <summary>The strip that shows this bar.</summary>
		internal ToolStrip Strip
		{
			get
			{
				if (strip == null || strip.IsDisposed)
				{
					if (IsMainMenu) strip = new MenuStrip();
					else if (IsStatusBar) strip = new StatusStrip();
					else strip = new ToolStrip();
					strip.Text = text;
					strip.GripStyle = IsStatusBar || IsMainMenu ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
					strip.ImageList = null;
					strip.Tag = this;
					RebuildItems();
				}
				return strip;
			}
		}

		internal void RebuildItems()
		{
			if (strip == null || strip.IsDisposed) return;
			strip.SuspendLayout();
			BarLinksFiller.Fill(strip.Items, itemLinks.List, IsMainMenu);
			strip.ResumeLayout();
		}

		internal void ResetStrip()
		{
			if (strip != null) { strip.Parent = null; strip.Dispose(); strip = null; }
		}

		internal void UpdateStrip()
		{
			if (strip != null && !strip.IsDisposed) strip.Visible = IsShown;
			if (manager != null) manager.LayoutBars();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				itemLinks.Clear();
				if (manager != null) manager.Bars.Remove(this);
				ResetStrip();
			}
			base.Dispose(disposing);
		}

		public override string ToString() { return text.Length > 0 ? text : barName; }
	}

	/// <summary>The bars of a manager.</summary>
	public partial class Bars : IEnumerable
	{
		readonly BarManager manager;
		readonly List<Bar> list = new List<Bar>();
		internal Bars(BarManager manager) { this.manager = manager; }

		public int Count { get { return list.Count; } }
		public Bar this[int index] { get { return list[index]; } }
		/// <summary>The bar of that BarName, or null.</summary>
		public Bar this[string name] { get { return list.Find(b => b.BarName == name); } }
		public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
		public bool Contains(Bar bar) { return list.Contains(bar); }
		public int IndexOf(Bar bar) { return list.IndexOf(bar); }

		public int Add(Bar bar)
		{
			int i = list.IndexOf(bar);
			if (i >= 0) return i;
			list.Add(bar);
			bar.Manager = manager;
			manager.OnBarAdded(bar);
			return list.Count - 1;
		}
		public void AddRange(Bar[] bars) { foreach (Bar b in bars) Add(b); }
		public void Remove(Bar bar)
		{
			if (!list.Remove(bar)) return;
			bar.ResetStrip();
			manager.LayoutBars();
		}
		public void Sort(IComparer comparer) { list.Sort((a, b) => comparer.Compare(a, b)); }
	}

	/// <summary>The items of a manager.</summary>
	public partial class BarManagerItems : IEnumerable
	{
		readonly BarManager manager;
		readonly List<BarItem> list = new List<BarItem>();
		internal BarManagerItems(BarManager manager) { this.manager = manager; }

		public int Count { get { return list.Count; } }
		public BarItem this[int index] { get { return list[index]; } }
		/// <summary>The item of that Name, or null.</summary>
		public BarItem this[string name] { get { return list.Find(i => i.Name == name); } }
		public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
		public bool Contains(BarItem item) { return list.Contains(item); }
		public int IndexOf(BarItem item) { return list.IndexOf(item); }
		public int Add(BarItem item)
		{
			int i = list.IndexOf(item);
			if (i >= 0) return i;
			list.Add(item);
			item.Manager = manager;
			return list.Count - 1;
		}
		public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
		public void Remove(BarItem item)
		{
			if (item == null || !list.Remove(item)) return;
			foreach (BarItemLink link in item.links.ToArray())
				if (link.Owner is Bar) ((Bar)link.Owner).ItemLinks.Remove(link);
				else if (link.Owner is BarSubItem) ((BarSubItem)link.Owner).ItemLinks.Remove(link);
				else if (link.Owner is PopupMenu) ((PopupMenu)link.Owner).ItemLinks.Remove(link);
		}
	}

	/// <summary>A category that groups commands in the customization window.</summary>
	public partial class BarManagerCategory
	{
		public BarManagerCategory() { Guid = Guid.NewGuid(); Visible = true; }
		public BarManagerCategory(string name) : this() { Name = name; }
		public BarManagerCategory(string name, Guid guid) : this(name) { Guid = guid; }
		public string Name { get; set; }
		public Guid Guid { get; set; }
		public bool Visible { get; set; }
		public override string ToString() { return Name; }
	}

	public partial class BarManagerCategoryCollection : IEnumerable
	{
		readonly List<BarManagerCategory> list = new List<BarManagerCategory>();
		public int Count { get { return list.Count; } }
		public BarManagerCategory this[int index] { get { return list[index]; } }
		public BarManagerCategory this[string name] { get { return list.Find(c => c.Name == name); } }
		public BarManagerCategory this[Guid guid] { get { return list.Find(c => c.Guid == guid); } }
		public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
		public int Add(BarManagerCategory c) { list.Add(c); return list.Count - 1; }
		public BarManagerCategory Add(string name) { BarManagerCategory c = new BarManagerCategory(name); list.Add(c); return c; }
		public BarManagerCategory Add(string name, Guid guid) { BarManagerCategory c = new BarManagerCategory(name, guid); list.Add(c); return c; }
		public void AddRange(BarManagerCategory[] cs) { list.AddRange(cs); }
		public bool Contains(BarManagerCategory c) { return list.Contains(c); }
		public void Remove(BarManagerCategory c) { list.Remove(c); }
		public void Sort(IComparer comparer) { list.Sort((a, b) => comparer.Compare(a, b)); }
	}

	/// <summary>The dock controls of a manager.</summary>
	public partial class BarDockControls : IEnumerable
	{
		readonly BarManager manager;
		readonly List<BarDockControl> list = new List<BarDockControl>();
		static readonly BarDockStyle[] order = { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right };
		internal BarDockControls(BarManager manager) { this.manager = manager; }

		public int Count { get { return list.Count; } }
		public BarDockControl this[int index] { get { return list[index]; } }
		public BarDockControl this[BarDockStyle dock] { get { return list.Find(d => d.DockStyle == dock); } }
		public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
		public void Add(BarDockControl dc)
		{
			if (list.Contains(dc)) return;
			// Dock controls that do not say where they go take the usual order: top, bottom, left, right.
			if (dc.DockStyle == BarDockStyle.None)
				foreach (BarDockStyle s in order)
					if (this[s] == null) { dc.DockStyle = s; break; }
			dc.Manager = manager;
			list.Add(dc);
		}
		public void Remove(BarDockControl dc) { list.Remove(dc); }
	}

	/// <summary>A side of the form where bars are docked; the bars' strips are its child controls.</summary>
	public partial class BarDockControl : Panel
	{
		BarDockStyle dockStyle = BarDockStyle.None;
		internal readonly List<DockRow> rows = new List<DockRow>();

		public BarDockControl() { TabStop = false; Size = Size.Empty; }

		public BarManager Manager { get; set; }
		public BarDockStyle DockStyle
		{
			get { return dockStyle; }
			set
			{
				dockStyle = value;
				switch (value)
				{
					case BarDockStyle.Top: Dock = System.Windows.Forms.DockStyle.Top; break;
					case BarDockStyle.Bottom: Dock = System.Windows.Forms.DockStyle.Bottom; break;
					case BarDockStyle.Left: Dock = System.Windows.Forms.DockStyle.Left; break;
					case BarDockStyle.Right: Dock = System.Windows.Forms.DockStyle.Right; break;
				}
			}
		}
		public bool IsVertical { get { return dockStyle == BarDockStyle.Left || dockStyle == BarDockStyle.Right; } }

		/// <summary>The rows of bars, top to bottom (or left to right).</summary>
		public DockRowCollection Rows { get { return new DockRowCollection(rows); } }

		/// <summary>Puts the strips of these bars in rows (several bars of a row side by side) and sizes the dock control to them.</summary>
		internal void Arrange(List<Bar> bars)
		{
			bars.Sort((a, b) => a.DockRow != b.DockRow ? a.DockRow.CompareTo(b.DockRow) : a.DockCol.CompareTo(b.DockCol));
			rows.Clear();
			List<List<Bar>> groups = new List<List<Bar>>();
			int lastRow = int.MinValue;
			foreach (Bar bar in bars)
			{
				if (groups.Count == 0 || bar.DockRow != lastRow || bar.OptionsBar.UseWholeRow || groups[groups.Count - 1][0].OptionsBar.UseWholeRow)
				{
					groups.Add(new List<Bar>());
					rows.Add(new DockRow());
					lastRow = bar.DockRow;
				}
				groups[groups.Count - 1].Add(bar);
				rows[rows.Count - 1].Add(new DockRowItem(bar));
			}
			SuspendLayout();
			List<Control> ordered = new List<Control>();
			int extent = 0;
			foreach (List<Bar> group in groups)
			{
				Control rowControl;
				bool shown = false;
				foreach (Bar bar in group) shown |= bar.IsShown;
				if (group.Count == 1)
				{
					ToolStrip s = group[0].Strip;
					if (s.Parent != null && s.Parent != this) s.Parent.Controls.Remove(s);
					s.Dock = IsVertical ? System.Windows.Forms.DockStyle.Left : System.Windows.Forms.DockStyle.Top;
					s.AutoSize = true;
					if (IsVertical) s.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
					s.Visible = group[0].IsShown;
					rowControl = s;
				}
				else
				{
					FlowLayoutPanel row = null;
					foreach (Bar bar in group)
						if (bar.Strip.Parent is FlowLayoutPanel && bar.Strip.Parent.Parent == this) { row = (FlowLayoutPanel)bar.Strip.Parent; break; }
					if (row == null)
					{
						row = new FlowLayoutPanel();
						row.WrapContents = false;
						row.AutoSize = true;
						row.AutoSizeMode = AutoSizeMode.GrowAndShrink;
						row.Margin = Padding.Empty;
						row.Padding = Padding.Empty;
					}
					row.FlowDirection = IsVertical ? FlowDirection.TopDown : FlowDirection.LeftToRight;
					row.Dock = IsVertical ? System.Windows.Forms.DockStyle.Left : System.Windows.Forms.DockStyle.Top;
					foreach (Control c in new ArrayList(row.Controls))
						if (!group.Contains((Bar)c.Tag)) row.Controls.Remove(c);
					int i = 0;
					foreach (Bar bar in group)
					{
						ToolStrip s = bar.Strip;
						if (s.Parent != row) { if (s.Parent != null) s.Parent.Controls.Remove(s); row.Controls.Add(s); }
						s.Dock = System.Windows.Forms.DockStyle.None;
						s.AutoSize = true;
						if (IsVertical) s.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
						// In a row of several bars, only the first bar's Offset is used, as a left
						// margin of at most 400 pixels (an Offset of 650 gives 400). Later bars
						// follow straight after it, and a bar alone in its row gets no margin from
						// Offset at all. DevExpress places each bar at its own Offset.
						s.Margin = new Padding(bar.Offset > 0 && i == 0 ? Math.Min(bar.Offset, 400) : 0, 0, 0, 0);
						s.Visible = bar.IsShown;
						row.Controls.SetChildIndex(s, i++);
					}
					row.Visible = shown;
					rowControl = row;
				}
				ordered.Add(rowControl);
				if (shown) extent += IsVertical ? rowControl.PreferredSize.Width : rowControl.PreferredSize.Height;
			}
			// Controls of bars that left this side, and empty row panels, are taken away.
			foreach (Control c in new ArrayList(Controls))
				if (!ordered.Contains(c)) Controls.Remove(c);
			foreach (Control c in ordered)
				if (c.Parent != this) Controls.Add(c);
			// Docked children are laid out from the last one; the first row must be nearest the edge.
			for (int i = 0; i < ordered.Count; i++)
				Controls.SetChildIndex(ordered[i], ordered.Count - 1 - i);
			if (IsVertical) Width = extent; else Height = extent;
			ResumeLayout(true);
		}
	}

	/// <summary>Look and paint options shared by the bars of a manager.</summary>
	public partial class BarAndDockingController : Component, ISupportInitialize
	{
		/// <summary>
		/// The look and feel, PaintStyleName and PropertiesBar are only stored, so the bars keep
		/// the plain Windows Forms tool strip look, unlike DevExpress, where the controller sets
		/// how bars are painted.
		/// </summary>
		readonly DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel = new DevExpress.LookAndFeel.UserLookAndFeel(null);
		readonly BarManagerProperties propertiesBar = new BarManagerProperties();
		public BarAndDockingController() { }
		public BarAndDockingController(IContainer container) { if (container != null) container.Add(this); }
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public string PaintStyleName { get; set; }
		public BarManagerProperties PropertiesBar { get { return propertiesBar; } }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	public partial class BarManagerProperties
	{
		public bool AllowLinkLighting { get; set; }
		public bool ScaleIcons { get; set; }
		public bool LargeIcons { get; set; }
	}

	/// <summary>Manages the bars and items of a form.</summary>
	public partial class BarManager : Component, ISupportInitialize
	{
		readonly Bars bars;
		readonly BarManagerItems items;
		readonly BarManagerCategoryCollection categories = new BarManagerCategoryCollection();
		readonly BarDockControls dockControls;
		Control form;
		Bar mainMenu, statusBar;
		int initCount, maxItemId;
		bool customizing, showScreenTips, showShortcut;
		DevExpress.XtraBars.Customization.CustomizationForm customizationForm;

		public BarManager()
		{
			bars = new Bars(this);
			items = new BarManagerItems(this);
			dockControls = new BarDockControls(this);
			AllowCustomization = AllowQuickCustomization = AllowShowToolbarsPopup = true;
			ShowScreenTipsInToolbars = true;
			ShowFullMenus = true;
			UseF10KeyForMenu = true;
		}
		public BarManager(IContainer container) : this() { if (container != null) container.Add(this); }

		public Bars Bars { get { return bars; } }
		public BarManagerItems Items { get { return items; } }
		public BarManagerCategoryCollection Categories { get { return categories; } }
		public BarDockControls DockControls { get { return dockControls; } }
		public BarAndDockingController Controller { get; set; }
		object images;
		readonly Dictionary<int, Image> imageCache = new Dictionary<int, Image>();

		/// <summary>The image list that ImageIndex of the items refers to.</summary>
		public object Images { get { return images; } set { images = value; imageCache.Clear(); } }

		/// <summary>An image of the list; each is taken out once (ImageList hands out a new copy per call).</summary>
		internal Image GetImage(int index)
		{
			// Only an ImageList gives images; an image collection or any other object set to
			// Images gives null for every index, whereas DevExpress also takes its own image
			// collections.
			ImageList list = images as ImageList;
			if (list == null || index < 0 || index >= list.Images.Count) return null;
			Image img;
			if (!imageCache.TryGetValue(index, out img)) imageCache[index] = img = list.Images[index];
			return img;
		}
		/// <summary>
		/// Only stored: nothing here turns F10 handling on or off, as this option does for the main
		/// menu in DevExpress.
		/// </summary>
		public bool UseF10KeyForMenu { get; set; }
		public bool AllowCustomization { get; set; }
		public bool AllowQuickCustomization { get; set; }
		public bool AllowShowToolbarsPopup { get; set; }
		/// <summary>
		/// MenuAnimationType, ShowFullMenus, ShowFullMenusAfterDelay and LargeIcons are only
		/// stored: menus open without animation and all menu items show at once, unlike in
		/// DevExpress.
		/// </summary>
		public AnimationType MenuAnimationType { get; set; }
		public bool ShowFullMenus { get; set; }
		public bool ShowFullMenusAfterDelay { get; set; }
		public bool LargeIcons { get; set; }
		/// <summary>The tips of the items on toolbars; the items follow a change at once.</summary>
		public bool ShowScreenTipsInToolbars { get { return showScreenTips; } set { showScreenTips = value; UpdateItems(); } }
		/// <summary>The keys of an item's command after its tip.</summary>
		public bool ShowShortcutInScreenTips { get { return showShortcut; } set { showShortcut = value; UpdateItems(); } }
		void UpdateItems() { foreach (BarItem item in items) item.Update(); }
		public bool IsCustomizing { get { return customizing; } }
		public int MaxItemId { get { return maxItemId; } set { maxItemId = value; } }
		public int GetNewItemId() { return maxItemId++; }

		/// <summary>The control whose edges hold the bars.</summary>
		public Control Form
		{
			get { return form; }
			set { form = value; LayoutBars(); }
		}

		public Bar MainMenu
		{
			get { return mainMenu; }
			set
			{
				if (mainMenu != null) mainMenu.ResetStrip();
				mainMenu = value;
				if (value != null) { bars.Add(value); value.ResetStrip(); }
				LayoutBars();
			}
		}

		public Bar StatusBar
		{
			get { return statusBar; }
			set
			{
				if (statusBar != null) statusBar.ResetStrip();
				statusBar = value;
				if (value != null) { bars.Add(value); value.ResetStrip(); value.DockStyle = BarDockStyle.Bottom; }
				LayoutBars();
			}
		}

		public event CreateCustomizationFormEventHandler CreateCustomizationForm;
		public event CreateToolbarEventHandler CreateToolbar;
		/// <summary>Item shortcuts are handled by the application, not here, so this is never raised.</summary>
		public event ShortcutItemClickEventHandler ShortcutItemClick;
		public event ItemClickEventHandler ItemClick;

		internal void RaiseItemClick(ItemClickEventArgs e) { if (ItemClick != null) ItemClick(this, e); }

		internal void OnBarAdded(Bar bar)
		{
			if (initCount == 0 && bar != mainMenu && bar != statusBar && CreateToolbar != null)
				CreateToolbar(this, new CreateToolbarEventArgs(bar));
			LayoutBars();
		}


		/// <summary>Opens the customization window.</summary>
		public void Customize()
		{
			if (customizationForm != null && !customizationForm.IsDisposed) { customizationForm.Activate(); return; }
			CreateCustomizationFormEventArgs e = new CreateCustomizationFormEventArgs();
			if (CreateCustomizationForm != null) CreateCustomizationForm(this, e);
			customizationForm = e.CustomizationForm ?? new DevExpress.XtraBars.Customization.CustomizationForm();
			if (customizationForm.Manager == null) customizationForm.Init(this);
			customizing = true;
			customizationForm.FormClosed += delegate
			{
				customizing = false;
				customizationForm = null;
			};
			Form owner = form != null ? form.FindForm() : null;
			customizationForm.Show(owner);
		}

		public void BeginUpdate() { initCount++; }
		public void EndUpdate() { if (initCount > 0) initCount--; LayoutBars(); }
		void ISupportInitialize.BeginInit() { initCount++; }
		void ISupportInitialize.EndInit() { if (initCount > 0) initCount--; LayoutBars(); }

		readonly List<BarDockControl> ownDockControls = new List<BarDockControl>();

		BarDockControl DockSite(BarDockStyle style)
		{
			BarDockControl dc = dockControls[style];
			if (dc == null && form != null)
			{
				dc = new BarDockControl();
				dc.DockStyle = style;
				dockControls.Add(dc);
				ownDockControls.Add(dc);
			}
			if (dc != null && dc.Parent == null && form != null)
				form.Controls.Add(dc);
			return dc;
		}

		/// <summary>Places every bar's strip in the dock control of its side.</summary>
		internal void LayoutBars()
		{
			if (initCount > 0 || form == null) return;
			Dictionary<BarDockStyle, List<Bar>> sides = new Dictionary<BarDockStyle, List<Bar>>();
			foreach (BarDockStyle s in new BarDockStyle[] { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right })
				sides[s] = new List<Bar>();
			foreach (Bar bar in bars)
			{
				BarDockStyle s = bar.DockStyle;
				if (bar == statusBar) s = BarDockStyle.Bottom;
				if (!sides.ContainsKey(s)) s = BarDockStyle.Top; // floating and stand-alone bars are docked at the top
				// The main menu's DockRow is overwritten to -1 or less, so it is placed ahead of
				// every bar with DockRow 0 or more on its side. A DockRow set on the menu to put
				// it below a toolbar is lost.
				if (bar == mainMenu) { sides[s].Remove(bar); bar.DockRow = Math.Min(bar.DockRow, -1); }
				sides[s].Add(bar);
			}
			foreach (KeyValuePair<BarDockStyle, List<Bar>> side in sides)
			{
				BarDockControl dc = side.Value.Count > 0 ? DockSite(side.Key) : dockControls[side.Key];
				if (dc != null) dc.Arrange(side.Value);
			}
			// The dock controls are docked before (outside) everything else in their parent: top and
			// bottom span the whole width, left and right lie between them.
			foreach (BarDockStyle s in new BarDockStyle[] { BarDockStyle.Right, BarDockStyle.Left, BarDockStyle.Bottom, BarDockStyle.Top })
			{
				BarDockControl dc = dockControls[s];
				if (dc == null || dc.Parent == null) continue;
				Control.ControlCollection cc = dc.Parent.Controls;
				if (cc.GetChildIndex(dc) != cc.Count - 1) cc.SetChildIndex(dc, cc.Count - 1);
			}
			if (mainMenu != null && form is Form) ((Form)form).MainMenuStrip = (MenuStrip)mainMenu.Strip;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Bar b in bars) b.ResetStrip();
				foreach (BarDockControl dc in ownDockControls) dc.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.XtraBars.Helpers.Docking
{
	/// <summary>One entry of a dock row.</summary>
	public partial class DockRowItem
	{
		public DockRowItem(object dockable) { Dockable = dockable; }
		public object Dockable { get; private set; }
	}

	/// <summary>A row of docked bars.</summary>
	public partial class DockRow : IEnumerable
	{
		readonly List<DockRowItem> items = new List<DockRowItem>();
		public int Count { get { return items.Count; } }
		public DockRowItem this[int index] { get { return items[index]; } }
		public void Add(DockRowItem item) { items.Add(item); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public partial class DockRowCollection : IEnumerable
	{
		readonly List<DockRow> rows;
		internal DockRowCollection(List<DockRow> rows) { this.rows = rows; }
		public int Count { get { return rows.Count; } }
		public DockRow this[int index] { get { return rows[index]; } }
		public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }
	}
}
