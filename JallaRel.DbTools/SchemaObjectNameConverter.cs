using System;
using System.Collections;
using System.Text;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Turns object names into SQL identifiers and back: quoting when needed, splitting
	/// qualified names and escaping string literals. The quote characters come from the
	/// provider's subclass.
	/// </summary>
	public abstract class SchemaObjectNameConverter
	{
		/// <summary>
		/// The identifier quote character.
		/// </summary>
		public abstract char IdentQuote { get; }

		/// <summary>
		/// Whether the bare name can be written without quotes.
		/// </summary>
		protected virtual bool IsRegularIdentifier(string name, bool checkKeywords)
		{
			if (name == null || name.Length == 0)
				return false;
			bool allDigits = true;
			foreach (char c in name)
			{
				if (!(char.IsLetterOrDigit(c) || c == '_' || c == '$'))
					return false;
				if (!char.IsDigit(c))
					allDigits = false;
			}
			if (allDigits)
				return false;
			if (checkKeywords)
			{
				object token = SqlKeywords.Keywords[name.ToUpper()];
				if (token != null && SqlKeywords.IsReserved((int)token))
					return false;
			}
			return true;
		}

		public string Validate(string name)
		{
			return Validate(name, ValidateOptions.Default);
		}

		/// <summary>
		/// Validates a possibly qualified name part by part.
		/// </summary>
		public string Validate(string name, bool qualified)
		{
			if (!qualified)
				return Validate(name);
			string[] parts = Split(name, true);
			for (int i = 0; i < parts.Length; i++)
				parts[i] = Validate(parts[i]);
			return string.Join(".", parts);
		}

		/// <summary>
		/// The name as an SQL identifier: quotes around the input are taken off, and the name
		/// is quoted again only when it needs it (not a plain identifier, a reserved word, or
		/// with Singlequote, holding a single quote). NoBrackets gives the bare name.
		/// </summary>
		public virtual string Validate(string name, ValidateOptions options)
		{
			if (name == null)
				return null;
			name = ClearQuotes(name);
			if ((options & ValidateOptions.NoBrackets) != 0 || name.Length == 0)
				return name;

			char quote = (options & ValidateOptions.DoubleQuoteIfRequired) != 0 ? '"' : IdentQuote;
			bool quoted = !IsRegularIdentifier(name, true) ||
				((options & ValidateOptions.Singlequote) != 0 && name.IndexOf('\'') >= 0);
			if (quoted)
				return quote + name.Replace(quote.ToString(), new string(quote, 2)) + quote;
			if ((options & ValidateOptions.UpperCaseIdentifier) != 0)
				return name.ToUpper();
			return name;
		}

		/// <summary>
		/// Removes the identifier quotes around the name and undoubles inner quotes.
		/// </summary>
		public string ClearQuotes(string name)
		{
			if (name == null || name.Length < 2)
				return name;
			char first = name[0];
			if ((first == IdentQuote || first == '"') && name[name.Length - 1] == first)
				return name.Substring(1, name.Length - 2).Replace(new string(first, 2), first.ToString());
			return name;
		}

		/// <summary>
		/// Removes the string-literal quotes around the text and undoubles inner quotes.
		/// </summary>
		public string ClearStringQuotes(string text)
		{
			if (text == null)
				return null;
			text = text.Trim();
			if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
				return text.Substring(1, text.Length - 2).Replace(new string(text[0], 2), text[0].ToString());
			return text;
		}

		/// <summary>
		/// Escapes the text for use inside a single-quoted string literal.
		/// </summary>
		public string DoubleStringQuote(string text)
		{
			return DoubleStringQuote(text, false);
		}

		/// <summary>
		/// Escapes the text for a single-quoted literal; <paramref name="escapeBackslash"/> also
		/// doubles backslashes.
		/// </summary>
		public virtual string DoubleStringQuote(string text, bool escapeBackslash)
		{
			if (text == null)
				return string.Empty;
			if (escapeBackslash)
				text = text.Replace("\\", "\\\\");
			return text.Replace("'", "''");
		}

		public string[] Split(string fullName)
		{
			return Split(fullName, true);
		}

		/// <summary>
		/// Splits a qualified name at the dots outside quotes; <paramref name="clearQuotes"/>
		/// removes the quotes of each part.
		/// </summary>
		public string[] Split(string fullName, bool clearQuotes)
		{
			ArrayList parts = new ArrayList();
			if (fullName == null)
				return new string[0];
			StringBuilder part = new StringBuilder();
			char inQuote = '\0';
			for (int i = 0; i < fullName.Length; i++)
			{
				char c = fullName[i];
				if (inQuote != '\0')
				{
					part.Append(c);
					if (c == inQuote)
					{
						if (i + 1 < fullName.Length && fullName[i + 1] == inQuote)
							part.Append(fullName[++i]);
						else
							inQuote = '\0';
					}
				}
				else if (c == IdentQuote || c == '"')
				{
					inQuote = c;
					part.Append(c);
				}
				else if (c == '.')
				{
					parts.Add(part.ToString());
					part.Length = 0;
				}
				else
					part.Append(c);
			}
			parts.Add(part.ToString());
			string[] result = new string[parts.Count];
			for (int i = 0; i < result.Length; i++)
			{
				string s = ((string)parts[i]).Trim();
				result[i] = clearQuotes ? ClearQuotes(s) : s;
			}
			return result;
		}

		/// <summary>
		/// Joins an owner and a name into a qualified, validated name.
		/// </summary>
		public string Build(string owner, string name)
		{
			if (owner == null || owner.Length == 0)
				return Validate(name);
			return Validate(owner) + "." + Validate(name);
		}
	}
}
