/*
 * Tree node for a MySQL table that customises its child collection nodes and its context menu.
 * When child nodes are assigned, the constraints collection gets New Foreign Key and New Primary
 * Key items, and the triggers collection gets a New Trigger item with DDL generation turned off.
 * Menu handlers create constraints through the object editor form, open a new trigger for editing,
 * flush the table, or pass this node to the connection's maintenance routine. Errors from
 * constraint creation and flushing are shown in a message box instead of propagating.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal class MySqlTableNode : DbTableNode {
        public MySqlTableNode(IContainerObject containerObject)
            : base(containerObject) {
        }

        public override IList Nodes {
            set {
                // The base assignment runs first. Collection nodes are then matched by reference
                // against the table's Constraints and Triggers objects, and every other node is
                // left unchanged. A null list skips the loop.
                base.Nodes = value;

                if (value != null) {
                    for (int i = 0; i < value.Count; i++) {
                        DbCollectionNode cNode = value[i] as DbCollectionNode;
                        if (cNode != null) {
                            if (cNode.NodeObject == MySqlTable.Constraints) {
                                // Item 0 is the foreign key entry and is enabled only when
                                // HasFKSupport holds. The primary key entry always stays enabled.
                                cNode.MenuItems = new ContextMenuItem[] {
                                    new ContextMenuItem(SR.NewForeignKeyCmdText,
                                                        ServiceManager.ImageRepository.GetImage(6),
                                                        new EventHandler(NewFKClick)),
                                    new ContextMenuItem(SR.NewPrimaryKeyCmdText,
                                                        ServiceManager.ImageRepository.GetImage(5),
                                                        new EventHandler(NewPKClick))};
                                ((MenuItem)cNode.MenuItems[0]).Enabled = HasFKSupport;
                            }
                            else if (cNode.NodeObject == MySqlTable.Triggers) {
                                cNode.CanGenerateDdl = false;
                                cNode.MenuItems = new ContextMenuItem[] {
                                    new ContextMenuItem(SR.NewTrigger,
                                                        ServiceManager.ImageRepository.GetImage(9),
                                                        new EventHandler(NewTriggerClick))};
                            }
                        }
                    }
                }
            }
        }

        bool HasFKSupport {
            get {
                // True only for the table type string INNODB, compared case-sensitively, on a
                // server whose version number exceeds 32343. Any other engine gives false.
                return MySqlTable.TableType == "INNODB" && MySqlTable.ConnectionSupport.ServerVersionNumber > 32343;
            }
        }

        MySqlTable MySqlTable {
            get {
                return (MySqlTable)NodeObject;
            }
        }

        public override void GetContextMenuItems(IList menuItems) {
            base.GetContextMenuItems(menuItems);

            ((ContextMenuItem)menuItems[menuItems.Count - 3]).BeginGroup = false;

            // The entry three from the end has just lost its group separator. Flush and then
            // Maintenance are each inserted at Count - 2, so they end up in that order right
            // before the last two base items.
            menuItems.Insert(menuItems.Count - 2, new ContextMenuItem(MySqlSR.TableFlush,
                                                                       new EventHandler(FlushTableClick)));
            menuItems.Insert(menuItems.Count - 2, new ContextMenuItem(MySqlSR.MaintenanceCmdText, true,
                                      new EventHandler(MaintenanceClicked)));
        }

        /// <summary>
        /// objectType goes straight to CreateConstraint, and the handlers below pass "Primary" and
        /// "ForeignKey". For a primary key, the Constraints collection's children are created
        /// first. A null constraint or a false result from the editor leaves the table as it is.
        /// </summary>
        void CreateColName(string objectType) {
            try {
                CheckObjectValid();

                if (objectType == "Primary") {
                    MySqlTable.Constraints.CreateChildren(null, null, false, SchemaType, null);
                }

                DbObject constraint = MySqlTable.CreateConstraint(objectType);
                if (constraint != null) {
                    constraint.IsNotCreated = true;
                    if (DbObjectEditorForm.CreateObject(constraint, MySqlTable, MySqlTable.Constraints)) {
                        // Only a unique key marked primary replaces the table's PrimaryKey. A
                        // foreign key only leads to the modify call and the status update.
                        if (constraint is DbUniqueKey && ((DbUniqueKey)constraint).IsPrimary) {
                            MySqlTable.PrimaryKey = (DbUniqueKey)constraint;
                        }
                        ((HierarchyBase)(object)ParentHierarchy).ModifyObject(MySqlTable);
                        ParentHierarchy.UpdateNodeStatus(this);
                        ServiceManager.Output.OutputString("General",
                                                           string.Format(StringsRes.TableAltered, MySqlTable.FullName),
                                                           ServiceManager.Output.ActivePane != "SQL Log");
                    }
                }
            }
            catch (Exception E) {
                ServiceManager.Messages.ShowError(DbExplorerWindow, E);
            }
        }

        void NewPKClick(object sender, EventArgs args) {
            CreateColName("Primary");
        }

        void NewFKClick(object sender, EventArgs args) {
            CreateColName("ForeignKey");
        }

        void NewTriggerClick(object sender, EventArgs args) {
            // Single quotes in the owner are doubled because the owner is formatted into the
            // query's string literal. A null owner stays null, and String.Format then puts an
            // empty string in its place.
            string owner = this.MySqlTable.Owner == null ? null : this.MySqlTable.Owner.Replace("'", "''");
            string name = NewObjectForm.GetDefaultObjectName(String.Format("SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name", owner),
                                              MySqlTable.ConnectionSupport, MySqlTable.Owner, "trigger");
            // The query lists existing trigger names in the schema, matched case-insensitively.
            // The trigger gets the returned name and is opened for editing.
            MySqlTrigger trigger = MySqlTable.CreateTrigger(name);
            DocumentUtils.EditObject(null, trigger);
        }

        void FlushTableClick(object sender, EventArgs args) {
            string query = "FLUSH TABLE " + MySqlTable.FullName;

            try {
                // The statement is written to the SQL Log pane before it runs, so it is logged
                // even when execution fails. A failure shows an error instead of the flushed
                // message.
                ServiceManager.Output.OutputString("SQL Log", query, false);
                MySqlTable.ConnectionSupport.ExecuteNonQuery(query);
                ServiceManager.Messages.ShowMessageFormatted(DbExplorerWindow, MySqlSR.TableFlushed, MySqlTable.FullName);
            }
            catch (Exception ex) {
                ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
            }
        }

        void MaintenanceClicked(object sender, EventArgs e) {
            (MySqlTable.ConnectionSupport as MySqlDataConnectionSupport).Maintenance(this);
        }
    }
}
