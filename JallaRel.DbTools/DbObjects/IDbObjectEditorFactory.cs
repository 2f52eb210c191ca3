namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Makes the editors of a provider's objects: the design view of object documents, the
	/// editor dialogs of sub-objects and databases, and the editors of the security manager.
	/// </summary>
	public interface IDbObjectEditorFactory
	{
		/// <summary>
		/// The design view editor (a DbObjectEditor) of the object type.
		/// </summary>
		object CreateEditor(string objectType);

		/// <summary>
		/// An editor dialog of the object type.
		/// </summary>
		IDbObjectEditorForm CreateEditorForm(string objectType, INode node);

		/// <summary>
		/// The editor (a UserControl) the security manager shows for the object type.
		/// </summary>
		object CreateSecurityEditor(string objectType, object manager);
	}
}
