/*
 * Base for a server login, giving it the object type User and placing it in the Users collection.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A server login.
	/// </summary>
	public abstract class DbUser : DbObject
	{
		protected DbUser(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "User"; }
		}

		protected override string GetCollectionName()
		{
			return "Users";
		}
	}
}
