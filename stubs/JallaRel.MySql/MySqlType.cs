// Stand-in for the maker's JallaRel.MySql data provider: the MySQL column/parameter types, their
// mapping to MySqlConnector's types and to .NET types, and the value conversion the SQL executor
// uses to check parameter values (MySqlUtils.ConvertValue).
using System;
using System.Globalization;
using MyDb = MySqlConnector.MySqlDbType;

namespace JallaRel.MySql
{
	/// <summary>MySQL data types.</summary>
	public enum MySqlType
	{
		BigInt,
		Binary,
		Bit,
		Blob,
		Char,
		Date,
		DateTime,
		Decimal,
		Double,
		Enum,
		Float,
		Geometry,
		Int,
		Json,
		LongBlob,
		LongText,
		MediumBlob,
		MediumInt,
		MediumText,
		Set,
		SmallInt,
		Text,
		Time,
		Timestamp,
		TinyBlob,
		TinyInt,
		TinyText,
		VarBinary,
		VarChar,
		Year,
	}

	internal static class MySqlTypes
	{
		internal static MyDb ToConnector(MySqlType t)
		{
			switch (t)
			{
				case MySqlType.BigInt: return MyDb.Int64;
				case MySqlType.Binary: return MyDb.Binary;
				case MySqlType.Bit: return MyDb.Bit;
				case MySqlType.Blob: return MyDb.Blob;
				case MySqlType.Char: return MyDb.String;
				case MySqlType.Date: return MyDb.Date;
				case MySqlType.DateTime: return MyDb.DateTime;
				case MySqlType.Decimal: return MyDb.NewDecimal;
				case MySqlType.Double: return MyDb.Double;
				case MySqlType.Enum: return MyDb.Enum;
				case MySqlType.Float: return MyDb.Float;
				case MySqlType.Geometry: return MyDb.Geometry;
				case MySqlType.Int: return MyDb.Int32;
				case MySqlType.Json: return MyDb.JSON;
				case MySqlType.LongBlob: return MyDb.LongBlob;
				case MySqlType.LongText: return MyDb.LongText;
				case MySqlType.MediumBlob: return MyDb.MediumBlob;
				case MySqlType.MediumInt: return MyDb.Int24;
				case MySqlType.MediumText: return MyDb.MediumText;
				case MySqlType.Set: return MyDb.Set;
				case MySqlType.SmallInt: return MyDb.Int16;
				case MySqlType.Text: return MyDb.Text;
				case MySqlType.Time: return MyDb.Time;
				case MySqlType.Timestamp: return MyDb.Timestamp;
				case MySqlType.TinyBlob: return MyDb.TinyBlob;
				case MySqlType.TinyInt: return MyDb.Byte;
				case MySqlType.TinyText: return MyDb.TinyText;
				case MySqlType.VarBinary: return MyDb.VarBinary;
				case MySqlType.Year: return MyDb.Year;
				default: return MyDb.VarChar;
			}
		}

		internal static MySqlType FromConnector(MyDb t)
		{
			switch (t)
			{
				case MyDb.Int64: case MyDb.UInt64: return MySqlType.BigInt;
				case MyDb.Binary: return MySqlType.Binary;
				case MyDb.Bit: return MySqlType.Bit;
				case MyDb.Blob: return MySqlType.Blob;
				case MyDb.String: case MyDb.Guid: return MySqlType.Char;
				case MyDb.Date: case MyDb.Newdate: return MySqlType.Date;
				case MyDb.DateTime: return MySqlType.DateTime;
				case MyDb.Decimal: case MyDb.NewDecimal: return MySqlType.Decimal;
				case MyDb.Double: return MySqlType.Double;
				case MyDb.Enum: return MySqlType.Enum;
				case MyDb.Float: return MySqlType.Float;
				case MyDb.Geometry: return MySqlType.Geometry;
				case MyDb.Int32: case MyDb.UInt32: return MySqlType.Int;
				case MyDb.JSON: return MySqlType.Json;
				case MyDb.LongBlob: return MySqlType.LongBlob;
				case MyDb.LongText: return MySqlType.LongText;
				case MyDb.MediumBlob: return MySqlType.MediumBlob;
				case MyDb.Int24: case MyDb.UInt24: return MySqlType.MediumInt;
				case MyDb.MediumText: return MySqlType.MediumText;
				case MyDb.Set: return MySqlType.Set;
				case MyDb.Int16: case MyDb.UInt16: return MySqlType.SmallInt;
				case MyDb.Text: return MySqlType.Text;
				case MyDb.Time: return MySqlType.Time;
				case MyDb.Timestamp: return MySqlType.Timestamp;
				case MyDb.TinyBlob: return MySqlType.TinyBlob;
				case MyDb.Byte: case MyDb.UByte: case MyDb.Bool: return MySqlType.TinyInt;
				case MyDb.TinyText: return MySqlType.TinyText;
				case MyDb.VarBinary: return MySqlType.VarBinary;
				case MyDb.Year: return MySqlType.Year;
				default: return MySqlType.VarChar;
			}
		}

