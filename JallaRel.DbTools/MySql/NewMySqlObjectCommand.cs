/*
 * Handles the MySQL new-object menu items by comparing the clicked item's caption with resource
 * strings. Depending on the caption, it creates a database, opens the new-object dialog, or
 * creates an object of the named type after checking that the server supports it. The current
 * connection is opened before any branch runs.
 */
using System;
using DevExpress.XtraBars;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.MySql
{
    public class NewMySqlObjectCommand : NewObjectCommand
    {
        private static void OnExecute(object sender, ItemClickEventArgs e)
        {
            MySqlDataConnectionSupport connectionSupport = (MySqlDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            connectionSupport.Open();
            if (e.Item.Caption == MySqlSR.NewDatabaseCmdText)
            {
                connectionSupport.CreateDatabase();
                return;
            }
            else if (e.Item.Caption == SR.NewObjectCmdText)
            {
                ExecuteDialog(sender, e);
                return;
            }
            else
            {
                // An unsupported type throws before anything is created. Views, procedures and
                // functions all depend on the SupportsStoredProcs feature.
                if (e.Item.Caption == GlossaryRes.Event && !connectionSupport.IsSupported("SupportsEvents"))
                    throw new DbToolsException(String.Format(SR.DatabaseNotSupport, GlossaryRes.Event));
                if (e.Item.Caption == GlossaryRes.Trigger && !connectionSupport.IsSupported("SupportsTriggers"))
                    throw new DbToolsException(String.Format(SR.DatabaseNotSupport, GlossaryRes.Trigger));
                if (e.Item.Caption == GlossaryRes.View && !connectionSupport.IsSupported("SupportsStoredProcs"))
                    throw new DbToolsException(String.Format(SR.DatabaseNotSupport, GlossaryRes.View));
                if (e.Item.Caption == GlossaryRes.Procedure && !connectionSupport.IsSupported("SupportsStoredProcs"))
                    throw new DbToolsException(String.Format(SR.DatabaseNotSupport, GlossaryRes.Procedure));
                if (e.Item.Caption == GlossaryRes.Function && !connectionSupport.IsSupported("SupportsStoredProcs"))
                    throw new DbToolsException(String.Format(SR.DatabaseNotSupport, GlossaryRes.Function));
            }
            // Only the object-type branch reaches this call when no error is thrown,
            // with the caption as object type and the item tag as the last argument.
            MySqlDatabaseNode.CreateObject(String.Empty, e.Item.Caption, (string)e.Item.Tag, ServiceManager.Connections.CurrentConnection.ConnectionSupport);
        }

        private static void ExecuteDialog(object sender, ItemClickEventArgs e)
        {
            // The dialog opens with an empty type and no database.
            NewMySqlObjectForm.CreateObject(ServiceManager.Connections.CurrentConnection.ConnectionSupport, String.Empty, null);
        }
    }
}
