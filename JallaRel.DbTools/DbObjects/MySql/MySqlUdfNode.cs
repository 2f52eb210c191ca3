/*
 * Tree node for a MySQL user-defined function that can be deleted and can generate DDL but cannot
 * be duplicated or text-edited; both a double-click and an extra Edit menu item open the function
 * for editing.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql {
    internal class MySqlUdfNode : DbObjectNode {
        public MySqlUdfNode(object nodeObject)
            : base(nodeObject) {
            confirmDropText = SR.ConfirmDropFunction;
            iconIndex = 11;
            canGenerateDdl = true;
            canDuplicateObject = false;
            objectDropped = SR.FunctionDropped;
        }

        public override bool CanDeleteNode {
            get {
                return true;
            }
        }

        public override bool CanEditText {
            get {
                return false;
            }
        }

        MySqlUdf MySqlUdf {
            get {
                return (MySqlUdf)NodeObject;
            }
        }

        public override void GetContextMenuItems(IList menuItems) {
            base.GetContextMenuItems(menuItems);
            // Edit is appended at the very end, after all base items.
            menuItems.Add(new ContextMenuItem(MySqlSR.Udf_Edit, new EventHandler(EditClick)));
        }

        public override bool OnDoubleClick() {
            EditClick(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// DeleteObject runs before the base OnDelete. The dropped message goes to the General pane
        /// only after both return, so a throw from either skips it; the name is read from MySqlUdf
        /// after the deletion.
        /// </summary>
        public override void OnDelete() {
            DeleteObject();
            base.OnDelete();
            ServiceManager.Output.OutputString("General",
                                               string.Format(objectDropped, MySqlUdf.FullName),
                                               ServiceManager.Output.ActivePane != "SQL Log");
        }

        void EditClick(object sender, EventArgs args) {
            DocumentUtils.EditObject(null, MySqlUdf);
        }
    }
}
