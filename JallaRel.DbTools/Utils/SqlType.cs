using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Where SQL comes from, for the SQL log: a SQL document, a stored-code (object) document,
	/// an internal query, or the code completion cache.
	/// </summary>
	public enum SqlType
	{
		Sql,
		PlSql,
		Query,
		BuildIntelliSense
	}
}
