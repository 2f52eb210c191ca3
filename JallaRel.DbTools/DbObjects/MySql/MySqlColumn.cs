/*
 * A MySQL column that adds an auto-increment flag to the common column.
 */
using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A column of a MySQL table or view.
	/// </summary>
	public class MySqlColumn : DbColumn
	{
		private bool isAutoIncrement;

		public MySqlColumn(string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
			: base(name, ownerObject, connectionSupport)
		{
		}

		public bool IsAutoIncrement
		{
			get { return isAutoIncrement; }
			set { isAutoIncrement = value; }
		}

		/// <summary>
		/// Appends " AUTO_INCREMENT" to the base definition only when the flag is set; otherwise
		/// the base text is returned unchanged.
		/// </summary>
		public override string GetDefinition()
		{
			return isAutoIncrement ? base.GetDefinition() + " AUTO_INCREMENT" : base.GetDefinition();
		}
	}
}
