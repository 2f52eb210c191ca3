using System;
using System.Drawing;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// One code completion item: a name with its owner (parent), object type and members.
	/// </summary>
	public interface ICodeCompletion
	{
		string Name { get; }
		string Parent { get; }
		string DisplayText { get; }
		long Type { get; }
		ICodeCompletionCollection Members { get; set; }
		object SyntaxNode { get; }
	}
}
