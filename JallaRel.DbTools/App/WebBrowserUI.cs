/*
 * Registers the web browser module's user interface. A static ModuleInfo describes the module.
 * SetupUI adds a shortcut context, a Web menu bar attached to the web command context, and the
 * navigation, search, URL and window commands on that bar. It also adds a show command to the View
 * Other Windows menu, then registers IWebBrowserService under the module's id along with the
 * browser control's command handlers.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.App
{
	internal class WebBrowserUI
	{
		/// <summary>
		/// Ties the module id, display name, group and this assembly's name to the service class
		/// named by its full type name.
		/// </summary>
		private static ModuleInfo moduleInfo = new ModuleInfo(new System.Guid("{9E3D6A52-1C8B-4F70-B2D4-6A1E5C9F0B27}"), "Web Browser", ConfigRes.GroupWebBrowser, typeof(WebBrowserUI).Assembly.GetName().Name, "JallaRel.DbTools.App.WebBrowserService");

		public static ModuleInfo ModuleInfo
		{
			get {return moduleInfo;}
		}

		public static void SetupUI()
		{
			// The shortcut context key "WebBrowser" is separate from the ConfigRes.WebContext
			// command context used below.
			ServiceManager.CommandBars.ShortcutManager.Contexts.Add("WebBrowser", SR.ContextWebBrowser);

			ICommandBarContext context = ServiceManager.Commands.Contexts[ConfigRes.WebContext];
			
			ICommandBar webBar = ServiceManager.CommandBars.Add(
				CommandBarType.MenuBar, ConfigRes.Web, GlossaryRes.Web);
			// The bar is both owned by the context and placed in its toolbar layout.
			context.CommandBars.Add(webBar);
			context.ToolsBarsLayout.Add(webBar);

			// cmd is reused for every command; each is placed on webBar right after it is created,
			// except the URL and show-browser commands, which get their own control types.
			ICommand cmd;

			//Commands
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdNavigateBack, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb, 
				SR.NavigateBackCmdText, SR.NavigateBackCmdToolTip, 901);
			webBar.AddControl(cmd, false);
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdNavigateForward, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.NavigateForwardCmdText, SR.NavigateForwardCmdToolTip, 902);
			webBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdStopBrowser, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.StopBrowserCmdText, SR.StopBrowserCmdToolTip, 903);
			webBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdRefreshBrowser, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.RefreshBrowserCmdText, SR.RefreshBrowserCmdToolTip, 904);
			webBar.AddControl(cmd, false);
			
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdHome, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.HomeCmdText, SR.HomeCmdToolTip, 905, true, true);
			webBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdWebSearch, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.WebSearchCmdText, SR.WebSearchCmdToolTip, 906, true, true);
			webBar.AddControl(cmd, true);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdUrl, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				string.Empty, string.Empty, -1, true, true);
			// The URL command gets an edit box rather than a button; its caption is set but
			// hidden, and the box starts enabled only if the command is.
			ICommandBarComboBox combo = (ICommandBarComboBox)webBar.AddControl(cmd,
				CommandBarControlType.Edit, -1);
			combo.Width = 220;
			((ICommandBarControl)combo).Caption = GlossaryRes.Url;
			((ICommandBarControl)combo).Enabled = cmd.Enabled;
			combo.CaptionVisible = false;

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdNewWindow, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.NewWindowCmdText, SR.NewWindowCmdToolTip, 916, true, true);
			webBar.AddControl(cmd, true);
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdFontSize, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.FontSizeCmdText, SR.FontSizeCmdToolTip, 907);
			webBar.AddControl(cmd, true);

			//View/Other Windows menu
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdShowWebBrowser, 
				ConfigRes.GroupWebBrowser, ConfigRes.CategoryWeb,
				SR.ShowWebBrowserCmdText, SR.ShowWebBrowserCmdToolTip, 900, true, true);
			ServiceManager.CommandBars[ConfigRes.ViewOtherWindowsMenuBar].AddControl(cmd,
				CommandBarControlType.Command, 510);

			//Service
			ServiceManager.RegisterService(typeof(IWebBrowserService), moduleInfo.Id);
			WebBrowserControl.RegisterCommands(CommandTargetHelper.Default);
		}
	}
}
