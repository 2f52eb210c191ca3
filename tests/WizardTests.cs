using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Wizards;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The wizards' jobs through the program's own classes: the schema export (backup) and import
	/// (restore) wizards run MySqlDump on a connection of the program.
	/// </summary>
	[Collection("Program")]
	public class WizardTests
	{
		private readonly ProgramFixture program;

		public WizardTests(ProgramFixture program)
		{
			this.program = program;
		}

		private static long Scalar(string sql)
		{
			return Convert.ToInt64(ProgramFixture.Scalar(sql));
		}

		/// <summary>Backs a database up to a .sql file, then restores the file into another one.</summary>
		[Fact]
		public void SchemaExportThenImportCopiesTablesAndRows()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
			ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_restore");
			ProgramFixture.Execute("CREATE DATABASE wiz_backup");
			ProgramFixture.Execute("CREATE DATABASE wiz_restore");
			ProgramFixture.Execute("CREATE TABLE wiz_backup.items (id INT PRIMARY KEY, name VARCHAR(20))");
			ProgramFixture.Execute("INSERT INTO wiz_backup.items VALUES (1, 'one'), (2, 'two'), (3, 'three')");
			string file = Path.Combine(Path.GetTempPath(), "wiz_backup_" + Guid.NewGuid().ToString("N") + ".sql");
			IDataConnection connection = null;
			try
			{
				connection = Backup("wiz_backup", file);
				string script = program.Run(() =>
				{
					MySqlDump restore = new MySqlDump();
					restore.ConnectionSupport = connection.ConnectionSupport;
					restore.Database = "wiz_restore";
					restore.Restore(file);
					return File.ReadAllText(file);
				});
				Assert.Contains("CREATE TABLE", script);
				Assert.Equal(3, Scalar("SELECT COUNT(*) FROM wiz_restore.items"));
				Assert.Equal(1, Scalar("SELECT COUNT(*) FROM wiz_restore.items WHERE id = 2 AND name = 'two'"));
			}
			finally
			{
				Close(connection);
				File.Delete(file);
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_restore");
			}
		}

		/// <summary>A backup writes a UDF with the return type it has on the server.</summary>
		[Fact]
		public void SchemaExportWritesAUdfWithItsReturnType()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
			ProgramFixture.Execute("CREATE DATABASE wiz_backup");
			ProgramFixture.Execute("DROP FUNCTION IF EXISTS sphinx_snippets");
			ProgramFixture.Execute("CREATE FUNCTION sphinx_snippets RETURNS STRING SONAME 'ha_sphinx.so'");
			string file = Path.Combine(Path.GetTempPath(), "wiz_udf_" + Guid.NewGuid().ToString("N") + ".sql");
			IDataConnection connection = null;
			try
			{
				connection = Backup("wiz_backup", file);
				Assert.Contains("CREATE FUNCTION sphinx_snippets RETURNS STRING SONAME", File.ReadAllText(file));
			}
			finally
			{
				Close(connection);
				File.Delete(file);
				ProgramFixture.Execute("DROP FUNCTION IF EXISTS sphinx_snippets");
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
			}
		}

		/// <summary>A backup of the users with no object chosen writes the users and every object.</summary>
		[Fact]
		public void SchemaExportOfTheUsersWithNoObjectChosenWritesTheTablesToo()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
			ProgramFixture.Execute("CREATE DATABASE wiz_backup");
			ProgramFixture.Execute("CREATE TABLE wiz_backup.items (id INT PRIMARY KEY)");
			string file = Path.Combine(Path.GetTempPath(), "wiz_users_" + Guid.NewGuid().ToString("N") + ".sql");
			IDataConnection connection = null;
			try
			{
				connection = Backup("wiz_backup", file, false);
				string script = File.ReadAllText(file);
				Assert.Contains("GRANT ", script);
				Assert.Contains("CREATE TABLE `items`", script);
			}
			finally
			{
				Close(connection);
				File.Delete(file);
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
			}
		}

		/// <summary>
		/// Connects to the database and backs all of it up to the file, or with exportAll false its
		/// users and the objects chosen (none); returns the connection.
		/// </summary>
		private IDataConnection Backup(string database, string file, bool exportAll = true)
		{
			return program.Run(() =>
			{
				IDataConnection connection = ProgramFixture.Connect(database);
				MySqlDump backup = new MySqlDump();
				backup.ConnectionSupport = connection.ConnectionSupport;
				backup.Database = database;
				backup.ExportAll = exportAll;
				backup.IncludeUsers = !exportAll;
				// with the users, their errors are ignored, as Yes in the dump's question does
				// (MariaDB's role PUBLIC has no grants to show)
				if (!exportAll)
					backup.Error += delegate { };
				backup.Mode = DumpMode.All;
				backup.Backup(file, null);
				return connection;
			});
		}

		private void Close(IDataConnection connection)
		{
			if (connection != null)
				program.Run(() =>
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				});
		}

		internal static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			return hierarchy.GetChildren(parent).Cast<INode>().FirstOrDefault(n => n.Text == text);
		}

		/// <summary>
		/// Runs the call that opens a wizard, pressing its Next (or Start) whenever it is enabled, and
		/// closing it after 20 seconds; returns the text of a message box shown meanwhile, if any.
		/// </summary>
		internal static string Drive(Action open)
		{
			string shown = null;
			DateTime end = DateTime.Now.AddSeconds(20);
			Timer timer = new Timer { Interval = 250 };
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				Button next = top is WizardForm ? (Button)top.GetType().GetField("btNext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(top) : null;
				if (top != null && !(top is WizardForm))
				{
					shown = top.Text;
					top.Close();
				}
				else if (next != null && next.Enabled)
					top.BeginInvoke((Action)next.PerformClick); // after this tick, so a later one can answer a message
				else if (next != null && DateTime.Now > end)
					top.Close();
			};
			timer.Start();
			try
			{
				open();
			}
			finally
			{
				timer.Dispose();
			}
			return shown;
		}

		/// <summary>
		/// Database > DDL on a table of a database other than the connection's own, on the
		/// connection's own database, and on a database of a connection without one (""): the
		/// wizard's tree of all schemas finds and checks the node (a database with its objects), and
		/// Start puts the table's CREATE TABLE into a new editor.
		/// </summary>
		[Fact]
		public void DdlOfATableOutsideTheConnectionsDatabaseGoesToAnEditor()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_ddl");
			ProgramFixture.Execute("CREATE DATABASE wiz_ddl");
			ProgramFixture.Execute("CREATE TABLE wiz_ddl.only_here (id INT PRIMARY KEY)");
			try
			{
				foreach (string database in new[] { null, "wiz_ddl", "" })
				{
					IDataConnection connection = null;
					string shown = null;
					try
					{
						string script = program.Run(() =>
						{
							connection = ProgramFixture.Connect(database);
							((DataConnection)connection).ShowAllObjects = true;
							ServiceManager.Connections.CurrentConnection = connection;
							IHierarchy hierarchy = connection.GetNestedHierarchy();
							INode node = Child(hierarchy, null, "wiz_ddl");
							ServiceManager.Explorer.HierarchyWindow.SelectNode(database == null ? Child(hierarchy, Child(hierarchy, node, "Tables"), "only_here") : node, false);
							shown = Drive(() =>
							{
								// Database > DDL
								((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands();
								Func<Control, System.Collections.Generic.IEnumerable<Control>> all = null;
								all = c => c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(all(child)));
								MenuStrip menu = all(program.MainForm).OfType<MenuStrip>().First();
								ProgramFixture.MenuItems(menu.Items).First(i => i.Text == SR.DatabaseDdlCmdText).PerformClick();
							});
							return ((ITextEditor)ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control).Text;
						});
						Assert.Null(shown);
						Assert.Contains("CREATE TABLE `only_here`", script);
					}
					finally
					{
						if (connection != null)
							program.Run(() => ServiceManager.Documents.CloseDocuments(new System.Collections.Generic.List<object>(ServiceManager.Documents.Cast<object>()), SaveChanges.No));
						Close(connection);
					}
				}
			}
			finally
			{
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_ddl");
			}
		}
	}
}
