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
			get { return Loaded(columns); }
		}

		public DbObjectCollection Indexes
		{
			get { return Loaded(indexes); }
		}

		public DbObjectCollection Constraints
		{
			get { return Loaded(constraints); }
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

		/// <summary>
		/// A working copy with copies of the columns, indexes and keys, which the design view changes
		/// without touching the table.
		/// </summary>
		public override DbObject Clone()
		{
			// the keys are read first, so that the copy takes the primary key they set
			if (!isNotCreated)
				constraints.CreateChildren(null, null, false, SchemaType.None, null);
			DbTable copy = (DbTable)base.Clone();
			copy.columns = CopyItems(columns, copy);
			copy.indexes = CopyItems(indexes, copy);
			copy.constraints = CopyItems(constraints, copy);
			return copy;
		}

		private DbObjectCollection CopyItems(DbObjectCollection items, DbTable copy)
		{
			if (!isNotCreated)
				items.CreateChildren(null, null, false, SchemaType.None, null);
			DbObjectCollection result = new DbObjectCollection(items.Name, items.DbObjectTypeName, copy, null);
			foreach (DbObject item in items)
			{
				DbObject itemCopy = item.Clone();
				itemCopy.OwnerObject = copy;
				if (itemCopy is DbColumn && !item.IsNotCreated)
					((DbColumn)itemCopy).Original = (DbColumn)item;
				result.Add(itemCopy);
			}
			return result;
		}

		/// <summary>
		/// Takes the working copy's properties; the folders are read again from the server.
		/// </summary>
		public override void CopyTo(DbObject target)
		{
			DbTable table = target as DbTable;
			if (table == null || table == this)
			{
				base.CopyTo(target);
				return;
			}
			DbObjectCollection[] folders = { table.columns, table.indexes, table.constraints, table.triggers };
			base.CopyTo(target);
			table.columns = folders[0];
			table.indexes = folders[1];
			table.constraints = folders[2];
			table.triggers = folders[3];
			table.ClearChildren();
		}

		/// <summary>
		/// The ALTER TABLE that turns the table on the server (original) into this working copy:
		/// dropped, added and changed columns, dropped and added indexes and keys and a new name;
		/// empty when nothing changed.
		/// </summary>
		public override string GetAlterText(DbObject originalObject)
		{
			DbTable original = (DbTable)originalObject;
			ArrayList changes = new ArrayList();
			ArrayList kept = new ArrayList();
			foreach (DbColumn column in columns)
				if (column.Original != null)
					kept.Add(column.Original);
			foreach (DbColumn column in original.Columns)
				if (!kept.Contains(column))
					changes.Add("DROP COLUMN " + MySqlNameConverter.Instance.Validate(column.Name));
			foreach (DbColumn column in columns)
			{
				if (column.Original == null)
					changes.Add("ADD COLUMN " + column.GetDefinition());
				else if (column.GetDefinition() != column.Original.GetDefinition())
					changes.Add("CHANGE COLUMN " + MySqlNameConverter.Instance.Validate(column.Original.Name) + " " + column.GetDefinition());
			}
			foreach (DbIndex index in original.Indexes)
				if (indexes[index.Name] == null)
					changes.Add("DROP INDEX " + MySqlNameConverter.Instance.Validate(index.Name));
			foreach (DbObject key in original.Constraints)
				if (key is DbForeignKey && constraints[key.Name] == null)
					changes.Add("DROP FOREIGN KEY " + MySqlNameConverter.Instance.Validate(key.Name));
			foreach (DbObject index in indexes)
				if (index.IsNotCreated)
					changes.Add("ADD " + ((DbIndex)index).GetDefinition());
			foreach (DbObject key in constraints)
				if (key.IsNotCreated && key is DbIndex)
					changes.Add("ADD " + ((DbIndex)key).GetDefinition());
			if (original.FullName != FullName)
				changes.Add("RENAME TO " + FullName);
			if (changes.Count == 0)
				return string.Empty;
			return "ALTER TABLE " + original.FullName + "\r\n\t" + string.Join(",\r\n\t", (string[])changes.ToArray(typeof(string))) + ";";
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
