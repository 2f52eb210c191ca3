using System;
using System.Collections;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Orders completions by name (ignoring case), then owner, then kind. An empty owner or kind
	/// in either item matches any.
	/// </summary>
	internal class DbListMemberComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			ICodeCompletion a = x as ICodeCompletion;
			ICodeCompletion b = y as ICodeCompletion;
			if (a == null || b == null)
				return string.Compare(Convert.ToString(x), Convert.ToString(y), true);
			int result = string.Compare(a.Name, b.Name, true);
			if (result != 0)
				return result;
			if (a.Parent != null && b.Parent != null)
			{
				result = string.Compare(a.Parent, b.Parent, true);
				if (result != 0)
					return result;
			}
			if (a.Type != 0 && b.Type != 0)
				return a.Type.CompareTo(b.Type);
			return 0;
		}
	}
}
