// Stand-in for the maker's JallaRel.MySql data provider: runs a SQL script statement by statement
// on a connection. Statements end at the delimiter (";" or one set with a DELIMITER line), at a
// line holding only "/", and a ";" inside a BEGIN ... END block does not end a statement. Error
// is raised for a failing statement (set Ignore to go on), Progress after each statement.
using System;
using System.Collections.Generic;
using System.IO;
using JallaRel.Common;

namespace JallaRel.MySql
{
	public partial class MySqlScript
	{
		private string text = string.Empty;
		private MySqlConnection connection;

		public MySqlScript()
		{
		}

		public MySqlScript(string text, MySqlConnection connection)
		{
			this.text = text ?? string.Empty;
			this.connection = connection;
		}

		/// <summary>A statement failed; set Ignore on the event to go on with the next one.</summary>
		public event ScriptErrorEventHandler Error;

		/// <summary>A statement has run; Offset is where the script continues.</summary>
		public event ScriptProgressEventHandler Progress;

		/// <summary>The connection the statements run on.</summary>
		public MySqlConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		/// <summary>The script text.</summary>
		public string Query
		{
			get { return text; }
			set { text = value ?? string.Empty; }
		}

		/// <summary>Reads the script text from a reader.</summary>
		public void Open(TextReader reader)
		{
			text = reader.ReadToEnd();
		}

		/// <summary>Runs every statement of the script; returns the number that ran without error.</summary>
		public int Execute()
		{
			if (connection == null)
				throw new InvalidOperationException("The script has no connection.");
			int done = 0;
			foreach (ScriptStatement statement in ScriptStatement.Split(text))
			{
				try
				{
					using (MySqlCommand command = new MySqlCommand(statement.Text, connection))
					{
						command.CommandTimeout = 0;
						command.ExecuteNonQuery();
					}
					done++;
				}
				catch (Exception ex)
				{
					if (!(ex is System.Data.Common.DbException))
						throw;
					ScriptErrorEventArgs args = new ScriptErrorEventArgs(ex, statement.Line, statement.Column);
					ScriptErrorEventHandler handler = Error;
					if (handler != null)
						handler(this, args);
					if (!args.Ignore)
						throw;
				}
				ScriptProgressEventHandler progress = Progress;
				if (progress != null)
					progress(this, new ScriptProgressEventArgs(statement.End));
			}
			return done;
		}
	}

	/// <summary>One statement of a script, with where it starts (1-based line and column) and ends.</summary>
	internal sealed class ScriptStatement
	{
		public string Text;
		public int Line;
		public int Column;
		public int End;

		internal static List<ScriptStatement> Split(string sql)
		{
			List<ScriptStatement> result = new List<ScriptStatement>();
			string delimiter = ";";
			int n = sql.Length;
			int start = -1;
			int depth = 0;
			bool firstWord = true;
			int i = 0;
			while (i < n)
			{
				bool lineStart = i == 0 || sql[i - 1] == '\n';
				if (lineStart && start < 0)
				{
					int lineEnd = sql.IndexOf('\n', i);
					if (lineEnd < 0)
						lineEnd = n;
					string line = sql.Substring(i, lineEnd - i).Trim();
					if (line.StartsWith("DELIMITER ", StringComparison.OrdinalIgnoreCase) || line.StartsWith("DELIMITER\t", StringComparison.OrdinalIgnoreCase))
					{
						string d = line.Substring(10).Trim();
						if (d.Length > 0)
							delimiter = d;
						i = lineEnd;
						continue;
					}
					if (line == "/")
					{
						i = lineEnd;
						continue;
					}
				}
				if (lineStart && start >= 0 && i < n)
				{
					int lineEnd = sql.IndexOf('\n', i);
					if (lineEnd < 0)
						lineEnd = n;
					if (sql.Substring(i, lineEnd - i).Trim() == "/")
					{
						Add(result, sql, start, i, i);
						start = -1;
						depth = 0;
						firstWord = true;
						i = lineEnd;
						continue;
					}
				}

				char c = sql[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
					continue;
				}
				if (c == '#' || (c == '-' && i + 2 <= n && i + 1 < n && sql[i + 1] == '-' && (i + 2 == n || char.IsWhiteSpace(sql[i + 2]))))
				{
					while (i < n && sql[i] != '\n')
						i++;
					continue;
				}
				if (c == '/' && i + 1 < n && sql[i + 1] == '*' && (i + 2 >= n || sql[i + 2] != '!'))
				{
					int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? n : end + 2;
					continue;
				}
				if (start < 0)
					start = i;
				if (string.CompareOrdinal(sql, i, delimiter, 0, delimiter.Length) == 0 && (delimiter != ";" || depth == 0))
				{
					Add(result, sql, start, i, i + delimiter.Length);
					start = -1;
					depth = 0;
					firstWord = true;
					i += delimiter.Length;
					continue;
				}
				if (c == '\'' || c == '"' || c == '`')
				{
					i++;
					while (i < n)
					{
						if (sql[i] == '\\' && c != '`')
						{
							i += 2;
							continue;
						}
						if (sql[i] == c)
						{
							if (i + 1 < n && sql[i + 1] == c)
							{
								i += 2;
								continue;
							}
							break;
						}
						i++;
					}
					i++;
					firstWord = false;
					continue;
				}
				if (char.IsLetter(c) || c == '_')
				{
					int w = i;
					while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
						i++;
					string word = sql.Substring(w, i - w).ToUpperInvariant();
					if (word == "BEGIN" && !firstWord)
						depth++;
					else if (word == "CASE")
						depth++;
					else if (word == "END")
					{
						string next = NextWord(sql, i);
						if (next != "IF" && next != "LOOP" && next != "WHILE" && next != "REPEAT")
							depth = Math.Max(0, depth - 1);
						if (next == "IF" || next == "LOOP" || next == "WHILE" || next == "REPEAT" || next == "CASE")
							i = SkipWord(sql, i);
					}
					firstWord = false;
					continue;
				}
				firstWord = false;
				i++;
			}
			if (start >= 0)
				Add(result, sql, start, n, n);
			return result;
		}

		private static string NextWord(string sql, int i)
		{
			while (i < sql.Length && char.IsWhiteSpace(sql[i]))
				i++;
			int w = i;
			while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
				i++;
			return sql.Substring(w, i - w).ToUpperInvariant();
		}

		private static int SkipWord(string sql, int i)
		{
			while (i < sql.Length && char.IsWhiteSpace(sql[i]))
				i++;
			while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
				i++;
			return i;
		}

		private static void Add(List<ScriptStatement> result, string sql, int start, int end, int next)
		{
			string text = sql.Substring(start, end - start).Trim();
			// A routine closed by a "/" line keeps its own final ';' in the text; it is not needed.
			while (text.EndsWith(";", StringComparison.Ordinal))
				text = text.Substring(0, text.Length - 1).TrimEnd();
			if (text.Length == 0)
				return;
			int line = 1;
			int lineStart = 0;
			for (int k = 0; k < start; k++)
			{
				if (sql[k] == '\n')
				{
					line++;
					lineStart = k + 1;
				}
			}
			result.Add(new ScriptStatement { Text = text, Line = line, Column = start - lineStart + 1, End = next });
		}
	}
}
