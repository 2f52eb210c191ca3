/*
 * Object tree for the DDL object page. The page sets its schema scope, and children come from the
 * connection's DbObjectManager, or from the security hierarchy at the root of a security tree.
 * Collections that cannot generate DDL are dropped, objects directly under a collection are marked
 * as leaves, and the context menu holds only the common items.
 */
using System.Collections;

using JallaRel.DbTools;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.Wizards.Ddl
{
    internal class ObjectsHierarchy : DataConnectionHierarchy
    {
        #region CTORs

        public ObjectsHierarchy(
			IDataConnectionSupport connectionSupport, 
			bool showSecurityObjects) : base (connectionSupport)
        {
			this.showSecurityObjects = showSecurityObjects;
        }

        #endregion

        #region Properties

		private bool showSecurityObjects = false;

		public override SchemaType SchemaType
		{
			get
			{
				return schemaType;
			}
			set
			{
				schemaType = value;
			}
		}

        #endregion Properties

		#region Overriden methods

		public override IList GetContextMenuItems(INode node)
		{
			// usual common commands.
			ArrayList l = base.GetCommonMenuItems(null);
			
			// Each item is tagged with the node it was opened on.
			foreach (ContextMenuItem item in l)
			{
				item.Tag = node;
			}

			return l;
		}

        protected override IList CreateChildren(
			object nodeObject, 
			bool force, IAsyncOperation asyncOperation)
        {
            IList l = null;

			// In security mode a null nodeObject stands for the root, which is the connection
			// support itself.
			IContainerObject container = 
				showSecurityObjects ? 
					(nodeObject != null ? (IContainerObject)nodeObject : 
						(IContainerObject)this.connectionSupport) : 
						nodeObject as IContainerObject;

			l = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(
				this.command, container, force, schemaType, asyncOperation);
        
			// use security object types if this is the root.
			if (showSecurityObjects && container == connectionSupport)
			{
				l.Clear();

				((DataConnectionSupport)connectionSupport).SecurityHierarchy.SecurityObject
					.CreateChildren(l, command, force, schemaType, asyncOperation);
			}

			// remove unsupported objects for ddl export
			for(int i = 0; i < l.Count; i++)
			{
				object obj = l[i];

				if(obj is DbObjectCollection && 
					!(obj as DbObjectCollection).CanGenerateDdl)
				{
					// Decrementing i rechecks the index the next element shifted into; removing X
					// from [a, b, X, c] rechecks index 2, which is now c.
					l.RemoveAt(i--);
				}
			}

			return l;
		}

        protected override INode CreateNode(INode parentNode, object nodeObject)
        {
            INode n = base.CreateNode(parentNode, nodeObject);

            if (n is DbObjectNode && parentNode != null && parentNode is DbCollectionNode)
            {
                ((Node)n).IsAlwaysLeaf = true;
            }

            return n;
        }

		#endregion Overriden methods
	}
}
