/*
 * Tests run against a MariaDB server through ProgramFixture, driving the live program's connection
 * service and Database Explorer from inside program.Run. Each test builds a sample schema with
 * plain SQL, adds a connection made by the first registered provider's DataConnectionSupport,
 * opens it, and reads the tree node by node through IHierarchy.GetChildren. Modal windows the
 * program opens (login prompt, message boxes, object editor) are answered by AnswerDialogs, which
 * polls Application.OpenForms on a UI-thread timer while the call runs. Private fields of forms
 * and tool controls are reached by reflection. Each test follows the same order: create the
 * database, connect, act, then close and remove the connection and drop the database in finally
 * blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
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
		/// <summary>
		/// Schema that CreateSampleDatabase drops and recreates, shared by several tests. The
		/// Collection attribute puts the class in one xUnit collection, and xUnit does not run
		/// tests of one collection in parallel.
		/// </summary>
		private const string Database = "dbexplorer_test";
		private readonly ProgramFixture program;

		public DatabaseExplorerTests(ProgramFixture program)
		{
			this.program = program;
		}

		/// <summary>
		/// Drops first, so that leftovers of an aborted run do not make CREATE DATABASE fail. The
		/// order matters: child's foreign key, the view and the trigger all need parent to exist.
		/// There is one object for each explorer folder the tests check, and the trigger sets qty
		/// to 1 on every insert.
		/// </summary>
		private static void CreateSampleDatabase()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".parent (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20) UNIQUE, qty INT) ENGINE=InnoDB");
			ProgramFixture.Execute("CREATE TABLE " + Database + ".child (id INT PRIMARY KEY, parent_id INT, FOREIGN KEY (parent_id) REFERENCES " + Database + ".parent(id)) ENGINE=InnoDB");
			ProgramFixture.Execute("CREATE VIEW " + Database + ".parent_view AS SELECT id, name FROM " + Database + ".parent");
			ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".add_parent(IN p_name VARCHAR(20), OUT p_id INT) BEGIN INSERT INTO " + Database + ".parent(name) VALUES (p_name); SET p_id = LAST_INSERT_ID(); END");
			ProgramFixture.Execute("CREATE FUNCTION " + Database + ".twice(x INT) RETURNS INT RETURN x * 2");
			ProgramFixture.Execute("CREATE TRIGGER " + Database + ".parent_qty BEFORE INSERT ON " + Database + ".parent FOR EACH ROW SET NEW.qty = 1");
		}

		/// <summary>
		/// Returns the first child whose text matches exactly, or null if none does. A null parent,
		/// as the tests pass it, lists the top level of the tree.
		/// </summary>
		private static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			foreach (INode node in hierarchy.GetChildren(parent))
				if (node.Text == text)
					return node;
			return null;
		}

		/// <summary>
		/// Keeps the order GetChildren returns, so Assert.Equal on the resulting array checks the
		/// order as well as the names.
		/// </summary>
		private static List<string> Texts(IHierarchy hierarchy, INode parent)
		{
			List<string> texts = new List<string>();
			foreach (INode node in hierarchy.GetChildren(parent))
				texts.Add(node.Text);
			return texts;
		}

		/// <summary>
		/// Converts to long so the asserts can compare with literals such as 1L, whatever numeric
		/// type the scalar comes back as.
		/// </summary>
		private static long Count(string sql)
		{
			return Convert.ToInt64(ProgramFixture.Scalar(sql));
		}

		/// <summary>
		/// Runs the call while a timer on the UI thread hands the topmost modal window it opens to
		/// the answer (one window at a time, again on later ticks while it stays open). After 30 s
		/// every modal window is cancelled, so that a failing test cannot hang the run.
		/// </summary>
		private static void AnswerDialogs(Action<Form> answer, Action call)
		{
			// Forms whose answer is queued or running; a tick skips them so that one window is not
			// answered twice while its BeginInvoke is pending or while answer waits in a nested
			// modal loop.
			List<Form> answering = new List<Form>();
			DateTime end = DateTime.Now.AddSeconds(30);
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 250;
			timer.Tick += delegate
			{
				Form top = null;
				// Keeps the last modal, visible form in OpenForms, which is taken to be the
				// topmost one.
				foreach (Form form in Application.OpenForms)
					if (form.Modal && form.Visible)
						top = form;
				if (top == null || answering.Contains(top))
					return;
				// The deadline is checked after the answering check, so a window whose answer is
				// still running is not cancelled under it.
				if (DateTime.Now > end)
				{
					Close(top, DialogResult.Cancel);
					return;
				}
				answering.Add(top);
				// Runs the answer later on the UI thread rather than inside the tick handler.
				// Buttons clicked there can open further modal loops, and the timer keeps ticking
				// inside them.
				top.BeginInvoke((MethodInvoker)delegate
				{
					try
					{
						answer(top);
					}
					finally
					{
						// Removed in finally, so a window that stays open, or whose answer threw,
						// can be answered again on a later tick.
						answering.Remove(top);
					}
				});
			};
			timer.Start();
			try
			{
				// A Windows Forms timer ticks only through the message loop of the thread that
				// created it, so the call must run on the UI thread and pump messages, for example
				// by showing a modal dialog.
				call();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
		}

		/// <summary>Ends a modal window with the result, as its buttons do.</summary>
		private static void Close(Form form, DialogResult result)
		{
			// Setting DialogResult before Close makes the ShowDialog that opened the form return
			// this value.
			form.DialogResult = result;
			form.Close();
		}

		/// <summary>The text of a message box of the runtime, or null for other windows.</summary>
		private static string MessageText(Form form)
		{
			// Reads the non-public field msgbox_text of the form. Forms without that field give
			// null, and the answer callbacks use this to tell message boxes from other windows.
			FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return field == null ? null : (string)field.GetValue(form);
		}

		/// <summary>
		/// Unlike MessageText it expects the field to exist; a name that is not found ends in a
		/// NullReferenceException.
		/// </summary>
		private static T FormField<T>(Form form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>
		/// Port 0 lets the OS choose a free loopback port. Stopping the listener releases that
		/// port, so a connection made to it right afterwards is expected to be refused.
		/// </summary>
		private static int ClosedPort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void ExplorerShowsTheObjectsOfTheConnectionsDatabase()
		{
			CreateSampleDatabase();
			try
			{
				program.Run(() =>
				{
					// The first registered provider creates the connection support; the connection
					// string names the sample database.
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					support.ConnectionString = ProgramFixture.ConnectionString(Database);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						// Set before Open. The login test below opens with it false and gets the
						// prompt.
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
						// Tables are listed by name, not in creation order: child was created
						// after parent but comes first.
						Assert.Equal(new string[] { "child", "parent" }, Texts(hierarchy, tables).ToArray());
						INode parent = Child(hierarchy, tables, "parent");
						Assert.Equal(new string[] { "id", "name", "qty" },
							Texts(hierarchy, Child(hierarchy, parent, "Columns")).ToArray());
						List<string> constraints = Texts(hierarchy, Child(hierarchy, parent, "Constraints"));
						// An unnamed UNIQUE key is named after its first column by the server,
						// hence the constraint "name".
						Assert.Contains("PRIMARY", constraints);
						Assert.Contains("name", constraints);
						Assert.Contains("parent_qty", Texts(hierarchy, Child(hierarchy, parent, "Triggers")));
						INode child = Child(hierarchy, tables, "child");
						// Child's foreign key gets a name generated by the server, which contains
						// "ibfk" for InnoDB, as the Find Object tests rely on. Exactly one
						// constraint besides PRIMARY must be listed.
						Assert.Single(Texts(hierarchy, Child(hierarchy, child, "Constraints")), t => t != "PRIMARY");

						Assert.Contains("parent_view", Texts(hierarchy, Child(hierarchy, null, "Views")));
						INode procedure = Child(hierarchy, Child(hierarchy, null, "Procedures"), "add_parent");
						// Parameters are listed in declaration order, the IN parameter before the
						// OUT one.
						Assert.Equal(new string[] { "p_name", "p_id" }, Texts(hierarchy, procedure).ToArray());
						Assert.Contains("twice", Texts(hierarchy, Child(hierarchy, null, "Functions")));

						// the explorer finds an object by its path and reads its DDL
						IDbObject table = support.DescribeDatabaseObject(Database + ".parent", true, "Table");
						// ExpandPath with the object's path must give back the very node reached
						// through GetChildren, so the tree already read is reused rather than
						// built again.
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
						// Closing and removing leaves the shared program's connection list as it
						// was before the test.
						ServiceManager.Connections.RemoveConnection(connection);
					}
				});
			}
			finally
			{
				// Runs even when program.Run throws, so a failed test does not leave the schema
				// for the next one.
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		[Fact]
		public void ConnectionsAreSavedAndReadBack()
		{
			program.Run(() =>
			{
				IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
				// The password is appended so that the saved and reloaded strings can be checked
				// for it.
				support.ConnectionString = ProgramFixture.ConnectionString("mysql") + ";Password=secret";
				IDataConnection connection = ServiceManager.Connections.AddConnection(support);
				try
				{
					connection.SavePassword = true;
					connection.ShowAllObjects = true;
					ServiceManager.Connections.SaveConnections();

					// A fresh service registered in place of the live one, so LoadConnections
					// reads only what SaveConnections wrote.
					DataConnectionService reloaded = new DataConnectionService();
					ServiceManager.AddService(typeof(IDataConnectionService), reloaded);
					try
					{
						reloaded.LoadConnections();
						IDataConnection copy = null;
						// Matches by name; if several connections have that name, the last one
						// wins.
						foreach (IDataConnection c in reloaded)
							if (c.Name == connection.Name)
								copy = c;
						Assert.NotNull(copy);
						Assert.True(copy.SavePassword);
						Assert.True(copy.ShowAllObjects);
						// The displayed string hides the password, while the support's own string
						// keeps it.
						Assert.DoesNotContain("secret", copy.DisplayConnectionString);
						Assert.Contains("secret", copy.ConnectionSupport.ConnectionString);
					}
					finally
					{
						// Puts back the original service, which is the connection's parent
						// hierarchy. This must happen before the outer finally calls
						// RemoveConnection through ServiceManager.Connections.
						ServiceManager.AddService(typeof(IDataConnectionService), (IDataConnectionService)connection.ParentHierarchy);
					}
				}
				finally
				{
					ServiceManager.Connections.RemoveConnection(connection);
				}
			});
		}

		[Fact]
		public void LoginPromptReportsWrongPasswordAndUnreachableHostAndGivesUpAfterThreeTries()
		{
			program.Run(() =>
			{
				IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
				support.ConnectionString = ProgramFixture.ConnectionString("mysql");
				IDataConnection connection = ServiceManager.Connections.AddConnection(support);
				// Taken before the prompt changes anything, to check later that a failed login
				// restores it.
				string saved = support.ConnectionString;
				try
				{
					// With the password not saved, Open shows a MySqlConnectForm prompt.
					connection.SavePassword = false;
					List<string> errors = new List<string>();
					List<string> focused = new List<string>();
					int tries = 0;
					string port = null;
					Form prompt = null;
					// three failed tries: a wrong password, an unreachable host, a wrong password
					AnswerDialogs(form =>
					{
						if (form is MySqlConnectForm)
						{
							prompt = form;
							tries++;
							FormField<TextBox>(form, "edPassword").Text = "wrong";
							Control portBox = FormField<Control>(form, "edPort");
							// Worked trace: on try 1 the port is remembered and kept, on try 2 the
							// box gets a closed port, and on try 3 the remembered port is put
							// back.
							if (tries == 1)
								port = portBox.Text;
							portBox.Text = tries == 2 ? ClosedPort().ToString() : port;
							((Button)form.AcceptButton).PerformClick();
						}
						else if (MessageText(form) != null)
						{
							errors.Add(MessageText(form));
							// Records which control of the prompt has the focus while the error
							// box is open.
							focused.Add(prompt.ActiveControl.Name);
							Close(form, DialogResult.OK);
						}
					}, () => Assert.Throws<OperationAbortedException>(() => connection.Open()));

					// If the assert fails, its message shows the number of tries and every error
					// text.
					Assert.True(errors.Count == 3 && tries == 3, tries + " tries: " + string.Join(" | ", errors.ToArray()));
					Assert.Contains("Access denied", errors[0]);
					Assert.Contains("Access denied", errors[2]);
					Assert.DoesNotContain("Access denied", errors[1]);
					// the password box gets the focus after error 1045, the host box after 2003
					Assert.Equal(new string[] { "edPassword", "edHost", "edPassword" }, focused.ToArray());
					Assert.False(connection.IsOpen);
					// the string from before the prompt is restored
					Assert.Equal(saved, support.ConnectionString);

					// the right password (none for root) opens the connection
					AnswerDialogs(form =>
					{
						if (form is MySqlConnectForm)
						{
							FormField<TextBox>(form, "edPassword").Text = "";
							((Button)form.AcceptButton).PerformClick();
						}
						else
							Close(form, DialogResult.Cancel);
					}, () => connection.Open());
					Assert.True(connection.IsOpen);
				}
				finally
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				}
			});
		}

		[Fact]
		public void RefreshShowsNewTablesAndDropAsksFirst()
		{
			CreateSampleDatabase();
			try
			{
				program.Run(() =>
				{
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					support.ConnectionString = ProgramFixture.ConnectionString(Database);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						connection.SavePassword = true;
						connection.Open();
						IHierarchy hierarchy = connection.GetNestedHierarchy();
						INode tables = Child(hierarchy, null, "Tables");
						// The tree is read once here, so the folder's children are read before the
						// new table exists.
						Assert.DoesNotContain("later", Texts(hierarchy, tables));

						// a table made elsewhere shows after a refresh of the folder
						ProgramFixture.Execute("CREATE TABLE " + Database + ".later (id INT)");
						// The table made on the server is not visible yet, because the children
						// already read are kept until a refresh.
						Assert.DoesNotContain("later", Texts(hierarchy, tables));
						hierarchy.StartRefresh(tables);
						// Read again after the refresh, in case the refresh replaced the folder
						// node.
						tables = Child(hierarchy, null, "Tables");
						INode later = Child(hierarchy, tables, "later");
						Assert.NotNull(later);

						// drop: "No" keeps the table, "Yes" drops it on the server and in the tree
						List<string> questions = new List<string>();
						// Captured by the answer lambda; changing it later makes the same callback
						// answer Yes.
						DialogResult reply = DialogResult.No;
						Action<Form> answer = form =>
						{
							questions.Add(MessageText(form));
							Close(form, reply);
						};
						// RemoveNode returns false when the question is answered No.
						AnswerDialogs(answer, () => Assert.False(hierarchy.RemoveNode(later)));
						Assert.Single(questions);
						Assert.Contains("later", questions[0]);
						Assert.Equal(1L, Count("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = '" + Database + "' AND table_name = 'later'"));

						reply = DialogResult.Yes;
						AnswerDialogs(answer, () => Assert.True(hierarchy.RemoveNode(later)));
						Assert.Equal(2, questions.Count);
						Assert.Equal(0L, Count("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = '" + Database + "' AND table_name = 'later'"));
						// Checks the same folder node read after the refresh.
						Assert.DoesNotContain("later", Texts(hierarchy, tables));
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
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		[Fact]
		public void NewDatabaseIsCreatedOnTheServerAndShownInTheTree()
		{
			const string name = "dbexplorer_new";
			// Dropped first, so the editor can create the database under this name.
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + name);
			try
			{
				program.Run(() =>
				{
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					// With no database in the string, the top level of the tree lists databases.
					support.ConnectionString = ProgramFixture.ConnectionString(null);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						connection.SavePassword = true;
						connection.ShowAllObjects = true;
						connection.Open();
						IHierarchy hierarchy = connection.GetNestedHierarchy();
						// With ShowAllObjects set, the top level also includes the mysql system
						// database.
						Assert.Contains("mysql", Texts(hierarchy, null));

						// the editor opens on the new database: named, with a character set, then OK
						List<string> errors = new List<string>();
						AnswerDialogs(form =>
						{
							if (form is DbObjectEditorForm)
							{
								PropertyGrid grid = FindGrid(form);
								MySqlDatabase database = (MySqlDatabase)grid.SelectedObject;
								database.Name = name;
								database.CharacterSet = "utf8mb4";
								((Button)form.AcceptButton).PerformClick();
							}
							else
							{
								// Any other window counts as an error: it is recorded and closed,
								// and the editor is cancelled so that CreateDatabase returns.
								errors.Add(MessageText(form));
								Close(form, DialogResult.OK);
								Close(FindEditorForm(), DialogResult.Cancel);
							}
						}, () => ((MySqlDataConnectionSupport)support).CreateDatabase());

						Assert.Empty(errors);
						// Checks both the name and the character set chosen in the editor.
						Assert.Equal(1L, Count("SELECT COUNT(*) FROM information_schema.schemata WHERE schema_name = '" + name + "' AND default_character_set_name = 'utf8mb4'"));
						// the tree of all databases shows it at once, and after a refresh
						Assert.Contains(name, Texts(hierarchy, null));
						hierarchy.StartRefresh(null);
						Assert.Contains(name, Texts(hierarchy, null));

						// one made elsewhere and shown, then made again elsewhere while the names were
						// listed (as Find Object does), is dropped from the tree, answered Yes
						ProgramFixture.Execute("CREATE DATABASE " + name + "_elsewhere");
						hierarchy.StartRefresh(null);
						ProgramFixture.Execute("DROP DATABASE " + name + "_elsewhere");
						// The name list read now lacks the database, while the tree still shows
						// it.
						support.GetDatabaseNames(false);
						ProgramFixture.Execute("CREATE DATABASE " + name + "_elsewhere");
						AnswerDialogs(form => Close(form, DialogResult.Yes), () => Assert.True(hierarchy.RemoveNode(Child(hierarchy, null, name + "_elsewhere"))));
						// Answering Yes must have dropped the recreated database on the server.
						Assert.Equal(0L, Count("SELECT COUNT(*) FROM information_schema.schemata WHERE schema_name = '" + name + "_elsewhere'"));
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
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + name);
				// Removes the extra database as well, in case the test stopped before dropping it.
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + name + "_elsewhere");
			}
		}

		/// <summary>
		/// Searches depth first in Controls order and returns the first PropertyGrid found, or null
		/// if there is none.
		/// </summary>
		private static PropertyGrid FindGrid(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				PropertyGrid grid = control as PropertyGrid ?? FindGrid(control);
				if (grid != null)
					return grid;
			}
			return null;
		}

		/// <summary>
		/// Returns the first open object editor, or null if none is open.
		/// </summary>
		private static Form FindEditorForm()
		{
			foreach (Form form in Application.OpenForms)
				if (form is DbObjectEditorForm)
					return form;
			return null;
		}

		[Fact]
		public void TransactionCommandsActOnTheCurrentConnection()
		{
			CreateSampleDatabase();
			// Declared outside program.Run so the finally block can disconnect it.
			IDataConnection connection = null;
			try
			{
				IDataConnectionSupport support = program.Run(() =>
				{
					connection = ProgramFixture.Connect(Database);
					// Selecting the connection in the explorer makes it the current connection,
					// which the transaction commands act on.
					ServiceManager.Explorer.HierarchyWindow.SelectNode(connection, false);
					Assert.Same(connection, ServiceManager.Connections.CurrentConnection);
					return connection.ConnectionSupport;
				});

				// each command runs as from the menu: after the program was idle, which enables it
				Invoke(ConfigRes.CmdBeginTrans);
				Assert.True(program.Run(() => support.InTransaction));
				program.Run(() => support.ExecuteNonQuery("INSERT INTO " + Database + ".parent (name) VALUES ('rolled back')"));
				Invoke(ConfigRes.CmdRollbackTrans);
				Assert.False(program.Run(() => support.InTransaction));
				// Counted through ProgramFixture's own session: the rolled-back row never arrives.
				Assert.Equal(0L, Count("SELECT COUNT(*) FROM " + Database + ".parent"));

				Invoke(ConfigRes.CmdBeginTrans);
				program.Run(() => support.ExecuteNonQuery("INSERT INTO " + Database + ".parent (name) VALUES ('committed')"));
				// Still 0 before the commit, because under InnoDB's default isolation another
				// session does not see rows that are not committed.
				Assert.Equal(0L, Count("SELECT COUNT(*) FROM " + Database + ".parent"));
				Invoke(ConfigRes.CmdCommitTrans);
				Assert.False(program.Run(() => support.InTransaction));
				// Only the committed row is counted; the rolled-back one is not.
				Assert.Equal(1L, Count("SELECT COUNT(*) FROM " + Database + ".parent"));
			}
			finally
			{
				Disconnect(connection);
			}
		}

		[Fact]
		public void FindObjectFindsKeysAndLeavesOutJustTheUntickedTypes()
		{
			WithFindObject(find =>
			{
				Func<string, List<string>> search = text =>
				{
					List<string> found = new List<string>();
					foreach (ListViewItem item in FindObjects(find, text))
						found.Add(item.Text + " " + item.SubItems[1].Text);
					return found;
				};

				// every type is ticked: primary and foreign keys are found
				CheckedListBox types = ControlField<CheckedListBox>(find, "lbObjectTypes");
				// All object types must be ticked when the window opens.
				Assert.Equal(types.Items.Count, types.CheckedItems.Count);
				Assert.Contains(search("PRIMARY"), r => r.EndsWith(" Primary"));
				Assert.Contains(search("ibfk"), r => r.EndsWith(" ForeignKey"));

				// View unticked: the table is found, the view is not
				types.SetItemChecked(types.Items.IndexOf(FindObjectType.View), false);
				List<string> parents = search("parent");
				Assert.Contains(parents, r => r.EndsWith(" Table"));
				Assert.DoesNotContain(parents, r => r.EndsWith(" View"));
			});
		}

		[Fact]
		public void FindObjectOpensAndFindsKeysIndexesAndColumnsOfFoldersNotOpenedYet()
		{
			WithFindObject(find =>
			{
				// right after connecting: a foreign key, a table's column and index, a view's column, a unique key
				List<string> errors = new List<string>();
				int tried = 0;
				// Each search term may give several results, and each result is tried in turn.
				foreach (string text in new[] { "ibfk", "parent_id", "name" })
					foreach (ListViewItem item in FindObjects(find, text))
						AnswerDialogs(form =>
						{
							errors.Add(item.Text + ": " + MessageText(form));
							Close(form, DialogResult.OK);
						}, () =>
						{
							Result("OpenResult", item);
							Assert.Empty(errors);
							// The active document must show the opened object, and its FullName
							// must equal the result's text.
							IDbObject opened = ((IDbObjectDocument)ServiceManager.Documents.ActiveDocument).DbObject;
							Assert.Equal(item.Text, opened.FullName);
							Result("FindInExplorer", item);
							Assert.Empty(errors);
							Assert.Same(opened, ((HierarchyControl)ServiceManager.Explorer.HierarchyWindow).GetSelectedNode().NodeObject);
							tried++;
						});
				// tried counts results across all three searches, so 6 fixes the total number of
				// results, not only that each of them opened.
				Assert.Equal(6, tried);
			});
		}

		/// <summary>
		/// Connects to the sample database, opens Find Object from the connection's menu and runs the
		/// test on it on the UI thread; then disconnects.
		/// </summary>
		private void WithFindObject(Action<Control> test)
		{
			CreateSampleDatabase();
			IDataConnection connection = null;
			try
			{
				// The whole test runs inside one program.Run call, so it runs on the UI thread.
				program.Run(() =>
				{
					connection = ProgramFixture.Connect(Database);
					test(ShowFindObject(connection));
				});
			}
			finally
			{
				Disconnect(connection);
			}
		}

		/// <summary>Opens Find Object from the connection's menu.</summary>
		private static Control ShowFindObject(IDataConnection connection)
		{
			ArrayList items = new ArrayList();
			connection.GetContextMenuItems(items);
			// Clicks every menu item whose text equals SR.FindObject.
			foreach (MenuItem item in items)
				if (item.Text == SR.FindObject)
					item.PerformClick();
			return (Control)ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId).HostedControl;
		}

		/// <summary>Searches for the text and waits for the results.</summary>
		private static List<ListViewItem> FindObjects(Control find, string text)
		{
			ControlField<TextBox>(find, "edSearchText").Text = text;
			ControlField<Button>(find, "btFind").PerformClick();
			DateTime end = DateTime.Now.AddSeconds(30);
			// Pumps messages while the private search provider reports IsRunning, for up to 30 s.
			// A null provider means no search is running.
			while (ControlField<object>(find, "provider") != null && ((DbObjectFindProvider)ControlField<object>(find, "provider")).IsRunning && DateTime.Now < end)
				Application.DoEvents();
			// Twenty more rounds, 10 ms apart (about 200 ms), give results posted after the
			// provider stops time to reach the list.
			for (int i = 0; i < 20; i++, Thread.Sleep(10))
				Application.DoEvents();
			// Copies the items out of the results control's private list view, so a later search
			// does not change the returned list.
			return new List<ListViewItem>(ControlField<ListView>(FindObjectResultsControl.Instance, "lvResults").Items.Cast<ListViewItem>());
		}

		/// <summary>Runs an item of the results' menu (Open, Find in Database Explorer) on the result.</summary>
		private static void Result(string action, ListViewItem item)
		{
			// Calls the private menu handler by name with the result's Tag, as the results' menu
			// does.
			typeof(FindObjectResultsControl).GetMethod(action, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FindObjectResultsControl.Instance, new object[] { item.Tag });
		}

		/// <summary>Closes and removes the connection (if one was made) and drops the test database.</summary>
		private void Disconnect(IDataConnection connection)
		{
			// The connection is null when connecting failed; the database is dropped either way.
			if (connection != null)
				program.Run(() =>
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				});
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
		}

		private static T ControlField<T>(Control control, string name)
		{
			// Like FormField but for any control; a field that is not found likewise ends in a
			// NullReferenceException.
			return (T)control.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
		}

		private void Invoke(string command)
		{
			// Sleeps on the test thread, outside program.Run, so the UI thread can go idle and
			// enable the command.
			Thread.Sleep(500);
			// The command must report Handled, not just return.
			Assert.Equal(CommandStatus.Handled, program.Run(() => ServiceManager.Commands.InvokeCommand(command, ConfigRes.GroupStandard)));
		}
	}
}
