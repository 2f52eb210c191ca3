using System;
using System.Collections;
using System.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// A MySQL view with its columns.
	/// </summary>
	public class MySqlView : DbView
	{
		public MySqlView(string name, string owner, IDataConnectionSupport connectionSupport)
			: base(name, owner, connectionSupport)
		{
			columns = new DbObjectCollection("Columns", "Column", this, new CreateChildrenHandler(LoadColumns));
		}

		public override string FullName
		{
			get { return MySqlNameConverter.Instance.Build(Owner, Name); }
		}

		protected override string GetCollectionName()
		{
			return "Views";
		}

		private void LoadColumns(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			MySqlTable.LoadColumns(connectionSupport, this, Owner, Name, list);
		}

		protected override bool Exists()
		{
			return MySqlObjectQuery.Select(connectionSupport,
				"SELECT TABLE_NAME FROM information_schema.VIEWS WHERE TABLE_SCHEMA = @p0 AND TABLE_NAME = @p1",
				Owner, Name).Rows.Count > 0;
		}

		protected override string LoadSourceText()
		{
			return MySqlObjectQuery.ShowCreate(connectionSupport, "SHOW CREATE VIEW " + FullName, "Create View");
		}

		protected override string GetTemplate()
		{
			return "CREATE VIEW " + FullName + " AS\r\nSELECT 1";
		}

		public override string GetDropText(object options)
		{
			return "DROP VIEW " + FullName;
		}
	}
}
