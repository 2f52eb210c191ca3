using System;
using System.Collections;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// A comparer of items by their text that sorts on the whole text (SortMode) and, for a
	/// search, can compare only as much text as the searched pattern has.
	/// </summary>
	public interface IStringComparer : IComparer
	{
		/// <summary>
		/// True while a list is being sorted: the whole texts are compared.
		/// </summary>
		bool SortMode { get; set; }

		/// <summary>
		/// Makes later comparisons compare only the length of the pattern's text (prefix search).
		/// </summary>
		void SetCompareOptions(object pattern);

		void ResetCompareOptions();
	}
}
