/*
 * Tree node for a MySQL view that adds Maintenance and Privileges entries to the base context
 * menu.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal class MySqlViewNode : DbViewNode {
    
        public MySqlViewNode(IContainerObject containerObject)
            : base(containerObject) {
        }

        MySqlView MySqlView{
            get {
                return (MySqlView)NodeObject;
            }
        }

        public override void GetContextMenuItems(IList menuItems) {
            base.GetContextMenuItems(menuItems);
            // Maintenance goes just before the last base item. Privileges is then inserted at
            // Count - 3 of the grown list, which puts it two entries ahead of Maintenance.
            menuItems.Insert(menuItems.Count - 1, new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClicked)));
            menuItems.Insert(menuItems.Count - 3, new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));
        }

        void MaintenanceClicked(object sender, EventArgs e) {
            (MySqlView.ConnectionSupport as MySqlDataConnectionSupport).Maintenance(this);
        }
    }
}
