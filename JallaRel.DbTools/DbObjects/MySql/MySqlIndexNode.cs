/*
 * Tree node for a MySQL index that, on top of the base delete confirmation, refuses deletion when
 * the index covers an auto-increment column.
 */
using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal class MySqlIndexNode : DbIndexNode {
        public MySqlIndexNode(IContainerObject containerObject)
            : base(containerObject) {
        }

        MySqlIndex MySqlIndex {
            get {
                return (MySqlIndex)NodeObject;
            }
        }

        public override bool ConfirmDeleteNode() {
            bool result = base.ConfirmDeleteNode();
            if (result) {
                // This runs only when the base confirmation succeeded. The first auto-increment
                // column found shows one warning, keeps the node and ends the loop. An index with
                // no columns keeps the base result.
                for (int i = 0; i < MySqlIndex.Columns.Count; i++) {
                    if (((MySqlColumn)MySqlIndex.Columns[i]).IsAutoIncrement) {
                        ServiceManager.Messages.ShowWarning(null,
                            string.Format(JallaRel.DbTools.MySql.MySqlSR.MySqlIndex_UnableDelete, MySqlIndex.ObjectType.ToLower(), MySqlIndex.FullName));
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
