// Stand-in for the maker's JallaRel.Common library: a connection string builder whose keywords
// have a type and a default, so the indexer gives typed values (e.g. (bool)builder["Unicode"])
// even for keywords the string does not hold. Built on System.Data.Common.DbConnectionStringBuilder.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JallaRel.Common
{
	public partial class DbConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
	{
		private sealed class Keyword
		{
			public string Name;
			public Type Type;
			public object Default;
		}

		private readonly Dictionary<string, Keyword> keywords =
			new Dictionary<string, Keyword>(StringComparer.OrdinalIgnoreCase);

		public DbConnectionStringBuilder()
		{
		}

		/// <summary>Declares a keyword with its type, default value and other spellings.</summary>
		protected void AddKeyword(string name, Type type, object defaultValue, params string[] synonyms)
		{
			Keyword k = new Keyword { Name = name, Type = type, Default = defaultValue };
			keywords[name] = k;
			foreach (string s in synonyms)
				keywords[s] = k;
		}

		private string Canonical(string keyword)
		{
			Keyword k;
			return keywords.TryGetValue(keyword, out k) ? k.Name : keyword;
		}

		/// <summary>The key under which the string holds this keyword (any spelling), or null.</summary>
		private string StoredKey(string keyword)
		{
			string name = Canonical(keyword);
			foreach (string key in base.Keys)
				if (string.Equals(Canonical(key), name, StringComparison.OrdinalIgnoreCase))
					return key;
			return null;
		}

		/// <summary>
		/// The value of a keyword converted to its declared type; a keyword the string does not
		/// hold gives its default.
		/// </summary>
		public override object this[string keyword]
		{
			get
			{
				Keyword k;
				keywords.TryGetValue(keyword, out k);
				string stored = StoredKey(keyword);
				object value = null;
				if (stored == null || !base.TryGetValue(stored, out value))
				{
					if (k == null)
						throw new ArgumentException("Keyword not supported: '" + keyword + "'.");
					return k.Default;
				}
				return k == null ? value : ConvertTo(value, k.Type);
			}
			set
			{
				string name = Canonical(keyword);
				string stored;
				while ((stored = StoredKey(name)) != null && base.Remove(stored))
				{
				}
				if (value != null)
					base[name] = value is bool ? ((bool)value ? "true" : "false") : value;
			}
		}

		public override bool Remove(string keyword)
		{
			bool removed = false;
			string stored;
			while ((stored = StoredKey(keyword)) != null && base.Remove(stored))
				removed = true;
			return removed;
		}

		public override bool ShouldSerialize(string keyword)
		{
			return StoredKey(keyword) != null;
		}

		public override bool ContainsKey(string keyword)
		{
			return StoredKey(keyword) != null;
		}

		public override bool TryGetValue(string keyword, out object value)
		{
			if (ContainsKey(keyword))
			{
				value = this[keyword];
				return true;
			}
			value = null;
			return false;
		}

		/// <summary>Typed read of a keyword.</summary>
		protected T Get<T>(string keyword)
		{
			return (T)this[keyword];
		}

		private static object ConvertTo(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
			if (type == typeof(bool))
			{
				switch (s.ToLowerInvariant())
				{
					case "true": case "yes": case "1": case "on":
						return true;
					default:
						return false;
				}
			}
			if (type.IsEnum)
				return Enum.Parse(type, s, true);
			if (type == typeof(string))
				return s;
			return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
		}
	}
}
