using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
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
		private readonly ProgramFixture program;

		public ServerToolsTests(ProgramFixture program)
		{
			this.program = program;
		}

		[Fact]
		public void ServerHealthListsTheServerVariablesOfTheCurrentConnection()
		{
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
				for (int i = 0; i < 40 && (grid == null || grid.Rows.Count == 0); i++)
				{
					Thread.Sleep(250);
					grid = program.Run(() =>
					{
						Control health = ServiceManager.Windows.FindToolWindow(MySqlConfigRes.HealthId).HostedControl;
						object variables = health.GetType().GetField("variables", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(health);
						return (DataGridView)variables.GetType().GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(variables);
					});
				}
				bool found = program.Run(() =>
				{
					foreach (DataGridViewRow row in grid.Rows)
						if ((string)row.Cells[1].Value == "max_connections")
							return true;
					return false;
				});
				Assert.True(found);
			}
			finally
			{
				program.Run(() =>
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				});
			}
		}
	}
}
