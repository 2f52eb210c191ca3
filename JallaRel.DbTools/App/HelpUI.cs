/*
 * Registers the help module's user interface in one static pass. SetupUI adds three topic
 * navigation commands to both the Web bar and the Help menu, and five show commands to the Help
 * menu only. It then registers IHelpService and creates five tool windows. The static moduleInfo
 * links these steps, because its Id keys both the service registration and every help window. It
 * depends on WebBrowserUI.SetupUI having already built the Web bar.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.App
{
	public class HelpUI
	{
		/// <summary>
		/// Changing this Guid changes the id under which IHelpService is registered and under which
		/// all five help windows are created.
		/// </summary>
		private static ModuleInfo moduleInfo = new ModuleInfo(new System.Guid("{5B0E8C1D-3F47-4A2E-9C61-7D2A4E8B1F03}"), "Help", ConfigRes.GroupHelp, typeof(HelpUI).Assembly.GetName().Name, "JallaRel.DbTools.Help.HelpService");

		public static ModuleInfo ModuleInfo
		{
			get {return moduleInfo;}
		}

		public static void SetupUI()
		{
			// The Web bar is created in WebBrowserUI.SetupUI, so that method has to run before
			// this one or this lookup finds no bar.
			ICommandBar webBar = ServiceManager.CommandBars[ConfigRes.Web];
			// The Help menu bar has to exist by now as well, since every command below is added to
			// it.
			ICommandBar helpMenu = ServiceManager.CommandBars[ConfigRes.HelpMenuBar];
			ICommand helpCommand;

			//Commands
			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpSyncContents, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.SyncContentsCmdText, SR.SyncContentsCmdToolTip, 912);
			// Sync is added with true, and previous and next with false. WebBrowserUI passes the
			// same true flag where it starts a new group on this bar.
			webBar.AddControl(helpCommand, true);
			// The numbers passed to AddControl set the menu order: sync, previous and next come
			// after the show commands, at 1510 to 1530.
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 1530);
			
			// Previous is created after sync but placed at 1510, before it, so the menu reads
			// previous (1510), next (1520), sync (1530).
			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpPrevTopic, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.PrevTopicCmdText, SR.PrevTopicCmdToolTip, 913);
			webBar.AddControl(helpCommand, false);
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 1510);

			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpNextTopic, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.NextTopicCmdText, SR.NextTopicCmdToolTip, 914);
			webBar.AddControl(helpCommand, false);
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 1520);

			//Only Help Menu
			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpShowContents, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.ShowContentsCmdText, SR.ShowContentsCmdToolTip, 800, true, true);
			// These commands are enabled at startup so they work before any help window is shown.
			helpCommand.Enabled = true;
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 510);

			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpShowIndex, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.ShowIndexCmdText, SR.ShowIndexCmdToolTip, 801, true, true);
			helpCommand.Enabled = true;
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 520);

			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpShowSearch, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.ShowSearchCmdText, SR.ShowSearchCmdToolTip, 802, true, true);
			helpCommand.Enabled = true;
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 530);

			// The results commands sit at 1010 and 1020, between the show commands at 510 to 530
			// and the navigation commands. The Help menu therefore runs contents, index, search,
			// index results, search results, then previous, next and sync.
			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpShowIndexResults, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.ShowIndexResultsCmdText, SR.ShowIndexResultsCmdToolTip, 804, true, true);
			helpCommand.Enabled = true;
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 1010);

			helpCommand = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpShowSearchResults, 
				ConfigRes.GroupHelp, ConfigRes.CategoryHelp, 
				SR.ShowSearchResultsCmdText, SR.ShowSearchResultsCmdToolTip, 803, true, true);
			helpCommand.Enabled = true;
			helpMenu.AddControl(helpCommand, CommandBarControlType.Command, 1020);

			//Service
			ServiceManager.RegisterService(typeof(IHelpService), moduleInfo.Id);

			//UI
			IWindowService windows = ServiceManager.Windows;

			// Unlike the output window, these windows are created with a module id instead of a
			// control callback.
			windows.CreateToolWindow(
				moduleInfo.Id,
				SR.HelpContentsControl_Caption, 
				ServiceManager.ImageRepository.GetImage(800), 
				ConfigRes.HelpContentsWindowId);
			// Each window's image number matches the number of its show command, for example 804
			// here for index results and 801 for the index window below.
			windows.CreateToolWindow(
				moduleInfo.Id,
				StringsRes.HelpIndexResultsControl_CaptionDefault, 
				ServiceManager.ImageRepository.GetImage(804), 
				ConfigRes.HelpIndexResultsWindowId);
			windows.CreateToolWindow(
				moduleInfo.Id,
				SR.HelpIndexControl_Caption, 
				ServiceManager.ImageRepository.GetImage(801), 
				ConfigRes.HelpIndexWindowId);
			windows.CreateToolWindow(
				moduleInfo.Id,
				StringsRes.HelpSearchResultsControl_CaptionDefault, 
				ServiceManager.ImageRepository.GetImage(803), 
				ConfigRes.HelpSearchResultsWindowId);
			windows.CreateToolWindow(
				moduleInfo.Id, 
				SR.HelpSearchControl_Caption, 
				ServiceManager.ImageRepository.GetImage(802), 
				ConfigRes.HelpSearchWindowId);
		}
	}
}
