/*
 * Represents a MySQL account identified by a user part and a host part. Name joins the two with
 * '@', and FullName quotes each part for SQL. Duplicating an account records its source and
 * derives the copy's two parts from the new name. The existence check, the DDL from SHOW GRANTS
 * and the DROP statement all use these parts.
 */
using System;
using System.Data;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// A MySQL account, 'user'@'host'.
	/// </summary>
	public class MySqlUser : DbUser
	{
		private string userName;
		private string host;
		private MySqlUser duplicateSource;

		/// <summary>
		/// The base name is the unquoted user@host, and a null part is stored as an empty string.
		/// </summary>
		public MySqlUser(string userName, string host, IDataConnectionSupport connectionSupport)
			: base(userName + "@" + host, string.Empty, connectionSupport)
		{
			this.userName = userName == null ? string.Empty : userName;
			this.host = host == null ? string.Empty : host;
		}

		public string UserName
		{
			get { return userName; }
		}

		public string Host
		{
			get { return host; }
		}

		/// <summary>
		/// The user this one was duplicated from, until it is created; its grants are copied.
		/// </summary>
		public MySqlUser DuplicateSource
		{
			get { return duplicateSource; }
			set { duplicateSource = value; }
		}

		public override string Name
		{
			get { return userName + "@" + host; }
			set
			{
				// LastIndexOf splits at the final '@', so "a@b@localhost" gives user "a@b" and
				// host "localhost". A name without '@' changes only the user and keeps the host.
				int at = value == null ? -1 : value.LastIndexOf('@');
				if (at >= 0)
				{
					userName = value.Substring(0, at);
					host = value.Substring(at + 1);
				}
				else
					userName = value == null ? string.Empty : value;
			}
		}

		public override string FullName
		{
			get
			{
				MySqlNameConverter converter = MySqlNameConverter.Instance;
				// Each part goes through the converter's DoubleStringQuote and is wrapped in
				// single quotes.
				return "'" + converter.DoubleStringQuote(userName, true) + "'@'" + converter.DoubleStringQuote(host, true) + "'";
			}
		}

		/// <summary>
		/// A copy named after this account: a name that extends this one ("user@host_copy")
		/// extends the user part and keeps the host.
		/// </summary>
		public override DbObject Duplicate(string newOwner, string newName)
		{
			MySqlUser copy = (MySqlUser)base.Duplicate(newOwner, newName);
			copy.duplicateSource = this;
			string current = Name;
			// For "bob@localhost" with the new name "bob@localhost_copy", the copy gets user
			// "bob_copy" and keeps host "localhost". Any other non-null name is split by the Name
			// setter.
			if (newName != null && newName.Length > current.Length && newName.StartsWith(current))
			{
				copy.userName = userName + newName.Substring(current.Length);
				copy.host = host;
			}
			else if (newName != null)
				copy.Name = newName;
			return copy;
		}

		protected override bool Exists()
		{
			return MySqlObjectQuery.Select(connectionSupport,
				"SELECT User FROM mysql.user WHERE User = @p0 AND Host = @p1", userName, host).Rows.Count > 0;
		}

		public override string GetDdlText(object options)
		{
			// An account not yet created returns no text instead of querying SHOW GRANTS.
			if (isNotCreated)
				return string.Empty;
			DataTable rows = MySqlObjectQuery.Select(connectionSupport, "SHOW GRANTS FOR " + FullName);
			System.Text.StringBuilder ddl = new System.Text.StringBuilder();
			foreach (DataRow row in rows.Rows)
				ddl.Append(MySqlObjectQuery.Text(row, 0)).Append(";\r\n");
			return ddl.ToString();
		}

		public override string GetDropText(object options)
		{
			return "DROP USER " + FullName;
		}
	}
}
