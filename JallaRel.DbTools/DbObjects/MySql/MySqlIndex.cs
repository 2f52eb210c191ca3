using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// An index of a MySQL table.
	/// </summary>
	public class MySqlIndex : DbIndex
	{
		public MySqlIndex(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject, connectionSupport)
		{
		}
	}
}
