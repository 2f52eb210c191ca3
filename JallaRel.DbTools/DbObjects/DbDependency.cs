using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// An entry listing another object as a dependency; it stands for that object and cannot
	/// be dropped from there.
	/// </summary>
	public abstract class DbDependency : DbObject
	{
		private DbObject dbObject;

		protected DbDependency(DbObject dbObject, string owner, IDataConnectionSupport connectionSupport)
			: base(dbObject.Name, owner, connectionSupport)
		{
			this.dbObject = dbObject;
		}

		/// <summary>
		/// The object the dependency stands for.
		/// </summary>
		public DbObject DbObject
		{
			get { return dbObject; }
		}

		public override string ObjectType
		{
			get { return dbObject.ObjectType; }
		}

		public override string FullName
		{
			get { return dbObject.FullName; }
		}
	}
}
