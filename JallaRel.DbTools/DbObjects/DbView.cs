/*
 * Base for a view whose children are its columns; CreateChildren and ClearChildren both go to the
 * columns collection, and clearing also resets described.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A view with its columns; its text is its CREATE VIEW statement.
	/// </summary>
	public abstract class DbView : DbSourceObject, IContainerObject, IDbView
	{
		/// <summary>
		/// Assigned by a subclass; both child methods dereference it.
		/// </summary>
		protected DbObjectCollection columns;
		/// <summary>
		/// Reported by Status; stays "VALID" unless a subclass changes it.
		/// </summary>
		protected string status = "VALID";

		protected DbView(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "View"; }
		}

		public DbObjectCollection Columns
		{
			get { return Loaded(columns); }
		}

		public override string Status
		{
			get { return status; }
		}

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			columns.CreateChildren(list, command, force, schemaType, asyncOperation);
		}

		public virtual void ClearChildren()
		{
			columns.ClearChildren();
			described = false;
		}
	}
}
