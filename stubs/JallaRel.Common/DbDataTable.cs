// Stand-in for the maker's JallaRel.Common library: a self-filling data table. It reads its rows
// from a provider reader (whole or page by page), keeps the reader's schema table under the
// extended property "Schema" and each column's size under the column's extended property "size",
// and says whether its changes are cached or written at once (CachedUpdates).
using System;
using System.Data;

namespace JallaRel.Common
{
	public abstract partial class DbDataTable : DataTable
	{
		/// <summary>The reader rows are fetched from; null when none is open or this table's result set is done.</summary>
		protected IDataReader reader;

		private bool fetchAll = true;
		private bool cachedUpdates;
		private bool queryRecordCount;
		private bool returnProviderSpecificTypes;
		private int recordCount = -1;
		private int fieldCount;

		/// <summary>True while rows are being loaded from the reader (their changes are not posted).</summary>
		protected bool Loading;

		protected DbDataTable()
		{
		}

		/// <summary>True to fetch every row when the table is opened; false to fetch on demand.</summary>
		public bool FetchAll
		{
			get { return fetchAll; }
			set { fetchAll = value; }
		}

		/// <summary>True to keep changes in the table; false to write each changed row to the server at once.</summary>
		public bool CachedUpdates
		{
			get { return cachedUpdates; }
			set { cachedUpdates = value; }
		}

		/// <summary>True to count the records of the query before fetching them.</summary>
		public bool QueryRecordCount
		{
			get { return queryRecordCount; }
			set { queryRecordCount = value; }
		}

		/// <summary>True to give columns the provider's own value types (LOBs, binary strings).</summary>
		public bool ReturnProviderSpecificTypes
		{
			get { return returnProviderSpecificTypes; }
			set { returnProviderSpecificTypes = value; }
		}

		/// <summary>The record count of the query when it was counted, else the rows fetched so far.</summary>
		public int RecordCount
		{
			get { return recordCount >= 0 ? recordCount : Rows.Count; }
		}

		/// <summary>Runs the select command and opens its reader.</summary>
		protected abstract IDataReader ExecuteSelect();

		/// <summary>Counts the records the select command returns.</summary>
		protected abstract int CountRecords();

		/// <summary>Executes the select command and makes the table ready to fetch.</summary>
		public void Prepare()
		{
			CloseReader();
			// counted first, so a query that cannot be counted leaves the rows as they are
			int count = queryRecordCount ? CountRecords() : -1;
			// Running the query again replaces the rows fetched before.
			Loading = true;
			try
			{
				Clear();
			}
			finally
			{
				Loading = false;
			}
			recordCount = count;
			Open(ExecuteSelect());
		}

		/// <summary>Takes an open reader positioned on a result set and builds the columns from it.</summary>
		public void Open(IDataReader reader)
		{
			this.reader = reader;
			LoadSchema();
			if (fetchAll)
				Fill();
		}

		/// <summary>Fetches every remaining row of the current result set.</summary>
		public int Fill()
		{
			if (reader == null)
			{
				if (Columns.Count > 0)
					return 0;
				Prepare();
				if (fetchAll)
					return Rows.Count;
			}
			return FetchRows(int.MaxValue);
		}

		/// <summary>Runs the query again and fetches pageSize rows from startRecord on (one page); the reader is closed after the page.</summary>
		public int FillPage(int startRecord, int pageSize)
		{
			Prepare();
			for (int i = 0; i < startRecord && reader != null && reader.Read(); i++)
			{
			}
			int count = FetchRows(pageSize);
			CloseReader();
			return count;
		}

		private void LoadSchema()
		{
			if (reader == null || reader.IsClosed)
				return;
			DataTable schema = reader.GetSchemaTable();
			ExtendedProperties["Schema"] = schema;
			fieldCount = reader.FieldCount;
			if (Columns.Count > 0)
				return;
			System.Data.Common.DbDataReader dbReader = reader as System.Data.Common.DbDataReader;
			for (int i = 0; i < fieldCount; i++)
			{
				string name = reader.GetName(i);
				if (string.IsNullOrEmpty(name))
					name = "Column" + (i + 1);
				string unique = name;
				for (int n = 1; Columns.Contains(unique); n++)
					unique = name + n;
				Type type = returnProviderSpecificTypes && dbReader != null
					? dbReader.GetProviderSpecificFieldType(i) : reader.GetFieldType(i);
				DataColumn column = new DataColumn(unique, type);
				column.Caption = name;
				long size = 0;
				if (schema != null && i < schema.Rows.Count && schema.Columns.Contains("ColumnSize")
					&& schema.Rows[i]["ColumnSize"] != DBNull.Value)
					size = Convert.ToInt64(schema.Rows[i]["ColumnSize"]);
				column.ExtendedProperties["size"] = size;
				Columns.Add(column);
			}
		}

		private int FetchRows(int max)
		{
			if (reader == null || reader.IsClosed)
				return 0;
			System.Data.Common.DbDataReader dbReader = reader as System.Data.Common.DbDataReader;
			bool providerTypes = returnProviderSpecificTypes && dbReader != null;
			object[] values = new object[fieldCount];
			int count = 0;
			Loading = true;
			BeginLoadData();
			try
			{
				while (count < max)
				{
					if (!reader.Read())
					{
						// This result set is done: move the reader on for the next table, and close it
						// when nothing follows.
						IDataReader done = reader;
						reader = null;
						if (!done.NextResult())
							done.Close();
						break;
					}
					if (providerTypes)
						dbReader.GetProviderSpecificValues(values);
					else
						reader.GetValues(values);
					try
					{
						LoadDataRow(values, true);
					}
					catch (Exception ex)
					{
						if (!(ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException))
							throw;
						OnLoadError(ex, values);
						continue;
					}
					count++;
				}
			}
			finally
			{
				EndLoadData();
				Loading = false;
			}
			return count;
		}

		/// <summary>A fetched row could not be stored; the default rethrows the error.</summary>
		protected virtual void OnLoadError(Exception error, object[] values)
		{
			throw error;
		}

		private void CloseReader()
		{
			if (reader != null && !reader.IsClosed)
				reader.Close();
			reader = null;
		}
	}
}
