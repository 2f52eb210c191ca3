using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// The primary key or a unique key of a MySQL table.
	/// </summary>
	public class MySqlUniqueKey : DbUniqueKey
	{
		public MySqlUniqueKey(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject, connectionSupport)
		{
		}
	}
}
