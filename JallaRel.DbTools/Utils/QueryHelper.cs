using System;
using System.Data;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Runs statements on a connection of a connection support: the connection is locked for the
	/// statement (for a reader, until the reader is closed) and the text is written to the SQL
	/// log when the options ask for it.
	/// </summary>
	public sealed class QueryHelper
	{
		private const string SqlLogPane = "SQL Log";

		private QueryHelper()
		{
		}

		/// <summary>
		/// Writes the statement to the SQL log pane when the log of its kind is turned on
		/// (SqlLogSchemaObjectEditor for stored code, SqlLogInternalOperation for the rest).
		/// </summary>
		public static void OutputTextToSqlLog(SqlType sqlType, string text)
		{
			if (text == null || text.Trim().Length == 0 || !ServiceManager.IsServiceLoaded(typeof(IOutputService)))
				return;
			string option = sqlType == SqlType.PlSql ? "SqlLogSchemaObjectEditor" : "SqlLogInternalOperation";
			try
			{
				object enabled = ServiceManager.Options.GetValue(option);
				if (enabled is bool && !(bool)enabled)
					return;
			}
			catch (ArgumentException)
			{
			}
			string line = text.TrimEnd();
			if (!line.EndsWith(";"))
				line += ";";
			ServiceManager.Output.OutputString(SqlLogPane, line, false);
		}

		public static void ExecuteNonQuery(SqlType sqlType, IDataConnectionSupport connectionSupport, string commandText)
		{
			OutputTextToSqlLog(sqlType, commandText);
			IDbConnection connection = connectionSupport.LockIDbConnection();
			bool fatal = false;
			try
			{
				using (IDbCommand command = connection.CreateCommand())
				{
					command.CommandText = commandText;
					command.CommandTimeout = connectionSupport.ExecutionTimeout;
					command.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				fatal = connectionSupport.IsFatalError(ex);
				throw;
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(connection, fatal);
			}
		}

		public static IDataReader ExecuteReader(IDataConnectionSupport connectionSupport, string commandText)
		{
			return ExecuteReader(connectionSupport, null, commandText);
		}

		/// <summary>
		/// Runs the query with the command given (which may be cancelled by its owner), or a new
		/// one; the connection stays locked until the reader is closed.
		/// </summary>
		public static IDataReader ExecuteReader(IDataConnectionSupport connectionSupport, IDbCommand command, string commandText)
		{
			OutputTextToSqlLog(SqlType.Query, commandText);
			IDbConnection connection = connectionSupport.LockIDbConnection();
			try
			{
				if (command == null)
				{
					command = connection.CreateCommand();
					command.CommandTimeout = connectionSupport.ExecutionTimeout;
				}
				else
					command.Connection = connection;
				command.CommandText = commandText;
				command.CommandType = CommandType.Text;
				IDataReader reader = command.ExecuteReader();
				// A statement without rows (TRUNCATE...) leaves nothing to read: the connection is
				// given back at once.
				if (reader.FieldCount == 0)
				{
					reader.Close();
					connectionSupport.UnlockIDbConnection(connection, false);
					return reader;
				}
				// The provider's own reader is handed out as it is (callers read its MySQL-specific
				// values); it gives the connection back through its Closed event.
				JallaRel.MySql.MySqlDataReader mySqlReader = reader as JallaRel.MySql.MySqlDataReader;
				if (mySqlReader != null)
				{
					IDbConnection locked = connection;
					mySqlReader.Closed += delegate { connectionSupport.UnlockIDbConnection(locked, false); };
					return mySqlReader;
				}
				return new LockedReader(reader, connectionSupport, connection);
			}
			catch (Exception ex)
			{
				connectionSupport.UnlockIDbConnection(connection, connectionSupport.IsFatalError(ex));
				throw;
			}
		}

		/// <summary>
		/// A reader that gives the connection back when it is closed.
		/// </summary>
		private sealed class LockedReader : IDataReader
		{
			private IDataReader reader;
			private IDataConnectionSupport connectionSupport;
			private IDbConnection connection;

			public LockedReader(IDataReader reader, IDataConnectionSupport connectionSupport, IDbConnection connection)
			{
				this.reader = reader;
				this.connectionSupport = connectionSupport;
				this.connection = connection;
			}

			public void Close()
			{
				if (connection == null)
					return;
				try
				{
					reader.Close();
				}
				finally
				{
					IDbConnection locked = connection;
					connection = null;
					connectionSupport.UnlockIDbConnection(locked, false);
				}
			}

			public void Dispose()
			{
				Close();
				reader.Dispose();
			}

			public int Depth { get { return reader.Depth; } }
			public bool IsClosed { get { return connection == null || reader.IsClosed; } }
			public int RecordsAffected { get { return reader.RecordsAffected; } }
			public int FieldCount { get { return reader.FieldCount; } }
			public object this[int i] { get { return reader[i]; } }
			public object this[string name] { get { return reader[name]; } }
			public DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
			public bool NextResult() { return reader.NextResult(); }
			public bool Read() { return reader.Read(); }
			public bool GetBoolean(int i) { return reader.GetBoolean(i); }
			public byte GetByte(int i) { return reader.GetByte(i); }
			public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
			public char GetChar(int i) { return reader.GetChar(i); }
			public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
			public IDataReader GetData(int i) { return reader.GetData(i); }
			public string GetDataTypeName(int i) { return reader.GetDataTypeName(i); }
			public DateTime GetDateTime(int i) { return reader.GetDateTime(i); }
			public decimal GetDecimal(int i) { return reader.GetDecimal(i); }
			public double GetDouble(int i) { return reader.GetDouble(i); }
			public Type GetFieldType(int i) { return reader.GetFieldType(i); }
			public float GetFloat(int i) { return reader.GetFloat(i); }
			public Guid GetGuid(int i) { return reader.GetGuid(i); }
			public short GetInt16(int i) { return reader.GetInt16(i); }
			public int GetInt32(int i) { return reader.GetInt32(i); }
			public long GetInt64(int i) { return reader.GetInt64(i); }
			public string GetName(int i) { return reader.GetName(i); }
			public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
			public string GetString(int i) { return reader.GetString(i); }
			public object GetValue(int i) { return reader.GetValue(i); }
			public int GetValues(object[] values) { return reader.GetValues(values); }
			public bool IsDBNull(int i) { return reader.IsDBNull(i); }
		}
	}
}
