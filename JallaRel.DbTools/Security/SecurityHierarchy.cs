/*
 * Hierarchy for the security tree, rooted at securityObject, whose children are rebuilt from the
 * container objects. Every node reports NotLoaded, children are always created with
 * SchemaType.Temporal, and a null node object stands for the security object itself. Before each
 * refresh, hasPrivileges is reset to true and BeforeRefreshing is raised before the base refresh
 * starts.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	internal class SecurityHierarchy : DataConnectionHierarchy
	{
		protected DbSecurity securityObject;
		private System.EventHandler BeforeRefreshingEvent;
		protected bool hasPrivileges = true;

		public SecurityHierarchy(IDataConnectionSupport connectionSupport) : base(connectionSupport)
		{
			allowRefreshNotExpanded = true;
		}

		#region Properties

		public DbSecurity SecurityObject
		{
			get { return securityObject; }
		}

		public bool HasPrivileges
		{
			get { return hasPrivileges; }
			set { hasPrivileges = value; }
		}

		#endregion

		#region Public Methods

		public IList GetRootObjects(string dbObjectTypeName)
		{
			// Synchronize is paired with RestoreSyncState in the finally block, so the state is
			// restored even when loading children throws.
			Synchronize();

			try
			{
				IList nodes = GetChildren(null);
				
				if (nodes != null)
					foreach (INode node in nodes)
					{
						// Top-level collections are expected to come first: the scan ends at the
						// first node that is not a collection. Null is returned when no collection
						// before that point has a matching DbObjectTypeName.
						if (!(node.NodeObject is DbObjectCollection))
							break;

						if (((DbObjectCollection)node.NodeObject).DbObjectTypeName == dbObjectTypeName)
							return GetChildren(node);
					}

				return null;
			}
			finally
			{
				RestoreSyncState();
			}
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == ConfigRes.SecurityObject)
				return securityObject;

			return base.GetProperty(propertyName);
		}

		#endregion

		#region Protected Methods

		protected override void BeforeStartRefresh(ref INode node)
		{
			hasPrivileges = true;
			DoBeforeRefreshingEvent();

			base.BeforeStartRefresh(ref node);
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IContainerObject containerObject = (IContainerObject)nodeObject;
			IList list = new ArrayList();

			if (containerObject == null)
				((IContainerObject)securityObject).CreateChildren(list, command, force, SchemaType.Temporal, asyncOperation);
			else
				containerObject.CreateChildren(list, command, force, SchemaType.Temporal, asyncOperation);

			return list;
		}

		protected override NodeObjectState GetObjectState(object nodeObject)
		{
			return NodeObjectState.NotLoaded;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			return base.CreateNode(parentNode, nodeObject == null ? securityObject : nodeObject);
		}

		#endregion

		#region Event Invokers

		private void DoBeforeRefreshingEvent()
		{
			if (BeforeRefreshingEvent != null)
				BeforeRefreshingEvent(this, EventArgs.Empty);
		}

		#endregion

		#region Events

		public event System.EventHandler BeforeRefreshing
		{
			// Adding and removing handlers lock on the instance. Raising the event checks for null
			// because the delegate is null until a handler is added.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				BeforeRefreshingEvent += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				BeforeRefreshingEvent -= value;
			}
		}

		#endregion
	}
}
