/*
 * Shows the syntax tree of an editor's parser as a tree view and keeps it in step with the text. A
 * reparse marks the outline stale and then takes one of two paths: if UpdateTree was called, the
 * outline is rebuilt at once; otherwise a thread-pool timer is armed, and its tick, unless a text
 * change cleared the pending flag, posts the rebuild to the UI thread through a global control.
 * Rebuilds are incremental: existing tree nodes are matched in order to the new syntax nodes, new
 * ones are inserted, and unmatched ones are pruned using a flag kept in each node's Tag. Selecting
 * a node moves the editor caret to that syntax node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using QWhale.Syntax;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// 语法分析大纲
	/// </summary>
	public class SyntaxOutlineControl : System.Windows.Forms.TreeView
	{
		#region TreeNodeValue
		/// <summary>
		/// Stored in each TreeNode's Tag; because it is a struct, any change to Matched or
		/// SyntaxNode must be written back to Tag to take effect.
		/// </summary>
		private struct TreeNodeValue
		{
			public ISyntaxNode SyntaxNode;
			/// <summary>
			/// True means the node survives the next prune; new nodes start true, and
			/// DeleteNoMatchNodes resets the survivors to false for the next pass.
			/// </summary>
			public bool Matched;

			public TreeNodeValue(ISyntaxNode node)
			{
				SyntaxNode = node;
				Matched = true;
			}
		}
		#endregion

		#region Fields

		private ITextEditor mEditor;
		private bool mDocumentOutlinePending = false;
		private System.Threading.Timer mTimer;
		private bool editing = false;
		/// <summary>
		/// Set by each reparse and cleared after each outline build; it starts true so that the
		/// first UpdateTree builds the outline.
		/// </summary>
		bool mOutlineLevelPending = true;

		#endregion Fields

		#region Constructors and Destructor

		public SyntaxOutlineControl(ITextEditor editor)
		{
			BorderStyle = BorderStyle.None;
			HideSelection = false;
			ImageList = ServiceManager.ImageRepository.Images;
			SetStyle(ControlStyles.DoubleBuffer, true);			
			// Created disabled; OnTextReparsed arms it.
			mTimer = new System.Threading.Timer(new TimerCallback(this.OnTimer), null, Timeout.Infinite, Timeout.Infinite);

			this.mEditor = editor;
			// Without a parser no events are hooked, so the outline is never refreshed by
			// reparses.
			if(editor != null && editor.Parser != null)
			{
				editor.Parser.TextReparsed += new EventHandler(OnTextReparsed);
				editor.TextChanged += new EventHandler(OnTextChanged);		
			}
		}

		#endregion Constructors and Destructor

		#region Overridden methods

		/// <summary>
		/// Makes the base control's protected RecreateHandle callable from outside.
		/// </summary>
		public void RecreateHandle()
		{
			base.RecreateHandle();
		}

		public void SynchronizeDocumentOutline(Point position)
		{
			if(mEditor != null)
			{
				// The syntax node at the position is mapped to its tree node, or to its nearest
				// shown ancestor, and selected; OnAfterSelect ignores this while the tree lacks
				// focus.
				ISyntaxNode node = mEditor.Parser.FindNode(position, false) as ISyntaxNode;
				TreeNode tn = null;
				if(node != null)
					tn = FindTreeNode(node);

				if(tn != null)
				{
					SelectedNode = tn;
				}
			}
		}

		public void UpdateTree()
		{
			// Forces a rebuild only if a reparse happened since the last build, and cancels any
			// timed refresh; setting editing makes the next reparse rebuild at once instead of
			// waiting for the timer.
			if(mOutlineLevelPending)
			{
				mTimer.Change(Timeout.Infinite, Timeout.Infinite);
				UpdateDocumentOutline(true);
			}
			editing = true;
		}

		#endregion
		
		#region Private Methods

		protected override void OnAfterSelect(TreeViewEventArgs e) 
		{
			// Only a selection made while the tree has focus moves the caret, so selection from
			// SynchronizeDocumentOutline does not make the editor jump; the editor selection spans
			// the word at the node's start.
			if(this.Focused && e.Node.Tag!=null)
			{
				ISyntaxNode node = ((TreeNodeValue) e.Node.Tag).SyntaxNode;
				mEditor.CaretPosition = node.Range.StartPoint;
				int length = mEditor.GetCurrentWord().Length;
				mEditor.Selection = new Rectangle(node.Range.StartPoint, new Size(length, 0));
			}
			base.OnAfterSelect(e);
		}

		/// <summary>
		/// 双击事件
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
			GotoSyntaxNode();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			if(e.KeyCode == Keys.Enter)
			{
				GotoSyntaxNode();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// Selects the node under the pointer for any mouse button.
			TreeNode treeNode = GetNodeAt(e.X,e.Y);
			if (treeNode != null)
				SelectedNode = treeNode; 
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Resolves the parent chain first, then looks for a child whose Tag holds this exact
		/// syntax node. If there is none, the parent's tree node is returned; a node without a
		/// parent maps to the root Nodes[0], which must exist.
		/// </summary>
		TreeNode FindTreeNode(ISyntaxNode node)
		{
			TreeNode tn;
			if(node.Parent != null)
			{
				tn = FindTreeNode(node.Parent);
				if(tn != null)
				{
					foreach(TreeNode n in tn.Nodes)
					{
						if(((TreeNodeValue)n.Tag).SyntaxNode == node)
						{
							return n;
						}
					}
					return tn;
				}
			}

			return Nodes[0];
		}

		void UpdateDocumentOutline(bool forceUpdate)
		{
			// Timed refreshes skip a control that cannot take focus; forced ones from UpdateTree
			// always run.
			if (forceUpdate == false && CanFocus == false)
				return;

			if (mEditor == null || mEditor.Parser == null)
				return;

			BeginUpdate();
			try {
				SyntaxTree tree = ((ISyntaxParser)mEditor.Parser).SyntaxTree as SyntaxTree;
				ISyntaxNode root = tree.Root;
				// Nodes[0] is always the document node; an empty parse clears the old outline
				// first.
				if(root.ChildCount == 0)
					Nodes.Clear();
				if(Nodes.Count == 0)
					Nodes.Add(new TreeNode());
				TreeNode rootTreeNode = Nodes[0];
				rootTreeNode.Tag = new TreeNodeValue(root);
				string[] nameParts = DocumentUtils.SplitMoniker(mEditor.Parser.DocumentMoniker, mEditor.Parser.IdentifierQuote);
				if(nameParts != null)
				{
					rootTreeNode.Text = nameParts[1];
					rootTreeNode.ImageIndex = rootTreeNode.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(1701);
				}
				else
				{
					try
					{
						rootTreeNode.Text = System.IO.Path.GetFileName(mEditor.Parser.DocumentMoniker);
					}
					catch(Exception ex)
					{
						Tracer.WriteException(ex);
					}
					rootTreeNode.ImageIndex = rootTreeNode.SelectedImageIndex = ServiceManager.ImageRepository.GetImageIndex(1700);
				}

				// At exactly 25000 nodes the outline is left unfilled, and above that the user is
				// asked whether to go on; returning here still runs the finally block.
				if(tree.Count >= 25000)
				{
					if(tree.Count == 25000 || ServiceManager.Messages.AskQuestion(null, SR.OutlineWarning) == false)
						return;
				}
			
				if(root.ChildCount>0)
				{
					int nodeIndex = 0;
					// Collapses the root first when the child count changes a lot: for example, 5
					// shown against 40 parsed with 20 visible rows differs by 35, which is more
					// than max(20, 10).
					if(rootTreeNode.IsExpanded && Math.Abs(rootTreeNode.Nodes.Count-tree.Root.ChildCount)>Math.Max(base.VisibleCount,10))
					{
						rootTreeNode.Collapse();
					}
					LoadChildNodes(root, null, ref nodeIndex, true);
					if(rootTreeNode.Nodes!=null)
						DeleteNoMatchNodes(rootTreeNode);
					rootTreeNode.Expand();
				}
			}
			finally {
				EndUpdate();
				// Cleared even on an early return, so UpdateTree will not force another build
				// until the next reparse.
				mOutlineLevelPending = false;
			}
		}

		/// <summary>
		/// Walks backwards so that removals do not shift indexes still to be visited.
		/// </summary>
		void DeleteNoMatchNodes(TreeNode treeNode)
		{
			for(int i=treeNode.Nodes.Count-1; i>=0; i--)
			{
				TreeNodeValue value = (TreeNodeValue) treeNode.Nodes[i].Tag;
				if(!value.Matched)
				{
					treeNode.Nodes[i].Remove();
				}
				else
				{
					value.Matched = false;
					treeNode.Nodes[i].Tag = value;
				}
			}
		}

		/// <summary>
		/// Matches the children of node against treeNode's existing children in order. nodeIndex
		/// acts as a cursor: the search for each syntax child starts there, a match moves it past
		/// the matched node, and an unmatched child is inserted at it. Every existing node scanned
		/// before a match gets Matched false, so the caller's DeleteNoMatchNodes removes it.
		/// </summary>
		void LoadChildNodes(ISyntaxNode node, TreeNode treeNode, ref int nodeIndex, bool levelUpdate)
		{
			ISyntaxNodes childList = node.ChildList;
			if(childList == null)
			{
				// A syntax node that no longer has children empties its tree node, except for the
				// root.
				if(treeNode != Nodes[0])
				{
					treeNode.Nodes.Clear();
				}
				return;
			}

			if(treeNode == null)
				treeNode = Nodes[0];

			TreeNode selectedTreeNode = SelectedNode;
			int selectedIndex = -1;
			// Remembers the index of a selected direct child so that, if the rebuild removes it,
			// the node at the same index, or the last one, is selected instead.
			if(selectedTreeNode != null && selectedTreeNode.Parent == treeNode)
			{
				selectedIndex = selectedTreeNode.Index;
			}
			for(int i=0; i<childList.Count; i++)
			{
				ISyntaxNode childNode = childList[i];
				if(IsValidNode(childNode))
				{
					bool nodeMatched = false;
					for(int j=nodeIndex; j<treeNode.Nodes.Count; j++)
					{
						TreeNode childTreeNode = treeNode.Nodes[j];
						TreeNodeValue value = (TreeNodeValue) childTreeNode.Tag;
						value.Matched = MatchNode(childTreeNode, childNode);
						childTreeNode.Tag = value;
						if(value.Matched)
						{
							value.SyntaxNode = childNode;
							childTreeNode.Tag = value;
							int subNodeIndex = 0;
							LoadChildNodes(childNode, childTreeNode, ref subNodeIndex, true);
							if(childTreeNode.Nodes!=null)
								DeleteNoMatchNodes(childTreeNode);
							nodeMatched = true;
							nodeIndex = j + 1;
							break;
						}
					}
					if(!nodeMatched)
					{
						LoadChildNodes(childNode, treeNode, ref nodeIndex);
					}
				}
			}
			if(selectedIndex >= 0 && selectedTreeNode != SelectedNode)
			{
				int newCount = treeNode.Nodes.Count;
				if(selectedIndex >= newCount)
				{
					if(newCount > 0)
						SelectedNode = treeNode.Nodes[newCount - 1];
				}
				else
				{
					SelectedNode = treeNode.Nodes[selectedIndex];
				}
			}
		}

		/// <summary>
		/// Only node types that pass this SqlNodeOptions check are shown; others are skipped
		/// together with their whole subtree.
		/// </summary>
		private bool IsValidNode(ISyntaxNode node)
		{
			return SqlNodeOptions.CheckOption(node.NodeType, 262144);
		}

		/// <summary>
		/// 判断样法节点和文档节点是否匹配
		/// </summary>
		bool MatchNode(TreeNode treeNode, ISyntaxNode node)
		{
			// Compares name, node type, parent name and type (or both parents absent) and start
			// position; a match reuses the tree node, so its expanded state is kept.
			ISyntaxNode sNode = ((TreeNodeValue) treeNode.Tag).SyntaxNode;
			bool parentMatch = true;
			if(sNode.Parent!=null && node.Parent!=null)
			{
				parentMatch = sNode.Parent.Name == node.Parent.Name && sNode.Parent.NodeType == node.Parent.NodeType;
			}
			else
			{
				parentMatch = sNode.Parent == node.Parent;
			}

			return sNode.Name == node.Name && sNode.NodeType == node.NodeType
				&& parentMatch
				&& node.Range.StartPoint == sNode.Range.StartPoint 
				&& node.Range.EndPoint == node.Range.EndPoint;
		}

		string GetNodeText(ISyntaxNode node)
		{
			return node.Name;
		}

		/// <summary>
		/// 新添节点图标的对应方法
		/// </summary>
		int GetImageIndex(ISyntaxNode node)
		{
			return SqlSyntaxParser.GetImageIndex(node as SqlSyntaxNode);
		}

		/// <summary>
		/// 添加子节点
		/// </summary>
		void LoadChildNodes(ISyntaxNode node, TreeNode parentTreeNode, ref int nodeIndex)
		{
			if(parentTreeNode == null)
				parentTreeNode = Nodes[0];

			if(IsValidNode(node))
			{
				// The new tree node is inserted at nodeIndex and its valid descendants are added
				// recursively; nodeIndex advances only when a node was inserted.
				TreeNode treeNode = new TreeNode(GetNodeText(node));
				treeNode.ImageIndex = treeNode.SelectedImageIndex = GetImageIndex(node);
				treeNode.Tag = new TreeNodeValue(node);
				parentTreeNode.Nodes.Insert(nodeIndex, treeNode);
				int subNodeIndex = 0;
				for(int i=0; i<node.ChildCount; i++)
				{					
					LoadChildNodes(node.ChildList[i], treeNode, ref subNodeIndex);
					subNodeIndex += 1;
				}
				nodeIndex = nodeIndex + 1;
			}
		}

		/// <summary>
		/// 激活节点所在的编辑器窗口
		/// </summary>
		void GotoSyntaxNode()
		{
			// The hit test uses the current mouse position, even when reached through the Enter
			// key.
			TreeNode treeNode = GetNodeAt(PointToClient(Control.MousePosition));
			if(treeNode!=null && mEditor != null)
			{
				((IWindow)mEditor.Document.Window).Activate();
			}
		}		

		#region Event handler

		/// <summary>
		/// Runs on a thread-pool thread, so the rebuild is posted to the UI thread through the
		/// marshalling control; a tick with nothing pending does nothing.
		/// </summary>
		void OnTimer(object sender)
		{
			if (mDocumentOutlinePending) {
				mTimer.Change(Timeout.Infinite, Timeout.Infinite);
				Control control = (Control) ServiceManager.Globals[ConfigRes.MarshalControl];
				control.BeginInvoke(new EventHandler(OnTimerInMainThread));
			}
			mDocumentOutlinePending = false;
		}

		void OnTimerInMainThread(object sender, EventArgs e)
		{
			UpdateDocumentOutline(false);
		}

		void OnTextReparsed(object sender, EventArgs e)
		{
			mOutlineLevelPending = true;
			// After UpdateTree, the next reparse rebuilds at once and uses up the flag; otherwise
			// a refresh is scheduled about 2 seconds out unless one is already pending.
			if (editing) {
				editing = false;
				UpdateDocumentOutline(false);
				return;
			}
			if (!mDocumentOutlinePending) {
				mDocumentOutlinePending = true;
				mTimer.Change(2000, 2000);
			}
		}

		void OnTextChanged(object sender, System.EventArgs e)
		{
			// Typing cancels the pending timed refresh; the next reparse schedules a new one.
			mDocumentOutlinePending = false;
		}
		#endregion

		#endregion

	}
}
