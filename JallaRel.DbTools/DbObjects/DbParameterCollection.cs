/*
 * Holds a routine's parameters, filled through the given handler, with an indexer typed to
 * DbParameter; the collection is marked as not generating DDL.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// The parameters of a stored routine.
	/// </summary>
	public class DbParameterCollection : DbObjectCollection
	{
		public DbParameterCollection(string name, DbObject ownerObject, CreateChildrenHandler handler)
			: base(name, "Parameter", ownerObject, handler)
		{
			CanGenerateDdl = false;
		}

		public new DbParameter this[int index]
		{
			get { return (DbParameter)base[index]; }
		}
	}
}
