// Stand-in for the maker's JallaRel.MySql data provider: command parameters with a MySQL type
// (MySqlType) and their collection. Names are matched without their prefix (@, : or ?) and
// without regard to case, so ":Id" in a statement is found as "id".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace JallaRel.MySql
{
	public partial class MySqlParameter : JallaRel.Common.DbParameter, ICloneable
	{
		private string name = string.Empty;
		private object value;
		private MySqlType mySqlType = MySqlType.VarChar;
		private bool typeSet;
		private ParameterDirection direction = ParameterDirection.Input;
		private bool isNullable;
		private int size;
		private string sourceColumn = string.Empty;
		private bool sourceColumnNullMapping;
		private DataRowVersion sourceVersion = DataRowVersion.Current;

		public MySqlParameter()
		{
		}

		public MySqlParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			Value = value;
		}

		public MySqlParameter(string parameterName, MySqlType type)
		{
			ParameterName = parameterName;
			MySqlType = type;
		}

		public MySqlParameter(string parameterName, MySqlType type, int size, string sourceColumn)
			: this(parameterName, type)
		{
			this.size = size;
			SourceColumn = sourceColumn;
		}

		/// <summary>The name without its prefix (@, : or ?).</summary>
		internal static string BareName(string n)
		{
			if (string.IsNullOrEmpty(n))
				return string.Empty;
			if (n[0] == '@' || n[0] == ':' || n[0] == '?')
				return n.Substring(1);
			return n;
		}

		public override string ParameterName
		{
			get { return name; }
			set { name = BareName(value); }
		}

		public override object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>The MySQL type; when never set it follows the value.</summary>
		public MySqlType MySqlType
		{
			get
			{
				if (!typeSet && value != null && !(value is DBNull))
					return TypeOfValue(value);
				return mySqlType;
			}
			set
			{
				mySqlType = value;
				typeSet = true;
			}
		}

		public override DbType DbType
		{
			get { return ToDbType(MySqlType); }
			set { MySqlType = FromDbType(value); }
		}

		public override void ResetDbType()
		{
			typeSet = false;
			mySqlType = MySqlType.VarChar;
		}

		public override ParameterDirection Direction
		{
			get { return direction; }
			set { direction = value; }
		}

		public override bool IsNullable
		{
			get { return isNullable; }
			set { isNullable = value; }
		}

		public override int Size
		{
			get { return size; }
			set { size = value; }
		}

		public override string SourceColumn
		{
			get { return sourceColumn; }
			set { sourceColumn = value ?? string.Empty; }
		}

		public override bool SourceColumnNullMapping
		{
			get { return sourceColumnNullMapping; }
			set { sourceColumnNullMapping = value; }
		}

		public override DataRowVersion SourceVersion
		{
			get { return sourceVersion; }
			set { sourceVersion = value; }
		}

		internal bool TypeSet { get { return typeSet; } }

		public MySqlParameter Clone()
		{
			return (MySqlParameter)MemberwiseClone();
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>The MySqlConnector parameter that carries this one to the server.</summary>
		internal MySqlConnector.MySqlParameter ToConnector()
		{
			MySqlConnector.MySqlParameter p = new MySqlConnector.MySqlParameter();
			p.ParameterName = "@" + name;
			p.Direction = direction;
			if (typeSet)
				p.MySqlDbType = MySqlTypes.ToConnector(mySqlType);
			if (size > 0)
				p.Size = size;
			p.Value = value == null ? DBNull.Value : MySqlLobValues.Unwrap(value);
			return p;
		}

		private static MySqlType TypeOfValue(object v)
		{
			v = MySqlLobValues.Unwrap(v);
			if (v is int || v is uint || v is ushort) return MySqlType.Int;
			if (v is long || v is ulong) return MySqlType.BigInt;
			if (v is short) return MySqlType.SmallInt;
			if (v is byte || v is sbyte || v is bool) return MySqlType.TinyInt;
			if (v is decimal) return MySqlType.Decimal;
			if (v is double) return MySqlType.Double;
			if (v is float) return MySqlType.Float;
			if (v is DateTime) return MySqlType.DateTime;
			if (v is TimeSpan) return MySqlType.Time;
			if (v is byte[]) return MySqlType.Blob;
			return MySqlType.VarChar;
		}

		internal static DbType ToDbType(MySqlType t)
		{
			switch (t)
			{
				case MySqlType.TinyInt: return DbType.Byte;
				case MySqlType.SmallInt: return DbType.Int16;
				case MySqlType.Int: case MySqlType.MediumInt: case MySqlType.Year: return DbType.Int32;
				case MySqlType.BigInt: return DbType.Int64;
				case MySqlType.Bit: return DbType.UInt64;
				case MySqlType.Decimal: return DbType.Decimal;
				case MySqlType.Double: return DbType.Double;
				case MySqlType.Float: return DbType.Single;
				case MySqlType.Date: return DbType.Date;
				case MySqlType.DateTime: case MySqlType.Timestamp: return DbType.DateTime;
				case MySqlType.Time: return DbType.Time;
				default:
					return MySqlTypes.ClrType(t) == typeof(byte[]) ? DbType.Binary : DbType.String;
			}
		}

		internal static MySqlType FromDbType(DbType t)
		{
			switch (t)
			{
				case DbType.Byte: case DbType.SByte: case DbType.Boolean: return MySqlType.TinyInt;
				case DbType.Int16: case DbType.UInt16: return MySqlType.SmallInt;
				case DbType.Int32: case DbType.UInt32: return MySqlType.Int;
				case DbType.Int64: case DbType.UInt64: return MySqlType.BigInt;
				case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return MySqlType.Decimal;
				case DbType.Double: return MySqlType.Double;
				case DbType.Single: return MySqlType.Float;
				case DbType.Date: return MySqlType.Date;
				case DbType.DateTime: case DbType.DateTime2: case DbType.DateTimeOffset: return MySqlType.DateTime;
				case DbType.Time: return MySqlType.Time;
				case DbType.Binary: return MySqlType.Blob;
				case DbType.StringFixedLength: case DbType.AnsiStringFixedLength: return MySqlType.Char;
				default: return MySqlType.VarChar;
			}
		}
	}

	public partial class MySqlParameterCollection : JallaRel.Common.DbParameterCollection
	{
		private readonly List<MySqlParameter> items = new List<MySqlParameter>();
		private readonly object syncRoot = new object();

		public new MySqlParameter this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public new MySqlParameter this[string parameterName]
		{
			get
			{
				int i = IndexOf(parameterName);
				if (i < 0)
					throw new IndexOutOfRangeException("Parameter '" + parameterName + "' not found in the collection.");
				return items[i];
			}
			set
			{
				int i = IndexOf(parameterName);
				if (i < 0)
					Add(value);
				else
					items[i] = value;
			}
		}

		public MySqlParameter Add(MySqlParameter parameter)
		{
			items.Add(parameter);
			return parameter;
		}

		public MySqlParameter Add(string parameterName, MySqlType type)
		{
			return Add(new MySqlParameter(parameterName, type));
		}

		public MySqlParameter AddWithValue(string parameterName, object value)
		{
			return Add(new MySqlParameter(parameterName, value));
		}

		public override int Add(object value)
		{
			items.Add((MySqlParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object v in values)
				Add(v);
		}

		public override void Clear()
		{
			items.Clear();
		}

		public override bool Contains(object value)
		{
			return items.Contains(value as MySqlParameter);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public override int IndexOf(object value)
		{
			return items.IndexOf(value as MySqlParameter);
		}

		public override int IndexOf(string parameterName)
		{
			string bare = MySqlParameter.BareName(parameterName);
			for (int i = 0; i < items.Count; i++)
				if (string.Equals(items[i].ParameterName, bare, StringComparison.OrdinalIgnoreCase))
					return i;
			return -1;
		}

		public override void Insert(int index, object value)
		{
			items.Insert(index, (MySqlParameter)value);
		}

		public override bool IsFixedSize
		{
			get { return false; }
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override bool IsSynchronized
		{
			get { return false; }
		}

		public override void Remove(object value)
		{
			items.Remove(value as MySqlParameter);
		}

		public override void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			int i = IndexOf(parameterName);
			if (i >= 0)
				items.RemoveAt(i);
		}

		public override object SyncRoot
		{
			get { return syncRoot; }
		}

		protected override DbParameter GetParameter(int index)
		{
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return this[parameterName];
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			items[index] = (MySqlParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			this[parameterName] = (MySqlParameter)value;
		}
	}
}
