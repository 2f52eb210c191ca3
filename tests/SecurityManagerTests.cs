using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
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
		private const string Database = "secmgr_test";
		private readonly ProgramFixture program;

		public SecurityManagerTests(ProgramFixture program)
		{
			this.program = program;
		}

		private static string Grants(string user)
		{
			List<string> grants = new List<string>();
			using (JallaRel.MySql.MySqlConnection connection = new JallaRel.MySql.MySqlConnection())
			{
				connection.ConnectionString = ProgramFixture.ConnectionString(null);
				connection.Open();
				JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
				command.CommandText = "SELECT COUNT(*) FROM mysql.user WHERE user = '" + user + "'";
				if (Convert.ToInt64(command.ExecuteScalar()) == 0)
					return null;
				command.CommandText = "SHOW GRANTS FOR '" + user + "'@'localhost'";
				using (System.Data.IDataReader reader = command.ExecuteReader())
					while (reader.Read())
						grants.Add(reader.GetString(0));
			}
			return string.Join("\n", grants);
		}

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
			List<string> messages = new List<string>();
			System.Windows.Forms.Timer timer = null;
			program.Run(() =>
			{
				timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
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
				timer.Stop();
			});
			return messages;
		}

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
				IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
				support.ConnectionString = ProgramFixture.ConnectionString(Database);
				added = ServiceManager.Connections.AddConnection(support);
				added.SavePassword = true;
				added.Open();
				ServiceManager.Connections.CurrentConnection = added;
				IHierarchy hierarchy = added.GetNestedHierarchy();
				IDbObject table = support.DescribeDatabaseObject(Database + ".orders", true, "Table");
				INode node = ((HierarchyBase)hierarchy).ExpandPath(((DbObject)table).GetPath(), false, true);
				ServiceManager.Explorer.HierarchyWindow.SelectNode(node, false);
				DbSecurityNode.GrantManagerClick(null, EventArgs.Empty);
				return (DbSecurityManager)ServiceManager.Windows.FindToolWindow(DbSecurityNode.SecurityManagerId).HostedControl;
			});
			connection = added;
			return manager;
		}

		private void Setup()
		{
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
				// New User in the manager's toolbar, on the table the manager was opened for
				program.Run(() => Click(manager, SR.NewObject));
				Edit(manager, "secuser", "pw1", new string[] { "SELECT", "INSERT" }, new string[0]);
				Assert.Empty(Save(manager));
				string grants = Grants("secuser");
				Assert.Contains("GRANT SELECT, INSERT ON `" + Database + "`.`orders` TO `secuser`@`localhost`", grants);

				// the new user logs in with its password
				using (JallaRel.MySql.MySqlConnection login = new JallaRel.MySql.MySqlConnection())
				{
					login.ConnectionString = ProgramFixture.ConnectionString(null).Replace("User Id=root", "User Id=secuser;Password=pw1");
					login.Open();
				}

				Edit(manager, null, null, new string[0], new string[] { "INSERT" });
				Assert.Empty(Save(manager));
				grants = Grants("secuser");
				Assert.Contains("GRANT SELECT ON `" + Database + "`.`orders` TO `secuser`@`localhost`", grants);
				Assert.DoesNotContain("INSERT", grants);
			}
			finally
			{
				TearDown(connection);
			}
		}
	}
}
