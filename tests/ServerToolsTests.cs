/*
 * Drives the MySQL server tools through the running program that the "Program" collection shares.
 * The first test makes a fresh connection current, opens Server Health, and polls the window's
 * grid through private fields until it has rows, then looks for a max_connections row. The second
 * test creates a throwaway database and reaches its table through the nested hierarchy. It clicks
 * the maintenance menu item and checks that the generated SQL names that table. Both tests close
 * and remove their connection in finally blocks.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The MySQL server tools as the Database menu opens them, against the private MariaDB.
	/// </summary>
	[Collection("Program")]
	public class ServerToolsTests
	{
		/// <summary>
		/// Every call that touches the program's objects goes through program.Run on this shared
		/// fixture.
		/// </summary>
		private readonly ProgramFixture program;

		public ServerToolsTests(ProgramFixture program)
		{
			this.program = program;
		}

		[Fact]
		public void ServerHealthListsTheServerVariablesOfTheCurrentConnection()
		{
			// The connection is made current before the command so Server Health has one to read.
			// It is returned so the finally block can close it.
			IDataConnection connection = program.Run(() =>
			{
				IDataConnection added = ProgramFixture.Connect(null);
				ServiceManager.Connections.CurrentConnection = added;
				return added;
			});
			try
			{
				// Database > Server Health
				Assert.Equal(CommandStatus.Handled, program.Run(() => ServiceManager.Commands.InvokeCommand(MySqlConfigRes.CmdDatabaseHealth, MySqlProviderModule.Instance.Info.CommandGroup)));
				DataGridView grid = null;
				// Polls at most 40 times at 250 ms, about 10 seconds in all, and stops once the
				// grid has been found and holds rows.
				for (int i = 0; i < 40 && (grid == null || grid.Rows.Count == 0); i++)
				{
					Thread.Sleep(250);
					grid = program.Run(() =>
					{
						// The grid is reached through the private fields "variables" and then
						// "grid". If either name changes, GetField returns null and the lookup
						// throws.
						Control health = ServiceManager.Windows.FindToolWindow(MySqlConfigRes.HealthId).HostedControl;
						object variables = health.GetType().GetField("variables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(health);
						return (DataGridView)variables.GetType().GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(variables);
					});
				}
				bool found = program.Run(() =>
				{
					// The variable name is expected in the second cell (index 1) of a row.
					foreach (DataGridViewRow row in grid.Rows)
						if ((string)row.Cells[1].Value == "max_connections")
							return true;
					return false;
				});
				Assert.True(found);
			}
			finally
			{
				// Removing the connection keeps it out of the connection list seen by later tests
				// in the same program.
				program.Run(() =>
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				});
			}
		}
			/// <summary>
		/// Maintenance on a table of a database other than the connection's own: the wizard's tree of
		/// all databases shows the table checked, and Execute runs the operation on it.
		/// </summary>
		[Fact]
		public void MaintenanceOfATableOutsideTheConnectionsDatabaseRunsOnIt()
		{
			// Dropping first clears what an aborted run may have left, so the CREATE DATABASE
			// below cannot fail on an existing database.
			ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_maint");
			ProgramFixture.Execute("CREATE DATABASE wiz_maint");
			ProgramFixture.Execute("CREATE TABLE wiz_maint.t1 (id INT PRIMARY KEY)");
			IDataConnection connection = null;
			try
			{
				string sql = program.Run(() =>
				{
					connection = ProgramFixture.Connect(null);
					((DataConnection)connection).ShowAllObjects = true;
					IHierarchy hierarchy = connection.GetNestedHierarchy();
					// Walks from the root (null parent) to wiz_maint, then Tables, then t1.
					INode table = WizardTests.Child(hierarchy, WizardTests.Child(hierarchy, WizardTests.Child(hierarchy, null, "wiz_maint"), "Tables"), "t1");
					ArrayList items = new ArrayList();
					table.GetContextMenuItems(items);
					WizardTests.Drive(() => items.Cast<MenuItem>().First(i => i.Text == MySqlSR.MaintenanceCmdText).PerformClick());
					return ((ITextEditor)ServiceManager.Documents.ActiveDocument.Views[ConfigRes.Text].Control).Text;
				});
				// The database-qualified name shows the operation targets wiz_maint rather than
				// the connection's database.
				Assert.Contains("TABLE wiz_maint.t1", sql);
			}
			finally
			{
				if (connection != null)
					program.Run(() =>
					{
						// The documents are copied into a new list first, so closing them does not
						// change the collection being read.
						ServiceManager.Documents.CloseDocuments(new System.Collections.Generic.List<object>(ServiceManager.Documents.Cast<object>()), SaveChanges.No);
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					});
				// Runs even when the connection was never made, so the database never outlives the
				// test.
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_maint");
			}
		}
	}
}
