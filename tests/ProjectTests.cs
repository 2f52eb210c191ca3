using System;
using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.Projects;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Projects as the program joins them: the project manager, its project tree and the project
	/// commands.
	/// </summary>
	[Collection("Program")]
	public class ProjectTests
	{
		private readonly ProgramFixture program;

		public ProjectTests(ProgramFixture program)
		{
			this.program = program;
		}

		/// <summary>
		/// Exclude from Project on a selected file: the saved and reopened project no longer lists
		/// it, and the file stays on disk.
		/// </summary>
		[Fact]
		public void ExcludedFileIsGoneFromTheReopenedProject()
		{
			string dir = Path.Combine(Path.GetTempPath(), "proj_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string kept = Path.Combine(dir, "kept.sql"), excluded = Path.Combine(dir, "excluded.sql");
			File.WriteAllText(kept, "SELECT 1;");
			File.WriteAllText(excluded, "SELECT 2;");
			string projectPath = Path.Combine(dir, "Excl.mydev");
			try
			{
				program.Run(() =>
				{
					ProjectManager manager = (ProjectManager)ServiceManager.ProjectManager;
					ProjectHierarchy project = (ProjectHierarchy)manager.CreateProject(ServiceManager.Providers[0].Guid);
					project.ProjectPath = projectPath;
					project.ProjectNode.AddFileItem(kept);
					project.ProjectNode.AddFileItem(excluded);
					Assert.True(manager.SaveProject(project, ProjectSaveMode.Save));

					// The file's context menu in the project tree: Exclude from Project.
					INode node = project.GetFileByMoniker(excluded, true);
					ContextMenuItem exclude = (ContextMenuItem)project.GetContextMenuItems(node)[0];
					Assert.Equal(SR.ExcludeFromProject, exclude.Text);
					exclude.PerformClick();
					Assert.True(manager.SaveProject(project, ProjectSaveMode.Save));
					Assert.True(manager.CloseProject(project));

					IProject reopened = manager.OpenProject(projectPath);
					Assert.Null(reopened.GetFileByMoniker(excluded, true));
					Assert.NotNull(reopened.GetFileByMoniker(kept, true));
					Assert.True(manager.CloseProject(reopened));
				});
				Assert.True(File.Exists(excluded));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
