using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// The project service: the project types registered by the providers, the open projects
	/// and the project manager tool window.
	/// </summary>
	internal class ProjectManager : IProjectService
	{
		#region Fields

		private Hashtable factories = new Hashtable();
		private ArrayList projects = new ArrayList();
		private IToolWindow window;

		#endregion

		public ProjectManager()
		{
			window = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateProjectManagerControl),
				SR.ProjectManagerCaption, ServiceManager.ImageRepository.GetImage(131), ConfigRes.ProjectManagerWindowId);
			ProjectCommands.SetupUI(CommandTargetHelper.Default);
			// The keyboard context the project tree names as its ShortcutContext.
			ServiceManager.CommandBars.ShortcutManager.Contexts.Add(ProjectCommands.ProjectContext, SR.ContextProjectManager);
		}

		private static Control CreateProjectManagerControl()
		{
			return new ProjectManagerControl();
		}

		#region Events

		public event EventHandler ProjectAdded;
		public event EventHandler ProjectRemoved;
		public event EventHandler ProjectSaved;

		#endregion

		#region Properties

		public IProject[] Projects
		{
			get { return (IProject[])projects.ToArray(typeof(IProject)); }
		}

		/// <summary>
		/// The project of the node selected in the project manager, else the first open project.
		/// </summary>
		public IProject CurrentProject
		{
			get
			{
				if (projects.Count == 0)
					return null;
				ProjectManagerControl control = window == null || !window.IsControlCreated ? null : window.HostedControl as ProjectManagerControl;
				if (control != null && control.HierarchyWindow != null)
				{
					INode node = control.HierarchyWindow.FocusedNode;
					if (node == null && control.HierarchyWindow.SelectedNodes.Length > 0)
						node = control.HierarchyWindow.SelectedNodes[0];
					if (node != null && node.ParentHierarchy is IProject && projects.Contains(node.ParentHierarchy))
						return (IProject)node.ParentHierarchy;
				}
				return (IProject)projects[0];
			}
		}

		public IWindow Window
		{
			get { return window; }
		}

		/// <summary>
		/// The file dialog filter of all registered project types.
		/// </summary>
		public string Filter
		{
			get
			{
				string filter = string.Empty;
				foreach (IProjectFactory factory in factories.Values)
				{
					if (filter.Length > 0)
						filter += "|";
					filter += factory.Filter;
				}
				return filter;
			}
		}

		#endregion

		#region Project types

		public void RegisterProjectFactory(IProjectFactory factory)
		{
			factories[factory.Provider] = factory;
		}

		private IProjectFactory GetFactory(Guid provider)
		{
			IProjectFactory factory = (IProjectFactory)factories[provider];
			if (factory == null)
				throw new DbToolsException(SR.InvalidProjectType);
			return factory;
		}

		private IProjectFactory GetFactory(string projectPath)
		{
			string extension = Path.GetExtension(projectPath);
			foreach (IProjectFactory factory in factories.Values)
			{
				if (string.Compare(factory.Extension, extension, true) == 0)
					return factory;
			}
			throw new DbToolsException(SR.InvalidProjectType);
		}

		/// <summary>
		/// The default folder of new projects: the "Projects" folder of the options, else My
		/// Documents.
		/// </summary>
		private static string DefaultLocation
		{
			get
			{
				string location = string.Empty;
				RegistryKey folders = null;
				try
				{
					folders = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\");
					if (folders != null && folders.GetValue("Projects") is string)
						location = ((string)folders.GetValue("Projects")).Trim();
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
				finally
				{
					if (folders != null)
						folders.Close();
				}
				if (location.Length == 0)
					location = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				return location;
			}
		}

		#endregion

		#region Open, create, save, close

		/// <summary>
		/// A new, unsaved project of the provider's project type, named Project1, Project2, ... in
		/// the default project folder. It is opened when it is saved for the first time.
		/// </summary>
		public IProject CreateProject(Guid provider)
		{
			IProjectFactory factory = GetFactory(provider);
			string location = DefaultLocation;
			string name;
			int number = 1;
			do
			{
				name = "Project" + number.ToString();
				number++;
			}
			while (Directory.Exists(Path.Combine(location, name)) || IsProjectNameOpen(name));
			return factory.CreateProject(Path.Combine(Path.Combine(location, name), name + factory.Extension), true);
		}

		private bool IsProjectNameOpen(string name)
		{
			foreach (IProject project in projects)
			{
				if (string.Compare(project.Name, name, true) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a new empty project and opens it at once; it is named when it is saved.
		/// </summary>
		public IProject NewProject(Guid provider)
		{
			IProject project = CreateProject(provider);
			AddProject(project);
			return project;
		}

		/// <summary>
		/// Opens the project file; an open project of the same file is only selected.
		/// </summary>
		public IProject OpenProject(string projectPath)
		{
			string fullPath = Path.GetFullPath(projectPath);
			foreach (IProject open in projects)
			{
				if (string.Compare(Path.GetFullPath(open.ProjectPath), fullPath, true) == 0)
				{
					SelectProject(open);
					return open;
				}
			}
			IProject project = GetFactory(fullPath).CreateProject(fullPath, false);
			AddProject(project);
			ServiceManager.FileChange.AddFile(fullPath);
			return project;
		}

		/// <summary>
		/// Asks for a project file and opens it.
		/// </summary>
		public IProject OpenProject()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = Filter;
				dialog.InitialDirectory = DefaultLocation;
				dialog.RestoreDirectory = true;
				if (dialog.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return null;
				return OpenProject(dialog.FileName);
			}
		}

		private void AddProject(IProject project)
		{
			projects.Add(project);
			if (ProjectAdded != null)
				ProjectAdded(project, EventArgs.Empty);
			SelectProject(project);
		}

		/// <summary>
		/// Shows the project manager (its tree takes the open projects) and selects the project.
		/// </summary>
		private void SelectProject(IProject project)
		{
			if (window != null)
				window.Activate();
			IHierarchy hierarchy = project as IHierarchy;
			if (hierarchy != null && hierarchy.HierarchyWindow != null)
			{
				INode node = project.GetChild(null, 0);
				if (node != null)
					hierarchy.HierarchyWindow.SelectNode(node, true);
			}
		}

		/// <summary>
		/// Saves the project file; SaveAll also saves the modified and the never saved documents of
		/// the project's files. A new project that is already open, and SaveAs, ask for the name and location
		/// first. A project that is not open yet (made by the project wizard) is opened after it
		/// was saved. Returns false when the user cancelled.
		/// </summary>
		public bool SaveProject(IProject project, ProjectSaveMode mode)
		{
			ProjectHierarchy hierarchy = (ProjectHierarchy)project;
			bool isOpen = projects.Contains(project);
			if ((hierarchy.IsNew && isOpen) || mode == ProjectSaveMode.SaveAs)
			{
				string projectPath = project.ProjectPath;
				if (!SaveNewProjectForm.Show(project, ref projectPath))
					return false;
				ProjectNode projectNode = hierarchy.ProjectNode;
				projectNode.Rename(projectPath, !hierarchy.IsNew, true);
			}

			if (mode == ProjectSaveMode.SaveAll)
			{
				ArrayList documents = new ArrayList();
				foreach (IDocument document in ServiceManager.Documents)
					documents.Add(document);
				foreach (IDocument document in documents)
				{
					if ((document.Modified || document.IsNew) && document.Item is ProjectFile && ((ProjectFile)document.Item).ParentHierarchy == hierarchy)
					{
						if (!ServiceManager.Documents.SaveDocument(document, false, null))
							return false;
					}
				}
			}

			bool wasNew = hierarchy.IsNew;
			ServiceManager.FileChange.RemoveFile(project.ProjectPath);
			try
			{
				hierarchy.Save();
			}
			finally
			{
				ServiceManager.FileChange.AddFile(project.ProjectPath);
			}

			if (!isOpen)
				AddProject(project);
			else if (wasNew)
				hierarchy.UpdateNodeStatus(hierarchy.ProjectNode);
			if (ProjectSaved != null)
				ProjectSaved(project, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Closes the current project, asking to save it when it was changed. Returns false when
		/// the user cancelled.
		/// </summary>
		public bool CloseProject()
		{
			IProject project = CurrentProject;
			if (project == null)
				return true;
			return CloseProject(project);
		}

		public bool CloseProject(IProject project)
		{
			ProjectHierarchy hierarchy = (ProjectHierarchy)project;
			if (hierarchy.Modified || hierarchy.IsNew)
			{
				int answer = ServiceManager.Messages.ShowCustomMessage(null,
					string.Format(SR.SaveProject, project.Name) + "?", ServiceManager.Messages.DefaultCaption,
					new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton }, 0, 2, MessageBoxIcon.Question);
				if (answer == 2 || answer == -1)
					return false;
				if (answer == 0 && !SaveProject(project, ProjectSaveMode.SaveAll))
					return false;
			}
			ServiceManager.FileChange.RemoveFile(project.ProjectPath);
			projects.Remove(project);
			if (ProjectRemoved != null)
				ProjectRemoved(project, EventArgs.Empty);
			return true;
		}

		#endregion
	}
}
