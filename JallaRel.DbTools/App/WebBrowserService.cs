using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// The web browser module: it keeps track of the browser tool windows, opens new ones, and
	/// publishes IWebBrowserService. The module manager reaches the single instance through
	/// Instance.
	/// </summary>
	public class WebBrowserService : IModule, IModuleServiceProvider, IWebBrowserService
	{
		#region Fields

		/// <summary>
		/// The id shared by all browser tool windows; windows with one id are chained, so each
		/// browser window can be closed on its own.
		/// </summary>
		public const string BrowserWindowId = "{6F0C2B7E-4A19-4D8B-9E35-1C7A2F5D8B04}";

		private static WebBrowserService instance;

		private ArrayList browserWindows = new ArrayList();
		private IToolWindow lastActiveWindow;

		#endregion

		private WebBrowserService()
		{
		}

		#region Properties

		public static WebBrowserService Instance
		{
			get
			{
				if (instance == null)
					instance = new WebBrowserService();
				return instance;
			}
		}

		public ModuleInfo Info
		{
			get { return WebBrowserUI.ModuleInfo; }
		}

		/// <summary>
		/// The browser of the active window when it is one, otherwise the browser last seen
		/// active, or null when no browser window is open.
		/// </summary>
		internal WebBrowserControl LastActiveWebBrowser
		{
			get
			{
				NoteActiveWindow();
				if (lastActiveWindow != null && lastActiveWindow.Visible && lastActiveWindow.IsControlCreated)
					return lastActiveWindow.HostedControl as WebBrowserControl;
				return null;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens a new browser tool window among the documents and returns it.
		/// </summary>
		public IToolWindow CreateBrowserWindow()
		{
			IToolWindow window = ServiceManager.Windows.CreateToolWindow(
				new ControlCreatorCallback(CreateBrowserControl), GlossaryRes.WebBrowser,
				ServiceManager.ImageRepository.GetImage(900), BrowserWindowId);
			window.Linkable = false;
			browserWindows.Add(window);
			lastActiveWindow = window;
			return window;
		}

		/// <summary>
		/// Opens a new browser window, brings it forward, and sends it to url unless url is empty.
		/// </summary>
		public IToolWindow NewWindow(string url)
		{
			IToolWindow window = CreateBrowserWindow();
			window.Activate();
			if (url != null && url.Length > 0)
				((WebBrowserControl)window.HostedControl).Navigate(url);
			return window;
		}

		public void ShowBrowser()
		{
			WebBrowserControl browser = LastActiveWebBrowser;
			if (browser != null)
				browser.Window.Activate();
			else
				// The Home command opens the first browser window on the home page.
				ServiceManager.Commands.InvokeCommand(ConfigRes.CmdHome, ConfigRes.GroupWebBrowser);
		}

		public void Navigate(string url)
		{
			WebBrowserControl browser = LastActiveWebBrowser;
			IToolWindow window = browser != null ? browser.Window : CreateBrowserWindow();
			window.Activate();
			((WebBrowserControl)window.HostedControl).Navigate(url);
		}

		/// <summary>
		/// A browser window is closing; it is no longer offered as the last active browser.
		/// </summary>
		public void OnDestroyingBrowser(IToolWindow window)
		{
			browserWindows.Remove(window);
			if (lastActiveWindow == window)
				lastActiveWindow = browserWindows.Count > 0 ? (IToolWindow)browserWindows[browserWindows.Count - 1] : null;
		}

		/// <summary>
		/// A browser finished loading a page: the browser of the active window becomes the last
		/// active one.
		/// </summary>
		public void OnDocumentLoadComplete()
		{
			NoteActiveWindow();
		}

		private void NoteActiveWindow()
		{
			IToolWindow active = ServiceManager.Windows.ActiveWindow as IToolWindow;
			if (active != null && active.IsControlCreated && active.HostedControl is WebBrowserControl)
			{
				lastActiveWindow = active;
				if (!browserWindows.Contains(active))
					browserWindows.Add(active);
			}
		}

		private Control CreateBrowserControl()
		{
			return new WebBrowserControl();
		}

		#endregion

		#region IModule Members

		public void SetupUI()
		{
			// The browser's commands and toolbar are set up at start-up by WebBrowserUI.
		}

		public void Attach()
		{
			PublishServices();
		}

		public void Detach()
		{
			browserWindows.Clear();
			lastActiveWindow = null;
		}

		public IToolWindowControl CreateToolWindowControl(string id)
		{
			if (id == BrowserWindowId)
				return new WebBrowserControl();
			return null;
		}

		#endregion

		#region IModuleServiceProvider Members

		public void PublishServices()
		{
			if (!ServiceManager.IsServiceLoaded(typeof(IWebBrowserService)))
				ServiceManager.AddService(typeof(IWebBrowserService), this);
		}

		public object GetService(Guid serviceId)
		{
			if (serviceId == typeof(IWebBrowserService).GUID)
				return this;
			return null;
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IWebBrowserService))
				return this;
			return null;
		}

		#endregion
	}
}
