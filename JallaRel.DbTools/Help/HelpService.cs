using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Help
{
	/// <summary>
	/// The help module. This machine has no HTML Help viewer: HtmlHelpVersion is 0, help requests
	/// tell the user that no help viewer is installed, the help windows say the same, and the
	/// topic navigation commands stay disabled.
	/// </summary>
	public class HelpService : CommandTargetHelper, IHelpService, IModule, IModuleServiceProvider
	{
		private ModuleInfo info;

		public HelpService()
		{
			info = App.HelpUI.ModuleInfo;
		}

		#region IHelpService

		public int HtmlHelpVersion
		{
			get { return 0; }
		}

		public void ShowHelpFromF1Keyword(string keyword)
		{
			ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, NoViewerMessage);
		}

		private static string NoViewerMessage
		{
			get { return StringsRes.HelpViewerNotInstalled; }
		}

		#endregion

		#region IModule

		public ModuleInfo Info
		{
			get { return info; }
		}

		public void SetupUI()
		{
			// HelpUI.SetupUI adds the help commands and windows at startup.
		}

		public void Attach()
		{
			RegisterCommandHandlers(ConfigRes.CmdHelpShowContents, ConfigRes.GroupHelp, new CommandHandler(ShowWindow_Execute), null);
			RegisterCommandHandlers(ConfigRes.CmdHelpShowIndex, ConfigRes.GroupHelp, new CommandHandler(ShowWindow_Execute), null);
			RegisterCommandHandlers(ConfigRes.CmdHelpShowSearch, ConfigRes.GroupHelp, new CommandHandler(ShowWindow_Execute), null);
			RegisterCommandHandlers(ConfigRes.CmdHelpShowIndexResults, ConfigRes.GroupHelp, new CommandHandler(ShowWindow_Execute), null);
			RegisterCommandHandlers(ConfigRes.CmdHelpShowSearchResults, ConfigRes.GroupHelp, new CommandHandler(ShowWindow_Execute), null);
			RegisterCommandHandlers(ConfigRes.CmdHelpSyncContents, ConfigRes.GroupHelp, new CommandHandler(Topic_Execute), new CommandHandler(Topic_UpdateStatus));
			RegisterCommandHandlers(ConfigRes.CmdHelpPrevTopic, ConfigRes.GroupHelp, new CommandHandler(Topic_Execute), new CommandHandler(Topic_UpdateStatus));
			RegisterCommandHandlers(ConfigRes.CmdHelpNextTopic, ConfigRes.GroupHelp, new CommandHandler(Topic_Execute), new CommandHandler(Topic_UpdateStatus));
		}

		public void Detach()
		{
			// Nothing is held open by the module.
		}

		/// <summary>
		/// Each help window shows that no help viewer is installed.
		/// </summary>
		public IToolWindowControl CreateToolWindowControl(string id)
		{
			ToolWindowControl control = new ToolWindowControl();
			Label label = new Label();
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Text = NoViewerMessage;
			control.Controls.Add(label);
			return control;
		}

		#endregion

		#region IModuleServiceProvider

		public void PublishServices()
		{
			ServiceManager.AddService(typeof(IHelpService), this);
		}

		public object GetService(Guid serviceId)
		{
			return serviceId == typeof(IHelpService).GUID ? this : null;
		}

		public object GetService(Type serviceType)
		{
			return GetService(serviceType.GUID);
		}

		#endregion

		#region Command handlers

		private static string WindowIdOf(ICommand command)
		{
			if (command.Name == ConfigRes.CmdHelpShowContents)
				return ConfigRes.HelpContentsWindowId;
			if (command.Name == ConfigRes.CmdHelpShowIndex)
				return ConfigRes.HelpIndexWindowId;
			if (command.Name == ConfigRes.CmdHelpShowSearch)
				return ConfigRes.HelpSearchWindowId;
			if (command.Name == ConfigRes.CmdHelpShowIndexResults)
				return ConfigRes.HelpIndexResultsWindowId;
			return ConfigRes.HelpSearchResultsWindowId;
		}

		private void ShowWindow_Execute(ICommand command, ref CommandStatus status)
		{
			IToolWindow window = ServiceManager.Windows.FindToolWindow(WindowIdOf(command));
			if (window != null)
				window.Activate();
		}

		private void Topic_Execute(ICommand command, ref CommandStatus status)
		{
			ShowHelpFromF1Keyword(null);
		}

		/// <summary>
		/// Without a viewer there is no current topic to move from.
		/// </summary>
		private void Topic_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			command.Enabled = HtmlHelpVersion >= 2;
		}

		#endregion
	}
}
