/*
 * Serves as the root tree node for a MySQL connection, holding the connection object as NodeObject
 * and, when given database-level children, routing them to a database node so the tree skips that
 * level. The Nodes getter and setter share the databaseNode field: the setter picks or clears it
 * and the getter reads through it whenever it is set. The context menu appends find,
 * export/import, new-database and, for owned-schema connections, maintenance entries, and each
 * handler passes the work to the connection object.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.MySql {
    /// <summary>
    /// Root node of a connection. When the connection targets one database, its children are that
    /// database's collections, so the tree skips the database level.
    /// </summary>
    internal class MySqlRootNode : Node {

        /// <summary>
        /// Set only by the Nodes setter; while it is non-null, reads of Nodes come from this node
        /// rather than from the base list.
        /// </summary>
        MySqlDatabaseNode databaseNode;

        public MySqlRootNode(MySqlDataConnectionSupport connectionSupport) : base(connectionSupport) {
        }

        public override IList Nodes {
            get {
                // Reads follow wherever the last assignment put the children, either the database
                // node or the base list.
                if (databaseNode != null) {
                    return databaseNode.Nodes;
                }
                else {
                    return base.Nodes;
                }
            }
            // A list that starts with a collection node means database-level children. They are
            // attached to the connection's named database, or to the first database when none is
            // named. With no name match, or an empty database list, the children stay on the
            // connection node.
            set {
                if (value != null && value.Count > 0 && value[0] is DbCollectionNode) {
                    MySqlDataConnectionSupport root = ((MySqlDataConnectionSupport)NodeObject);
                    ArrayList dbList = new ArrayList();
                    // Cleared before the lookup so an earlier database choice never survives a
                    // failed name match or an exception from CreateChildren.
                    databaseNode = null;

                    try{
                        // Fills dbList with the connection's database objects using the
                        // connection's schema type; the loop below casts each entry to
                        // MySqlDatabase.
                        root.Databases.CreateChildren(dbList, null, false, root.SchemaType, null);

                        if (root.Database != string.Empty) {
                            foreach (MySqlDatabase db in dbList) {
                                // The match ignores case, so a connection naming "Sales" picks a
                                // database listed as "sales"; the first match wins.
                                if (string.Compare(db.Name, root.Database, true)==0) {
                                    databaseNode = new MySqlDatabaseNode(db);
                                    break;
                                }
                            }
                        }
                        else if (dbList.Count > 0) {
                            databaseNode = new MySqlDatabaseNode((MySqlDatabase)dbList[0]);
                        }                       
                    }
                    finally {
                        // The list is only a lookup buffer; the chosen database object is kept by
                        // the node.
                        dbList.Clear();
                    }
                    
                    if (databaseNode != null) {
                        databaseNode.Nodes = value;
                    }
                    else {
                        base.Nodes = value;
                    }
                }
                else {
                    // Any other value (null, an empty list, or one not starting with a collection
                    // node) drops the database routing, so later reads return the base list.
                    databaseNode = null;
                    base.Nodes = value;
                }
            }
        }

        /// <summary>
        /// Items are only appended, in the order find, export/import submenu, new database, then
        /// maintenance; no base items are added here.
        /// </summary>
        public override void GetContextMenuItems(IList menuItems) {
            menuItems.Add(new ContextMenuItem(SR.FindObject,
                                       ServiceManager.ImageRepository.GetImage(303),
                                       new EventHandler(FindObjectClick)));

            ContextMenuItem expMenu = new ContextMenuItem(SR.ExpImpText, true, null);
            expMenu.MenuItems.Add(new ContextMenuItem(SR.SchemaExportMenuText,
                                                      ServiceManager.ImageRepository.GetImage(307),
                                                      new EventHandler(ExportSchemaClick)));

            expMenu.MenuItems.Add(new ContextMenuItem(SR.SchemaImportMenuText,
                                                      ServiceManager.ImageRepository.GetImage(306),
                                                      new EventHandler(ImportSchemaClick)));
            menuItems.Add(expMenu);

            menuItems.Add(new ContextMenuItem(MySqlSR.NewDatabaseCmdText,
                                              ServiceManager.ImageRepository.GetImage(300), true,
                                              new EventHandler(NewDbClick)));
            // maintenance does not work with connection type argumented
            if (((MySqlDataConnectionSupport)NodeObject).SchemaType == SchemaType.Owned) {
                menuItems.Add(new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClicked)));
            }
        }

        void NewDbClick(object sender, EventArgs e) {
            (NodeObject as MySqlDataConnectionSupport).CreateDatabase();
        }

        void ExportSchemaClick(object sender, EventArgs e) {
            (NodeObject as DataConnectionSupport).ExportSchema();
        }

        void ImportSchemaClick(object sender, EventArgs e) {
            (NodeObject as DataConnectionSupport).ImportSchema();
        }

        void FindObjectClick(object sender, EventArgs e) {
            // Configures the shared find-object tool window for this connection before activating
            // it; ConnectOnActivate is set first so the setting is already in place when Activate
            // runs.
            IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
            IFindObjectControl control = (IFindObjectControl)toolWindow.HostedControl;
            control.ConnectOnActivate = true;
            DataConnectionSupport connectionSupport = (DataConnectionSupport)NodeObject;
            SchemaObjectNameConverter converter = (SchemaObjectNameConverter)connectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            control.ConnectionSupport = connectionSupport;
            // The connection's database name passes through the connection's own name converter
            // with the schema part ignored before it becomes the window's starting database.
            control.InitialDatabase = converter.Validate(connectionSupport.Database, ValidateOptions.IgnoreSchema);
            toolWindow.Activate();
        }

        void MaintenanceClicked(object sender, EventArgs e) {
            (NodeObject as MySqlDataConnectionSupport).Maintenance(null);
        }
    }
}
