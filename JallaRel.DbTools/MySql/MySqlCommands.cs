/*
 * Adds the MySQL database commands to the shared database menu bar and connects them to static
 * handlers. SetupUI creates each command under the given group, places it at a position from
 * MySqlConfigRes, and registers its click and update handlers with the command target.
 * Database_Update enables the database commands only while the current connection is a valid MySQL
 * one. The click handlers rely on that check when they cast the connection support to the MySQL
 * type.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
  public class MySqlCommands
  {
    public static void SetupUI(ICommandTarget commandTarget, string groupName)
    {
      // The bar key is the provider module's context prefix joined with the database menu bar
      // name, and every control below is added to this one bar.
      ICommandBar commandBar = ServiceManager.CommandBars[DatabaseProviderModule.ContextPrefix + ConfigRes.DatabaseMenuBar];

      ICommand command;

      command = ServiceManager.Commands.AddCommand("NewDatabase", groupName, ConfigRes.CategoryDatabase,
        MySqlSR.NewDatabaseCmdText, MySqlSR.NewDatabaseCmdTooltip, 300);
      commandBar.AddControl(command, CommandBarControlType.Menu, MySqlConfigRes.NewDatabasePosition);

      command = ServiceManager.Commands.AddCommand("Maintenance", groupName, ConfigRes.CategoryDatabase,
        MySqlSR.MaintenanceCmdText, MySqlSR.MaintenanceCmdTooltip, -1);
      commandBar.AddControl(command, CommandBarControlType.Menu, MySqlConfigRes.DatabaseMaintenancePosition);

      command = ServiceManager.Commands.AddCommand("Flush", groupName, ConfigRes.CategoryDatabase,
        MySqlSR.FlushCmdText, MySqlSR.FlushCmdTooltip, -1);
      commandBar.AddControl(command, CommandBarControlType.Menu, MySqlConfigRes.DatabaseFlushPosition);

      command = ServiceManager.Commands.AddCommand("Variables", groupName, ConfigRes.CategoryDatabase,
        MySqlSR.ServerHealthCmdText, MySqlSR.ServerHealthCmdTooltip, 8007, true, true);
      commandBar.AddControl(command, CommandBarControlType.Menu, MySqlConfigRes.DatabaseHealthPosition);

      command = ServiceManager.Commands.AddCommand("Services", groupName, ConfigRes.CategoryDatabase,
        MySqlSR.ServiceManagerCmdText, MySqlSR.ServiceManagerCmdTooltip, 8000, true, true);
      commandBar.AddControl(command, CommandBarControlType.Menu, MySqlConfigRes.DatabaseServicesPosition);

      // Each name here must match a name passed to AddCommand above, together with groupName, for
      // the handlers to attach. The first three commands share Database_Update as their status
      // handler.
      commandTarget.RegisterCommandHandlers("NewDatabase", groupName, new CommandHandler(NewDatabase_Click), new CommandHandler(MySqlCommands.Database_Update));
      commandTarget.RegisterCommandHandlers("Maintenance", groupName, new CommandHandler(DatabaseMaintenance_Click), new CommandHandler(MySqlCommands.Database_Update));
      commandTarget.RegisterCommandHandlers("Flush", groupName, new CommandHandler(DatabaseFlush_Click), new CommandHandler(MySqlCommands.Database_Update));
      // Services gets a null update handler, so Database_Update does not tie it to the current
      // connection.
      commandTarget.RegisterCommandHandlers("Services", groupName, new CommandHandler(DatabaseServices_Click), null);
    }

    public static void Database_Update(ICommand command, ref CommandStatus status)
    {
      IDataConnection connection = ServiceManager.Connections.CurrentConnection;
      // For example, a valid connection from a different provider leaves the command disabled. The
      // status argument is not changed.
      command.Enabled = connection != null && connection.IsValid && connection.Provider == MySqlProviderModule.Instance.Guid;
    }

    /// <summary>
    /// The cast assumes the current connection is a MySQL one; with any other connection support it
    /// throws InvalidCastException.
    /// </summary>
    public static void DatabaseMaintenance_Click(ICommand command, ref CommandStatus status)
    {
      ((MySqlDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).Maintenance(null);
    }

    public static void DatabaseFlush_Click(ICommand command, ref CommandStatus status)
    {
      ((MySqlDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).Flush();
    }

    public static void NewDatabase_Click(ICommand command, ref CommandStatus status)
    {
      ((MySqlDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).CreateDatabase();
    }

    public static void DatabaseServices_Click(ICommand command, ref CommandStatus status)
    {
      // The tool window is looked up by MySqlConfigRes.ServiceManagerId.
      IWindow window = ServiceManager.Windows.FindToolWindow(MySqlConfigRes.ServiceManagerId);
      window.Activate();
    }
  }
}
