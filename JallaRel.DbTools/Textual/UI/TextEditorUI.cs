/*
 * Registers the text editor's services, windows and commands with the shared ServiceManager, then
 * runs editor and tool-window commands when they are invoked. SetupUI is the entry point: it
 * publishes the editor service, creates the Error List window and adds three View and five Edit
 * commands. Each of those steps is skipped when its item already exists, so calling it twice adds
 * nothing. The Edit handlers work only on the active SQL editor found by ActiveEditor. The View
 * handler looks up and activates the tool window that matches the command name.
 */
using System;

namespace JallaRel.DbTools.Textual.UI
{
	/// <summary>
	/// The text editor module: registers the editor service, the Error List window and the
	/// View menu commands of the editor's tool windows (Document Outline, Code Templates,
	/// Error List) and the Edit menu's IntelliSense commands on the active SQL editor.
	/// </summary>
	internal class TextEditorUI
	{
		/// <summary>
		/// These names are the registered command ids and also the case labels in
		/// EditorCommand_Execute and GetToolWindow, so a changed value must still match in all
		/// three places.
		/// </summary>
		public const string CmdViewDocOutline = "ViewDocOutline";
		public const string CmdViewCodeTemplates = "ViewCodeTemplates";
		public const string CmdViewErrorList = "ViewErrorList";
		public const string CmdEditListMembers = "EditListMembers";
		public const string CmdEditParameterInfo = "EditParameterInfo";
		public const string CmdEditQuickInfo = "EditQuickInfo";
		public const string CmdEditCompleteWord = "EditCompleteWord";
		public const string CmdEditInsertTemplate = "EditInsertTemplate";

		/// <summary>
		/// Built once, when the class is first used, and handed out unchanged by the ModuleInfo
		/// property.
		/// </summary>
		private static ModuleInfo moduleInfo = new ModuleInfo(
			new Guid("{3B1F5C8A-2E4D-4C7B-9A61-5D2E8F0C4B17}"), "Text Editor", "TextEditor", typeof(TextEditorUI));

		public static ModuleInfo ModuleInfo
		{
			get { return moduleInfo; }
		}

		/// <summary>
		/// Publishes the editor service used by documents to create their editors and adds the
		/// editor's tool windows to the View menu.
		/// </summary>
		public static void SetupUI()
		{
			// The guard stops a repeated SetupUI from replacing a service that documents may
			// already be using.
			if (!ServiceManager.IsServiceLoaded(typeof(ITextEditorService)))
				ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());

