/*
 * Base for a stored procedure or function: the isFunction flag chooses both its object type name
 * and its collection name. Its children are whatever the parameters collection loads, and clearing
 * them also resets described.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A stored procedure or function; its children are its parameters.
	/// </summary>
	public abstract class DbStoredProcedure : DbSourceObject, IContainerObject
	{
		/// <summary>
		/// Not assigned here; a subclass must set it before CreateChildren or ClearChildren runs,
		/// since both call into it.
		/// </summary>
		protected DbParameterCollection parameters;
		protected bool isFunction;

		protected DbStoredProcedure(string name, string owner, bool isFunction, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
			this.isFunction = isFunction;
		}

		public override string ObjectType
		{
			get { return isFunction ? "Function" : "Procedure"; }
		}

		public bool IsFunction
		{
			get { return isFunction; }
		}

		public DbParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override string GetCollectionName()
		{
			return isFunction ? "Functions" : "Procedures";
		}

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			parameters.CreateChildren(list, command, force, schemaType, asyncOperation);
		}

		public virtual void ClearChildren()
		{
			parameters.ClearChildren();
			described = false;
		}
	}
}
