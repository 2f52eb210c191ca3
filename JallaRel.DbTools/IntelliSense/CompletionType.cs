using System;
using System.Collections;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Completion type masks: each object kind is one bit; a mask is a set of kinds.
	/// </summary>
	public class CompletionType
	{
		public const long AllObjects = 1L;
		public const long Local = 2L;
		public const long Parameter = 8L;
		public const long Column = 16L;
		public const long Member = 32L;
		public const long Keyword = 64L;
		public const long Schema = 16384L;
		public const long AllValidObjects = 0xFFFFFFFFFFFEL;

		/// <summary>
		/// A single kind bit other than the root.
		/// </summary>
		public static bool IsValidType(long type)
		{
			return type > 1 && (type & (type - 1)) == 0 && (type & AllValidObjects) != 0;
		}

		/// <summary>
		/// The kind bits present in both masks, lowest first.
		/// </summary>
		public static IEnumerable Iterator(long first, long second)
		{
			ArrayList result = new ArrayList();
			long both = first & second;
			for (int bit = 0; bit < 63; bit++)
			{
				long type = 1L << bit;
				if ((both & type) != 0)
					result.Add(type);
			}
			return result;
		}

		/// <summary>
		/// The mask of a list of kind numbers or names separated by commas or '|'.
		/// </summary>
		public static long Parse(string types)
		{
			long result = 0;
			if (types == null)
				return result;
			foreach (string part in types.Split(',', '|'))
			{
				string item = part.Trim();
				if (item.Length == 0)
					continue;
				long value;
				if (long.TryParse(item, out value))
					result |= value;
				else
					result |= (long)Enum.Parse(typeof(CodeCompletionType), item, true);
			}
			return result;
		}

		private CompletionType() { }
	}
}
