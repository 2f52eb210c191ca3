using System;
using JallaRel.DbTools.Projects;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The project manager: the open projects and the project types of the providers.
	/// </summary>
	public interface IProjectService
	{
		/// <summary>
		/// The project of the selected node of the project manager, else the first open project, or
		/// null.
		/// </summary>
		IProject CurrentProject { get; }

		/// <summary>
		/// The open projects.
		/// </summary>
		IProject[] Projects { get; }

		/// <summary>
		/// The project manager's tool window.
		/// </summary>
		IWindow Window { get; }

		/// <summary>
		/// Raised with the project as sender.
		/// </summary>
		event EventHandler ProjectAdded;
		event EventHandler ProjectRemoved;
		event EventHandler ProjectSaved;

		void RegisterProjectFactory(IProjectFactory factory);

		/// <summary>
		/// Creates a new, unsaved project of the provider's project type and adds it to the open
		/// projects.
		/// </summary>
		IProject CreateProject(Guid provider);

		/// <summary>
		/// Saves the project file (and with SaveAll the modified documents of the project). Returns
		/// false when the user cancelled.
		/// </summary>
		bool SaveProject(IProject project, ProjectSaveMode mode);
	}
}
