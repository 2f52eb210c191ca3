/*
 * Runs the program from start to exit. With "/a" followed by a file, it first tries to hand that
 * file to another running instance through WM_COPYDATA, and exits if one accepts. Otherwise it
 * registers services in a fixed order and creates the main window. It then creates the tool
 * windows, registers modules, builds menus and shortcuts, loads connections and a saved or default
 * layout, and runs the message loop. The order matters because later steps read earlier ones: the
 * globals service precedes InitializeGlobals, options precede the splash, and the main form
 * precedes every service built on its bar manager.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using JallaRel.Common;
using JallaRel.DbTools.CodeTemplates;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Help;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Textual.UI;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.App.StartPage;
using JallaRel.DbTools.Debugging;
using System.Runtime.Serialization.Formatters.Binary;

namespace JallaRel.DbTools.App {
  /// <summary>
  /// Startup class.
  /// </summary>
  public class Startup {
    /// <summary>
    /// Holds the main window only while the message loop runs; it is cleared when Run returns.
    /// </summary>
    public static MainForm mainForm = null;
    /// <summary>
    /// A hidden window kept for the whole run; it is published in the globals and handed to the
    /// file change service.
    /// </summary>
    private static Control marshalControl;

    [STAThread]
    private static void Main(string[] args) {
      // Installed first so that failures anywhere in startup reach the handlers.
      UnhandledExceptionHelper.SetupExceptionHandlers();

      Tracer.WriteStartLine();

      // Stays null when there are no arguments, and the main form is then built with null.
      string fileName = null;
      if (args.Length > 0) {
        int argIndex = 0;
        // Forwarding is tried only for "/a" followed by another argument, which becomes the file.
        // For example, {"/a", "x.sql"} gives "x.sql", {"x.sql"} opens it without forwarding, and
        // {"/a"} alone is taken as the file name.
        if (args.Length > 1 && args[0] == "/a") {
          argIndex = 1;
          try {
            //  Check if other instances of MyDeveloper are running and send them our 
            //  command line
            Process[] processes = MiscUtils.GetCurrentProcessInstances();
            // The count includes the current process, so more than one means another instance
            // exists.
            if (processes != null && processes.Length > 1) {
              Process currentProcess = Process.GetCurrentProcess();
              string args0 = args[argIndex];
              BinaryFormatter formatter = new BinaryFormatter();
              MemoryStream memStream = new MemoryStream();
              // Sends the file name as a serialized StringBuilder, so the receiving instance must
              // deserialize it the same way.
              formatter.Serialize(memStream, new StringBuilder(args0));
              memStream.Flush();
              int length = (int)memStream.Length;
              if (length > 0) {
                byte[] data = new byte[length];
                memStream.Seek(0, SeekOrigin.Begin);
                memStream.Read(data, 0, length);
                IntPtr ptr = Marshal.AllocCoTaskMem(length);
                Marshal.Copy(data, 0, ptr, length);
                NativeMethods.COPYDATASTRUCT cds;
                cds = new NativeMethods.COPYDATASTRUCT();
                cds.cbData = length;
                cds.dwData = IntPtr.Zero;
                cds.lpData = ptr;
                // The message goes to each other instance that has a main window. The first
                // nonzero reply counts as accepted, so that instance is brought to the front and
                // this one exits. If every reply is zero, startup continues here.
                foreach (Process process in processes) {
                  if (process.Id != currentProcess.Id && process.MainWindowHandle != IntPtr.Zero) {
                    int res = UnsafeNativeMethods.SendMessage(process.MainWindowHandle,
                      NativeMethods.WM_COPYDATA, process.Id, ref cds);
                    if (res != 0) {
                      UnsafeNativeMethods.SetForegroundWindow(process.MainWindowHandle);
                      return;
                    }
                  }
                }
              }
            }
          }
          catch (Exception e) {
            //  Can fail in some instances, like when we're started from the 
            //  command line
            Tracer.WriteException(e);
          }
        }
        // Reached both when forwarding is skipped and when it fails or nobody accepts.
        fileName = args[argIndex];
      }

      // Registered before anything reads or writes ServiceManager.Globals below.
      ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
      //  Create marshalling window
      marshalControl = new Control();
      marshalControl.Visible = false;
      // Forces the handle to exist so the window styles and desktop parent can be applied to it.
      marshalControl.CreateControl();
      const int WS_EX_TOOLWINDOW = 0x0080;
      UnsafeNativeMethods.SetWindowLong(marshalControl.Handle, 
        NativeMethods.GWL_EXSTYLE, WS_EX_TOOLWINDOW);
      UnsafeNativeMethods.SetParent(marshalControl.Handle, UnsafeNativeMethods.GetDesktopWindow());

      ServiceManager.Globals[ConfigRes.MarshalControl] = marshalControl;
      ServiceManager.Globals[ConfigRes.IdeType] =  ConfigRes.IdeTypeStudio;
      ServiceManager.Globals[ConfigRes.IdeName] = string.Empty;
      Version version = Assembly.GetExecutingAssembly().GetName().Version;
      // Packs Major into the bits above the low eight and Minor into the low eight; for example,
      // version 3.2 becomes 0x0302, which is 770.
      ServiceManager.Globals[ConfigRes.IdeVersion] = 
        (uint)(version.Major << 8 | version.Minor);
      ImageService imageRepository = ImageService.ImageRepository;
      ServiceManager.AddService(typeof(IImageRepository), imageRepository);

      // Runs the trial check before any window is shown.
      MainForm.InitializeGlobals();

      OptionService options = new OptionService(typeof(AppOptionsForm));
      ServiceManager.AddService(typeof(IOptionService), options);

      // The splash depends on an option, so the option service must be registered first.
      if (options.ShowSplash) {
        SplashForm.Show();
      }

      string helpKeywordA = HelpKeywords.ConnectionEditor;
      // The main form must exist before the bar manager and the services below can use its
      // controls.
      mainForm = new MainForm(fileName);

      ServiceManager.Globals[ConfigRes.BarManager] = mainForm.barManager;
      VisualStyle paintStyle = VisualStyle.NativeXP;
      mainForm.barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(paintStyle);

      // These calls repaint the splash between steps and do nothing when no splash is shown.
      SplashForm.Update();

      DatabaseProviderService providerService = new DatabaseProviderService();
      // The provider wraps the factory that the MainForm constructor installed.
      DatabaseProvider provider = new DatabaseProvider(mainForm.Factory);
      providerService.Add(provider);
      ServiceManager.AddService(typeof(IDatabaseProviderService), providerService);
      ICommandService commandService = new CommandService();
      ServiceManager.AddService(typeof(ICommandService), commandService);
      SplashForm.Update();
      ServiceManager.AddService(typeof(IModuleManager), new ModuleManager());
      ServiceManager.AddService(typeof(IFileChangeService), new FileChangeService(marshalControl));
      ServiceManager.AddService(typeof(IMessageService), new MessageService());
      ServiceManager.AddService(typeof(IWaitService), new WaitService());
      ICommandBarService commandBarService = new AppCommandBarsService(mainForm.barManager);
      ServiceManager.AddService(typeof(ICommandBarService), commandBarService);
      IAppWindowService windowService =
        new AppWindowService(mainForm, mainForm.barManager, paintStyle, mainForm.toolTip);
      ServiceManager.AddService(typeof(IWindowService), windowService);
      ServiceManager.AddService(typeof(IDocumentService), new DocumentService());
      ServiceManager.AddService(typeof(IExplorerService), new ExplorerService());
      ServiceManager.AddService(typeof(IDataConnectionService), new DataConnectionService());
      ServiceManager.AddService(typeof(IDataViewService), new DataViewService());
      ServiceManager.AddService(typeof(IErrorListService), new ErrorListService());
      ServiceManager.AddService(typeof(IOutputService), new OutputService());
      ServiceManager.AddService(typeof(IPropertyBrowserService), new PropertyBrowserControl());
      ServiceManager.AddService(typeof(IStatusBarService), new AppStatusBarService(mainForm.barManager));
      ServiceManager.AddService(typeof(IAsyncOperationService), new AsyncOperationService());
      ServiceManager.AddService(typeof(IProjectService), new ProjectManager());
      CodeTemplateManager.Initialize();
      //  Create Find object window
      FindObjectControl.FindObjectWindow = ServiceManager.Windows.CreateToolWindow(
        new ControlCreatorCallback(FindObjectControl.FindObjectsCreator), 
        SR.FindObjectCaption, ServiceManager.ImageRepository.GetImage(303),
        ConfigRes.FindObjectWindowId);
      mainForm.InitializeEventHandlers();
      ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
        OutlineWindowControl.OutlineWindowControlCreator), SR.OutlineWindow, 
        ServiceManager.ImageRepository.GetImage(1713),
        ConfigRes.OutlineWindowId);
      ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
        ObjectViewControl.ObjectViewControlCreator), SR.ObjectViewWindow,
        ServiceManager.ImageRepository.GetImage(137),
        ConfigRes.ObjectViewWindowId);
      ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(
        FindObjectResultsControl.FindObjectControlCreator), SR.FindObjectResultsCaption, 
        ServiceManager.ImageRepository.GetImage(304),
        ConfigRes.FindObjectResultsWindowId);
      ModuleManager modules = ServiceManager.Modules as ModuleManager;
      // Only the factory is registered with a live module instance; the other modules pass null.
      modules.RegisterModule(((IModule) mainForm.Factory).Info, (IModule)mainForm.Factory);
      modules.RegisterModule(WebBrowserUI.ModuleInfo, null);
      modules.RegisterModule(HelpUI.ModuleInfo, null);
      modules.RegisterModule(DebuggerUI.ModuleInfo, null);
      modules.RegisterModule(TextEditorUI.ModuleInfo, null);
      //  Setup UI
      StandardCommandBar.SetupUI(CommandTargetHelper.Default);
      StartPageControl.SetupUI(CommandTargetHelper.Default);
      DataConnectionService.SetupUI(CommandTargetHelper.Default);
      (ServiceManager.Explorer.HierarchyWindow as HierarchyControl).SetupUI();
      DebuggerUI.SetupUI();
      WebBrowserUI.SetupUI();
      HelpUI.SetupUI();
      TextEditorUI.SetupUI();
      DocumentUI.SetupUI();
      TableEditorUI.SetupUI();

      ((IModule)mainForm.Factory).SetupUI();
      ((IModuleServiceProvider)mainForm.Factory).PublishServices();
      ((IModule)mainForm.Factory).Attach();

      StoredCodeCommandBar.SetupUI(CommandTargetHelper.Default);
      DataViewCommands.SetupUI(CommandTargetHelper.Default);

      // The main menu is built only after all modules have added their commands.
      mainForm.SetupMainMenu();

      ShortcutManager shortcutManager = ServiceManager.CommandBars.ShortcutManager 
        as ShortcutManager;
      // Shortcuts are initialized once the commands they bind to exist.
      shortcutManager.Initialize();

      SplashForm.Update();
      DataConnectionService connectionService = ServiceManager.Connections as DataConnectionService;
      connectionService.LoadConnections();

      int layoutVersion;
      // A stored layout older than version 6 is replaced by the default layout and toolbar
      // positions. A newer one keeps its docking, regains its tabbed windows and has unusable help
      // windows hidden.
      if (mainForm.HasStoredLayout) {
        layoutVersion =  AppLayoutManager.LoadLayoutFromFile((JallaRel.DbTools.Controls.Docking.AppDockingManager)
          windowService.DockingManager, mainForm.barManager, mainForm.LayoutFileName);
        if (layoutVersion < 6) {
          AppLayoutManager.LoadDefaultLayout();
          (ServiceManager.CommandBars as AppCommandBarsService).SetToolbarsLayout();
        }
        else {
          windowService.RestoreTabbedWindows();
          Startup.HideUnnecessaryWindows();
        }
      }
      else {
        AppLayoutManager.LoadDefaultLayout();
        (ServiceManager.CommandBars as AppCommandBarsService).SetToolbarsLayout();
      }
      SplashForm.Update();
      (ServiceManager.CommandBars as AppCommandBarsService).UpdateCommands();
      // Blocks until the main form closes; only then is the form reference released and the tracer
      // closed.
      Application.Run(mainForm);
      mainForm = null;
      Tracer.Close();
      return;
    }

    /// <summary>
    /// Acts only when the help contents or index window is visible. It then asks for the HTML Help
    /// version, and a query failure is reported and treated as no support. Below version 2, all
    /// five help windows are hidden. The lookups assume each window id is already registered.
    /// </summary>
    public static void HideUnnecessaryWindows() {
      IToolWindow help1 = ServiceManager.Windows.FindToolWindow(ConfigRes.HelpContentsWindowId);
      IToolWindow help2 = ServiceManager.Windows.FindToolWindow(ConfigRes.HelpIndexWindowId);
      if (help1.Visible || help2.Visible) {
        bool htmlHelp = false;
        try {
          htmlHelp = ServiceManager.Help.HtmlHelpVersion >= 2;
        }
        catch (Exception e) {
          ServiceManager.HandleException(null, e);
          htmlHelp = false;
        }
        if (! htmlHelp) {
          help1.Visible = false;
          help2.Visible = false;
          ServiceManager.Windows.FindToolWindow(ConfigRes.HelpSearchWindowId).Visible = false;
          ServiceManager.Windows.FindToolWindow(ConfigRes.HelpSearchResultsWindowId).Visible = false;
          ServiceManager.Windows.FindToolWindow(ConfigRes.HelpIndexResultsWindowId).Visible = false;
        }
      }
    }
  }
}
