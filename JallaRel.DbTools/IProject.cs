using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// An open project: a project file with its folders, script files and links to database
	/// objects.
	/// </summary>
	public interface IProject : IHierarchy
	{
		/// <summary>
		/// The project name: the file name without its extension.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Full path of the project file.
		/// </summary>
		string ProjectPath { get; set; }

		/// <summary>
		/// True until the project has been saved for the first time.
		/// </summary>
		bool IsNew { get; }

		/// <summary>
		/// The factory (project type) the project was created by.
		/// </summary>
		IProjectFactory Factory { get; }

		/// <summary>
		/// The connection the project's objects and scripts belong to, or null.
		/// </summary>
		IDataConnection Connection { get; set; }

		/// <summary>
		/// The index-th child node of the node; a null node stands for the project's root.
		/// </summary>
		INode GetChild(INode node, int index);

		/// <summary>
		/// The project's file item for the path, or null when the file is not in the project. With
		/// ignoreCase the path is compared without regard to case.
		/// </summary>
		INode GetFileByMoniker(string moniker, bool ignoreCase);
	}
}
