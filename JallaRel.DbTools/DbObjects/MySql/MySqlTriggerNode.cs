/*
 * Tree node for a MySQL trigger that blocks direct text editing and adds a Debug submenu with
 * compile entries, both delegating to MySqlProcedureNode.Compile with its message box shown.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal class MySqlTriggerNode : DbTriggerNode {
        public MySqlTriggerNode(object nodeObject)
            : base(nodeObject) {
            confirmDropText = SR.DbTigger_Drop;
        }

        MySqlTrigger MySqlTrigger {
            get {
                return (MySqlTrigger)NodeObject;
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
            // The rule matches the procedure node: enabled when no debugger service is loaded or
            // no session is active. Unlike procedures, there is no Debuggable check and no Step
            // Into item.
            bool enabled = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) ||
                            !ServiceManager.Debugger.HasDebugSession;

            MenuItem cmi;

            cmi = new ContextMenuItem(SR.DbObject_CompileDebugMenu, ServiceManager.ImageRepository.GetImage(433),
                                      new EventHandler(CompileDebugClick));
            cmi.Enabled = enabled;
            debugItem.MenuItems.Add(cmi);
            // The submenu starts a new group and is inserted at position 1, right after the first
            // base item. The plain compile entry appears only when the trigger carries debug info.
            debugItem.BeginGroup = true;

            if (MySqlTrigger.ContainsDebugInfo) {
                cmi = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(432),
                                          new EventHandler(CompileClick));
                cmi.Enabled = enabled;
                debugItem.MenuItems.Add(cmi);
            }

            menuItems.Insert(1, debugItem);
        }

        void CompileClick(object sender, EventArgs args) {
            MySqlProcedureNode.Compile(MySqlTrigger, false, true);
        }

        void CompileDebugClick(object sender, EventArgs args) {
            // For triggers in debug mode, Compile checks the server version and throws
            // DbToolsException if the debug engine cannot handle it; nothing catches it here.
            MySqlProcedureNode.Compile(MySqlTrigger, true, true);
        }
    }
}
