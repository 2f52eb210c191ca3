using System;
using System.Collections;
using System.IO;

namespace JallaRel.DbTools.QueryBuilder
{
	/// <summary>
	/// The grammar of a query-builder SQL dialect, read from a text resource: the keywords and the
	/// symbols its lexer knows ("[Keywords]" and "[Symbols]" sections, one item per line, '#'
	/// starts a comment line) and the clause keywords of a SELECT ("[Clauses]").
	/// </summary>
	public class Grammar
	{
		private ArrayList keywords = new ArrayList();
		private ArrayList symbols = new ArrayList();
		private ArrayList clauses = new ArrayList();

		public Grammar(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream", "Grammar resource not found");
			using (StreamReader reader = new StreamReader(stream))
			{
				ArrayList section = null;
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.Length == 0 || line.StartsWith("#"))
						continue;
					if (line.StartsWith("[") && line.EndsWith("]"))
					{
						string name = line.Substring(1, line.Length - 2).Trim().ToLower();
						section = name == "keywords" ? keywords : name == "symbols" ? symbols : name == "clauses" ? clauses : null;
						continue;
					}
					if (section != null)
						section.Add(section == symbols ? line : line.ToUpper());
				}
			}
		}

		public IList LexerKeywords
		{
			get { return keywords; }
		}

		public IList LexerSymbols
		{
			get { return symbols; }
		}

		/// <summary>
		/// Keywords that start a clause of a SELECT (FROM, WHERE, GROUP, ...).
		/// </summary>
		public IList Clauses
		{
			get { return clauses; }
		}

		public bool IsKeyword(string word)
		{
			return word != null && keywords.Contains(word.ToUpper());
		}
	}
}
