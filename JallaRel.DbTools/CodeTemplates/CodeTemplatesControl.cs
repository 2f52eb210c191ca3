/*
 * Tool window that shows the code template tree of the provider picked in a combo box. Changing
 * the provider fetches that provider's hierarchy from the ICodeTemplateManager service, subscribes
 * to its Refreshed event and rebuilds the top-level nodes. Deeper levels load only when a node
 * expands. Becoming visible asks the hierarchy to refresh, and the Refreshed event runs
 * OnProviderChanged again, which rebuilds the tree. Double-clicking a template node hands the
 * action to the node's OnDoubleClick.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools.CodeTemplates
{
    /// <summary>
    /// The "Code Templates" tool window: the template tree of a database provider (chosen in the
    /// combo box). Double-clicking a template inserts it into the active SQL editor.
    /// </summary>
    internal class CodeTemplatesControl : JallaRel.DbTools.Controls.ToolWindowControl
    {
        private ComboBox cbProvider;
        private TreeView tvTemplates;
        /// <summary>
        /// The hierarchy whose Refreshed event is subscribed; kept so that the handler can be
        /// detached when another provider is chosen.
        /// </summary>
        private IHierarchy shownTemplates;

        public static Control CodeTemplatesControlCreator()
        {
            return new CodeTemplatesControl();
        }

        public CodeTemplatesControl()
        {
            tvTemplates = new TreeView();
            tvTemplates.Dock = DockStyle.Fill;
            tvTemplates.ImageList = ServiceManager.ImageRepository.Images;
            tvTemplates.BeforeExpand += new TreeViewCancelEventHandler(OnBeforeExpand);
            tvTemplates.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(OnNodeDoubleClick);
            cbProvider = new ComboBox();
            cbProvider.Dock = DockStyle.Top;
            cbProvider.DropDownStyle = ComboBoxStyle.DropDownList;
            cbProvider.SelectedIndexChanged += new EventHandler(OnProviderChanged);
            // The Fill tree is added before the Top combo box so that the combo box keeps the top
            // edge and the tree fills the rest.
            Controls.Add(tvTemplates);
            Controls.Add(cbProvider);
            if (ServiceManager.Providers != null)
                for (int i = 0; i < ServiceManager.Providers.Count; i++)
                    cbProvider.Items.Add(new ProviderItem(ServiceManager.Providers[i]));
            // Setting SelectedIndex raises SelectedIndexChanged, so the first provider's templates
            // load while the control is built; with no providers the tree stays empty.
            if (cbProvider.Items.Count > 0)
                cbProvider.SelectedIndex = 0;
        }

        /// <summary>
        /// The provider whose templates are shown.
        /// </summary>
        public IDatabaseProvider CurrentProvider
        {
            get
            {
                ProviderItem item = cbProvider.SelectedItem as ProviderItem;
                return item == null ? null : item.Provider;
            }
        }

        private IHierarchy Templates
        {
            get
            {
                ICodeTemplateManager manager = ServiceManager.GetService(typeof(ICodeTemplateManager)) as ICodeTemplateManager;
                IDatabaseProvider provider = CurrentProvider;
                // Null when the manager service is not registered or no provider is selected; the
                // manager itself returns null when loading the hierarchy failed.
                return manager == null || provider == null ? null : manager[provider.Guid];
            }
        }

        /// <summary>
        /// Shows the templates of the chosen provider, and again after each refresh of them.
        /// </summary>
        private void OnProviderChanged(object sender, EventArgs e)
        {
            // The handler detaches from the previous hierarchy first, so a refresh of a hierarchy
            // no longer shown cannot rebuild this tree; the same handler serves the combo box and
            // the Refreshed event.
            if (shownTemplates != null)
                shownTemplates.Refreshed -= new EventHandler(OnProviderChanged);
            shownTemplates = Templates;
            // The tree is cleared before the null check, so a provider without templates shows an
            // empty tree rather than the previous provider's.
            tvTemplates.Nodes.Clear();
            if (shownTemplates == null)
                return;
            shownTemplates.Refreshed += new EventHandler(OnProviderChanged);
            AddNodes(tvTemplates.Nodes, shownTemplates, null);
        }

        /// <summary>
        /// Each time the window is opened it shows the templates the folder holds then.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // A refresh is asked for only when a hierarchy is already shown; with no provider
            // selected nothing happens.
            if (Visible && shownTemplates != null)
                shownTemplates.StartRefresh(null);
        }

        private void AddNodes(TreeNodeCollection nodes, IHierarchy templates, INode parent)
        {
            foreach (INode node in templates.GetChildren(parent))
            {
                TreeNode treeNode = new TreeNode(node.Text);
                treeNode.Tag = node;
                treeNode.ImageIndex = treeNode.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(node.IconIndex);
                // Nodes that are not templates get an empty placeholder child so that the tree
                // draws an expand button; OnBeforeExpand swaps it for the real children, and
                // template nodes stay leaves.
                if (!(node is CodeTemplateNode))
                    treeNode.Nodes.Add(new TreeNode());
                nodes.Add(treeNode);
            }
        }

        private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            INode node = e.Node.Tag as INode;
            // Children are taken from the hierarchy the manager holds for the selected provider;
            // without a node or a hierarchy the placeholder stays.
            IHierarchy templates = Templates;
            if (node == null || templates == null)
                return;
            // Clearing drops the placeholder or any children loaded earlier, so each expand
            // reloads the folder's children from the hierarchy.
            e.Node.Nodes.Clear();
            AddNodes(e.Node.Nodes, templates, node);
        }

        private void OnNodeDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            INode node = e.Node.Tag as INode;
            // Double-clicks on folders are left to the TreeView, which toggles their expansion.
            if (node is CodeTemplateNode)
                node.OnDoubleClick();
        }

        private class ProviderItem
        {
            public readonly IDatabaseProvider Provider;

            public ProviderItem(IDatabaseProvider provider)
            {
                Provider = provider;
            }

            public override string ToString()
            {
                // The combo box shows each item through ToString, so the list shows provider
                // display names.
                return Provider.DisplayName;
            }
        }
    }
}
