// Stand-in for DevExpress XtraBars (bar items and links) built on plain Windows Forms:
// every link is shown as a real ToolStrip item (menu item, tool button, drop-down).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>A command shown in menus and toolbars through its links.</summary>
	public partial class BarItem : Component
	{
		string caption = "", hint = "";
		bool enabled = true;
		Image glyph;
		int imageIndex = -1;
		BarItemVisibility visibility = BarItemVisibility.Always;
		BarItemPaintStyle paintStyle = BarItemPaintStyle.Standard;
		BarShortcut itemShortcut;
		internal readonly List<BarItemLink> links = new List<BarItemLink>();
		readonly DevExpress.Utils.AppearanceObject appearance = new DevExpress.Utils.AppearanceObject();

		/// <summary>Colours and font of the item's strip items (applied where set).</summary>
		public DevExpress.Utils.AppearanceObject Appearance { get { return appearance; } }
		BarManager manager;

		public BarItem() { appearance.Changed += delegate { Update(); }; }
		public BarItem(BarManager manager) : this(manager, "") { }
		public BarItem(BarManager manager, string caption) : this()
		{
			this.caption = caption ?? "";
			if (manager != null)
			{
				Manager = manager;
				manager.Items.Add(this);
				Id = manager.GetNewItemId();
			}
		}

		public BarManager Manager
		{
			get { return manager; }
			set { manager = value; }
		}
		public int Id { get; set; }
		public string Name { get; set; }
		public object Tag { get; set; }
		public BarManagerCategory Category { get; set; }
		public string Description { get; set; }
		public string Caption { get { return caption; } set { caption = value ?? ""; Update(); } }
		public string Hint { get { return hint; } set { hint = value ?? ""; Update(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; Update(); } }
		public Image Glyph { get { return glyph; } set { glyph = value; Update(); } }
		public int ImageIndex { get { return imageIndex; } set { imageIndex = value; Update(); } }
		public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Update(); } }
		public BarItemPaintStyle PaintStyle { get { return paintStyle; } set { paintStyle = value; Update(); } }
		/// <summary>The keys of the item's command, shown in its tips when the manager says so.</summary>
		public BarShortcut ItemShortcut { get { return itemShortcut; } set { itemShortcut = value; Update(); } }

		/// <summary>The links (places in bars and menus) that show this item.</summary>
		public BarItemLinkCollection Links { get { return new BarItemLinkCollection(links); } }

		public event ItemClickEventHandler ItemClick;

		internal virtual void OnClick(BarItemLink link)
		{
			if (!enabled) return;
			ItemClickEventArgs e = new ItemClickEventArgs(this, link);
			if (ItemClick != null) ItemClick(this, e);
			if (manager != null) manager.RaiseItemClick(e);
		}

		/// <summary>
		/// OnlyInCustomizing counts as hidden here at all times in this stub, so such an item never
		/// shows. DevExpress shows OnlyInCustomizing items while the bars are being customized.
		/// </summary>
		internal bool IsShown
		{
			get { return visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime; }
		}

		/// <summary>Applies the item's state to every strip item that shows it.</summary>
		protected internal void Update()
		{
			foreach (BarItemLink link in links.ToArray())
				link.UpdateStripItem();
		}

		/// <summary>Makes new strip items for the links (when the kind of strip item changes).</summary>
		internal void RecreateStripItems()
		{
			foreach (BarItemLink link in links.ToArray())
			{
				if (link.stripItem == null) continue;
				link.stripItem = null;
				if (link.Owner != null) link.Owner.LinksChanged();
			}
		}

		internal Image GetImage()
		{
			if (glyph != null) return glyph;
			return manager != null ? manager.GetImage(imageIndex) : null;
		}

		/// <summary>Creates the strip item that shows a link of this item.</summary>
		internal virtual ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
		{
			ToolStripItem si = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
			si.Click += delegate { OnClick(link); };
			return si;
		}

		internal virtual void UpdateStripItem(ToolStripItem si, BarItemLink link, bool inMenu)
		{
			// Values are compared first: the owner refreshes items on every idle and unchanged
			// items must not relayout.
			string text = link.UserCaption != null && link.UserCaption.Length > 0 ? link.UserCaption : caption;
			if (si.Text != text) si.Text = text;
			string tip = hint.Length > 0 ? hint : text.Replace("&", "");
			if (manager != null && manager.ShowShortcutInScreenTips && itemShortcut != null) tip += " (" + itemShortcut.DisplayString + ")";
			if (!inMenu && manager != null && !manager.ShowScreenTipsInToolbars) tip = "";
			if (si.ToolTipText != tip) si.ToolTipText = tip;
			if (si.AutoToolTip) si.AutoToolTip = false; // an empty tip shows nothing, not the text
			if (si.Enabled != enabled) si.Enabled = enabled;
			// Colours set by the appearance are marked in Tag so they can be given back to the strip.
			bool coloured = "appearance".Equals(si.Tag);
			// Only ForeColor and BackColor of the appearance are read here, so a font set on the
			// appearance never reaches the strip item in this stub. DevExpress draws the item's
			// text with that font.
			if (!appearance.ForeColor.IsEmpty || !appearance.BackColor.IsEmpty)
			{
				if (si.ForeColor != appearance.ForeColor && !appearance.ForeColor.IsEmpty) si.ForeColor = appearance.ForeColor;
				if (si.BackColor != appearance.BackColor && !appearance.BackColor.IsEmpty) si.BackColor = appearance.BackColor;
				si.Tag = "appearance";
			}
			else if (coloured)
			{
				si.ForeColor = Color.Empty;
				si.BackColor = Color.Empty;
				si.Tag = null;
			}
			Image img = GetImage();
			if (si.Image != img) si.Image = img;
			BarItemPaintStyle ps = link.UserPaintStyle != BarItemPaintStyle.Standard ? link.UserPaintStyle : paintStyle;
			ToolStripItemDisplayStyle ds;
			if (inMenu)
				ds = ToolStripItemDisplayStyle.ImageAndText;
			else if (ps == BarItemPaintStyle.CaptionGlyph || ps == BarItemPaintStyle.Caption || img == null)
				ds = ps == BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
			else
				ds = ToolStripItemDisplayStyle.Image;
			if (si.DisplayStyle != ds) si.DisplayStyle = ds;
			if (!inMenu && link.UserWidth > 0 && si.Width != link.UserWidth) { si.AutoSize = false; si.Width = link.UserWidth; }
			bool available = link.Visible && IsShown;
			if (si.Available != available) si.Available = available;

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (BarItemLink link in links.ToArray())
					if (link.Owner != null) link.Owner.RemoveLink(link);
				if (manager != null) manager.Items.Remove(this);
			}
			base.Dispose(disposing);
		}

		public override string ToString() { return caption; }
	}

	/// <summary>The key, or two-key chord, of an item's command; its tips show DisplayString.</summary>
	public partial class BarShortcut
	{
		public BarShortcut(string displayString) { DisplayString = displayString; }
		public string DisplayString { get; private set; }
	}

	/// <summary>A plain command button.</summary>
	public partial class BarButtonItem : BarItem
	{
		bool down;
		BarButtonStyle buttonStyle = BarButtonStyle.Default;
		object dropDownControl;

		public BarButtonItem() { }
		public BarButtonItem(BarManager manager, string caption) : base(manager, caption) { }
		public BarButtonItem(BarManager manager, string caption, int imageIndex) : base(manager, caption) { ImageIndex = imageIndex; }

		public BarButtonStyle ButtonStyle { get { return buttonStyle; } set { buttonStyle = value; RecreateStripItems(); } }
		public bool Down { get { return down; } set { down = value; Update(); } }
		/// <summary>The popup shown by the arrow part of a drop-down button.</summary>
		public object DropDownControl { get { return dropDownControl; } set { dropDownControl = value; RecreateStripItems(); } }

		internal override void OnClick(BarItemLink link)
		{
			if (!Enabled) return;
			if (buttonStyle == BarButtonStyle.Check || buttonStyle == BarButtonStyle.CheckDropDown)
				Down = !down;
			base.OnClick(link);
		}

		internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
		{
			// In this stub only a PopupMenu gets an arrow, and only on a toolbar with the DropDown
			// style. Any other DropDownControl, and every CheckDropDown button, becomes a plain
			// button or menu item. DevExpress also shows the arrow for a PopupControlContainer and
			// for CheckDropDown buttons.
			if (!inMenu && buttonStyle == BarButtonStyle.DropDown && dropDownControl is PopupMenu)
			{
				ToolStripSplitButton sb = new ToolStripSplitButton();
				sb.ButtonClick += delegate { OnClick(link); };
				sb.DropDownOpening += delegate { ((PopupMenu)dropDownControl).FillDropDown(sb.DropDown); };
				sb.DropDownItems.Add(new ToolStripSeparator());
				return sb;
			}
			return base.CreateStripItem(link, inMenu);
		}

		internal override void UpdateStripItem(ToolStripItem si, BarItemLink link, bool inMenu)
		{
			base.UpdateStripItem(si, link, inMenu);
			bool check = buttonStyle == BarButtonStyle.Check || buttonStyle == BarButtonStyle.CheckDropDown;
			if (si is ToolStripButton) ((ToolStripButton)si).Checked = check && down;
			if (si is ToolStripMenuItem) ((ToolStripMenuItem)si).Checked = check && down;
		}
	}

	/// <summary>A two-state command.</summary>
	public partial class BarCheckItem : BarItem
	{
		bool check;
		public BarCheckItem() { }
		public BarCheckItem(BarManager manager) : base(manager, "") { }
		public BarCheckItem(BarManager manager, bool check) : base(manager, "") { this.check = check; }

		public bool Checked
		{
			get { return check; }
			set
			{
				if (check == value) return;
				check = value;
				Update();
				if (CheckedChanged != null) CheckedChanged(this, new ItemClickEventArgs(this, null));
			}
		}
		public bool Down { get { return Checked; } set { Checked = value; } }

		public event ItemClickEventHandler CheckedChanged;

		internal override void OnClick(BarItemLink link)
		{
			if (!Enabled) return;
			Checked = !check;
			base.OnClick(link);
		}

		internal override void UpdateStripItem(ToolStripItem si, BarItemLink link, bool inMenu)
		{
			base.UpdateStripItem(si, link, inMenu);
			if (si is ToolStripButton) ((ToolStripButton)si).Checked = check;
			if (si is ToolStripMenuItem) ((ToolStripMenuItem)si).Checked = check;
		}
	}

	/// <summary>A text shown in a bar (status bar panels).</summary>
	public partial class BarStaticItem : BarItem
	{
		public BarStaticItem() { }
		/// <summary>
		/// AutoSize is a bool in this stub, and true makes the status label spring to fill the bar.
		/// DevExpress types AutoSize as BarStaticItemSize, where Content (fit the text) and Spring
		/// are different choices.
		/// </summary>
		public bool AutoSize { get; set; }
		public int Width { get; set; }
		internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
		{
			if (inMenu) return base.CreateStripItem(link, inMenu);
			ToolStripStatusLabel l = new ToolStripStatusLabel();
			l.TextAlign = ContentAlignment.MiddleLeft;
			l.Click += delegate { OnClick(link); };
			return l;
		}
		internal override void UpdateStripItem(ToolStripItem si, BarItemLink link, bool inMenu)
		{
			base.UpdateStripItem(si, link, inMenu);
			si.DisplayStyle = si.Image != null ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
			if (!inMenu && !AutoSize && Width > 0) { si.AutoSize = false; si.Width = Width; }
			ToolStripStatusLabel l = si as ToolStripStatusLabel;
			if (l != null && AutoSize) l.Spring = true;
		}
	}

	/// <summary>A sub-menu: its links drop down when it is opened.</summary>
	public partial class BarSubItem : BarItem, IBarLinksOwner
	{
		readonly BarItemLinkCollection itemLinks;
		readonly LinksInfo linksPersistInfo;

		public BarSubItem() { itemLinks = new BarItemLinkCollection(this); linksPersistInfo = new LinksInfo(this); }
		public BarSubItem(BarManager manager, string caption) : base(manager, caption)
		{
			itemLinks = new BarItemLinkCollection(this);
			linksPersistInfo = new LinksInfo(this);
		}

		public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
		public LinksInfo LinksPersistInfo { get { return linksPersistInfo; } }

		/// <summary>Raised just before the sub-menu opens.</summary>
		public event EventHandler Popup;
		public event EventHandler CloseUp;

		public BarItemLink AddItem(BarItem item) { return itemLinks.Add(item); }
		public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return itemLinks.Insert(beforeLink, item); }
		public void AddItems(BarItem[] items) { foreach (BarItem i in items) AddItem(i); }
		public void RemoveLink(BarItemLink link) { itemLinks.Remove(link); }

		BarManager IBarLinksOwner.Manager { get { return Manager; } }
		bool IBarLinksOwner.IsMenu { get { return true; } }
		void IBarLinksOwner.LinksChanged() { } // the links are shown again each time the menu opens

		internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
		{
			ToolStripDropDownItem si = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			si.DropDownItems.Add(new ToolStripSeparator()); // keeps the arrow until the first opening
			si.DropDownOpening += delegate
			{
				if (Popup != null) Popup(this, EventArgs.Empty);
				BarLinksFiller.Fill(si.DropDownItems, itemLinks.List, true);
			};
			si.DropDownClosed += delegate { if (CloseUp != null) CloseUp(this, EventArgs.Empty); };
			return si;
		}

		internal override void UpdateStripItem(ToolStripItem si, BarItemLink link, bool inMenu)
		{
			base.UpdateStripItem(si, link, inMenu);
			if (!inMenu) si.DisplayStyle = si.Image != null && PaintStyle == BarItemPaintStyle.Standard
				? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
		}
	}

	/// <summary>Owner of a list of links: a bar, a sub-menu or a popup menu.</summary>
	public interface IBarLinksOwner
	{
		BarManager Manager { get; }
		bool IsMenu { get; }
		void LinksChanged();
		void RemoveLink(BarItemLink link);
	}

	/// <summary>One place where an item is shown.</summary>
	public partial class BarItemLink
	{
		bool beginGroup, visible = true;
		string userCaption;
		int userWidth;
		BarItemPaintStyle userPaintStyle = BarItemPaintStyle.Standard;
		internal ToolStripItem stripItem;
		internal ToolStripSeparator separator;
		internal bool stripInMenu;
		internal LinkPersistInfo persistInfo;
		/// <summary>Put on its owner from a description (by the layout or Customize), not by the program.</summary>
		internal bool added;

		internal BarItemLink(IBarLinksOwner owner, BarItem item) { Owner = owner; Item = item; }

		public BarItem Item { get; private set; }
		internal IBarLinksOwner Owner { get; set; }
		public string Caption
		{
			get { return userCaption != null && userCaption.Length > 0 ? userCaption : Item.Caption; }
			set { UserCaption = value; }
		}
		public bool BeginGroup { get { return beginGroup; } set { beginGroup = value; Changed(); } }
		public bool Visible { get { return visible; } set { visible = value; UpdateStripItem(); } }
		public string UserCaption { get { return userCaption ?? ""; } set { userCaption = value; UpdateStripItem(); } }
		public int UserWidth { get { return userWidth; } set { userWidth = value; UpdateStripItem(); } }
		public BarItemPaintStyle UserPaintStyle { get { return userPaintStyle; } set { userPaintStyle = value; UpdateStripItem(); } }

		void Changed() { if (Owner != null) Owner.LinksChanged(); }

		/// <summary>The link's strip item for that collection; one shown in another strip (the links of a
		/// sub-menu on a toolbar and in the main menu) is left there and a new one made.</summary>
		internal ToolStripItem GetStripItem(ToolStripItemCollection items, bool inMenu)
		{
			if (stripItem == null || stripInMenu != inMenu || stripItem.IsDisposed || stripItem.Owner != null && stripItem.Owner.Items != items)
			{
				stripItem = Item.CreateStripItem(this, inMenu);
				stripInMenu = inMenu;
			}
			Item.UpdateStripItem(stripItem, this, inMenu);
			return stripItem;
		}

		internal void UpdateStripItem()
		{
			if (stripItem != null && !stripItem.IsDisposed)
				Item.UpdateStripItem(stripItem, this, stripInMenu);
			if (separator != null)
			{
				bool available = visible && Item.IsShown;
				if (separator.Available != available) separator.Available = available;
			}
		}

		internal void Detach()
		{
			Item.links.Remove(this);
			if (stripItem != null)
			{
				if (stripItem.Owner != null) stripItem.Owner.Items.Remove(stripItem);
				stripItem = null;
			}
		}

		public override string ToString() { return Caption; }
	}

	/// <summary>The ordered links of a bar or menu.</summary>
	public partial class BarItemLinkCollection : IEnumerable
	{
		internal readonly List<BarItemLink> List;
		readonly IBarLinksOwner owner;

		internal BarItemLinkCollection(IBarLinksOwner owner) { this.owner = owner; List = new List<BarItemLink>(); }
		internal BarItemLinkCollection(List<BarItemLink> list) { List = list; }

		public int Count { get { return List.Count; } }
		public BarItemLink this[int index] { get { return List[index]; } }
		public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }
		public int IndexOf(BarItemLink link) { return List.IndexOf(link); }

		public BarItemLink Add(BarItem item) { return Insert(List.Count, item); }
		public BarItemLink Add(BarItem item, bool beginGroup)
		{
			BarItemLink l = Add(item);
			l.BeginGroup = beginGroup;
			return l;
		}
		public BarItemLink Insert(BarItemLink before, BarItem item)
		{
			int i = before == null ? -1 : List.IndexOf(before);
			return Insert(i < 0 ? List.Count : i, item);
		}
		public BarItemLink Insert(int index, BarItem item)
		{
			BarItemLink link = new BarItemLink(owner, item);
			item.links.Add(link);
			if (item.Manager == null && owner != null) item.Manager = owner.Manager;
			List.Insert(Math.Max(0, Math.Min(index, List.Count)), link);
			if (owner != null) owner.LinksChanged();
			return link;
		}
		public void Remove(BarItemLink link)
		{
			if (link == null || !List.Remove(link)) return;
			link.Detach();
			if (owner != null) owner.LinksChanged();
		}
		public void RemoveAt(int index) { Remove(List[index]); }
		public void Clear()
		{
			foreach (BarItemLink l in List.ToArray()) l.Detach();
			List.Clear();
			if (owner != null) owner.LinksChanged();
		}
	}

	/// <summary>Design-time description of a link; it stands for a live link of the owner.</summary>
	public partial class LinkPersistInfo
	{
		BarItem item;
		bool beginGroup, visible = true;
		string userCaption = "";
		int userWidth;
		BarItemPaintStyle userPaintStyle = BarItemPaintStyle.Standard;

		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { this.item = item; this.beginGroup = beginGroup; }
		public LinkPersistInfo(BarItem item, bool beginGroup, string userCaption, int imageIndex)
			: this(item, beginGroup) { this.userCaption = userCaption ?? ""; }
		public LinkPersistInfo(BarItemPaintStyle paintStyle, BarItem item, bool beginGroup)
			: this(item, beginGroup) { userPaintStyle = paintStyle; }

		/// <summary>The live link; null until the info is added to a bar or menu.</summary>
		public BarItemLink Link { get; internal set; }
		public BarItem Item { get { return Link != null ? Link.Item : item; } }
		public bool BeginGroup
		{
			get { return Link != null ? Link.BeginGroup : beginGroup; }
			set { beginGroup = value; if (Link != null) Link.BeginGroup = value; }
		}
		public bool Visible
		{
			get { return Link != null ? Link.Visible : visible; }
			set { visible = value; if (Link != null) Link.Visible = value; }
		}
		public string UserCaption
		{
			get { return Link != null ? Link.UserCaption : userCaption; }
			set { userCaption = value ?? ""; if (Link != null) Link.UserCaption = value; }
		}
		public int UserWidth
		{
			get { return Link != null ? Link.UserWidth : userWidth; }
			set { userWidth = value; if (Link != null) Link.UserWidth = value; }
		}
		public BarItemPaintStyle UserPaintStyle
		{
			get { return Link != null ? Link.UserPaintStyle : userPaintStyle; }
			set { userPaintStyle = value; if (Link != null) Link.UserPaintStyle = value; }
		}

		internal void Apply(BarItemLink link)
		{
			Link = link;
			link.persistInfo = this;
			link.added = true;
			if (beginGroup) link.BeginGroup = true;
			if (!visible) link.Visible = false;
			if (userCaption.Length > 0 && userCaption != link.Item.Caption) link.UserCaption = userCaption;
			if (userWidth > 0) link.UserWidth = userWidth;
			if (userPaintStyle != BarItemPaintStyle.Standard) link.UserPaintStyle = userPaintStyle;
		}
	}

	/// <summary>The link list of an owner seen as LinkPersistInfo objects; changes go to the live links.</summary>
	public partial class LinksInfo : IEnumerable
	{
		readonly IBarLinksOwner owner;
		internal LinksInfo(IBarLinksOwner owner) { this.owner = owner; }

		BarItemLinkCollection Links
		{
			get
			{
				if (owner is Bar) return ((Bar)owner).ItemLinks;
				if (owner is BarSubItem) return ((BarSubItem)owner).ItemLinks;
				return ((PopupMenu)owner).ItemLinks;
			}
		}

		static LinkPersistInfo InfoOf(BarItemLink link)
		{
			if (link.persistInfo == null)
			{
				link.persistInfo = new LinkPersistInfo(link.Item, link.BeginGroup);
				link.persistInfo.Link = link;
			}
			return link.persistInfo;
		}

		public int Count { get { return Links.Count; } }
		public LinkPersistInfo this[int index] { get { return InfoOf(Links[index]); } }
		public IEnumerator GetEnumerator()
		{
			List<LinkPersistInfo> l = new List<LinkPersistInfo>();
			foreach (BarItemLink link in Links.List) l.Add(InfoOf(link));
			return l.GetEnumerator();
		}
		public int Add(LinkPersistInfo info) { Insert(Count, info); return Count - 1; }
		public void AddRange(LinkPersistInfo[] infos) { foreach (LinkPersistInfo i in infos) Add(i); }
		public void Insert(int index, LinkPersistInfo info)
		{
			if (info.Item == null) return;
			info.Apply(Links.Insert(index, info.Item));
		}
		public void Remove(LinkPersistInfo info) { if (info.Link != null) Links.Remove(info.Link); }
		public void Clear() { Links.Clear(); }
	}

	/// <summary>Fills a strip item collection from a list of links.</summary>
	internal static class BarLinksFiller
	{
		public static void Fill(ToolStripItemCollection items, List<BarItemLink> links, bool inMenu)
		{
			items.Clear();
			bool any = false;
			foreach (BarItemLink link in links)
			{
				if (link.BeginGroup && any)
				{
					ToolStripSeparator sep = new ToolStripSeparator();
					// The separator goes and comes with the item that begins the group.
					sep.Available = link.Visible && link.Item.IsShown;
					link.separator = sep;
					items.Add(sep);
				}
				else
					link.separator = null;
				items.Add(link.GetStripItem(items, inMenu));
				any = any || (link.Visible && link.Item.IsShown);
			}
		}
	}

	/// <summary>A context menu made of bar item links.</summary>
	public partial class PopupMenu : Component, IBarLinksOwner, ISupportInitialize
	{
		readonly BarItemLinkCollection itemLinks;
		readonly LinksInfo linksPersistInfo;
		ContextMenuStrip strip;

		public PopupMenu() { itemLinks = new BarItemLinkCollection(this); linksPersistInfo = new LinksInfo(this); }
		public PopupMenu(IContainer container) : this() { if (container != null) container.Add(this); }
		public PopupMenu(BarManager manager) : this() { Manager = manager; }

		public BarManager Manager { get; set; }
		public BarItemLinkCollection ItemLinks { get { return itemLinks; } }
		public LinksInfo LinksPersistInfo { get { return linksPersistInfo; } }
		public bool Visible { get { return strip != null && strip.Visible; } }

		public event EventHandler Popup;
		public event EventHandler CloseUp;

		public BarItemLink AddItem(BarItem item) { return itemLinks.Add(item); }
		public void AddItems(BarItem[] items) { foreach (BarItem i in items) AddItem(i); }
		public BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { return itemLinks.Insert(beforeLink, item); }
		public void RemoveLink(BarItemLink link) { itemLinks.Remove(link); }

		BarManager IBarLinksOwner.Manager { get { return Manager; } }
		bool IBarLinksOwner.IsMenu { get { return true; } }
		void IBarLinksOwner.LinksChanged() { } // the links are shown again each time the menu opens

		internal void FillDropDown(ToolStripDropDown dropDown)
		{
			if (Popup != null) Popup(this, EventArgs.Empty);
			BarLinksFiller.Fill(dropDown.Items, itemLinks.List, true);
		}

		/// <summary>Shows the menu at a screen point.</summary>
		public void ShowPopup(Point screenPoint)
		{
			if (strip == null)
			{
				strip = new ContextMenuStrip();
				strip.Closed += delegate { if (CloseUp != null) CloseUp(this, EventArgs.Empty); };
			}
			FillDropDown(strip);
			if (strip.Items.Count > 0) strip.Show(screenPoint);
		}
		public void ShowPopup(BarManager manager, Point screenPoint) { if (manager != null) Manager = manager; ShowPopup(screenPoint); }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing && strip != null) { strip.Dispose(); strip = null; }
			base.Dispose(disposing);
		}
	}
}
