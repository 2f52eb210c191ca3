using System;
using System.Collections;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// A list of code completions.
	/// </summary>
	public interface ICodeCompletionCollection : IList
	{
		void Add(ICodeCompletion completion);
		void AddRange(ICodeCompletionCollection completions);
		void Remove(ICodeCompletion completion);
	}
}
