using System;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The MySQL object editor factory (provider object "ObjectEditorFactory"): every object type
	/// is edited in the object editor, which shows the object's properties and puts its DDL on
	/// the server.
	/// </summary>
	internal class MySqlObjectEditorFactory : IDbObjectEditorFactory
	{
		private static MySqlObjectEditorFactory instance = new MySqlObjectEditorFactory();

		private MySqlObjectEditorFactory()
		{
		}

		public static MySqlObjectEditorFactory Instance
		{
			get { return instance; }
		}

		public object CreateEditor(string objectType)
		{
			return new DbObjectEditor();
		}

		public IDbObjectEditorForm CreateEditorForm(string objectType, INode node)
		{
			return new DbObjectEditorForm();
		}

		public object CreateSecurityEditor(string objectType, object manager)
		{
			if (objectType == "User")
				return new JallaRel.DbTools.Security.MySql.MySqlUserEditor((JallaRel.DbTools.Security.DbSecurityManager)manager);
			return new DbObjectEditor();
		}
	}
}
