using System;
using System.Collections;
using System.Globalization;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Compares objects by their ToString() text, ignoring case.
	/// </summary>
	public class ObjectToStringComparer : IStringComparer
	{
		private bool sortMode = false;
		/// <summary>
		/// The number of characters compared in a prefix search; 0 compares whole texts.
		/// </summary>
		private int prefixLength = 0;

		public ObjectToStringComparer()
		{
		}

		public bool SortMode
		{
			get { return sortMode; }
			set { sortMode = value; }
		}

		public void SetCompareOptions(object pattern)
		{
			prefixLength = pattern == null ? 0 : pattern.ToString().Length;
		}

		public void ResetCompareOptions()
		{
			prefixLength = 0;
		}

		public int Compare(object x, object y)
		{
			string a = x == null ? string.Empty : x.ToString();
			string b = y == null ? string.Empty : y.ToString();
			if (!sortMode && prefixLength > 0)
			{
				return string.Compare(a, 0, b, 0, prefixLength, true, CultureInfo.CurrentCulture);
			}
			return string.Compare(a, b, true, CultureInfo.CurrentCulture);
		}
	}
}
