// Stand-in for Crownwood DotNetMagic tabbed groups: the document area. It holds one leaf (a
// TabControl filling the area) whose pages are the documents and tabbed tool windows, and raises
// the page events (changed, close request, context menu) the host listens to.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Menus;

namespace Crownwood.DotNetMagic.Controls
{
	public delegate void TabControlCreatedHandler(TabbedGroups tabbedGroups, TabControl tabControl);
	public delegate void PageChangedHandler(TabbedGroups tabbedGroups, TabPage tabPage);
	public delegate void PageCloseRequestHandler(TabbedGroups tabbedGroups, TGCloseRequestEventArgs e);
	public delegate void PageContextMenuHandler(TabbedGroups tabbedGroups, TGContextMenuEventArgs e);

	/// <summary>A request to close a page; setting Cancel keeps the page.</summary>
	public partial class TGCloseRequestEventArgs : CancelEventArgs
	{
		public TGCloseRequestEventArgs(TabGroupLeaf leaf, TabControl tabControl, TabPage tabPage)
		{
			Leaf = leaf;
			TabControl = tabControl;
			TabPage = tabPage;
		}

		public TabGroupLeaf Leaf { get; private set; }
		public TabControl TabControl { get; private set; }
		public TabPage TabPage { get; private set; }
	}

	/// <summary>The context menu about to be shown for a page; setting Cancel suppresses it.</summary>
	public partial class TGContextMenuEventArgs : CancelEventArgs
	{
		public TGContextMenuEventArgs(TabGroupLeaf leaf, TabControl tabControl, TabPage tabPage, PopupMenu contextMenu)
		{
			Leaf = leaf;
			TabControl = tabControl;
			TabPage = tabPage;
			ContextMenu = contextMenu;
		}

		public TabGroupLeaf Leaf { get; private set; }
		public TabControl TabControl { get; private set; }
		public TabPage TabPage { get; private set; }
		public PopupMenu ContextMenu { get; private set; }
	}

	/// <summary>A leaf of the tabbed groups: one tab control and its pages.</summary>
	public partial class TabGroupLeaf
	{
		readonly TabbedGroups owner;
		readonly TabControl tabControl;

		internal TabGroupLeaf(TabbedGroups owner, TabControl tabControl)
		{
			this.owner = owner;
			this.tabControl = tabControl;
		}

		public TabbedGroups TabbedGroups { get { return owner; } }
		public TabControl TabControl { get { return tabControl; } }
		public TabControl Control { get { return tabControl; } }
		public TabPageCollection Items { get { return tabControl.TabPages; } }
		public int Count { get { return tabControl.TabPages.Count; } }
	}

	/// <summary>The tabbed document area.</summary>
	public partial class TabbedGroups : UserControl, ISupportInitialize
	{
		readonly TabGroupLeaf leaf;
		TabPage lastPage;

		public TabbedGroups()
		{
			TabControl tabControl = new TabControl();
			tabControl.Dock = DockStyle.Fill;
			tabControl.Appearance = VisualAppearance.MultiDocument;
			leaf = new TabGroupLeaf(this, tabControl);
			tabControl.SelectionChanged += tabControl_SelectionChanged;
			tabControl.ClosePressed += tabControl_ClosePressed;
			tabControl.TabStripRightClick += tabControl_TabStripRightClick;
			tabControl.PageGotFocus += delegate { lastPage = tabControl.SelectedTab; };
			Controls.Add(tabControl);

			CloseMenuText = "&Close";
			ProminentMenuText = "Pro&minent";
			RebalanceMenuText = "&Rebalance";
			MovePreviousMenuText = "Move to &Previous Tab Group";
			MoveNextMenuText = "Move to &Next Tab Group";
			NewVerticalMenuText = "New &Vertical Tab Group";
			NewHorizontalMenuText = "New &Horizontal Tab Group";
		}

		#region ISupportInitialize
		bool initializing;
		bool leafAnnounced;

		public void BeginInit() { initializing = true; }

		public void EndInit()
		{
			initializing = false;
			AnnounceLeaf();
		}

		void AnnounceLeaf()
		{
			if (leafAnnounced || initializing)
				return;
			TabControlCreatedHandler handler = tabControlCreated;
			if (handler != null)
			{
				leafAnnounced = true;
				handler(this, leaf.TabControl);
			}
		}
		#endregion

