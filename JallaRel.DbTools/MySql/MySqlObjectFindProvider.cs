/*
 * Searches a MySQL server for schema objects whose names or DDL source match a pattern, or for
 * tables and views whose row data matches. SearchOperation is the entry point: after the base
 * setup it builds the data mask, then, depending on operation.SearchMode, walks each database in
 * OwnerObjects and runs one catalog query for each requested object kind. ReadTableInfo runs a
 * name query and picks the name column and result type by comparing the SQL template text against
 * literal strings, so templates passed by callers must equal those literals exactly.
 * ReadAllDdlText collects matching objects into ddlGenerator and then calls FullTextSearch, while
 * LookForDataInSchema gathers table and view names through GetOwnerObjects and calls LookForData
 * on each. All methods share the inherited operation and poll its CancelRequested flag between
 * queries and rows.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// MySQL-specific find provider, handed out as one shared instance through Instance.
	/// </summary>
	internal class MySqlObjectFindProvider : DbObjectFindProvider
	{
		/// <summary>
		/// Creates the provider on first access and returns that same object on every later access.
		/// </summary>
		public static MySqlObjectFindProvider Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new MySqlObjectFindProvider();

				return s_instance;
			}
		}

		/// <summary>
		/// Returns the searchable kinds as a flag combination built by OR-ing onto zero: tables,
		/// columns, indexes, primary keys, UDFs, views, procedures, functions, triggers and events.
		/// </summary>
		public override FindObjectType GetSearchObjectTypes()
		{
			FindObjectType result = 0;

			result = result | FindObjectType.Table | FindObjectType.Column | FindObjectType.Index |
				FindObjectType.PrimaryKey | FindObjectType.Udf;

			result = result | FindObjectType.View | FindObjectType.Procedure | FindObjectType.Function |
				FindObjectType.Trigger | FindObjectType.Event;

			return result;
		}
	
		/// <summary>
		/// Opens the connection first because the database names are read from the live server.
		/// </summary>
		public override string[] GetAvailableDatabases()
		{
			ConnectionSupport.Open();

			return ((DataConnectionSupport)ConnectionSupport).GetDatabaseNames(false);
		}

		/// <summary>
		/// Runs each database name through DoubleStringQuote into a new array of the same length
		/// before the base class builds the schema filter; the caller's array is left unchanged.
		/// </summary>
		protected override string GetSchemaSearchString(string owner, string[] dataBases)
		{
			string[] convertedDataBases = new string[dataBases.Length];

			for (int i = 0; i < dataBases.Length; i++)
				convertedDataBases[i] = MySqlNameConverter.Instance.DoubleStringQuote(dataBases[i]);

			return base.GetSchemaSearchString(owner, convertedDataBases);
		}
		
		/// <summary>
		/// For procedures and functions, strips a leading CREATE, compared in upper case; for
		/// example "create procedure p()" becomes "procedure p()". Other types, and strings that do
		/// not start with CREATE, are returned unchanged.
		/// </summary>
		protected override string GetCorrectedFirstDdlString(string str, string type)
		{
			if (type == "Procedure" || type == "Function")
			{
				string delim = "CREATE ";
				if (str.ToUpper().IndexOf(delim, 0) == 0)
					return str.Remove(0, delim.Length);
			} 

			return str;
		}
		
		/// <summary>
		/// Runs the search in stages: per-table column and index lookups, then per-database name
		/// lookups, then source or data search, depending on the mode.
		/// </summary>
		protected override void SearchOperation()
		{
			base.SearchOperation();

			// Builds the predicate template for data search, leaving {0} for the column name; with
			// MatchCase on and pattern abc% it becomes "{0} LIKE binary 'abc%'", which makes MySQL
			// compare case-sensitively.
			string dataSearchMask = "{0} LIKE ";

			if (FindOptions.MatchCase)
				dataSearchMask += "binary ";

			dataSearchMask += "'" + this.dataSearchPatternConverted + "'";
			ResultsControl.DataMaskConverted = dataSearchMask;

			// Per-table work is skipped in data mode, and each query inside also requires name
			// mode.
			if (operation.SearchMode != SR.FindObjectForm_ObjectType_Data)
			{
				if (MiscUtils.GetBit((int)FindObjectType.Column, FindTypes) ||
					MiscUtils.GetBit((int)FindObjectType.Index, FindTypes) ||
					MiscUtils.GetBit((int)FindObjectType.PrimaryKey, FindTypes))
				{
					foreach (string s in OwnerObjects)
					{
						if (operation.CancelRequested)
							return;
						
						// Lists both the tables and the views of the database as {owner, name}
						// pairs.
						ArrayList objects = GetOwnerObjects(s, true, true);
				  
						for (int i = 0; i < objects.Count; i++)
						{
							if (operation.CancelRequested)
								return;
							
							string[] objectOwnerAndName = (string[])objects[i]; 
							// Builds the database.table reference for the SHOW statements; both
							// parts pass through Validate with the Database option, and the
							// database part is then quoted with the true flag.
							string owner = MySqlNameConverter.Instance.Validate(objectOwnerAndName[0], ValidateOptions.Database);
							owner = MySqlNameConverter.Instance.DoubleStringQuote(owner, true);
							string description = string.Format("{0}.{1}", owner, MySqlNameConverter.Instance.Validate(objectOwnerAndName[1], ValidateOptions.Database));
							
							// ReadTableInfo reads the column name from the first field of each
							// SHOW FULL COLUMNS row.
							if (MiscUtils.GetBit((int)FindObjectType.Column, FindTypes) && operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
								ReadTableInfo(objectOwnerAndName, description, "SHOW FULL COLUMNS FROM {0}");

							if (operation.CancelRequested)
								return;

							// SHOW INDEX is read once for both index kinds; ReadTableInfo
							// separates PRIMARY from the other keys.
							if (MiscUtils.GetBit((int)FindObjectType.Index, FindTypes) || MiscUtils.GetBit((int)FindObjectType.PrimaryKey, FindTypes))
							{
								if (operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
									ReadTableInfo(objectOwnerAndName, description, "SHOW INDEX FROM {0}");
							}
						}
					}
				}
			}

			// Name mode: each requested kind gets its own catalog query per database, and every
			// query goes through ReadTableInfo.
			if (operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
			{
				foreach (string currentOwner in OwnerObjects)
				{
					if (operation.CancelRequested)
						return;
						
					if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes) || MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
					{
						string sqlSearchAll = string.Empty;
						string sqlSearchDatabase = string.Empty;
						
						// With information_schema available, one of three templates is chosen:
						// tables and views together when both flags are set, tables only, or views
						// only.
						if (ConnectionSupport.IsSupported("SupportsInformationSchema"))
						{
							if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes) == MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
							{
								sqlSearchAll = "SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') ORDER BY t.table_name";
							}
							else if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
							{
								sqlSearchAll = "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name";
							}
							else
							{
								sqlSearchAll = "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name";
							}
							
							// The schema name is placed inside a quoted string literal, so it is
							// string-quoted rather than validated as an identifier.
							sqlSearchDatabase = MySqlNameConverter.Instance.DoubleStringQuote(currentOwner);
						}
						else
						{
							// Without information_schema, SHOW TABLE STATUS lists tables and views
							// together, and MySqlDatabase.IsTable tells them apart later.
							sqlSearchAll = "SHOW TABLE STATUS FROM {0}";
							sqlSearchDatabase = MySqlNameConverter.Instance.Validate(currentOwner, ValidateOptions.Database);
						}

						// A one-element owner array is enough here because ReadTableInfo reads
						// owner[1] only for column and index rows.
						ReadTableInfo(new string[] { currentOwner }, sqlSearchDatabase, sqlSearchAll);
					}

					if (operation.CancelRequested)
						return;

					// Runs only when ServerVersionNumber is at least 50030; ReadTableInfo reports
					// these key_column_usage rows as ForeignKey results, with the table taken from
					// the second column.
					if (MiscUtils.GetBit((int)FindObjectType.PrimaryKey, FindTypes))
					{
						if (((MySqlDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 50030)
							ReadTableInfo(new string[] { currentOwner }, MySqlNameConverter.Instance.DoubleStringQuote(currentOwner),
								"SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null");
					}

					// Procedures, functions, triggers and events all require SupportsStoredProcs;
					// triggers and events also need their own capability flags.
					if (ConnectionSupport.IsSupported("SupportsStoredProcs"))
					{
						if (MiscUtils.GetBit((int)FindObjectType.Procedure, FindTypes))
							ReadTableInfo(new string[] {currentOwner}, MySqlNameConverter.Instance.DoubleStringQuote(currentOwner),
							"SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name");

						if (operation.CancelRequested)
							return;

						if (MiscUtils.GetBit((int)FindObjectType.Function, FindTypes))
							ReadTableInfo(new string[] {currentOwner}, MySqlNameConverter.Instance.DoubleStringQuote(currentOwner),
							"SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name");

						if (operation.CancelRequested)
							return;

						if (ConnectionSupport.IsSupported("SupportsTriggers") && MiscUtils.GetBit((int)FindObjectType.Trigger, FindTypes))
							ReadTableInfo(new string[] {currentOwner}, MySqlNameConverter.Instance.DoubleStringQuote(currentOwner),
								"SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name");

						if (operation.CancelRequested)
							return;

						if (ConnectionSupport.IsSupported("SupportsEvents") && MiscUtils.GetBit((int)FindObjectType.Event, FindTypes))
							ReadTableInfo(new string[] { currentOwner }, MySqlNameConverter.Instance.DoubleStringQuote(currentOwner),
								"SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name");
					}
				}

				// UDFs are listed server-wide, so this runs once after the database loop, with an
				// empty owner and nothing substituted into the query.
				if (MiscUtils.GetBit((int)FindObjectType.Udf, FindTypes))
					ReadTableInfo(new string[] { string.Empty }, string.Empty, "SELECT name FROM mysql.func ORDER BY name");
			}
			else if (operation.SearchMode == SR.FindObjectForm_ObjectType_Source)
			{
				// Source mode: ReadAllDdlText registers matching objects, and FullTextSearch then
				// searches their DDL; the "db" filter matches the db column of mysql.proc used for
				// functions and procedures.
				string searchSchemaOwners = GetSchemaSearchString("db", OwnerObjects);

				// Table and view queries take a single schema name, so they are listed one
				// database at a time.
				if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
				{
					foreach (string s in OwnerObjects)
						ReadAllDdlText(s, objectSearchPattern, dataSearchPattern, "Table");
				}

				if (ConnectionSupport.IsSupported("SupportsStoredProcs"))
				{
					if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
					{
						foreach (string s in OwnerObjects)
							ReadAllDdlText(s, objectSearchPattern, dataSearchPattern, "View");
					}

					if (ConnectionSupport.IsSupported("SupportsEvents") && MiscUtils.GetBit((int)FindObjectType.Event, FindTypes))
					{
						// Events filter on their own schema column, so they get a filter built for
						// Event_Schema.
						string searchEventSchemaOwners = GetSchemaSearchString("Event_Schema", OwnerObjects);
						ReadAllDdlText(searchEventSchemaOwners, objectSearchPattern, dataSearchPattern, "Event");
					}

					if (MiscUtils.GetBit((int)FindObjectType.Function, FindTypes))
						ReadAllDdlText(searchSchemaOwners, objectSearchPattern, dataSearchPattern, "Function");

					if (MiscUtils.GetBit((int)FindObjectType.Procedure, FindTypes))
						ReadAllDdlText(searchSchemaOwners, objectSearchPattern, dataSearchPattern, "Procedure");

					if (MiscUtils.GetBit((int)FindObjectType.Trigger, FindTypes) && ConnectionSupport.IsSupported("SupportsTriggers"))
					{
						// searchSchemaOwners is reassigned only after functions and procedures
						// have used the db filter.
						searchSchemaOwners = GetSchemaSearchString("TRIGGER_SCHEMA", OwnerObjects);
						ReadAllDdlText(searchSchemaOwners, objectSearchPattern, dataSearchPattern, "Trigger");
					}
				}
			}
			else if (operation.SearchMode == SR.FindObjectForm_ObjectType_Data)
			{
				// Data mode searches the row contents of matching tables and views.
				if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes) || MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
					LookForDataInSchema();
			}
		}
		
		/// <summary>
		/// Returns an ArrayList of {Owner, name} string pairs for the tables, the views or both in
		/// one database. It returns an empty list when neither kind is requested and a partial list
		/// when a cancel arrives mid-read.
		/// </summary>
		private ArrayList GetOwnerObjects(string Owner, bool getTables, bool getViews)
		{
			bool supportsInformationSchema = ConnectionSupport.IsSupported("SupportsInformationSchema");
			ArrayList res = new ArrayList();

			if (!getTables && !getViews)
				return res;

			IDataReader dr = null;
			
			if (supportsInformationSchema)
			{
				// When both kinds are requested the combined query runs; otherwise the query is
				// filtered to tables or to views.
				if (getTables == getViews)
				{
					dr = QueryHelper.ExecuteReader(this.ConnectionSupport, operation.Command, 
					String.Format("SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') ORDER BY t.table_name", 
						MySqlNameConverter.Instance.DoubleStringQuote(Owner)));
				}
				else
				{
					dr = QueryHelper.ExecuteReader(this.ConnectionSupport, operation.Command, 
						String.Format(getTables ? "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name" : "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name", 
							MySqlNameConverter.Instance.DoubleStringQuote(Owner), string.Empty, "''"));
				}
			}
			else
			{
				// The fallback lists every table and view; the database name is validated and then
				// quoted with the true flag before substitution.
				string sqlSearchAll = "SHOW TABLE STATUS FROM {0}";
				string sqlSearchDatabase = MySqlNameConverter.Instance.Validate(Owner, ValidateOptions.Database);
				sqlSearchDatabase = MySqlNameConverter.Instance.DoubleStringQuote(sqlSearchDatabase, true);
				dr = QueryHelper.ExecuteReader(this.ConnectionSupport, operation.Command, 
					string.Format(sqlSearchAll, sqlSearchDatabase));
			}

			try
			{
				while (dr.Read())
				{
					// When only one kind is wanted and the server returned both, rows of the other
					// kind are skipped using IsTable.
					if (getTables != getViews)
					{
						if (!supportsInformationSchema)
						{
							bool isTable = MySqlDatabase.IsTable(this.ConnectionSupport, dr);
							
							if (getTables && !isTable || getViews && isTable)
								continue;
						}
					}

					// information_schema rows are read by the TABLE_NAME column; SHOW TABLE STATUS
					// rows have the name in column 0.
					if (supportsInformationSchema)
						res.Add(new string[] { Owner, MySqlNameConverter.Instance.Validate(dr.GetString(dr.GetOrdinal("TABLE_NAME"))) });
					else
						res.Add(new string[] { Owner, MySqlNameConverter.Instance.Validate(dr.GetString(0)) });

					// The row just read is kept before the loop stops on cancel.
					if (operation.CancelRequested)
						break;
				}
			}
			finally
			{
				if (dr != null)
					dr.Close();
			}

			return res;
		}
		
		/// <summary>
		/// Runs one name query with sqlSearchDatabase substituted for {0}, tests each name against
		/// dataSearchPattern and adds results. The template text decides which column holds the
		/// name and which result type is added. owner[0] is the database reported with every
		/// result, and owner[1] is the table for column and index rows.
		/// </summary>
		private void ReadTableInfo(string[] owner, string sqlSearchDatabase, string sqlSearchAll)
		{
			IDataReader dr = null;
			
			try
			{
				dr = QueryHelper.ExecuteReader(this.ConnectionSupport, operation.Command, String.Format(sqlSearchAll, sqlSearchDatabase));
			}
			catch (Exception exc)
			{
				// Errors that ConnectionSupport does not treat as fatal are swallowed and this
				// object kind is skipped, so one unreadable database does not end the whole
				// search; fatal errors are rethrown.
				if (this.ConnectionSupport.IsFatalError(exc))
					throw;

				return;
			}

			try
			{
				if (operation.CancelRequested)
					return;

				string objectName;
				bool indexIsUnique = false;
		 
				while (dr.Read())
				{
					if (operation.CancelRequested)
						return;
					
					// SHOW INDEX has Non_unique in column 1 and Key_name in column 2; a Non_unique
					// value of "0" marks a unique key.
					if (sqlSearchAll == "SHOW INDEX FROM {0}")
					{
						objectName = dr.GetString(2);  
						indexIsUnique = dr.GetValue(1).ToString() == "0";      
					}
					else if (sqlSearchAll == "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name" ||
						sqlSearchAll == "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name" ||
						sqlSearchAll == "SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') ORDER BY t.table_name")
					{
						objectName = dr.GetString(dr.GetOrdinal("TABLE_NAME"));
					}
					else
					{
						objectName = dr.GetString(0);
					}

					// Progress is reported for every row before matching, and again with true once
					// the row matches.
					operation.StatusBarText(owner[0], objectName, false);

					// The match ignores case unless MatchCase is set.
					if (IsMatch(objectName, dataSearchPattern, !FindOptions.MatchCase))
					{
						operation.StatusBarText(owner[0], objectName, true);
						
						// SHOW TABLE STATUS rows carry both kinds: IsTable decides the kind, and
						// the FindTypes bit decides whether it is reported.
						if (sqlSearchAll == "SHOW TABLE STATUS FROM {0}")
						{
							if (MySqlDatabase.IsTable(this.ConnectionSupport, dr))
							{
								if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
									AddResult(owner[0], null, objectName, "Table");
							}
							else
							{
								if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
									AddResult(owner[0], null, objectName, "View");
							}
						}

						if (sqlSearchAll == "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name")
						{
							if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
								AddResult(owner[0], null, objectName, "Table");
						}

						if (sqlSearchAll == "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name")
						{
							if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
								AddResult(owner[0], null, objectName, "View");
						}

						// The combined query labels each row TABLE or VIEW in object_type; any
						// value other than TABLE is reported as a View.
						if (sqlSearchAll == "SELECT t.table_name, CASE t.table_type WHEN 'VIEW' THEN 'VIEW' WHEN 'BASE TABLE' THEN 'TABLE' WHEN 'SYSTEM VIEW' THEN 'TABLE' WHEN 'TEMPORARY' THEN 'TABLE' ELSE IF(t.create_options IS NULL, 'VIEW', 'TABLE') END AS object_type FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') ORDER BY t.table_name")
						{
							if (dr.GetString(dr.GetOrdinal("object_type")) == "TABLE")
							{
								if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
									AddResult(owner[0], null, objectName, "Table");
							}
							else
							{
								if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
									AddResult(owner[0], null, objectName, "View");
							}
						}
						else if (sqlSearchAll == "SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name")
						{
							AddResult(owner[0], null, objectName, "Procedure");
						}
						else if (sqlSearchAll == "SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name")
						{
							AddResult(owner[0], null, objectName, "Function");
						}
						else if (sqlSearchAll == "SELECT trigger_name FROM information_schema.triggers WHERE LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name")
						{
							AddResult(owner[0], null, objectName, "Trigger");
						}
						else if (sqlSearchAll == "SELECT name FROM mysql.func ORDER BY name")
						{
							AddResult(owner[0], null, objectName, "Udf");
						}
						else if (sqlSearchAll == "SELECT event_name FROM information_schema.events WHERE LOWER(event_schema) = LOWER('{0}') ORDER BY event_name")
						{
							AddResult(owner[0], null, objectName, "Event");
						}
						else if (sqlSearchAll == "SHOW FULL COLUMNS FROM {0}")
						{
							AddResult(owner[0], owner[1], MySqlNameConverter.Instance.Validate(objectName), "Column");
						}
						else if (sqlSearchAll == "SHOW INDEX FROM {0}")
						{
							// SHOW INDEX names the primary key PRIMARY, so that name chooses
							// between a Primary result and an Index or UniqueKey result, each
							// gated by its own FindTypes bit.
							if (MiscUtils.GetBit((int)FindObjectType.Index, FindTypes) && objectName != "PRIMARY")
								AddResult(owner[0], owner[1], MySqlNameConverter.Instance.Validate(objectName), indexIsUnique ? "UniqueKey" : "Index");

							if (MiscUtils.GetBit((int)FindObjectType.PrimaryKey, FindTypes) && objectName == "PRIMARY")
								AddResult(owner[0], owner[1], MySqlNameConverter.Instance.Validate(objectName), "Primary");
						}
						else if (sqlSearchAll == "SELECT CONSTRAINT_NAME, TABLE_NAME FROM information_schema.key_column_usage where CONSTRAINT_SCHEMA = '{0}' and REFERENCED_TABLE_SCHEMA is not null")
						{
							// Column 1 is TABLE_NAME and is reported as the parent; the constraint
							// name is the object.
							AddResult(owner[0], MySqlNameConverter.Instance.Validate(dr.GetString(1)), MySqlNameConverter.Instance.Validate(objectName), "ForeignKey");
						}

						if (operation.CancelRequested)
							return;
					}
				}
			}
			finally
			{
				if (dr != null && !dr.IsClosed)
					dr.Close();
			}
		}

		/// <summary>
		/// Lists objects of one type, keeps those whose names match objectSearchPattern, registers
		/// them with ddlGenerator and then calls FullTextSearch. For Trigger, Procedure, Function
		/// and Event, owner is a SQL filter condition (empty means all schemas) and each row
		/// supplies its schema. For Table and View, owner is one database name. Unknown types
		/// throw.
		/// </summary>
		private void ReadAllDdlText(string owner, string objectSearchPattern, string dataSearchPattern, string objectType)
		{
			if (operation.CancelRequested)
				return;

			IDataReader dr = null;
			string sqlSearchAll = null;
			string objectName;
			string[] objectNames = new string[1];
			string columnOwner = string.Empty;
			bool supportsInformationSchema = ConnectionSupport.IsSupported("SupportsInformationSchema");

			switch (objectType)
			{
				case "Trigger":
					// An empty filter produces the query with no WHERE clause, which covers all
					// schemas.
					sqlSearchAll = String.Format("SELECT TRIGGER_SCHEMA, TRIGGER_NAME FROM information_schema.triggers {0}",
						owner != string.Empty ? " WHERE  " + owner : "");
					break;
				
				case "Procedure":
					sqlSearchAll = String.Format("SELECT db, name FROM mysql.proc WHERE type = 'PROCEDURE' {0}", owner != string.Empty ? " AND " + owner : "");
					break;
				
				case "Function":
					sqlSearchAll = String.Format("SELECT db, name FROM mysql.proc WHERE type = 'FUNCTION' {0}", owner != string.Empty ? " AND " + owner : "");
					break;
				
				case "Event":
					sqlSearchAll = String.Format("SELECT Event_schema, Event_name FROM information_schema.events {0} ORDER BY event_name",
										owner != string.Empty ? " Where " + owner : "");
					break;
				
				case "Table":
				case "View":
					if (supportsInformationSchema)
					{
						// The string-quoted schema name fills the only {0} placeholder in the
						// chosen template.
						sqlSearchAll = String.Format(objectType == "Table" ? "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name" : "SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = LOWER('{0}') AND (t.table_type = 'VIEW' OR t.table_type NOT IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') AND t.create_options IS NULL) ORDER BY t.table_name",
							MySqlNameConverter.Instance.DoubleStringQuote(owner), string.Empty, "'N'");
					}
					else
					{
						// The fallback substitutes the validated database name into SHOW TABLE
						// STATUS.
						string sqlSearchAll2 = "SHOW TABLE STATUS FROM {0}";
						string sqlSearchDatabase2 = MySqlNameConverter.Instance.Validate(owner, ValidateOptions.Database);
						sqlSearchAll = string.Format(sqlSearchAll2, sqlSearchDatabase2);
					}
					break;

				case "Column":
					sqlSearchAll = String.Format("SHOW FULL COLUMNS FROM {0}", owner);
					break;
				
				case "Primary":
				case "Index":
					sqlSearchAll = String.Format("SHOW INDEX FROM {0}", owner);
					break;

				default:
					throw new Exception("Undefined type");
			}

			try
			{
				dr = QueryHelper.ExecuteReader(this.ConnectionSupport, operation.Command, sqlSearchAll);

				if (operation.CancelRequested)
					return;

				while (dr.Read())
				{
					if (operation.CancelRequested)
						return;

					// For single-schema listings the name comes from column 2 for SHOW INDEX and
					// column 0 otherwise, and columnOwner stays empty so owner is what gets
					// reported.
					if (objectType == "Table" || objectType == "View" ||
						objectType == "Primary" || objectType == "Index" || objectType == "Column")
					{
						if (objectType == "Index" || objectType == "Primary")
							objectNames[0] = dr.GetString(2);
						else
							objectNames[0] = dr.GetString(0);

						if (objectType == "Table" || objectType == "View")
						{
							if (!supportsInformationSchema)
							{
								bool isTable = MySqlDatabase.IsTable(this.ConnectionSupport, dr);
								
								if (objectType == "Table" && !isTable)
									continue;
								else if (objectType == "View" && isTable)
									continue;
							}							
						}
						else if (objectType == "Index" || objectType == "Primary")
						{
							// PRIMARY rows belong only to Primary, and all other keys belong only
							// to Index.
							if (objectNames[0] == "PRIMARY")
							{
								if (objectType == "Index")
									continue;
							}
							else
							{
								if (objectType == "Primary")
									continue;
							}
						}
					}
					else
					{
						// Catalog listings return schema and then name, so the schema from the row
						// is used in place of owner.
						columnOwner = dr.GetString(0);
						objectNames[0] = dr.GetString(1);
					}

					// objectName holds the schema passed to AddObjectInfo, not the object's own
					// name.
					objectName = columnOwner == string.Empty ? owner : columnOwner;

					// objectSearchPattern is applied as a regular expression that ignores case,
					// whatever MatchCase is set to.
					if (Regex.Match(objectNames[0], objectSearchPattern, RegexOptions.IgnoreCase).Success)
						this.ddlGenerator.AddObjectInfo(objectName, objectType, objectNames);
				}
			}
			finally
			{
				if (dr != null)
					dr.Close();
			}

			// Reached only when no cancel occurred, after the reader is closed; callers that loop
			// over databases call it once per database.
			FullTextSearch();
		}

		/// <summary>
		/// First collects {owner, name, type} triples for matching tables and views across the
		/// selected databases, then calls LookForData on each one, checking for cancel before each
		/// table.
		/// </summary>
		private void LookForDataInSchema()
		{
			ArrayList tablelist = new ArrayList();

			foreach (string s in OwnerObjects)
			{
				if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
					GetDataTables(tablelist, s, true, false);

				if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
					GetDataTables(tablelist, s, false, true);
			}
	
			for (int i = 0; i < tablelist.Count; i++)
			{
				if (operation.CancelRequested)
					return;

				string[] nameStrings = (string[])tablelist[i];
				LookForData(nameStrings[0], nameStrings[1], nameStrings[2]);
			}
		}
		
		/// <summary>
		/// Appends matching objects of exactly one kind to TableList; asking for both kinds or
		/// neither throws NotSupportedException. Names are tested against objectSearchPattern
		/// ignoring case.
		/// </summary>
		private void GetDataTables(ArrayList TableList, string Owner, bool getTables, bool getViews)
		{
			if (getTables == getViews)
				throw new NotSupportedException();

			ArrayList ownerObjects = GetOwnerObjects(Owner, getTables, getViews);

			foreach (string[] ownerObjec in ownerObjects)
			{
				if (operation.CancelRequested)
					return;

				string[] objectNameAndOwner = ownerObjec;

				if (IsMatch(objectNameAndOwner[1], objectSearchPattern, true))
					TableList.Add(new string[] {Owner, objectNameAndOwner[1], getTables ? "Table" : "View"});
			}
		}
		
		/// <summary>
		/// Backing field for Instance; null until first access.
		/// </summary>
		private static MySqlObjectFindProvider s_instance = null;
	}
}
