using System;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Settings of the SQL memo editor (SqlEdit): a memo editor that grows to LinesCount lines.
	/// </summary>
	public class RepositoryItemSqlEdit : RepositoryItemMemoEdit
	{
		static RepositoryItemSqlEdit()
		{
			EditorRegistrationInfo.Default.Editors.Add(SqlEditInfo.ClassInfo);
		}

		public override string EditorTypeName
		{
			get { return "SqlEdit"; }
		}
	}
}
