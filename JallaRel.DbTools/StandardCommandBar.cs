/*
 * Builds the application's main menu, its sub-menus, the Standard toolbar and the commands behind
 * them, and binds each command's execute and update-status handlers to the command target given to
 * SetupUI. SetupUI first creates the bars. It then creates every command through Add, which puts
 * it in the standard group and registers its handlers, and places it on a bar by order number.
 * Commands that other modules add later reach Commands_CommandAdded, which places the ones named
 * in laterCommands. All handlers are static and read state afresh from ServiceManager on every
 * call; the update-status handlers only set command.Enabled.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using JallaRel.DbTools.App;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Builds the main menu (File, Edit, View, Database, Tools, Window, Help and their sub-menus),
	/// the Standard toolbar and the application's own commands. Menu positions: File 510,
	/// Edit 520, View 530, Database 550, Debug 560 (added by the debugger), Tools 570, Window 580,
	/// Help 590.
	/// </summary>
	public sealed class StandardCommandBar
	{
		#region Names
		/// <summary>
		/// Bar and command names are lookup keys: Commands_CommandAdded finds the toolbar and File
		/// menu again through ServiceManager.CommandBars by these strings, so a rename must stay
		/// consistent with those lookups.
		/// </summary>
		public const string StandardToolBar = "StandardToolBar";
		public const string FileMenuBar = "FileMenuBar";
		public const string EditMenuBar = "EditMenuBar";
		public const string CmdSaveFile = "SaveFile";
		public const string CmdSaveAs = "SaveAs";
		public const string CmdSaveAll = "SaveAll";
		public const string CmdFileClose = "FileClose";
		public const string CmdExit = "Exit";
		public const string CmdUndo = "Undo";
		public const string CmdRedo = "Redo";
		/// <summary>
		/// Cut, Copy and Paste share one pair of handlers, which tell the three apart only by
		/// comparing command.Name with these constants.
		/// </summary>
		public const string CmdCut = "Cut";
		public const string CmdCopy = "Copy";
		public const string CmdPaste = "Paste";
		public const string CmdViewCustomize = "ViewCustomize";
		/// <summary>
		/// ShowToolWindow_Execute chooses its window by comparing command.Name with CmdViewOutput
		/// and CmdViewExplorer; any other name opens the property browser.
		/// </summary>
		public const string CmdViewExplorer = "ViewExplorer";
		public const string CmdViewOutput = "ViewOutput";
		public const string CmdViewProperties = "ViewProperties";
		public const string CmdViewOptions = "ViewOptions";
		public const string CmdWindowCloseAll = "WindowCloseAll";
		public const string CmdWindowAutoHideAll = "WindowAutoHideAll";
		public const string CmdFileProjectNew = "FileProjectNew";
		public const string CmdFileBlankProject = "FileBlankProject";
		public const string CmdFileProjectOpen = "FileProjectOpen";
		public const string CmdViewProjectManager = "ViewProjectManager";
		#endregion

		/// <summary>
		/// Commands that other parts of the application add after the menus are built, by name:
		/// each gets its place when it is added.
		/// </summary>
		private static readonly string[] laterCommands = new string[] {
			ConfigRes.CmdNewSqlEditor, "Execute", "ExecuteSelection", "StopExecution", "ExecutionPlan" };

		/// <summary>
		/// Every member is static, so the class is never instantiated.
		/// </summary>
		private StandardCommandBar()
		{
		}

		/// <summary>
		/// The provider new and opened files belong to: the first registered database provider.
		/// </summary>
		public static IDatabaseProvider Provider
		{
			// IsServiceLoaded is checked before Providers is read, and the || stops evaluation, so
			// Providers is never touched without the service. Callers get null when the service is
			// missing or the list is empty, and each read looks the provider up again.
			get
			{
				if (!ServiceManager.IsServiceLoaded(typeof(IDatabaseProviderService)) || ServiceManager.Providers.Count == 0)
					return null;
				return ServiceManager.Providers[0];
			}
		}

		/// <summary>
		/// The order numbers are positions within each bar and leave gaps between neighbours, for
		/// example 550 and 570 around the 560 the class summary reserves for Debug.
		/// </summary>
		public static void SetupUI(ICommandTarget commandTarget)
		{
			ICommandBarService bars = ServiceManager.CommandBars;

			// Main menu
			ICommandBar fileMenu = bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, FileMenuBar, SR.FileBar_DisplayName, 510);
			ICommandBar editMenu = bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, EditMenuBar, SR.EditBar_DisplayName, 520);
			ICommandBar viewMenu = bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.ViewMenuBar, SR.ViewBar_DisplayName, 530);
			// The Database and Help menus are not kept in variables. Nothing in SetupUI adds
			// controls to them, and the Database menu is filled only later by
			// Commands_CommandAdded, which looks it up by name.
			bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.DatabaseMenuBar, SR.DatabaseBar_DisplayName, 550);
			ICommandBar toolsMenu = bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.ToolsMenuBar, SR.ToolsBar_DisplayName, 570);
			ICommandBar windowMenu = bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.WindowMenuBar, SR.WindowBar_DisplayName, 580);
			bars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.HelpMenuBar, SR.HelpBar_DisplayName, 590);

			// Sub-menus
			bars.Add(CommandBarType.MenuBar, FileMenuBar, ConfigRes.CmdFileMoveToProject, SR.MoveToProject, 2010);
			// The recent-files and recent-projects sub-menus sit at 3010 and 3020, between Print
			// at 2510 and Exit at 4010. Move To Project at 2010 uses
			// ConfigRes.CmdFileMoveToProject as its bar name, and a command with the same name is
			// added further down.
			bars.Add(CommandBarType.MenuBar, FileMenuBar, ConfigRes.FileRecentFilesMenuBar, SR.FileRecentFilesBar_DisplayName, 3010);
			bars.Add(CommandBarType.MenuBar, FileMenuBar, ConfigRes.FileRecentProjectsMenuBar, SR.FileRecentProjectsBar_DisplayName, 3020);
			// The Toolbars and Other Windows sub-menus use positions 510 and 520, so they come
			// before the View commands placed from 1005 on.
			ICommandBar toolbarsMenu = bars.Add(CommandBarType.MenuBar, ConfigRes.ViewMenuBar, ConfigRes.ViewToolbarsMenuBar, SR.ViewToolbarsBar_DisplayName, 510);
			bars.Add(CommandBarType.MenuBar, ConfigRes.ViewMenuBar, ConfigRes.ViewOtherWindowsMenuBar, SR.ViewOtherWindowsBar_DisplayName, 520);

			// The toolbar takes no order number, so its controls keep the order of the AddControl
			// calls below. The bool argument is true only for Cut, and later for the SQL editor
			// command and Execute.
			ICommandBar standardBar = bars.Add(CommandBarType.ToolBar, StandardToolBar, SR.Standard);

			ICommandService commands = ServiceManager.Commands;
			ICommand cmd;

			// File
			cmd = Add(commandTarget, ConfigRes.CmdOpenFile, ConfigRes.CategoryFile, SR.OpenFileCmdText, SR.OpenFileCmdToolTip, 101, new CommandHandler(OpenFile_Execute), null);
			// Open File is placed at 510 on the File menu and also on the toolbar, using image
			// 101.
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 510);
			standardBar.AddControl(cmd, false);

			// Projects
			cmd = Add(commandTarget, CmdFileProjectNew, ConfigRes.CategoryFile, SR.FileProjectNewCmdText, SR.FileProjectNewCmdTooltip, -1, new CommandHandler(NewProject_Execute), new CommandHandler(Provider_UpdateStatus));
			// New Project and Blank Project use Provider_UpdateStatus, so they are enabled only
			// while a provider and the project service are both present. Open Project registers no
			// status handler.
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1510);
			cmd = Add(commandTarget, CmdFileBlankProject, ConfigRes.CategoryFile, SR.FileBlankProjectCmdText, SR.FileBlankProjectCmdTooltip, -1, new CommandHandler(BlankProject_Execute), new CommandHandler(Provider_UpdateStatus));
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1520);
			cmd = Add(commandTarget, CmdFileProjectOpen, ConfigRes.CategoryFile, SR.FileProjectOpenCmdText, SR.FileProjectOpenCmdTooltip, -1, new CommandHandler(OpenProject_Execute), null);
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1530);
			cmd = Add(commandTarget, ConfigRes.CmdFileCloseProject, ConfigRes.CategoryFile, SR.FileCloseProjectCmdText, SR.FileCloseProjectCmdTooltip, -1, new CommandHandler(CloseProject_Execute), new CommandHandler(CloseProject_UpdateStatus));
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1540);
			cmd = Add(commandTarget, CmdViewProjectManager, ConfigRes.CategoryView, SR.ViewProjectManagerCmdText, SR.ViewProjectManagerCmdToolTip, -1, new CommandHandler(ProjectManager_Execute), null);
			viewMenu.AddControl(cmd, CommandBarControlType.Command, 1030);

			// This command is created directly through the command service rather than through
			// Add, so no handlers are registered on commandTarget for it here.
			cmd = commands.AddCommand(ConfigRes.CmdFileMoveToProject, ConfigRes.GroupStandard, ConfigRes.CategoryFile, SR.MoveToProject, SR.MoveToProject, -1, true, true);

			// Print passes a null execute handler, so Add creates and places the command but
			// registers no handlers for it. Find at 132 does the same.
			cmd = Add(commandTarget, ConfigRes.CmdFilePrint, ConfigRes.CategoryFile, SR.FilePrintCmdText, SR.FilePrintCmdTooltip, 110, null, null);
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 2510);

			// Exit sits at 4010, the highest position on the File menu in this method.
			cmd = Add(commandTarget, CmdExit, ConfigRes.CategoryFile, SR.ExitCmdText, SR.ExitCmdTooltip, -1, new CommandHandler(Exit_Execute), null);
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 4010);

			// Edit
			cmd = Add(commandTarget, CmdCut, ConfigRes.CategoryFile, SR.CutCmdText, SR.CutCmdToolTip, 105, new CommandHandler(Clipboard_Execute), new CommandHandler(Clipboard_UpdateStatus));
			// Each clipboard command goes on the Edit menu at 1010, 1020 and 1030 and also on the
			// toolbar.
			editMenu.AddControl(cmd, CommandBarControlType.Command, 1010);
			standardBar.AddControl(cmd, true);
			cmd = Add(commandTarget, CmdCopy, ConfigRes.CategoryFile, SR.CopyCmdText, SR.CopyCmdToolTip, 106, new CommandHandler(Clipboard_Execute), new CommandHandler(Clipboard_UpdateStatus));
			editMenu.AddControl(cmd, CommandBarControlType.Command, 1020);
			standardBar.AddControl(cmd, false);
			cmd = Add(commandTarget, CmdPaste, ConfigRes.CategoryFile, SR.PasteCmdText, SR.PasteCmdToolTip, 107, new CommandHandler(Clipboard_Execute), new CommandHandler(Clipboard_UpdateStatus));
			editMenu.AddControl(cmd, CommandBarControlType.Command, 1030);
			standardBar.AddControl(cmd, false);

			cmd = Add(commandTarget, ConfigRes.CmdEditFind, ConfigRes.CategoryFile, SR.EditFindCmdText, SR.EditFindCmdTooltip, 111, null, null);
			editMenu.AddControl(cmd, CommandBarControlType.Command, 1510);

			// View
			cmd = Add(commandTarget, CmdViewCustomize, ConfigRes.CategoryView, SR.ViewCustomizeCmdText, SR.ViewCustomizeCmdTooltip, -1, new CommandHandler(Customize_Execute), null);
			// Customize goes on the Toolbars sub-menu through the AddControl overload that takes
			// no position.
			toolbarsMenu.AddControl(cmd, true);
			cmd = Add(commandTarget, CmdViewExplorer, ConfigRes.CategoryView, SR.ViewExplorerCmdText, SR.ViewExplorerCmdToolTip, 113, new CommandHandler(ShowToolWindow_Execute), null);
			// Explorer, Output and Properties share ShowToolWindow_Execute. Explorer sits at 1005,
			// ahead of Output at 1010, and Project Manager follows at 1030.
			viewMenu.AddControl(cmd, CommandBarControlType.Command, 1005);
			cmd = Add(commandTarget, CmdViewOutput, ConfigRes.CategoryView, SR.ViewOutputCmdText, SR.ViewOutputCmdTooltip, 112, new CommandHandler(ShowToolWindow_Execute), null);
			viewMenu.AddControl(cmd, CommandBarControlType.Command, 1010);
			cmd = Add(commandTarget, CmdViewProperties, ConfigRes.CategoryView, SR.ViewPropertiesCmdText, SR.ViewPropertiesCmdTooltip, 113, new CommandHandler(ShowToolWindow_Execute), null);
			viewMenu.AddControl(cmd, CommandBarControlType.Command, 1020);

			// Tools
			cmd = Add(commandTarget, CmdViewOptions, ConfigRes.CategoryView, SR.ViewOptionsCmdText, SR.ViewOptionsCmdToolTip, -1, new CommandHandler(Options_Execute), null);
			// Options sits at 5010 on the Tools menu.
			toolsMenu.AddControl(cmd, CommandBarControlType.Command, 5010);

			// Window
			cmd = Add(commandTarget, ConfigRes.CmdWindowCloseDocumentWindow, ConfigRes.CategoryView, SR.CloseCmdText, SR.FileCloseCmdTooltip, -1, new CommandHandler(CloseDocumentWindow_Execute), new CommandHandler(DocumentWindow_UpdateStatus));
			// Close and Close All share DocumentWindow_UpdateStatus, so both are enabled only
			// while a document window is active.
			windowMenu.AddControl(cmd, CommandBarControlType.Command, 510);
			cmd = Add(commandTarget, CmdWindowCloseAll, ConfigRes.CategoryView, SR.WindowCloseAllCmdText, SR.WindowCloseAllCmdTooltip, -1, new CommandHandler(CloseAll_Execute), new CommandHandler(DocumentWindow_UpdateStatus));
			windowMenu.AddControl(cmd, CommandBarControlType.Command, 520);
			cmd = Add(commandTarget, CmdWindowAutoHideAll, ConfigRes.CategoryView, SR.WindowAutoHideAllCmdText, SR.WindowAutoHideAllCmdTooltip, -1, new CommandHandler(AutoHideAll_Execute), null);
			// Auto Hide All has no status handler, so it stays enabled even when the window
			// service is not an IAppWindowService and the command does nothing.
			windowMenu.AddControl(cmd, CommandBarControlType.Command, 1010);
			cmd = Add(commandTarget, ConfigRes.CmdWindowWindows, ConfigRes.CategoryView, SR.WindowWindowsCmdText, SR.WindowWindowsCmdTooltip, -1, new CommandHandler(Windows_Execute), null);
			// Windows sits at 9010, after every other entry placed on the Window menu here.
			windowMenu.AddControl(cmd, CommandBarControlType.Command, 9010);

			((CommandService)commands).CommandAdded += new EventHandler(Commands_CommandAdded);

			// Panes every part of the application writes to.
			ServiceManager.Output.AddPane("General", SR.OutputControlPaneGeneral, 112, true);
			// These pane names are also keys elsewhere: TableEditorUI.TableAltered writes to
			// "General" and compares the active pane with "SQL Log".
			ServiceManager.Output.AddPane("SQL Log", SR.OutputControlPaneSQLLog, 112, true);
		}

		/// <summary>
		/// Puts the SQL editor commands, which the provider module adds later, on the File and
		/// Database menus and the Standard toolbar.
		/// </summary>
		private static void Commands_CommandAdded(object sender, EventArgs e)
		{
			// The command service raises the event with the new command as sender.
			ICommand command = (ICommand)sender;
			// The ContextPrefix is stripped only when it is non-empty and the name starts with it,
			// so both a prefixed and an unprefixed "Execute" map to "Execute". With an empty
			// prefix, Substring(0) keeps the whole name.
			string name = command.Name.Substring(DatabaseProviderModule.ContextPrefix.Length > 0 &&
				command.Name.StartsWith(DatabaseProviderModule.ContextPrefix) ? DatabaseProviderModule.ContextPrefix.Length : 0);
			// The position in laterCommands drives placement. A name that is not in the list
			// returns at once.
			int index = Array.IndexOf(laterCommands, name);
			if (index < 0)
				return;

			ICommandBar standardBar = ServiceManager.CommandBars[StandardToolBar];
			// Index 0 is the SQL editor command. It is placed only when it belongs to the standard
			// group, so a same-named command added in another group is ignored.
			if (index == 0)
			{
				if (command.Group != ConfigRes.GroupStandard)
					return;
				// Position 505 puts it just above Open File at 510.
				ServiceManager.CommandBars[FileMenuBar].AddControl(command, CommandBarControlType.Command, 505);
				standardBar.AddControl(command, true);
			}
			else
			{
				// The Database menu positions come from the list index: Execute 4010,
				// ExecuteSelection 4020, StopExecution 4030, ExecutionPlan 4040.
				ServiceManager.CommandBars[ConfigRes.DatabaseMenuBar].AddControl(command, CommandBarControlType.Command, 4000 + index * 10);
				// ExecutionPlan appears only on the menu. Among the rest, only Execute (index 1)
				// passes true to the toolbar.
				if (name != "ExecutionPlan")
					standardBar.AddControl(command, index == 1);
			}
		}

		/// <summary>
		/// Every command goes into GroupStandard. Handlers are registered only when execute is
		/// non-null, so an updateStatus given with a null execute is dropped. The command is
		/// returned either way so the caller can place it.
		/// </summary>
		private static ICommand Add(ICommandTarget commandTarget, string name, string category, string text, string toolTip,
			int imageIndex, CommandHandler execute, CommandHandler updateStatus)
		{
			ICommand command = ServiceManager.Commands.AddCommand(name, ConfigRes.GroupStandard, category, text, toolTip, imageIndex, true, true);
			if (execute != null)
				commandTarget.RegisterCommandHandlers(name, ConfigRes.GroupStandard, execute, updateStatus);
			return command;
		}

		#region Command handlers
		private static void OpenFile_Execute(ICommand command, ref CommandStatus status)
		{
			// The using block disposes the dialog on every path, including the early return.
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				dialog.CheckFileExists = true;
				dialog.Filter = SR.AnySqlFileFilter + "|" + SR.SqlFileFilter + "|" + SR.QueryFileFilter + "|" + SR.TextFileFilter + "|" + SR.XmlFileFilter + "|" + GlossaryRes.AnyFileFilter;
				// Nothing opens when the dialog is cancelled or when no provider is present. Each
				// selected file is then opened under the provider's Guid.
				if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK || Provider == null)
					return;
				foreach (string fileName in dialog.FileNames)
					DocumentUtils.OpenFile(fileName, Provider.Guid, true, null, null);
			}
		}

		private static void Provider_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			// Both conditions are checked on every status update, so the commands follow providers
			// and the project service as they load.
			command.Enabled = Provider != null && ServiceManager.IsServiceLoaded(typeof(IProjectService));
		}

		private static void NewProject_Execute(ICommand command, ref CommandStatus status)
		{
			// The provider supplies the wizard object by name, and the cast throws if that object
			// is not an IWizard. Provider is read without a null check, so this relies on
			// Provider_UpdateStatus having disabled the command when no provider is present.
			JallaRel.DbTools.Wizards.WizardForm.Execute((JallaRel.DbTools.Wizards.IWizard)Provider.CreateObject("ProjectWizard"));
		}

		private static void BlankProject_Execute(ICommand command, ref CommandStatus status)
		{
			((JallaRel.DbTools.Projects.ProjectManager)ServiceManager.ProjectManager).NewProject(Provider.Guid);
		}

		private static void OpenProject_Execute(ICommand command, ref CommandStatus status)
		{
			((JallaRel.DbTools.Projects.ProjectManager)ServiceManager.ProjectManager).OpenProject();
		}

		private static void CloseProject_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			// The service check comes first, and && short-circuits, so ProjectManager is read only
			// when the project service is loaded.
			command.Enabled = ServiceManager.IsServiceLoaded(typeof(IProjectService)) &&
				ServiceManager.ProjectManager.CurrentProject != null;
		}

		private static void CloseProject_Execute(ICommand command, ref CommandStatus status)
		{
			((JallaRel.DbTools.Projects.ProjectManager)ServiceManager.ProjectManager).CloseProject();
		}

		private static void ProjectManager_Execute(ICommand command, ref CommandStatus status)
		{
			ServiceManager.ProjectManager.Window.Activate();
		}

		private static void Exit_Execute(ICommand command, ref CommandStatus status)
		{
			// Closing the main form goes through its normal closing path. If the handle does not
			// belong to a Form, nothing happens.
			Form mainForm = Control.FromHandle(ServiceManager.MainWindow.Handle) as Form;
			if (mainForm != null)
				mainForm.Close();
		}

		/// <summary>
		/// The focused control of the active window that takes clipboard commands.
		/// </summary>
		private static IClipboardUser ActiveClipboardUser
		{
			// Each read checks the current active window. A tool window counts only after its
			// hosted control is created, and a document window only through its active view's
			// control. In every case the control must implement IClipboardUser, or the property
			// returns null.
			get
			{
				IWindow window = ServiceManager.Windows.ActiveWindow;
				if (window is IToolWindow && ((IToolWindow)window).IsControlCreated)
					return ((IToolWindow)window).HostedControl as IClipboardUser;
				if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
					return ((IDocumentWindow)window).ActiveView.Control as IClipboardUser;
				return null;
			}
		}

		private static void Clipboard_Execute(ICommand command, ref CommandStatus status)
		{
			IClipboardUser user = ActiveClipboardUser;
			if (user == null)
				return;
			// Any command name other than Cut and Copy falls through to Paste.
			if (command.Name == CmdCut)
				user.Cut();
			else if (command.Name == CmdCopy)
				user.Copy();
			else
				user.Paste();
		}

		private static void Clipboard_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			IClipboardUser user = ActiveClipboardUser;
			// With no clipboard user the command is disabled. Otherwise it mirrors the user's
			// CanCut, CanCopy or CanPaste for its name.
			if (user == null)
				command.Enabled = false;
			else if (command.Name == CmdCut)
				command.Enabled = user.CanCut;
			else if (command.Name == CmdCopy)
				command.Enabled = user.CanCopy;
			else
				command.Enabled = user.CanPaste;
		}

		private static void Customize_Execute(ICommand command, ref CommandStatus status)
		{
			((AppCommandBarsService)ServiceManager.CommandBars).BarManager.Customize();
		}

		private static void ShowToolWindow_Execute(ICommand command, ref CommandStatus status)
		{
			// Activation is skipped when the chosen service has no window.
			IWindow window = command.Name == CmdViewOutput ? ServiceManager.Output.Window :
				command.Name == CmdViewExplorer ? ServiceManager.Explorer.Window : ServiceManager.PropertyBrowser.Window;
			if (window != null)
				window.Activate();
		}

		private static void Options_Execute(ICommand command, ref CommandStatus status)
		{
			ServiceManager.Options.EditOptions();
		}

		private static void DocumentWindow_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			command.Enabled = ServiceManager.Windows.ActiveDocumentWindow != null;
		}

		private static void CloseDocumentWindow_Execute(ICommand command, ref CommandStatus status)
		{
			IWindow window = ServiceManager.Windows.ActiveDocumentWindow;
			if (window != null)
				window.Close();
		}

		private static void CloseAll_Execute(ICommand command, ref CommandStatus status)
		{
			((DocumentService)ServiceManager.Documents).CloseAll(SaveChanges.Prompt);
		}

		private static void AutoHideAll_Execute(ICommand command, ref CommandStatus status)
		{
			// Each run flips AutoHideAll. When the window service is not an IAppWindowService,
			// nothing happens.
			IAppWindowService windows = ServiceManager.Windows as IAppWindowService;
			if (windows != null)
				windows.AutoHideAll = !windows.AutoHideAll;
		}

		private static void Windows_Execute(ICommand command, ref CommandStatus status)
		{
			// A window is activated only when the dialog returns OK and has a window to activate.
			using (OpenWindowListForm form = new OpenWindowListForm())
				if (form.ShowDialog(ServiceManager.Windows.DialogOwner) == DialogResult.OK && form.WindowToActivate != null)
					form.WindowToActivate.Activate();
		}
		#endregion
	}
}