		#region Look and keys (kept; there is a single leaf and no built-in shortcuts)
		public IDE2005Style IDE2005Style { get; set; }
		public IDE2005Style IDE2005TabStyle { get; set; }
		public IDE2005Style IDE2005ButtonStyle { get; set; }
		public Crownwood.DotNetMagic.Common.VisualStyle OfficeStyle { get; set; }
		public Crownwood.DotNetMagic.Common.VisualStyle OfficeTabStyle { get; set; }
		public Crownwood.DotNetMagic.Common.VisualStyle OfficeButtonStyle { get; set; }
		public Crownwood.DotNetMagic.Common.VisualStyle Style { get; set; }
		public Keys CloseShortcut { get; set; }
		public Keys ProminentShortcut { get; set; }
		public Keys RebalanceShortcut { get; set; }
		public Keys MovePreviousShortcut { get; set; }
		public Keys MoveNextShortcut { get; set; }
		public Keys SplitVerticalShortcut { get; set; }
		public Keys SplitHorizontalShortcut { get; set; }
		#endregion

		#region Menu texts of the page context menu
		public string CloseMenuText { get; set; }
		public string ProminentMenuText { get; set; }
		public string RebalanceMenuText { get; set; }
		public string MovePreviousMenuText { get; set; }
		public string MoveNextMenuText { get; set; }
		public string NewVerticalMenuText { get; set; }
		public string NewHorizontalMenuText { get; set; }
		#endregion

		/// <summary>Raised once for the leaf's tab control so the host can configure it.</summary>
		public event TabControlCreatedHandler TabControlCreated
		{
			add { tabControlCreated += value; AnnounceLeaf(); }
			remove { tabControlCreated -= value; }
		}
		TabControlCreatedHandler tabControlCreated;

		public event PageChangedHandler PageChanged;
		public event PageCloseRequestHandler PageCloseRequest;
		public event PageContextMenuHandler PageContextMenu;

		public TabGroupLeaf ActiveLeaf { get { return leaf; } }
		public TabGroupLeaf FirstLeaf { get { return leaf; } }
		public TabGroupLeaf LastLeaf { get { return leaf; } }
		public TabGroupLeaf SingleOrFocusedLeaf { get { return leaf; } }
		public TabGroupLeaf ContentGroup { get { return leaf; } }

		public TabGroupLeaf SelectedLeaf
		{
			get { return leaf; }
			set { }   // one leaf only: it is always the selected one
		}

		/// <summary>The leaf after the given one, or null after the last.</summary>
		public TabGroupLeaf NextLeaf(TabGroupLeaf current)
		{
			return current == null ? leaf : null;
		}

		/// <summary>The leaf before the given one, or null before the first.</summary>
		public TabGroupLeaf PreviousLeaf(TabGroupLeaf current)
		{
			return current == null ? leaf : null;
		}

		public TabPage ActiveTab { get { return leaf.TabControl.SelectedTab; } }
		public TabPage ActiveTabPage { get { return leaf.TabControl.SelectedTab; } }

		/// <summary>
		/// The page of the leaf last used (chosen or focused); its Tag is the window it shows.
		/// Null when that page has left the tabs.
		/// </summary>
		public Control GetLastAccessedLeaf()
		{
			TabPage page = lastPage ?? leaf.TabControl.SelectedTab;
			if (page != null && leaf.Items.Contains(page))
				return page;
			return leaf.TabControl.SelectedTab;
		}

		void tabControl_SelectionChanged(object sender, EventArgs e)
		{
			lastPage = leaf.TabControl.SelectedTab;
			PageChangedHandler handler = PageChanged;
			if (handler != null)
				handler(this, leaf.TabControl.SelectedTab);
		}

		void tabControl_ClosePressed(object sender, EventArgs e)
		{
			TabPage page = leaf.TabControl.SelectedTab;
			if (page == null)
				return;
			TGCloseRequestEventArgs args = new TGCloseRequestEventArgs(leaf, leaf.TabControl, page);
			PageCloseRequestHandler handler = PageCloseRequest;
			if (handler != null)
				handler(this, args);
			if (!args.Cancel)
				leaf.Items.Remove(page);
		}

		void tabControl_TabStripRightClick(object sender, TabStripMouseEventArgs e)
		{
			// The built-in menu: Close, Prominent, Rebalance, Move Previous, Move Next, New Vertical, New Horizontal.
			PopupMenu menu = new PopupMenu();
			MenuCommand close = new MenuCommand(CloseMenuText);
			close.Click += delegate { tabControl_ClosePressed(this, EventArgs.Empty); };
			menu.MenuCommands.Add(close);
			// With a single leaf the group commands have nothing to act on.
			string[] groupTexts = { ProminentMenuText, RebalanceMenuText, MovePreviousMenuText, MoveNextMenuText, NewVerticalMenuText, NewHorizontalMenuText };
			foreach (string text in groupTexts)
			{
				MenuCommand command = new MenuCommand(text);
				command.Enabled = false;
				menu.MenuCommands.Add(command);
			}

			TGContextMenuEventArgs args = new TGContextMenuEventArgs(leaf, leaf.TabControl, e.TabPage, menu);
			PageContextMenuHandler handler = PageContextMenu;
			if (handler != null)
				handler(this, args);
			if (!args.Cancel)
				menu.TrackPopup(e.ScreenPoint);
		}
	}
}
