// Stand-in for the maker's JallaRel.MySql data provider: the provider's own column value types
// for BLOB (MySqlBlob), TEXT (MySqlText) and BINARY/VARBINARY (MySqlBinaryString) columns, which
// the provider gives when a table asks for provider-specific types, with the type converters that
// turn them into their string or bytes and back.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace JallaRel.MySql
{
	/// <summary>The value of a BLOB column.</summary>
	[Serializable]
	[TypeConverter(typeof(MySqlBlobConverter))]
	public partial class MySqlBlob
	{
		private readonly byte[] value;

		public MySqlBlob(byte[] value)
		{
			this.value = value ?? new byte[0];
		}

		public byte[] Value { get { return value; } }

		public override string ToString()
		{
			return Encoding.Default.GetString(value);
		}
	}

	/// <summary>The value of a TEXT column.</summary>
	[Serializable]
	[TypeConverter(typeof(MySqlTextConverter))]
	public partial class MySqlText
	{
		private readonly string value;

		public MySqlText(string value)
		{
			this.value = value ?? string.Empty;
		}

		public string Value { get { return value; } }

		public override string ToString()
		{
			return value;
		}
	}

	/// <summary>Raw bytes of a binary string column, shown as text in a chosen encoding.</summary>
	[Serializable]
	public partial class MySqlBinaryString
	{
		private readonly byte[] value;
		private Encoding encoding = Encoding.Default;

		public MySqlBinaryString(byte[] value)
		{
			this.value = value ?? new byte[0];
		}

		public byte[] Value { get { return value; } }

		public int Length { get { return value.Length; } }

		/// <summary>The encoding ToString decodes the bytes with (the system default at first).</summary>
		public Encoding Encoding
		{
			get { return encoding; }
			set { encoding = value ?? Encoding.Default; }
		}

		public override string ToString()
		{
			return encoding.GetString(value);
		}
	}

	/// <summary>Turns a BLOB value into its bytes and back.</summary>
	public class MySqlBlobConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(byte[]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return destinationType == typeof(byte[]) && value is MySqlBlob ? ((MySqlBlob)value).Value : base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(byte[]) || sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return new MySqlBlob(Encoding.Default.GetBytes((string)value));
			return value is byte[] ? new MySqlBlob((byte[])value) : base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>Turns a TEXT value into its string and back.</summary>
	public class MySqlTextConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return destinationType == typeof(string) && value is MySqlText ? ((MySqlText)value).Value : base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(byte[]) || sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is byte[])
				return new MySqlText(Encoding.Default.GetString((byte[])value));
			return value is string ? new MySqlText((string)value) : base.ConvertFrom(context, culture, value);
		}
	}

	internal static class MySqlLobValues
	{
		/// <summary>The plain value (bytes or string) behind a provider value object.</summary>
		internal static object Unwrap(object value)
		{
			MySqlBlob blob = value as MySqlBlob;
			if (blob != null)
				return blob.Value;
			MySqlText text = value as MySqlText;
			if (text != null)
				return text.Value;
			MySqlBinaryString bin = value as MySqlBinaryString;
			if (bin != null)
				return bin.Value;
			return value;
		}
	}
}
