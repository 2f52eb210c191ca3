namespace JallaRel.DbTools.App
{
    using System;
    using System.IO;
    using System.Text;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Reflection;
    using System.Collections;
    using System.Diagnostics;
    using System.Resources;
    using System.Windows.Forms;
    using Crownwood.DotNetMagic.Docking;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using DevExpress.LookAndFeel;
    using DevExpress.XtraBars;
    using JallaRel.Common;
    using JallaRel.DbTools.Utils;
    using System.ComponentModel;
    using JallaRel.DbTools;
    using Utils;
    using JallaRel.DbTools.Projects;
    using JallaRel.DbTools.Data;

    /// <summary>
    /// MainFormBase
    /// </summary>
    public class MainFormBase : Form, IMainForm
    {
        /// <summary>
        /// Win32 activation message; its wParam is nonzero when the application gains activation
        /// and zero when it loses it, which WndProc maps to switching file-change events on or off.
        /// </summary>
        private const int WM_ACTIVATEAPP = 0x001C;
        /// <summary>
        /// Show command passed to ShowWindow to restore the form when it is minimized and a file
        /// arrives through WM_COPYDATA.
        /// </summary>
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Container disposed in Dispose; barManager is created without it in InitializeComponent,
        /// so it is disposed separately.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ToolTip toolTip;
        public BarAndDockingController barAndDockingController;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private Bar mainStatusBar;
        public BarManager barManager;
        public UserControl backgroundControl;
        public Panel dockingOuterControl;
        public Panel dockingInnerControl;
        private BarButtonItem barButtonItemOpenFile;
        /// <summary>
        /// Assigned from ServiceManager.Windows in the Load handler and null before that, so drop
        /// handling in WndProc, the Window menu refresh and the Closing handler depend on Load
        /// having run.
        /// </summary>
        private IAppWindowService windowService;
        /// <summary>
        /// One delegate instance shared by every view item that SetupViewMenu creates.
        /// </summary>
        private ItemClickEventHandler viewCmdItemClickEventHandler;
        /// <summary>
        /// Items for the active document's views, inserted as the first links of the View menu;
        /// ClearViewMenu and ViewMenu_Popup address links 0..Count-1, so this list must match those
        /// leading links in count and order.
        /// </summary>
        private ArrayList viewCmdItems = new ArrayList();
        protected IDatabaseProviderObjectFactory factory;
        private string captionBase;
        /// <summary>
        /// Set to false by the first Idle event so that the MRU menus are built and the startup
        /// action runs only once.
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// Makes OnClosed run its body once, so window info is not saved and services are not
        /// removed a second time.
        /// </summary>
        private bool isClosed = false;
        /// <summary>
        /// Holds the absolute path under ApplicationData once the constructor has run; it stays
        /// null when the globals have no config folder entry, and LayoutFileName then returns an
        /// empty string.
        /// </summary>
        private string baseSettingsFolder = null;
        /// <summary>
        /// Path passed by the creator; the parameterless constructor passes an empty string, which
        /// the first Idle event treats as no file.
        /// </summary>
        private string fileNameToOpen;
        /// <summary>
        /// Numbered Window-menu check items in window-stack order, reused, trimmed or extended by
        /// UpdateWindowCmdMenuItems each time the menu opens.
        /// </summary>
        private ArrayList windowCmdItems = new ArrayList();
        /// <summary>
        /// Filled from the registry in the Load handler; every change rebuilds its menu entries and
        /// saves it again through MruList_Changed.
        /// </summary>
        private MruList recentFilesList = new MruList();
        /// <summary>
        /// Same life cycle as recentFilesList; its DefaultValue also holds, as text, the index of
        /// the project that was open at exit.
        /// </summary>
        private MruList recentProjectsList = new MruList();

        /// <summary>
        /// Creates a new MainFormBase without a file to open.
        /// </summary>
        public MainFormBase() : this("")
        {
        }

        /// <summary>
        /// Creates a new MainFormBase passing a file to open.
        /// </summary>
        /// <param name="fileNameToOpen">The file to open, or null, if there's no file to open.</param>
        public MainFormBase(string fileNameToOpen)
        {
            // The ID returned here is passed to Tracer.Leave at the end of the constructor to
            // close this trace scope.
            int tracerID = Tracer.Enter("MainFormBase");
            this.fileNameToOpen = fileNameToOpen;

            // Must precede InitializeStatusBar, which sets text on the status bar created here.
            InitializeComponent();
            InitializeStatusBar();
            
            this.Font = WinUtils.FontTahoma;
            Tracer.WriteInfoLine("InitializeComponent complete");

            // In the designer, stops before anything that needs the running application's
            // services, resources or settings folder.
            if (DesignMode) return;

            this.barManager.Images = ServiceManager.ImageRepository.Images;
            barManager.UseF10KeyForMenu = false;

            // The icon is read from a manifest resource named App.ico in the assembly of the
            // runtime type, so a derived form in another assembly must embed that resource itself.
            this.Icon = new Icon(GetType().Assembly.GetManifestResourceStream("App.ico"));
            // Multiplying before dividing keeps integer precision: a 1920 x 1040 working area
            // gives a 1536 x 832 form, while 80 / 100 evaluated first would give zero.
            this.Width = Screen.PrimaryScreen.WorkingArea.Width  * 80 / 100;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height * 80 / 100;

            Tracer.WriteInfoLine("Form state loaded");

            // The globals hold a folder name relative to ApplicationData; it is replaced by the
            // absolute path below so later readers of the same entry get the full path.
            baseSettingsFolder = ServiceManager.Globals[ConfigRes.ConfigFolder] as string;
            if (baseSettingsFolder != null)
            {
                // For a config folder entry of "Tool\Settings" this yields the roaming
                // ApplicationData folder combined with "Tool\Settings", created on the spot if
                // missing.
                baseSettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), baseSettingsFolder);
                ServiceManager.Globals[ConfigRes.ConfigFolder] = baseSettingsFolder;
                if (!Directory.Exists(baseSettingsFolder))
                {
                    Directory.CreateDirectory(baseSettingsFolder);
                }
            }

            // Both lists are configured before the Load handler fills them from the registry.
            recentFilesList.IgnoreCase = true;
            recentProjectsList.IgnoreCase = true;

            // Application.Idle is a static event that keeps this form referenced; OnClosed removes
            // the handler again.
            Application.Idle += new EventHandler(MainFormBase_Idle);

            SetStyle(ControlStyles.DoubleBuffer, true);
            // Created once so every view item can share it and ClearViewMenu's removals don't need
            // a handler reference.
            viewCmdItemClickEventHandler = new ItemClickEventHandler(ViewMenu_ItemClick);

            // Refreshes the splash screen, which stays up until the Load handler hides it.
            SplashForm.Update();
            Tracer.Leave(tracerID);
        }

        /// <summary>
        /// barManager is not part of components, so it is disposed here and set to null so a
        /// repeated Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (barManager != null)
                {
                    barManager.Dispose();
                    barManager = null;
                }

                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Recent files list, shared with code in the same assembly; changes to it rebuild the
        /// menus and save to the registry.
        /// </summary>
        internal MruList RecentFiles
        {
            get { return recentFilesList; }
        }

        internal MruList RecentProjects
        {
            get { return recentProjectsList; }
        }

        /// <summary>
        /// Gets the App specific implementation of
        /// IDatabaseProviderObjectFactory.
        /// </summary>
        public IDatabaseProviderObjectFactory Factory
        {
            get { return factory; }
        }

        /// <summary>
        /// Gets a value indicating whether the form has
        /// a previously stored form and toolwindow layout.
        /// </summary>
        public bool HasStoredLayout
        {
            get
            {
                // Without a settings folder LayoutFileName is empty, and File.Exists returns false
                // for an empty path, so no layout counts as stored.
                return File.Exists(LayoutFileName);
            }
        }

        /// <summary>
        /// Gets the file name of the xml file that stores the form and toolwindow
        /// layout information.
        /// </summary>
        public string LayoutFileName
        {
            get
            {
                if (baseSettingsFolder != null)
                {
                    // The layout file that MainForm_Closing writes through
                    // AppLayoutManager.SaveLayoutToFile.
                    return Path.Combine(baseSettingsFolder, "Layout.xml");
                }
                return "";
            }
        }

        protected string CaptionBase
        {
            get { return captionBase; }
            // Assigning the base caption rebuilds the window title at once.
            set 
            { 
                captionBase = value;
                UpdateMainFormCaption();
            }
        }

        /// <summary>
        /// Each call adds another subscription to every one of these events, so it is run once,
        /// after the project and document services are available.
        /// </summary>
        public void InitializeEventHandlers()
        {
            ServiceManager.ProjectManager.ProjectAdded += ProjectManager_ProjectAdded;
            ServiceManager.ProjectManager.ProjectRemoved += ProjectManager_ProjectRemoved;
            ServiceManager.ProjectManager.ProjectSaved += ProjectManager_ProjectSaved;
            ServiceManager.Documents.DocumentSaved += Documents_DocumentSaved;
            ServiceManager.Documents.DocumentClosing += Documents_DocumentClosing;
        }

        /// <summary>
        /// Sorts bars and categories by their ToString text, hooks the Window, Toolbars and View
        /// popups, adds a Toolbars entry per toolbar and turns Open File into a drop-down; it has
        /// to run before the first Idle event, because AddMruMenu and ClearMruMenu cast
        /// barButtonItemOpenFile's drop-down.
        /// </summary>
        public virtual void SetupMainMenu()
        {
            IComparer itemsComparer = new ObjectToStringComparer();

            barManager.Bars.Sort(itemsComparer);
            barManager.Categories.Sort(itemsComparer);

            AppMenuBar windowMenuBar = ServiceManager.CommandBars[ConfigRes.WindowMenuBar] as AppMenuBar;
            ((BarSubItem)windowMenuBar.NativeItem).Popup += new EventHandler(UpdateWindowCmdMenuItems);

            AppMenuBar toolbarsMenuBar = ServiceManager.CommandBars[ConfigRes.ViewToolbarsMenuBar] as AppMenuBar;
            ((BarSubItem)toolbarsMenuBar.NativeItem).Popup += new EventHandler(SetupToolWindowsMenu);

            foreach (Bar toolbar in barManager.Bars)
            {
                // Hidden bars, such as the status bar created hidden in InitializeComponent, get
                // no Toolbars menu entry.
                if (toolbar.OptionsBar.Hidden)
                {
                    continue;
                }
                // The main menu bar cannot be toggled from the Toolbars menu.
                if (toolbar.IsMainMenu)
                {
                    continue;
                }

                AddToolbarToMenu(toolbar);
            }

            // The popup attached here starts empty; AddMruMenu later fills it with recent projects
            // and then recent files.
            barButtonItemOpenFile = (BarButtonItem)barManager.Items[ConfigRes.CmdOpenFile];
            barButtonItemOpenFile.DropDownControl = new PopupMenu(barManager);
            barButtonItemOpenFile.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;

            AppMenuBar viewMenuBar = ServiceManager.CommandBars[ConfigRes.ViewMenuBar] as AppMenuBar;
            ((BarSubItem)viewMenuBar.NativeItem).Popup += new EventHandler(ViewMenu_Popup);
        }

        /// <summary>
        /// Builds "project - base [Debugging] - active item" from the parts that apply; for
        /// example, project Sales, base Tool and a modified active document Orders.sql give "Sales
        /// - Tool - Orders.sql*".
        /// </summary>
        public void UpdateMainFormCaption()
        {
            StringBuilder captionBuilder = new StringBuilder(256);
            // Every service is checked with IsServiceLoaded before use, so the caption can be
            // built while services are still missing during startup or being removed at shutdown.
            if (ServiceManager.IsServiceLoaded(typeof(IProjectService)))
            {
                IProject project = ServiceManager.ProjectManager.CurrentProject;
                if (project != null)
                {
                    captionBuilder.Append(project.Name);
                    captionBuilder.Append(" - ");
                }
            }

            captionBuilder.Append(captionBase);

            if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.HasDebugSession)
            {
                captionBuilder.Append(" [Debugging]");
            }

            bool captionHandled = false;
            if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
            {
                // When the last-accessed tab group's Tag is a tool window, its caption is shown
                // and the active document part is skipped.
                Control TabGroup = ((Crownwood.DotNetMagic.Controls.TabbedGroups)((AppWindowService)ServiceManager.Windows).DocumentManager).GetLastAccessedLeaf();
                if (TabGroup != null && TabGroup.Tag is IToolWindow)
                {
                    captionBuilder.Append(" - " + ((IToolWindow)TabGroup.Tag).Caption);
                    captionHandled = true;
                }
            }

            // The document part is used only when no tool window caption was added above.
            if (ServiceManager.IsServiceLoaded(typeof(IDocumentService)) && !captionHandled)
            {
                IDocument CurrentDocument = ServiceManager.Documents.ActiveDocument;
                if (CurrentDocument != null)
                {
                    captionBuilder.Append(" - ");
                    if (CurrentDocument.Name != "")
                    {
                        captionBuilder.Append(CurrentDocument.Name);
                        // The read-only marker follows the name, separated by one space.
                        if (CurrentDocument.ReadOnly)
                        {
                            captionBuilder.Append(' ');
						    captionBuilder.Append(SR.CaptionReadOnly);
                        }
                    }
                    else
                    {
                        captionBuilder.Append(CurrentDocument.Name);
                    }


                    // A trailing asterisk marks a document with unsaved changes, named or not.
                    if (CurrentDocument.Modified)
                    {
                        captionBuilder.Append('*');
                    }
                }
            }

            // Assigning Text updates the title bar in one step with the finished string.
            Text = captionBuilder.ToString();
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // A file path sent by another process: handled only when wParam carries this
                // process's ID and an editor provider exists; otherwise the message goes on to
                // base.WndProc.
                case NativeMethods.WM_COPYDATA:
                {
                    Process process = Process.GetCurrentProcess();
                    if ((process.Id == (int)m.WParam) && (StandardCommandBar.Provider != null))
                    {
                        NativeMethods.COPYDATASTRUCT cds = new NativeMethods.COPYDATASTRUCT();
                        try
                        {
                            // The structure and the bytes it points to are read during the
                            // message, copying cbData bytes into a managed buffer before anything
                            // else uses them.
                            cds = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.COPYDATASTRUCT));
                            if (cds.cbData > 0)
                            {
                                byte[] buffer = new byte[cds.cbData];
                                Marshal.Copy(cds.lpData, buffer, 0, cds.cbData);
                                MemoryStream mStrm = new MemoryStream(buffer);
                                BinaryFormatter formatter = new BinaryFormatter();
                                // The binder resolves only StringBuilder; any other type name
                                // throws SerializationException, which the catch below traces.
                                formatter.Binder = new StringBuilderBinder();
                                StringBuilder sb = (StringBuilder)formatter.Deserialize(mStrm);
                                // Result 1 reports the message as handled to the sender, even when
                                // the string turns out empty.
                                m.Result = new IntPtr(1);
                                string s = sb.ToString();
                                if (s != null && s != string.Empty)
                                {
                                    DocumentUtils.OpenFile(s, StandardCommandBar.Provider.Guid, true, null, null);
                                    // A minimized window is restored so the opened file is
                                    // visible.
                                    if (WindowState == FormWindowState.Minimized)
                                    {
                                        UnsafeNativeMethods.ShowWindow(Handle, SW_RESTORE);
                                    }
                                }                                
                                // Handled messages skip base.WndProc; when cbData is zero the code
                                // falls through to the break and the base call.
                                return;
                            }
                        }
                        catch (Exception ee)
                        {
                            Tracer.WriteException(ee);
                        }
                    }
                    break;
                }
                // wParam is the drop handle; DragQueryFile with index -1 returns the file count,
                // and with a null buffer it returns a name's length without the terminating zero.
                case NativeMethods.WM_DROPFILES:
                {
                    try
                    {
                        byte[] buffer = null;
                        int num = UnsafeNativeMethods.DragQueryFile(m.WParam, -1, null, 0);
                        for (int i = 0; i < num; i++)
                        {
                            // One extra byte holds the terminating zero that DragQueryFile writes.
                            int cch = UnsafeNativeMethods.DragQueryFile(m.WParam, i, null, 0) + 1;
                            buffer = new byte[cch];
                            UnsafeNativeMethods.DragQueryFile(m.WParam, i, buffer, cch);
                            // The ANSI bytes are decoded and the last character, the terminator,
                            // is cut: for C:\a.sql cch is 9 and Substring keeps the first 8
                            // characters.
                            string @string = Encoding.Default.GetString(buffer).Substring(0, buffer.Length - 1);
                            // Paths that are not existing files, folders among them, are skipped.
                            if (File.Exists(@string))
                            {
                                // see if the file should be dropped onto some window
                                DragDropEffects effect = DragDropEffects.None;
                                // The first created tool window whose hosted control is a
                                // hierarchy drop target and contains the cursor receives the path
                                // as text data; the loop stops there.
                                foreach (IWindow window in windowService)
                                {
                                    IToolWindow toolWindow = window as IToolWindow;
                                    if (toolWindow != null)
                                    {
                                        if (toolWindow.IsControlCreated && toolWindow.HostedControl is IHierarchyDropTarget)
                                        {
                                            Point p = Cursor.Position;
                                            p = toolWindow.HostedControl.PointToClient(p);
                                            // The cursor position is mapped into the hosted
                                            // control's client coordinates before the bounds test.
                                            if (toolWindow.HostedControl.Bounds.Contains(p))
                                            {
                                                ((IHierarchyDropTarget)toolWindow.HostedControl).Drop(new DataObject(DataFormats.Text, @string), 0, null, null, out effect);
                                                break;
                                            }
                                        }
                                    }
                                }

                                // When no window took the file, or the effect stayed None, it is
                                // opened in the editor if a provider exists.
                                if (effect == DragDropEffects.None && (StandardCommandBar.Provider != null))
                                {
                                    // the file wasn't dropped onto any window, open it on the editor.
                                    DocumentUtils.OpenFile(@string, StandardCommandBar.Provider.Guid, true, null, null);
                                }
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        // Any failure is shown to the user; files after the failing one in this
                        // drop are not processed.
                        ServiceManager.Messages.ShowError(this, ee);
                    }
                    finally
                    {
                        // Releases the drop handle in every case, including after an exception.
                        UnsafeNativeMethods.DragFinish(m.WParam);
                    }
                    break;
                }
                case WM_ACTIVATEAPP:
                {
                    if (ServiceManager.IsServiceLoaded(typeof(IFileChangeService)))
                    {
                        // File-change events are raised only while the application is active.
                        ServiceManager.FileChange.EnableRaisingEvents = ((IntPtr)m.WParam).ToInt32() != 0;
                    }
                    break;
                }
            }
            // An ObjectDisposedException from default processing is traced and not rethrown.
            try
            {
                base.WndProc(ref m);
            }
            catch (ObjectDisposedException ee)
            {
                Tracer.WriteException(ee);
            }
        }

        protected override void CreateHandle()
        {
            // DragAcceptFiles needs the window handle, so it comes after base.CreateHandle; it
            // makes the form receive WM_DROPFILES.
            base.CreateHandle();
            UnsafeNativeMethods.DragAcceptFiles(Handle, true);

            // The product key is joined without a separator, so it ends in a backslash; OnClosed
            // saves under the same path.
            RegUtils.LoadRegistryWindowInfo((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Windows\MainForm", this, LayoutInfo.All);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Wraps the new handle so other services can use the main form as an owner window.
            ServiceManager.MainWindow = new Win32Window(Handle);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            try
            {
                // Keeps only string formats and places them back with copy set to true, so that
                // text copied from the application stays on the clipboard once the window is gone.
                IDataObject dataObject = Clipboard.GetDataObject();
                if (dataObject != null)
                {
                    string[] dataObjectFormats = dataObject.GetFormats();
                    DataObject newDataObject = new DataObject();
                    foreach (string format in dataObjectFormats)
                    {
                        object o = dataObject.GetData(format);
                        if (o is string)
                        {
                            newDataObject.SetData(format, o);
                        }
                    }
                    Clipboard.SetDataObject(newDataObject, true);
                }
            }
            catch (ExternalException ee)
            {
                Tracer.WriteException(ee);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Gives every bar item a fresh ID before base.OnLoad raises Load, so the Load handler
            // and later added items start from unique IDs.
            foreach (BarItem item in barManager.Items)
            {
                item.Id = barManager.GetNewItemId();
            }
            base.OnLoad(e);
        }

        protected override void OnHelpRequested(HelpEventArgs e)
        {
            // F1 opens the browser service and marks the request handled.
            IWebBrowserService webBrowser = (IWebBrowserService)ServiceManager.GetService(typeof(IWebBrowserService));
            webBrowser.ShowBrowser();
            e.Handled = true;
            base.OnHelpRequested(e);
        }
        
        protected override void OnClosed(System.EventArgs e)
        {
            // The flag is set before base.OnClosed so the body cannot run again if OnClosed is
            // reached a second time.
            if (isClosed) return;
            isClosed = true;
            base.OnClosed(e);

            // Window placement is saved before the form is hidden and before services are removed,
            // as the product key comes from the globals.
            RegUtils.SaveRegistryWindowInfo((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Windows\MainForm", this, LayoutInfo.All);

            // fix display problem after closing the app.
            Visible = false;

            // Remove also our Idle handler!
            Application.Idle -= new EventHandler(MainFormBase_Idle);

            // Runs last, after the registry write and the Idle handler removal.
            ServiceManager.RemoveAllServices();
        }


        /// <summary>
        /// Adds a check item for the toolbar just above the last existing entry of View &gt;
        /// Toolbars, so that submenu must already hold at least one link; the check state reflects
        /// the toolbar's visibility at creation and SetupToolWindowsMenu refreshes it.
        /// </summary>
        protected void AddToolbarToMenu(Bar toolbar)
        {
            BarSubItem viewToolbarsItem = (ServiceManager.CommandBars[ConfigRes.ViewToolbarsMenuBar] as AppMenuBar).NativeItem as BarSubItem;

            // The item is registered with barManager and carries the toolbar in Tag, which
            // ToolBarMenu_ItemClick and SetupToolWindowsMenu read back.
            BarCheckItem item = new BarCheckItem(barManager, toolbar.Visible);
            item.Name = "ToolBarMenu_" + toolbar.BarName;
            item.Tag = toolbar;
            item.Caption = toolbar.Text;
            item.Visibility = BarItemVisibility.OnlyInRuntime;
            item.ItemClick += new ItemClickEventHandler(this.ToolBarMenu_ItemClick);

            // The link of the current last persisted entry marks the insertion point.
            LinkPersistInfo LPI = viewToolbarsItem.LinksPersistInfo [viewToolbarsItem.LinksPersistInfo.Count - 1];
            viewToolbarsItem.InsertItem(LPI.Link, item);
        }

        private BarCustomizationForm CreateCustomizationForm()
        {
            // Used by the bar manager's CreateCustomizationForm event.
            BarCustomizationForm barCustomization = new BarCustomizationForm();
            barCustomization.Init(barManager);
            return barCustomization;
        }

        /// <summary>
        /// Mirrors up to WindowMenuItemsCount windows of the window stack as numbered check items;
        /// for a limit of 9, 4 windows and 6 existing items, items 4 and 5 are removed, items 0 to
        /// 3 are relabeled, none are added, and item 0 is checked.
        /// </summary>
        private void UpdateWindowCmdMenuItems()
        {
            int total = ((OptionService)ServiceManager.Options).WindowMenuItemsCount;
            IWindow[] Windows = windowService.GetWindowStack();
            int totalItems;
            // totalItems is the smaller of the option value and the stack length.
            if (Windows.Length > total)
            {
                totalItems = total;
            }
            else
            {
                totalItems = Windows.Length;
            }

            // delete extra milestone menu items
            while (windowCmdItems.Count > totalItems)
            {
                // Always removes the item at index totalItems, since each removal shifts the rest
                // down.
                barManager.Items.Remove((BarItem)windowCmdItems[totalItems]);
                windowCmdItems.RemoveAt(totalItems);
            }
            
            // update names, essentially the same code that adds menu items
            BarCheckItem item;
            // Existing items are relabeled and retagged for the current stack order and unchecked;
            // only the first is checked again below.
            for (int x = 0; x < windowCmdItems.Count; x++)
            {
                item = (BarCheckItem)windowCmdItems[x];
                item.Caption = string.Format("&{0} {1}", x+1, Windows[x].Caption);
                item.Tag = Windows[x];
                item.Checked = false;
            }

            BarSubItem windowsCmdMenuItem = (ServiceManager.CommandBars[ConfigRes.WindowMenuBar] as AppMenuBar).NativeItem as BarSubItem;

            // locate the "Windows..." menu item.
            BarItemLink windowsItemLink = null;
            // New items are inserted before the Windows... link; each insert goes before the same
            // link, so they stay in ascending order above it.
            foreach (BarItemLink itemLink in windowsCmdMenuItem.ItemLinks)
            {
                if (itemLink.Item.Name == ConfigRes.CmdWindowWindows)
                {
                    windowsItemLink = itemLink;
                    break;
                }
            }
            // The fallback indexes the last link, so the Window menu must not be empty here.
            if (windowsItemLink == null)
            {
                // No "Windows..." menu item, try to locate the default position (last item).
                windowsItemLink = windowsCmdMenuItem.ItemLinks[windowsCmdMenuItem.ItemLinks.Count-1];
            }
            // add new milestone menu items
            for (int x = windowCmdItems.Count; x < totalItems; x++)
            {
                item = new BarCheckItem(barManager);
                item.Caption = string.Format("&{0} {1}", x+1, Windows[x].Caption);
                item.Tag = Windows[x];
                item.Visibility = BarItemVisibility.OnlyInRuntime;
                item.ItemClick += new ItemClickEventHandler(this.WindowCmdItem_ItemClick);
                windowsCmdMenuItem.InsertItem(windowsItemLink, item);

                windowCmdItems.Add(item);
            }

            if (windowCmdItems.Count > 0)
            {
                // The first item is the top of the window stack; it gets the separator above the
                // list and the check mark.
                item = (BarCheckItem)windowCmdItems[0];
                ((BarItemLink)item.Links[0]).BeginGroup = true;
                item.Checked = true;
            }

            // With no window items, the separator moves to the Windows... link instead.
            windowsItemLink.BeginGroup = (windowCmdItems.Count == 0);
        }

        /// <summary>
        /// Opens the project whose index was stored as text in DefaultValue at exit; "2" opens
        /// ItemList[2], while text that is not a number, a negative index or one past the end opens
        /// nothing.
        /// </summary>
        private void MRU_Changed()
        {
            if(recentProjectsList.ItemList.Count > 0)
            {
                int defaultProjectIndex = -1;
                
                if (!MiscUtils.IsEmpty(recentProjectsList.DefaultValue))
                {
                    try
                    {
                        defaultProjectIndex = Convert.ToInt32(recentProjectsList.DefaultValue);
                    }
                    catch
                    {
                        defaultProjectIndex = -1;
                    }
                }
                // The range check covers a list that shrank since the index was saved.
                if (defaultProjectIndex > -1 && 
                    defaultProjectIndex < recentProjectsList.ItemList.Count)
                {
                    string projectName = recentProjectsList.ItemList[defaultProjectIndex];
                    // A project file that no longer exists is skipped without a message.
                    if (File.Exists(projectName))
                    {
                        ((ProjectManager)ServiceManager.ProjectManager).OpenProject(projectName);
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds one list's entries in its File submenu and in the Open File popup, capped at
        /// MruItemsCount; project entries sit at the start of the popup and file entries follow,
        /// the first file link starting a group.
        /// </summary>
        private void AddMruMenu(MruList list)
        {
            BarSubItem cmd1 = (ServiceManager.CommandBars[ConfigRes.FileRecentFilesMenuBar] as AppMenuBar).NativeItem as BarSubItem;
            BarSubItem cmd2 = (ServiceManager.CommandBars[ConfigRes.FileRecentProjectsMenuBar] as AppMenuBar).NativeItem as BarSubItem;

            // The old entries go first so the removal loops in ClearMruMenu see the previous
            // layout.
            ClearMruMenu(list);

            list.MaxCount = ((OptionService)ServiceManager.Options).MruItemsCount;

            PopupMenu popupMenu = (PopupMenu)barButtonItemOpenFile.DropDownControl;
            // numItems is the smaller of list size and MaxCount.
            int numItems = list.ItemList.Count > list.MaxCount ? list.MaxCount : list.ItemList.Count;

            int projIndex = 0;
            int menuIndex = 0;
            for (int i = 0; i < numItems; i++)
            {
                string item = list.ItemList[i];
                // The open project's own path is left out of the list and projIndex shifts the
                // popup positions of later projects by one.
                if (list == recentProjectsList && ServiceManager.ProjectManager.CurrentProject != null &&
                                    item == ServiceManager.ProjectManager.CurrentProject.ProjectPath)
                {
                    projIndex = 1;
                }
                else
                {
                    menuIndex++;
                
                    BarButtonItem barItem = new BarButtonItem();
                    barManager.Items.Add(barItem);

                    // The menu number counts only entries shown, so skipping the current project
                    // leaves no gap; Name keeps the full path that the click handlers open.
                    barItem.Caption = string.Format("&{0} {1}", menuIndex, FileUtils.GetShortPath(FileUtils.DuplicateMnemonicChar(item)));
                    barItem.Id = barManager.GetNewItemId();
                    barItem.Hint = item;
                    barItem.Name = item;

                    if (list == recentFilesList)
                    {
                        barItem.ItemClick += new ItemClickEventHandler(this.MruCmdItem_ItemClick);
                        cmd1.AddItem(barItem);

                        BarItemLink barItemLink = popupMenu.AddItem(barItem);
                        // Marks the first recent file as the start of a group after the projects.
                        barItemLink.BeginGroup = (i == 0);
                    }
                    else
                    {
                        barItem.ItemClick += new ItemClickEventHandler(this.ProjectMruCmdItem_ItemClick);
                        cmd2.AddItem(barItem);

                        // Example: for projects A, B, C with B open, A goes to popup position 0
                        // and C to 2 - 1 = 1, keeping projects in list order ahead of the files;
                        // past the end of the popup an entry is appended.
                        if (popupMenu.ItemLinks.Count > i - projIndex)
                        {
                            popupMenu.InsertItem(popupMenu.ItemLinks[i - projIndex], 
                                barItem);
                        }
                        else
                        {
                            popupMenu.AddItem(barItem);
                        }
                    }
                    if (i + 1 == list.ItemList.Count) break;
                }
            }
            
            // The start page shows recent projects too, so it is refilled after their list
            // changes.
            if (list == recentProjectsList)
            {
                FillContentStartPage(false);
            }
        }

        /// <summary>
        /// Removes one list's entries from its File submenu and from the Open File popup, whose
        /// links are project entries followed by file entries, the first file link having
        /// BeginGroup set.
        /// </summary>
        private void ClearMruMenu(MruList list)
        {
            // remove all previous mru items
            BarSubItem cmd1;
            PopupMenu popupMenu = (PopupMenu)barButtonItemOpenFile.DropDownControl;

            BarItemLink barItemLink = null;

            // Files are removed from the end of the popup backward up to and including the link
            // that starts their group.
            if (list == recentFilesList)
            {
                cmd1 = (ServiceManager.CommandBars[ConfigRes.FileRecentFilesMenuBar] as AppMenuBar).NativeItem as BarSubItem;
                // With no recent files listed there is no group link, and the popup holds only
                // recent projects.
                for (int i = popupMenu.ItemLinks.Count - 1; i >= 0 && cmd1.ItemLinks.Count > 0; i--)
                {
                    // Items leave barManager.Items as well as the popup, so repeated rebuilds
                    // don't leave items behind.
                    barItemLink = popupMenu.ItemLinks[i];

                    barManager.Items.Remove(barItemLink.Item);
                    popupMenu.RemoveLink(barItemLink);
                    if (barItemLink.BeginGroup)
                    {
                        break;
                    }
                }
            }
            else
            {
                cmd1 = (ServiceManager.CommandBars[ConfigRes.FileRecentProjectsMenuBar] as AppMenuBar).NativeItem as BarSubItem;
                // Projects are removed from the front until the first file link, which begins the
                // group; with no files every link is removed.
                while (popupMenu.ItemLinks.Count > 0)
                {
                    barItemLink = popupMenu.ItemLinks[0];

                    if (barItemLink.BeginGroup)
                    {
                        break;
                    }
                    else
                    {
                        barManager.Items.Remove(barItemLink.Item);
                        popupMenu.RemoveLink(barItemLink);
                    }
                }
            }
            
            // Finally every entry in the matching File submenu is removed.
            while (cmd1.ItemLinks.Count > 0)
            {
                barItemLink = cmd1.ItemLinks[0];

                barManager.Items.Remove(barItemLink.Item);
                cmd1.RemoveLink(barItemLink);
            }
        }

        /// <summary>
        /// Saves one list under HKCU, product key plus "MRU Lists\", with the same value names that
        /// the Load handler reads back.
        /// </summary>
        private void SaveMRU(MruList list)
        {
            string registryEntryName;
            if (list == recentProjectsList)
            {
                registryEntryName = "Recent Projects";
            }
            else
            {
                registryEntryName = "Recent Files";
            }
            // CreateSubKey opens the key or creates it when missing; the finally block closes it
            // even if saving throws.
            RegistryKey mruKey = Registry.CurrentUser.CreateSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");
            try
            {
                list.SaveToRegistry(mruKey, registryEntryName);
            }
            finally
            {
                mruKey.Close();
            }
        }

        /// <summary>
        /// On document activation, refreshes the caption and, when the document has more than one
        /// view, adds one item per view at the top of the View menu; documents with a single view
        /// add none.
        /// </summary>
        private void SetupViewMenu(object sender, DocumentEventArgs e)
        {
            UpdateMainFormCaption();

            BarSubItem cmd = (ServiceManager.CommandBars[ConfigRes.ViewMenuBar] as AppMenuBar).NativeItem as BarSubItem;
            // BeginGroup is set on the current first link before the inserts, so the separator
            // ends up between the view items and the menu's own items.
            if (e.Document.Views.Count > 1)
            {
                ((BarItemLink)cmd.ItemLinks[0]).BeginGroup = true;

                int index = 0;
                foreach (IDocumentView view in e.Document.Views)
                {
                    BarButtonItem item = new BarButtonItem(barManager, view.Caption);
                    item.ItemClick += viewCmdItemClickEventHandler;
                    item.Tag = view;
                    // An ImageId of -1 means no image, so the item keeps its default image index.
                    if (view.ImageId != -1)
                    {
                        item.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(view.ImageId);
                    }

                    // Inserting view i before link i keeps the new items in view order.
                    cmd.InsertItem(((BarItemLink)cmd.ItemLinks[index]), item);
                    index++;

                    viewCmdItems.Add(item);
                }
            }
        }

        /// <summary>
        /// On document deactivation, removes as many leading View menu links as there are view
        /// items; when the last document closes the status text and caption are reset too.
        /// </summary>
        private void ClearViewMenu(object sender, DocumentEventArgs e)
        {
            if (ServiceManager.Documents.Count == 0)
            {
                ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
                UpdateMainFormCaption();
            }
            BarSubItem viewCommand = (ServiceManager.CommandBars[ConfigRes.ViewMenuBar] as AppMenuBar).NativeItem as BarSubItem;
            while (viewCmdItems.Count > 0)
            {
                viewCommand.RemoveLink((BarItemLink)viewCommand.ItemLinks[0]);
                viewCmdItems.RemoveAt(0);
            }
        }

        private void WindowCmdMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            ServiceManager.Commands.InvokeCommand((ICommand)e.Item.Tag);
        }

        /// <summary>
        /// The Tag holds the window set by UpdateWindowCmdMenuItems.
        /// </summary>
        private void WindowCmdItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            ((IWindow)e.Item.Tag).Activate();
        }

        private void ToolBarMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Toggles the toolbar stored in Tag and sets the check item's Down state to match.
            Bar bar = (Bar)e.Item.Tag;
            bar.Visible = !bar.Visible;
            ((BarCheckItem)e.Item).Down = bar.Visible;
        }

        private void ViewMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Makes the clicked view active in the active document's window; the items exist only
            // while a multi-view document is active.
            IDocumentWindow wndDoc = ServiceManager.Documents.ActiveDocument.Window;
            wndDoc.ActiveView = (IDocumentView)e.Item.Tag;
            wndDoc.Activate();
        }

        /// <summary>
        /// Rebuilds both MRU menus so a changed MruItemsCount takes effect.
        /// </summary>
        private void Options_OptionsChanged(object sender, EventArgs e)
        {
            AddMruMenu(recentFilesList);
            AddMruMenu(recentProjectsList);
        }

        /// <summary>
        /// Adds a Move to Project entry numbered after the existing links: with two links present
        /// the caption starts with "&amp;3".
        /// </summary>
        private void AddProjectMGItem(IProject project)
        {
            BarSubItem cmd = (ServiceManager.CommandBars[ConfigRes.CmdFileMoveToProject] as AppMenuBar).NativeItem as BarSubItem;
            
            BarButtonItem item = new BarButtonItem();
            barManager.Items.Add(item);

            string projectName = project.Name;

            item.Caption = string.Format("&{0} {1}", (cmd.ItemLinks.Count + 1), FileUtils.GetShortPath(projectName));
            item.Hint = projectName;
            item.Name = projectName;

            // The project in Tag is how ProjectManager_ProjectRemoved and
            // ProjectManager_ProjectSaved find this entry again.
            item.Tag = project;
            item.ItemClick += new ItemClickEventHandler(this.ProjectMGCmdItem_ItemClick);

            cmd.AddItem(item);
        }

        /// <summary>
        /// Updates the main form caption to reflect any changes that may have occured
        /// current project name, current document name, etc.
        /// </summary>
        public void UpdateCaption()
        {
            UpdateMainFormCaption();
        }

        public Control DockingOuterControl
        {
            get { return dockingOuterControl; }
        }

        public Control DockingInnerControl
        {
            get { return dockingInnerControl; }
        }

        public ContainerControl DockingContainer
        {
            get { return backgroundControl; }
        }

        // -------------------- Strict Designer Code, don't change manually ---------------------------------

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.mainStatusBar = new DevExpress.XtraBars.Bar();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.backgroundControl = new System.Windows.Forms.UserControl();
            this.dockingOuterControl = new System.Windows.Forms.Panel();
            this.dockingInnerControl = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.mainStatusBar});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.MaxItemId = 0;
            this.barManager.StatusBar = this.mainStatusBar;
            this.barManager.CreateCustomizationForm += new DevExpress.XtraBars.CreateCustomizationFormEventHandler(this.barManager_CreateCustomizationForm);
            this.barManager.CreateToolbar += new DevExpress.XtraBars.CreateToolbarEventHandler(this.barManager_CreateToolbar);
            this.barManager.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(this.barManager_ShortcutItemClick);
            // 
            // mainStatusBar
            // 
            this.mainStatusBar.BarName = "StatusBar";
            this.mainStatusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.mainStatusBar.DockCol = 0;
            this.mainStatusBar.DockRow = 0;
            this.mainStatusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.mainStatusBar.OptionsBar.AllowQuickCustomization = false;
            this.mainStatusBar.OptionsBar.DisableClose = true;
            this.mainStatusBar.OptionsBar.DisableCustomization = true;
            this.mainStatusBar.OptionsBar.DrawDragBorder = false;
            this.mainStatusBar.OptionsBar.DrawSizeGrip = true;
            this.mainStatusBar.OptionsBar.Hidden = true;
            this.mainStatusBar.OptionsBar.UseWholeRow = true;
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            this.barAndDockingController.PaintStyleName = "Office2003";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // backgroundControl
            // 
            this.backgroundControl.BackColor = System.Drawing.SystemColors.ControlDark;
            this.backgroundControl.Controls.Add(this.barDockControlLeft);
            this.backgroundControl.Controls.Add(this.barDockControlRight);
            this.backgroundControl.Controls.Add(this.barDockControlBottom);
            this.backgroundControl.Controls.Add(this.barDockControlTop);
            this.backgroundControl.Controls.Add(this.dockingInnerControl);
            this.backgroundControl.Controls.Add(this.dockingOuterControl);
            this.backgroundControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backgroundControl.Name = "backgroundControl";
            this.backgroundControl.TabIndex = 0;
            // 
            // dockingOuterControl
            // 
            this.dockingOuterControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockingOuterControl.Name = "dockingOuterControl";
            this.dockingOuterControl.Size = new System.Drawing.Size(792, 0);
            this.dockingOuterControl.TabIndex = 4;
            // 
            // dockingInnerControl
            // 
            this.dockingInnerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockingInnerControl.Name = "dockingInnerControl";
            this.dockingInnerControl.Size = new System.Drawing.Size(792, 573);
            this.dockingInnerControl.TabIndex = 5;
            // 
            // MainFormBase
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.backgroundControl);
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "MainFormBase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.MainFormBase_Load);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            this.ResumeLayout(false);

        }

        // --------------------------- End of strict designer code -----------------------------

        private void InitializeStatusBar()
        {
            // The status bar text comes from the resources.
            this.mainStatusBar.Text = AppRes.MainFormBase_statusBarText;
        }


        // ------------- Event Handlers ---------


        /// <summary>
        /// Perform first load startup actions (idle events).
        /// </summary>
        private void MainFormBase_Idle(object sender, EventArgs e)
        {
            // The flag is cleared before the work, so a later idle event can't repeat it.
            if (firstLoad)
            {
                firstLoad = false;
                AddMruMenu(recentFilesList);
                AddMruMenu(recentProjectsList);

                StartAction startAction = (StartAction)ServiceManager.Options.GetValue("StartupAction");
                bool setLastProject = (startAction == StartAction.LoadLastProject);

                // An empty file name shows the trial form; a given file that exists is opened and
                // suppresses reopening the last project; a given file that doesn't exist opens
                // nothing and still allows the last project.
                if (MiscUtils.IsEmpty(fileNameToOpen))
                {
                    TrialForm.Show();
                }

                else if (fileNameToOpen != null && File.Exists(fileNameToOpen))
                {
                    DocumentUtils.OpenFile(fileNameToOpen, StandardCommandBar.Provider.Guid, true, null, null);

                    setLastProject = false;
                }


                // Reopening the last project happens only for the LoadLastProject startup action.
                if (setLastProject)
                {
                    MRU_Changed();
                }

                // A new SQL editor is created for this startup action whether or not a file was
                // opened.
                if (startAction == StartAction.CreateNewSqlDoc)
                {
                    ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard);
                }
            }
        }

        /// <summary>
        /// perform actions right before the form is loaded.
        /// </summary>
        private void MainFormBase_Load(object sender, EventArgs e)
        {
            // In the designer no services exist, so nothing is hooked.
            if (DesignMode) return;

            // Every later use of windowService depends on this assignment.
            windowService = (IAppWindowService)ServiceManager.Windows;
            UpdateMainFormCaption();

            ServiceManager.Options.OptionsChanged += new EventHandler(Options_OptionsChanged);

            ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(SetupViewMenu);
            ServiceManager.Documents.DocumentDeactivated += new DocumentEventHandler(ClearViewMenu);

            ServiceManager.Explorer.HierarchyWindow.SelectionChanged += new EventHandler(HierarchyWindow_SelectionChanged);
            // The splash screen, refreshed by the constructor, closes here.
            SplashForm.Hide();

            // Writes a message to the outputwindow.
            ServiceManager.Output.OutputString("General", string.Format(SR.ApplicationStarted, DateTime.Now));

            // Resets the status text to the ready message.
            ServiceManager.StatusBar.SetText(GlossaryRes.Ready);

            OptionService options = (OptionService)ServiceManager.Options;
            AppStatusBarService statusBar = (AppStatusBarService)ServiceManager.StatusBar;
            // The status bar's visibility follows the saved option.
            statusBar.Visible = options.ShowStatusBar;

            // OpenSubKey returns null when the key doesn't exist yet, so on a first run both lists
            // stay empty.
            RegistryKey mruKey = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");
            if (mruKey != null)
            {
                // MaxCount is set before loading so each list is capped by the current option.
                recentFilesList.MaxCount = options.MruItemsCount;
                recentFilesList.LoadFromRegistry(mruKey, "Recent Files");

                recentProjectsList.MaxCount = options.MruItemsCount;
                recentProjectsList.LoadFromRegistry(mruKey, "Recent Projects");
                mruKey.Close();
            }
            // firstTime is true here; later refills from AddMruMenu pass false.
            FillContentStartPage(true);


            // Subscribed only after the registry load, so loading never reaches MruList_Changed.
            recentFilesList.MruListChanged += new MruList.MruListChangedEventHandler(MruList_Changed);
            recentProjectsList.MruListChanged += new MruList.MruListChangedEventHandler(MruList_Changed);

            // Activates the window the service reports as active so it has focus on startup.
            if (windowService.ActiveWindow != null)
            {
                windowService.ActiveWindow.Activate();
            }
        }

        /// <summary>
        /// Cancels the close when a debug session can't be ended, when the project refuses to close
        /// or when closing documents is declined; only after that is the project default stored and
        /// the layout saved.
        /// </summary>
        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.HasDebugSession)
            {
                // The debug session is ended here only when no project is open.
                if (!ServiceManager.IsServiceLoaded(typeof(IProjectService)) || ServiceManager.ProjectManager.CurrentProject == null)
                {
                    if (!ServiceManager.Debugger.TerminateDebugSession(true))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            DataConnectionComboBox.ToolWindowsClosing();
            // Brings the form forward before save prompts appear.
            Activate();
            
            // Close opened projects.
            string currentProjectPath = "";
            // The project path is read before CloseProject, since the default stored below refers
            // to the project open at exit.
            if (ServiceManager.ProjectManager.CurrentProject != null)
            {
                currentProjectPath = ServiceManager.ProjectManager.CurrentProject.ProjectPath;
            }

            // A refused project close or a declined document close cancels the whole close.
            if (ServiceManager.ProjectManager.CurrentProject == null || ((ProjectManager)ServiceManager.ProjectManager).CloseProject())
            {
                // Close opened documents.
                if (((DocumentService)ServiceManager.Documents).CloseAll(SaveChanges.PromptUser))
                {
                    // Example: with the open project at index 0 the default becomes "0"; with no
                    // project, IndexOf("") gives -1 and an earlier default is cleared; when there
                    // is neither, nothing is saved.
                    if (currentProjectPath != "" || !MiscUtils.IsEmpty(recentProjectsList.DefaultValue))
                    {
                        int projectIndex = recentProjectsList.IndexOf(currentProjectPath);
                        recentProjectsList.DefaultValue = projectIndex > -1 ? projectIndex.ToString() : "";
                        SaveMRU(recentProjectsList);
                    }

                    // The layout file is written into this folder below.
                    if (!Directory.Exists(baseSettingsFolder))
                    {
                        Directory.CreateDirectory(baseSettingsFolder);
                    }

                    IToolWindow windowToActivate = null;
                    StartAction startAction = (StartAction)ServiceManager.Options.GetValue("StartupAction");
                    // The start page is forced into tabbed form; it will come up expanded and
                    // active only for the Nothing startup action, otherwise hidden.
                    AppToolWindow startPageWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId) as AppToolWindow;
                    if (startPageWindow != null)
                    {
                        startPageWindow.ForceTabbedOnLoad = true;
                        if (startAction == StartAction.Nothing)
                        {
                            startPageWindow.DefaultVisibility = WindowVisibility.Expanded;
                            windowToActivate = startPageWindow;
                        }
                        else
                        {
                            startPageWindow.DefaultVisibility = WindowVisibility.Hidden;
                        }
                    }
                    // Without the start page, the window active now is stored as the one to
                    // activate, if it is an app tool window.
                    if (windowToActivate == null)
                    {
                        windowToActivate = windowService.ActiveWindow as IAppToolWindow;
                    }

                    // Lets the window service prepare its windows before the docking and bar
                    // layout is written to LayoutFileName.
                    windowService.PrepareToSave();
                    AppLayoutManager.SaveLayoutToFile((JallaRel.DbTools.Controls.Docking.AppDockingManager)windowService.DockingManager, 
                        barManager, LayoutFileName, windowToActivate);
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                e.Cancel = true;
                return;
            }

            ((DataConnectionService)ServiceManager.Connections).FinishPendingTransactions();
        }

        private void barManager_CreateCustomizationForm(object sender, CreateCustomizationFormEventArgs e)
        {
            // Supplies the customization form built around this barManager.
            e.CustomizationForm = CreateCustomizationForm();
        }

        private void barManager_CreateToolbar(object sender, CreateToolbarEventArgs e)
        {
            // Re-sorts bars only once the form is visible.
            if (Visible)
            {
                barManager.Bars.Sort(new ObjectToStringComparer());
            }
        }

        private void barManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
        {
            // Cancels every shortcut the bar manager would otherwise handle itself.
            e.Cancel = true;
        }

        /// <summary>
        /// On opening View &gt; Toolbars, syncs each toolbar check item with its bar's visibility,
        /// which may have changed outside this menu.
        /// </summary>
        private void SetupToolWindowsMenu(object sender, EventArgs e)
        {
            BarSubItem toolbarsItem = (ServiceManager.CommandBars[ConfigRes.ViewToolbarsMenuBar] as AppMenuBar).NativeItem as BarSubItem;

            for (int i = 0; i < toolbarsItem.ItemLinks.Count; i++)
            {
                BarItem item = toolbarsItem.ItemLinks[i].Item;
                if (item.Tag != null && item.Tag is Bar)
                {
                    ((BarCheckItem)item).Down = ((Bar)item.Tag).Visible;
                }
            }

        }

        /// <summary>
        /// Creates new window menus.
        /// </summary>
        private void UpdateWindowCmdMenuItems(object sender, EventArgs e)
        {
            // Popup handler wired in SetupMainMenu; rebuilds the numbered window items each time
            // the Window menu opens.
            UpdateWindowCmdMenuItems();
        }

        /// <summary>
        /// View captions can change after the items were created, so the leading links are
        /// relabeled from the active document's views on each popup.
        /// </summary>
        private void ViewMenu_Popup(object sender, EventArgs e)
        {
            BarSubItem cmd = (ServiceManager.CommandBars[ConfigRes.ViewMenuBar] as AppMenuBar).NativeItem as BarSubItem;
            IDocument CurrentDocument = ServiceManager.Documents.ActiveDocument;
            for (int i = 0; i < viewCmdItems.Count; i++)
            {
                ((BarItemLink)cmd.ItemLinks[i]).Caption = CurrentDocument.Views[i].Caption;
            }
        }

        /// <summary>
        /// A new, never-saved project gets no MRU entry; ProjectManager_ProjectSaved adds its path
        /// later. Every added project gets a Move to Project entry.
        /// </summary>
        private void ProjectManager_ProjectAdded(object sender, EventArgs e)
        {
            IProject CurrentProject = (IProject)sender;
            if (!((ProjectHierarchy)CurrentProject).IsNew)
            {
                string projectName = ((ProjectHierarchy)CurrentProject).ProjectPath;
                recentProjectsList.AddItem(projectName);
            }
            AddProjectMGItem(CurrentProject);

            UpdateMainFormCaption();
        }

        /// <summary>
        /// Rebuilding the project MRU lets the closed project, skipped while it was current, appear
        /// again; its Move to Project entry is found by the project in Tag.
        /// </summary>
        private void ProjectManager_ProjectRemoved(object sender, EventArgs e)
        {
            AddMruMenu(recentProjectsList);
            BarSubItem cmd = (ServiceManager.CommandBars[ConfigRes.CmdFileMoveToProject] as AppMenuBar).NativeItem as BarSubItem;
            foreach (BarItemLink itemLink in cmd.ItemLinks)
            {
                if (itemLink.Item.Tag == sender)
                {
                    barManager.Items.Remove(itemLink.Item);
                    cmd.RemoveLink(itemLink);
                    break;
                }
            }

            UpdateMainFormCaption();
        }

        /// <summary>
        /// Adds the saved path to the MRU and relabels the project's Move to Project entry, keeping
        /// its position number.
        /// </summary>
        private void ProjectManager_ProjectSaved(object sender, EventArgs e)
        {
            ProjectHierarchy CurrentProject = (ProjectHierarchy)sender;
            recentProjectsList.AddItem(CurrentProject.ProjectPath);

            BarSubItem cmd = (ServiceManager.CommandBars[ConfigRes.CmdFileMoveToProject] as AppMenuBar).NativeItem as BarSubItem;

            for (int i = 0; i < cmd.ItemLinks.Count; i++)
            {
                BarItem item = cmd.ItemLinks[i].Item;
                if (item.Tag == CurrentProject)
                {
                    string projectName = CurrentProject.Name;
                    item.Caption = string.Format("&{0} {1}", i + 1, FileUtils.GetShortPath(projectName));
                    item.Hint = projectName;
                    item.Name = projectName;
                    break;
                }
            }

            UpdateMainFormCaption();
        }

        private void MruCmdItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Entry names hold the full file path set by AddMruMenu.
            if (StandardCommandBar.Provider != null)
            {
                DocumentUtils.OpenFile(e.Item.Name, StandardCommandBar.Provider.Guid, false, null, null);
            }
        }

        private void ProjectMruCmdItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            BarItem item = e.Item;
            // For a missing project file the user is asked whether to drop it from the list; in
            // either case nothing is opened.
            if (!File.Exists(item.Name))
            {
                if (ServiceManager.Messages.AskQuestionFormatted(this, SR.InvalidRecentProject, item.Name))
                {
                    recentProjectsList.RemoveItem(item.Name);
                }
                return;
            }

            ((ProjectManager)ServiceManager.ProjectManager).OpenProject(item.Name);
        }

        /// <summary>
        /// Fills the Start Page window. This method also acts as a handler
        /// for when something changes on the MRU list.
        /// </summary>
        /// <param name="firstTime">When set to true, this method is called at the
        /// beginning of the application and the ToolWindow is not expanded.</param>
        private void FillContentStartPage(bool firstTime)
        {
            // The start page is filled only once its control exists.
            IToolWindow startPageWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.StartPageWindowId);
            if ((startPageWindow != null) && startPageWindow.IsControlCreated)
            {
                ((StartPage.StartPageControl)startPageWindow.HostedControl).FillContent(firstTime);
            }
        }

        /// <summary>
        /// Rebuilds the menus and saves the list that raised the change.
        /// </summary>
        private void MruList_Changed(object sender, EventArgs e)
        {
            AddMruMenu(sender as MruList);
            SaveMRU(sender as MruList);
        }

        private void HierarchyWindow_SelectionChanged(object sender, EventArgs e)
        {
            UpdateMainFormCaption();
        }

        /// <summary>
        /// Adds the currently active document to the currently selected project.
        /// </summary>
        private void ProjectMGCmdItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A database object document is linked into the project; any other document's file
            // goes to the project's first child node, and Move to Project is then hidden.
            ProjectHierarchy hier = e.Item.Tag as ProjectHierarchy;
            IDocument item = ServiceManager.Documents.ActiveDocument;
            try
            {
                if (item is IDbObjectDocument)
                {
                    hier.AddDbObjectLink(((IDbObjectDocument)item).DbObject);
                }
                else
                {
                    ProjectNode projectNode = hier.GetChild(null, 0) as ProjectNode;
                    projectNode.AddFileItem(item.FileName);
                    ServiceManager.Commands.FindCommand(ConfigRes.CmdFileMoveToProject, ConfigRes.GroupStandard).Visible = false;
                }
            }
            catch (Exception ee)
            {
                ServiceManager.Messages.ShowError(this, ee);
            }
        }

        /// <summary>
        /// Only saved documents with an existing file enter the recent files list.
        /// </summary>
        private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs e)
        {
            // Add the document to MRU list.
            string documentPath = e.Document.FileName;
            if (documentPath != "" && File.Exists(documentPath))
            {
                recentFilesList.AddItem(documentPath);
            }
        }

        private void Documents_DocumentClosing(object sender, DocumentEventArgs e)
        {
            // Only cancellable closes are handled; pending edits in a live Data view are saved,
            // and an OperationAbortedException from that save cancels the close.
            if (e is CancelDocumentEventArgs && e.Document != null)
            {
                try
                {
                    IDocumentView view = e.Document.Views[ConfigRes.Data];
                    if ((view != null) && (view.Control != null) && view.Control.IsHandleCreated && (!view.Control.IsDisposed) && (view.Control is DataViewControl))
                    {
                        DataViewControl dataView = (DataViewControl)view.Control;
                        dataView.SaveCachedChanges();
                    }
                }
                catch (OperationAbortedException)
                {
                    ((CancelDocumentEventArgs)e).Cancel = true;
                }
            }
        }

        /// <summary>
        /// Restricts the WM_COPYDATA deserialization to StringBuilder and throws for any other type
        /// name.
        /// </summary>
        private sealed class StringBuilderBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Compares only the full type name; the assembly name is ignored.
                if (typeName == typeof(StringBuilder).FullName)
                {
                    return typeof(StringBuilder);
                }
                throw new SerializationException("Unexpected type: " + typeName);
            }
        }
    }
}
