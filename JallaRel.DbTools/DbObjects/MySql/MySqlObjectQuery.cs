using System;
using System.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Runs the metadata queries of the MySQL object model: values are passed as parameters
	/// @p0, @p1... and the rows are read completely before the connection goes back to the pool.
	/// </summary>
	internal sealed class MySqlObjectQuery
	{
		private MySqlObjectQuery()
		{
		}

		public static DataTable Select(IDataConnectionSupport connectionSupport, string sql, params object[] values)
		{
			if (!connectionSupport.IsOpen)
				connectionSupport.Open();
			DataTable table = new DataTable();
			table.Locale = System.Globalization.CultureInfo.InvariantCulture;
			bool fatal = false;
			IDbConnection connection = connectionSupport.LockIDbConnection();
			try
			{
				using (IDbCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					for (int i = 0; i < values.Length; i++)
					{
						IDbDataParameter parameter = command.CreateParameter();
						parameter.ParameterName = "@p" + i;
						parameter.Value = values[i] == null ? DBNull.Value : values[i];
						command.Parameters.Add(parameter);
					}
					using (IDataReader reader = command.ExecuteReader())
					{
						for (int i = 0; i < reader.FieldCount; i++)
							table.Columns.Add(reader.GetName(i), typeof(object));
						object[] row = new object[reader.FieldCount];
						while (reader.Read())
						{
							reader.GetValues(row);
							table.Rows.Add(row);
						}
					}
				}
			}
			catch (Exception e)
			{
				fatal = connectionSupport.IsFatalError(e);
				throw;
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(connection, fatal);
			}
			return table;
		}

		/// <summary>
		/// The first value of the first row, or null.
		/// </summary>
		public static object Scalar(IDataConnectionSupport connectionSupport, string sql, params object[] values)
		{
			DataTable table = Select(connectionSupport, sql, values);
			if (table.Rows.Count == 0 || table.Columns.Count == 0)
				return null;
			return table.Rows[0][0];
		}

		/// <summary>
		/// A value as text: byte arrays are decoded as UTF-8, nulls give an empty string.
		/// </summary>
		public static string Text(object value)
		{
			if (value == null || value == DBNull.Value)
				return string.Empty;
			byte[] bytes = value as byte[];
			if (bytes != null)
				return System.Text.Encoding.UTF8.GetString(bytes);
			return value.ToString();
		}

		public static string Text(DataRow row, string column)
		{
			return row.Table.Columns.Contains(column) ? Text(row[column]) : string.Empty;
		}

		public static string Text(DataRow row, int column)
		{
			return column < row.Table.Columns.Count ? Text(row[column]) : string.Empty;
		}

		/// <summary>
		/// The second column of SHOW CREATE ... (the DDL text); for routines, triggers and events
		/// the column is named after the object kind.
		/// </summary>
		public static string ShowCreate(IDataConnectionSupport connectionSupport, string sql, string column)
		{
			DataTable table = Select(connectionSupport, sql);
			if (table.Rows.Count == 0)
				return string.Empty;
			if (column != null && table.Columns.Contains(column))
				return Text(table.Rows[0][column]);
			return Text(table.Rows[0], 1);
		}
	}
}
