using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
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

		/// <summary>
		/// Add New File: the new document is saved, without a Save As question, in the folder of
		/// the project it was added to.
		/// </summary>
		[Fact]
		public void NewFileIsSavedInTheProjectFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "proj_" + Guid.NewGuid().ToString("N"));
			string file = Path.Combine(dir, "New1.sql");
			try
			{
				program.Run(() =>
				{
					ProjectManager manager = (ProjectManager)ServiceManager.ProjectManager;
					ProjectHierarchy project = (ProjectHierarchy)manager.CreateProject(ServiceManager.Providers[0].Guid);
					project.ProjectPath = Path.Combine(dir, "New.mydev");
					Assert.True(manager.SaveProject(project, ProjectSaveMode.Save));
					project.ProjectNode.AddFileItem(file, true, true);
					IDocument document = ServiceManager.Documents.FindDocument("New1.sql");
					Assert.True(document.IsNew);
					Assert.True(ServiceManager.Documents.SaveDocument(document, false, null));
					Assert.True(File.Exists(file));
					Assert.False(document.Modified);
					Assert.True(ServiceManager.Documents.CloseDocument(document, SaveChanges.No));
					Assert.True(manager.SaveProject(project, ProjectSaveMode.Save));
					Assert.True(manager.CloseProject(project));
				});
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// File > Blank Project, then File > Move to Project of a new, never saved (and never typed
		/// in) editor; Close Project answered "Save changes to the project?" Yes, and a name and
		/// location in the new project's dialog: the file is saved beside the project file, with no
		/// error on the way, and the reopened project lists it.
		/// </summary>
		[Fact]
		public void MovedNewEditorIsSavedBesideTheProjectAndReopensWithIt()
		{
			string dir = Path.Combine(Path.GetTempPath(), "proj_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			IDocument document = null;
			try
			{
				program.Run(() =>
				{
					ProjectManager manager = (ProjectManager)ServiceManager.ProjectManager;
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(StandardCommandBar.CmdFileBlankProject, ConfigRes.GroupStandard));
					IProject project = manager.CurrentProject;
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
					document = ServiceManager.Documents.ActiveDocument;
					MenuStrip menu = (MenuStrip)FindControl(program.MainForm, c => c is MenuStrip);
					ProgramFixture.MenuItems(menu.Items).ToList().First(i => i.OwnerItem != null && i.OwnerItem.Text == SR.MoveToProject && i.ToolTipText == project.Name).PerformClick();
					// the project's node, expanded while empty, shows the file
					TreeView tree = (TreeView)FindControl((Control)((ProjectHierarchy)project).HierarchyWindow, c => c is TreeView);
					TreeNode projectNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == project.Name);
					string[] shown = projectNode.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

					List<string> dialogs = new List<string>();
					ProgramFixture.AnswerDialog(form =>
					{
						dialogs.Add(form.GetType().Name);
						Control yes = FindControl(form, c => c is Button && c.Text == GlossaryRes.YesButton);
						if (yes != null)
							((Button)yes).PerformClick();
						else if (form is SaveNewProjectForm)
						{
							FindControl(form, c => c.Name == "edName").Text = "Moved";
							FindControl(form, c => c.Name == "edLocation").Text = dir;
							((Button)form.AcceptButton).PerformClick();
						}
						else
							form.Close();
					}, () => Assert.True(manager.CloseProject(project)));
					Assert.Equal(new[] { Path.GetFileName(document.FileName) }, shown);
					Assert.Equal(new[] { "SaveNewProjectForm" }, dialogs.Skip(1));
					string file = Path.Combine(dir, "Moved", document.FileName);
					Assert.True(File.Exists(file));

					IProject reopened = manager.OpenProject(Path.Combine(dir, "Moved", "Moved.mydev"));
					Assert.NotNull(reopened.GetFileByMoniker(file, true));
					Assert.True(manager.CloseProject(reopened));
				});
			}
			finally
			{
				program.Run(() =>
				{
					if (document != null)
						ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
				});
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// File > Blank Project, then Save Project on its node with the name of an existing project
		/// and "overwrite?" answered No: the dialog stays open, and OK on a new name saves there.
		/// </summary>
		[Fact]
		public void SaveNewProjectStaysOpenWhenOverwriteIsDeclined()
		{
			string dir = Path.Combine(Path.GetTempPath(), "proj_" + Guid.NewGuid().ToString("N"));
			string taken = Path.Combine(dir, "Taken", "Taken.mydev");
			Directory.CreateDirectory(Path.GetDirectoryName(taken));
			File.WriteAllText(taken, "kept");
			try
			{
				program.Run(() =>
				{
					ProjectManager manager = (ProjectManager)ServiceManager.ProjectManager;
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(StandardCommandBar.CmdFileBlankProject, ConfigRes.GroupStandard));
					ProjectHierarchy project = (ProjectHierarchy)manager.CurrentProject;
					ArrayList items = new ArrayList();
					project.ProjectNode.GetContextMenuItems(items);
					List<string> dialogs = new List<string>();
					ProgramFixture.AnswerDialog(form =>
					{
						dialogs.Add(form.GetType().Name);
						if (!(form is SaveNewProjectForm))
						{
							((Button)FindControl(form, c => c is Button && c.Text == GlossaryRes.NoButton)).PerformClick();
							return;
						}
						Control name = FindControl(form, c => c.Name == "edName");
						name.Text = "Taken";
						FindControl(form, c => c.Name == "edLocation").Text = dir;
						// OK from the dialog's own loop (the question is answered in its loop),
						// then a new name and OK again once the question is answered
						form.BeginInvoke(new Action(() =>
						{
							((Button)form.AcceptButton).PerformClick();
							form.BeginInvoke(new Action(() =>
							{
								if (form.Visible)
								{
									name.Text = "Fresh";
									((Button)form.AcceptButton).PerformClick();
								}
							}));
						}));
					}, () =>
					{
						items.Cast<ContextMenuItem>().Single(i => i.Text == string.Format(SR.SaveProject, project.Name)).PerformClick();
						Assert.True(manager.CloseProject(project));
					});
					Assert.Equal(new[] { "SaveNewProjectForm", "MessageBoxForm" }, dialogs);
					Assert.True(File.Exists(Path.Combine(dir, "Fresh", "Fresh.mydev")));
					Assert.Equal("kept", File.ReadAllText(taken));
				});
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// Text Editor options saved through the options service show in the open SQL editor and
		/// in a new one: line numbers beside the lines, the font and a token colour.
		/// </summary>
		[Fact]
		public void TextEditorOptionsAreAppliedToOpenAndNewEditors()
		{
			OptionService options = (OptionService)ServiceManager.Options;
			IDocument first = null, second = null;
			TextElement keyword = (TextElement)options.FontColorsOptions["Keyword"];
			try
			{
				program.Run(() =>
				{
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
					first = ServiceManager.Documents.ActiveDocument;
					options.ShowLineNumbers = true;
					options.FontColorsOptions["Keyword"] = new TextElement(FontStyle.Bold, Color.Red, Color.White, keyword.DisplayName);
					options.OnOptionsChanged(EventArgs.Empty);
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
					second = ServiceManager.Documents.ActiveDocument;
					foreach (IDocument document in new[] { first, second })
					{
						TextEditor editor = (TextEditor)((SqlDocument)document).TextEditor;
						Assert.True(editor.ShowLineNumbers);
						// the gutter stands beside the editor's lines, below its navigation bar
						Control gutter = editor.Parent.Controls.Cast<Control>().Single(c => c.Dock == DockStyle.Left);
						Assert.Equal(new[] { editor.Top, editor.Height }, new[] { gutter.Top, gutter.Height });
						editor.Text = "SELECT 1";
						editor.Select(0, 6);
						Assert.Equal(Color.Red.ToArgb(), editor.SelectionColor.ToArgb());
					}
				});
			}
			finally
			{
				program.Run(() =>
				{
					options.ShowLineNumbers = false;
					options.FontColorsOptions["Keyword"] = keyword;
					options.OnOptionsChanged(EventArgs.Empty);
					foreach (IDocument document in new[] { first, second })
						if (document != null)
							ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
				});
			}
		}

		/// <summary>
		/// The project wizard's object page: checking the Procedures and Functions folders, never
		/// expanded, selects every procedure and function in them.
		/// </summary>
		[Fact]
		public void CheckedUnexpandedFolderSelectsAllItsObjects()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS proj_import");
			ProgramFixture.Execute("CREATE DATABASE proj_import");
			ProgramFixture.Execute("CREATE PROCEDURE proj_import.p1() SELECT 1");
			ProgramFixture.Execute("CREATE PROCEDURE proj_import.p2() SELECT 2");
			ProgramFixture.Execute("CREATE FUNCTION proj_import.f1() RETURNS INT RETURN 1");
			IDataConnection connection = null;
			try
			{
				program.Run(() =>
				{
					connection = ProgramFixture.Connect("proj_import");
					using (Form form = new Form())
					{
						ObjectSelectControl select = new ObjectSelectControl();
						select.UseFullName = false;
						form.Controls.Add(select);
						form.Show();
						StructureHierarchy hierarchy = new StructureHierarchy(connection.ConnectionSupport, "proj_import");
						select.InitializeTree(hierarchy);
						HierarchyControl tree = select.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Control>().Concat(new[] { c })).OfType<HierarchyControl>().First();
						foreach (INode folder in hierarchy.GetChildren(null))
						{
							string type = ((DbObjectCollection)folder.NodeObject).DbObjectTypeName;
							if (type == "Procedure" || type == "Function")
								tree.SetNodeChecked(folder, true);
						}
						Assert.Equal(new[] { "p1", "p2" }, ((SortedList)select.SelectedObjects["Procedure"]).Keys.Cast<string>());
						Assert.Equal(new[] { "f1" }, ((SortedList)select.SelectedObjects["Function"]).Keys.Cast<string>());
					}
				});
			}
			finally
			{
				if (connection != null)
					program.Run(() =>
					{
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					});
				ProgramFixture.Execute("DROP DATABASE IF EXISTS proj_import");
			}
		}

		/// <summary>
		/// Data Editor options (paginal mode with a page size, best fit, auto search) reach the grid
		/// of a SELECT run in a SQL editor.
		/// </summary>
		[Fact]
		public void DataEditorOptionsAreAppliedToTheResultGrid()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS options_test");
			ProgramFixture.Execute("CREATE DATABASE options_test");
			ProgramFixture.Execute("CREATE TABLE options_test.nums (id INT PRIMARY KEY, label VARCHAR(60))");
			ProgramFixture.Execute("INSERT INTO options_test.nums SELECT seq, CONCAT('row number ', seq, ' with a long label') FROM options_test.seq_1_to_120");
			OptionService options = (OptionService)ServiceManager.Options;
			IDataConnection connection = null;
			SqlDocument document = null;
			try
			{
				program.Run(() =>
				{
					options.DefaultPaginalMode = options.BestFitColumns = options.DefaultAutoSearchMode = true;
					options.DefaultPageLength = 50;
					connection = ProgramFixture.Connect("options_test");
					ServiceManager.Connections.CurrentConnection = connection;
					ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard);
					document = (SqlDocument)ServiceManager.Documents.ActiveDocument;
					document.Sql = "SELECT id, label FROM nums ORDER BY id";
					document.ExecuteScript();
				});
				for (int i = 0; i < 300 && program.Run(() => document.IsExecuting); i++)
					System.Threading.Thread.Sleep(100);
				program.Run(() =>
				{
					DataGridView grid = ((DataViewControl)FindControl(document.Views[ConfigRes.Data].Control, c => c is DataViewControl)).Grid.InnerGrid;
					Assert.Equal(50, grid.Rows.Count);
					Assert.True(grid.Columns[1].Width > 150);
					grid.CurrentCell = grid.Rows[0].Cells[0];
					System.Reflection.MethodInfo keyPress = typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
					foreach (char c in "12")
						keyPress.Invoke(grid, new object[] { new KeyPressEventArgs(c) });
					Assert.Equal(11, grid.CurrentCell.RowIndex);
				});
			}
			finally
			{
				program.Run(() =>
				{
					options.DefaultPaginalMode = options.BestFitColumns = options.DefaultAutoSearchMode = false;
					options.DefaultPageLength = 100;
					if (document != null)
						ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
					if (connection != null)
					{
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					}
				});
				ProgramFixture.Execute("DROP DATABASE IF EXISTS options_test");
			}
		}

		private static Control FindControl(Control parent, Func<Control, bool> match)
		{
			foreach (Control child in parent.Controls)
			{
				Control found = match(child) ? child : FindControl(child, match);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
