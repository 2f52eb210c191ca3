using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The application's service table. Services are kept under the interface type they were added
	/// with; a service registered for a module is created on first request by loading that module.
	/// </summary>
	public sealed class ServiceManager
	{
		#region Fields

		private static Hashtable services = new Hashtable();
		/// <summary>
		/// Service types in the order they were added, so they are unloaded in reverse order.
		/// </summary>
		private static ArrayList serviceOrder = new ArrayList();
		/// <summary>
		/// Service type -> id of the module that publishes it.
		/// </summary>
		private static Hashtable moduleServices = new Hashtable();
		private static IWin32Window mainWindow = null;
		private static CultureInfo cultureInfo = CultureInfo.CurrentUICulture;

		#endregion

		private ServiceManager()
		{
		}

		#region Service table

		public static void AddService(Type serviceType, object service)
		{
			if (serviceType == null)
				throw new ArgumentNullException("serviceType");
			if (service == null)
				throw new ArgumentNullException("service");

			if (!services.Contains(serviceType))
				serviceOrder.Add(serviceType);
			services[serviceType] = service;
		}

		/// <summary>
		/// Registers a service that the given module publishes when it is loaded.
		/// </summary>
		public static void RegisterService(Type serviceType, Guid moduleId)
		{
			moduleServices[serviceType] = moduleId;
		}

		public static bool IsServiceLoaded(Type serviceType)
		{
			return services.Contains(serviceType);
		}

		public static bool IsServiceRegistered(Type serviceType)
		{
			return services.Contains(serviceType) || moduleServices.Contains(serviceType);
		}

		public static object GetService(Type serviceType)
		{
			object service = services[serviceType];
			if (service != null || !moduleServices.Contains(serviceType))
				return service;

			// Loading the module publishes its services; a module that does not add the service
			// itself is asked for it through IModuleServiceProvider.
			Guid moduleId = (Guid)moduleServices[serviceType];
			IModule module = Modules.LoadModule(moduleId);
			service = services[serviceType];
			if (service == null && module is IModuleServiceProvider)
			{
				service = ((IModuleServiceProvider)module).GetService(serviceType);
				if (service != null)
					AddService(serviceType, service);
			}
			return service;
		}

		/// <summary>
		/// Unloads every service in the reverse order of registration and empties the table.
		/// </summary>
		public static void RemoveAllServices()
		{
			for (int i = serviceOrder.Count - 1; i >= 0; i--)
			{
				IService service = services[serviceOrder[i]] as IService;
				if (service == null)
					continue;
				try
				{
					service.Unload();
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}
			}
			services.Clear();
			serviceOrder.Clear();
			moduleServices.Clear();
		}

		#endregion

		#region Exceptions

		/// <summary>
		/// Reports an exception to the user. An OperationAbortedException means the user cancelled
		/// and is only traced.
		/// </summary>
		public static void HandleException(object sender, Exception e)
		{
			if (e == null)
				return;
			Tracer.WriteException(e);
			if (e is OperationAbortedException)
				return;

			// The message service finds its dialog owner through the main window, so before the
			// main window exists a plain message box is shown.
			if (mainWindow != null && IsServiceLoaded(typeof(IMessageService)))
				Messages.ShowError(sender as IWin32Window, e);
			else
				MessageBox.Show(e.Message, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void HandleException(Exception e)
		{
			HandleException(null, e);
		}

		/// <summary>
		/// Writes an exception to the trace only.
		/// </summary>
		public static void TraceException(object sender, Exception e)
		{
			Tracer.WriteException(e);
		}

		#endregion

		#region Properties

		public static IWin32Window MainWindow
		{
			get { return mainWindow; }
			set { mainWindow = value; }
		}

		public static CultureInfo CultureInfo
		{
			get { return cultureInfo; }
			set { cultureInfo = value; }
		}

		/// <summary>
		/// True while controls run inside a designer rather than the application.
		/// </summary>
		public static bool DesignMode
		{
			get { return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime; }
		}

		public static IGlobalsService Globals
		{
			get { return (IGlobalsService)GetService(typeof(IGlobalsService)); }
		}

		public static IImageRepository ImageRepository
		{
			get { return (IImageRepository)GetService(typeof(IImageRepository)); }
		}

		/// <summary>
		/// The options service; its option values are public fields of OptionService.
		/// </summary>
		internal static OptionService Options
		{
			get { return (OptionService)GetService(typeof(IOptionService)); }
		}

		public static IDatabaseProviderService Providers
		{
			get { return (IDatabaseProviderService)GetService(typeof(IDatabaseProviderService)); }
		}

		public static ICommandService Commands
		{
			get { return (ICommandService)GetService(typeof(ICommandService)); }
		}

		public static IModuleManager Modules
		{
			get { return (IModuleManager)GetService(typeof(IModuleManager)); }
		}

		public static IFileChangeService FileChange
		{
			get { return (IFileChangeService)GetService(typeof(IFileChangeService)); }
		}

		public static IMessageService Messages
		{
			get { return (IMessageService)GetService(typeof(IMessageService)); }
		}

		public static IWaitService Wait
		{
			get { return (IWaitService)GetService(typeof(IWaitService)); }
		}

		public static ICommandBarService CommandBars
		{
			get { return (ICommandBarService)GetService(typeof(ICommandBarService)); }
		}

		public static IWindowService Windows
		{
			get { return (IWindowService)GetService(typeof(IWindowService)); }
		}

		public static IDocumentService Documents
		{
			get { return (IDocumentService)GetService(typeof(IDocumentService)); }
		}

		public static IExplorerService Explorer
		{
			get { return (IExplorerService)GetService(typeof(IExplorerService)); }
		}

		public static IDataConnectionService Connections
		{
			get { return (IDataConnectionService)GetService(typeof(IDataConnectionService)); }
		}

		public static IErrorListService ErrorList
		{
			get { return (IErrorListService)GetService(typeof(IErrorListService)); }
		}

		public static IOutputService Output
		{
			get { return (IOutputService)GetService(typeof(IOutputService)); }
		}

		public static IPropertyBrowserService PropertyBrowser
		{
			get { return (IPropertyBrowserService)GetService(typeof(IPropertyBrowserService)); }
		}

		public static IStatusBarService StatusBar
		{
			get { return (IStatusBarService)GetService(typeof(IStatusBarService)); }
		}

		public static IAsyncOperationService AsyncOperationService
		{
			get { return (IAsyncOperationService)GetService(typeof(IAsyncOperationService)); }
		}

		public static IProjectService ProjectManager
		{
			get { return (IProjectService)GetService(typeof(IProjectService)); }
		}

		public static IDebuggerService Debugger
		{
			get { return (IDebuggerService)GetService(typeof(IDebuggerService)); }
		}

		public static IHelpService Help
		{
			get { return (IHelpService)GetService(typeof(IHelpService)); }
		}

		public static ITextEditorService TextEditors
		{
			get { return (ITextEditorService)GetService(typeof(ITextEditorService)); }
		}

		#endregion
	}
}
