/*
 * Splits a SELECT statement into select-list items, FROM items and clause texts by walking the
 * dialect lexer's tokens. It tracks parenthesis depth, so only top-level keywords and commas end
 * an item. Parse prepares the grammar rules once, then reuses and clears the same SelectStatement
 * on each call. Flush stores the text gathered so far under the clause currently open.
 */
using System;
using System.Collections;
using System.Text;
using JallaRel.Common;

namespace JallaRel.DbTools.QueryBuilder
{
	/// <summary>
	/// Parses a SELECT statement of a dialect into a SelectStatement (select list, FROM items,
	/// clauses) with the dialect's grammar and lexer.
	/// </summary>
	public abstract class SqlParser
	{
		protected SelectStatement mainSelect;
		private bool initialized;

		public abstract Grammar Grammar { get; }

		protected abstract Lexer Lexer { get; }

		public SelectStatement MainSelect
		{
			get { return mainSelect; }
		}

		/// <summary>
		/// Prepares the grammar rules; called once before the first parse.
		/// </summary>
		protected virtual void InitNonterminals()
		{
		}

		/// <summary>
		/// Parses sql into MainSelect.
		/// </summary>
		public SelectStatement Parse(string sql)
		{
			if (!initialized)
			{
				InitNonterminals();
				initialized = true;
			}
			// The same SelectStatement is returned by every call, so a result kept from an earlier
			// parse is cleared and refilled here.
			if (mainSelect == null)
				mainSelect = new SelectStatement();
			mainSelect.Clear();
			Lexer lexer = Lexer;
			// The lexer holds the text being tokenized, so parses that share it must run one at a
			// time.
			lock (lexer)
			{
				lexer.Text = sql;
				string clause = null;
				int level = 0;
				StringBuilder item = new StringBuilder();
				Token token;
				while ((token = lexer.GetNextToken()).Type != TokenType.EndOfInput)
				{
					string value = token.ToString();
					if (token.Type == TokenType.Space)
					{
						// Runs of spaces collapse to one blank, and spaces before an item's first
						// token are dropped.
						if (item.Length > 0)
							item.Append(' ');
						continue;
					}
					string upper = value.ToUpper();
					if (value == "(")
						level++;
					else if (value == ")")
						level--;
					// Strings and quoted identifiers never count as keywords, so a quoted FROM
					// stays inside the current item.
					if (level == 0 && token.Type != TokenType.String && token.Type != TokenType.QuotedIdentifier && IsClause(upper))
					{
						Flush(clause, item);
						clause = upper;
						continue;
					}
					if (level == 0 && clause == "SELECT" && item.Length == 0 && upper == "DISTINCT")
					{
						mainSelect.Distinct = true;
						continue;
					}
					if (level == 0 && value == "," && (clause == "SELECT" || clause == "FROM"))
					{
						Flush(clause, item);
						continue;
					}
					if (value == ";" && level == 0)
						break;
					// The BY of GROUP BY and ORDER BY is dropped, so "ORDER BY a DESC" stores "a
					// DESC" under ORDER.
					if ((clause == "GROUP" || clause == "ORDER") && item.Length == 0 && upper == "BY")
						continue;
					item.Append(value);
				}
				Flush(clause, item);
			}
			return mainSelect;
		}

		private bool IsClause(string word)
		{
			if (word == "SELECT" || word == "FROM")
				return true;
			// A non-empty clause list from the grammar replaces the default keywords, except
			// SELECT and FROM, which always count.
			return Grammar.Clauses.Count > 0 ? Grammar.Clauses.Contains(word) :
				word == "WHERE" || word == "GROUP" || word == "HAVING" || word == "ORDER" || word == "LIMIT";
		}

		private void Flush(string clause, StringBuilder item)
		{
			string text = item.ToString().Trim();
			item.Length = 0;
			// Text that comes before the first clause keyword has no clause, so it is discarded.
			if (clause == null || text.Length == 0)
				return;
			if (clause == "SELECT")
				mainSelect.Columns.Add(text);
			else if (clause == "FROM")
				mainSelect.Tables.Add(text);
			else if (mainSelect.Clauses.Contains(clause))
				mainSelect.Clauses[clause] = mainSelect.Clauses[clause] + " " + text;
			else
				mainSelect.Clauses[clause] = text;
		}
	}
}
