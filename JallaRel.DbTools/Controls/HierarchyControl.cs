/*
 * Shows IHierarchy objects as one TreeView and keeps treeNodes as a map from every loaded INode to
 * its TreeNode. Children load lazily: a node that may have children gets a placeholder child with
 * no Tag, and expanding it calls LoadChildren, which asks the node's nested hierarchy or its own
 * hierarchy. Each added hierarchy sits in an ImplHolder; rootImpl narrows the tree to one holder,
 * and currentImpl answers for node-less menus and untracked checks. Hierarchies call back through
 * IHierarchyWindow to select, update, refresh or delete nodes, and EnsureTreeNode loads ancestors
 * when a node is not shown yet. Check states are mirrored into each holder's CheckedNodes, and the
 * checking flag keeps code-driven checks out of AfterCheck.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Shows hierarchies as one tree: the top nodes of every added hierarchy, children loaded
	/// when a node is expanded, nested hierarchies (a connection's objects) below their node.
	/// Handles the node actions: double click, context menu, delete, rename, drag and checks.
	/// </summary>
	[ToolboxItem(false)]
	public class HierarchyControl : ToolWindowControl, IHierarchyWindow
	{
		#region Fields

		/// <summary>
		/// The text of the placeholder child. IsDummy recognises a placeholder by its null Tag, not
		/// by this text.
		/// </summary>
		private const string DummyText = "...";
		private TreeView tree;
		/// <summary>
		/// The ImplHolders in the order they were added. The first one becomes current when the
		/// current holder is removed.
		/// </summary>
		private ArrayList impls = new ArrayList();
		/// <summary>
		/// The first holder added becomes current. It supplies the menu for clicks below the nodes
		/// and is the fallback in FindImpl.
		/// </summary>
		private ImplHolder currentImpl;
		/// <summary>
		/// Null means the top nodes of every holder are shown.
		/// </summary>
		private ImplHolder rootImpl;
		/// <summary>
		/// Every code path that clears tree nodes must also remove their entries through
		/// ForgetChildren, or lookups would return detached nodes.
		/// </summary>
		private Hashtable treeNodes = new Hashtable();
		private bool allowDefaultAction = true;
		private bool allowPopupMenu = true;
		private bool allowNodeChecks;
		private bool readOnly;
		private bool recursiveCheck;
		private bool multiSelect;
		private bool imageHolder;
		/// <summary>
		/// The nesting depth of BeginUpdate calls; only the outermost pair freezes and redraws the
		/// tree.
		/// </summary>
		private int updateLevel;
		/// <summary>
		/// True while code sets check states, so tree_AfterCheck ignores the events that those
		/// changes raise.
		/// </summary>
		private bool checking;

		#endregion

		public HierarchyControl()
		{
			tree = new TreeView();
			tree.Dock = DockStyle.Fill;
			tree.HideSelection = false;
			tree.LabelEdit = false;
			tree.ShowNodeToolTips = true;
			tree.BorderStyle = BorderStyle.None;
			tree.BeforeExpand += new TreeViewCancelEventHandler(tree_BeforeExpand);
			tree.AfterCollapse += new TreeViewEventHandler(tree_AfterCollapse);
			tree.AfterSelect += new TreeViewEventHandler(tree_AfterSelect);
			tree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tree_NodeMouseDoubleClick);
			tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(tree_NodeMouseClick);
			tree.MouseDown += new MouseEventHandler(tree_MouseDown);
			tree.MouseUp += new MouseEventHandler(tree_MouseUp);
			tree.KeyDown += new KeyEventHandler(tree_KeyDown);
			tree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(tree_AfterLabelEdit);
			tree.AfterCheck += new TreeViewEventHandler(tree_AfterCheck);
			tree.ItemDrag += new ItemDragEventHandler(tree_ItemDrag);
			Controls.Add(tree);
		}

		#region Properties

		public bool AllowDefaultAction
		{
			get { return allowDefaultAction; }
			set { allowDefaultAction = value; }
		}

		public bool AllowPopupMenu
		{
			get { return allowPopupMenu; }
			set { allowPopupMenu = value; }
		}

		public bool AllowNodeChecks
		{
			get { return allowNodeChecks; }
			set
			{
				allowNodeChecks = value;
				// Turns the TreeView check boxes on or off immediately.
				tree.CheckBoxes = value;
			}
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; }
		}

		/// <summary>
		/// Checking a node checks its loaded children too.
		/// </summary>
		public bool RecursiveCheck
		{
			get { return recursiveCheck; }
			set { recursiveCheck = value; }
		}

		/// <summary>
		/// The tree selects one node at a time.
		/// </summary>
		public bool MultiSelect
		{
			get { return multiSelect; }
			set { multiSelect = value; }
		}

		/// <summary>
		/// Whether the control only holds the hierarchies without showing a tree root.
		/// </summary>
		public bool ImageHolder
		{
			get { return imageHolder; }
			set { imageHolder = value; }
		}

		public bool FullRowSelect
		{
			get { return tree.FullRowSelect; }
			set { tree.FullRowSelect = value; }
		}

		public bool ShowLines
		{
			get { return tree.ShowLines; }
			set { tree.ShowLines = value; }
		}

		public ICollection ImplolementerCollection
		{
			get { return impls; }
		}

		public ImplHolder CurrentImpl
		{
			get { return currentImpl; }
		}

		public INode[] SelectedNodes
		{
			get
			{
				INode node = GetSelectedNode();
				// Holds at most one node; it is an empty array when nothing is selected.
				return node == null ? new INode[0] : new INode[] { node };
			}
		}

		public INode FocusedNode
		{
			get { return GetSelectedNode(); }
		}

		#endregion

		#region Events

		public event EventHandler SelectionChanged;
		public event NodeStateChangeEventHandler NodeStateChanged;
		public event EventHandler Lock;
		public event EventHandler Unlock;

		#endregion

		#region Setup and hierarchies

		/// <summary>
		/// Takes the image list of the image repository once the services are up.
		/// </summary>
		public void SetupUI()
		{
			// Replaces any image list that AddHierarchy took from a hierarchy.
			if (ServiceManager.ImageRepository != null && ServiceManager.ImageRepository.Images != null)
				tree.ImageList = ServiceManager.ImageRepository.Images;
		}

		public void AddHierarchy(IHierarchy hierarchy)
		{
			// A hierarchy that was already added is ignored.
			foreach (ImplHolder holder in impls)
				if (holder.Hierarchy == hierarchy)
					return;
			ImplHolder impl = new ImplHolder(hierarchy);
			impls.Add(impl);
			// Lets the hierarchy call back into this window for selects, updates and refreshes.
			hierarchy.HierarchyWindow = this;
			if (currentImpl == null)
				currentImpl = impl;
			// The first hierarchy that has images supplies the tree's image list, unless SetupUI
			// has already set one.
			if (tree.ImageList == null && hierarchy.Images != null)
				tree.ImageList = hierarchy.Images;
			// Top nodes are appended only while the tree shows all hierarchies.
			if (rootImpl == null || rootImpl == impl)
				AddTopNodes(impl);
		}

		public void RemoveHierarchy(IHierarchy hierarchy)
		{
			// Walks backwards so RemoveAt does not skip entries; every holder of the hierarchy is
			// removed before the tree is rebuilt once.
			for (int i = impls.Count - 1; i >= 0; i--)
			{
				ImplHolder impl = (ImplHolder)impls[i];
				if (impl.Hierarchy != hierarchy)
					continue;
				impls.RemoveAt(i);
				if (currentImpl == impl)
					currentImpl = impls.Count > 0 ? (ImplHolder)impls[0] : null;
				if (rootImpl == impl)
					rootImpl = null;
				if (hierarchy.HierarchyWindow == this)
					hierarchy.HierarchyWindow = null;
			}
			RebuildTree();
		}

		/// <summary>
		/// A hierarchy is detached only if it still points at this window.
		/// </summary>
		public void ClearHierarchies()
		{
			foreach (ImplHolder impl in impls)
				if (impl.Hierarchy.HierarchyWindow == this)
					impl.Hierarchy.HierarchyWindow = null;
			impls.Clear();
			currentImpl = null;
			rootImpl = null;
			treeNodes.Clear();
			tree.Nodes.Clear();
		}

		public void SelectImpl(ImplHolder impl)
		{
			// A holder that was never added is ignored.
			if (impls.Contains(impl))
				currentImpl = impl;
		}

		/// <summary>
		/// Shows only the top nodes of the given hierarchy.
		/// </summary>
		public void SetTreeRoot(ImplHolder impl)
		{
			rootImpl = impl;
			RebuildTree();
		}

		/// <summary>
		/// Shows all hierarchies again after <see cref="SetTreeRoot"/>.
		/// </summary>
		public void NavigateBack()
		{
			if (rootImpl != null)
			{
				rootImpl = null;
				RebuildTree();
			}
		}

		/// <summary>
		/// Discards every tree node and map entry, so expanded branches are lost; children load
		/// again when they are next expanded.
		/// </summary>
		private void RebuildTree()
		{
			BeginUpdate();
			try
			{
				tree.Nodes.Clear();
				treeNodes.Clear();
				foreach (ImplHolder impl in impls)
					if (rootImpl == null || rootImpl == impl)
						AddTopNodes(impl);
			}
			finally
			{
				EndUpdate();
			}
		}

		private void AddTopNodes(ImplHolder impl)
		{
			IList nodes;
			try
			{
				// GetChildren(null) returns the top nodes. On failure the error is reported and no
				// nodes are added.
				nodes = impl.Hierarchy.GetChildren(null);
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
				return;
			}
			if (nodes != null)
				foreach (INode node in nodes)
					tree.Nodes.Add(CreateTreeNode(node));
		}

		public new void BeginUpdate()
		{
			// For example, Begin, Begin, End, End calls tree.BeginUpdate on the first call and
			// tree.EndUpdate on the last.
			if (updateLevel++ == 0)
				tree.BeginUpdate();
		}

		public new void EndUpdate()
		{
			// An EndUpdate without a matching BeginUpdate does nothing.
			if (updateLevel > 0 && --updateLevel == 0)
				tree.EndUpdate();
		}

		#endregion

		#region Tree nodes

		private TreeNode CreateTreeNode(INode node)
		{
			TreeNode treeNode = new TreeNode();
			treeNode.Tag = node;
			SetNodeAppearance(treeNode, node);
			// The placeholder gives the node an expand sign without asking the hierarchy for its
			// children yet.
			if (HasChildren(node))
				treeNode.Nodes.Add(new TreeNode(DummyText));
			// Registers the node so that FindTreeNode can reach it.
			treeNodes[node] = treeNode;
			return treeNode;
		}

		private void SetNodeAppearance(TreeNode treeNode, INode node)
		{
			try
			{
				treeNode.Text = node.Text;
				treeNode.ToolTipText = node.ToolTip;
				treeNode.ImageIndex = node.IconIndex;
				treeNode.SelectedImageIndex = node.IconIndex;
			}
			catch (Exception e)
			{
				// Only traced, so a node whose properties throw keeps its previous text and icon.
				Tracer.WriteException(e);
			}
		}

		private static bool HasChildren(INode node)
		{
			// A node may have children if it has a nested hierarchy, is not always a leaf, or has
			// references.
			return node.HasNestedHierarchy || !node.IsAlwaysLeaf || node.HasReferences;
		}

		private static bool IsDummy(TreeNode treeNode)
		{
			// Real children always carry their INode in Tag, so a single child without a Tag is
			// the placeholder.
			return treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Tag == null;
		}

		private TreeNode FindTreeNode(INode node)
		{
			if (node == null)
				return null;
			TreeNode treeNode = (TreeNode)treeNodes[node];
			// A hierarchy that loads its children again makes new nodes for the same objects.
			if (treeNode == null && node.NodeObject != null)
				foreach (DictionaryEntry entry in treeNodes)
					if (((INode)entry.Key).NodeObject == node.NodeObject && ((INode)entry.Key).ParentHierarchy == node.ParentHierarchy)
						return (TreeNode)entry.Value;
			return treeNode;
		}

		/// <summary>
		/// The children of the node: those of its nested hierarchy, or of its own hierarchy.
		/// </summary>
		private IList GetNodeChildren(INode node)
		{
			if (node.HasNestedHierarchy)
			{
				IHierarchy nested = node.GetNestedHierarchy();
				if (nested == null)
					return new ArrayList();
				// The nested hierarchy is attached to this window before its top nodes are read,
				// so it can call back for them. A null nested hierarchy yields no children.
				nested.HierarchyWindow = this;
				return nested.GetChildren(null);
			}
			if (node.ParentHierarchy == null)
				return new ArrayList();
			return node.ParentHierarchy.GetChildren(node);
		}

		private void ForgetChildren(TreeNode treeNode)
		{
			// Removes only the map entries, recursively; callers clear the tree nodes afterwards.
			foreach (TreeNode child in treeNode.Nodes)
			{
				if (child.Tag != null)
					treeNodes.Remove(child.Tag);
				ForgetChildren(child);
			}
		}

		/// <summary>
		/// Fills the tree node with the node's children; false when they could not be read.
		/// </summary>
		private bool LoadChildren(TreeNode treeNode)
		{
			INode node = (INode)treeNode.Tag;
			IList children;
			Cursor cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				IDataConnection connection = node as IDataConnection;
				// A closed connection is opened first, because its objects come from its nested
				// hierarchy.
				if (connection != null && !connection.IsOpen)
					connection.Open();
				children = GetNodeChildren(node);
			}
			catch (OperationAbortedException)
			{
				// An aborted operation is not reported; the caller sees false and, when expanding,
				// cancels the expansion.
				return false;
			}
			catch (Exception e)
			{
				IDataConnection connection = node as IDataConnection;
				// After a fatal error the connection is closed, so the next expansion opens it
				// again.
				if (connection != null && connection.IsConnectionSupportCreated && connection.ConnectionSupport.IsFatalError(e))
					connection.Close();
				ServiceManager.HandleException(this, e);
				return false;
			}
			finally
			{
				Cursor.Current = cursor;
			}
			BeginUpdate();
			try
			{
				// Old children leave the map before they leave the tree, so the map never points
				// at discarded nodes.
				ForgetChildren(treeNode);
				treeNode.Nodes.Clear();
				if (children != null)
					foreach (INode child in children)
						treeNode.Nodes.Add(CreateTreeNode(child));
				// New children of a checked node start checked when checks are recursive. These
				// assignments raise AfterCheck like a user click unless checking is already set.
				if (allowNodeChecks && treeNode.Checked && recursiveCheck)
					foreach (TreeNode child in treeNode.Nodes)
						child.Checked = true;
			}
			finally
			{
				EndUpdate();
			}
			return true;
		}

		private void ReloadChildren(TreeNode treeNode)
		{
			INode node = (INode)treeNode.Tag;
			// An expanded node reloads in place. Otherwise, or if that reload fails, the node is
			// reset to a placeholder so that its next expansion loads fresh children.
			bool expanded = treeNode.IsExpanded;
			if (expanded && LoadChildren(treeNode))
				return;
			ForgetChildren(treeNode);
			treeNode.Nodes.Clear();
			if (HasChildren(node))
				treeNode.Nodes.Add(new TreeNode(DummyText));
			// A failed reload of an expanded node collapses it. A node that was collapsed but is
			// expanded now (see AddDummy) loads at once.
			if (expanded)
				treeNode.Collapse();
			else if (treeNode.IsExpanded)
				LoadChildren(treeNode); // see AddDummy
		}

		/// <summary>
		/// Marks the node's children as not loaded yet. Under Mono a node that was expanded while it
		/// had no children shows a child added later at once, expanded: its children are loaded then.
		/// </summary>
		private void AddDummy(TreeNode treeNode)
		{
			treeNode.Nodes.Add(new TreeNode(DummyText));
			if (treeNode.IsExpanded)
				LoadChildren(treeNode);
		}

		#endregion

		#region IHierarchyWindow Members

		public INode GetSelectedNode()
		{
			TreeNode treeNode = tree.SelectedNode;
			return treeNode == null ? null : treeNode.Tag as INode;
		}

		/// <summary>
		/// Finds the node, loading its parents on the way, and selects it.
		/// </summary>
		public void SelectNode(INode node, bool expand)
		{
			// Does nothing when none of the node's ancestors is shown.
			TreeNode treeNode = EnsureTreeNode(node);
			if (treeNode == null)
				return;
			tree.SelectedNode = treeNode;
			treeNode.EnsureVisible();
			if (expand)
				treeNode.Expand();
		}

		private TreeNode EnsureTreeNode(INode node)
		{
			if (node == null)
				return null;
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode != null)
				return treeNode;

			TreeNode parent = null;
			// Walks up the ParentNode chain recursively; a top node of a nested hierarchy is found
			// under the tree node that owns that hierarchy.
			if (node.ParentNode != null)
				parent = EnsureTreeNode(node.ParentNode);
			else if (node.ParentHierarchy != null)
				parent = FindOwnerOfHierarchy(node.ParentHierarchy);
			if (parent == null)
				return null;
			// Expanding a parent that still has its placeholder runs tree_BeforeExpand, which
			// loads the children.
			if (IsDummy(parent) || !parent.IsExpanded)
				parent.Expand();
			treeNode = FindTreeNode(node);
			if (treeNode == null)
			{
				// A node added after its parent's children were loaded is reached by loading them
				// again.
				LoadChildren(parent);
				treeNode = FindTreeNode(node);
			}
			return treeNode;
		}

		/// <summary>
		/// The tree node whose nested hierarchy is the given one.
		/// </summary>
		private TreeNode FindOwnerOfHierarchy(IHierarchy hierarchy)
		{
			foreach (DictionaryEntry entry in treeNodes)
			{
				INode candidate = (INode)entry.Key;
				if (!candidate.HasNestedHierarchy)
					continue;
				IDataConnection connection = candidate as IDataConnection;
				// Connections without created connection support are skipped, so the scan does not
				// call GetNestedHierarchy on them.
				if (connection != null && !connection.IsConnectionSupportCreated)
					continue;
				try
				{
					if (candidate.GetNestedHierarchy() == hierarchy)
						return (TreeNode)entry.Value;
				}
				catch (Exception e)
				{
					// A failing candidate is traced and the scan goes on with the next one.
					Tracer.WriteException(e);
				}
			}
			return null;
		}

		public void CollapseNode(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode != null)
				treeNode.Collapse();
		}

		/// <summary>
		/// Removes the node only from the tree; DeleteSelected asks the hierarchy to remove it
		/// first.
		/// </summary>
		public void DeleteNode(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode == null)
				return;
			ForgetChildren(treeNode);
			treeNodes.Remove(node);
			treeNode.Remove();
		}

		public void UpdateNode(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode == null)
				return;
			SetNodeAppearance(treeNode, node);
			IDataConnection connection = node as IDataConnection;
			if (connection != null && !connection.IsOpen && treeNode.Nodes.Count > 0 && !IsDummy(treeNode))
			{
				// A closed connection drops the objects it showed; expanding it opens it again.
				treeNode.Collapse();
				ForgetChildren(treeNode);
				treeNode.Nodes.Clear();
				treeNode.Nodes.Add(new TreeNode(DummyText));
			}
			else if (!HasChildren(node) && treeNode.Nodes.Count > 0)
			{
				ForgetChildren(treeNode);
				treeNode.Nodes.Clear();
			}
			else if (HasChildren(node) && treeNode.Nodes.Count == 0)
				AddDummy(treeNode);
			// The property browser shows the selected node's new state (a connection opened or
			// closed).
			if (tree.SelectedNode == treeNode)
				ShowBrowseObject(node);
		}

		public void RefreshNode(INode node)
		{
			if (node == null)
			{
				// A null node rebuilds the whole tree from every hierarchy.
				RebuildTree();
				return;
			}
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode != null)
			{
				SetNodeAppearance(treeNode, node);
				ReloadChildren(treeNode);
			}
		}

		public void RefreshHierarchy(IHierarchy hierarchy)
		{
			// For a top-level hierarchy, its top nodes are synchronised if they are shown; any
			// other hierarchy is treated as nested, and its owning node reloads its children.
			foreach (ImplHolder impl in impls)
			{
				if (impl.Hierarchy == hierarchy)
				{
					if (rootImpl == null || rootImpl == impl)
						SyncTopNodes(impl);
					return;
				}
			}
			TreeNode owner = FindOwnerOfHierarchy(hierarchy);
			if (owner != null)
				ReloadChildren(owner);
		}

		/// <summary>
		/// Brings the top nodes of the hierarchy up to date, keeping the nodes (and their
		/// expanded children) that are still there.
		/// </summary>
		private void SyncTopNodes(ImplHolder impl)
		{
			IList nodes;
			try
			{
				nodes = impl.Hierarchy.GetChildren(null);
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
				return;
			}
			if (nodes == null)
				nodes = new ArrayList();
			BeginUpdate();
			try
			{
				// Walks backwards so RemoveAt keeps the remaining indexes valid. It drops only
				// this hierarchy's top nodes that GetChildren no longer returns;
				// ArrayList.Contains compares them with Equals.
				for (int i = tree.Nodes.Count - 1; i >= 0; i--)
				{
					INode node = tree.Nodes[i].Tag as INode;
					if (node != null && node.ParentHierarchy == impl.Hierarchy && !nodes.Contains(node))
					{
						ForgetChildren(tree.Nodes[i]);
						treeNodes.Remove(node);
						tree.Nodes.RemoveAt(i);
					}
				}
				foreach (INode node in nodes)
				{
					// Nodes that are still there keep their tree nodes and loaded children, found
					// also through the NodeObject match in FindTreeNode; new nodes are appended at
					// the end.
					TreeNode treeNode = FindTreeNode(node);
					if (treeNode == null)
						tree.Nodes.Add(CreateTreeNode(node));
					else
						SetNodeAppearance(treeNode, node);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		public void SetTopNode(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			if (treeNode != null)
				tree.TopNode = treeNode;
		}

		/// <summary>
		/// Takes the texts of all shown nodes again.
		/// </summary>
		public void UpdateNodesText()
		{
			BeginUpdate();
			try
			{
				foreach (DictionaryEntry entry in treeNodes)
					SetNodeAppearance((TreeNode)entry.Value, (INode)entry.Key);
			}
			finally
			{
				EndUpdate();
			}
		}

		#endregion

		#region Checks

		public bool IsNodeChecked(INode node)
		{
			TreeNode treeNode = FindTreeNode(node);
			// A node that has not been loaded counts as unchecked.
			return treeNode != null && treeNode.Checked;
		}

		/// <summary>
		/// Checks or clears the node; a null node stands for the selected one.
		/// </summary>
		public void SetNodeChecked(INode node, bool isChecked)
		{
			if (node == null)
				node = GetSelectedNode();
			// EnsureTreeNode loads the ancestors, so the node can be checked before it has been
			// shown.
			TreeNode treeNode = EnsureTreeNode(node);
			if (treeNode != null)
				treeNode.Checked = isChecked;
		}

		/// <summary>
		/// Checks or clears the node and all its shown descendants without raising events.
		/// </summary>
		public void SetTreeNodesChecked(INode node, bool isChecked)
		{
			// With checking set, tree_AfterCheck ignores these changes, so no Lock, Unlock or
			// NodeStateChanged is raised.
			checking = true;
			try
			{
				if (node == null)
				{
					foreach (TreeNode treeNode in tree.Nodes)
						SetCheckedRecursive(treeNode, isChecked);
					foreach (ImplHolder impl in impls)
						impl.CheckedNodes.Clear();
				}
				else
				{
					TreeNode treeNode = FindTreeNode(node);
					if (treeNode != null)
						SetCheckedRecursive(treeNode, isChecked);
				}
			}
			finally
			{
				checking = false;
			}
		}

		/// <summary>
		/// The checked nodes of all hierarchies.
		/// </summary>
		public IList GetCheckedNodes()
		{
			ArrayList result = new ArrayList();
			foreach (ImplHolder impl in impls)
				result.AddRange(impl.CheckedNodes.Values);
			return result;
		}

		private void SetCheckedRecursive(TreeNode treeNode, bool isChecked)
		{
			// This assignment raises AfterCheck, which returns at once because every caller has
			// set checking.
			treeNode.Checked = isChecked;
			TrackChecked(treeNode);
			// A checked folder (or database) that was never expanded loads its children, so that
			// they are checked with it, down to the objects (whose references are not followed).
			if (recursiveCheck && isChecked && IsDummy(treeNode) && !((INode)treeNode.Tag).IsAlwaysLeaf)
				LoadChildren(treeNode);
			foreach (TreeNode child in treeNode.Nodes)
				if (child.Tag != null)
					SetCheckedRecursive(child, isChecked);
		}

		/// <summary>
		/// Nodes whose hierarchy is not a top-level one, such as the objects of a connection, are
		/// tracked under currentImpl.
		/// </summary>
		private ImplHolder FindImpl(INode node)
		{
			IHierarchy hierarchy = node.ParentHierarchy;
			foreach (ImplHolder impl in impls)
				if (impl.Hierarchy == hierarchy)
					return impl;
			return currentImpl;
		}

		private void TrackChecked(TreeNode treeNode)
		{
			INode node = treeNode.Tag as INode;
			if (node == null)
				return;
			ImplHolder impl = FindImpl(node);
			if (impl == null)
				return;
			if (treeNode.Checked)
				impl.CheckedNodes[node] = node;
			else
				impl.CheckedNodes.Remove(node);
		}

		private void tree_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Placeholder children have no Tag and are never tracked.
			if (checking || e.Node.Tag == null)
				return;
			checking = true;
			try
			{
				TrackChecked(e.Node);
				if (recursiveCheck)
					SetCheckedRecursive(e.Node, e.Node.Checked);
			}
			finally
			{
				checking = false;
			}
			// Lock and Unlock bracket NodeStateChanged, and Unlock is raised in finally, even if a
			// handler throws.
			if (Lock != null)
				Lock(this, EventArgs.Empty);
			try
			{
				if (NodeStateChanged != null)
					NodeStateChanged(this, new NodeStateChangeEventArgs((INode)e.Node.Tag, e.Node.Checked, GetCheckedNodes()));
			}
			finally
			{
				if (Unlock != null)
					Unlock(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Tree events

		private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// If loading fails the expansion is cancelled, and the node keeps its placeholder so
			// the user can try again.
			if (IsDummy(e.Node) && !LoadChildren(e.Node))
				e.Cancel = true;
			INode node = e.Node.Tag as INode;
			if (!e.Cancel && node != null)
				node.IsExpanded = true;
		}

		private void tree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			INode node = e.Node.Tag as INode;
			if (node != null)
				node.IsExpanded = false;
		}

		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			INode node = e.Node == null ? null : e.Node.Tag as INode;
			ShowBrowseObject(node);
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Shows the node's browse object in the property browser.
		/// </summary>
		private void ShowBrowseObject(INode node)
		{
			if (node != null && ServiceManager.PropertyBrowser != null)
			{
				try
				{
					// The window hosting this tree (the explorer or another tool window) shows the
					// node's browse object in the property browser.
					IToolWindow window = Window;
					if (window == null && ServiceManager.Explorer != null && ServiceManager.Explorer.HierarchyWindow == this)
						window = ServiceManager.Explorer.Window;
					if (window != null)
					{
						// the same object, whose values may have changed, is shown again
						object browseObject = node.GetBrowseObject();
						if (window.SelectedObject == browseObject)
							window.SelectedObject = null;
						window.SelectedObject = browseObject;
					}
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
		}

		private void tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			INode node = e.Node.Tag as INode;
			if (node == null || e.Button != MouseButtons.Left)
				return;
			try
			{
				// OnDoubleClick may open or close a connection, so the node's children and
				// properties are updated before the default action.
				bool handled = node.OnDoubleClick();
				UpdateNode(node);
				if (handled || !allowDefaultAction)
					return;
				// The default action only expands an open connection that is not expanded yet.
				if (node is IDataConnection && ((IDataConnection)node).IsOpen && !e.Node.IsExpanded)
					e.Node.Expand();
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			// The right-clicked node is selected first, because Rename, Delete and Refresh act on
			// the selection.
			tree.SelectedNode = e.Node;
			if (allowPopupMenu)
				ShowContextMenu(e.Node, e.Location);
		}

		/// <summary>
		/// Set on every mouse press and read by tree_MouseUp.
		/// </summary>
		private bool rightPressOnNode;

		private void tree_MouseDown(object sender, MouseEventArgs e)
		{
			// A press on a node gets the node's menu; the release may come after that menu
			// removed the node.
			rightPressOnNode = e.Button == MouseButtons.Right && tree.GetNodeAt(e.Location) != null;
		}

		/// <summary>
		/// A right click below the nodes shows the items the hierarchy offers without a node
		/// (the explorer's New Connection).
		/// </summary>
		private void tree_MouseUp(object sender, MouseEventArgs e)
		{
			// The menu appears only for a right click whose press and release both miss every
			// node.
			if (e.Button != MouseButtons.Right || rightPressOnNode || !allowPopupMenu || currentImpl == null || tree.GetNodeAt(e.Location) != null)
				return;
			IList items;
			try
			{
				items = currentImpl.Hierarchy.GetContextMenuItems(null);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
				return;
			}
			if (items == null || items.Count == 0)
				return;
			ContextMenu menu = new ContextMenu();
			// Each item must be a MenuItem; the cast throws otherwise.
			foreach (MenuItem item in items)
				menu.MenuItems.Add(item);
			menu.Show(tree, e.Location);
		}

		/// <summary>
		/// The node's own items, then Rename and Delete where the node allows them.
		/// </summary>
		private void ShowContextMenu(TreeNode treeNode, Point location)
		{
			INode node = treeNode.Tag as INode;
			if (node == null)
				return;
			ArrayList items = new ArrayList();
			try
			{
				// The hierarchy's list takes precedence; only when it returns null does the node
				// fill the list itself.
				IList list = node.ParentHierarchy != null ? node.ParentHierarchy.GetContextMenuItems(node) : null;
				if (list == null)
				{
					list = new ArrayList();
					node.GetContextMenuItems(list);
				}
				items.AddRange(list);
			}
			catch (OperationAbortedException)
			{
				return;
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
				return;
			}
			// Refresh (as F5) where the node's own items do not offer it.
			bool hasRefresh = false;
			// Items are matched by their text.
			foreach (MenuItem item in items)
				hasRefresh |= item.Text == SR.RefreshCmdText;
			if (!hasRefresh && node.ParentHierarchy != null)
				items.Add(new MenuItem(SR.RefreshCmdText, new EventHandler(RefreshClick)));
			if (!readOnly)
			{
				if (node.CanEditText)
					items.Add(new MenuItem(SR.RenameCmdText, new EventHandler(RenameClick)));
				if (node.CanDeleteNode)
					items.Add(new MenuItem(SR.EditDeleteCmdText, new EventHandler(DeleteClick)));
			}
			if (items.Count == 0)
				return;
			ContextMenu menu = new ContextMenu();
			foreach (MenuItem item in items)
			{
				// An item that begins a group is set off by a separator line.
				ContextMenuItem contextItem = item as ContextMenuItem;
				if (contextItem != null && contextItem.BeginGroup && menu.MenuItems.Count > 0)
					menu.MenuItems.Add(new MenuItem("-"));
				// An item still attached to another menu is detached before it is added here.
				if (item.Parent != null)
					item.Parent.MenuItems.Remove(item);
				menu.MenuItems.Add(item);
			}
			menu.Show(tree, location);
		}

		private void RefreshClick(object sender, EventArgs e)
		{
			INode node = GetSelectedNode();
			if (node != null && node.ParentHierarchy != null)
				node.ParentHierarchy.StartRefresh(node);
		}

		private void RenameClick(object sender, EventArgs e)
		{
			BeginRename();
		}

		private void DeleteClick(object sender, EventArgs e)
		{
			DeleteSelected();
		}

		/// <summary>
		/// Selects the node and starts editing its text.
		/// </summary>
		public void EditNodeText(INode node)
		{
			SelectNode(node, false);
			BeginRename();
		}

		/// <summary>
		/// The hierarchy can refuse the edit through BeginLabelEdit. The label switches to
		/// EditText, which may differ from the shown Text, and LabelEdit is on only until
		/// tree_AfterLabelEdit.
		/// </summary>
		private void BeginRename()
		{
			TreeNode treeNode = tree.SelectedNode;
			INode node = treeNode == null ? null : treeNode.Tag as INode;
			if (node == null || readOnly || !node.CanEditText)
				return;
			if (node.ParentHierarchy != null && !node.ParentHierarchy.BeginLabelEdit(node))
				return;
			treeNode.Text = node.EditText;
			tree.LabelEdit = true;
			treeNode.BeginEdit();
		}

		private void DeleteSelected()
		{
			TreeNode treeNode = tree.SelectedNode;
			INode node = treeNode == null ? null : treeNode.Tag as INode;
			if (node == null || readOnly || !node.CanDeleteNode)
				return;
			try
			{
				// The tree node is removed only after the hierarchy reports that it removed the
				// node. A node without a hierarchy is never removed.
				bool removed = node.ParentHierarchy != null ? node.ParentHierarchy.RemoveNode(node) : false;
				if (removed)
					DeleteNode(node);
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
			}
		}

		private void tree_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteSelected();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.F2)
			{
				BeginRename();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.F5)
			{
				INode node = GetSelectedNode();
				if (node != null && node.ParentHierarchy != null)
					node.ParentHierarchy.StartRefresh(node);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter)
			{
				INode node = GetSelectedNode();
				if (node != null)
				{
					try
					{
						// Unlike a mouse double click, Enter neither updates the node nor expands
						// a connection afterwards.
						node.OnDoubleClick();
					}
					catch (Exception ex)
					{
						ServiceManager.HandleException(this, ex);
					}
				}
				e.Handled = true;
			}
		}

		private void tree_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			tree.LabelEdit = false;
			INode node = e.Node.Tag as INode;
			if (node == null)
				return;
			// The label is null when the user cancels; an unchanged label is not written back.
			if (e.Label != null && e.Label != node.EditText)
			{
				try
				{
					node.EditText = e.Label;
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
				}
			}
			// The edit is always cancelled and the text is read again from the node, so a rejected
			// or reformatted name shows as the node reports it.
			e.CancelEdit = true;
			SetNodeAppearance(e.Node, node);
		}

		private void tree_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode treeNode = e.Item as TreeNode;
			INode node = treeNode == null ? null : treeNode.Tag as INode;
			// Only nodes that offer a data object can be dragged.
			if (node == null || !node.HasDataObject)
				return;
			try
			{
				IDataObject data = node.CreateDataObject();
				if (data != null)
					DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		#endregion
	}
}
