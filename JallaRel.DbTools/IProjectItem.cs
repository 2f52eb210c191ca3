namespace JallaRel.DbTools
{
	/// <summary>
	/// A node of a project: a folder, a script file or a link to a database object.
	/// </summary>
	public interface IProjectItem
	{
		IProject Project { get; }

		string Type { get; }

		object GetProperty(string propertyName);
	}
}
