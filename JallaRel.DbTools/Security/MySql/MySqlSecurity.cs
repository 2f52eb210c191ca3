/*
 * Lists the accounts in mysql.user and exposes fixed lists of the privilege names that can be
 * granted server-wide or per database. The users collection calls LoadUsers to fill its children.
 * LoadUsers makes one MySqlUser for each user and host pair.
 */
using System;
using System.Collections;
using System.Data;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// The accounts of a MySQL server (mysql.user) and the privilege names it knows.
	/// </summary>
	public class MySqlSecurity : DbSecurity
	{
		/// <summary>
		/// Fixed lists; they are never read from the server.
		/// </summary>
		private static readonly string[] systemPrivileges = new string[] {
			"ALTER", "ALTER ROUTINE", "CREATE", "CREATE ROUTINE", "CREATE TEMPORARY TABLES", "CREATE USER",
			"CREATE VIEW", "DELETE", "DROP", "EVENT", "EXECUTE", "FILE", "GRANT OPTION", "INDEX", "INSERT",
			"LOCK TABLES", "PROCESS", "REFERENCES", "RELOAD", "REPLICATION CLIENT", "REPLICATION SLAVE",
			"SELECT", "SHOW DATABASES", "SHOW VIEW", "SHUTDOWN", "SUPER", "TRIGGER", "UPDATE" };

		private static readonly string[] databasePrivileges = new string[] {
			"ALTER", "ALTER ROUTINE", "CREATE", "CREATE ROUTINE", "CREATE TEMPORARY TABLES", "CREATE VIEW",
			"DELETE", "DROP", "EVENT", "EXECUTE", "GRANT OPTION", "INDEX", "INSERT", "LOCK TABLES",
			"REFERENCES", "SELECT", "SHOW VIEW", "TRIGGER", "UPDATE" };

		public MySqlSecurity(IDataConnectionSupport connectionSupport) : base(connectionSupport)
		{
			// LoadUsers is the collection's child loader, and the collection is marked as able to
			// generate DDL.
			users = new DbObjectCollection("Users", "User", this, new CreateChildrenHandler(LoadUsers));
			users.CanGenerateDdl = true;
		}

		public string[] SystemPrivileges
		{
			get { return systemPrivileges; }
		}

		public string[] DatabasePrivileges
		{
			get { return databasePrivileges; }
		}

		private void LoadUsers(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Sorting by User and then Host keeps all hosts of one user together.
			DataTable rows = MySqlObjectQuery.Select(connectionSupport, "SELECT User, Host FROM mysql.user ORDER BY User, Host");
			foreach (DataRow row in rows.Rows)
			{
				string user = MySqlObjectQuery.Text(row, 0);
				string host = MySqlObjectQuery.Text(row, 1);
				// This account is built only to compute the quoted 'user'@'host' key. GetObject
				// gets that key along with the type and the user, host and connection arguments.
				MySqlUser dbUser = new MySqlUser(user, host, connectionSupport);
				list.Add(GetObject(dbUser.FullName, typeof(MySqlUser), user, host, connectionSupport));
			}
		}
	}
}
