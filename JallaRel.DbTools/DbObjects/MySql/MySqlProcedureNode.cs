/*
 * Tree node for a MySQL stored procedure that adds a Debug submenu and a Privileges entry to its
 * context menu, and holds the static Compile routine that the trigger node also calls. Compile
 * picks the source text, either the plain DDL or a debug-instrumented version from the syntax
 * parser, and saves it through an SQL executor bound to the object's connection. Around the save
 * it clears the session sql_mode and restores the old value afterwards. It then calls Describe on
 * the object and optionally shows a result message.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Debugging.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal partial class MySqlProcedureNode : DbStoredProcedureNode {

        public MySqlProcedureNode(IContainerObject containerObject)
            : base(containerObject) {
            iconIndex = 10;
        }

        MySqlProcedure MySqlProcedure {
            get {
                return (MySqlProcedure)NodeObject;
            }
        }

        public override bool CanEditText {
            get {
                return false; //routines must compiled after change
            }
        }

        public override void GetContextMenuItems(IList menuItems) {
            base.GetContextMenuItems(menuItems);

            ContextMenuItem debugItem = new ContextMenuItem(SR.DbObject_MenuDebug);
            // Debug actions are enabled when no debugger service is loaded or no debug session is
            // running. Because of the short-circuit, ServiceManager.Debugger is only read when the
            // service is loaded.
            bool enabled = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) ||
                            !ServiceManager.Debugger.HasDebugSession;

            MenuItem cmi;

            cmi = new ContextMenuItem(MySqlSR.MySqlDbObject_CompileDebugMenu, ServiceManager.ImageRepository.GetImage(433), 
                                      new EventHandler(CompileDebugClick));
            // Compile-for-debug also needs the procedure to report itself debuggable. The plain
            // compile item appears only when the procedure currently carries debug info.
            cmi.Enabled = enabled && MySqlProcedure.Debuggable;
            debugItem.MenuItems.Add(cmi);

            if (MySqlProcedure.ContainsDebugInfo) {
                cmi = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(432),
                                          new EventHandler(CompileClick));
                cmi.Enabled = enabled;
                debugItem.MenuItems.Add(cmi);
            }

            cmi = new ContextMenuItem(SR.DebugStepIntoCmdText, ServiceManager.ImageRepository.GetImage(1506), new EventHandler(DebugStepIntoClick));
            cmi.Enabled = enabled;
            debugItem.MenuItems.Add(cmi);

            // Both positions depend on the layout the base menu builds. The Privileges item is
            // inserted after the Debug submenu, so it lands two entries before the end of the
            // final list.
            menuItems.Insert(2, debugItem);
            menuItems.Insert(menuItems.Count - 2, new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));
        }

        void CompileClick(object sender, EventArgs args) {
            Compile(MySqlProcedure, false, true);
        }

        void CompileDebugClick(object sender, EventArgs args) {
            Compile(MySqlProcedure, true, true);
        }

        /// <summary>
        /// Debugging a Function or Trigger on a server the debug engine rejects throws
        /// DbToolsException before any server work. Procedures skip that version check.
        /// </summary>
        public static void Compile(DbObject dbObject, bool debug, bool showMessage) {
            if (debug) {
                if (dbObject.ObjectType == "Function" || dbObject.ObjectType == "Trigger") {
                    if (!MySqlDebugEngine.CanDebugFunctions(dbObject.ConnectionSupport)) {
                        throw new DbToolsException(MySqlSR.DebugIncorrectServerVersion);
                    }
                }
            }

            ServiceManager.Commands.FindCommand("DeployEngine", Utils.ConfigRes.GroupStandard);

            // For debug builds, the debug engine is deployed first if the connection does not have
            // it yet.
            if (debug && !MySqlDebugEngine.HasDebugEngine(dbObject.ConnectionSupport)) {
                MySqlDebugEngine.DeployDebugEngine(true);
            }

            string sourceText = String.Empty;
            if (!debug) {
                sourceText = dbObject.GetDdlText(null);
            } else {
                // The parser gets the same moniker the executor uses below, and it turns the DDL
                // into compiled source with debugging on.
                MySqlSyntaxParser parser = new MySqlSyntaxParser();
                parser.DocumentMoniker = DocumentUtils.GenerateObjectMoniker(dbObject);
                sourceText = parser.GetCompiledSource(dbObject.GetDdlText(null), debug);
            }

            string moniker = DocumentUtils.GenerateObjectMoniker(dbObject);
            IDataConnectionSupport connection = dbObject.ConnectionSupport;
            IDocument document = ServiceManager.Documents.FindDocument(moniker);
            MySqlExecutor executor = (MySqlExecutor)dbObject.ConnectionSupport.Factory.CreateObject("SqlExecutor");
            executor.ConnectionSupport = connection;
            // When the object is open as a document, that document is given to the executor as its
            // error provider; otherwise none is set.
            if (document != null) {
                executor.ErrorProvider = document;
            }
            executor.Moniker = moniker;
            executor.Name = dbObject.FullName;

            //turn off _strict_ mode if set
            string strictMode = string.Empty;
            // Reads the current session sql_mode. If there is no row or the value is empty,
            // strictMode stays empty and the mode is neither cleared nor restored.
            using (System.Data.IDataReader reader = QueryHelper.ExecuteReader(connection, @"SELECT @@sql_mode")){
                if (reader.Read()) {
                    strictMode = reader[0].ToString();
                }
            }
            if (strictMode != string.Empty) {
                connection.ExecuteNonQuery(@"SET SESSION sql_mode=''");
            }

            try {
                // An object not yet created is passed as null. The finally block restores the
                // saved mode even when the save throws, doubling single quotes so the value stays
                // inside the SQL literal; for example, a mode of STRICT_ALL_TABLES is set back as
                // sql_mode='STRICT_ALL_TABLES'.
                executor.SaveSourceObject(sourceText, dbObject.IsNotCreated ? null : dbObject);
            } finally {
                if (strictMode != string.Empty) {
                    connection.ExecuteNonQuery(string.Format("SET SESSION sql_mode='{0}'", strictMode.Replace("'", "''")));
                }
            }

            // This is reached only after a successful save, because an exception from
            // SaveSourceObject leaves the method first. With showMessage false, callers compile
            // without a message box.
            dbObject.Describe(true);

            if (showMessage) {
                ServiceManager.Messages.ShowMessage(null, DbSourceObjectNode.GetCompileMessageBoxText(
                    dbObject, debug, false, false));
            }
        }
    }
}
