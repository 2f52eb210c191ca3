using System;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Where an editor's parser gets the completions that are not declared in its own text.
	/// </summary>
	public interface ICodeCompletionRepository
	{
		ICodeCompletionCollection GetCodeCompletions(string fullName, long types, bool fullSearch);
	}
}
