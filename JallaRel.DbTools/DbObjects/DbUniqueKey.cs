/*
 * Models a table's primary or unique key as an index that is always unique, with IsPrimary
 * switching its type name, definition and drop statement.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A primary or unique key of a table.
	/// </summary>
	public class DbUniqueKey : DbIndex
	{
		private bool isPrimary;

		public DbUniqueKey(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject, connectionSupport)
		{
			IsUnique = true;
		}

		public override string ObjectType
		{
			get { return isPrimary ? "Primary" : "UniqueKey"; }
		}

		public bool IsPrimary
		{
			get { return isPrimary; }
			set { isPrimary = value; }
		}

		/// <summary>
		/// A primary key is written without a name; a unique key named uk1 gives "UNIQUE KEY", the
		/// validated uk1 and the column list.
		/// </summary>
		public override string GetDefinition()
		{
			if (isPrimary)
				return "PRIMARY KEY (" + JoinNames(columns, true) + ")";
			return "UNIQUE KEY " + MySqlNameConverter.Instance.Validate(Name) + " (" + JoinNames(columns, true) + ")";
		}

		protected override string GetCollectionName()
		{
			return "Constraints";
		}

		/// <summary>
		/// A primary key is dropped through its owning table, so ownerObject must be set.
		/// </summary>
		public override string GetDropText(object options)
		{
			if (isPrimary)
				return string.Format("ALTER TABLE {0} DROP PRIMARY KEY", ownerObject.FullName);
			return base.GetDropText(options);
		}
	}
}
