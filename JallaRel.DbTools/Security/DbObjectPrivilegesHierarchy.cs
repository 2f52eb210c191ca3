/*
 * Tree of objects shown for privilege editing that mirrors deletions from the connection's main
 * hierarchy. When a node there is deleted, its object is looked for here, and each node holding it
 * is removed with a NodeDeleted event.
 */
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	internal class DbObjectPrivilegesHierarchy : DataConnectionHierarchy
	{
		public DbObjectPrivilegesHierarchy(IDataConnectionSupport connectionSupport)
			: base(connectionSupport)
		{
			connectionSupport.Hierarchy.NodeDeleted += new NodeEventHandler(HierarchyNodeDeleted);
		}

		#region Properties

		public override SchemaType SchemaType
		{
			get { return schemaType; }
			set { schemaType = value; }
		}

		#endregion

		#region Public Methods
		
		public override object GetProperty(string propertyName)
		{
			if (propertyName == ConfigRes.SchemaType)
				return SchemaType;

			return base.GetProperty(propertyName);
		}

		public override void SetProperty(string propertyName, object propertyValue)
		{
			if (propertyName == ConfigRes.SchemaType)
			{
				SchemaType = (SchemaType)propertyValue;
				return;
			}

			base.SetProperty(propertyName, propertyValue);
		}

		protected override bool CanIgnoreStep
		{
			get
			{
				return true;
			}
		}

		public override System.Collections.IList GetContextMenuItems(JallaRel.DbTools.INode node)
		{
			// The common menu items are tagged with the node they were requested for, so their
			// handlers can read it back from Tag.
			ArrayList contextMenu = base.GetCommonMenuItems(null);

			foreach (ContextMenuItem item in contextMenu)
				item.Tag = node;

			return contextMenu;
		}

		private void RemoveDeletedNodes(object deletedObject, System.Collections.IList nodes)
		{
			// Matching nodes are removed without descending into them. The i-- keeps the index on
			// the element that shifted into the gap: removing B from [A,B,C] at i=1 makes the next
			// pass check C at i=1.
			for (int i = 0; nodes != null && i < nodes.Count; i++)
			{
				Node node = (Node)nodes[i];

				if (node.NodeObject == deletedObject)
				{
					OnNodeDeleted(new NodeEventArgs(this, node));
					nodes.RemoveAt(i);
					i--;
				}
				else
				{
					RemoveDeletedNodes(deletedObject, GetNodes(node));
				}
			}
		}
	
		private void HierarchyNodeDeleted(object sender, NodeEventArgs e)
		{
			RemoveDeletedNodes(e.Node.NodeObject, GetNodes(null));
		}
		#endregion
	}
}
