using System;

namespace JallaRel.DbTools.Textual.UI
{
	/// <summary>
	/// The text editor module: registers the editor service, the Error List window and the
	/// View menu commands of the editor's tool windows (Document Outline, Code Templates,
	/// Error List).
	/// </summary>
	internal class TextEditorUI
	{
		public const string CmdViewDocOutline = "ViewDocOutline";
		public const string CmdViewCodeTemplates = "ViewCodeTemplates";
		public const string CmdViewErrorList = "ViewErrorList";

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
			if (!ServiceManager.IsServiceLoaded(typeof(ITextEditorService)))
				ServiceManager.AddService(typeof(ITextEditorService), new TextEditorService());

			if (ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId) == null)
				ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(ErrorListControl.ErrorListControlCreator),
					SR.ErrorListCaption, ServiceManager.ImageRepository.GetImage(112), ErrorListControl.ErrorListWindowId);

			ICommandBar viewMenu = ServiceManager.CommandBars[Utils.ConfigRes.ViewMenuBar];
			AddViewCommand(viewMenu, CmdViewDocOutline, SR.ViewDocOutlineCmdText, SR.ViewDocOutlineCmdToolTip, 1040);
			AddViewCommand(viewMenu, CmdViewCodeTemplates, SR.ViewCodeTemplatesCmdText, SR.ViewCodeTemplatesCmdToolTip, 1050);
			AddViewCommand(viewMenu, CmdViewErrorList, SR.ViewErrorListCmdText, SR.ViewErrorListCmdToolTip, 1060);
		}

		private static void AddViewCommand(ICommandBar viewMenu, string name, string text, string toolTip, int position)
		{
			if (ServiceManager.Commands.FindCommand(name, Utils.ConfigRes.GroupStandard) != null)
				return;
			ICommand command = ServiceManager.Commands.AddCommand(name, Utils.ConfigRes.GroupStandard, Utils.ConfigRes.CategoryView,
				text, toolTip, -1, true, true);
			CommandTargetHelper.Default.RegisterCommandHandlers(name, Utils.ConfigRes.GroupStandard, new CommandHandler(ShowToolWindow_Execute), null);
			if (viewMenu != null)
				viewMenu.AddControl(command, CommandBarControlType.Command, position);
		}

		/// <summary>
		/// The tool window a View command shows.
		/// </summary>
		public static IToolWindow GetToolWindow(string commandName)
		{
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
			if (window != null)
				window.Activate();
			status = CommandStatus.Handled;
		}

		private TextEditorUI() { }
	}
}
