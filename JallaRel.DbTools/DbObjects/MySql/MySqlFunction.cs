using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A MySQL stored function.
	/// </summary>
	public class MySqlFunction : MySqlProcedure
	{
		public MySqlFunction(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, true, connectionSupport)
		{
		}
	}
}
