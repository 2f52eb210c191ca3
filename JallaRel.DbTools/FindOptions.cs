using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The options of a find-object search.
	/// </summary>
	public class FindOptions
	{
		private bool matchCase;
		private bool wholeWord;

		public bool MatchCase
		{
			get { return matchCase; }
			set { matchCase = value; }
		}

		public bool WholeWord
		{
			get { return wholeWord; }
			set { wholeWord = value; }
		}
	}
}
