/*
 * Models a foreign key as a kind of index: its own columns come from the inherited column
 * collection, and the referenced table and columns are kept as plain strings. The inherited
 * GetDdlText wraps the FOREIGN KEY clause from GetDefinition in ALTER TABLE ADD, and the drop text
 * uses DROP FOREIGN KEY.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A foreign key of a table and the table it refers to.
	/// </summary>
	public class DbForeignKey : DbIndex
	{
		private string referencedOwner = string.Empty;
		private string referencedTable = string.Empty;
		private string referencedColumns = string.Empty;

		public DbForeignKey(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject, connectionSupport)
		{
		}

		public override string ObjectType
		{
			get { return "ForeignKey"; }
		}

		public string ReferencedOwner
		{
			get { return referencedOwner; }
			set { referencedOwner = value; }
		}

		public string ReferencedTable
		{
			get { return referencedTable; }
			set { referencedTable = value; }
		}

		/// <summary>
		/// The referenced columns by name, separated by commas.
		/// </summary>
		public string ReferencedColumns
		{
			get { return referencedColumns; }
			// null is stored as empty, so the Split in GetDefinition never sees null.
			set { referencedColumns = value == null ? string.Empty : value; }
		}

		public override string GetDefinition()
		{
			string columnList = string.Empty;
			// Blank parts are skipped. For example, " a, ,b " yields the validated names a and b,
			// joined by ", ".
			foreach (string part in referencedColumns.Split(','))
				if (part.Trim().Length > 0)
					columnList += (columnList.Length > 0 ? ", " : string.Empty) + MySqlNameConverter.Instance.Validate(part.Trim());
			// An unnamed key has no CONSTRAINT clause, and an empty referenced owner falls back to
			// the key's own Owner. Name fk, column x, table t and columns "id" give CONSTRAINT fk
			// FOREIGN KEY (x) REFERENCES owner.t (id), with each name validated.
			string key = Name.Length > 0 ? "CONSTRAINT " + MySqlNameConverter.Instance.Validate(Name) + " " : string.Empty;
			return key + "FOREIGN KEY (" + JoinNames(columns, true) + ") REFERENCES " +
				MySqlNameConverter.Instance.Build(referencedOwner.Length > 0 ? referencedOwner : Owner, referencedTable) + " (" + columnList + ")";
		}

		protected override string GetCollectionName()
		{
			return "Constraints";
		}

		public override string GetDropText(object options)
		{
			return string.Format("ALTER TABLE {0} DROP FOREIGN KEY {1}", ownerObject.FullName, MySqlNameConverter.Instance.Validate(Name));
		}
	}
}
