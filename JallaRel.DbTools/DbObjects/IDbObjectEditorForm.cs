namespace JallaRel.DbTools.DbObjects
{
	using System.Windows.Forms;

	/// <summary>
	/// An editor dialog of one object: OK puts the object on the server.
	/// </summary>
	public interface IDbObjectEditorForm
	{
		void Initialize(DbObject dbObject);

		DialogResult ShowDialog();
	}
}
