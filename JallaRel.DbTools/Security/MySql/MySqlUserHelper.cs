using System;
using System.Data;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using System.Text;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// Helpers for account names read from the mysql database.
	/// </summary>
	public sealed class MySqlUserHelper
	{
		private MySqlUserHelper()
		{
		}

		/// <summary>
		/// A column of the reader as text; binary values are decoded as UTF-8 on a Unicode
		/// connection and with the system code page otherwise.
		/// </summary>
		public static string GetString(IDataReader reader, int index, bool unicode)
		{
			if (reader.IsDBNull(index))
				return string.Empty;
			object value = reader.GetValue(index);
			byte[] bytes = value as byte[];
			if (bytes != null)
				return unicode ? Encoding.UTF8.GetString(bytes) : Encoding.Default.GetString(bytes);
			return value.ToString();
		}

		/// <summary>
		/// The name an account is matched by in lists of objects.
		/// </summary>
		public static string GetMySqlUserCriteria(MySqlUser user)
		{
			return user.Name;
		}
	}
}
