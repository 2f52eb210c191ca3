/*
 * Builds the options dialog in OnLoad. BuildTree refills a flat node list, first from AddPages and
 * then from the option service, skipping ids already taken. AddChildren turns that list into the
 * tree, recursing through folders. ShowPage creates each page the first time it is opened and
 * keeps it on its node, hiding the others in the same panel. Only nodes holding a page take part
 * in validation, apply and discard.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The Tools > Options dialog: a tree of option pages on the left and the selected page on
	/// the right. The tree holds the built-in pages (AddPages) and the pages registered with the
	/// option service, which their module (or the option service itself for Guid.Empty) creates
	/// when the page is first shown. OK validates and applies every page that was shown, Cancel
	/// discards them.
	/// </summary>
	public class OptionsForm : SizeableDialog
	{
		#region Page node

		/// <summary>
		/// A node of the page tree: a folder, a built-in page (PageType) or a registered page
		/// (created by Provider from Id).
		/// </summary>
		protected class PageNode : TreeNode
		{
			/// <summary>
			/// FindNode returns the first node with a given id, so a built-in page keeps its id
			/// against a registered page with the same id.
			/// </summary>
			public string Id;
			public string ParentId;
			/// <summary>
			/// Position orders siblings. Order is the insertion index set by AddNode and breaks
			/// ties between equal positions.
			/// </summary>
			public int Position;
			public int Order;
			public string PageHelpKeyword;
			public Type PageType;
			public Guid ModuleId;
			public bool Registered;
			/// <summary>
			/// Null until the page is first shown; afterwards kept so OK and close can reach every
			/// visited page.
			/// </summary>
			public IOptionPage Page;

			public PageNode(string id, string parentId, string displayName, int position)
				: base(displayName)
			{
				Id = id;
				ParentId = parentId;
				Position = position;
			}

			public bool IsFolder
			{
				get { return PageType == null && !Registered; }
			}
		}

		#endregion

		#region Fields

		private TreeView tvPages;
		private Panel pnlPage;
		private Label lbCaption;
		private Button btOk;
		private Button btCancel;
		private Button btHelp;
		/// <summary>
		/// Holds every folder and page node in insertion order; the TreeView is built from it.
		/// </summary>
		private ArrayList nodes = new ArrayList();
		private PageNode currentNode;

		#endregion

		public OptionsForm()
		{
			InitializeComponent();
			LayoutInfo = LayoutInfo.PositionAndSize;
		}

		#region Page tree

		/// <summary>
		/// Adds the built-in folders and pages. A derived dialog adds its own or replaces some.
		/// </summary>
		protected virtual void AddPages()
		{
			AddFolder(ConfigRes.OptionId_EnvironmentFolder, null, SR.OptionsForm_Environment, 0);
			// Gaps in positions leave room for registered pages. For example, a registered page at
			// position 1 or 2 sorts between General (0) and Keyboard (3).
			AddPage("EnvGeneral", ConfigRes.OptionId_EnvironmentFolder, SR.OptionsForm_General,
				typeof(EnvGeneralOptions), 0);
			AddPage("EnvKeyboard", ConfigRes.OptionId_EnvironmentFolder, SR.OptionsForm_Keyboard,
				typeof(EnvShortcutOptions), 3);

			AddFolder("TextEditor", null, SR.OptionsForm_TextEditor, 1);
			AddPage("TextEditorGeneral", "TextEditor", SR.OptionsForm_General, typeof(TextEditorGeneralOptions), 0);
			AddPage("TextEditorTabs", "TextEditor", SR.OptionsForm_Tabs, typeof(TextEditorTabsOptions), 1);
			AddPage("TextEditorFormatting", "TextEditor", SR.OptionsForm_Formatting, typeof(TextEditorFormatOptions), 2);
			AddPage("TextEditorCompletion", "TextEditor", SR.OptionsForm_Completion, typeof(TextEditorCompletionOptions), 3);
			AddPage("TextEditorFontAndColors", "TextEditor", SR.OptionsForm_FontAndColors, typeof(TextEditorFontColorsOptions), 4);
			AddPage("TextEditorCodeFormatting", "TextEditor", SR.OptionsForm_CodeFormatting, typeof(CodeFormattingGeneralOptions), 5);

			AddFolder(ConfigRes.OptionId_DataEditorFolder, null, SR.OptionsForm_DataEditor, 2);
			AddPage("DataEditorGeneral", ConfigRes.OptionId_DataEditorFolder, SR.OptionsForm_General, typeof(DataEditorGeneralOptions), 0);
			AddPage("DataEditorColors", ConfigRes.OptionId_DataEditorFolder, SR.OptionsForm_Colors, typeof(DataEditorColorsOptions), 2);
			AddPage("DataEditorPrint", ConfigRes.OptionId_DataEditorFolder, SR.OptionsForm_Print, typeof(DataEditorPrintOptions), 3);

			AddFolder("DbExplorer", null, SR.OptionsForm_DbExplorer, 3);
			AddPage("DbExplorerGeneral", "DbExplorer", SR.OptionsForm_General, typeof(DbExplorerGeneralOptions), 0);

			AddFolder("GenerateDdl", null, SR.OptionsForm_GenerateDdl, 4);
			AddPage(ConfigRes.OptionPageDdlGlobal, "GenerateDdl", SR.OptionsForm_General, typeof(GenerateDdlGeneralOptions), 0);

			AddPage("ProjectsGeneral", null, SR.OptionsForm_ProjectsGeneral, typeof(ProjectOptions), 5);
		}

		protected void AddFolder(string id, string parentId, string displayName, int position)
		{
			AddNode(new PageNode(id, parentId, displayName, position));
		}

		protected void AddPage(string id, string parentId, string displayName, Type pageType, int position)
		{
			PageNode node = new PageNode(id, parentId, displayName, position);
			node.PageType = pageType;
			AddNode(node);
		}

		/// <summary>
		/// Removes the page or folder with the given id (and the pages under it).
		/// </summary>
		protected void RemovePage(string id)
		{
			// Only the node with that id leaves the list. A node whose ParentId no longer resolves
			// is placed at the top level by AddChildren.
			PageNode node = FindNode(id);
			if (node != null)
				nodes.Remove(node);
		}

		private void AddNode(PageNode node)
		{
			node.Order = nodes.Count;
			nodes.Add(node);
		}

		private PageNode FindNode(string id)
		{
			foreach (PageNode node in nodes)
			{
				if (node.Id == id)
					return node;
			}
			return null;
		}

		private void BuildTree()
		{
			// Starting from an empty list on each build means the built-in pages come first and
			// win on duplicate ids.
			nodes.Clear();
			AddPages();

			OptionService options = ServiceManager.Options as OptionService;
			if (options != null && options.PagesInfo != null)
			{
				foreach (OptionPageInfo info in options.PagesInfo.Values)
				{
					if (FindNode(info.Id) != null)
						continue;
					PageNode node = new PageNode(info.Id, info.ParentId, info.DisplayName, info.Position);
					node.Registered = true;
					node.ModuleId = info.ModuleId;
					node.PageHelpKeyword = info.HelpKeyword;
					AddNode(node);
				}
			}

			tvPages.BeginUpdate();
			tvPages.Nodes.Clear();
			AddChildren(tvPages.Nodes, null);
			tvPages.ExpandAll();
			tvPages.EndUpdate();
		}

		private void AddChildren(TreeNodeCollection target, string parentId)
		{
			ArrayList children = new ArrayList();
			foreach (PageNode node in nodes)
			{
				// At the top level, a node matches when its parent id is null, empty, or not found
				// in the list. The check on node.Id keeps a node whose ParentId equals its own Id
				// from being added under itself.
				bool match = parentId == null ?
					(node.ParentId == null || node.ParentId.Length == 0 || FindNode(node.ParentId) == null) :
					node.ParentId == parentId;
				if (match && node.Id != parentId)
					children.Add(node);
			}
			children.Sort(new PositionComparer());
			foreach (PageNode node in children)
			{
				// Ensures a node carries only the children added in this pass.
				node.Nodes.Clear();
				target.Add(node);
				if (node.IsFolder)
					AddChildren(node.Nodes, node.Id);
			}
		}

		/// <summary>
		/// Orders pages by position; pages with a negative position follow, in the order added.
		/// </summary>
		private class PositionComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				PageNode a = (PageNode)x, b = (PageNode)y;
				// For example, positions 2, -1, 0 sort as 0, 2, -1, because a negative position
				// counts as int.MaxValue; nodes with equal positions keep their Order.
				int pa = a.Position < 0 ? int.MaxValue : a.Position;
				int pb = b.Position < 0 ? int.MaxValue : b.Position;
				if (pa != pb)
					return pa.CompareTo(pb);
				return a.Order.CompareTo(b.Order);
			}
		}

		private IOptionPage CreatePage(PageNode node)
		{
			if (node.PageType != null)
				return (IOptionPage)Activator.CreateInstance(node.PageType);

			IOptionProvider provider;
			// Guid.Empty asks the option service; any other id asks that module. If there is no
			// provider, the result is null and ShowPage leaves the current page shown.
			if (node.ModuleId == Guid.Empty)
				provider = ServiceManager.Options as IOptionProvider;
			else
				provider = ServiceManager.Modules[node.ModuleId] as IOptionProvider;
			return provider != null ? provider.CreateOptionPage(node.Id) : null;
		}

		private void ShowPage(PageNode node)
		{
			// A folder shows its first page.
			while (node != null && node.IsFolder)
				node = node.Nodes.Count > 0 ? (PageNode)node.Nodes[0] : null;
			if (node == null || node == currentNode)
				return;

			try
			{
				if (node.Page == null)
				{
					node.Page = CreatePage(node);
					if (node.Page == null)
						return;
					Control pageControl = node.Page as Control;
					if (pageControl != null)
					{
						pageControl.Dock = DockStyle.Fill;
						pageControl.Visible = false;
						// BaseOptionsControl loads its controls when it gets its parent.
						pnlPage.Controls.Add(pageControl);
						// Other controls are filled once, right after being added to the panel.
						if (!(pageControl is BaseOptionsControl))
							node.Page.LoadToControls();
					}
				}
			}
			catch (Exception exc)
			{
				// On failure the previous page stays shown.
				ServiceManager.HandleException(exc);
				return;
			}

			// All created pages stay in pnlPage and only the current one is visible.
			if (currentNode != null && currentNode.Page is Control)
				((Control)currentNode.Page).Visible = false;
			currentNode = node;
			// For example, General under Environment is captioned "Environment - General".
			lbCaption.Text = node.Parent != null ? node.Parent.Text + " - " + node.Text : node.Text;
			if (node.Page is Control)
				((Control)node.Page).Visible = true;
			HelpKeyword = node.PageHelpKeyword != null ? node.PageHelpKeyword : string.Empty;
			// Setting SelectedNode raises AfterSelect, which calls ShowPage again; the currentNode
			// check stops the repeat.
			if (tvPages.SelectedNode != node)
				tvPages.SelectedNode = node;
		}

		#endregion

		#region Event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			BuildTree();
			if (tvPages.Nodes.Count > 0)
				ShowPage((PageNode)tvPages.Nodes[0]);
		}

		private void tvPages_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ShowPage(e.Node as PageNode);
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			// Every page that was shown is validated first; the first invalid page is shown
			// with the message and the dialog stays open.
			foreach (PageNode node in nodes)
			{
				if (node.Page == null)
					continue;
				try
				{
					// ValidateControls reports invalid input by throwing, and the exception's
					// message is shown.
					node.Page.ValidateControls();
				}
				catch (Exception exc)
				{
					ShowPage(node);
					ServiceManager.Messages.ShowError(this, exc.Message);
					return;
				}
			}

			// Changes are applied only after every shown page has validated, so an invalid page
			// leaves nothing applied. Pages that were never opened are not touched.
			foreach (PageNode node in nodes)
			{
				if (node.Page != null)
					node.Page.ApplyChanges();
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Any close other than OK discards, including Escape through CancelButton and the
			// title-bar close button.
			if (DialogResult != DialogResult.OK)
			{
				foreach (PageNode node in nodes)
				{
					if (node.Page != null)
						node.Page.DiscardChanges();
				}
			}
			base.OnClosed(e);
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			// ShowPage keeps HelpKeyword set to the current page's keyword.
			ShowHelp();
		}

		#endregion

		#region Designer code

		/// <summary>
		/// The tree has a fixed width while the caption and page panel stretch; Enter maps to OK
		/// and Escape to Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.tvPages = new TreeView();
			this.pnlPage = new Panel();
			this.lbCaption = new Label();
			this.btOk = new Button();
			this.btCancel = new Button();
			this.btHelp = new Button();
			this.SuspendLayout();
			// 
			// tvPages
			// 
			this.tvPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.tvPages.HideSelection = false;
			this.tvPages.Location = new Point(8, 8);
			this.tvPages.Name = "tvPages";
			this.tvPages.Size = new Size(180, 330);
			this.tvPages.TabIndex = 0;
			this.tvPages.AfterSelect += new TreeViewEventHandler(this.tvPages_AfterSelect);
			// 
			// lbCaption
			// 
			this.lbCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbCaption.BorderStyle = BorderStyle.FixedSingle;
			this.lbCaption.Location = new Point(196, 8);
			this.lbCaption.Name = "lbCaption";
			this.lbCaption.Size = new Size(420, 22);
			this.lbCaption.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pnlPage
			// 
			this.pnlPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlPage.Location = new Point(196, 36);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new Size(420, 302);
			this.pnlPage.TabIndex = 1;
			// 
			// btOk
			// 
			this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btOk.Location = new Point(376, 348);
			this.btOk.Name = "btOk";
			this.btOk.Size = new Size(75, 23);
			this.btOk.TabIndex = 2;
			this.btOk.Text = GlossaryRes.OkButton;
			this.btOk.Click += new EventHandler(this.btOk_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.btCancel.Location = new Point(458, 348);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new Size(75, 23);
			this.btCancel.TabIndex = 3;
			this.btCancel.Text = GlossaryRes.CancelButton;
			this.btCancel.Click += new EventHandler(this.btCancel_Click);
			// 
			// btHelp
			// 
			this.btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btHelp.Location = new Point(540, 348);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new Size(75, 23);
			this.btHelp.TabIndex = 4;
			this.btHelp.Text = GlossaryRes.HelpButton;
			this.btHelp.Click += new EventHandler(this.btHelp_Click);
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btCancel;
			this.ClientSize = new Size(624, 380);
			this.Controls.Add(this.tvPages);
			this.Controls.Add(this.lbCaption);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btHelp);
			this.MaximizeBox = false;
			this.MinimumSize = new Size(560, 360);
			this.Name = "OptionsForm";
			this.Text = GlossaryRes.Options;
			this.ResumeLayout(false);
		}

		#endregion
	}
}
