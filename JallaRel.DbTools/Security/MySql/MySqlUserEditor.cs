using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// The security manager's editor of a MySQL user: its name, host and password, and the
	/// privileges it holds on the server and on the objects of the privileges tree, ticked in the
	/// list beside the tree. ApplyChanges puts the account and the changed privileges on the
	/// server.
	/// </summary>
	internal class MySqlUserEditor : DbObjectEditor
	{
		#region Fields

		private const string GlobalTarget = "*.*";

		private static readonly string[] tablePrivileges = new string[] {
			"ALTER", "CREATE", "CREATE VIEW", "DELETE", "DROP", "GRANT OPTION", "INDEX", "INSERT",
			"REFERENCES", "SELECT", "SHOW VIEW", "TRIGGER", "UPDATE" };

		private static readonly string[] routinePrivileges = new string[] { "ALTER ROUTINE", "EXECUTE", "GRANT OPTION" };

		private DbSecurityManager manager;
		private TextBox tbName;
		private TextBox tbHost;
		private TextBox tbPassword;
		private Button btServer;
		private Label lbTarget;
		private HierarchyControl hcObjects;
		private CheckedListBox lbPrivileges;
		private IDataConnectionSupport objectsConnection;
		private DbObjectPrivilegesHierarchy objectsHierarchy;

		/// <summary>
		/// The privileges on the server and the ticked ones, by target ("*.*", "db.*", "db.t",
		/// "PROCEDURE db.p"), each an ArrayList of privilege names.
		/// </summary>
		private Hashtable granted = new Hashtable();
		private Hashtable ticked = new Hashtable();
		private string target;
		private object targetObject;
		private bool showing;

		#endregion

		public MySqlUserEditor(DbSecurityManager manager)
		{
			this.manager = manager;
			Controls.Clear();

			TableLayoutPanel fields = new TableLayoutPanel();
			fields.Dock = DockStyle.Top;
			fields.AutoSize = true;
			fields.ColumnCount = 2;
			tbName = AddField(fields, "User name:", false);
			tbHost = AddField(fields, "Host:", false);
			tbPassword = AddField(fields, "Password:", true);

			hcObjects = new HierarchyControl();
			hcObjects.Dock = DockStyle.Fill;
			hcObjects.AllowDefaultAction = false;
			hcObjects.AllowPopupMenu = false;
			hcObjects.ReadOnly = true;
			hcObjects.SelectionChanged += new EventHandler(hcObjects_SelectionChanged);
			btServer = new Button();
			btServer.Text = "Server (global privileges)";
			btServer.Dock = DockStyle.Top;
			btServer.Click += new EventHandler(btServer_Click);
			Panel pnObjects = new Panel();
			pnObjects.Dock = DockStyle.Left;
			pnObjects.Width = 240;
			pnObjects.Controls.Add(hcObjects);
			pnObjects.Controls.Add(btServer);

			lbTarget = new Label();
			lbTarget.Dock = DockStyle.Top;
			lbTarget.AutoEllipsis = true;
			lbPrivileges = new CheckedListBox();
			lbPrivileges.Dock = DockStyle.Fill;
			lbPrivileges.CheckOnClick = true;
			lbPrivileges.ItemCheck += new ItemCheckEventHandler(lbPrivileges_ItemCheck);
			Splitter splitter = new Splitter();
			splitter.Dock = DockStyle.Left;

			Controls.Add(lbPrivileges);
			Controls.Add(lbTarget);
			Controls.Add(splitter);
			Controls.Add(pnObjects);
			Controls.Add(fields);
		}

		private TextBox AddField(TableLayoutPanel fields, string caption, bool password)
		{
			Label label = new Label();
			label.Text = caption;
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			TextBox box = new TextBox();
			box.Width = 220;
			if (password)
				box.UseSystemPasswordChar = true;
			box.TextChanged += new EventHandler(Field_TextChanged);
			fields.Controls.Add(label);
			fields.Controls.Add(box);
			return box;
		}

		#region Properties

		private MySqlUser User
		{
			get { return (MySqlUser)LocalObject; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows the user; the privileges shown are those on the object the manager was asked
		/// for, or else the global ones; the same user shown again keeps the object shown.
		/// </summary>
		public override void Reload(IDbObject dbObject)
		{
			bool same = dbObject != null && dbObject == OriginalObject;
			base.Reload(dbObject);
			granted.Clear();
			ticked.Clear();
			bool wasLoading = Loading;
			Loading = true;
			try
			{
				tbName.Text = User == null ? string.Empty : User.UserName;
				tbHost.Text = User == null ? string.Empty : User.Host;
				tbPassword.Text = string.Empty;
				if (User == null)
					return;
				if (objectsConnection != User.ConnectionSupport)
				{
					if (objectsHierarchy != null)
						hcObjects.RemoveHierarchy(objectsHierarchy);
					objectsConnection = User.ConnectionSupport;
					objectsHierarchy = (DbObjectPrivilegesHierarchy)((DataConnectionSupport)objectsConnection).SecurityHierarchy.GetProperty("DbObjectPrivilegesHierarchy");
					// Every database is shown, whatever database the connection is bound to.
					objectsHierarchy.SchemaType = SchemaType.Subset;
					hcObjects.AddHierarchy(objectsHierarchy);
				}
				if (same)
				{
					ShowPrivileges(targetObject);
					return;
				}
				INode node = null;
				DbObject privilegeObject = manager == null ? null : manager.PrivilegeObject;
				if (privilegeObject != null && privilegeObject.ConnectionSupport == objectsConnection)
					node = objectsHierarchy.ExpandPath(privilegeObject.GetPath(), false, false);
				if (node != null)
					hcObjects.SelectNode(node, false);
				ShowPrivileges(node == null ? null : node.NodeObject);
			}
			finally
			{
				Loading = wasLoading;
			}
		}

		public override bool ConfirmApplyChanges()
		{
			return User != null;
		}

		/// <summary>
		/// Creates, renames and sets the password of the user, copies the grants of the user it
		/// was duplicated from, then grants and revokes the privileges ticked and unticked.
		/// A new user is dropped again when a later step fails.
		/// </summary>
		public override bool ApplyChanges()
		{
			if (User == null)
				return false;
			MySqlUser user = User;
			user.Name = tbName.Text.Trim() + "@" + tbHost.Text.Trim();
			if (user.UserName.Length == 0)
				throw new DbToolsException(SR.ObjectNameIsNotSpecified);
			IDataConnectionSupport support = user.ConnectionSupport;
			MySqlUser original = (MySqlUser)OriginalObject;
			bool created = user.IsNotCreated;
			bool renamed = !created && original.FullName != user.FullName;
			if (created)
				Execute(support, "CREATE USER " + user.FullName);
			else if (renamed)
				Execute(support, "RENAME USER " + original.FullName + " TO " + user.FullName);
			try
			{
				if (created && user.DuplicateSource != null)
					CopyGrants(support, user.DuplicateSource, user);
				if (tbPassword.Text.Length > 0)
					Execute(support, "SET PASSWORD FOR " + user.FullName + " = PASSWORD(@p0)", tbPassword.Text);
				foreach (DictionaryEntry entry in ticked)
					ApplyPrivileges(support, user, (string)entry.Key, (ArrayList)granted[entry.Key], (ArrayList)entry.Value);
			}
			catch (Exception)
			{
				if (created)
					Execute(support, "DROP USER " + user.FullName);
				throw;
			}
			foreach (DictionaryEntry entry in ticked)
				granted[entry.Key] = entry.Value;
			ticked.Clear();
			user.IsNotCreated = false;
			user.DuplicateSource = null;
			user.CopyTo(original);
			return created || renamed;
		}

		private static void Execute(IDataConnectionSupport support, string sql, params object[] values)
		{
			MySqlObjectQuery.Select(support, sql, values);
		}

		/// <summary>
		/// Runs the grants of the source user again for the new one, without the password.
		/// </summary>
		private static void CopyGrants(IDataConnectionSupport support, MySqlUser source, MySqlUser user)
		{
			foreach (DataRow row in MySqlObjectQuery.Select(support, "SHOW GRANTS FOR " + source.FullName).Rows)
			{
				string grant = MySqlObjectQuery.Text(row, 0);
				int to = grant.LastIndexOf(" TO ");
				if (!grant.StartsWith("GRANT ") || to < 0)
					continue;
				bool grantOption = grant.IndexOf(" WITH GRANT OPTION", to) >= 0;
				Execute(support, grant.Substring(0, to) + " TO " + user.FullName + (grantOption ? " WITH GRANT OPTION" : string.Empty));
			}
		}

		private static void ApplyPrivileges(IDataConnectionSupport support, MySqlUser user, string target, ArrayList had, ArrayList wanted)
		{
			ArrayList grant = new ArrayList();
			ArrayList revoke = new ArrayList();
			foreach (string privilege in wanted)
				if (!had.Contains(privilege))
					grant.Add(privilege);
			foreach (string privilege in had)
				if (!wanted.Contains(privilege))
					revoke.Add(privilege);
			if (revoke.Count > 0)
				Execute(support, "REVOKE " + string.Join(", ", (string[])revoke.ToArray(typeof(string))) + " ON " + target + " FROM " + user.FullName);
			bool grantOption = grant.Contains("GRANT OPTION");
			grant.Remove("GRANT OPTION");
			if (grant.Count == 0 && grantOption)
				grant.Add("USAGE");
			if (grant.Count > 0)
				Execute(support, "GRANT " + string.Join(", ", (string[])grant.ToArray(typeof(string))) + " ON " + target + " TO " + user.FullName +
					(grantOption ? " WITH GRANT OPTION" : string.Empty));
		}

		/// <summary>
		/// The GRANT target of the object of the privileges tree (null: the server) and the
		/// privileges that can be granted on it; null for other objects.
		/// </summary>
		private string GetTarget(object nodeObject, out string[] privileges)
		{
			MySqlSecurity security = (MySqlSecurity)((DataConnectionSupport)objectsConnection).SecurityHierarchy.SecurityObject;
			privileges = null;
			if (nodeObject == null)
				privileges = security.SystemPrivileges;
			else if (nodeObject is MySqlDatabase)
				privileges = security.DatabasePrivileges;
			else if (nodeObject is DbTable || nodeObject is DbView)
				privileges = tablePrivileges;
			else if (nodeObject is MySqlProcedure)
				privileges = routinePrivileges;
			if (nodeObject == null)
				return GlobalTarget;
			if (nodeObject is MySqlDatabase)
				return ((MySqlDatabase)nodeObject).FullName + ".*";
			if (nodeObject is MySqlProcedure)
				return (((MySqlProcedure)nodeObject).IsFunction ? "FUNCTION " : "PROCEDURE ") + ((DbObject)nodeObject).FullName;
			return privileges == null ? null : ((DbObject)nodeObject).FullName;
		}

		/// <summary>
		/// The privileges the user holds on the object, read from the server; a user not yet
		/// created holds those of the user it was duplicated from.
		/// </summary>
		private ArrayList LoadPrivileges(object nodeObject)
		{
			ArrayList list = new ArrayList();
			MySqlUser user = User.IsNotCreated ? User.DuplicateSource : User;
			if (user == null)
				return list;
			string grantee = "'" + user.UserName + "'@'" + user.Host + "'";
			DataTable rows;
			if (nodeObject is MySqlProcedure)
			{
				DbObject routine = (DbObject)nodeObject;
				rows = MySqlObjectQuery.Select(objectsConnection, "SELECT Proc_priv FROM mysql.procs_priv WHERE User = @p0 AND Host = @p1 AND Db = @p2 AND Routine_name = @p3 AND Routine_type = @p4",
					user.UserName, user.Host, routine.Owner, routine.Name, ((MySqlProcedure)nodeObject).IsFunction ? "FUNCTION" : "PROCEDURE");
				foreach (DataRow row in rows.Rows)
					foreach (string privilege in MySqlObjectQuery.Text(row, 0).Split(','))
						if (privilege.Length > 0)
							list.Add(privilege == "Grant" ? "GRANT OPTION" : privilege.ToUpper());
				return list;
			}
			if (nodeObject == null)
				rows = MySqlObjectQuery.Select(objectsConnection, "SELECT PRIVILEGE_TYPE, IS_GRANTABLE FROM information_schema.USER_PRIVILEGES WHERE GRANTEE = @p0", grantee);
			else if (nodeObject is MySqlDatabase)
				rows = MySqlObjectQuery.Select(objectsConnection, "SELECT PRIVILEGE_TYPE, IS_GRANTABLE FROM information_schema.SCHEMA_PRIVILEGES WHERE GRANTEE = @p0 AND TABLE_SCHEMA = @p1",
					grantee, ((DbObject)nodeObject).Name);
			else
				rows = MySqlObjectQuery.Select(objectsConnection, "SELECT PRIVILEGE_TYPE, IS_GRANTABLE FROM information_schema.TABLE_PRIVILEGES WHERE GRANTEE = @p0 AND TABLE_SCHEMA = @p1 AND TABLE_NAME = @p2",
					grantee, ((DbObject)nodeObject).Owner, ((DbObject)nodeObject).Name);
			foreach (DataRow row in rows.Rows)
			{
				list.Add(MySqlObjectQuery.Text(row, 0).ToUpper());
				if (MySqlObjectQuery.Text(row, 1) == "YES" && !list.Contains("GRANT OPTION"))
					list.Add("GRANT OPTION");
			}
			return list;
		}

		/// <summary>
		/// Lists the privileges of the object, ticked as they are held or were ticked before.
		/// </summary>
		private void ShowPrivileges(object nodeObject)
		{
			string[] privileges = null;
			target = User == null ? null : GetTarget(nodeObject, out privileges);
			targetObject = nodeObject;
			showing = true;
			// Mono paints the list as each item is added, before its tick is set: painted once when filled
			lbPrivileges.BeginUpdate();
			try
			{
				lbPrivileges.Items.Clear();
				lbTarget.Text = target == null ? string.Empty : SR.Privileges + ": " + target;
				if (target == null)
					return;
				if (!granted.Contains(target))
					granted[target] = LoadPrivileges(nodeObject);
				ArrayList held = (ArrayList)(ticked.Contains(target) ? ticked[target] : granted[target]);
				foreach (string privilege in privileges)
					lbPrivileges.Items.Add(privilege, held.Contains(privilege));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
			finally
			{
				lbPrivileges.EndUpdate();
				showing = false;
			}
		}

		#endregion

		#region Event handlers

		private void hcObjects_SelectionChanged(object sender, EventArgs e)
		{
			INode node = hcObjects.FocusedNode;
			if (node != null)
				ShowPrivileges(node.NodeObject);
		}

		private void btServer_Click(object sender, EventArgs e)
		{
			ShowPrivileges(null);
		}

		private void lbPrivileges_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (showing || target == null)
				return;
			ArrayList list = ticked[target] as ArrayList;
			if (list == null)
				ticked[target] = list = new ArrayList((ArrayList)granted[target]);
			string privilege = (string)lbPrivileges.Items[e.Index];
			list.Remove(privilege);
			if (e.NewValue == CheckState.Checked)
				list.Add(privilege);
			OnDbObjectChanged();
		}

		private void Field_TextChanged(object sender, EventArgs e)
		{
			OnDbObjectChanged();
		}

		#endregion
	}
}
