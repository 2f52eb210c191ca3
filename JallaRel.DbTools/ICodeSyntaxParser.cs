using System;
using System.Drawing;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The parser an editor (and its navigation bar and outline) works with.
	/// </summary>
	public interface ICodeSyntaxParser : ISyntaxParser
	{
		event EventHandler TextReparsed;
		string DocumentMoniker { get; set; }
		char IdentifierQuote { get; }
		ISyntaxNode FindNode(Point position, bool statementsOnly);
	}
}