		/// <summary>The type name as MySQL writes it (BLOB for every blob, TEXT for every text, ...).</summary>
		internal static string TypeName(MySqlType t)
		{
			switch (t)
			{
				case MySqlType.TinyBlob: case MySqlType.Blob: case MySqlType.MediumBlob:
				case MySqlType.LongBlob: case MySqlType.Geometry:
					return "BLOB";
				case MySqlType.TinyText: case MySqlType.Text: case MySqlType.MediumText:
				case MySqlType.LongText: case MySqlType.Json:
					return "TEXT";
				case MySqlType.Binary: case MySqlType.VarBinary:
					return "BINARY";
				// ENUM and SET values travel as strings, and are written quoted like them.
				case MySqlType.Enum: case MySqlType.Set:
					return "VARCHAR";
				default:
					return t.ToString().ToUpperInvariant();
			}
		}

		internal static bool IsBlob(MySqlType t)
		{
			return TypeName(t) == "BLOB";
		}

		internal static bool IsText(MySqlType t)
		{
			return t == MySqlType.TinyText || t == MySqlType.Text || t == MySqlType.MediumText || t == MySqlType.LongText;
		}

		internal static bool IsBinary(MySqlType t)
		{
			return t == MySqlType.Binary || t == MySqlType.VarBinary;
		}

		/// <summary>The .NET type values of a MySQL type are given as.</summary>
		internal static Type ClrType(MySqlType t)
		{
			switch (t)
			{
				case MySqlType.BigInt: return typeof(long);
				case MySqlType.Bit: return typeof(ulong);
				case MySqlType.Int: case MySqlType.MediumInt: return typeof(int);
				case MySqlType.SmallInt: return typeof(short);
				case MySqlType.TinyInt: return typeof(sbyte);
				case MySqlType.Year: return typeof(int);
				case MySqlType.Decimal: return typeof(decimal);
				case MySqlType.Double: return typeof(double);
				case MySqlType.Float: return typeof(float);
				case MySqlType.Date: case MySqlType.DateTime: case MySqlType.Timestamp: return typeof(DateTime);
				case MySqlType.Time: return typeof(TimeSpan);
				default:
					if (IsBlob(t) || IsBinary(t))
						return typeof(byte[]);
					return typeof(string);
			}
		}
	}

	/// <summary>Value helpers of the provider.</summary>
	public static partial class MySqlUtils
	{
		/// <summary>
		/// Converts a value to the .NET type of the given MySQL type; throws when it cannot be
		/// converted. Null and DBNull stay DBNull.
		/// </summary>
		public static object ConvertValue(object value, MySqlType type)
		{
			if (value == null || value is DBNull)
				return DBNull.Value;
			value = MySqlLobValues.Unwrap(value);
			Type target = MySqlTypes.ClrType(type);
			if (target.IsInstanceOfType(value))
				return value;
			CultureInfo ci = CultureInfo.InvariantCulture;
			string s = value as string;
			if (target == typeof(byte[]))
				return s != null ? System.Text.Encoding.Default.GetBytes(s) : System.Text.Encoding.Default.GetBytes(Convert.ToString(value, ci));
			if (target == typeof(string))
			{
				byte[] bytes = value as byte[];
				return bytes != null ? System.Text.Encoding.Default.GetString(bytes) : Convert.ToString(value, ci);
			}
			if (target == typeof(TimeSpan))
				return s != null ? TimeSpan.Parse(s.Trim(), ci) : (TimeSpan)value;
			if (target == typeof(DateTime) && s != null)
				return DateTime.Parse(s.Trim(), ci);
			if (type == MySqlType.Year)
			{
				int year = Convert.ToInt32(s != null ? s.Trim() : value, ci);
				if (year != 0 && (year < 1901 || year > 2155))
					throw new OverflowException("YEAR value out of range: " + year);
				return year;
			}
			return Convert.ChangeType(s != null ? (object)s.Trim() : value, target, ci);
		}
	}
}
