/*
 * Drives the program's security manager against the server and checks each result with SHOW
 * GRANTS, a login as the new user, or a count of mysql.user. OpenOnTable connects to the test
 * schema, selects its orders table in the explorer and opens the manager there. Edit fills the
 * manager's current user editor through its private fields, and Save clicks the toolbar's Save
 * while a timer records and closes every message box it raises. Setup drops the two test users and
 * recreates the schema, and TearDown removes the connection and drops them again, so each test
 * starts with no secuser and no secuser_copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Security Manager (Database > Security Manager, Privileges in the explorer) against the
	/// private MariaDB: users made, duplicated and changed in the user editor and saved from the
	/// manager's toolbar, checked on the server with mysql.user and SHOW GRANTS.
	/// </summary>
	[Collection("Program")]
	public class SecurityManagerTests
	{
		/// <summary>
		/// Schema holding the orders table the manager is opened on; Setup and TearDown drop it.
		/// </summary>
		private const string Database = "secmgr_test";
		private readonly ProgramFixture program;

		public SecurityManagerTests(ProgramFixture program)
		{
			this.program = program;
		}

		/// <summary>
		/// Single numeric query result as a long; used to compare user counts before and after a
		/// refused save.
		/// </summary>
		private static long Count(string sql)
		{
			return Convert.ToInt64(ProgramFixture.Scalar(sql));
		}

		/// <summary>
		/// Reads the grants of user at localhost over a new connection, one row per grant, joined
		/// by new lines so a test can search for one GRANT line; the name goes into the statement
		/// as given.
		/// </summary>
		private static string Grants(string user)
		{
			List<string> grants = new List<string>();
			using (JallaRel.MySql.MySqlConnection connection = new JallaRel.MySql.MySqlConnection())
			{
				connection.ConnectionString = ProgramFixture.ConnectionString(null);
				connection.Open();
				JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
				command.CommandText = "SHOW GRANTS FOR '" + user + "'@'localhost'";
				using (System.Data.IDataReader reader = command.ExecuteReader())
					while (reader.Read())
						grants.Add(reader.GetString(0));
			}
			return string.Join("\n", grants);
		}

		/// <summary>
		/// Reads a private instance field by name, climbing base types because GetField with these
		/// flags does not return private fields declared on a base class; a name found nowhere
		/// throws MissingFieldException.
		/// </summary>
		private static T Field<T>(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
				if (field != null)
					return (T)field.GetValue(owner);
			}
			throw new MissingFieldException(name);
		}

		/// <summary>Clicks the toolbar button of the manager with the caption.</summary>
		private static void Click(Control control, string caption)
		{
			// Searches child controls depth first for a ToolStrip item whose Text equals the
			// caption and clicks it.
			foreach (Control child in control.Controls)
			{
				ToolStrip strip = child as ToolStrip;
				if (strip != null)
					foreach (ToolStripItem item in strip.Items)
						if (item.Text == caption)
						{
							item.PerformClick();
							return;
						}
				Click(child, caption);
			}
		}

		/// <summary>
		/// Clicks Save while the message boxes it opens are read and closed; returns their texts.
		/// </summary>
		private List<string> Save(DbSecurityManager manager)
		{
			// Texts of the dialogs closed during the save, in order; an empty list means the save
			// raised no message.
			List<string> messages = new List<string>();
			System.Windows.Forms.Timer timer = null;
			program.Run(() =>
			{
				// A Windows Forms timer ticks on the thread that made it, even inside a modal
				// loop, so every 200 ms one visible modal form is read and closed; the text comes
				// from the form's private msgbox_text field when it has one, else from its
				// caption.
				timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					// Only one form is closed per tick, since closing changes
					// Application.OpenForms while it is being enumerated.
					foreach (Form form in Application.OpenForms)
						if (form.Modal && form.Visible)
						{
							FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
							messages.Add(text == null ? form.Text : (string)text.GetValue(form));
							form.Close();
							return;
						}
				};
				timer.Start();
				Click(manager, SR.SaveButton);
				// PerformClick returns only after the save and its messages are done, so the timer
				// is stopped once nothing more can open.
				timer.Stop();
			});
			return messages;
		}

		/// <summary>
		/// Works on the manager's current editor: name and password are typed only when not null,
		/// then each listed privilege is ticked or unticked by its text; a privilege missing from
		/// the list gives index -1, on which SetItemChecked throws.
		/// </summary>
		private void Edit(DbSecurityManager manager, string name, string password, string[] tick, string[] untick)
		{
			program.Run(() =>
			{
				Control editor = Field<Control>(manager, "currentEditor");
				if (name != null)
					Field<TextBox>(editor, "tbName").Text = name;
				if (password != null)
					Field<TextBox>(editor, "tbPassword").Text = password;
				CheckedListBox privileges = Field<CheckedListBox>(editor, "lbPrivileges");
				foreach (string privilege in tick)
					privileges.SetItemChecked(privileges.Items.IndexOf(privilege), true);
				foreach (string privilege in untick)
					privileges.SetItemChecked(privileges.Items.IndexOf(privilege), false);
			});
		}

		/// <summary>
		/// Opens the manager on the table through Privileges in the explorer, as a user does.
		/// </summary>
		private DbSecurityManager OpenOnTable(out IDataConnection connection)
		{
			IDataConnection added = null;
			DbSecurityManager manager = program.Run(() =>
			{
				added = ProgramFixture.Connect(Database);
				ServiceManager.Connections.CurrentConnection = added;
				IHierarchy hierarchy = added.GetNestedHierarchy();
				IDbObject table = added.ConnectionSupport.DescribeDatabaseObject(Database + ".orders", true, "Table");
				// The table is described through the connection support, its explorer path
				// expanded and selected, and the manager opened as the Privileges command would;
				// the manager is the control hosted by its tool window.
				INode node = ((HierarchyBase)hierarchy).ExpandPath(((DbObject)table).GetPath(), false, true);
				ServiceManager.Explorer.HierarchyWindow.SelectNode(node, false);
				DbSecurityNode.GrantManagerClick(null, EventArgs.Empty);
				return (DbSecurityManager)ServiceManager.Windows.FindToolWindow(DbSecurityNode.SecurityManagerId).HostedControl;
			});
			// The out parameter is assigned after Run, since a lambda cannot use an out parameter.
			connection = added;
			return manager;
		}

		/// <summary>The pixels on the screen of the box of the privilege in the user editor's list.</summary>
		private static string Box(CheckedListBox privileges, string privilege)
		{
			// Captures a square as tall as the item from the screen at the item's left edge and
			// returns its pixels joined by commas (a 16-pixel item gives 256 values), so two boxes
			// compare equal only when drawn alike; the list must be on screen and uncovered.
			Rectangle area = privileges.RectangleToScreen(privileges.GetItemRectangle(privileges.Items.IndexOf(privilege)));
			using (Bitmap shot = new Bitmap(area.Height, area.Height))
			{
				using (Graphics g = Graphics.FromImage(shot))
					g.CopyFromScreen(area.Location, Point.Empty, shot.Size);
				return string.Join(",", Enumerable.Range(0, shot.Width * shot.Height).Select(i => shot.GetPixel(i % shot.Width, i / shot.Width).ToArgb()));
			}
		}

		private void Setup()
		{
			// Both users are dropped first, so that leftovers of an earlier run cannot make CREATE
			// USER fail.
			ProgramFixture.Execute("DROP USER IF EXISTS 'secuser'@'localhost', 'secuser_copy'@'localhost'");
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".orders (id INT PRIMARY KEY, qty INT)");
		}

		private void TearDown(IDataConnection connection)
		{
			program.Run(() =>
			{
				connection.Close();
				ServiceManager.Connections.RemoveConnection(connection);
			});
			ProgramFixture.Execute("DROP USER IF EXISTS 'secuser'@'localhost', 'secuser_copy'@'localhost'");
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
		}

		[Fact]
		public void NewUserIsCreatedWithTheTickedGrantsAndUntickingRevokes()
		{
			Setup();
			IDataConnection connection;
			DbSecurityManager manager = OpenOnTable(out connection);
			try
			{
				// the login's user is selected, at its host 'localhost' rather than any other
				Assert.Equal("root@localhost", program.Run(() => Field<HierarchyControl>(manager, "hierarchyControl").GetSelectedNode().Text));
				// New Object in the manager's toolbar; the privileges shown are those on the table
				program.Run(() => Click(manager, SR.NewObject));
				// Name, password, and SELECT and INSERT on the orders table are entered, and the
				// save must raise no message.
				Edit(manager, "secuser", "pw1", new string[] { "SELECT", "INSERT" }, new string[0]);
				Assert.Empty(Save(manager));
				Assert.Contains("GRANT SELECT, INSERT ON `" + Database + "`.`orders` TO `secuser`@`localhost`", Grants("secuser"));
				using (JallaRel.MySql.MySqlConnection login = new JallaRel.MySql.MySqlConnection())
				{
					// The fixture's connection string must contain User Id=root, which is swapped
					// for the new login; opening it shows that pw1 was set.
					login.ConnectionString = ProgramFixture.ConnectionString(null).Replace("User Id=root", "User Id=secuser;Password=pw1");
					login.Open();
				}

				// Unticking INSERT and saving again must revoke it, leaving only SELECT.
				Edit(manager, null, null, new string[0], new string[] { "INSERT" });
				Assert.Empty(Save(manager));
				string grants = Grants("secuser");
				Assert.Contains("GRANT SELECT ON `" + Database + "`.`orders` TO `secuser`@`localhost`", grants);
				Assert.DoesNotContain("INSERT", grants);
			}
			finally
			{
				TearDown(connection);
			}
		}

		[Fact]
		public void DuplicateQuicklyCopiesTheGrantsAndANewPasswordIsSet()
		{
			Setup();
			ProgramFixture.Execute("CREATE USER 'secuser'@'localhost'");
			ProgramFixture.Execute("GRANT SELECT ON " + Database + ".orders TO 'secuser'@'localhost'");
			ProgramFixture.Execute("GRANT PROCESS ON *.* TO 'secuser'@'localhost'");
			IDataConnection connection;
			DbSecurityManager manager = OpenOnTable(out connection);
			try
			{
				// Duplicate Quickly in the user's context menu, then Save: secuser_copy
				program.Run(() =>
				{
					// Duplicate Quickly in secuser's context menu makes the copy, which the next
					// Save creates on the server.
					INode node = manager.SelectNodeByPath("Users" + DbObject.PathSeparator + "secuser@localhost");
					System.Collections.ArrayList items = new System.Collections.ArrayList();
					node.GetContextMenuItems(items);
					foreach (MenuItem item in items)
						if (item.Text == SR.DuplicateQuickly)
							item.PerformClick();
				});
				Assert.Empty(Save(manager));
				string grants = Grants("secuser_copy");
				// The copy gets both the global PROCESS grant and the table SELECT grant of
				// secuser.
				Assert.Contains("GRANT PROCESS ON *.* TO `secuser_copy`@`localhost`", grants);
				Assert.Contains("GRANT SELECT ON `" + Database + "`.`orders` TO `secuser_copy`@`localhost`", grants);

				// Only the password changes in this edit; logging in with pw2 then shows it was
				// saved.
				Edit(manager, null, "pw2", new string[0], new string[0]);
				Assert.Empty(Save(manager));
				using (JallaRel.MySql.MySqlConnection login = new JallaRel.MySql.MySqlConnection())
				{
					login.ConnectionString = ProgramFixture.ConnectionString(null).Replace("User Id=root", "User Id=secuser_copy;Password=pw2");
					login.Open();
				}
			}
			finally
			{
				TearDown(connection);
			}
		}

		[Fact]
		public void GlobalAndDatabasePrivilegesAreGrantedWithTheGrantOption()
		{
			Setup();
			ProgramFixture.Execute("CREATE USER 'secuser'@'localhost'");
			IDataConnection connection;
			DbSecurityManager manager = OpenOnTable(out connection);
			try
			{
				program.Run(() => manager.SelectNodeByPath("Users" + DbObject.PathSeparator + "secuser@localhost"));
				// btServer switches the editor to server-wide privileges, where PROCESS and GRANT
				// OPTION are then ticked.
				program.Run(() => Field<Button>(Field<Control>(manager, "currentEditor"), "btServer").PerformClick());
				Edit(manager, null, null, new string[] { "PROCESS", "GRANT OPTION" }, new string[0]);
				Assert.Empty(Save(manager));
				Assert.Contains("GRANT PROCESS ON *.* TO `secuser`@`localhost` WITH GRANT OPTION", Grants("secuser"));

				// the database, as the privileges tree shows it on a connection to the server
				program.Run(() =>
				{
					Control editor = Field<Control>(manager, "currentEditor");
					// The editor's object tree is expanded to the test schema and that node
					// selected, so the next ticks apply to the database.
					IHierarchy objects = Field<IHierarchy>(editor, "objectsHierarchy");
					((JallaRel.DbTools.Controls.HierarchyControl)Field<Control>(editor, "hcObjects")).SelectNode(
						((HierarchyBase)objects).ExpandPath(Database, false, true), false);
				});
				// GRANT OPTION alone on the database appears as GRANT USAGE ... WITH GRANT OPTION;
				// unticking it again leaves no grant naming the schema.
				Edit(manager, null, null, new string[] { "GRANT OPTION" }, new string[0]);
				Assert.Empty(Save(manager));
				Assert.Contains("GRANT USAGE ON `" + Database + "`.* TO `secuser`@`localhost` WITH GRANT OPTION", Grants("secuser"));
				Edit(manager, null, null, new string[0], new string[] { "GRANT OPTION" });
				Assert.Empty(Save(manager));
				Assert.DoesNotContain(Database, Grants("secuser"));
			}
			finally
			{
				TearDown(connection);
			}
		}

		/// <summary>
		/// The last privilege of the table's list, held, is drawn ticked as SELECT is, also after the
		/// database was shown; a click on its box revokes it, one on an empty box grants.
		/// </summary>
		[Fact]
		public void TheLastHeldPrivilegeIsDrawnTickedAndClicksOnTheBoxesRevokeAndGrant()
		{
			Setup();
			ProgramFixture.Execute("CREATE USER 'secuser'@'localhost'");
			ProgramFixture.Execute("GRANT SELECT, UPDATE ON " + Database + ".orders TO 'secuser'@'localhost'");
			IDataConnection connection;
			DbSecurityManager manager = OpenOnTable(out connection);
			try
			{
				// the manager's zone dragged wide, so that the list is on the screen
				Control zone = manager;
				int width = program.Run(() =>
				{
					// Climbs from the manager to the parent docked at the right, the zone whose
					// width is changed; the old width is returned and restored at the end.
					while (zone.Dock != DockStyle.Right)
						zone = zone.Parent;
					int old = zone.Width;
					zone.Width = 800;
					manager.SelectNodeByPath("Users" + DbObject.PathSeparator + "secuser@localhost");
					return old;
				});
				// Half a second lets the program repaint before pixels are read from the screen.
				Thread.Sleep(500);
				program.Run(() =>
				{
					Control editor = Field<Control>(manager, "currentEditor");
					CheckedListBox privileges = Field<CheckedListBox>(editor, "lbPrivileges");
					Func<string, Rectangle> item = privilege => privileges.GetItemRectangle(privileges.Items.IndexOf(privilege));
					Func<string, string> box = privilege => Box(privileges, privilege);
					// UPDATE is the last item of the table's list; ALTER, not held, must look
					// different from SELECT, and held UPDATE must look the same.
					Assert.Equal("UPDATE", privileges.Items[privileges.Items.Count - 1]);
					Assert.NotEqual(box("SELECT"), box("ALTER"));
					Assert.Equal(box("SELECT"), box("UPDATE"));
					JallaRel.DbTools.Controls.HierarchyControl objects = (JallaRel.DbTools.Controls.HierarchyControl)Field<Control>(editor, "hcObjects");
					INode table = objects.FocusedNode;
					// Selecting the database and then the table again checks that the drawing is
					// still right after a change of object.
					objects.SelectNode(((HierarchyBase)Field<IHierarchy>(editor, "objectsHierarchy")).ExpandPath(Database, false, true), false);
					objects.SelectNode(table, false);
					Assert.Equal(box("SELECT"), box("UPDATE"));
					// Each click lands half the item height from the item's left and top, on its
					// box; clicking held UPDATE revokes it and empty INSERT grants it, so the save
					// leaves SELECT and INSERT.
					foreach (string privilege in new[] { "UPDATE", "INSERT" })
					{
						Rectangle at = item(privilege);
						MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, at.X + at.Height / 2, at.Y + at.Height / 2, 0);
						foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
							typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(privileges, new object[] { click });
					}
					zone.Width = width;
				});
				Assert.Empty(Save(manager));
				Assert.Contains("GRANT SELECT, INSERT ON `" + Database + "`.`orders` TO `secuser`@`localhost`", Grants("secuser"));
			}
			finally
			{
				TearDown(connection);
			}
		}

		/// <summary>
		/// Opened from the explorer beside the Data View, in its narrow zone, the manager shows the
		/// user's editor, not an empty property grid over it, once the zone is dragged wide; and so
		/// for the next user chosen.
		/// </summary>
		[Fact]
		public void OpenedBesideTheDataViewTheManagerShowsTheUsersEditorAtOnce()
		{
			Setup();
			ProgramFixture.Execute("CREATE USER 'secuser'@'localhost'");
			ProgramFixture.Execute("GRANT SELECT ON " + Database + ".orders TO 'secuser'@'localhost'");
			Control zone = null;
			int width = program.Run(() =>
			{
				// The Data View's window is activated and its zone made 200 pixels wide before the
				// manager opens.
				IToolWindow data = ((IDataViewService)ServiceManager.GetService(typeof(IDataViewService))).Window;
				data.Activate();
				// its zone as narrow as it first comes, and the user editor made anew as on the manager's first use
				zone = data.HostedControl;
				while (zone.Dock != DockStyle.Right)
					zone = zone.Parent;
				int old = zone.Width;
				zone.Width = 200;
				// Clearing the manager's private editors table makes it build the user editor
				// anew.
				Field<System.Collections.Hashtable>(ServiceManager.Windows.FindToolWindow(DbSecurityNode.SecurityManagerId).HostedControl, "editors").Clear();
				return old;
			});
			IDataConnection connection;
			DbSecurityManager manager = OpenOnTable(out connection);
			// The zone is widened only after the manager has opened in the narrow zone.
			program.Run(() => zone.Width = 800);
			Func<string, string> box = privilege => program.Run(() => Box(Field<CheckedListBox>(Field<Control>(manager, "currentEditor"), "lbPrivileges"), privilege));
			try
			{
				// the login's user, then secuser with SELECT: their lists on the screen (the grid is blank)
				Thread.Sleep(500);
				// More than one distinct colour in the ALTER box shows the list is drawn there,
				// not covered by a blank grid.
				Assert.True(box("ALTER").Split(',').Distinct().Count() > 1);
				program.Run(() => manager.SelectNodeByPath("Users" + DbObject.PathSeparator + "secuser@localhost"));
				Thread.Sleep(500);
				Assert.NotEqual(box("ALTER"), box("SELECT"));
			}
			finally
			{
				program.Run(() => zone.Width = width);
				TearDown(connection);
			}
		}

		[Fact]
		public void RefusedSavesShowTheErrorAndChangeNothing()
		{
			Setup();
			ProgramFixture.Execute("CREATE USER 'secuser'@'localhost'");
			IDataConnection connection;
			DbSecurityManager manager = OpenOnTable(out connection);
			try
			{
				program.Run(() => Click(manager, SR.NewObject));
				// secuser already exists, so creating it again must fail with exactly one message
				// and grant nothing.
				Edit(manager, "secuser", null, new string[] { "SELECT" }, new string[0]);
				List<string> messages = Save(manager);
				Assert.Single(messages);
				Assert.Contains("CREATE USER failed", messages[0]);
				Assert.DoesNotContain("SELECT", Grants("secuser"));

				long users = Count("SELECT COUNT(*) FROM mysql.user");
				// An empty name must be refused with the not-specified message alone, and
				// mysql.user keeps its count.
				Edit(manager, "", null, new string[0], new string[0]);
				Assert.Equal(new string[] { SR.ObjectNameIsNotSpecified }, Save(manager).ToArray());
				Assert.Equal(users, Count("SELECT COUNT(*) FROM mysql.user"));
			}
			finally
			{
				TearDown(connection);
			}
		}
	}
}
