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
