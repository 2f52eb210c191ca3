// Stand-in for the maker's JallaRel.MySql data provider: reads the result sets of a MySqlCommand
// from a MySqlConnector reader. GetString gives any column as text; GetDataTypeName gives MySQL's
// type names (BLOB for every blob, TEXT for every text, ...); the provider-specific getters give
// MySqlBlob, MySqlText and MySqlBinaryString values; GetSchemaTable's ProviderType is a MySqlType.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace JallaRel.MySql
{
	public partial class MySqlDataReader : JallaRel.Common.DbDataReader
	{
		private readonly MySqlCommand command;
		private readonly MySqlConnector.MySqlCommand innerCommand;
		private readonly MySqlConnector.MySqlDataReader inner;
		private readonly CommandBehavior behavior;
		private bool closed;
		private bool rowsDone;
		private bool? lookahead;
		private MySqlType[] types;

		internal MySqlDataReader(MySqlCommand command, MySqlConnector.MySqlCommand innerCommand,
			MySqlConnector.MySqlDataReader inner, CommandBehavior behavior)
		{
			this.command = command;
			this.innerCommand = innerCommand;
			this.inner = inner;
			this.behavior = behavior;
		}

		private Exception Failed(Exception e)
		{
			return command.Connection != null ? command.Connection.Failed(e) : MySqlException.Wrap(e);
		}

		public override bool Read()
		{
			if (closed || lookahead.HasValue)
				return false;
			try
			{
				bool more = inner.Read();
				rowsDone = !more;
				return more;
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
		}

		public override bool NextResult()
		{
			if (closed)
				return false;
			types = null;
			rowsDone = false;
			if (lookahead.HasValue)
			{
				bool next = lookahead.Value;
				lookahead = null;
				return next;
			}
			try
			{
				return inner.NextResult();
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
		}

		/// <summary>True when the reader is closed, or this result set is read out and no other follows.</summary>
		public override bool EndOfData
		{
			get
			{
				if (closed)
					return true;
				if (!rowsDone)
					return false;
				if (!lookahead.HasValue)
				{
					try
					{
						lookahead = inner.NextResult();
					}
					catch (Exception e)
					{
						throw Failed(e);
					}
				}
				return !lookahead.Value;
			}
		}

		public override void Close()
		{
			if (closed)
				return;
			closed = true;
			try
			{
				inner.Dispose();
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
			finally
			{
				command.ReaderClosed(innerCommand);
				if ((behavior & CommandBehavior.CloseConnection) != 0 && command.Connection != null)
					command.Connection.Close();
				if (Closed != null)
					Closed(this, EventArgs.Empty);
			}
		}

		/// <summary>Raised once the reader has closed (a caller that lent its connection takes it back).</summary>
		public event EventHandler Closed;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}

		public override bool IsClosed { get { return closed; } }
		public override int Depth { get { return 0; } }
		public override int RecordsAffected { get { return inner.RecordsAffected; } }
		public override bool HasRows { get { return !closed && inner.HasRows; } }
		public override int FieldCount { get { return closed ? 0 : inner.FieldCount; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public override string GetName(int ordinal) { return inner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
		public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
		public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
		public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
		public override int GetValues(object[] values) { return inner.GetValues(values); }

		/// <summary>The MySQL type of a column of the current result set.</summary>
		public MySqlType GetMySqlType(int ordinal)
		{
			if (types == null)
			{
				ReadOnlyCollection<DbColumn> columns = inner.GetColumnSchema();
				types = new MySqlType[columns.Count];
				for (int i = 0; i < columns.Count; i++)
				{
					MySqlConnector.MySqlDbColumn c = columns[i] as MySqlConnector.MySqlDbColumn;
					types[i] = c != null ? MySqlTypes.FromConnector(c.ProviderType) : MySqlType.VarChar;
				}
			}
			return types[ordinal];
		}

		/// <summary>The MySQL name of a column's type (e.g. INT, VARCHAR, DATETIME, BLOB, TEXT, BINARY).</summary>
		public override string GetDataTypeName(int ordinal)
		{
			return MySqlTypes.TypeName(GetMySqlType(ordinal));
		}

		/// <summary>Any column as text: dates as yyyy-MM-dd[ HH:mm:ss], numbers in invariant form, bytes decoded.</summary>
		public override string GetString(int ordinal)
		{
			object v = GetValue(ordinal);
			// The program's callers test for null to skip NULL columns.
			if (v is DBNull)
				return null;
			string s = v as string;
			if (s != null)
				return s;
			byte[] bytes = v as byte[];
			if (bytes != null)
				return Encoding.Default.GetString(bytes);
			if (v is DateTime)
			{
				DateTime d = (DateTime)v;
				if (GetMySqlType(ordinal) == MySqlType.Date)
					return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				string text = d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				long fraction = d.Ticks % TimeSpan.TicksPerSecond;
				if (fraction != 0)
					text += "." + (fraction / 10).ToString("000000", CultureInfo.InvariantCulture).TrimEnd('0');
				return text;
			}
			if (v is TimeSpan)
			{
				TimeSpan t = (TimeSpan)v;
				string sign = t < TimeSpan.Zero ? "-" : string.Empty;
				t = t.Duration();
				return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}:{3:00}", sign, (int)t.TotalHours, t.Minutes, t.Seconds);
			}
			if (v is bool)
				return (bool)v ? "1" : "0";
			IFormattable f = v as IFormattable;
			return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
		}

		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return GetString(ordinal)[0]; }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		// NULL reads as 0 (a plan row's key_len of a full scan, for one).
		public override int GetInt32(int ordinal) { object v = GetValue(ordinal); return v is DBNull ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			object v = GetValue(ordinal);
			byte[] bytes = v as byte[] ?? (v is string ? Encoding.Default.GetBytes((string)v) : new byte[0]);
			if (buffer == null)
				return bytes.Length;
			long count = Math.Max(0, Math.Min(length, bytes.Length - dataOffset));
			if (count > 0)
				Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			string s = GetString(ordinal);
			if (buffer == null)
				return s.Length;
			long count = Math.Max(0, Math.Min(length, s.Length - dataOffset));
			if (count > 0)
				s.CopyTo((int)dataOffset, buffer, bufferOffset, (int)count);
			return count;
		}

		/// <summary>The raw bytes of a column (text columns encoded as UTF-8), to be decoded by the caller.</summary>
		public MySqlBinaryString GetMySqlBinaryString(int ordinal)
		{
			object v = GetValue(ordinal);
			byte[] bytes = v as byte[];
			if (bytes == null)
				bytes = v is DBNull ? new byte[0] : Encoding.UTF8.GetBytes(GetString(ordinal));
			MySqlBinaryString result = new MySqlBinaryString(bytes);
			if (!(v is byte[]))
				result.Encoding = Encoding.UTF8;
			return result;
		}

		public override Type GetProviderSpecificFieldType(int ordinal)
		{
			MySqlType t = GetMySqlType(ordinal);
			if (MySqlTypes.IsBlob(t))
				return typeof(MySqlBlob);
			if (MySqlTypes.IsText(t))
				return typeof(MySqlText);
			if (MySqlTypes.IsBinary(t))
				return typeof(MySqlBinaryString);
			return GetFieldType(ordinal);
		}

		public override object GetProviderSpecificValue(int ordinal)
		{
			object v = GetValue(ordinal);
			if (v is DBNull)
				return v;
			MySqlType t = GetMySqlType(ordinal);
			if (MySqlTypes.IsBlob(t))
				return new MySqlBlob(v as byte[] ?? Encoding.Default.GetBytes(v.ToString()));
			if (MySqlTypes.IsText(t))
				return new MySqlText(v is byte[] ? Encoding.Default.GetString((byte[])v) : v.ToString());
			if (MySqlTypes.IsBinary(t))
				return new MySqlBinaryString(v as byte[] ?? Encoding.Default.GetBytes(v.ToString()));
			return v;
		}

		public override int GetProviderSpecificValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetProviderSpecificValue(i);
			return n;
		}

		/// <summary>The columns of the result set; ProviderType holds the column's MySqlType.</summary>
		public override DataTable GetSchemaTable()
		{
			DataTable schema = inner.GetSchemaTable();
			if (schema == null)
				return null;
			int pos = schema.Columns.IndexOf("ProviderType");
			if (pos >= 0)
				schema.Columns.Remove("ProviderType");
			DataColumn providerType = schema.Columns.Add("ProviderType", typeof(int));
			if (pos >= 0)
				providerType.SetOrdinal(pos);
			for (int i = 0; i < schema.Rows.Count && i < FieldCount; i++)
				schema.Rows[i]["ProviderType"] = (int)GetMySqlType(i);
			return schema;
		}

		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this);
		}
	}
}
