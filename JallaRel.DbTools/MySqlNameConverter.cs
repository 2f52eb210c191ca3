using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// MySQL names: backquoted identifiers, single-quoted strings with backslash escapes.
	/// </summary>
	public class MySqlNameConverter : SchemaObjectNameConverter
	{
		private static MySqlNameConverter instance = new MySqlNameConverter();

		public static MySqlNameConverter Instance
		{
			get { return instance; }
		}

		public override char IdentQuote
		{
			get { return '`'; }
		}

		public override string Validate(string name, ValidateOptions options)
		{
			// MySQL quotes with backquotes only, and its names keep their case.
			options &= ~(ValidateOptions.DoubleQuoteIfRequired | ValidateOptions.UpperCaseIdentifier);
			return base.Validate(name, options);
		}
	}
}
