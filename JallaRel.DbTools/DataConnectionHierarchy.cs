using System;
using System.Collections;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The object tree of one connection: the root node stands for the connection, the other
	/// nodes for the database objects the connection support loads.
	/// </summary>
	public class DataConnectionHierarchy : HierarchyBase
	{
		#region Fields

		protected IDataConnectionSupport connectionSupport;
		protected SchemaType schemaType;
		protected IDbCommandWrapper command;
		protected bool allowRefreshNotExpanded;
		private IComparer objectFullNameComparer;
		private Hashtable properties = new Hashtable();
		private int syncLevel;

		#endregion

		public DataConnectionHierarchy(IDataConnectionSupport connectionSupport)
		{
			this.connectionSupport = connectionSupport;
		}

		#region Properties

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
		}

		/// <summary>
		/// Which objects are shown; by default the connection's own choice.
		/// </summary>
		public virtual SchemaType SchemaType
		{
			get { return connectionSupport.SchemaType; }
			set { connectionSupport.SchemaType = value; }
		}

		/// <summary>
		/// Orders objects by full name when new ones are added.
		/// </summary>
		public IComparer ObjectFullNameComparer
		{
			get { return objectFullNameComparer; }
			set { objectFullNameComparer = value; }
		}

		/// <summary>
		/// Whether a refresh may leave out steps whose nodes are not shown.
		/// </summary>
		protected virtual bool CanIgnoreStep
		{
			get { return false; }
		}

		#endregion

		#region Properties by name

		public virtual object GetProperty(string propertyName)
		{
			return properties[propertyName];
		}

		public virtual void SetProperty(string propertyName, object propertyValue)
		{
			properties[propertyName] = propertyValue;
		}

		#endregion

		#region Synchronous loading

		/// <summary>
		/// Makes the following loads run on the caller's thread until RestoreSyncState.
		/// Loads always run on the caller's thread here, so only the nesting is kept.
		/// </summary>
		public void Synchronize()
		{
			syncLevel++;
		}

		public void RestoreSyncState()
		{
			if (syncLevel > 0)
				syncLevel--;
		}

		#endregion

		#region HierarchyBase overrides

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IContainerObject container = nodeObject as IContainerObject;
			if (nodeObject != null && container == null)
				return new ArrayList();
			return connectionSupport.DbObjectManager.CreateChildren(command, container, force, SchemaType, asyncOperation);
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = null;
			DataConnectionSupport support = connectionSupport as DataConnectionSupport;
			if (support != null)
				node = support.DbObjectNodeFactory.CreateNode(nodeObject);
			if (node == null)
			{
				Node plain = new Node(nodeObject == null ? connectionSupport : nodeObject);
				plain.IsAlwaysLeaf = !(nodeObject is IContainerObject);
				node = plain;
			}
			node.ParentHierarchy = this;
			node.ParentNode = parentNode;
			return node;
		}

		protected override NodeObjectState GetObjectState(object nodeObject)
		{
			return NodeObjectState.Loaded;
		}

		/// <summary>
		/// Objects of another connection or type never change the tree.
		/// </summary>
		protected override INode FindParentNode(object nodeObject)
		{
			DbObject dbObject = nodeObject as DbObject;
			if (dbObject == null)
				return null;
			return FindCollectionNode(GetNodes(null), dbObject);
		}

		private INode FindCollectionNode(IList nodes, DbObject dbObject)
		{
			if (nodes == null)
				return null;
			foreach (INode node in nodes)
			{
				DbObjectCollection collection = node.NodeObject as DbObjectCollection;
				if (collection != null && collection.DbObjectTypeName == dbObject.ObjectType &&
					(dbObject.OwnerObject == null || collection.OwnerObject == null ||
					collection.OwnerObject == dbObject.OwnerObject ||
					string.Compare(collection.OwnerObject.Name, dbObject.Owner, true) == 0))
					return node;
				INode found = FindCollectionNode(GetNodes(node), dbObject);
				if (found != null)
					return found;
			}
			return null;
		}

		protected override void InsertObject(INode parentNode, int index, object nodeObject)
		{
			DbObject dbObject = nodeObject as DbObject;
			if (dbObject != null)
				InsertDbObject(parentNode, index, dbObject);
		}

		/// <summary>
		/// Puts the new object into the collection of the parent node.
		/// </summary>
		protected virtual void InsertDbObject(INode parentNode, int index, DbObject dbObject)
		{
			DbObjectCollection collection = parentNode == null ? null : parentNode.NodeObject as DbObjectCollection;
			if (collection != null && !collection.Contains(dbObject))
			{
				if (index > collection.Count)
					index = collection.Count;
				collection.Insert(index, dbObject);
			}
		}

		/// <summary>
		/// A path whose first part names the connection's database while the tree shows that
		/// database's folders directly.
		/// </summary>
		protected override bool SkipPathPart(string part)
		{
			try
			{
				return connectionSupport.IsOpen && string.Compare(part, connectionSupport.Database, true) == 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region Context menu

		public override IList GetContextMenuItems(INode node)
		{
			return base.GetContextMenuItems(node);
		}

		/// <summary>
		/// The items every node of an object tree offers.
		/// </summary>
		public virtual ArrayList GetCommonMenuItems(INode node)
		{
			ArrayList items = new ArrayList();
			ContextMenuItem refresh = new ContextMenuItem(SR.RefreshCmdText, new EventHandler(RefreshClick));
			refresh.Tag = node;
			items.Add(refresh);
			return items;
		}

		private void RefreshClick(object sender, EventArgs e)
		{
			StartRefresh((INode)((ContextMenuItem)sender).Tag);
		}

		#endregion
	}
}
