/*
 * Hosts an embedded ActiveX web browser inside a dockable tool window and connects the
 * application's browser commands to it. RegisterCommands runs for a command target. It caches the
 * URL combo box in the static bc and binds static handlers. Most handlers act on the active
 * browser (CurrentInstance). Home, search and URL entry act on the last active browser instead,
 * and create a window through WebBrowserService when none exists. Browser events flow back the
 * other way, updating the url field, window caption, combo text, status bar and the back and
 * forward flags that the status handlers read. The static flags suspendNavigation, newDocComplete
 * and explicitUrl are shared by every instance.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;

using JallaRel.DbTools.WebBrowser;
using JallaRel.DbTools.Win32;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.App
{
	internal class WebBrowserControl : ToolWindowControl, IClipboardUser
	{
		/// <summary>
		/// Must run before any Navigate call or URL command, since those read the static bc set
		/// here. Handlers registered without a status callback (home, search, new window, show)
		/// pass null.
		/// </summary>
		public static void RegisterCommands(ICommandTarget commandTarget)
		{
			ICommand cmdUrl = ServiceManager.Commands.FindCommand(ConfigRes.CmdUrl,
				ConfigRes.GroupWebBrowser);

			// Picks the first control of the URL command whose command bar is a combo box. If none
			// matches, bc keeps its earlier value.
			foreach (ICommandBarComboBox control in cmdUrl.Controls.Keys)
			{
				if ((cmdUrl.Controls[control] as ICommandBar).Type == CommandBarType.ComboBox)
				{
					bc = control;
					break;
				}
			}

			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdNavigateBack,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdNavBack_Execute), new CommandHandler(CmdNavBack_UpdateStatus));
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdNavigateForward,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdNavForward_Execute), new CommandHandler(CmdNavForward_UpdateStatus));
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdStopBrowser,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdStop_Execute), new CommandHandler(CmdStop_UpdateStatus));
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdRefreshBrowser,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdRefresh_Execute), new CommandHandler(CmdRefresh_UpdateStatus));
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdHome,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdHome_Execute), null);
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdWebSearch,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdWebSearch_Execute), null);
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdUrl,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdUrl_Execute), new CommandHandler(CmdUrl_UpdateStatus));
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdNewWindow,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdNewWindow_Execute), null);
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdFontSize,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdFontSize_Execute), new CommandHandler(CmdFontSize_UpdateStatus));
			commandTarget.RegisterCommandHandlers(
				ConfigRes.CmdShowWebBrowser,
				ConfigRes.GroupWebBrowser,
				new CommandHandler(CmdShowWebBrowser_Execute), null);
		}

		public WebBrowserControl()
		{
			InitializeComponent();

			// Turns off dropping content onto the browser surface.
			this.axWebBrowser.RegisterAsDropTarget = false;

			// Print and find are bound per instance on the standard group, while the
			// browser-specific commands are bound statically in RegisterCommands.
			RegisterCommandHandlers(
				ConfigRes.CmdFilePrint,
				ConfigRes.GroupStandard, 
				new CommandHandler(CmdFilePrint_Execute), new CommandHandler(CmdFilePrint_UpdateStatus));
			RegisterCommandHandlers(
				ConfigRes.CmdEditFind,
				ConfigRes.GroupStandard, 
				new CommandHandler(CmdEditFind_Execute), new CommandHandler(CmdEditFind_UpdateStatus));
		}

		private System.ComponentModel.Container components = null;
		private JallaRel.DbTools.WebBrowser.AxWebBrowser axWebBrowser;
		private bool navBack;
		private bool navForward;
		private static ICommandBarComboBox bc;

		/// <summary>
		/// Index into fontSizeLabels and the zoom level sent to the browser, cycling from 0 to 4.
		/// It starts at 2, the middle label.
		/// </summary>
		private int fontSize = 2;
		private static string fontSizeToopTip;
		private static string[] fontSizeLabels = new string[5] {GlossaryRes.Smallest, GlossaryRes.Small, GlossaryRes.Medium, GlossaryRes.Large, GlossaryRes.Largest};
		private static Guid highlightWordGuid = GuidList.GuidHighlightWord;

		private string url = string.Empty;
		/// <summary>
		/// Shared across instances. While true, assigning a Window makes the new control navigate
		/// to the home page. GetFirstBrowser clears it during its own window creation and sets it
		/// afterwards.
		/// </summary>
		private static bool suspendNavigation = false;
		/// <summary>
		/// Set when a new window is requested and cleared by DocumentComplete. While it is set,
		/// further new-window requests are ignored and the font size command is disabled.
		/// </summary>
		private static bool newDocComplete = false;
		/// <summary>
		/// Last text submitted from the URL combo box, used to skip resubmitting the same address.
		/// </summary>
		private static string explicitUrl;
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override IToolWindow Window
		{
			set
			{
				base.Window = value;
				
				// The flag only becomes true once GetFirstBrowser has run, so windows created
				// after that open on the home page.
				if (suspendNavigation)
				{
					this.Navigate(HomePage);
				}
			}
		}

		public override string ShortcutContext
		{
			get
			{
				return "WebBrowser";
			}
		}

		public override ICommandBarContext CommandBarContext
		{
			get
			{
				return ServiceManager.Commands.Contexts[ConfigRes.WebContext];
			}
		}

		public string Url
		{
			get
			{
				return url;
			}
		}

		public bool CanCopy
		{
			get
			{
				OLECMDF queryStatus = 
					this.axWebBrowser.QueryStatusWB(OLECMDID.OLECMDID_COPY);

				// Tests only the enabled bit of the returned flags, so a copy command that is
				// supported but disabled yields false.
				return  ((int) OLECMDF.OLECMDF_ENABLED & (int) queryStatus) != 0;
			}
		}

		public bool CanCut
		{
			get
			{
				return false;
			}
		}

		public bool CanPaste
		{
			get
			{
				return false;
			}
		}

		// IClipboardUser methods
		public void Copy()
		{
			Object pvaIn = null;

			// The same null object serves as both the input and the output argument.
			this.axWebBrowser.ExecWB(OLECMDID.OLECMDID_COPY, 
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref pvaIn,
				ref pvaIn);
		}

		public void Cut()
		{
		}

		public void Paste()
		{
		}

		public void Navigate(string url)
		{
			this.Navigate_Internal(url);
			// Unlike Navigate_Internal, this public path also records the address in the shared
			// URL combo box.
			bc.AddItem(url);
		}

		public void NavigateAndFind(string url, string keywords)
		{
			// Navigation goes through Navigate_Internal, so the address is not added to the combo
			// box. A separate HighlightText object then takes the keywords for the same URL.
			this.Navigate_Internal(url);
			JallaRel.DbTools.WebBrowser.HighlightText findObject = new
				JallaRel.DbTools.WebBrowser.HighlightText();
			Object noMatch = System.Reflection.Missing.Value;
			findObject.NavigateAndFind(url, keywords, ref noMatch);
		}

		public override void OnToolWindowClosed()
		{
			// Tells the service that this browser's tool window is being destroyed.
			WebBrowserService.Instance.OnDestroyingBrowser(this.Window);
		}

		#region Code Region

		private void Navigate_Internal(string url)
		{
			try
			{
				// Restores the normal cursor before the navigation call.
				Cursor.Current = Cursors.Default;

				// Missing.Value fills the optional flags, target frame, post data and headers
				// arguments of Navigate2.
				Object noMatch = System.Reflection.Missing.Value;
				object ourl = url;
				axWebBrowser.Navigate2(ref ourl, ref noMatch, ref noMatch, ref noMatch, ref noMatch);
			}
			catch(COMException ex)
			{
				// A COM error with this specific code is rethrown as OperationAbortedException.
				// Every other COM error is wrapped in DbToolsException, keeping its message.
				if (ex.ErrorCode == -2147023673)
				{
					throw new OperationAbortedException();
				}
				throw new DbToolsException(ex.Message, ex);
			}
		}

		private static string HomePage
		{
			get
			{
				// Chooses between the product home page held in the globals and the user's
				// HomePage option, and reads both on every call.
				if ((bool)ServiceManager.Options.GetValue("UseDefaultHomePage"))
				{
					return (string)ServiceManager.Globals[ConfigRes.ProductHomePage];
				}
				else
				{
					return (string)ServiceManager.Options.GetValue("HomePage");
				}
			}
		}

		private static string SearchPage
		{
			get
			{
				// Same pattern as HomePage, but with a fixed default address when the option is
				// set.
				if ((bool)ServiceManager.Options.GetValue("UseDefaultSearchPage"))
				{
					return "http://www.google.com/";
				}
				else
				{
					return (string)ServiceManager.Options.GetValue("SearchPage");
				}
			}
		}
			
		private static WebBrowserControl CurrentInstance
		{
			get
			{
				// Returns null when the active window is not a tool window or hosts some other
				// control.
				IToolWindow currentWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;

				if (currentWindow != null)
				{
					return currentWindow.HostedControl as WebBrowserControl;
				}

				return null;
			}
		}

		private static WebBrowserControl LastActiveBrowser
		{
			get
			{
				WebBrowserControl instance;

				// Prefers the browser the service last saw active, so home, search and URL
				// commands reach a browser even when focus is in another window.
				instance = WebBrowserService.Instance.LastActiveWebBrowser;

				if (instance == null)
				{
					IToolWindow currentWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;

					if (currentWindow != null)
					{
						instance = currentWindow.HostedControl as WebBrowserControl;
					}
				}

				return instance;
			}
		}

		private static WebBrowserControl GetFirstBrowser()
		{
			try
			{
				// Cleared while the window is created so its Window setter does not also navigate
				// home. The finally block sets it to true even if creation throws, which affects
				// every later window.
				suspendNavigation = false;
				return WebBrowserService.Instance.CreateBrowserWindow().HostedControl as WebBrowserControl;
			}
			finally
			{
				suspendNavigation = true;
			}
		}

		#endregion

		#region Command Handling

		private static void CmdNavBack_Execute(ICommand command,
			ref CommandStatus status)
		{
			CurrentInstance.axWebBrowser.GoBack();
		}

		private static void CmdNavBack_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			WebBrowserControl currentInstance = CurrentInstance;
			// Back is enabled from a flag kept by the CommandStateChange handler rather than by
			// querying the browser.
			command.Enabled = currentInstance != null && currentInstance.navBack;
		}

		private static void CmdNavForward_Execute(ICommand command, ref CommandStatus status)
		{
			CurrentInstance.axWebBrowser.GoForward();
		}

		private static void CmdNavForward_UpdateStatus(ICommand command,
			ref CommandStatus status)
		{
			WebBrowserControl currentInstance = CurrentInstance;
			command.Enabled = currentInstance != null && currentInstance.navForward;
		}
		
		private static void CmdStop_Execute(ICommand command, ref CommandStatus status)
		{
			CurrentInstance.axWebBrowser.Stop();
		}

		private static void CmdStop_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			WebBrowserControl currentInstance = CurrentInstance;
			// Stop is only enabled while the browser reports that it is busy.
			command.Enabled = currentInstance != null && currentInstance.axWebBrowser.Busy;
		}
		
		private static void CmdRefresh_Execute(ICommand command, ref CommandStatus status)
		{
			CurrentInstance.axWebBrowser.Refresh();
		}

		private static void CmdRefresh_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			WebBrowserControl currentInstance = CurrentInstance;
			// Refresh needs a loaded document, which here means DocumentComplete has set url.
			command.Enabled = currentInstance != null && currentInstance.url != "";
		}
		
		private static void CmdHome_Execute(ICommand command, ref CommandStatus status)
		{
			// Falls back to creating a browser window when none exists, then brings that window to
			// the front before navigating.
			WebBrowserControl instance = LastActiveBrowser;

			if (instance == null)
			{
				instance = GetFirstBrowser();
			}

			instance.Window.Activate();

			instance.Navigate(HomePage);
		}

		private static void CmdWebSearch_Execute(ICommand command, ref CommandStatus status)
		{
			WebBrowserControl instance = LastActiveBrowser;

			if (instance == null)
			{
				instance = GetFirstBrowser();
			}

			instance.Window.Activate();

			instance.Navigate(SearchPage);
		}

		private static void CmdFilePrint_Execute(ICommand command, ref CommandStatus status)
		{
			Object noMatch = null;

			// Prints through the browser's default print command with null arguments.
			CurrentInstance.axWebBrowser.ExecWB(OLECMDID.OLECMDID_PRINT, 
				OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref noMatch,
				ref noMatch);
		}
		
		private static void CmdFilePrint_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			command.Enabled = CurrentInstance != null;
		}

		private static void CmdUrl_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			WebBrowserControl instance = CurrentInstance;

			// The combo shows the active browser's url only when the command is enabled. Otherwise
			// the text is blanked.
			if (command.Enabled && instance != null)
			{
				command.Text = instance.url;
			}
			else
			{
				command.Text = string.Empty;
			}
		}
		
		private static void CmdUrl_Execute(ICommand command, ref CommandStatus status)
		{
			// Repeated executes with unchanged combo text do nothing. explicitUrl is compared
			// before any browser is found or created.
			if (explicitUrl == bc.Text)
			{
				return;
			}

			explicitUrl = bc.Text;

			WebBrowserControl instance = LastActiveBrowser;

			if (instance == null)
			{
				instance = GetFirstBrowser();
			}

			instance.Window.Activate();

			// Navigate_Internal is used so the typed text is not added to the combo a second time.
			instance.Navigate_Internal(bc.Text);
		}

		private static void CmdNewWindow_Execute(ICommand command, ref CommandStatus status)
		{
			if (newDocComplete)
			{
				return;
			}

			// The flag stays set until some browser finishes loading a document, so repeated
			// clicks in the meantime open no extra windows.
			newDocComplete = true;
			WebBrowserService.Instance.NewWindow(null);
		}

		private static void CmdFontSize_Execute(ICommand command, ref CommandStatus status)
		{
			WebBrowserControl instance = CurrentInstance;

			// Cycles through the five zoom steps: 2 becomes 3, and 4 wraps to 0.
			if (instance.fontSize == 4)
			{
				instance.fontSize = 0;
			}
			else
			{
				++instance.fontSize;
			}

			// Boxed so it can be passed by reference as both the input and the output of the zoom
			// command.
			object fontSize = instance.fontSize;

			CurrentInstance.axWebBrowser.ExecWB(OLECMDID.OLECMDID_ZOOM, 
				OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref fontSize, ref fontSize);
		}
		
		private static void CmdFontSize_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			WebBrowserControl instance = CurrentInstance;

			command.Enabled = instance != null && !newDocComplete;

			// The original tooltip is captured once, on the first status update, so the size label
			// is never appended twice.
			if (fontSizeToopTip == null)
			{
				fontSizeToopTip = command.ToolTip;
			}

			if (command.Enabled)
			{
				// With fontSize 3, for example, the tooltip gets the Large label in parentheses.
				command.ToolTip = fontSizeToopTip + " (" + fontSizeLabels[instance.fontSize] + ")";
			}
			else
			{
				command.ToolTip = fontSizeToopTip;
			}
		}

		private static void CmdShowWebBrowser_Execute(ICommand command,
			ref CommandStatus status)
		{
			WebBrowserService.Instance.ShowBrowser();
		}

		private static void CmdEditFind_Execute(ICommand command,
			ref CommandStatus status)
		{
			Object nullObject = null;

			// Find is sent to the loaded document's command target, not to the browser control.
			// With no such target, nothing happens.
			IOleCommandTarget target = CurrentInstance.axWebBrowser.Document as 
				IOleCommandTarget;

			if (target == null)
			{
				return;
			}

			try
			{
				// Executes command 1 in the highlightWord group. COM failures are traced rather
				// than thrown.
				target.Exec(ref highlightWordGuid, (uint) 1, 0, ref nullObject, ref nullObject);
			}
			catch (COMException ex)
			{
				ServiceManager.TraceException(target, ex);
			}
		}
		
		private static void CmdEditFind_UpdateStatus(ICommand command, 
			ref CommandStatus status)
		{
			WebBrowserControl instance = CurrentInstance;
			command.Enabled = instance != null;
		}

		#endregion

		#region CoreInit

		/// <summary>
		/// Creates the browser from its saved OcxState, docks it to fill the control, and hooks the
		/// four browser events handled below.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowserControl));
			this.axWebBrowser = new JallaRel.DbTools.WebBrowser.AxWebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// axWebBrowser
			// 
			this.axWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser.Enabled = true;
			this.axWebBrowser.Name = "axWebBrowser";
			this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
			this.axWebBrowser.Size = new System.Drawing.Size(150, 150);
			this.axWebBrowser.TabIndex = 0;
			this.axWebBrowser.CommandStateChange_Event += new JallaRel.DbTools.WebBrowser.DWebBrowserEvents_CommandStateChangeEventHandler(this.axWebBrowser_CommandStateChange);
			this.axWebBrowser.DocumentComplete_Event += new JallaRel.DbTools.WebBrowser.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axWebBrowser_DocumentComplete);
			this.axWebBrowser.NewWindow2_Event += new JallaRel.DbTools.WebBrowser.DWebBrowserEvents2_NewWindow2EventHandler(this.axWebBrowser_NewWindow2);
			this.axWebBrowser.StatusTextChange_Event += new JallaRel.DbTools.WebBrowser.DWebBrowserEvents2_StatusTextChangeEventHandler(this.axWebBrowser_StatusTextChange);
			// 
			// WebBrowserControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.axWebBrowser});
			this.Name = "WebBrowserControl";
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Web Browser Events

		// Handle the DocumentComplete event
		private void axWebBrowser_DocumentComplete(object pDisp, 
			ref object url)
		{
			// Stores the location with each %20 turned into a space, so "a%20b" is kept and shown
			// as "a b".
			this.url = this.axWebBrowser.LocationURL.Replace("%20", " ");
			Cursor.Current = Cursors.Default;

			WebBrowserService.Instance.OnDocumentLoadComplete();

			if (this.Window != null)
			{
				// Blank-topic pages get that constant as their caption instead of the page's
				// location name.
				if (this.axWebBrowser.LocationURL == ConfigRes.BlankTopic)
				{
					this.Window.FullCaption = ConfigRes.BlankTopic;
				}
				else
				{
					this.Window.FullCaption = this.axWebBrowser.LocationName;
				}
			}

			// The combo text follows the most recently completed document in any browser. Clearing
			// newDocComplete allows new windows again.
			bc.Text = this.url;
			newDocComplete = false;
		}

		// Handle CommandStateChange event
		private void axWebBrowser_CommandStateChange(int command, bool bEnable)
		{
			// Back and forward availability is cached in per-instance flags. Any other command
			// change only matters when fontSize holds -1, in which case the current zoom is read
			// from the browser.
			if (command == (int) CSC.CSC_NAVIGATEBACK)
				this.navBack = bEnable;
			else if (command == (int) CSC.CSC_NAVIGATEFORWARD)
				this.navForward = bEnable;
			else
			{
				if (fontSize == -1)
				{
					object currentFontSize = null;

					axWebBrowser.ExecWB(OLECMDID.OLECMDID_ZOOM, 
						OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref currentFontSize, ref currentFontSize);

					fontSize = (int) currentFontSize;
				}
			}
		}

		// In case the user tries to launch a new browser window,
		// open it in a new browser tool window.
		private void axWebBrowser_NewWindow2(ref object pDisp, 
			ref bool Cancel)
		{
			// Ignores the request while an earlier new window is still pending.
			if (newDocComplete)
			{
				return;
			}

			newDocComplete = true;
			IToolWindow window;

			window = WebBrowserService.Instance.NewWindow("");
			// Handing back the new window's browser Application makes the popup load in that tool
			// window.
			pDisp = ((WebBrowserControl) window.HostedControl).axWebBrowser.Application;
		}

		// Set Status Bar Text
		private void axWebBrowser_StatusTextChange(string text)
		{
			if (ServiceManager.StatusBar != null)
			{
				// Empty or null status text is replaced by the Ready label.
				if (text == null || text == string.Empty)
				{
					text = GlossaryRes.Ready;
				}

				ServiceManager.StatusBar.SetText(text);
			}
		}

		#endregion
	}
}
