namespace JallaRel.DbTools
{
	/// <summary>
	/// A file or folder shown as a tree node.
	/// </summary>
	public interface IFileSystemObject
	{
		string Name { get; set; }

		string Path { get; set; }

		IFileSystemObject Parent { get; set; }
	}
}
