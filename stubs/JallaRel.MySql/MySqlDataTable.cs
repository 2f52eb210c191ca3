// Stand-in for the maker's JallaRel.MySql data provider: a self-filling data table on a MySQL
// select command. Unless CachedUpdates is on, every row the user adds, changes or deletes is
// written to the server at once (INSERT/UPDATE/DELETE on the table the columns come from, keyed by
// its key columns), with RowUpdating before and RowUpdated after each row.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace JallaRel.MySql
{
	public partial class MySqlDataTable : JallaRel.Common.DbDataTable
	{
		private MySqlCommand selectCommand;
		private bool quoted = true;

		public MySqlDataTable()
		{
			RowChanging += OnRowChangingPost;
			RowDeleting += OnRowChangingPost;
			RowChanged += OnRowChangedAccept;
			RowDeleted += OnRowChangedAccept;
		}

		public MySqlDataTable(string tableName) : this()
		{
			TableName = tableName;
		}

		public event MySqlRowUpdatingEventHandler RowUpdating;
		public event MySqlRowUpdatedEventHandler RowUpdated;

		/// <summary>Raised when a fetched value cannot be stored in its column.</summary>
		public event FillErrorEventHandler FillError;

		/// <summary>The statement the rows come from; its connection is the one rows are written on.</summary>
		public MySqlCommand SelectCommand
		{
			get { return selectCommand; }
			set { selectCommand = value; }
		}

		/// <summary>True to write table and column names in backquotes in the statements it sends.</summary>
		public bool Quoted
		{
			get { return quoted; }
			set { quoted = value; }
		}

		protected override IDataReader ExecuteSelect()
		{
			return selectCommand.ExecuteReader();
		}

		protected override int CountRecords()
		{
			MySqlCommand count = selectCommand.Clone();
			count.CommandType = CommandType.Text;
			string sql = selectCommand.CommandType == CommandType.TableDirect
				? "SELECT * FROM " + selectCommand.CommandText : selectCommand.CommandText.Trim().TrimEnd(';');
			count.CommandText = "SELECT COUNT(*) FROM (" + sql + ") AS count_source";
			return Convert.ToInt32(count.ExecuteScalar());
		}

		/// <summary>The row that was just written to the server and is to be accepted.</summary>
		private DataRow posted;

		/// <summary>
		/// Writes an added, changed or deleted row to the server before the table takes the change,
		/// so a change the server refuses is not taken (the error goes to the caller).
		/// </summary>
		private void OnRowChangingPost(object sender, DataRowChangeEventArgs e)
		{
			if (Loading || CachedUpdates)
				return;
			switch (e.Action)
			{
				case DataRowAction.Add:
					PostRow(e.Row, StatementType.Insert);
					break;
				case DataRowAction.Change:
					PostRow(e.Row, StatementType.Update);
					break;
				case DataRowAction.Delete:
					PostRow(e.Row, StatementType.Delete);
					break;
			}
		}

		/// <summary>A row the server took is now the row as the server has it.</summary>
		private void OnRowChangedAccept(object sender, DataRowChangeEventArgs e)
		{
			if (posted != e.Row)
				return;
			posted = null;
			e.Row.AcceptChanges();
			if (insertedId == null)
				return;
			// An added row takes the value the server gave its AUTO_INCREMENT column.
			Loading = true;
			try
			{
				e.Row[insertedId.Column] = Convert.ChangeType(insertedId.Value, insertedId.Column.DataType);
				e.Row.AcceptChanges();
			}
			finally
			{
				Loading = false;
				insertedId = null;
			}
		}

		private sealed class InsertedId
		{
			public DataColumn Column;
			public object Value;
		}

		/// <summary>The AUTO_INCREMENT value of the row just inserted, set on the row when it is accepted.</summary>
		private InsertedId insertedId;

		private InsertedId ReadInsertedId(DataRow row, MySqlCommand insert)
		{
			DataTable schema = ExtendedProperties["Schema"] as DataTable;
			if (schema == null || !schema.Columns.Contains("IsAutoIncrement"))
				return null;
			for (int i = 0; i < schema.Rows.Count && i < Columns.Count; i++)
				if (schema.Rows[i]["IsAutoIncrement"] is bool && (bool)schema.Rows[i]["IsAutoIncrement"] && row[Columns[i], DataRowVersion.Proposed] is DBNull)
				{
					MySqlCommand last = new MySqlCommand("SELECT LAST_INSERT_ID()", insert.Connection);
					InsertedId id = new InsertedId();
					id.Column = Columns[i];
					id.Value = last.ExecuteScalar();
					return id;
				}
			return null;
		}

		private void PostRow(DataRow row, StatementType type)
		{
			DataTableMapping mapping = new DataTableMapping(TableName, TableName);
			MySqlRowUpdatingEventArgs updating = new MySqlRowUpdatingEventArgs(row, null, type, mapping);
			MySqlRowUpdatingEventHandler before = RowUpdating;
			if (before != null)
				before(this, updating);
			if (updating.Status == UpdateStatus.SkipCurrentRow || updating.Status == UpdateStatus.SkipAllRemainingRows)
				return;

			MySqlRowUpdatedEventArgs updated = null;
			try
			{
				MySqlCommand command = BuildStatement(row, type);
				updated = new MySqlRowUpdatedEventArgs(row, command, type, mapping);
				// A change that leaves every value as it was has nothing to write.
				int affected = command == null ? 1 : command.ExecuteNonQuery();
				if (affected == 0 && type != StatementType.Insert)
					throw new DBConcurrencyException("The row was changed or deleted on the server since it was read.");
				row.ClearErrors();
				if (type == StatementType.Insert && command != null)
					insertedId = ReadInsertedId(row, command);
				posted = row;
			}
			catch (Exception ex)
			{
				if (updated == null)
					updated = new MySqlRowUpdatedEventArgs(row, null, type, mapping);
				updated.Errors = ex;
				updated.Status = UpdateStatus.ErrorsOccurred;
			}
			finally
			{
				MySqlRowUpdatedEventHandler after = RowUpdated;
				if (after != null && updated != null)
					after(this, updated);
			}
			if (updated.Status == UpdateStatus.ErrorsOccurred && updated.Errors != null)
				throw updated.Errors;
		}

		private string Quote(string name)
		{
			return quoted ? "`" + name.Replace("`", "``") + "`" : name;
		}

		private sealed class ColumnSource
		{
			public DataColumn Column;
			public string BaseName;
			public bool IsKey;
			public MySqlType Type;
		}

		/// <summary>The INSERT/UPDATE/DELETE statement for a row, on the table its columns come from (null when an update changes nothing).</summary>
		private MySqlCommand BuildStatement(DataRow row, StatementType type)
		{
			// During the change the new values are the proposed ones; the server's are the original
			// (or, for a row never changed, the current) ones.
			DataRowVersion newValues = row.HasVersion(DataRowVersion.Proposed) ? DataRowVersion.Proposed : DataRowVersion.Current;
			DataRowVersion oldValues = row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Current;
			DataTable schema = ExtendedProperties["Schema"] as DataTable;
			if (schema == null || selectCommand == null)
				throw new InvalidOperationException("The table has no source to write its rows to.");

			string baseTable = null;
			string baseSchema = null;
			List<ColumnSource> columns = new List<ColumnSource>();
			List<DataColumn> others = new List<DataColumn>();
			for (int i = 0; i < schema.Rows.Count && i < Columns.Count; i++)
			{
				DataRow s = schema.Rows[i];
				string table = s["BaseTableName"] as string;
				if (string.IsNullOrEmpty(table))
				{
					others.Add(Columns[i]);
					continue;
				}
				if (baseTable == null)
				{
					baseTable = table;
					baseSchema = s["BaseSchemaName"] as string;
				}
				else if (!string.Equals(baseTable, table, StringComparison.OrdinalIgnoreCase))
				{
					others.Add(Columns[i]);
					continue;
				}
				ColumnSource c = new ColumnSource();
				c.Column = Columns[i];
				c.BaseName = (s["BaseColumnName"] as string) ?? Columns[i].ColumnName;
				c.IsKey = s["IsKey"] is bool && (bool)s["IsKey"];
				c.Type = (MySqlType)Convert.ToInt32(s["ProviderType"]);
				columns.Add(c);
			}
			if (baseTable == null)
				throw new InvalidOperationException("The rows do not come from a single table, so they cannot be written back.");
			// a value given to a column of another table or of an expression would be lost unwritten
			foreach (DataColumn o in others)
				if (type == StatementType.Insert ? !(row[o, newValues] is DBNull) : type == StatementType.Update && !Equals(row[o, newValues], row[o, oldValues]))
					throw new InvalidOperationException("Column '" + o.ColumnName + "' does not come from table " + baseTable + ", so its value cannot be written back.");

			MySqlCommand cmd = new MySqlCommand(null, selectCommand.Connection);
			StringBuilder sql = new StringBuilder();
			string target = (string.IsNullOrEmpty(baseSchema) ? string.Empty : Quote(baseSchema) + ".") + Quote(baseTable);
			int n = 0;
			if (type == StatementType.Insert)
			{
				StringBuilder names = new StringBuilder();
				StringBuilder values = new StringBuilder();
				foreach (ColumnSource c in columns)
				{
					object v = row[c.Column, newValues];
					// a value not given leaves the column its default on the server
					if (v is DBNull)
						continue;
					if (names.Length > 0)
					{
						names.Append(", ");
						values.Append(", ");
					}
					names.Append(Quote(c.BaseName));
					values.Append(AddParameter(cmd, ref n, c, v));
				}
				sql.Append("INSERT INTO ").Append(target).Append(" (").Append(names).Append(") VALUES (").Append(values).Append(")");
			}
			else
			{
				if (type == StatementType.Update)
				{
					sql.Append("UPDATE ").Append(target).Append(" SET ");
					bool first = true;
					foreach (ColumnSource c in columns)
					{
						object v = row[c.Column, newValues];
						if (Equals(v, row[c.Column, oldValues]))
							continue;
						if (!first)
							sql.Append(", ");
						first = false;
						sql.Append(Quote(c.BaseName)).Append(" = ").Append(AddParameter(cmd, ref n, c, v));
					}
					if (first)
						return null;
				}
				else
				{
					sql.Append("DELETE FROM ").Append(target);
				}

				bool hasKey = columns.Exists(c => c.IsKey);
				sql.Append(" WHERE ");
				bool firstCondition = true;
				foreach (ColumnSource c in columns)
				{
					if (hasKey && !c.IsKey)
						continue;
					// Large values are left out of the match when the table has no key.
					if (!hasKey && (MySqlTypes.IsBlob(c.Type) || MySqlTypes.IsText(c.Type)))
						continue;
					if (!firstCondition)
						sql.Append(" AND ");
					firstCondition = false;
					object original = row[c.Column, oldValues];
					if (original is DBNull)
						sql.Append(Quote(c.BaseName)).Append(" IS NULL");
					else
						sql.Append(Quote(c.BaseName)).Append(" = ").Append(AddParameter(cmd, ref n, c, original));
				}
				if (firstCondition)
					sql.Append("1 = 1");
				sql.Append(" LIMIT 1");
			}
			cmd.CommandText = sql.ToString();
			return cmd;
		}

		private static string AddParameter(MySqlCommand cmd, ref int n, ColumnSource c, object value)
		{
			string name = "p" + (++n).ToString(System.Globalization.CultureInfo.InvariantCulture);
			MySqlParameter p = new MySqlParameter(name, value);
			p.MySqlType = c.Type;
			cmd.Parameters.Add(p);
			return "@" + name;
		}

		/// <summary>Reports a value that could not be stored; rethrows unless a FillError handler says to go on.</summary>
		protected override void OnLoadError(Exception error, object[] values)
		{
			FillErrorEventArgs e = new FillErrorEventArgs(this, values);
			e.Errors = error;
			FillErrorEventHandler handler = FillError;
			if (handler != null)
				handler(this, e);
			if (!e.Continue)
				throw error;
		}
	}
}