			// The window is created through a creator callback, so ErrorListControl builds the
			// control itself. The same id is what GetToolWindow later uses to find it.
			if (ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId) == null)
				ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(ErrorListControl.ErrorListControlCreator),
					SR.ErrorListCaption, ServiceManager.ImageRepository.GetImage(112), ErrorListControl.ErrorListWindowId);

			// The View menu is looked up by name and may be null; AddViewCommand then registers
			// the command without a menu item.
			ICommandBar viewMenu = ServiceManager.CommandBars[Utils.ConfigRes.ViewMenuBar];
			// The positions 1040, 1050 and 1060 keep the three items in this order within the
			// menu.
			AddViewCommand(viewMenu, CmdViewDocOutline, SR.ViewDocOutlineCmdText, SR.ViewDocOutlineCmdToolTip, 1040);
			AddViewCommand(viewMenu, CmdViewCodeTemplates, SR.ViewCodeTemplatesCmdText, SR.ViewCodeTemplatesCmdToolTip, 1050);
			AddViewCommand(viewMenu, CmdViewErrorList, SR.ViewErrorListCmdText, SR.ViewErrorListCmdToolTip, 1060);

			ICommandBar editMenu = ServiceManager.CommandBars[StandardCommandBar.EditMenuBar];
			// The Edit commands sit at positions 2010 to 2050, so List Members comes first and
			// Insert Template last.
			AddEditCommand(editMenu, CmdEditListMembers, SR.EditListMembersCmdText, SR.EditListMembersCmdToolTip, 2010);
			AddEditCommand(editMenu, CmdEditParameterInfo, SR.EditParameterInfoCmdText, SR.EditParameterInfoCmdToolTip, 2020);
			AddEditCommand(editMenu, CmdEditQuickInfo, SR.EditQuickInfoCmdText, SR.EditQuickInfoCmdToolTip, 2030);
			AddEditCommand(editMenu, CmdEditCompleteWord, SR.EditCompleteWordCmdText, SR.EditCompleteWordCmdToolTip, 2040);
			AddEditCommand(editMenu, CmdEditInsertTemplate, SR.EditInsertTemplateCmdText, SR.EditInsertTemplateCmdTooltip, 2050);
		}

		private static void AddEditCommand(ICommandBar editMenu, string name, string text, string toolTip, int position)
		{
			// An existing command with this name in GroupStandard makes the whole call a no-op, so
			// its handlers are never registered twice.
			if (ServiceManager.Commands.FindCommand(name, Utils.ConfigRes.GroupStandard) != null)
				return;
			ICommand command = ServiceManager.Commands.AddCommand(name, Utils.ConfigRes.GroupStandard, Utils.ConfigRes.CategoryFile,
				text, toolTip, -1, true, false);
			// All five Edit commands share one pair of handlers, which tell the commands apart by
			// command.Name.
			CommandTargetHelper.Default.RegisterCommandHandlers(name, Utils.ConfigRes.GroupStandard,
				new CommandHandler(EditorCommand_Execute), new CommandHandler(EditorCommand_UpdateStatus));
			if (editMenu != null)
				editMenu.AddControl(command, CommandBarControlType.Command, position);
		}

		/// <summary>
		/// The SQL editor of the active document's shown view; null when there is none.
		/// </summary>
		public static TextEditor ActiveEditor
		{
			get
			{
				// Each link of document, window and active view may be missing, and any gap yields
				// null rather than an exception.
				IDocument document = ServiceManager.Documents.ActiveDocument;
				if (document == null || document.Window == null || document.Window.ActiveView == null)
					return null;
				TextEditor editor = document.Window.ActiveView.Control as TextEditor;
				// A TextEditor whose parser is not a SqlSyntaxParser also yields null, so the
				// IntelliSense commands stay disabled for other kinds of text.
				return editor != null && editor.Parser is SqlSyntaxParser ? editor : null;
			}
		}

		private static void EditorCommand_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			TextEditor editor = ActiveEditor;
			// Only Insert Template depends on ReadOnly: with a read-only SQL editor it is disabled
			// while the other four stay enabled; with no SQL editor all five are disabled.
			command.Enabled = editor != null && (command.Name != CmdEditInsertTemplate || !editor.ReadOnly);
		}

		private static void EditorCommand_Execute(ICommand command, ref CommandStatus status)
		{
			TextEditor editor = ActiveEditor;
			// With no editor the method returns without setting status, so the command is not
			// reported as handled.
			if (editor == null)
				return;
			// Focus is moved to the editor before its list or tip is opened.
			editor.Focus();
			switch (command.Name)
			{
				case CmdEditListMembers:
					editor.ShowCompletionList();
					break;
				case CmdEditParameterInfo:
					editor.ShowParameterInfo();
					break;
				case CmdEditQuickInfo:
					editor.ShowQuickInfo();
					break;
				case CmdEditCompleteWord:
					editor.CompleteWord();
					break;
				case CmdEditInsertTemplate:
					editor.ShowTemplates();
					break;
			}
			// The switch has no default, so every name that reaches this point is reported as
			// handled, even one that matches no case.
			status = CommandStatus.Handled;
		}

		private static void AddViewCommand(ICommandBar viewMenu, string name, string text, string toolTip, int position)
		{
			if (ServiceManager.Commands.FindCommand(name, Utils.ConfigRes.GroupStandard) != null)
				return;
			ICommand command = ServiceManager.Commands.AddCommand(name, Utils.ConfigRes.GroupStandard, Utils.ConfigRes.CategoryView,
				text, toolTip, -1, true, true);
			// No status handler is passed, unlike the Edit commands, so the View commands are
			// never disabled by this class.
			CommandTargetHelper.Default.RegisterCommandHandlers(name, Utils.ConfigRes.GroupStandard, new CommandHandler(ShowToolWindow_Execute), null);
			if (viewMenu != null)
				viewMenu.AddControl(command, CommandBarControlType.Command, position);
		}

		/// <summary>
		/// The tool window a View command shows.
		/// </summary>
		public static IToolWindow GetToolWindow(string commandName)
		{
			// A name that matches no case returns null.
			switch (commandName)
			{
				case CmdViewDocOutline:
					return ServiceManager.Windows.FindToolWindow(Utils.ConfigRes.OutlineWindowId);
				case CmdViewCodeTemplates:
					return ServiceManager.Windows.FindToolWindow(Utils.ConfigRes.CodeTemplatesWindowId);
				case CmdViewErrorList:
					return ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
			}
			return null;
		}

		private static void ShowToolWindow_Execute(ICommand command, ref CommandStatus status)
		{
			IToolWindow window = GetToolWindow(command.Name);
			// A window that was never created is skipped silently, and the command still counts as
			// handled.
			if (window != null)
				window.Activate();
			status = CommandStatus.Handled;
		}

		/// <summary>
		/// The private constructor keeps this an all-static class.
		/// </summary>
		private TextEditorUI() { }
	}
}
