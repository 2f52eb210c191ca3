/*
 * Models a table's CHECK constraint and holds its condition as a plain string. Its full name is
 * formed under the owning table, and its drop text is an ALTER TABLE DROP CONSTRAINT statement.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A CHECK constraint of a table.
	/// </summary>
	public class DbCheckConstraint : DbObject
	{
		private string condition = string.Empty;

		/// <summary>
		/// The owner name comes from the owning object, or is empty when there is none.
		/// </summary>
		public DbCheckConstraint(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject == null ? string.Empty : ownerObject.Owner, connectionSupport)
		{
			this.ownerObject = ownerObject;
		}

		public override string ObjectType
		{
			get { return "CheckConstraint"; }
		}

		public override string FullName
		{
			// With an owning table, the result is the table's FullName, a dot, then the validated
			// constraint name.
			get { return ownerObject == null ? MySqlNameConverter.Instance.Validate(Name) : ownerObject.FullName + "." + MySqlNameConverter.Instance.Validate(Name); }
		}

		public string Condition
		{
			get { return condition; }
			set { condition = value; }
		}

		protected override string GetCollectionName()
		{
			return "Constraints";
		}

		/// <summary>
		/// ownerObject is used without a null check, so the constraint needs an owning table here.
		/// </summary>
		public override string GetDropText(object options)
		{
			return string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", ownerObject.FullName, MySqlNameConverter.Instance.Validate(Name));
		}
	}
}
