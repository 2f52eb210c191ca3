using System;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Editor completion requests (negative values) and the object kinds of completions (bit
	/// values, the same as the completion type masks).
	/// </summary>
	public enum CodeCompletionType : long
	{
		ParameterInfo = -4,
		QuickInfo = -3,
		CompleteWord = -2,
		ListMember = -1,
		None = 0,
		Local = 2L,
		Parameter = 8L,
		Column = 16L,
		Member = 32L,
		Keyword = 64L,
		Table = 128L,
		View = 256L,
		StoredProcedure = 1024L,
		Function = 2048L,
		UserDefinedFunction = 4096L,
		Database = 16384L,
		Trigger = 2097152L,
	}
}
