// Stand-in for the maker's JallaRel.Common library: small helpers the program calls.
using System;

namespace JallaRel.Common
{
	public static partial class Utils
	{
		/// <summary>
		/// True when both strings are equal; null and empty count as equal.
		/// </summary>
		public static bool Compare(string a, string b, bool ignoreCase)
		{
			return string.Equals(a ?? string.Empty, b ?? string.Empty,
				ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}
	}
}
