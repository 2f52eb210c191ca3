/*
 * Tree node for a MySQL unique key that, after the base confirmation, refuses deletion if any key
 * column is auto-increment, showing a warning and keeping the node.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal class MySqlUniqueKeyNode: DbUniqueKeyNode {
        public MySqlUniqueKeyNode(IContainerObject containerObject) : base(containerObject) {
        }

        MySqlUniqueKey MySqlUniqueKey {
            get {
                return (MySqlUniqueKey)NodeObject;
            }
        }

        public override bool ConfirmDeleteNode() {
            bool result = base.ConfirmDeleteNode();
            if (result) {
                // The loop stops at the first auto-increment column, so at most one warning
                // appears. When the base confirmation returns false, no columns are checked.
                for (int i = 0; i < MySqlUniqueKey.Columns.Count; i++)
                {
                    if (((MySqlColumn)MySqlUniqueKey.Columns[i]).IsAutoIncrement) {
                            ServiceManager.Messages.ShowWarning(null, 
                                string.Format(MySqlSR.MySqlIndex_UnableDelete, MySqlUniqueKey.ObjectType.ToLower(), MySqlUniqueKey.FullName));
                            result = false;
                            break;
                    }
                }
            }
            return result;
        }
    }
}
