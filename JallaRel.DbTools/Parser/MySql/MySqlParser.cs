/*
 * Sets up a SQL parser for the MySQL dialect. The static constructor runs once and loads the
 * grammar from an embedded resource stream. It builds one lexer that every instance shares, with
 * C-style block comments, two inline comment markers, backtick-quoted identifiers, and single or
 * double quotes for strings. Each instance only creates its own main select statement.
 */
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.QueryBuilder;

namespace JallaRel.DbTools.Parser.MySql
{
	/// <summary>
	/// Summary description for MySqlParser.
	/// </summary>
	class MySqlParser : SqlParser
	{
		static MySqlParser()
		{
			// The resource name must match the embedded resource exactly; the grammar is built
			// before the lexer because the lexer takes its symbols and keywords from it.
			_Grammar = new Grammar(typeof(MySqlParser).Assembly.GetManifestResourceStream("Grammar.txt"));
			_Lexer = new Lexer("", _Grammar.LexerSymbols, _Grammar.LexerKeywords, LexerBehavior.BlobChars
				| LexerBehavior.KeepSpace | LexerBehavior.CCommentExtraSymbols | LexerBehavior.SlashCommenting);
			_Lexer.CommentBegin = "/*";
			_Lexer.CommentEnd = "*/";
			_Lexer.IdentQuote = "`";
			_Lexer.InlineComments = new string[2] {"-- ", "#"};
			_Lexer.StringQuote = "'\"";
			_Lexer.DecimalSeparator = ".";
		}

		public MySqlParser()
		{
			mainSelect = new SelectStatement();
		}

		public override Grammar Grammar
		{
			get { return _Grammar; }
		}

		protected override Lexer Lexer
		{
			get { return _Lexer; }
		}
		
		static Grammar _Grammar;
		static Lexer _Lexer;

		#region Nonterminals

		protected override void InitNonterminals()
		{
			base.InitNonterminals();
		}
		#endregion

	}
}
