/*
 * Builds a static table once in the static constructor, mapping long keys to long values, and
 * hands it out by reference through the getter-only Rules property.
 */
using System.Collections;

using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.IntelliSense.MySql
{
	class MySqlCompletionHelper
	{
		private static Hashtable _rules;

		static MySqlCompletionHelper()
		{
			_rules = new Hashtable();
			_rules.Add(1L, 19840L);
			_rules.Add(16384L, 2100608L);
			_rules.Add(128L, 32L);
			_rules.Add(256L, 32L);
		}

		public static Hashtable Rules
		{
			get { return MySqlCompletionHelper._rules; }
		}
	}
}
