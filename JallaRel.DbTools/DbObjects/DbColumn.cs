using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A column of a table, view or index.
	/// </summary>
	public class DbColumn : DbObject
	{
		private string dataType = string.Empty;
		private bool nullable = true;
		private string defaultValue;
		private string comment = string.Empty;
		private DbColumn original;

		public DbColumn(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject == null ? string.Empty : ownerObject.Owner, connectionSupport)
		{
			this.ownerObject = ownerObject;
		}

		public override string ObjectType
		{
			get { return "Column"; }
		}

		public override string FullName
		{
			get { return ownerObject == null ? Name : ownerObject.FullName + "." + MySqlNameConverter.Instance.Validate(Name); }
		}

		public string DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public bool Nullable
		{
			get { return nullable; }
			set { nullable = value; }
		}

		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// The column of the table on the server that this working copy was made from; null for
		/// a new column.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DbColumn Original
		{
			get { return original; }
			set { original = value; }
		}

		/// <summary>
		/// The column as written in CREATE TABLE and ALTER TABLE: name, type and attributes.
		/// </summary>
		public virtual string GetDefinition()
		{
			string text = MySqlNameConverter.Instance.Validate(Name) + " " + dataType;
			if (!nullable)
				text += " NOT NULL";
			if (defaultValue != null && defaultValue.Length > 0)
				text += " DEFAULT " + defaultValue;
			if (comment != null && comment.Length > 0)
				text += " COMMENT '" + MySqlNameConverter.Instance.DoubleStringQuote(comment) + "'";
			return text;
		}

		public override string GetDdlText(object options)
		{
			return string.Format("ALTER TABLE {0} ADD COLUMN {1}", ownerObject.FullName, GetDefinition());
		}

		/// <summary>
		/// A table shows its columns in a Columns folder, a view right under its own node.
		/// </summary>
		protected override string GetCollectionName()
		{
			return ownerObject is DbView ? string.Empty : "Columns";
		}

		public override string GetDropText(object options)
		{
			return string.Format("ALTER TABLE {0} DROP COLUMN {1}", ownerObject.FullName, MySqlNameConverter.Instance.Validate(Name));
		}
	}
}
