/*
 * Changes the letter case of SQL keywords and unquoted identifiers while leaving every other
 * character and the layout as written. The text is split at '\n', and each line is tokenised by
 * the SqlSyntaxParser. The parser's returned state is carried into the next line, so strings and
 * comments that span lines are recognised. Matching tokens are replaced in place in a copy of the
 * line. The case modes come from the options FormatKeywordCase and FormatIdentifierCase, which
 * default to Upper and Original.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Applies the code formatting options to SQL text: keywords and identifiers in upper, lower
	/// or capitalised case (identifiers may keep their case). Quoted names, strings and comments
	/// stay as written; the layout is kept.
	/// </summary>
	public class SqlFormatter
	{
		private const int Upper = 0;
		private const int Lower = 1;
		private const int Caps = 2;
		/// <summary>
		/// Any option value outside 0 to 3 falls to the default branch of ChangeCase and leaves
		/// words unchanged.
		/// </summary>
		private const int Original = 3;

		private SqlSyntaxParser parser;

		public SqlFormatter(SqlSyntaxParser parser)
		{
			this.parser = parser;
		}

		public string FormatText(string text)
		{
			if (text == null || text.Length == 0 || parser == null)
				return text;
			int keywordCase = GetOption("FormatKeywordCase", Upper);
			int identifierCase = GetOption("FormatIdentifierCase", Original);
			StringBuilder result = new StringBuilder(text.Length);
			int state = 0;
			ArrayList tokens = new ArrayList();
			int lineStart = 0;
			// The <= also processes the empty piece after a trailing '\n'. For example, "a\n"
			// gives the lines "a" and "", and since a '\n' is appended only when one followed the
			// line, the output keeps the same line breaks.
			while (lineStart <= text.Length)
			{
				int lineEnd = text.IndexOf('\n', lineStart);
				if (lineEnd < 0)
					lineEnd = text.Length;
				string line = text.Substring(lineStart, lineEnd - lineStart);
				// The parser sees the line without its '\r', but the copy keeps it; since '\r' can
				// only be last, token offsets into plain also hold in line.
				string plain = line.TrimEnd('\r');
				tokens.Clear();
				state = parser.ParseText(state, plain, tokens);
				StringBuilder formatted = new StringBuilder(line);
				foreach (LexToken token in tokens)
				{
					// Tokens that are empty or run past the line are skipped.
					if (token.Length <= 0 || token.Start + token.Length > plain.Length)
						continue;
					string word = plain.Substring(token.Start, token.Length);
					string changed = word;
					if (SqlKeywords.IsKeyword(token.Token))
						changed = ChangeCase(word, keywordCase);
					else if (token.Token == TokenInfo.Identifier && word.Length > 0 && word[0] != parser.IdentifierQuote)
						changed = ChangeCase(word, identifierCase);
					if (changed != word)
					{
						// Case mapping works one character at a time, so the replacement has the
						// same length and the offsets of later tokens stay valid.
						formatted.Remove(token.Start, token.Length);
						formatted.Insert(token.Start, changed);
					}
				}
				result.Append(formatted.ToString());
				if (lineEnd < text.Length)
					result.Append('\n');
				lineStart = lineEnd + 1;
			}
			return result.ToString();
		}

		private static string ChangeCase(string word, int mode)
		{
			switch (mode)
			{
				case Upper:
					return word.ToUpper(CultureInfo.InvariantCulture);
				case Lower:
					return word.ToLower(CultureInfo.InvariantCulture);
				case Caps:
					return word.Length == 0 ? word :
						char.ToUpper(word[0], CultureInfo.InvariantCulture) + word.Substring(1).ToLower(CultureInfo.InvariantCulture);
				default:
					return word;
			}
		}

		/// <summary>
		/// A missing options service, or a value that cannot be converted, gives the default; a
		/// conversion error is traced.
		/// </summary>
		private static int GetOption(string name, int defaultValue)
		{
			try
			{
				if (ServiceManager.Options != null)
					return Convert.ToInt32(ServiceManager.Options.GetValue(name));
			}
			catch (Exception e)
			{
				Utils.Tracer.WriteException(e);
			}
			return defaultValue;
		}
	}
}
