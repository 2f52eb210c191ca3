/*
 * Turns a database object into the tree node that shows it for a MySQL connection. A null object
 * yields the root node, object collections yield collection nodes whose image is looked up by type
 * name, and each listed MySQL or shared object type gets its own node class. Any other object
 * yields null.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.DbObjects.MySql;

using JallaRel.DbTools.Security.MySql;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlObjectNodeFactory : DbObjectNodeFactory
    {
        public MySqlObjectNodeFactory(IDataConnectionSupport connectionSupport) : base(connectionSupport)
        {
        }

        /// <summary>
        /// Type checks run in order and the first match wins. Unmatched objects return null, so
        /// callers must handle a missing node.
        /// </summary>
        public override INode CreateNode(object dbObject)
        {
            // The `as` cast gives null instead of throwing when the object is not an
            // IContainerObject. Branches such as columns, triggers and users pass dbObject itself
            // instead.
            IContainerObject containerObject = dbObject as IContainerObject;

            // The cast throws InvalidCastException if the factory was built with another
            // connection-support type.
            if (dbObject == null)
                return new MySqlRootNode((MySqlDataConnectionSupport)connectionSupport);
            else if (dbObject is DbObjectCollection)
            {
                // For example, a collection with DbObjectTypeName "Table" is looked up under the
                // key "TableFolder".
                int image = this.GetNodeImageIndex((dbObject as DbObjectCollection).DbObjectTypeName + "Folder");

                // A lookup result of 19 falls through to the constructor without an image index.
                if (image != 19)
                    return new DbCollectionNode(containerObject, image);
                return new DbCollectionNode(containerObject);
            }
            else if (dbObject is MySqlDatabase)
                return new MySqlDatabaseNode(containerObject);
            else if (dbObject is MySqlTable)
                return new MySqlTableNode(containerObject);
            else if (dbObject is MySqlView)
                return new MySqlViewNode(containerObject);
            else if (dbObject is MySqlColumn)
                return new MySqlColumnNode(dbObject);
            else if (dbObject is MySqlUniqueKey)
                return new MySqlUniqueKeyNode(containerObject);
            else if (dbObject is MySqlForeignKey)
                return new MySqlForeignKeyNode(containerObject);
            else if (dbObject is MySqlIndex)
                return new MySqlIndexNode(containerObject);
            else if (dbObject is MySqlTrigger)
                return new MySqlTriggerNode(dbObject);
            else if (dbObject is MySqlProcedure)
                return new MySqlProcedureNode(containerObject);
            else if (dbObject is MySqlUdf)
                return new MySqlUdfNode(dbObject);
            else if (dbObject is MySqlEvent)
                return new MySqlEventNode(dbObject);
            else if (dbObject is DbParameter)
                return new DbParameterNode(dbObject);
            else if (dbObject is MySqlSecurity)
                return new MySqlSecurityNode(containerObject);
            else if (dbObject is MySqlUser)
                return new MySqlUserNode(dbObject);
            else if (dbObject is DbCheckConstraint)
                return new DbCheckConstraintNode(dbObject);
            else
                return null;
        }
    }
}
