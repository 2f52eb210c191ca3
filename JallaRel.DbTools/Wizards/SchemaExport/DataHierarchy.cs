/*
 * Abstract tree source that presents the tables of one database as a flat list of leaf nodes, with
 * subclasses supplying the database object through GetDatabase.
 */
using System;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using System.Collections;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
  abstract class DataHierarchy : DataConnectionHierarchy
  {
    protected string databaseName;

    protected abstract IContainerObject GetDatabase();

    public DataHierarchy(IDataConnectionSupport connectionSupport, string databaseName)
      : base(connectionSupport)
    {
      this.databaseName = databaseName;
    }

    /// <summary>
    /// Only the root (null) expands. It returns the members of the database's child collection
    /// whose DbObjectTypeName is Table; any other node, or no such collection, yields null.
    /// </summary>
    protected override IList CreateChildren(Object nodeObject, bool force, IAsyncOperation asyncOperation)
    {
      IList children = null;
      if (nodeObject == null)
      {
        children = connectionSupport.DbObjectManager.CreateChildren(command, GetDatabase(), force, schemaType, asyncOperation);
        for (int i = 0; i < children.Count; i++)
        {
          DbObjectCollection collection = children[i] as DbObjectCollection;
          if (collection != null && collection.DbObjectTypeName == "Table")
          {
            children = connectionSupport.DbObjectManager.CreateChildren(command, collection, force, schemaType, asyncOperation);
            return children;
          }
        }
      }
      return null;
    }

    protected override INode CreateNode(INode parentNode, Object nodeObject)
    {
      INode node = base.CreateNode(parentNode, nodeObject);
      // Marked always-leaf so a table node is never expanded.
      if (node is DbTableNode)
        (node as Node).IsAlwaysLeaf = true;
      return node;
    }
  }
}
