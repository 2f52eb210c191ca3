/*
 * Manages the application's tool windows and document tabs on top of a docking library: tool
 * windows dock around the main form, and documents, plus any tool window tabbed among them, live
 * in a lazily created tabbed group inside the docking area. Creation methods add each window to
 * the inherited collection, and docking and tab events feed back into the shared ActiveWindow. A
 * most-recently-used window stack drives Ctrl+Tab switching from the shortcut manager's key
 * events. BeginLayout and EndLayout bracket bulk layout changes: they pull tabbed tool windows out
 * of the docking manager, then put them back, with redraw and events suppressed in between.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using DevExpress.XtraBars;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools.App
{
    /// <summary>
    /// Summary description for AppWindowService.
    /// </summary>
    public class AppWindowService : WindowService, IAppWindowService
    {
        #region Fields
        /// <summary>
        /// Main form passed to the constructor, cast to IMainForm through the MainForm property and
        /// to Control when it needs focus or a handle.
        /// </summary>
        private Form mainForm;
        private BarManager barManager;
        private DockingManager dockingManager;
        /// <summary>
        /// Tabbed group that hosts document tabs; it stays null until CreateDocumentManager runs
        /// from the DocumentManager getter or CreateDocumentWindow.
        /// </summary>
        private TabbedGroups documentManager;
        private ToolTip toolTip;
        /// <summary>
        /// Last auto-hide state set or computed by AutoHideAll, and copied onto every newly created
        /// tool window.
        /// </summary>
        private bool autoHideAll;
        /// <summary>
        /// Tab under the mouse on the previous MouseMove, so the tooltip text is reset only when
        /// the hovered tab changes.
        /// </summary>
        private TabPage prevMouseMove;
        /// <summary>
        /// True while Ctrl is held, as tracked by the key handlers through ControlPressed.
        /// </summary>
        private bool useDocShortcut;
        /// <summary>
        /// While true, SaveDocumentStack leaves the stack order alone, so stepping through it with
        /// Ctrl+Tab does not reorder it mid-cycle.
        /// </summary>
        private bool suppStackSave;
        private MenuCommand miPog;
        private MenuCommand miSaveFileFromDocuments;
        private MenuCommand miFloat;
        private MenuCommand autoHideMenuItem;
        private MenuCommand miClose;
        /// <summary>
        /// Set during RestoreTabbedWindows so PageGotFocus ignores focus changes caused by
        /// re-adding tabs.
        /// </summary>
        private bool restoringTabbedWindows;
        private bool unloading;
        /// <summary>
        /// Window that was active when the outermost BeginLayout ran; EndLayout reactivates it.
        /// </summary>
        private IWindow layoutingWindow;
        private bool layoutingDocWindow;
        /// <summary>
        /// Nesting depth of BeginLayout calls; only the transitions between 0 and 1 do real work.
        /// </summary>
        private int layouting;
        private ImageList imageList;
        /// <summary>
        /// Windows in most-recent-first order of tab activation; it is created together with the
        /// document manager and is null before that.
        /// </summary>
        private ArrayList windowStack;
        /// <summary>
        /// Position in windowStack reached by the current Ctrl+Tab sequence; KeyUp resets it to 0
        /// once Ctrl is released.
        /// </summary>
        private int documentIndexShortCut;
        private Hashtable windowTable;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the docking manager on the main form's docking container and the tab context
        /// menu items, and hooks the handlers that Unload detaches.
        /// </summary>
        public AppWindowService(Form mainForm, BarManager barManager, JallaRel.DbTools.Controls.VisualStyle paintStyle, ToolTip toolTip)
            : base(paintStyle)
        {
            // The fields must be assigned first because the docking setup below reads MainForm,
            // which casts mainForm.
            this.mainForm = mainForm;
            this.barManager = barManager;
            this.toolTip = toolTip;

            // One 32-bit, 16x16 image list is shared with the docking manager for content icons.
            imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);

            // The docking manager attaches to the main form's docking container, with the inner
            // control as the area the docked windows surround; its style comes from the paint
            // style given to the base class.
            dockingManager = new StudioDockingManager(MainForm.DockingContainer, WinUtils.GetDotNetMagicStyle(paintStyle));
            dockingManager.InnerControl = MainForm.DockingInnerControl;
            dockingManager.OuterControl = MainForm.DockingOuterControl;
            dockingManager.ImageList = imageList;
            // These five handlers are the same ones Unload removes, so a new subscription here
            // needs a matching removal there.
            dockingManager.ContentHidden += dockingManager_ContentHidden;
            dockingManager.ControlDrawerAutoHide += dockingManager_ControlHidden;
            dockingManager.ActiveContentChanged += dockingManager_ActiveContentChanged;
            dockingManager.FloatingFormAdded += dockingManager_FloatingFormAdded;
            dockingManager.WindowStateChanged += dockingManager_WindowStateChanged;

            // Menu commands are built once here and inserted into each tab context menu in
            // documentManager_PageContextMenu.
            miPog = new MenuCommand(SR.FreezeView, new EventHandler(miPog_Click));
            miSaveFileFromDocuments = new MenuCommand(SR.SaveFileCmdText, new EventHandler(miSaveFile_Click));
            miFloat = new MenuCommand(SR.AppWindowService_Dockable, new EventHandler(miFloat_Click));
            miClose = new MenuCommand(SR.CloseCmdText, new EventHandler(miClose_Click));
            // Auto-hide from a tab menu first makes the active tab's tool window linkable, taking
            // it out of the document tabs, and then auto-hiding; the cast assumes the menu was
            // only offered for an AppToolWindow.
            autoHideMenuItem = new MenuCommand(SR.AppWindowService_AutoHide, delegate(object sender, EventArgs e)
            {
                AppToolWindow window = (AppToolWindow)documentManager.ActiveTab.Tag;
                window.Linkable = true;
                window.AutoHides = true;
            });

            // Keyboard events come from the command bar shortcut manager, which is how Ctrl
            // tracking and Alt forwarding see keys pressed anywhere in the app.
            ServiceManager.CommandBars.ShortcutManager.KeyDown += widnowService_KeyDown;
            ServiceManager.CommandBars.ShortcutManager.KeyUp += widnowService_KeyUp;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the window stored in the Tag of the selected tab of the active leaf, which may
        /// be a document or a tool window tabbed among documents; it is null before the document
        /// manager exists or when no leaf or tab is selected.
        /// </summary>
        public override IWindow ActiveDocumentWindow
        {
            get
            {
                if (documentManager != null && documentManager.ActiveLeaf != null)
                {
                    TabControl tabControl = documentManager.ActiveLeaf.TabControl;
                    if (tabControl != null && tabControl.SelectedTab != null)
                    {
                        return (IWindow)tabControl.SelectedTab.Tag;
                    }
                }
                return null;
            }
        }

        public bool AutoHideAll
        {
            // Recomputes the flag on each read: true only when no AppToolWindow in the list has
            // AutoHides off, so an empty list yields true. The result is also cached in the field.
            get
            {
                autoHideAll = true;
                for (int index = 0; index < InnerList.Count; index++)
                {
                    AppToolWindow appToolWindow = InnerList[index] as AppToolWindow;
                    if (appToolWindow != null && !appToolWindow.AutoHides)
                    {
                        autoHideAll = false;
                        break;
                    }
                }
                return autoHideAll;
            }
            set
            {
                // The setter compares against the cached field, so it only touches the windows
                // when the value differs from the last one read or written.
                if (autoHideAll != value)
                {
                    autoHideAll = value;
                    for (int index = 0; index < InnerList.Count; index++)
                    {
                        AppToolWindow appToolWindow = InnerList[index] as AppToolWindow;
                        if (appToolWindow != null)
                        {
                            appToolWindow.AutoHides = autoHideAll;
                        }
                    }
                    // Once everything auto-hides, activation moves to the active document window
                    // or, without one, to the main form.
                    if (autoHideAll)
                    {
                        ActivateWindow();
                    }
                }
            }
        }

        public object DockingManager
        {
            get { return dockingManager; }
        }

        public object DocumentManager
        {
            // The document manager and window stack are created lazily on first access.
            get
            {
                if (documentManager == null)
                {
                    CreateDocumentManager();
                }
                return documentManager;
            }
        }

        public override WindowsLayout Layout
        {
            get { return AppLayoutManager.Layout; }
            // Setting the layout also refreshes the main form caption.
            set
            {
                AppLayoutManager.Layout = value;
                Startup.mainForm.UpdateMainFormCaption();
            }
        }

        public ImageList ImageList
        {
            get { return imageList; }
        }

        public IMainForm MainForm
        {
            get { return (IMainForm)mainForm; }
        }

        /// <summary>
        /// Get the app is being unloaded or not
        /// </summary>
        public bool Unloading
        {
            get { return unloading; }
        }

        /// <summary>
        /// Get the window stack
        /// </summary>
        internal ArrayList WindowStack
        {
            get { return windowStack; }
        }

        /// <summary>
        /// Each change of the Ctrl state pushes the active tab to the front of the window stack, so
        /// releasing Ctrl after a Ctrl+Tab sequence records the chosen document as the most recent.
        /// </summary>
        bool ControlPressed
        {
            get { return useDocShortcut; }
            set
            {
                if (useDocShortcut != value)
                {
                    useDocShortcut = value;
                    SaveDocumentStack();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes every document without saving, then closes the visible tool windows that are
        /// tabbed in the document area (not linkable).
        /// </summary>
        public void CloseAllTabbedWindows()
        {
            ((DocumentService)ServiceManager.Documents).CloseAll(SaveChanges.Cancel);

            for (int i = 0; i < Count; i++)
            {
                AppToolWindow window = this[i] as AppToolWindow;
                if (window != null && !window.Linkable && window.Visible)
                {
                    // For a window linked to a previous or next window, the index is stepped back
                    // before Close so the same position is read again on the next pass.
                    if (window.PrevWindow != null || window.NextWindow != null)
                        i--;

                    window.Close();
                }
            }
        }

        /* The layouting algorithm is split in two parts because when closing all
         * tabbed MDI documents, and moving to browse mode, for example, it was generating
         * trouble because of:
         * 
         * 1) Taking the layout from the datasets
         * 2) Closing the documents
         * 3) Taking the layout again, from the datasets (since closing a document, now the
         * StoreLayout is called, since it's the active document)
         * 
         * BeginLayout should be called before Closing-All
         * EndLayout should be called after opening queries in Browse Mode, etc.
         */

        /// <summary>
        /// Begin a layout operation
        /// </summary>
        public void BeginLayout()
        {
            // Only the outermost call captures the active window and suppresses layout, redraw and
            // events; nested calls just increase the counter.
            if (layouting == 0)
            {
                layoutingWindow = ActiveWindow;
                // Remembers whether the active window was a visible document, because EndLayout
                // reactivates it on that basis even if its Visible state changes meanwhile.
                layoutingDocWindow = layoutingWindow is IDocumentWindow && layoutingWindow.Visible;

                // Don't update the window positions within Crownwood
                dockingManager.SuppressUpdateViewLayout++;

                // Tabbed tool windows are taken out of the document area before the layout work,
                // and RestoreTabbedWindows in EndLayout puts them back.
                CreatingWindowsFirstTime();

                // Don't redraw the main form while layouting windows (removing or creating,
                // changing the layout, etc).
                // http://msdn.microsoft.com/en-us/library/ms534901.aspx
                UnsafeNativeMethods.SendMessage(((Control)MainForm.DockingContainer).Handle, UnsafeNativeMethods.WM_SETREDRAW, 0, 0);

                // Events stay off until EndLayout, which turns them back on before its final
                // activation so that activation is reported.
                suppressEvents = true;
            }
            // Example: BeginLayout twice gives layouting 2; the first EndLayout brings it to 1 and
            // does nothing else, and the second reaches 0 and restores everything.
            layouting++;
        }

        /// <summary>
        /// End a layout operation
        /// </summary>
        public void EndLayout()
        {
            // The counter never goes below zero.
            if (layouting > 0)
                layouting--;

            if (layouting == 0)
            {
                // Tabbed windows are restored before reactivation so the remembered window is back
                // in the document area when it is activated.
                RestoreTabbedWindows();

                // The remembered window is reactivated while events are still suppressed.
                if (layoutingDocWindow || (layoutingWindow != null && layoutingWindow.Visible))
                    layoutingWindow.Activate();

                suppressEvents = false;
                // If something else became active during layout, it is activated again with events
                // on so listeners are told.
                if (ActiveWindow != null && ActiveWindow != layoutingWindow)
                    ActiveWindow.Activate();

                // This decrement and the redraw restore undo the increment and the redraw stop
                // done in BeginLayout; the invalidate repaints the whole form and its children.
                dockingManager.SuppressUpdateViewLayout--;
                // Allow the main form to redraw itself after the layouting operation is completed
                UnsafeNativeMethods.SendMessage(((Control)MainForm.DockingContainer).Handle, UnsafeNativeMethods.WM_SETREDRAW, 1, 0);
                (mainForm as Control).Invalidate(true);

                layoutingWindow = null;
            }
        }

        /// <summary>
        /// Restore all tabbed windows and MDI childs (documents)
        /// </summary>
        public void RestoreTabbedWindows()
        {
            // While this flag is set, tab focus events do not change ActiveWindow.
            restoringTabbedWindows = true;

            dockingManager.SuppressUpdateViewLayout++;

            for (int i = 0; i < Count; i++)
            {
                AppToolWindow window = this[i] as AppToolWindow;
                // Only windows that CreatingWindowsFirstTime marked as removed are put back as
                // tabs.
                if (window != null && window.Content.RemovedFromDockingManager)
                {
                    // The window is re-added as an invisible tab, then gets the visibility saved
                    // in its content.
                    window.SetTabbedInvisible();
                    window.Visible = window.Content.Visible;
                    // A visible window other than the active one moves to the end of the stack, so
                    // the restored tabs keep the order in which they are re-added, behind the
                    // windows already there.
                    if (window.Visible && ActiveWindow != window)
                    {
                        // Move to the end, to respect the old order
                        windowStack.Remove(window);
                        windowStack.Add(window);
                    }
                }
            }

            dockingManager.SuppressUpdateViewLayout--;

            restoringTabbedWindows = false;

            // Afterwards the hosted controls of the visible front tool windows are created.
            DeletingEraseAnywayDialog();
        }

        /// <summary>
        /// Prepare MDI childs (documents) and dockable windows to be saved in the
        /// studio solution (after saving layout call to SaveChanges.
        /// </summary>
        public void PrepareToSave()
        {
            // Closes windows whose default visibility is closed and every window linked to a
            // neighbour, then takes the remaining tabbed windows out of the docking manager.
            for (int i = 0; i < Count; i++)
            {
                AppToolWindow window = this[i] as AppToolWindow;
                if (window != null)
                {
                    bool shouldClose = window.DefaultVisibility == WindowVisibility.WindowClosed;
                    // Linked windows are always closed, and the index steps back so the same
                    // position is read again on the next pass.
                    if (window.PrevWindow != null || window.NextWindow != null)
                    {
                        i--;
                        shouldClose = true;
                    }

                    if (shouldClose)
                        window.Close();
                }
            }

            // This leaves each window's RemovedFromDockingManager and Content.Visible set as
            // CreatingWindowsFirstTime sets them before the layout is saved.
            CreatingWindowsFirstTime();
        }

        /// <summary>
        /// Method to be called before closing all MDI childs, to save their states
        /// </summary>
        public void RemoveTabbedWindows()
        {
            // Hides each tabbed tool window and clears its removal marker, so a later
            // RestoreTabbedWindows skips it.
            dockingManager.SuppressUpdateViewLayout++;
            for (int i = 0; i < Count; i++)
            {
                AppToolWindow window = this[i] as AppToolWindow;
                if (window != null && !window.Linkable)
                {
                    window.Visible = false;
                    window.Content.RemovedFromDockingManager = false;
                    window.Content.Visible = false;

                    // The window is parked as an invisible linkable window, outside the document
                    // tabs.
                    window.SetLinkableInvisible();
                }
            }
            dockingManager.SuppressUpdateViewLayout--;
        }

        /// <summary>
        /// Creates a ToolWindow with the given control
        /// </summary>
        /// <param name="control">The control to be displayed.</param>
        /// <param name="caption">The window caption.</param>
        /// <param name="icon">The window associated icon.</param>
        /// <param name="id">The window unique id.</param>
        /// <returns>A window wrapper to allow interaction with the tool window.</returns>
        public override IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id)
        {
            // Each overload builds an AppToolWindow with a different source for its content (a
            // control, a creator callback or a module id), applies the current auto-hide state and
            // adds the window to the collection.
            AppToolWindow window = new AppToolWindow(this, id, control, null, caption, icon);
            window.AutoHides = autoHideAll;
            List.Add(window);
            return window;
        }

        /// <summary>
        /// Creates a ToolWindow
        /// </summary>
        /// <param name="callback">A ControlCreatorCallback invoked to create a control as required.</param>
        /// <param name="caption">The window caption.</param>
        /// <param name="icon">The window associated icon.</param>
        /// <param name="id">The window unique id.</param>
        /// <returns>A window wrapper to allow interaction with the tool window.</returns>
        public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id)
        {
            AppToolWindow window = new AppToolWindow(this, id, null, callback, caption, icon);
            window.AutoHides = autoHideAll;
            List.Add(window);
            return window;
        }

        /// <summary>
        /// Creates a ToolWindow
        /// </summary>
        /// <param name="moduleId">The window module identifier.</param>
        /// <param name="caption">The window caption.</param>
        /// <param name="icon">The window associated icon.</param>
        /// <param name="id">The window unique id.</param>
        /// <returns>A window wrapper to allow interaction with the tool window.</returns>
        public override IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id)
        {
            AppToolWindow window = new AppToolWindow(this, id, moduleId, caption, icon);
            window.AutoHides = autoHideAll;
            List.Add(window);
            return window;
        }

        /// <summary>
        /// Creates a DocumentWindow with the given control as its content.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public override IDocumentWindow CreateDocumentWindow(IDocument document)
        {
            // The document manager is created if needed and shown before any document window is
            // built.
            if (documentManager == null)
                CreateDocumentManager();

            ((TabbedGroups)DocumentManager).Visible = true;

            // A document that already has an AppDocumentWindow gets that window back, without
            // activation or a second registration.
            AppDocumentWindow wnd = document.Window as AppDocumentWindow;
            if (wnd == null)
            {
                ((IList)ServiceManager.Documents).Add(document);

                // The document is registered with the document service before its window is built;
                // if the constructor throws, it is removed again so the service does not keep a
                // document that has no window.
                try
                {
                    wnd = new AppDocumentWindow(this, document);
                }
                catch
                {
                    ((IList)ServiceManager.Documents).Remove(document);
                    throw;
                }

                ((TabbedGroups)DocumentManager).Visible = true;
                // The new window is activated before it is added to this collection.
                wnd.Activate();

                List.Add(wnd);
            }
            return wnd;
        }

        /// <summary>
        /// Unload all windows contained in this collection.
        /// </summary>
        public override void Unload()
        {
            // Unloading turns true here and is exposed through the Unloading property.
            this.unloading = true;

            // Handlers are detached first so clearing the contents below does not run the hidden
            // and active-change handlers during shutdown.
            dockingManager.ContentHidden -= dockingManager_ContentHidden;
            dockingManager.ControlDrawerAutoHide -= dockingManager_ControlHidden;
            dockingManager.ActiveContentChanged -= dockingManager_ActiveContentChanged;
            dockingManager.FloatingFormAdded -= dockingManager_FloatingFormAdded;
            dockingManager.WindowStateChanged -= dockingManager_WindowStateChanged;
            // Contents are cleared with layout updates suppressed; the finally block restores the
            // counter even if clearing throws.
            dockingManager.SuppressUpdateViewLayout++;
            try
            {
                dockingManager.Contents.Clear();
            }
            finally
            {
                dockingManager.SuppressUpdateViewLayout--;
            }

            // Only tool windows are disposed here; document windows are left as they are.
            foreach (IWindow window in this)
            {
                if (window is IToolWindow)
                    ((IToolWindow)window).Dispose();
            }
        }

        /// <summary>
        /// Select the document specified by the documentIndex.
        /// </summary>
        /// <param name="documentIndex"></param>
        public void SelectDocument(int documentIndex)
        {
            // Activates the window at that stack position; an index at or past the end is ignored.
            // A negative index is not checked here.
            if (documentIndex < windowStack.Count)
            {
                ((IWindow)windowStack[documentIndex]).Activate();
            }
        }

        /// <summary>
        /// Get an array of windows, sorted by their activation time
        /// </summary>
        /// <returns>An array with the windows sorted by time of activation</returns>
        public IWindow[] GetWindowStack()
        {
            // Before the document manager exists there is no stack, so an empty array is returned.
            if (windowStack == null)
                return new IWindow[0];

            IWindow[] windows = new IWindow[windowStack.Count];
            windowStack.CopyTo(windows);

            return windows;
        }

        /// <summary>
        /// Defines the size of a floating window
        /// </summary>
        /// <param name="toolWindow">Window reference</param>
        /// <param name="wdSize">the new size</param>
        public override void SetFloatingSize(IToolWindow toolWindow, Size wdSize)
        {
            // If the tool window is floating, its form is resized directly; otherwise the size is
            // stored in the content for its next floating state.
            Control control = toolWindow.HostedControl;
            FloatingForm frm = control.FindForm() as FloatingForm;

            if (frm != null)
            {
                // A zero dimension leaves that side unchanged. The height adds the caption height,
                // so a request of 200 on a system with an 18-pixel caption gives a form 218 high.
                if (wdSize.Height != 0)
                {
                    frm.Height = wdSize.Height + SystemInformation.ToolWindowCaptionHeight;
                }

                // Width only grows: a requested width of 300 is applied only when the current
                // client width is less than 300.
                if (wdSize.Width != 0 && frm.ClientSize.Width < wdSize.Width)
                {
                    frm.Width = wdSize.Width;
                }
            }
            else
            {
                SetFloatingSize(toolWindow as AppToolWindow, wdSize);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Removes a window from the window stack
        /// </summary>
        /// <param name="windowToRemove">Window to be removed</param>
        internal void RemoveWindow(object windowToRemove)
        {
            // Removing a window that is not in the stack does nothing.
            if (windowStack != null)
                windowStack.Remove(windowToRemove);

            // When the last stack entry goes, any top-level window titled PopupBase is destroyed,
            // and a NativePopupShadow window only if PopupBase was found.
            if (windowStack != null && windowStack.Count == 0)
            {
                IntPtr handlePopupBase, handleWindow;
                handlePopupBase = UnsafeNativeMethods.FindWindowW(null, "PopupBase");
                if (handlePopupBase != IntPtr.Zero)
                {
                    UnsafeNativeMethods.DestroyWindow(handlePopupBase);

                    handleWindow = UnsafeNativeMethods.FindWindowW(null, "NativePopupShadow");
                    if (handleWindow != IntPtr.Zero)
                        UnsafeNativeMethods.DestroyWindow(handleWindow);
                }
            }
        }

        /// <summary>
        /// Overriden to remove the associated control.
        /// </summary>
        /// <param name="index">The position of the object to remove.</param>
        /// <param name="value">The value of the object to remove.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Runs after an item leaves the collection, so a closed window also leaves the window
            // stack.
            RemoveWindow(value);
        }

        /// <summary>
        /// Merges the request into the content's stored floating size; a zero dimension keeps the
        /// stored value, so 0x250 over a stored 400x300 gives 400x250.
        /// </summary>
        private void SetFloatingSize(AppToolWindow window, Size wdSize)
        {
            Size size = window.Content.FloatingSize;

            if (wdSize.Height != 0)
                size.Height = wdSize.Height;

            if (wdSize.Width != 0)
                size.Width = wdSize.Width;

            window.Content.FloatingSize = size;
        }

        /// <summary>
        /// Marks each tool window tabbed in the document area as removed from the docking manager
        /// and parks it as linkable and invisible; RestoreTabbedWindows undoes this using the
        /// marker and the saved visibility.
        /// </summary>
        private void CreatingWindowsFirstTime()
        {
            dockingManager.SuppressUpdateViewLayout++;
            // Parking windows can change activation, so the active window is saved and put back in
            // the finally block with events suppressed.
            IWindow oldActiveWindow = ActiveWindow;
            suppressEvents = true;
            try
            {
                for (int i = 0; i < Count; i++)
                {
                    AppToolWindow window = this[i] as AppToolWindow;
                    if (window != null)
                    {
                        // Content.Visible keeps the window's visibility so RestoreTabbedWindows
                        // can reapply it after the move.
                        if (!window.Linkable)
                        {
                            window.Content.RemovedFromDockingManager = true;
                            window.Content.Visible = window.Visible;

                            // Move to the drawer window, to be able to dock it over MDI
                            // Without the SuppressUpdateViewLayout, the change should be
                            // saved on the Studio solution file
                            window.SetLinkableInvisible();
                        }
                        else
                        {
                            // Linkable windows are not parked and must not be restored later, so
                            // their marker is cleared.
                            window.Content.RemovedFromDockingManager = false;
                        }
                    }
                }
            }
            finally
            {
                ActiveWindow = oldActiveWindow;
                suppressEvents = false;
                dockingManager.SuppressUpdateViewLayout--;
            }
        }

        /// <summary>
        /// Makes the hosted control of each visible, not auto-hidden, not yet created tool window
        /// that is the current content of its pane; the HostedControl read is done only for its
        /// side effect.
        /// </summary>
        private void DeletingEraseAnywayDialog()
        {
            for (int i = 0; i < Count; i++)
            {
                IToolWindow window = this[i] as IToolWindow;
                if (window != null && !window.AutoHides && // not autohide
                    !window.IsControlCreated && // not created yet
                    window.Visible && // visible
                    ((AppToolWindow)window).Content.ParentWindowContent.CurrentContent == ((AppToolWindow)window).Content) // is the active content
                {
                    // create to remove the flicker effect
                    Control ctrl = window.HostedControl;
                }
            }
        }

        private void CreateDocumentManager()
        {
            // The window stack comes into existence with the document manager, so stack methods
            // treat a null stack as no documents.
            windowStack = new ArrayList();

            documentManager = new TabbedGroups();
            ((ISupportInitialize)(documentManager)).BeginInit();
            ((Control)documentManager).Dock = DockStyle.Fill;
            documentManager.IDE2005Style = IDE2005Style.Enhanced;
            documentManager.IDE2005TabStyle = IDE2005Style.Enhanced;
            documentManager.IDE2005ButtonStyle = IDE2005Style.Enhanced;
            documentManager.OfficeStyle = Crownwood.DotNetMagic.Docking.VisualStyle.IDE2005;
            documentManager.OfficeTabStyle = Crownwood.DotNetMagic.Docking.VisualStyle.IDE2005;
            documentManager.OfficeButtonStyle = Crownwood.DotNetMagic.Docking.VisualStyle.IDE2005;
            // The tab group's own shortcuts are set to none, and the key handlers in this class
            // deal with Ctrl+Tab.
            documentManager.CloseShortcut = Keys.None;
            documentManager.ProminentShortcut = Keys.None;
            documentManager.ProminentShortcut = Keys.None;
            documentManager.RebalanceShortcut = Keys.None;
            documentManager.MovePreviousShortcut = Keys.None;
            documentManager.MoveNextShortcut = Keys.None;
            documentManager.SplitVerticalShortcut = Keys.None;
            documentManager.SplitHorizontalShortcut = Keys.None;
            documentManager.CloseMenuText = SR.DocumentManager_CloseMenuText;
            documentManager.ProminentMenuText = SR.DocumentManager_ProminentMenuText;
            documentManager.RebalanceMenuText = SR.DocumentManager_RebalanceMenuText;
            documentManager.MovePreviousMenuText = SR.DocumentManager_MovePreviousMenuText;
            documentManager.MoveNextMenuText = SR.DocumentManager_MoveNextMenuText;
            documentManager.NewVerticalMenuText = SR.DocumentManager_NewVerticalMenuText;
            documentManager.NewHorizontalMenuText = SR.DocumentManager_NewHorizontalMenuText;
            // Tabs take the docking manager's visual style and the tab group stays hidden until
            // CreateDocumentWindow shows it.
            documentManager.Style = dockingManager.VisualStyle;
            ((Control)documentManager).Visible = false;

            // MDI Manager events
            documentManager.TabControlCreated += ConfigureLeafTabControl;
            // Every new leaf tab control is configured by ConfigureLeafTabControl, and page, close
            // and context menu events are routed to the handlers below.
            documentManager.PageChanged += documentManager_PageChanged;
            documentManager.PageCloseRequest += documentManager_PageCloseRequest;
            documentManager.PageContextMenu += documentManager_PageContextMenu;

            // The tab group fills the docking manager's inner control, so documents occupy the
            // area the docked tool windows surround.
            MainForm.DockingInnerControl.Controls.Add((Control)documentManager);
            ((ISupportInitialize)(documentManager)).EndInit();

            // Watching document closes lets focus return to the main form when the last one
            // closes.
            ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
        }

        /// <summary>
        /// Runs for each tab control the group creates, giving it the document look and subscribing
        /// to focus and mouse events.
        /// </summary>
        private void ConfigureLeafTabControl(TabbedGroups tabGroup, TabControl tabControl)
        {
            tabControl.Appearance = TabControl.VisualAppearance.MultiDocument;
            tabControl.IDE2005Style = IDE2005Style.Enhanced;
            tabControl.IDE2005HeaderBorder = true;
            tabControl.IDE2005PixelBorder = true;
            tabControl.IDEPixelBorder = true;
            tabControl.IDEPixelArea = true;
            tabControl.OfficeHeaderBorder = true;
            tabControl.OfficePixelBorder = true;
            tabControl.OfficeStyle = Crownwood.DotNetMagic.Docking.VisualStyle.IDE2005;
            tabControl.ShowArrows = true;
            tabControl.ShowDropSelect = true;
            tabControl.Style = dockingManager.VisualStyle;
            tabControl.ToolTips = true;
            tabControl.TextTips = false;
            tabControl.DragOverSelect = true;
            // Subscriptions are added for each new tab control, so focus on any leaf updates
            // ActiveWindow and hovering any leaf updates the tooltip.
            tabControl.PageGotFocus += new EventHandler(documentManager_PageGotFocus);
            tabControl.MouseMove += new MouseEventHandler(documentManager_MouseMove);
        }

        /// <summary>
        /// Moves the window of the active tab to the front of the stack, keeping it
        /// most-recent-first; Remove then Insert prevents duplicates.
        /// </summary>
        internal void SaveDocumentStack()
        {
            if (documentManager != null)
            {
                IWindow tabWindow;
                TabPage tab = documentManager.ActiveTab;

                // Nothing moves while a Ctrl+Tab sequence is stepping through the stack or before
                // the stack exists.
                if (!suppStackSave && windowStack != null && tab != null)
                {
                    tabWindow = tab.Tag as IWindow;
                    windowStack.Remove(tabWindow);
                    windowStack.Insert(0, tabWindow);
                }
            }
        }

        /// <summary>
        /// Steps through the stack with wrap-around and activates the result; with fewer than two
        /// entries there is nothing to switch to.
        /// </summary>
        internal void SelectDocumentStack(bool forward)
        {
            if (windowStack != null && windowStack.Count > 1)
            {
                if (!forward)
                {
                    // Backwards from 0 with three entries gives -1, which wraps to 2.
                    documentIndexShortCut--;
                    if (documentIndexShortCut < 0)
                        documentIndexShortCut = windowStack.Count - 1;
                }
                else
                {
                    // Forwards from 2 with three entries gives 3, and subtracting the count wraps
                    // it to 0.
                    documentIndexShortCut++;
                    if (documentIndexShortCut > windowStack.Count - 1)
                        documentIndexShortCut -= windowStack.Count;
                }

                // While Ctrl is held, the activation does not reorder the stack, so repeated
                // presses walk the order that existed when Ctrl went down.
                suppStackSave = useDocShortcut;
                SelectDocument(documentIndexShortCut);
                suppStackSave = false;
            }
        }

        /// <summary>
        /// Sets ActiveWindow to the focused tab's window, or to null when the tab control has no
        /// selected tab.
        /// </summary>
        public void documentManager_PageGotFocus(object sender, EventArgs e)
        {
            if (restoringTabbedWindows)
                return;

            TabControl tabControl = (TabControl)sender;
            IWindow toActive = null;

            if (tabControl.SelectedTab != null)
            {
                toActive = tabControl.SelectedTab.Tag as IWindow;
            }
            ActiveWindow = toActive;
        }

        /// <summary>
        /// Keeps the document service's active document in step with the selected tab, refreshes
        /// the caption where needed and records the tab in the window stack.
        /// </summary>
        private void documentManager_PageChanged(TabbedGroups me, TabPage page)
        {
            if (page != null)
            {
                AppDocumentWindow wnd = page.Tag as AppDocumentWindow;
                IToolWindow wndTool = page.Tag as IToolWindow;
                bool documentWindow = false;

                if (wnd != null)
                {
                    // Comparing before assigning shows whether this tab's document was already
                    // active; the caption is refreshed for tool windows and in that case only.
                    documentWindow = (ServiceManager.Documents.ActiveDocument == wnd.Document);
                    ServiceManager.Documents.ActiveDocument = wnd.Document;
                }

                if (wndTool != null || documentWindow)
                {
                    MainForm.UpdateCaption();
                }
            }
            else
            {
                // With no page left, the caption is refreshed too.
                MainForm.UpdateCaption();
            }

            SaveDocumentStack();
        }

        /// <summary>
        /// Closing goes through the window's own Close, and the library's close is cancelled so the
        /// tab is not removed twice.
        /// </summary>
        private void documentManager_PageCloseRequest(TabbedGroups me, TGCloseRequestEventArgs e)
        {
            (e.TabPage.Tag as IWindow).Close();
            e.Cancel = true;
        }

        private void miSaveFileFromDocuments_Click(object sender, ItemClickEventArgs e)
        {
            ((MenuCommand)e.Item.Tag).OnClick(null);
        }

        /// <summary>
        /// Adjusts the library's tab context menu before it opens; it is cancelled when the click
        /// was not on a tab.
        /// </summary>
        private void documentManager_PageContextMenu(TabbedGroups me, TGContextMenuEventArgs e)
        {
            e.Cancel = (e.TabPage == null);
            if (e.Cancel)
                return;

            // With a single leaf, built-in items by position are disabled, and item 1 also when
            // the leaf holds one page; this runs before any insertion so the positions still refer
            // to the library's own items.
            if (me.FirstLeaf == me.LastLeaf)
            {
                e.ContextMenu.MenuCommands[4].Enabled = false;
                e.ContextMenu.MenuCommands[3].Enabled = false;
                e.ContextMenu.MenuCommands[2].Enabled = false;
                if (me.ActiveLeaf.Count == 1)
                    e.ContextMenu.MenuCommands[1].Enabled = false;
            }

            // Document tabs get Save and Freeze entries; any other tab gets Float, Close and Auto
            // hide.
            if (ActiveDocumentWindow is AppDocumentWindow)
            {
                IDocument document = ServiceManager.Documents.ActiveDocument;
                // The save label shows the file's short path, or the document name's short path
                // when the file name yields nothing.
                string shortPath = "";
                shortPath = FileUtils.GetShortPath(document.FileName);
                if (MiscUtils.IsEmpty(shortPath))
                    shortPath = FileUtils.GetShortPath(document.Name);

                miSaveFileFromDocuments.Text = SR.SaveFileCmdText + " " + shortPath;
                miSaveFileFromDocuments.Enabled = document.Modified;

                // Each Insert at 0 goes above the previous one, so the menu starts with Freeze and
                // then Save.
                e.ContextMenu.MenuCommands.Insert(0, miSaveFileFromDocuments);

                IDbObjectDocument curDocument = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;

                miPog.Enabled = (curDocument != null);

                // The same command toggles, so its text shows the action a click would take for
                // the current pin state.
                if (curDocument != null && curDocument.IsPinned)
                    miPog.Text = SR.UnfreezeView;
                else
                    miPog.Text = SR.FreezeView;

                e.ContextMenu.MenuCommands.Insert(0, miPog);
            }
            else
            {
                // Built-in item 0 is disabled, and the inserts leave Float, Close, Auto hide at
                // the top in that order.
                e.ContextMenu.MenuCommands[0].Enabled = false;
                e.ContextMenu.MenuCommands.Insert(0, autoHideMenuItem);
                e.ContextMenu.MenuCommands.Insert(0, miClose);
                e.ContextMenu.MenuCommands.Insert(0, miFloat);
            }

            // Shortcut display is cleared on every item, since these shortcuts are handled
            // elsewhere.
            foreach (object item in e.ContextMenu.MenuCommands)
            {
                MenuCommand command = item as MenuCommand;
                if (command != null)
                    command.Shortcut = Shortcut.None;
            }
        }

        /// <summary>
        /// Shows the hovered tab's text as the tab control's tooltip; an empty string clears it
        /// when the mouse is off any tab.
        /// </summary>
        private void documentManager_MouseMove(object sender, MouseEventArgs e)
        {
            TabControl tabControl = (TabControl)sender;
            TabPage tab = tabControl.GetTab(new Point(e.X, e.Y));
            if (prevMouseMove != tab)
            {
                if (tab != null)
                    toolTip.SetToolTip(tabControl, tab.Text);
                else
                    toolTip.SetToolTip(tabControl, "");

                prevMouseMove = tab;
            }
        }

        /// <summary>
        /// Toggles the pin state of the active document when it is a database object document.
        /// </summary>
        private void miPog_Click(object sender, EventArgs e)
        {
            // Can be freezed if it's a DocumentWindow.
            IDbObjectDocument curDocument = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
            if (curDocument != null)
            {
                curDocument.IsPinned = !curDocument.IsPinned;
            }
        }

        /// <summary>
        /// Saves the active document through the document service.
        /// </summary>
        private void miSaveFile_Click(object sender, EventArgs e)
        {
            IDocumentService service = ServiceManager.Documents;
            service.SaveDocument(service.ActiveDocument, false, null);
        }

        /// <summary>
        /// Close and Float both act on the window in the active tab's Tag; Float expects an
        /// AppToolWindow there.
        /// </summary>
        private void miClose_Click(object sender, EventArgs e)
        {
            ((IWindow)documentManager.ActiveTab.Tag).Close();
        }

        private void miFloat_Click(object sender, EventArgs e)
        {
            ((AppToolWindow)documentManager.ActiveTab.Tag).Linkable = true;
        }

        /// <summary>
        /// Focus returns to the main form only when no documents remain and either nothing is
        /// active or the closed document's window was the active one.
        /// </summary>
        private void Documents_DocumentClosed(object sender, DocumentEventArgs e)
        {
            if (((ICollection)ServiceManager.Documents).Count == 0)
            {
                if ((ActiveWindow == null) || (ActiveWindow == e.Document.Window))
                {
                    ((Control) mainForm).Focus();
                }
            }
        }

        /// <summary>
        /// Handles keys from the shortcut manager: Ctrl+Tab forwarding while the main form is
        /// disabled, and Ctrl tracking and Alt forwarding otherwise.
        /// </summary>
        private void widnowService_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored while the bar manager is in customization.
            if (barManager.IsCustomizing)
                return;

            // With the main form window disabled, only Ctrl+Tab and Ctrl+Shift+Tab are handled,
            // and the method returns either way.
            if (!UnsafeNativeMethods.IsWindowEnabled(((Control)mainForm).Handle))
            {
                // preprocess the Ctrl+Tab message to the document's docking manager.
                if ((e.KeyData == (Keys.Control | Keys.Tab)) ||
                    (e.KeyData == (Keys.Control | Keys.Shift | Keys.Tab)))
                {
                    // From the focused control, the loop climbs the parent chain to the nearest
                    // TabControl ancestor and stops at the top if there is none.
                    IntPtr hwndFocused = UnsafeNativeMethods.GetFocus();
                    Control focusedControl = Control.FromHandle(hwndFocused);
                    if (focusedControl != null)
                    {
                        TabControl docManager = null;
                        while (docManager == null)
                        {
                            if (focusedControl.Parent == null)
                                break;

                            docManager = focusedControl.Parent as TabControl;
                            focusedControl = focusedControl.Parent;
                        }

                        // A synthetic key-down carrying the same key data is given to that tab
                        // control's PreProcessMessage, and the event is marked handled only if it
                        // is consumed.
                        if (docManager != null)
                        {
                            Message windowsMsg = new Message();
                            windowsMsg.Msg = UnsafeNativeMethods.WM_KEYDOWN;
                            windowsMsg.WParam = (IntPtr)(int)e.KeyData;
                            windowsMsg.HWnd = docManager.Handle;
                            if (docManager.PreProcessMessage(ref windowsMsg))
                                e.Handled = true;
                        }
                    }
                }

                return;
            }


            // sequential tab keys
            if (e.Control) ControlPressed = true;
            // Alt keys go to the active docked tool window's hosted control as a system key-down
            // message; floating windows are left out.
            if (e.Alt)
            {
                AppToolWindow win = ServiceManager.Windows.ActiveWindow as AppToolWindow;
                if (win != null && !win.IsFloating)
                {
                    // forward this key to our docked windows.
                    Message windowsMsg = new Message();
                    windowsMsg.Msg = UnsafeNativeMethods.WM_SYSKEYDOWN;
                    windowsMsg.WParam = (IntPtr)(int)e.KeyData;
                    windowsMsg.HWnd = win.HostedControl.Handle;
                    e.Handled = win.HostedControl.PreProcessMessage(ref windowsMsg);
                }
            }
        }

        /// <summary>
        /// Once Ctrl is up and the main form is enabled, the stack is updated with the chosen tab
        /// and the Ctrl+Tab position goes back to the top.
        /// </summary>
        private void widnowService_KeyUp(object sender, KeyEventArgs e)
        {
            if (UnsafeNativeMethods.IsWindowEnabled(((Control)mainForm).Handle) && !e.Control)
            {
                ControlPressed = false;
                documentIndexShortCut = 0;
            }
        }

        /// <summary>
        /// Hiding a content or auto-hiding its drawer moves activation elsewhere when it hosted the
        /// active tool window's control.
        /// </summary>
        private void dockingManager_ContentHidden(Content content, EventArgs e)
        {
            if (ActiveWindow is IToolWindow && ((IToolWindow)ActiveWindow).HostedControl == content.Control)
            {
                ActivateWindow();
            }
        }

        private void dockingManager_ControlHidden(Content content, EventArgs e)
        {
            if (ActiveWindow is IToolWindow && ((IToolWindow)ActiveWindow).HostedControl == content.Control)
            {
                ActivateWindow();
            }
        }

        /// <summary>
        /// When the docking manager changes active content while a tool window is active, that
        /// window is cleared and activated again with events suppressed, and the finally block
        /// turns events back on even if Activate throws.
        /// </summary>
        void dockingManager_ActiveContentChanged(DockingManager sender)
        {
            if (ActiveWindow is IToolWindow)
            {
                suppressEvents = true;
                try
                {
                    // Force to reactivate the tool window when the content
                    // get focus, but another one is actually activated
                    IWindow activeWin = ActiveWindow;
                    ActiveWindow = null;
                    activeWin.Activate();
                }
                finally
                {
                    suppressEvents = false;
                }
            }
        }
        /// <summary>
        /// When user drops to a different position, or restores it from a different position
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="formFloating">Floating form</param>
        private void dockingManager_FloatingFormAdded(DockingManager sender, FloatingForm formFloating)
        {
            // Activates the window in the Tag of the current content in the first window of the
            // new floating form's zone.
            WindowContent windowContent = (WindowContent)formFloating.Zone.Windows[0];
            ((IWindow)windowContent.CurrentContent.Tag).Activate();
        }

        /// <summary>
        /// AppWindowService OnWindowStateChanged handler
        /// </summary>
        /// <param name="sender">Sender docking manager</param>
        /// <param name="window">Docking window whose state changed</param>
        private void dockingManager_WindowStateChanged(DockingManager sender, Window window)
        {
            // No need to interpret window states when clearing all windows
            if (AppLayoutManager.IsLoading)
                return;

            // Makes the window's current content the active window, or sets ActiveWindow to null
            // when there is no window or content.
            IWindow activeWindow = null;

            if (window != null)
            {
                WindowContent windowContent = (WindowContent)window;
                if (windowContent.CurrentContent != null)
                    activeWindow = (IWindow)windowContent.CurrentContent.Tag;

                // For a floating window, ShowWindow with 8 is sent to each visible, enabled window
                // of the current thread and then to the floating window.
                if (window.State == State.Floating)
                {
                    object param = null;
                    UnsafeNativeMethods.EnumThreadWindows(UnsafeNativeMethods.GetCurrentThreadId(), new UnsafeNativeMethods.EnumWindowsCallback2(MyEnumThreadWndProc), ref param);
                    UnsafeNativeMethods.ShowWindow(window.Handle, 8);
                }
            }

            // ActiveWindow is assigned before the size check below, which reads it.
            ActiveWindow = activeWindow;

            // If it has been floating, resize to it's original dimensions
            if (ActiveWindow is IToolWindow && window.State == State.Floating)
            {
                // A hosted control that reports a non-empty floating size gets that size stored in
                // its content through the private overload.
                IToolWindowControl control = ((IToolWindow)ActiveWindow).HostedControl as IToolWindowControl;
                if (control != null && control.FloatingSize != Size.Empty)
                {
                    SetFloatingSize(ActiveWindow as AppToolWindow, control.FloatingSize);
                }
            }
        }

        /// <summary>
        /// Callback for EnumThreadWindows; returning true keeps the enumeration going over all of
        /// the thread's windows.
        /// </summary>
        private static bool MyEnumThreadWndProc(IntPtr hwnd, ref object o)
        {
            if (UnsafeNativeMethods.IsWindowVisible(hwnd) != 0 && UnsafeNativeMethods.IsWindowEnabled(hwnd))
                UnsafeNativeMethods.ShowWindow(hwnd, 8);

            return true;
        }

        /// <summary>
        /// Activates the active document window if there is one; otherwise clears ActiveWindow and
        /// focuses the main form.
        /// </summary>
        private void ActivateWindow()
        {
            IWindow activeWindow = ActiveDocumentWindow;
            if (activeWindow != null)
            {
                activeWindow.Activate();
            }
            else
            {
                ActiveWindow = null;
                ((Control)mainForm).Focus();
            }
        }

        #endregion
    }
}
