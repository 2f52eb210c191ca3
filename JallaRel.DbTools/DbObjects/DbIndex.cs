/*
 * Models a table index whose children are the indexed column objects. The design view edits them
 * as one comma-separated string. The index produces ALTER TABLE ADD and DROP INDEX text under its
 * owning table; DbForeignKey overrides GetDefinition to reuse the same ADD statement.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// An index of a table; its children are the indexed columns.
	/// </summary>
	public class DbIndex : DbObject, IContainerObject
	{
		/// <summary>
		/// Protected so that DbForeignKey can build its own column list from it.
		/// </summary>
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

		[System.ComponentModel.Browsable(false)]
		public DbObjectCollection Columns
		{
			get { return columns; }
		}

		public bool IsUnique
		{
			get { return isUnique; }
			set { isUnique = value; }
		}

		/// <summary>
		/// The indexed columns by name, separated by commas, as the design view edits them.
		/// </summary>
		public string ColumnNames
		{
			get { return JoinNames(columns, false); }
			// Clears the list and then rebuilds it. A column found in the owning table's Columns
			// is reused; any other name becomes a new DbColumn. null or empty gives no columns,
			// and "a,,b" gives two.
			set
			{
				DbTable table = ownerObject as DbTable;
				columns.Clear();
				foreach (string part in (value == null ? string.Empty : value).Split(','))
				{
					string columnName = part.Trim();
					if (columnName.Length == 0)
						continue;
					DbObject column = table == null ? null : table.Columns[columnName];
					columns.Add(column != null ? column : new DbColumn(columnName, ownerObject, connectionSupport));
				}
			}
		}

		/// <summary>
		/// The names of the objects, quoted when asked for, separated by commas.
		/// </summary>
		protected static string JoinNames(System.Collections.IEnumerable objects, bool quoted)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			foreach (DbObject item in objects)
			{
				if (text.Length > 0)
					text.Append(", ");
				text.Append(quoted ? MySqlNameConverter.Instance.Validate(item.Name) : item.Name);
			}
			return text.ToString();
		}

		/// <summary>
		/// The index as written after ADD in ALTER TABLE.
		/// </summary>
		public virtual string GetDefinition()
		{
			// For example, a unique index ix on columns a and b gives UNIQUE INDEX ix (a, b), with
			// the names validated.
			return (isUnique ? "UNIQUE INDEX " : "INDEX ") + MySqlNameConverter.Instance.Validate(Name) + " (" + JoinNames(columns, true) + ")";
		}

		/// <summary>
		/// ownerObject is used without a null check, as in the drop text, so an owning table is
		/// needed.
		/// </summary>
		public override string GetDdlText(object options)
		{
			return string.Format("ALTER TABLE {0} ADD {1}", ownerObject.FullName, GetDefinition());
		}

		protected override string GetCollectionName()
		{
			return "Indexes";
		}

		public override string GetDropText(object options)
		{
			return string.Format("ALTER TABLE {0} DROP INDEX {1}", ownerObject.FullName, MySqlNameConverter.Instance.Validate(Name));
		}

		/// <summary>
		/// Appends the columns already held, without touching the server; the other parameters are
		/// not used here. A null list adds nothing.
		/// </summary>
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
