/*
 * Creates the project tool bar and its commands, and routes each command to the project, folder or
 * file the user is working on. SetupUI adds the bar to the project manager's command context and,
 * through Add, registers every command on the given target with an execute handler and a status
 * handler. On each call the handlers find their target from the node focused in the project
 * manager, falling back to the current project's first top-level node. The status handlers disable
 * every editing command while a deploy runs and enable cancel only then, and Run reports
 * exceptions thrown by the actions.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// The project commands on the project tool bar of the project manager: folders and files,
	/// exclude, export to script, connection, deploy order, deploy and cancel deploy. They act
	/// on the node focused in the project manager.
	/// </summary>
	internal sealed class ProjectCommands
	{
		public const string GroupProject = "ProjectGroup";
		public const string CategoryProject = "Project";
		public const string ProjectBar = "ProjectBar";
		public const string ProjectContext = "ProjectManager";
		public const string CmdAddFolder = "ProjectAddFolder";
		public const string CmdAddExFile = "ProjectAddExFile";
		public const string CmdAddNewFile = "ProjectAddNewFile";
		public const string CmdExclude = "ProjectExclude";
		public const string CmdExportToScript = "ProjectExportToScript";
		public const string CmdAddConnection = "ProjectAddConnection";
		public const string CmdDeployOrder = "ProjectDeployOrder";
		public const string CmdDeploy = "ProjectDeploy";
		public const string CmdCancelDeploy = "ProjectCancelDeploy";

		/// <summary>
		/// Private constructor, because the class holds only static members.
		/// </summary>
		private ProjectCommands()
		{
		}

		public static void SetupUI(ICommandTarget target)
		{
			ICommandBar bar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, ProjectBar, SR.ProjectBar_DisplayName);
			ICommandBarContext context = ServiceManager.Commands.Contexts[ProjectContext];
			context.CommandBars.Add(bar);
			context.ToolsBarsLayout.Add(bar);

			// Passing true for beginGroup on AddConnection and DeployOrder starts a new group on
			// the bar before each of them.
			Add(target, bar, CmdAddFolder, SR.ProjectAddFolderCmdText, SR.ProjectAddFolderCmdTooltip, 128, false, new CommandHandler(AddFolder_Execute), new CommandHandler(Folder_Status));
			Add(target, bar, CmdAddExFile, SR.ProjectAddExFileCmdText, SR.ProjectAddExFileCmdTooltip, 100, false, new CommandHandler(AddExFile_Execute), new CommandHandler(Folder_Status));
			Add(target, bar, CmdAddNewFile, SR.ProjectAddNewFileCmdText, SR.ProjectAddNewFileCmdTooltip, 135, false, new CommandHandler(AddNewFile_Execute), new CommandHandler(Folder_Status));
			Add(target, bar, CmdExclude, SR.ProjectExcludeCmdText, SR.ProjectExcludeCmdTooltip, -1, false, new CommandHandler(Exclude_Execute), new CommandHandler(Exclude_Status));
			Add(target, bar, CmdAddConnection, SR.ProjectAddConnectionCmdText, SR.ProjectAddConnectionCmdTooltip, 206, true, new CommandHandler(AddConnection_Execute), new CommandHandler(Project_Status));
			Add(target, bar, CmdExportToScript, SR.ProjectExportToScriptCmdText, SR.ProjectExportToScriptCmdTooltip, -1, false, new CommandHandler(ExportToScript_Execute), new CommandHandler(Project_Status));
			Add(target, bar, CmdDeployOrder, SR.ProjectDeployOrderCmdText, SR.ProjectDeployOrderCmdTooltip, -1, true, new CommandHandler(DeployOrder_Execute), new CommandHandler(Project_Status));
			Add(target, bar, CmdDeploy, SR.ProjectDeployCmdText, SR.ProjectDeployCmdTooltip, -1, false, new CommandHandler(Deploy_Execute), new CommandHandler(Project_Status));
			Add(target, bar, CmdCancelDeploy, SR.ProjectCancelDeployCmdText, SR.ProjectCancelDeployCmdTooltip, -1, false, new CommandHandler(CancelDeploy_Execute), new CommandHandler(Deploying_Status));
		}

		private static void Add(ICommandTarget target, ICommandBar bar, string name, string text, string toolTip, int image,
			bool beginGroup, CommandHandler execute, CommandHandler status)
		{
			// The command's Name and Group then key the handler registration on the target, so
			// both handlers are bound to this exact command.
			ICommand cmd = ServiceManager.Commands.AddCommand(name, GroupProject, CategoryProject, text, toolTip, image, true, false);
			bar.AddControl(cmd, beginGroup);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, execute, status);
		}

		#region Targets

		/// <summary>
		/// The node focused in the project manager, else the root of the current project.
		/// </summary>
		private static INode FocusedNode
		{
			get
			{
				ProjectManager manager = ServiceManager.ProjectManager as ProjectManager;
				IToolWindow window = manager == null ? null : manager.Window as IToolWindow;
				// The hosted control exists only after the tool window has created it, so
				// IsControlCreated is checked before the focused node is read.
				if (window != null && window.IsControlCreated)
				{
					ProjectManagerControl control = window.HostedControl as ProjectManagerControl;
					if (control != null && control.HierarchyWindow.FocusedNode != null)
						return control.HierarchyWindow.FocusedNode;
				}
				// With nothing focused this takes index 0 of the project's top level, which in
				// ProjectHierarchy is always the project node, because CreateChildren adds it
				// first.
				IProject project = ServiceManager.ProjectManager.CurrentProject;
				return project == null ? null : project.GetChild(null, 0);
			}
		}

		private static ProjectHierarchy FocusedProject
		{
			get
			{
				INode node = FocusedNode;
				// Null when the focused node belongs to another kind of hierarchy, which disables
				// the project commands.
				return node == null ? null : node.ParentHierarchy as ProjectHierarchy;
			}
		}

		private static ProjectFolder FocusedFolder
		{
			get
			{
				INode node = FocusedNode;
				// Walks up through parent nodes, so a focused file yields its containing folder;
				// the connection item and its links have no folder above them and yield null.
				while (node != null && !(node is ProjectFolder))
					node = node.ParentNode;
				return node as ProjectFolder;
			}
		}

		private static void Run(MethodInvoker action)
		{
			try
			{
				// OperationAbortedException ends the action without a message; any other exception
				// is shown to the user as an error.
				action();
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		#endregion

		#region Execute

		private static void AddFolder_Execute(ICommand command, ref CommandStatus status)
		{
			ProjectFolder folder = FocusedFolder;
			if (folder != null)
				Run(new MethodInvoker(folder.AddNewFolder));
		}

		private static void AddExFile_Execute(ICommand command, ref CommandStatus status)
		{
			// AddExFile calls AddFile(false) and AddNewFile calls AddFile(true); apart from that
			// flag the two commands are identical.
			ProjectFolder folder = FocusedFolder;
			if (folder != null)
				Run(delegate { folder.AddFile(false); });
		}

		private static void AddNewFile_Execute(ICommand command, ref CommandStatus status)
		{
			ProjectFolder folder = FocusedFolder;
			if (folder != null)
				Run(delegate { folder.AddFile(true); });
		}

		private static void Exclude_Execute(ICommand command, ref CommandStatus status)
		{
			ProjectFile file = FocusedNode as ProjectFile;
			if (file != null)
				Run(new MethodInvoker(file.Exclude));
		}

		private static void AddConnection_Execute(ICommand command, ref CommandStatus status)
		{
			ProjectHierarchy project = FocusedProject;
			if (project != null)
				Run(new MethodInvoker(project.PromptAndSetConnection));
		}

		private static void ExportToScript_Execute(ICommand command, ref CommandStatus status)
		{
			ProjectHierarchy project = FocusedProject;
			if (project != null)
				Run(new MethodInvoker(project.ExportToScript));
		}

		private static void Deploy_Execute(ICommand command, ref CommandStatus status)
		{
			ProjectHierarchy project = FocusedProject;
			if (project != null)
				Run(new MethodInvoker(project.Deploy));
		}

		private static void CancelDeploy_Execute(ICommand command, ref CommandStatus status)
		{
			// Called directly rather than through Run, because CancelDeploy only sets a flag and
			// aborts the dump that is running.
			ProjectHierarchy project = FocusedProject;
			if (project != null)
				project.CancelDeploy();
		}

		/// <summary>
		/// Lets the user put the project's deployable files in the order they are run.
		/// </summary>
		private static void DeployOrder_Execute(ICommand command, ref CommandStatus status)
		{
			// The dialog edits a list of its own, and the project is changed only when OK is
			// pressed, in which case the whole order is replaced.
			ProjectHierarchy project = FocusedProject;
			if (project == null)
				return;
			using (Form form = new Form())
			{
				form.Text = SR.Project_DeployOrder;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.ClientSize = new Size(420, 320);
				ListBox list = new ListBox();
				list.SetBounds(8, 8, 318, 304);
				list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				// GetDeployFiles returns the saved order or, when there is none, the deployable
				// files in tree order, so the first edit starts from tree order.
				foreach (ProjectFile file in project.GetDeployFiles())
					list.Items.Add(file);
				if (list.Items.Count > 0)
					list.SelectedIndex = 0;
				Button up = new Button();
				up.Text = "Up";
				up.SetBounds(334, 8, 78, 25);
				up.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				// Move checks its bounds, so Up on the first item and Down on the last one do
				// nothing.
				up.Click += delegate { Move(list, -1); };
				Button down = new Button();
				down.Text = "Down";
				down.SetBounds(334, 38, 78, 25);
				down.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				down.Click += delegate { Move(list, 1); };
				Button ok = new Button();
				ok.Text = SR.OkButton;
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(334, 256, 78, 25);
				ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				Button cancel = new Button();
				cancel.Text = SR.CancelButton;
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(334, 287, 78, 25);
				cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				form.Controls.AddRange(new Control[] { list, up, down, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				// Cancel or closing the window leaves DeployOrder untouched.
				if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return;
				// Files from the old order that are not deployable were never listed, so they drop
				// out of the new order; the setter marks the project modified even when nothing
				// moved.
				ArrayList order = new ArrayList();
				foreach (ProjectFile file in list.Items)
					order.Add(file);
				project.DeployOrder = order;
			}
		}

		private static void Move(ListBox list, int offset)
		{
			// Example: with 3 items and index 2 selected, offset 1 gives target 3, which is out of
			// range, so nothing moves; offset -1 gives target 1, and remove plus insert moves the
			// item up one place. With no selection the index is -1 and nothing happens.
			int index = list.SelectedIndex;
			int target = index + offset;
			if (index < 0 || target < 0 || target >= list.Items.Count)
				return;
			object item = list.Items[index];
			list.Items.RemoveAt(index);
			list.Items.Insert(target, item);
			list.SelectedIndex = target;
		}

		#endregion

		#region Status

		private static void Folder_Status(ICommand command, ref CommandStatus status)
		{
			ProjectFolder folder = FocusedFolder;
			// Disabled when no folder lies above the focused node, as on the connection item or
			// its links, and while the project deploys.
			command.Enabled = folder != null && !((ProjectHierarchy)folder.ParentHierarchy).IsDeploying;
		}

		private static void Exclude_Status(ICommand command, ref CommandStatus status)
		{
			ProjectFile file = FocusedNode as ProjectFile;
			// Only a focused ProjectFile can be excluded; folders and other nodes leave the
			// command disabled.
			command.Enabled = file != null && !((ProjectHierarchy)file.ParentHierarchy).IsDeploying;
		}

		private static void Project_Status(ICommand command, ref CommandStatus status)
		{
			ProjectHierarchy project = FocusedProject;
			command.Enabled = project != null && !project.IsDeploying;
		}

		private static void Deploying_Status(ICommand command, ref CommandStatus status)
		{
			ProjectHierarchy project = FocusedProject;
			// The opposite of Project_Status: for a given project either the deploy commands or
			// cancel is enabled, never both.
			command.Enabled = project != null && project.IsDeploying;
		}

		#endregion
	}
}
