using System;
using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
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
				string script = program.Run(() =>
				{
					connection = ProgramFixture.Connect("wiz_backup");

					MySqlDump backup = new MySqlDump();
					backup.ConnectionSupport = connection.ConnectionSupport;
					backup.Database = "wiz_backup";
					backup.ExportAll = true;
					backup.Mode = DumpMode.All;
					backup.Backup(file, null);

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
				if (connection != null)
					program.Run(() =>
					{
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					});
				File.Delete(file);
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_backup");
				ProgramFixture.Execute("DROP DATABASE IF EXISTS wiz_restore");
			}
		}
	}
}
