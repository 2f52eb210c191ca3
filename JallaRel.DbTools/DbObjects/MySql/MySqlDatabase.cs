/*
 * Represents one MySQL database and builds its seven child folders, each of which fills itself by
 * calling back into a private loader here. Each loader queries information_schema, or mysql.func
 * for UDFs, and obtains every object from the connection's object manager by full name. The same
 * folders answer schema queries through GetGroupCollection, and feature checks on the connection
 * decide which folders and groups appear. Describing reads the character set and collation, which
 * the DDL methods use to build CREATE or ALTER statements for a database being edited.
 */
using System;
using System.Collections;
using System.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A MySQL database (schema) and its folders of tables, views, routines, triggers, events
	/// and UDFs, each read from information_schema when first shown.
	/// </summary>
	public class MySqlDatabase : DbObject, IContainerObject
	{
		#region Fields

		private DbObjectCollection tables;
		private DbObjectCollection views;
		private DbObjectCollection procedures;
		private DbObjectCollection functions;
		private DbObjectCollection triggers;
		private DbObjectCollection events;
		private DbObjectCollection udfs;
		private string characterSet = string.Empty;
		private string collation = string.Empty;

		#endregion

		public MySqlDatabase(string name, IDataConnectionSupport connectionSupport)
			: base(name, string.Empty, connectionSupport)
		{
			// Each folder is bound to its loader here; the second argument matches the group name
			// that GetGroupCollection maps back to the folder.
			tables = new DbObjectCollection("Tables", "Table", this, new CreateChildrenHandler(LoadTables));
			views = new DbObjectCollection("Views", "View", this, new CreateChildrenHandler(LoadViews));
			procedures = new DbObjectCollection("Procedures", "Procedure", this, new CreateChildrenHandler(LoadProcedures));
			functions = new DbObjectCollection("Functions", "Function", this, new CreateChildrenHandler(LoadFunctions));
			triggers = new DbObjectCollection("Triggers", "Trigger", this, new CreateChildrenHandler(LoadTriggers));
			events = new DbObjectCollection("Events", "Event", this, new CreateChildrenHandler(LoadEvents));
			udfs = new DbObjectCollection("UDFs", "Udf", this, new CreateChildrenHandler(LoadUdfs));
		}

		#region Properties

		public override string ObjectType
		{
			get { return "Database"; }
		}

		public override string FullName
		{
			// The base gets an empty owner, so the full name is just the validated name.
			get { return MySqlNameConverter.Instance.Validate(Name); }
		}

		public DbObjectCollection Tables { get { return tables; } }
		public DbObjectCollection Views { get { return views; } }
		public DbObjectCollection Procedures { get { return procedures; } }
		public DbObjectCollection Functions { get { return functions; } }
		public DbObjectCollection Triggers { get { return triggers; } }
		public DbObjectCollection Events { get { return events; } }
		public DbObjectCollection Udfs { get { return udfs; } }

		public string CharacterSet
		{
			get { return characterSet; }
			set { characterSet = value; }
		}

		public string Collation
		{
			get { return collation; }
			set { collation = value; }
		}

		private DbObjectManager Manager
		{
			// The manager must be a DbObjectManager or the cast throws, which would stop every
			// loader.
			get { return (DbObjectManager)connectionSupport.DbObjectManager; }
		}

		#endregion

		#region Server

		/// <summary>
		/// Takes the character set and collation from a row of information_schema.schemata.
		/// </summary>
		public void InitializeFromReader(IDataReader reader)
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				// Column names are upper-cased so matching ignores their case; NULL values leave
				// the current setting, and other columns are skipped.
				string column = reader.GetName(i).ToUpper();
				if (column == "DEFAULT_CHARACTER_SET_NAME" && !reader.IsDBNull(i))
					characterSet = reader.GetValue(i).ToString();
				else if (column == "DEFAULT_COLLATION_NAME" && !reader.IsDBNull(i))
					collation = reader.GetValue(i).ToString();
			}
			// Marks the database described from this row alone.
			described = true;
		}

		protected override void DoDescribe()
		{
			// Name is passed as parameter @p0 rather than spliced into the SQL.
			DataTable table = MySqlObjectQuery.Select(connectionSupport,
				"SELECT DEFAULT_CHARACTER_SET_NAME, DEFAULT_COLLATION_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @p0",
				Name);
			// No matching schema row means the database does not exist on the server.
			if (table.Rows.Count == 0)
				throw new NotExistedException(FullName);
			// Columns 0 and 1 follow the order of the SELECT list above.
			characterSet = MySqlObjectQuery.Text(table.Rows[0], 0);
			collation = MySqlObjectQuery.Text(table.Rows[0], 1);
		}

		protected override bool Exists()
		{
			// True when information_schema lists a schema with this name.
			return MySqlObjectQuery.Select(connectionSupport,
				"SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @p0", Name).Rows.Count > 0;
		}

		/// <summary>
		/// The server's CREATE statement; a database not yet created gets its statement from the
		/// name, character set and collation set in the editor.
		/// </summary>
		public override string GetDdlText(object options)
		{
			// A database already on the server takes the Create Database column of SHOW CREATE
			// DATABASE; only one not yet created is built here.
			if (!isNotCreated)
				return MySqlObjectQuery.ShowCreate(connectionSupport, "SHOW CREATE DATABASE " + FullName, "Create Database");
			string ddl = "CREATE DATABASE " + FullName;
			// Blank or null values add nothing: with character set " utf8 " and a blank collation
			// the result is CREATE DATABASE, the full name, then CHARACTER SET and the validated,
			// trimmed utf8.
			if (characterSet != null && characterSet.Trim().Length > 0)
				ddl += " CHARACTER SET " + MySqlNameConverter.Instance.Validate(characterSet.Trim());
			if (collation != null && collation.Trim().Length > 0)
				ddl += " COLLATE " + MySqlNameConverter.Instance.Validate(collation.Trim());
			return ddl;
		}

		/// <summary>
		/// ALTER DATABASE with the character set and collation changed in the editor.
		/// </summary>
		public override string GetAlterText(DbObject originalObject)
		{
			MySqlDatabase original = (MySqlDatabase)originalObject;
			string ddl = string.Empty;
			// A clause is added only for a non-blank value that differs from the original's; the
			// comparison uses the untrimmed strings.
			if (characterSet != null && characterSet.Trim().Length > 0 && characterSet != original.characterSet)
				ddl += " CHARACTER SET " + MySqlNameConverter.Instance.Validate(characterSet.Trim());
			if (collation != null && collation.Trim().Length > 0 && collation != original.collation)
				ddl += " COLLATE " + MySqlNameConverter.Instance.Validate(collation.Trim());
			// With no changed clause the result is empty; otherwise it uses the original's full
			// name, so a new collation alone gives ALTER DATABASE, that name and a COLLATE clause.
			return ddl.Length == 0 ? string.Empty : "ALTER DATABASE " + original.FullName + ddl;
		}

		public override string GetDropText(object options)
		{
			return "DROP DATABASE " + FullName;
		}

		/// <summary>
		/// Whether a row of SHOW TABLE STATUS describes a table (views have no engine and the
		/// comment "VIEW").
		/// </summary>
		public static bool IsTable(IDataConnectionSupport connectionSupport, IDataReader reader)
		{
			// Both positions stay -1 when the row has no such column.
			int engine = -1;
			int comment = -1;
			for (int i = 0; i < reader.FieldCount; i++)
			{
				string column = reader.GetName(i);
				// An Engine or Type column, in any case, is taken as the engine.
				if (string.Compare(column, "Engine", true) == 0 || string.Compare(column, "Type", true) == 0)
					engine = i;
				else if (string.Compare(column, "Comment", true) == 0)
					comment = i;
			}
			// A comment of VIEW, in any case, rules the row out first.
			if (comment >= 0 && !reader.IsDBNull(comment) &&
				string.Compare(reader.GetValue(comment).ToString(), "VIEW", true) == 0)
				return false;
			// Without an engine column the row counts as a table; with one, a NULL engine means it
			// is not a table.
			return engine < 0 || !reader.IsDBNull(engine);
		}

		#endregion

		#region New objects

		public MySqlTable NewTable(string name)
		{
			// Each New method sets this database as owner object and its Name as owner, and flags
			// the object IsNotCreated.
			MySqlTable table = new MySqlTable(name, Name, connectionSupport);
			table.OwnerObject = this;
			table.IsNotCreated = true;
			return table;
		}

		public MySqlView NewView(string name)
		{
			MySqlView view = new MySqlView(name, Name, connectionSupport);
			view.OwnerObject = this;
			view.IsNotCreated = true;
			return view;
		}

		public MySqlProcedure NewProcedure(string name)
		{
			MySqlProcedure procedure = new MySqlProcedure(name, Name, false, connectionSupport);
			procedure.OwnerObject = this;
			procedure.IsNotCreated = true;
			return procedure;
		}

		public MySqlFunction NewFunction(string name)
		{
			MySqlFunction function = new MySqlFunction(name, Name, connectionSupport);
			function.OwnerObject = this;
			function.IsNotCreated = true;
			return function;
		}

		public MySqlTrigger NewTrigger(string name)
		{
			// The second constructor argument is left empty for a new trigger.
			MySqlTrigger trigger = new MySqlTrigger(name, string.Empty, Name, connectionSupport);
			trigger.OwnerObject = this;
			trigger.IsNotCreated = true;
			return trigger;
		}

		public MySqlEvent NewEvent(string name)
		{
			MySqlEvent newEvent = new MySqlEvent(name, Name, connectionSupport);
			newEvent.OwnerObject = this;
			newEvent.IsNotCreated = true;
			return newEvent;
		}

		/// <summary>
		/// A new UDF of the current connection; UDFs belong to the server, not to a database.
		/// </summary>
		public static MySqlUdf NewUdf(string name)
		{
			// With no current connection the UDF gets a null connection support.
			IDataConnection connection = ServiceManager.Connections.CurrentConnection;
			MySqlUdf udf = new MySqlUdf(name, connection == null ? null : connection.ConnectionSupport);
			udf.IsNotCreated = true;
			return udf;
		}

		#endregion

		#region Loading

		/// <summary>
		/// Like the other loaders, it queries through MySqlObjectQuery with connectionSupport
		/// rather than the passed command.
		/// </summary>
		private void LoadTables(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			LoadTableLike(list, true);
		}

		private void LoadViews(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			LoadTableLike(list, false);
		}

		private void LoadTableLike(IList list, bool wantTables)
		{
			// Tables and views come from one query; each call keeps only rows of its kind, a view
			// being a row whose TABLE_TYPE is VIEW in any case.
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT TABLE_NAME, TABLE_TYPE, ENGINE FROM information_schema.TABLES WHERE TABLE_SCHEMA = @p0 ORDER BY TABLE_NAME",
				Name);
			foreach (DataRow row in rows.Rows)
			{
				string tableName = MySqlObjectQuery.Text(row, 0);
				string tableType = MySqlObjectQuery.Text(row, 1);
				bool isView = string.Compare(tableType, "VIEW", true) == 0;
				// When wantTables is true view rows are skipped; when false every row that is not
				// a view is skipped.
				if (isView == wantTables)
					continue;
				// Objects are looked up in the manager by this database-qualified full name, with
				// the constructor arguments after the type.
				string fullName = MySqlNameConverter.Instance.Build(Name, tableName);
				if (isView)
				{
					MySqlView view = (MySqlView)Manager.GetObject(fullName, typeof(MySqlView), tableName, Name, connectionSupport);
					// The owner object is set after every lookup, not only at construction.
					view.OwnerObject = this;
					list.Add(view);
				}
				else
				{
					MySqlTable table = (MySqlTable)Manager.GetObject(fullName, typeof(MySqlTable), tableName, Name, connectionSupport);
					table.OwnerObject = this;
					// Tables also take TABLE_TYPE and ENGINE from the same row.
					table.InitializeType(tableType, MySqlObjectQuery.Text(row, 2));
					list.Add(table);
				}
			}
		}

		private void LoadProcedures(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			LoadRoutines(list, "PROCEDURE");
		}

		private void LoadFunctions(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			LoadRoutines(list, "FUNCTION");
		}

		private void LoadRoutines(IList list, string routineType)
		{
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = @p0 AND ROUTINE_TYPE = @p1 ORDER BY ROUTINE_NAME",
				Name, routineType);
			foreach (DataRow row in rows.Rows)
			{
				string routineName = MySqlObjectQuery.Text(row, 0);
				string fullName = MySqlNameConverter.Instance.Build(Name, routineName);
				MySqlProcedure routine;
				// Functions are requested as MySqlFunction and cast to MySqlProcedure, so
				// MySqlFunction must be assignable to it; procedures pass false as isFunction.
				if (routineType == "FUNCTION")
					routine = (MySqlProcedure)Manager.GetObject(fullName, typeof(MySqlFunction), routineName, Name, connectionSupport);
				else
					routine = (MySqlProcedure)Manager.GetObject(fullName, typeof(MySqlProcedure), routineName, Name, false, connectionSupport);
				routine.OwnerObject = this;
				list.Add(routine);
			}
		}

		private void LoadTriggers(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Loading is left to MySqlTrigger.Load with the connection support, this database,
			// null and the list.
			MySqlTrigger.Load(connectionSupport, this, null, list);
		}

		private void LoadEvents(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			DataTable rows = MySqlObjectQuery.Select(connectionSupport,
				"SELECT EVENT_NAME, STATUS FROM information_schema.EVENTS WHERE EVENT_SCHEMA = @p0 ORDER BY EVENT_NAME",
				Name);
			foreach (DataRow row in rows.Rows)
			{
				string eventName = MySqlObjectQuery.Text(row, 0);
				string fullName = MySqlNameConverter.Instance.Build(Name, eventName);
				MySqlEvent dbEvent = (MySqlEvent)Manager.GetObject(fullName, typeof(MySqlEvent), eventName, Name, connectionSupport);
				dbEvent.OwnerObject = this;
				// Enabled is true only for a STATUS of ENABLED in any case; any other status gives
				// false.
				dbEvent.Enabled = string.Compare(MySqlObjectQuery.Text(row, 1), "ENABLED", true) == 0;
				list.Add(dbEvent);
			}
		}

		private void LoadUdfs(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// UDFs are read from mysql.func for the whole server, not filtered by this database;
			// the returns column name comes from MySqlUdf.ReturnsColumn.
			DataTable rows = MySqlObjectQuery.Select(connectionSupport, "SELECT name, " + MySqlUdf.ReturnsColumn + ", dl, type FROM mysql.func ORDER BY name");
			foreach (DataRow row in rows.Rows)
			{
				string udfName = MySqlObjectQuery.Text(row, 0);
				// A UDF's full name is its validated name alone, with no database part, and its
				// owner object is not set here.
				MySqlUdf udf = (MySqlUdf)Manager.GetObject(MySqlNameConverter.Instance.Validate(udfName), typeof(MySqlUdf), udfName, connectionSupport);
				// Columns 1 to 3 pass the returns value, dl and type to Initialize in that order.
				udf.Initialize(MySqlObjectQuery.Text(row, 1), MySqlObjectQuery.Text(row, 2), MySqlObjectQuery.Text(row, 3));
				list.Add(udf);
			}
		}

		#endregion

		#region Schema information

		private DbObjectCollection GetGroupCollection(string groupName)
		{
			// Group names are the singular names given to the folders in the constructor; any
			// other name returns null.
			switch (groupName)
			{
				case "Table": return tables;
				case "View": return views;
				case "Procedure": return procedures;
				case "Function": return functions;
				case "Trigger": return triggers;
				case "Event": return events;
				case "Udf": return udfs;
				default: return null;
			}
		}

		public override string[] GetSchemaInfoGroups()
		{
			ArrayList groups = new ArrayList();
			groups.Add("Table");
			// Views, procedures and functions share the SupportsStoredProcs check; tables and UDFs
			// are always listed, so the smallest result is Table and Udf.
			if (connectionSupport.IsSupported("SupportsStoredProcs"))
			{
				groups.Add("View");
				groups.Add("Procedure");
				groups.Add("Function");
			}
			if (connectionSupport.IsSupported("SupportsTriggers"))
				groups.Add("Trigger");
			if (connectionSupport.IsSupported("SupportsEvents"))
				groups.Add("Event");
			groups.Add("Udf");
			return (string[])groups.ToArray(typeof(string));
		}

		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			DbObjectCollection collection = GetGroupCollection(groupName);
			// An unknown group gives a null reader instead of an exception.
			return collection == null ? null : ListObjects(collection, schemaType, criteria);
		}

		public override void CreateSchemaObjects(IDataReader reader, string groupName, IList objects)
		{
			DbObjectCollection collection = GetGroupCollection(groupName);
			// Rows for an unknown group are ignored and objects stays unchanged.
			if (collection != null)
				ReadObjects(reader, collection, objects);
		}

		#endregion

		#region IContainerObject Members

		/// <summary>
		/// The folders the server supports.
		/// </summary>
		public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			// force clears all seven folders before they are listed again.
			if (force)
				ClearChildren();
			// Folders are listed in the same order and under the same feature checks as
			// GetSchemaInfoGroups, and are added even when empty.
			list.Add(tables);
			if (connectionSupport.IsSupported("SupportsStoredProcs"))
			{
				list.Add(views);
				list.Add(procedures);
				list.Add(functions);
			}
			if (connectionSupport.IsSupported("SupportsTriggers"))
				list.Add(triggers);
			if (connectionSupport.IsSupported("SupportsEvents"))
				list.Add(events);
			list.Add(udfs);
		}

		public void ClearChildren()
		{
			// All seven folders are cleared, including those hidden by feature checks.
			tables.ClearChildren();
			views.ClearChildren();
			procedures.ClearChildren();
			functions.ClearChildren();
			triggers.ClearChildren();
			events.ClearChildren();
			udfs.ClearChildren();
		}

		#endregion
	}
}
