using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Data of the object manager's event raised when an object gets a new name.
	/// </summary>
	public class DbObjectRenamedEventArgs : EventArgs
	{
		private IDbObject dbObject;
		private object oldId;
		private object newId;

		public DbObjectRenamedEventArgs(IDbObject dbObject, object oldId, object newId)
		{
			this.dbObject = dbObject;
			this.oldId = oldId;
			this.newId = newId;
		}

		public IDbObject DbObject
		{
			get { return dbObject; }
		}

		public object OldId
		{
			get { return oldId; }
		}

		public object NewId
		{
			get { return newId; }
		}
	}

	public delegate void DbObjectRenamedEventHandler(object sender, DbObjectRenamedEventArgs e);
}
