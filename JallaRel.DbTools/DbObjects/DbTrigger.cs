using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A trigger on a table.
	/// </summary>
	public abstract class DbTrigger : DbSourceObject
	{
		protected string tableName;

		protected DbTrigger(string name, string tableName, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
			this.tableName = tableName == null ? string.Empty : tableName;
		}

		public override string ObjectType
		{
			get { return "Trigger"; }
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		protected override string GetCollectionName()
		{
			return "Triggers";
		}

		/// <summary>
		/// The path of the trigger below its table (the other place it is shown).
		/// </summary>
		public virtual string GetAlternativePath(SchemaType schemaType)
		{
			if (tableName.Length == 0)
				return GetPath(schemaType);
			string path = Owner + PathSeparator + "Tables" + PathSeparator + tableName + PathSeparator + "Triggers" + PathSeparator + Name;
			return path;
		}
	}
}
