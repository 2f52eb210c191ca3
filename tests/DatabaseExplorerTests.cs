using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Connections and the Database Explorer against the private MariaDB (MYDEV_DB_HOST/PORT):
	/// a connection is added through the connection service of the running program, opened,
	/// and its tree is read as the explorer reads it; objects are found by path and by name,
	/// their DDL is read, and the connection list is saved and read back.
	/// </summary>
	[Collection("Program")]
	public class DatabaseExplorerTests
	{
		private const string Database = "dbexplorer_test";
		private readonly ProgramFixture program;

		public DatabaseExplorerTests(ProgramFixture program)
		{
			this.program = program;
		}

		private static string ConnectionString(string database)
		{
			string host = Environment.GetEnvironmentVariable("MYDEV_DB_HOST") ?? "127.0.0.1";
			string port = Environment.GetEnvironmentVariable("MYDEV_DB_PORT") ?? "3306";
			return "Host=" + host + ";Port=" + port + ";User Id=root" + (database == null ? "" : ";Database=" + database);
		}

		private static void Execute(string sql)
		{
			using (JallaRel.MySql.MySqlConnection connection = new JallaRel.MySql.MySqlConnection())
			{
				connection.ConnectionString = ConnectionString(null);
				connection.Open();
				JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		private static void CreateSampleDatabase()
		{
			Execute("DROP DATABASE IF EXISTS " + Database);
			Execute("CREATE DATABASE " + Database);
			Execute("CREATE TABLE " + Database + ".parent (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20) UNIQUE, qty INT) ENGINE=InnoDB");
			Execute("CREATE TABLE " + Database + ".child (id INT PRIMARY KEY, parent_id INT, FOREIGN KEY (parent_id) REFERENCES " + Database + ".parent(id)) ENGINE=InnoDB");
			Execute("CREATE VIEW " + Database + ".parent_view AS SELECT id, name FROM " + Database + ".parent");
			Execute("CREATE PROCEDURE " + Database + ".add_parent(IN p_name VARCHAR(20), OUT p_id INT) BEGIN INSERT INTO " + Database + ".parent(name) VALUES (p_name); SET p_id = LAST_INSERT_ID(); END");
			Execute("CREATE FUNCTION " + Database + ".twice(x INT) RETURNS INT RETURN x * 2");
			Execute("CREATE TRIGGER " + Database + ".parent_qty BEFORE INSERT ON " + Database + ".parent FOR EACH ROW SET NEW.qty = 1");
		}

		private static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			foreach (INode node in hierarchy.GetChildren(parent))
				if (node.Text == text)
					return node;
			return null;
		}

		private static List<string> Texts(IHierarchy hierarchy, INode parent)
		{
			List<string> texts = new List<string>();
			foreach (INode node in hierarchy.GetChildren(parent))
				texts.Add(node.Text);
			return texts;
		}

		[Fact]
		public void ExplorerShowsTheObjectsOfTheConnectionsDatabase()
		{
			CreateSampleDatabase();
			try
			{
				program.Run(() =>
				{
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					support.ConnectionString = ConnectionString(Database);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						connection.SavePassword = true;
						connection.Open();
						Assert.True(connection.IsOpen);

						// the connection is bound to one database: the tree shows its folders
						IHierarchy hierarchy = connection.GetNestedHierarchy();
						List<string> folders = Texts(hierarchy, null);
						Assert.Contains("Tables", folders);
						Assert.Contains("Views", folders);
						Assert.Contains("Procedures", folders);
						Assert.Contains("Functions", folders);
						Assert.Contains("Triggers", folders);

						INode tables = Child(hierarchy, null, "Tables");
						Assert.Equal(new string[] { "child", "parent" }, Texts(hierarchy, tables).ToArray());
						INode parent = Child(hierarchy, tables, "parent");
						Assert.Equal(new string[] { "id", "name", "qty" },
							Texts(hierarchy, Child(hierarchy, parent, "Columns")).ToArray());
						List<string> constraints = Texts(hierarchy, Child(hierarchy, parent, "Constraints"));
						Assert.Contains("PRIMARY", constraints);
						Assert.Contains("name", constraints);
						Assert.Contains("parent_qty", Texts(hierarchy, Child(hierarchy, parent, "Triggers")));
						INode child = Child(hierarchy, tables, "child");
						Assert.Single(Texts(hierarchy, Child(hierarchy, child, "Constraints")), t => t != "PRIMARY");

						Assert.Contains("parent_view", Texts(hierarchy, Child(hierarchy, null, "Views")));
						INode procedure = Child(hierarchy, Child(hierarchy, null, "Procedures"), "add_parent");
						Assert.Equal(new string[] { "p_name", "p_id" }, Texts(hierarchy, procedure).ToArray());
						Assert.Contains("twice", Texts(hierarchy, Child(hierarchy, null, "Functions")));

						// the explorer finds an object by its path and reads its DDL
						IDbObject table = support.DescribeDatabaseObject(Database + ".parent", true, "Table");
						INode found = ((HierarchyBase)hierarchy).ExpandPath(((DbObject)table).GetPath(), false, true);
						Assert.Same(parent, found);
						Assert.Contains("CREATE TABLE", table.GetDdlText(null));

						// the explorer window shows the tree
						HierarchyControl explorer = (HierarchyControl)ServiceManager.Explorer.HierarchyWindow;
						explorer.SelectNode(found, false);
						Assert.Same(found, explorer.GetSelectedNode());
						Assert.Same(connection, ServiceManager.Connections.CurrentConnection);
					}
					finally
					{
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					}
				});
			}
			finally
			{
				Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		[Fact]
		public void ConnectionsAreSavedAndReadBack()
		{
			program.Run(() =>
			{
				IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
				support.ConnectionString = ConnectionString("mysql") + ";Password=secret";
				IDataConnection connection = ServiceManager.Connections.AddConnection(support);
				try
				{
					connection.SavePassword = true;
					connection.ShowAllObjects = true;
					ServiceManager.Connections.SaveConnections();

					DataConnectionService reloaded = new DataConnectionService();
					ServiceManager.AddService(typeof(IDataConnectionService), reloaded);
					try
					{
						reloaded.LoadConnections();
						IDataConnection copy = null;
						foreach (IDataConnection c in reloaded)
							if (c.Name == connection.Name)
								copy = c;
						Assert.NotNull(copy);
						Assert.True(copy.SavePassword);
						Assert.True(copy.ShowAllObjects);
						Assert.DoesNotContain("secret", copy.DisplayConnectionString);
						Assert.Contains("secret", copy.ConnectionSupport.ConnectionString);
					}
					finally
					{
						ServiceManager.AddService(typeof(IDataConnectionService), (IDataConnectionService)connection.ParentHierarchy);
					}
				}
				finally
				{
					ServiceManager.Connections.RemoveConnection(connection);
				}
			});
		}
	}
}
