using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A project type of a database provider.
	/// </summary>
	public interface IProjectFactory
	{
		/// <summary>
		/// Creates a project for the file; a new project is not read from the file.
		/// </summary>
		IProject CreateProject(string projectPath, bool isNew);

		/// <summary>
		/// Extension of the project files, with the leading dot.
		/// </summary>
		string Extension { get; }

		/// <summary>
		/// File dialog filter for the project files.
		/// </summary>
		string Filter { get; }

		/// <summary>
		/// The database provider the projects belong to.
		/// </summary>
		Guid Provider { get; }
	}
}
