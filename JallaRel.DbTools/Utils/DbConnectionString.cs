/*
 * Parses a connection string into parallel key and value lists, keeps their order, and writes them
 * back with quoting only where a value needs it. Keys are matched through the comparer, which by
 * default ignores case in the invariant culture.
 */
using System;
using System.Collections;
using System.Text;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// A connection string as ordered key=value pairs: read, change or remove a key and write
	/// it back, keeping the other pairs as they were. Keys compare without case unless another
	/// comparer is given.
	/// </summary>
	public class DbConnectionString
	{
		private ArrayList keys = new ArrayList();
		private ArrayList values = new ArrayList();
		private IComparer keyComparer;

		public DbConnectionString(string connectionString, IComparer keyComparer)
		{
			this.keyComparer = keyComparer == null ? (IComparer)new CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture) : keyComparer;
			Parse(connectionString == null ? string.Empty : connectionString);
		}

		private void Parse(string text)
		{
			// Parsing ends at the last '='; trailing text without one is ignored. A key is trimmed
			// of spaces, ';' and line breaks, and an empty key is dropped.
			int i = 0;
			while (i < text.Length)
			{
				int equals = text.IndexOf('=', i);
				if (equals < 0)
					break;
				string key = text.Substring(i, equals - i).Trim(' ', ';', '\t', '\r', '\n');
				i = equals + 1;
				while (i < text.Length && char.IsWhiteSpace(text[i]))
					i++;
				StringBuilder value = new StringBuilder();
				if (i < text.Length && (text[i] == '\'' || text[i] == '"'))
				{
					// Inside quotes a doubled quote stands for one, and ';' is kept. Example:
					// Password='a;b''c' gives a;b'c.
					char quote = text[i++];
					while (i < text.Length)
					{
						if (text[i] == quote)
						{
							if (i + 1 < text.Length && text[i + 1] == quote)
							{
								value.Append(quote);
								i += 2;
								continue;
							}
							i++;
							break;
						}
						value.Append(text[i++]);
					}
					// Anything between the closing quote and the next ';' is discarded.
					int end = text.IndexOf(';', i);
					i = end < 0 ? text.Length : end + 1;
				}
				else
				{
					int end = text.IndexOf(';', i);
					if (end < 0)
						end = text.Length;
					value.Append(text.Substring(i, end - i).Trim());
					i = end + 1;
				}
				if (key.Length > 0)
					this[key] = value.ToString();
			}
		}

		private int IndexOf(string key)
		{
			for (int i = 0; i < keys.Count; i++)
				if (keyComparer.Compare(keys[i], key) == 0)
					return i;
			return -1;
		}

		public bool ContainsKey(string key)
		{
			return IndexOf(key) >= 0;
		}

		/// <summary>
		/// The value of the key (null when absent); setting adds the key when it is absent.
		/// </summary>
		public string this[string key]
		{
			get
			{
				int index = IndexOf(key);
				return index < 0 ? null : (string)values[index];
			}
			set
			{
				int index = IndexOf(key);
				if (index < 0)
				{
					keys.Add(key);
					values.Add(value);
				}
				else
					values[index] = value;
			}
		}

		public void Remove(string key)
		{
			int index = IndexOf(key);
			if (index >= 0)
			{
				keys.RemoveAt(index);
				values.RemoveAt(index);
			}
		}

		private static string Quote(string value)
		{
			if (value == null)
				return string.Empty;
			// A value without ';', quotes or '=' and without edge spaces is written bare.
			// Otherwise it is wrapped in double quotes, or in single quotes with ' doubled when it
			// contains a double quote. For example a;b'c is written as "a;b'c", which Parse reads
			// back the same.
			if (value.IndexOfAny(new char[] { ';', '\'', '"', '=' }) < 0 && value.Trim() == value)
				return value;
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			return "'" + value.Replace("'", "''") + "'";
		}

		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < keys.Count; i++)
			{
				// Every pair, the last one included, ends with ';', for example Data
				// Source=srv;Password="a;b'c";
				result.Append(keys[i]).Append('=').Append(Quote((string)values[i])).Append(';');
			}
			return result.ToString();
		}

		/// <summary>
		/// The connection string without the given keys.
		/// </summary>
		public static string RemoveKeyValuePairs(string connectionString, string[] keyNames)
		{
			DbConnectionString parsed = new DbConnectionString(connectionString, null);
			bool removed = false;
			foreach (string key in keyNames)
			{
				if (parsed.ContainsKey(key))
				{
					parsed.Remove(key);
					removed = true;
				}
			}
			// When none of the keys is present the original string is returned untouched, even
			// null, so its formatting is kept.
			return removed ? parsed.ToString() : connectionString;
		}
	}
}
