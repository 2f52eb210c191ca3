/*
 * Hierarchy for the maintenance object tree. Among a container's children it keeps only the table
 * and view collections, and it makes table and view nodes leaves, so the tree ends at tables and
 * views. ShowAll sets the schemaType passed to the object manager: All when true, System when
 * false. Context menus offer only the base class's common items, each tagged with the clicked
 * node.
 */
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;


namespace JallaRel.DbTools.Wizards.TableMaintenance
{
  internal class TablesHierarchy: DataConnectionHierarchy
  {
    private bool _showAll;

    public TablesHierarchy(IDataConnectionSupport connectionSupport): base(connectionSupport)
    { }

    public override SchemaType SchemaType
    {
      get
      {
        return schemaType;
      }
    }
    
    public bool ShowAll
    {
      set
      {
        _showAll = value;
        schemaType = (_showAll ? SchemaType.All : SchemaType.System);
      } 
    }

    #region Hierarchy overrides
		
    public override IList GetContextMenuItems(INode node)
    {
      ArrayList list = base.GetCommonMenuItems(null);
      
      foreach (ContextMenuItem ci in list)
      {
        ci.Tag = node;    
      }
      
      return list;
		}
    
    #endregion

    #region DataConnectionHierarchy overrides
		
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			IList children = null;
			IContainerObject container = nodeObject as IContainerObject;
			
			children = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(
				command,
				container,
				force,
				schemaType,
        asyncOperation
      );
      
      // The index steps back after each RemoveAt so the element shifted into slot i is not
      // skipped. For example, removing at i=2 makes i=1, and the loop's i++ then revisits 2.
      for (int i = 0; i < children.Count; i++)
      {
        if (children[i] is DbObjectCollection)
        {
          DbObjectCollection col = (DbObjectCollection)children[i];
          
          if(col.DbObjectTypeName != "Table" && col.DbObjectTypeName != "View")
            children.RemoveAt(i--);
        }
      }

			return children;
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			INode node = base.CreateNode(parentNode, nodeObject);
			
			if (node is DbTableNode || node is DbViewNode)
        ((Node)node).IsAlwaysLeaf = true;
        
      return node;
		}
		
		#endregion
  }
}
