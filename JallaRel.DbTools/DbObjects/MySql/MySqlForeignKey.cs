using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A foreign key of a MySQL (InnoDB) table.
	/// </summary>
	public class MySqlForeignKey : DbForeignKey
	{
		public MySqlForeignKey(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject, connectionSupport)
		{
		}
	}
}
