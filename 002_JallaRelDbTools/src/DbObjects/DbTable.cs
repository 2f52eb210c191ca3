using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A table: its columns, indexes and constraints are collections loaded on demand.
	/// </summary>
	public abstract class DbTable : DbObject, IContainerObject, IDbTable
	{
		protected DbObjectCollection columns;
		protected DbObjectCollection indexes;
		protected DbObjectCollection constraints;
		protected DbObjectCollection triggers;

		protected DbTable(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "Table"; }
		}

		public DbObjectCollection Columns
		{
			get { return columns; }
		}

		public DbObjectCollection Indexes
		{
			get { return indexes; }
		}

		public DbObjectCollection Constraints
		{
			get { return constraints; }
		}

		/// <summary>
		/// The table's triggers (loaded with the table's folders).
		/// </summary>
		public DbObjectCollection Triggers
		{
			get
			{
				if (triggers != null)
					triggers.CreateChildren(null, null, false, SchemaType.None, null);
				return triggers;
			}
		}

		/// <summary>
		/// Whether the table may be changed in the table editor.
		/// </summary>
		public virtual bool Editable
		{
			get { return true; }
		}

		public abstract DbColumn CreateColumn();

		public abstract DbIndex CreateIndex();

		#region IContainerObject Members

		/// <summary>
		/// The folders of the table.
		/// </summary>
		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			if (force)
				ClearChildren();
			list.Add(columns);
			list.Add(indexes);
			list.Add(constraints);
		}

		public virtual void ClearChildren()
		{
			columns.ClearChildren();
			indexes.ClearChildren();
			constraints.ClearChildren();
			described = false;
		}

		#endregion
	}
}
