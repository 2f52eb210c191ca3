/*
 * Compares a completion's display text with the typed word, one character at a time and ignoring
 * case. Across calls it remembers how many leading characters matched, so a list search can treat
 * a longer partial match than any seen before as a hit.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Компаратор для IntelliSence списка. Владеет информацией о последнем совпадении слов.
	/// </summary>
	public class CompletionSearchComparer
	{
		private int matchCount = 0;
		private int lastMatchCount = 0;
		private bool fullMatch = false;
		private bool maxMatch = false;
		private bool strongMatch = false;
		/// <summary>
		/// Совпало символов в последнем сравнении
		/// </summary>
		public int MatchCount
		{
			get
			{
				return lastMatchCount;
			}
		}

		/// <summary>
		/// Полное совпадение
		/// </summary>
		public bool FullMatch
		{
			get
			{
				return fullMatch;
			}
		}

		/// <summary>
		/// Максимально возможное совпадение
		/// </summary>
		public bool MaxMatch
		{
			get 
			{
				return maxMatch;
			}
		}

		public bool StrongMatch
		{
			get
			{
				return strongMatch;
			}
			set
			{
				strongMatch = value;
			}
		}

		public bool IsNextMatch
		{
			get
			{
				return this.matchCount == this.lastMatchCount && this.lastMatchCount > 0;
			}
		}

		/// <summary>
		/// Returns 0 in three cases: the whole word matched; StrongMatch is set and the matched
		/// count reached lastMatchCount; or more characters matched than lastMatchCount, which is
		/// then raised. Example: with lastMatchCount 0, "SET" against "sel" matches 2 characters
		/// and stops at 't' versus 'l', yet returns 0 and leaves lastMatchCount at 2.
		/// </summary>
		public int Compare(object x, object y)
		{
			string val = (x as CodeCompletion).DisplayText;

      string word = y.ToString();

			matchCount = 0;
			int result = 0;
			int minLen = val.Length < word.Length ? val.Length : word.Length;
			for (int i = 0; i < minLen; ++i)
			{
				result = String.Compare(val, i, word, i, 1, true);
				if (result != 0)
					break;
				++matchCount;

        maxMatch = matchCount == word.Length;
        fullMatch = matchCount == val.Length && maxMatch;

				if (maxMatch || strongMatch && lastMatchCount == matchCount)
				{
					lastMatchCount = matchCount;
					break;
				}
				result = -1;
			}
			
			if (result != 0 && lastMatchCount < matchCount)
			{
				lastMatchCount = matchCount;
				result = 0;
			}

			return result;
		}

	}

}
