/*
 * Splits a script into SqlStatement objects in one left-to-right scan that records each
 * statement's start and end as (column, line) points counted from the origin. Advance moves the
 * index and keeps the line and column in step; EndWord tracks the last word and the nesting depth
 * of blocks. start is -1 between statements and is set by the first character that is not a space
 * or comment. A statement ends at the delimiter at depth 0 (or at any depth for a custom
 * delimiter), at a "/" line, or at the end of the text. Add trims the statement and numbers it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A script split into statements. Statements end at ';' (or at the current delimiter set by
	/// a "DELIMITER xx" line), outside strings, quoted names, comments and BEGIN ... END blocks;
	/// a line holding only "/" also ends a statement.
	/// </summary>
	public class SqlScript
	{
		private ArrayList statements = new ArrayList();
		private string text;

		public SqlScript(string text)
			: this(text, Point.Empty)
		{
		}

		/// <summary>
		/// Splits text, whose first character is at origin (column, line) in the document.
		/// </summary>
		public SqlScript(string text, Point origin)
		{
			// A null text gives no statements; CRLF becomes LF so that only '\n' counts as a line
			// break.
			this.text = text == null ? string.Empty : text.Replace("\r\n", "\n");
			Split(origin);
		}

		public IList Statements
		{
			get { return statements; }
		}

		public string Text
		{
			get { return text; }
		}

		private void Split(Point origin)
		{
			string delimiter = ";";
			int line = origin.Y, column = origin.X;
			// -1 means no statement is open.
			int start = -1;
			Point startPoint = Point.Empty;
			int depth = 0;
			StringBuilder word = new StringBuilder();
			string lastWord = string.Empty;
			int i = 0;
			while (i < text.Length)
			{
				char ch = text[i];
				bool atLineStart = i == 0 || text[i - 1] == '\n';
				// client commands that work on whole lines
				if (atLineStart && start < 0)
				{
					int end = text.IndexOf('\n', i);
					string whole = (end < 0 ? text.Substring(i) : text.Substring(i, end - i)).Trim();
					if (whole.StartsWith("DELIMITER ", StringComparison.OrdinalIgnoreCase))
					{
						delimiter = whole.Substring(10).Trim();
						if (delimiter.Length == 0)
							delimiter = ";";
						Advance(ref i, ref line, ref column, (end < 0 ? text.Length : end + 1) - i);
						continue;
					}
				}
				// A "/" line ends the open statement only outside blocks; the "/" itself is not
				// part of the statement.
				if (atLineStart && start >= 0 && depth == 0)
				{
					int end = text.IndexOf('\n', i);
					string whole = (end < 0 ? text.Substring(i) : text.Substring(i, end - i)).Trim();
					if (whole == "/")
					{
						Add(start, i, startPoint, new Point(column, line));
						start = -1;
						Advance(ref i, ref line, ref column, (end < 0 ? text.Length : end + 1) - i);
						continue;
					}
				}
				if (char.IsWhiteSpace(ch))
				{
					EndWord(word, ref lastWord, ref depth);
					Advance(ref i, ref line, ref column, 1);
					continue;
				}
				// comments
				if (ch == '#' || ch == '-' && i + 2 <= text.Length - 1 && text[i + 1] == '-' && char.IsWhiteSpace(text[i + 2]) ||
					ch == '-' && i + 1 == text.Length - 1 && text[i + 1] == '-')
				{
					EndWord(word, ref lastWord, ref depth);
					int end = text.IndexOf('\n', i);
					Advance(ref i, ref line, ref column, (end < 0 ? text.Length : end) - i);
					continue;
				}
				if (ch == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					EndWord(word, ref lastWord, ref depth);
					if (start < 0 && i + 2 < text.Length && text[i + 2] == '!')
					{
						start = i;
						startPoint = new Point(column, line);
					}
					// An unclosed block comment consumes the rest of the text.
					int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
					Advance(ref i, ref line, ref column, (end < 0 ? text.Length : end + 2) - i);
					continue;
				}
				if (start < 0)
				{
					start = i;
					startPoint = new Point(column, line);
				}
				if (ch == '\'' || ch == '"' || ch == '`')
				{
					// Backslash skips the next character except inside backticks, and a doubled
					// quote stays inside the string, so 'it''s' is one string. An unclosed string
					// runs to the end.
					EndWord(word, ref lastWord, ref depth);
					int j = i + 1;
					while (j < text.Length)
					{
						if (text[j] == '\\' && ch != '`')
							j += 2;
						else if (text[j] == ch)
						{
							if (j + 1 < text.Length && text[j + 1] == ch)
								j += 2;
							else
								break;
						}
						else
							j++;
					}
					Advance(ref i, ref line, ref column, Math.Min(j + 1, text.Length) - i);
					continue;
				}
				bool atDelimiter = string.CompareOrdinal(text, i, delimiter, 0, delimiter.Length) == 0;
				if (atDelimiter)
				{
					EndWord(word, ref lastWord, ref depth);
					// "BEGIN;" starts a transaction, not a block
					if (lastWord == "BEGIN" && depth > 0)
						depth--;
				}
				// A custom delimiter ends the statement at any depth, while ';' ends it only at
				// depth 0. For example, with "$$", "BEGIN SELECT 1; END$$" is one statement. Depth
				// is reset to 0 for the next statement.
				if (atDelimiter && (depth == 0 || delimiter != ";"))
				{
					Add(start, i, startPoint, new Point(column, line));
					start = -1;
					depth = 0;
					Advance(ref i, ref line, ref column, delimiter.Length);
					continue;
				}
				// Letters, digits, '_' and '$' build a word; any other character ends it.
				if (char.IsLetterOrDigit(ch) || ch == '_' || ch == '$')
					word.Append(ch);
				else
					EndWord(word, ref lastWord, ref depth);
				Advance(ref i, ref line, ref column, 1);
			}
			// Text after the last delimiter still becomes a statement, ending at the end of the
			// text.
			if (start >= 0)
				Add(start, text.Length, startPoint, new Point(column, line));
		}

		/// <summary>
		/// Keeps the depth of BEGIN ... END (and CASE/IF/LOOP/WHILE/REPEAT ... END) blocks, so
		/// ';' inside a routine body does not end the statement.
		/// </summary>
		private static void EndWord(StringBuilder word, ref string lastWord, ref int depth)
		{
			if (word.Length == 0)
				return;
			string w = word.ToString().ToUpperInvariant();
			word.Length = 0;
			// BEGIN and CASE always open a block. LOOP, REPEAT, WHILE and IF open one only inside
			// a block and not right after END, so "END IF" does not reopen. For example, "BEGIN IF
			// x THEN y; END IF; END" goes to depth 1, then 2, then 1, then 0. BEGIN WORK and BEGIN
			// TRANSACTION undo the count that BEGIN added.
			if (w == "BEGIN" || w == "CASE" || (w == "LOOP" || w == "REPEAT" || w == "WHILE" || w == "IF") && lastWord != "END" && depth > 0)
				depth++;
			else if (w == "END" && depth > 0)
				depth--;
			else if ((w == "WORK" || w == "TRANSACTION") && lastWord == "BEGIN" && depth > 0)
				depth--;
			lastWord = w;
		}

		private void Advance(ref int i, ref int line, ref int column, int count)
		{
			// Stops at the end of the text even when count is larger, and resets the column after
			// each '\n'.
			for (int k = 0; k < count && i < text.Length; k++, i++)
			{
				if (text[i] == '\n')
				{
					line++;
					column = 0;
				}
				else
					column++;
			}
		}

		private void Add(int start, int end, Point startPoint, Point endPoint)
		{
			string statement = text.Substring(start, end - start).Trim();
			// Whitespace-only pieces and a bare "/" are dropped; each kept statement is numbered
			// by its position in the list.
			if (statement.Length == 0 || statement == "/")
				return;
			statements.Add(new SqlStatement(statement, startPoint, endPoint, statements.Count));
		}
	}
}
