using System;
using System.Collections;
using System.Data;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A MySQL trigger.
	/// </summary>
	public class MySqlTrigger : DbTrigger
	{
		public MySqlTrigger(string name, string tableName, string owner, IDataConnectionSupport connectionSupport)
			: base(name, tableName, owner, connectionSupport)
		{
		}

		public override string FullName
		{
			get { return MySqlNameConverter.Instance.Build(Owner, Name); }
		}

		/// <summary>
		/// Whether the trigger was compiled with the debugger's calls.
		/// </summary>
		public bool ContainsDebugInfo
		{
			get
			{
				if (isNotCreated)
					return false;
				try
				{
					return GetDdlText(null).IndexOf("cr_debug.", StringComparison.OrdinalIgnoreCase) >= 0;
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
					return false;
				}
			}
		}

		protected override void DoDescribe()
		{
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT EVENT_OBJECT_TABLE FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = @p0 AND TRIGGER_NAME = @p1",
				Owner, Name);
			if (rows.Rows.Count == 0)
				throw new NotExistedException(FullName);
			tableName = MySqlObjectQuery.Text(rows.Rows[0], 0);
			sourceText = null;
		}

		protected override bool Exists()
		{
			return MySqlObjectQuery.Select(connectionSupport,
				"SELECT TRIGGER_NAME FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = @p0 AND TRIGGER_NAME = @p1",
				Owner, Name).Rows.Count > 0;
		}

		protected override string LoadSourceText()
		{
			return MySqlObjectQuery.ShowCreate(connectionSupport, "SHOW CREATE TRIGGER " + FullName, "SQL Original Statement");
		}

		protected override string GetTemplate()
		{
			return "CREATE TRIGGER " + FullName + " BEFORE INSERT ON " + MySqlNameConverter.Instance.Build(Owner, tableName) +
				" FOR EACH ROW\r\nBEGIN\r\nEND";
		}

		public override string GetDropText(object options)
		{
			return "DROP TRIGGER " + FullName;
		}

		/// <summary>
		/// Adds the triggers of the database, or of one table of it, to the list.
		/// </summary>
		internal static void Load(IDataConnectionSupport connectionSupport, DbObject owner, string table, IList list)
		{
			string schema = owner is MySqlDatabase ? owner.Name : owner.Owner;
			DataTable rows;
			if (table == null)
				rows = MySqlObjectQuery.Select(connectionSupport,
					"SELECT TRIGGER_NAME, EVENT_OBJECT_TABLE FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = @p0 ORDER BY TRIGGER_NAME",
					schema);
			else
				rows = MySqlObjectQuery.Select(connectionSupport,
					"SELECT TRIGGER_NAME, EVENT_OBJECT_TABLE FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = @p0 AND EVENT_OBJECT_TABLE = @p1 ORDER BY TRIGGER_NAME",
					schema, table);
			DbObjectManager manager = (DbObjectManager)connectionSupport.DbObjectManager;
			foreach (DataRow row in rows.Rows)
			{
				string triggerName = MySqlObjectQuery.Text(row, 0);
				MySqlTrigger trigger = (MySqlTrigger)manager.GetObject(MySqlNameConverter.Instance.Build(schema, triggerName),
					typeof(MySqlTrigger), triggerName, string.Empty, schema, connectionSupport);
				trigger.TableName = MySqlObjectQuery.Text(row, 1);
				list.Add(trigger);
			}
		}
	}
}
