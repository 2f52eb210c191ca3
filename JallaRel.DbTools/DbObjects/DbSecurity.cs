using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// The security objects of a connection (users), kept apart from the schema objects.
	/// </summary>
	public abstract class DbSecurity : DbObject, IContainerObject
	{
		protected DbObjectCollection users;

		protected DbSecurity(IDataConnectionSupport connectionSupport)
			: base("Security", string.Empty, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "Security"; }
		}

		public DbObjectCollection Users
		{
			get { return users; }
		}

		/// <summary>
		/// Raised when the login of the connection changed, so that user lists are read again.
		/// </summary>
		public event EventHandler LoginChange;

		public void OnLoginChange()
		{
			ClearChildren();
			if (LoginChange != null)
				LoginChange(this, EventArgs.Empty);
		}

		/// <summary>
		/// The security object of the given type and name, created with <paramref name="args"/>
		/// when it is not known yet.
		/// </summary>
		public IDbObject GetObject(string fullName, Type type, params object[] args)
		{
			return ((DbObjectManager)connectionSupport.DbObjectManager).GetObject(fullName, type, args);
		}

		public override string[] GetSchemaInfoGroups()
		{
			return new string[] { "User" };
		}

		public override System.Data.IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			return groupName == "User" ? ListObjects(users, schemaType, criteria) : null;
		}

		public override void CreateSchemaObjects(System.Data.IDataReader reader, string groupName, IList objects)
		{
			if (groupName == "User")
				ReadObjects(reader, users, objects);
		}

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			if (list != null)
				list.Add(users);
			users.CreateChildren(null, command, force, schemaType, asyncOperation);
		}

		public virtual void ClearChildren()
		{
			users.ClearChildren();
		}
	}
}
