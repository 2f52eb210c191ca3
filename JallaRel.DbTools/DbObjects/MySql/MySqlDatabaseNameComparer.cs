using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Orders database names (or objects by name); case is ignored unless asked for.
	/// </summary>
	public class MySqlDatabaseNameComparer : IComparer
	{
		private bool caseSensitive;

		public MySqlDatabaseNameComparer() : this(false)
		{
		}

		public MySqlDatabaseNameComparer(bool caseSensitive)
		{
			this.caseSensitive = caseSensitive;
		}

		private static string GetName(object value)
		{
			IDbObject dbObject = value as IDbObject;
			if (dbObject != null)
				return dbObject.Name;
			return value == null ? string.Empty : value.ToString();
		}

		public int Compare(object x, object y)
		{
			return string.Compare(GetName(x), GetName(y), !caseSensitive);
		}
	}
}
