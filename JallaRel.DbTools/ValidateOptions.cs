using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// How <see cref="SchemaObjectNameConverter.Validate(string, ValidateOptions)"/> turns a name
	/// into SQL text.
	/// </summary>
	[Flags]
	public enum ValidateOptions
	{
		None = 0,
		/// <summary>Quote only when the name needs it.</summary>
		Default = 0,
		/// <summary>The input may be quoted.</summary>
		Quoted = 1,
		/// <summary>Upper-case an unquoted identifier.</summary>
		UpperCaseIdentifier = 2,
		/// <summary>Never quote; give the bare name.</summary>
		NoBrackets = 4,
		/// <summary>Quote with backquotes.</summary>
		Backquote = 8,
		/// <summary>A single quote in the name also asks for quoting.</summary>
		Singlequote = 16,
		/// <summary>The name is a database name.</summary>
		Database = 32,
		/// <summary>The name has no schema part.</summary>
		IgnoreSchema = 64,
		/// <summary>Take a quoted name as it is and give the form without needless quotes.</summary>
		MakeCoherentName = 128,
		ReturnCoherentName = 256,
		/// <summary>Remove the quotes of a name that does not need them.</summary>
		DequoteIfValid = 512,
		AttachConnectionInfo = 1024,
		/// <summary>Quote when required, with double quotes.</summary>
		DoubleQuoteIfRequired = 2048,
		/// <summary>Collapse doubled quote characters.</summary>
		RemoveDuplicateQuotes = 4096,
		/// <summary>Reserved words are quoted (always done).</summary>
		Keywords = 8192,
		All = Quoted | Keywords | Database
	}
}
