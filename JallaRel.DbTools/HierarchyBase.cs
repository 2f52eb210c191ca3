using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Common part of the hierarchies: a root node, children created from node objects on
	/// demand and kept in the parent node, refresh, lookup by path and the change events.
	/// </summary>
	public abstract class HierarchyBase : IHierarchy
	{
		#region Fields

		private IHierarchyWindow hierarchyWindow;
		private ImageList images;
		private INode rootNode;
		private Hashtable childLists = new Hashtable();
		private volatile bool isRefreshing;
		private volatile bool stopRequested;

		#endregion

		#region Properties

		public virtual IHierarchyWindow HierarchyWindow
		{
			get { return hierarchyWindow; }
			set { hierarchyWindow = value; }
		}

		public virtual ImageList Images
		{
			get { return images; }
			set { images = value; }
		}

		public bool IsRefreshing
		{
			get { return isRefreshing; }
		}

		/// <summary>
		/// The node standing for the whole hierarchy; its children are the top-level nodes.
		/// </summary>
		public INode RootNode
		{
			get
			{
				if (rootNode == null)
				{
					rootNode = CreateNode(null, null);
					if (rootNode != null)
						rootNode.ParentHierarchy = this;
				}
				return rootNode;
			}
		}

		#endregion

		#region Events

		public event NodeEventHandler NodeChanged;
		public event NodeEventHandler NodeDeleted;
		public event NodeAddedEventHandler NodeAdded;
		public event NodeEventHandler NodeChildrenRemoved;
		public event NodeEventHandler NodeChildrenInvalidated;
		public event NodeEventHandler RefreshStarted;
		public event EventHandler Refreshed;
		public event AsyncErrorHandler AsyncError;

		protected virtual void OnNodeChanged(NodeEventArgs e)
		{
			if (NodeChanged != null)
				NodeChanged(this, e);
		}

		protected virtual void OnNodeDeleted(NodeEventArgs e)
		{
			if (NodeDeleted != null)
				NodeDeleted(this, e);
		}

		protected virtual void OnNodeAdded(NodeAddedEventArgs e)
		{
			if (NodeAdded != null)
				NodeAdded(this, e);
		}

		protected virtual void OnNodeChildrenRemoved(NodeEventArgs e)
		{
			if (NodeChildrenRemoved != null)
				NodeChildrenRemoved(this, e);
		}

		protected virtual void OnNodeChildrenInvalidated(NodeEventArgs e)
		{
			if (NodeChildrenInvalidated != null)
				NodeChildrenInvalidated(this, e);
		}

		#endregion

		#region Children

		/// <summary>
		/// The objects shown below the node object (null for the root).
		/// </summary>
		protected abstract IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation);

		/// <summary>
		/// The node for an object; a null object asks for the root node.
		/// </summary>
		protected virtual INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = nodeObject as INode;
			if (node == null)
				node = new Node(nodeObject);
			node.ParentHierarchy = this;
			node.ParentNode = parentNode;
			return node;
		}

		/// <summary>
		/// Whether the children kept for the node object may be reused.
		/// </summary>
		protected virtual NodeObjectState GetObjectState(object nodeObject)
		{
			return NodeObjectState.Loaded;
		}

		private static object GetNodeObject(INode node)
		{
			return node == null ? null : node.NodeObject;
		}

		/// <summary>
		/// The children kept for the node, or null when they were not loaded.
		/// </summary>
		protected IList GetNodes(INode node)
		{
			if (node == null)
				node = RootNode;
			if (node == null)
				return null;
			Node plain = node as Node;
			if (plain != null)
				return plain.Nodes;
			return (IList)childLists[node];
		}

		private void SetNodes(INode node, IList nodes)
		{
			Node plain = node as Node;
			if (plain != null)
				plain.Nodes = nodes;
			else if (nodes == null)
				childLists.Remove(node);
			else
				childLists[node] = nodes;
		}

		private IList LoadChildren(INode parent, bool force)
		{
			INode root = RootNode;
			object nodeObject = parent == root ? null : GetNodeObject(parent);
			IList objects = CreateChildren(nodeObject, force, null);
			ArrayList nodes = new ArrayList();
			if (objects != null)
			{
				foreach (object obj in objects)
				{
					INode child = CreateNode(parent == root ? null : parent, obj);
					if (child != null)
					{
						if (child.ParentNode == null && parent != root)
							child.ParentNode = parent;
						nodes.Add(child);
					}
				}
			}
			SetNodes(parent, nodes);
			IList result = GetNodes(parent);
			return result == null ? nodes : result;
		}

		public virtual IList GetChildren(INode node)
		{
			INode parent = node == null ? RootNode : node;
			if (parent == null)
				return new ArrayList();
			IList nodes = GetNodes(parent);
			if (nodes == null || GetObjectState(parent == RootNode ? null : parent.NodeObject) == NodeObjectState.NotLoaded)
				nodes = LoadChildren(parent, false);
			return nodes;
		}

		public int GetChildCount(INode node)
		{
			IList children = GetChildren(node);
			return children == null ? 0 : children.Count;
		}

		/// <summary>
		/// Drops every kept node, so the whole tree is built again on the next request.
		/// </summary>
		public virtual void ClearHierarchy()
		{
			if (rootNode != null)
				SetNodes(rootNode, null);
			childLists.Clear();
			rootNode = null;
			OnNodeChildrenRemoved(new NodeEventArgs(this, null));
			if (hierarchyWindow != null)
				hierarchyWindow.RefreshHierarchy(this);
		}

		#endregion

		#region Refresh

		protected virtual void BeforeStartRefresh(ref INode node)
		{
		}

		/// <summary>
		/// Reloads the children of the node from the server and tells the window.
		/// </summary>
		public virtual void StartRefresh(INode node)
		{
			BeforeStartRefresh(ref node);
			if (RefreshStarted != null)
				RefreshStarted(this, new NodeEventArgs(this, node));
			isRefreshing = true;
			stopRequested = false;
			try
			{
				INode parent = node == null ? RootNode : node;
				if (parent != null && !(parent is IDataConnection && !((IDataConnection)parent).IsOpen))
				{
					OnNodeChildrenRemoved(new NodeEventArgs(this, node));
					SetNodes(parent, null);
					if (!(parent is IDataConnection))
						LoadChildren(parent, true);
					OnNodeChildrenInvalidated(new NodeEventArgs(this, node));
				}
			}
			catch (Exception e)
			{
				if (AsyncError != null)
					AsyncError(this, new AsyncExceptionEventArgs(null, e));
				else
					ServiceManager.HandleException(null, e);
			}
			finally
			{
				isRefreshing = false;
			}
			RefreshWindow(node);
			if (Refreshed != null)
				Refreshed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Refreshes run on the caller's thread and are over when StartRefresh returns; this
		/// only marks a request to stop.
		/// </summary>
		public virtual void StopRefresh()
		{
			stopRequested = true;
		}

		#endregion

		#region Changes

		/// <summary>
		/// Shows the children of the node (null: of the root) again in the window.
		/// </summary>
		protected void RefreshWindow(INode node)
		{
			if (hierarchyWindow == null)
				return;
			if (node == null || node == rootNode)
				hierarchyWindow.RefreshHierarchy(this);
			else
				hierarchyWindow.RefreshNode(node);
		}

		public virtual void UpdateNodeStatus(INode node)
		{
			if (hierarchyWindow != null)
				hierarchyWindow.UpdateNode(node);
			OnNodeChanged(new NodeEventArgs(this, node));
		}

		/// <summary>
		/// The kept node showing the object, or null.
		/// </summary>
		public INode FindNode(object nodeObject)
		{
			return FindNode(nodeObject, GetNodes(null));
		}

		private INode FindNode(object nodeObject, IList nodes)
		{
			if (nodes == null)
				return null;
			foreach (INode node in nodes)
			{
				if (node.NodeObject == nodeObject || node == nodeObject)
					return node;
				INode found = FindNode(nodeObject, GetNodes(node));
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Shows the changes of an object: its node is redrawn and, when its children were
		/// loaded, they are loaded again.
		/// </summary>
		public virtual void ModifyObject(object nodeObject)
		{
			INode node = FindNode(nodeObject);
			if (node == null)
				return;
			if (GetNodes(node) != null)
			{
				OnNodeChildrenRemoved(new NodeEventArgs(this, node));
				LoadChildren(node, false);
				OnNodeChildrenInvalidated(new NodeEventArgs(this, node));
				RefreshWindow(node);
			}
			UpdateNodeStatus(node);
		}

		/// <summary>
		/// The node below which a new object is shown.
		/// </summary>
		protected virtual INode FindParentNode(object nodeObject)
		{
			return null;
		}

		/// <summary>
		/// Puts a new object into the object model below the parent node.
		/// </summary>
		protected virtual void InsertObject(INode parentNode, int index, object nodeObject)
		{
		}

		/// <summary>
		/// Adds a node for a new object (or the given node itself) below its parent and
		/// selects nothing; the caller selects the returned node.
		/// </summary>
		public virtual INode AddObject(object nodeObject)
		{
			INode node = nodeObject as INode;
			INode parent = node != null ? node.ParentNode : FindParentNode(nodeObject);
			INode listOwner = parent == null ? RootNode : parent;
			IList nodes = GetNodes(listOwner);
			int index = nodes == null ? 0 : nodes.Count;
			if (node == null)
			{
				InsertObject(parent, index, nodeObject);
				node = CreateNode(parent, nodeObject);
			}
			else
				node.ParentHierarchy = this;
			if (nodes != null && !nodes.Contains(node))
				nodes.Add(node);
			OnNodeAdded(new NodeAddedEventArgs(this, node, index));
			RefreshWindow(parent);
			return node;
		}

		public virtual void OnNodeMoved(INode oldParent, INode previousNode, INode node)
		{
			RefreshWindow(oldParent);
			RefreshWindow(node.ParentNode);
			OnNodeChanged(new NodeEventArgs(this, node));
		}

		/// <summary>
		/// Deletes the node after the node agreed; false when it refused.
		/// </summary>
		public virtual bool RemoveNode(INode node)
		{
			if (node == null || !node.CanDeleteNode || !node.ConfirmDeleteNode())
				return false;
			node.OnDelete();
			IList nodes = GetNodes(node.ParentNode);
			if (nodes != null && nodes.Contains(node))
				nodes.Remove(node);
			OnNodeDeleted(new NodeEventArgs(this, node));
			if (hierarchyWindow != null)
				hierarchyWindow.DeleteNode(node);
			return true;
		}

		public virtual bool BeginLabelEdit(INode node)
		{
			return node != null && node.CanEditText;
		}

		public virtual IList GetContextMenuItems(INode node)
		{
			ArrayList items = new ArrayList();
			INode target = node == null ? RootNode : node;
			if (target != null)
				target.GetContextMenuItems(items);
			return items;
		}

		/// <summary>
		/// Finds, loading on the way, the node at the path of node texts joined by
		/// DbObject.PathSeparator.
		/// </summary>
		public virtual INode ExpandPath(string path, bool expandLast, bool throwError)
		{
			if (path == null)
				return null;
			string[] parts = path.Split(JallaRel.DbTools.DbObjects.DbObject.PathSeparator);
			INode current = null;
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i].Length == 0)
					continue;
				INode found = FindChild(current, parts[i]);
				if (found == null && current == null && SkipPathPart(parts[i]))
					continue;
				if (found == null)
				{
					if (throwError)
						throw new DbToolsException(string.Format(ErrorsRes.ObjectNotExists, path));
					return null;
				}
				current = found;
				if (i < parts.Length - 1 || expandLast)
					current.IsExpanded = true;
			}
			return current;
		}

		/// <summary>
		/// Whether a leading path part that names no top-level node may be passed over.
		/// </summary>
		protected virtual bool SkipPathPart(string part)
		{
			return false;
		}

		private INode FindChild(INode parent, string text)
		{
			IList children = GetChildren(parent);
			if (children == null)
				return null;
			foreach (INode child in children)
				if (string.Compare(child.Text, text, false) == 0)
					return child;
			foreach (INode child in children)
				if (string.Compare(child.Text, text, true) == 0)
					return child;
			return null;
		}

		#endregion
	}
}
