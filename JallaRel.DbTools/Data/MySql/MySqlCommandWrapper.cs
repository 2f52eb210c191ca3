using System.Data;

using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
	/// <summary>
	/// MySql command exposed through the common wrapper interface.
	/// </summary>
	internal class MySqlCommandWrapper : MySqlCommand, IDbCommandWrapper
	{
		public MySqlCommandWrapper(string commandText, MySqlConnection connection)
			: base(commandText, connection)
		{
		}
	}
}
