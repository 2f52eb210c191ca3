using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// An index of a table; its children are the indexed columns.
	/// </summary>
	public class DbIndex : DbObject, IContainerObject
	{
		protected DbObjectCollection columns;
		private bool isUnique;

		public DbIndex(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject == null ? string.Empty : ownerObject.Owner, connectionSupport)
		{
			this.ownerObject = ownerObject;
			columns = new DbObjectCollection("Columns", "Column", this, null);
		}

		public override string ObjectType
		{
			get { return "Index"; }
		}

		public override string FullName
		{
			get { return ownerObject == null ? MySqlNameConverter.Instance.Validate(Name) : ownerObject.FullName + "." + MySqlNameConverter.Instance.Validate(Name); }
		}

		public DbObjectCollection Columns
		{
			get { return columns; }
		}

		public bool IsUnique
		{
			get { return isUnique; }
			set { isUnique = value; }
		}

		protected override string GetCollectionName()
		{
			return "Indexes";
		}

		public override string GetDropText(object options)
		{
			return string.Format("ALTER TABLE {0} DROP INDEX {1}", ownerObject.FullName, MySqlNameConverter.Instance.Validate(Name));
		}

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			if (list != null)
				foreach (object column in columns)
					list.Add(column);
		}

		public virtual void ClearChildren()
		{
		}
	}
}
