using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Represents mechanism for binding <b>JallaRel.DbTools.IWindow</b> objects.
	/// </summary>
	/// <remarks>
	/// The <b>JallaRel.DbTools.IWindowService</b> object is a list of windows of different 
	/// types. This object serves dual purpose: Collects the <b>JallaRel.DbTools.IWindow</b>
	/// objects in the list and manages the relationships between them.
	/// </remarks>
	public abstract class WindowService : CollectionBase, IWindowService
	{
		#region Private members

		/// <summary>
		/// The active window.
		/// </summary>
		private IWindow activeWindow = null;
		/// <summary>
		/// Window style for the whole application.
		/// </summary>
		private VisualStyle style;		
		
		/// <summary>
		/// This collection is used to store the additional information that 
		/// implements modal state.
		/// </summary>
		private ArrayList modalWindows = new ArrayList();

		/// <summary>
		/// Handle of the installed window hook.
		/// </summary>
		private IntPtr hook = IntPtr.Zero;

		/// <summary>
		/// This field contains the hook procedure
		/// that is called by the Windows while the application is in modal mode.
		/// </summary>
		private UnsafeNativeMethods.Hook proc = null;

		/// <summary>
		/// This field contains a delegate to ShowWindowThreadSafe() method.
		/// </summary>
		private ShowWindowDelegate showWindowDelegate = null;

		/// <summary>
		/// This context is used by WindowService to cache the value of the
		/// current command bar context. It helps to eliminate the need to 
		/// search for the command bar context every time when we activate a window of any type.
		/// </summary>
		private ICommandBarContext barContextCache = null;

		/// <summary>
		/// This event is raised when the active view in the <see cref="JallaRel.DbTools.IDocumentWindow">IDocumentWindow</see> is changed.
		/// </summary>
		private DocumentWindowEventHandler windowActiveViewChanged;
		/// <summary>
		/// This event is raised when a window is activated.
		/// </summary>
		private WindowEventHandler windowActivated;
		/// <summary>
		/// This event is raised when a window is deactivated.
		/// </summary>
		private WindowEventHandler windowDeactivated;
		/// <summary>
		/// This event is raised when a tabbed window is closed.
		/// </summary>
		private WindowEventHandler tabbedWindowClosed;
		#endregion

		/// <summary>
		/// Read/Write. Suppress handling of window service events.
		/// </summary>
		/// <remarks>
		/// This field possesses exactly the same meaning as the <b>JallaRel.DbTools.IWindowService.SuppressEvents</b> property.
		/// </remarks>
		protected bool suppressEvents = false;

		/// <summary>
		/// Read/Write. This property prevents the window service from changing command bar context on 
		/// the <see cref="JallaRel.DbTools.WindowService.ActiveWindow" />
		/// change.
		/// </summary>
		/// <remarks>
		/// This property is for internal use.
		/// </remarks>
		protected bool suppressContextChange = false;

		#region Constructors
		/// <summary>
		/// This constructor is used when the window server should initialize theme colors.
		/// </summary>
		/// <param name="style">Specifies the style of the application.</param>
		public WindowService (VisualStyle style) 
		{
			this.style = style;

			// The hook delegate is kept in a field so it stays reachable while Windows holds the
			// hook; a delegate that is only passed to SetWindowsHookEx could be garbage collected
			// while the hook is still installed.
			proc = new UnsafeNativeMethods.Hook (HookProc);

			// Created once and reused by ShowWindowThreadSafe, so marshalled calls do not allocate
			// a new delegate each time.
			showWindowDelegate = new ShowWindowDelegate (ShowWindowThreadSafe);
		}
		#endregion

		#region IWindowService Members
		/// <summary>
		/// Read only. Gets the window at the specified index.
		/// </summary>
		/// <remarks>
		/// This property is for internal use only.
		/// </remarks>
		public IWindow this[int index]
		{
			get
			{
				return (IWindow) this.List[index];
			}
		}

		/// <summary>
		/// Read/Write. Gets/Sets the active window.
		/// </summary>
		public virtual IWindow ActiveWindow
		{
			get
			{
				return this.activeWindow;
			}
			set {
				// Assigning the same window again does nothing, so no events fire and the context
				// is not toggled.
				if (this.activeWindow != value) {
					IWindow oldValue = this.activeWindow;
					this.activeWindow = value;
                        								
					if (! this.suppressEvents) {

						if (oldValue != null)
						{
							// The old context is deactivated only when the new window can supply a
							// context of its own, or when there is no new window. Otherwise the
							// old context stays active and is remembered in barContextCache.
							if (!this.suppressContextChange && (value == null || IsLinkableWindow(value)))
							{
								// We are switching from a window that has a command bar context (e.g. a tool window or a
								// document window) to a window that doesn't have or may not have a context (a document
								// window without a document view).  In this case the command bar context service
								// doesn't change the current context upon deactivation of a window.                            

								// First, deactivate the window as usual
								SetActiveContext (oldValue, null, false);
								// Then, deactivate the cached context unless the new window owns it.
								if (this.barContextCache != null && (this.barContextCache != GetCommandBarContext(value, null))) {
									// The cached context belongs to a window activated earlier. It
									// stays active while non-linkable windows are in front, and is
									// turned off only here.
									this.barContextCache.IsActive = false;
								}
								// The cache is cleared after each real context switch so a stale
								// context is never deactivated later.
								this.barContextCache = null;
							}
							else
							{
								// We didn't have to switch the contexts so we need to cache the current context
								// for future use.
								if (this.barContextCache == null) {
									// Only the first window in a run of non-switching activations
									// is cached. Later windows must not overwrite the context that
									// is still active.
									this.barContextCache = GetCommandBarContext(oldValue, null);
								}
							}
							// Deactivation is raised before activation, so handlers always see the
							// old window leave before the new one arrives.
							OnWindowDeactivated(oldValue);
						}

						if (value != null) 
						{
							SetActiveContext(value, null, true);
							OnWindowActivated (value);
						}
						
						// Synchronize windows with the Property browser
                        ServiceManager.PropertyBrowser.UpdateSelectedObject();
                        
                   }
					// The status bar is updated even if events are suppressed
					if (value != null) {
						// Runs even when SuppressEvents is set, so the status bar always describes
						// the window that is now active.
						DataInfo(value);
					}
					if (value is IDocumentWindow) {
						((IDocumentWindow) value).Document.OnActivate();
					}                  
				}
			}
		}

		/// <summary>
		/// Read only. Gets the current dialog owner determined by the TopLevelWindowService.
		/// </summary>
		/// <remarks>
		/// This property returns the actual dialog owner, that is, a visible and enabled window.
		/// If no such window is present, the application's main window is returned.
		/// </remarks>
		public IWin32Window DialogOwner
		{
			get
			{
				// With no modal level open, the main window is the candidate owner. Otherwise the
				// candidate is the excepted dialog of the innermost modal level, which is the last
				// item added.
				IntPtr owner = modalWindows.Count == 0 ? 
						ServiceManager.MainWindow.Handle : 
						((WindowStates) this.modalWindows[this.modalWindows.Count-1]).Dialog;

				// The candidate is used only if it still exists and is enabled. A dialog that was
				// closed or disabled falls through to the thread window search.
				if (owner != IntPtr.Zero && 
					UnsafeNativeMethods.IsWindow(owner) && 
					UnsafeNativeMethods.IsWindowEnabled (owner))
				{
					return new Win32Window (owner);
				}
		      
				// Passing a Win32Window with a zero handle makes EnumDialogOwner replace it with
				// the last visible, enabled window of this thread.
				object tlwHwndWpr = new Win32Window(IntPtr.Zero);
                
				UnsafeNativeMethods.EnumThreadWindows (
					UnsafeNativeMethods.GetCurrentThreadId(),
					new UnsafeNativeMethods.EnumWindowsCallback2 (EnumDialogOwner), 
					ref tlwHwndWpr);
               
				// A handle that is still zero means no thread window qualified, so the main window
				// is the fallback.
				return ((Win32Window) tlwHwndWpr).Handle == IntPtr.Zero ?
						ServiceManager.MainWindow : 
						(Win32Window) tlwHwndWpr;
			}
		}//property

		/// <summary>
		/// This property represents the theme of the DbTools application.
		/// </summary>
		public VisualStyle Style
		{
			get { return this.style; }
		}//property

		/// <summary>
		/// This property represents the color-based skin that is currently in use.
		/// </summary>
		public string CurrentTheme
		{
			get
			{
				string currentTheme = String.Empty;
				string nettierSettingsFile = String.Empty;
				string errorMessage = String.Empty;

				// Any failure to read the theme gives an empty string rather than an exception.
				bool res = JallaRel.Common.Win32.GetCurrentTheme(ref currentTheme, ref nettierSettingsFile, ref errorMessage);

				if (! res)
				{
					return String.Empty;
				}

				return currentTheme;
			}
		}//property
     
		/// <summary>
		/// This property represents the current layout of the MDI window.
		/// </summary>
		public virtual WindowsLayout Layout
		{
			get { return WindowsLayout.None; }
			set {}
		}//property

		/// <summary>
		/// This property represent the value indicating whether to supress processing events in <see cref="JallaRel.DbTools.WindowService">WindowService</see>.
		/// </summary>
		public bool SuppressEvents
		{
			get { return this.suppressEvents; }
			set { this.suppressEvents = value; }
		}//property

		/// <summary>
		/// May be called from any thread. The window is only touched on the thread of the marshal
		/// control.
		/// </summary>
		public void ShowWindowThreadSafe(IWindow window, bool activate)
		{
			ISynchronizeInvoke invokable = (ISynchronizeInvoke) ServiceManager.Globals[ConfigRes.MarshalControl];

			// BeginInvoke does not wait, so a call from another thread returns before the window
			// is shown.
			if (invokable.InvokeRequired)
			{	// The calling thread is different from the main thread,
				// so the call must be marshalled to it
				invokable.BeginInvoke(
					showWindowDelegate, 
					new object[] { window, activate });

				return;
			}
			ShowWindowCore (window, activate);
		}

		/// <summary>
		/// Calls may nest. Each call pushes one WindowStates level, and each level must be matched
		/// by one LeaveModalMode.
		/// </summary>
		public void EnterModalMode(IntPtr exceptWindow)
		{
			// The hook is installed only for the first level. Nested levels share it.
			if (modalWindows.Count == 0)
			{
				// The hook is thread-local because the last argument is the current thread id, so
				// only this UI thread's messages pass through HookProc.
				this.hook = UnsafeNativeMethods.SetWindowsHookEx (
					10,
					this.proc,
					0, // no dll hook procedure
					UnsafeNativeMethods.GetCurrentThreadId());
			}
          
			WindowStates states = new WindowStates (exceptWindow);

			object o = states;
			// Every visible, enabled window of this thread except exceptWindow is disabled and
			// recorded, so it can be re-enabled when this level is left.
			UnsafeNativeMethods.EnumThreadWindows (
				UnsafeNativeMethods.GetCurrentThreadId(), 
				new UnsafeNativeMethods.EnumWindowsCallback2 (EnumDialogOwner), 
				ref o);
          
			modalWindows.Add (states);
		}
      
		public void LeaveModalMode()
		{
			// Only the innermost level is undone. If nothing is open, the method only runs the
			// unhook check.
			int i = modalWindows.Count - 1;

			if (i>=0) 
			{
				((WindowStates) this.modalWindows [i]).Revoke();
				this.modalWindows.RemoveAt (i);
			}
          
			// The hook is removed only when the last level is left, matching its installation in
			// EnterModalMode.
			if (modalWindows.Count == 0)
			{
				UnsafeNativeMethods.UnhookWindowsHookEx (this.hook);
				this.hook = IntPtr.Zero;
			}
		}

		/// <summary>
		/// This method returns the tool window looping through the window list that has
		/// a valid GUID equal to one we passed.
		/// </summary>
		public IToolWindow FindToolWindow(string id)
		{
			// An id that is not a valid GUID returns null instead of throwing.
			Guid compId;

			try
			{
				compId = new Guid(id);
			}
			catch
			{
				return null;
			}

			int l = this.List.Count;
			for(int i=0; i<l; ++i)
			{
				IToolWindow window = this.List[i] as IToolWindow;
				if(window == null)
				{
					continue;
				}

				// Tool windows whose own Id is not a GUID are skipped, not treated as errors. Ids
				// are compared as GUIDs, so letter case and brace format do not matter.
				Guid windowId;
				
				try
				{
					windowId = new Guid (window.Id);
				}
				catch
				{
					continue;
				}
               
				// Got it!
				if(compId == windowId)
				{
					return window;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks up the parent chain and returns the nearest hosting document or tool window.
		/// Returns null if the control is not hosted in either.
		/// </summary>
		public IWindow GetWindowFromControl(Control control)
		{
			Control control2 = control;
			IWindow window = null;
			
			while (control2 != null)
			{
				if (control2 is DocumentHostControl)
				{
					window = ((DocumentHostControl) control2).Document.Window;
				}
				else if (control2 is ToolWindowControl)
				{
					window = ((ToolWindowControl) control2).Window;
				}

				// A host control whose window is null does not stop the walk; the search goes on
				// with its parent.
				if (window != null)
				{
					return window;
				}

				control2 = control2.Parent;
			}
			return null;
		
		}

		/// <summary>
		/// This method unloads the window service.
		/// </summary>
		public virtual void Unload()
		{
			// Every item must implement IDisposable, or the cast throws and the list is not
			// cleared.
			int count = this.List.Count;

			for(int i = 0; i < count; i++)
			{
				IDisposable disposable = (IDisposable) this.List[i];
				disposable.Dispose();
			}

			this.List.Clear();
		}

		/// <summary>
		/// This method removes the appropriate window from the list.
		/// </summary>
		/// <param name="window">The <b>JallaRel.DbTools.IWindow</b> window to remove.</param>
		public void Remove(IWindow window)
		{
			// Only the first matching entry is removed. Matching is by reference.
			for(int i = 0; i < this.Count; ++i)
			{
				if(this[i] == window)
				{
					this.RemoveAt(i);
					return;
				}
			}
		}//method

		/// <summary>
		/// This method enables resize of the floating window
		/// </summary>
		/// <param name="window">IToolWindow object</param>
		/// <param name="wdSize">Size of the window</param>
		public virtual void SetFloatingSize(IToolWindow window, Size wdSize)
		{
			Control ctrl = window.HostedControl;
			IntPtr hwndFlt = ctrl.Handle;

			// Walks up from the hosted control to the first ancestor that has a system menu, which
			// is taken as the frame to resize.
			for (; hwndFlt != IntPtr.Zero; hwndFlt = UnsafeNativeMethods.GetParent (hwndFlt))
			{
				int wl = UnsafeNativeMethods.GetWindowLong (hwndFlt, UnsafeNativeMethods.GWL_STYLE);

				if ((wl & UnsafeNativeMethods.WS_SYSMENU) != 0)
				{
					// The main window also has a system menu. Reaching it means the tool window is
					// docked, not floating, so nothing is resized.
					if (hwndFlt == ServiceManager.MainWindow.Handle)
					{
						hwndFlt = IntPtr.Zero;
					}
					break;
				}
			}

			if (hwndFlt != IntPtr.Zero)
			{
				Rectangle rc = new Rectangle();
                
				UnsafeNativeMethods.GetWindowRect (hwndFlt, ref rc);
                
				// Only the height is changed: the control's own FloatingSize is used when it has
				// one, otherwise wdSize, plus the tool caption height. The position is kept.
				UnsafeNativeMethods.SetWindowPos (
					hwndFlt, 
					IntPtr.Zero, 
					rc.Left, 
					rc.Top, 
					rc.Width - rc.Left, 
					ctrl is IToolWindowControl ? 
						(((IToolWindowControl) ctrl).FloatingSize.Height + SystemInformation.ToolWindowCaptionHeight) : 
						(wdSize.Height + SystemInformation.ToolWindowCaptionHeight), 
					0x206u);
			}
		}//method
      
		#endregion

		#region Public Events
		/// <summary>
		/// This event is raised when the active view in the <see cref="JallaRel.DbTools.IDocumentWindow">IDocumentWindow</see> is changed.
		/// </summary>
		/// <remarks>
		/// This event is for internal use only.
		/// </remarks>
		public event DocumentWindowEventHandler WindowActiveViewChanged
		{
			// Synchronized accessors lock the instance, so subscribing from several threads cannot
			// lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.windowActiveViewChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.windowActiveViewChanged -= value;
			}
		}//end

		/// <summary>
		/// This event is raised when window is activated.
		/// </summary>
		/// <remarks> 
		/// This event is for internal use only.
		/// </remarks>
		public event WindowEventHandler WindowActivated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.windowActivated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.windowActivated -= value;
			}
		}//end

		/// <summary>
		/// This event is raised when window is deactivated.
		/// </summary>
		/// <remarks> 
		/// This event is for internal use only.
		/// </remarks>
		public event WindowEventHandler WindowDeactivated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.windowDeactivated += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.windowDeactivated -= value;
			}
		}//end
		
		/// <summary>
		/// This event is raised when tabbed window is closed.
		/// </summary>
		/// <remarks> 
		/// This event is for internal use only.
		/// </remarks>
		public event WindowEventHandler TabbedWindowClosed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.tabbedWindowClosed += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.tabbedWindowClosed -= value;
			}
		}//end
		#endregion

		#region Abstract members
		/// <summary>
		/// Read only. Gets the active document window.
		/// </summary>
		public abstract IWindow ActiveDocumentWindow
		{
			get;
		}

		/// <summary>
		/// This method creates a tool window hosting the specified control.
		/// </summary>
		public abstract IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id);

		/// <summary>
		/// This method creates a tool window whose control is created by the specified callback.
		/// </summary>
		public abstract IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id);

		/// <summary>
		/// This method creates a tool window for the specified module.
		/// </summary>
		public abstract IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id);

		/// <summary>
		/// This method creates a document window for the specified document.
		/// </summary>
		public abstract IDocumentWindow CreateDocumentWindow(IDocument document);

		/// <summary>
		/// This method enables show/focus of the window in the threadsafe manner.
		/// </summary>
		/// <param name="window">IWindow object</param>
		/// <param name="activate">True if we should activate Window.</param>
		private void ShowWindowCore(IWindow window, bool activate)
		{
			if (activate)
			{
				window.Activate();
			}
			else
			{
				window.ShowNoActivate();
			}
		}//InvokeShowWindow

		/// <summary>
		/// Callback for EnumThreadWindows. The type of arg decides the mode: a Win32Window keeps
		/// the last qualifying window seen, and a WindowStates collects every qualifying window.
		/// Any other type stops enumeration at the first qualifying window.
		/// </summary>
		private static bool EnumDialogOwner(IntPtr hwnd, ref object arg)
		{
			if ((UnsafeNativeMethods.IsWindowVisible(hwnd) != 0) && (UnsafeNativeMethods.IsWindowEnabled(hwnd)))
			{
				if (arg is Win32Window)
				{
					arg = new Win32Window(hwnd);
					return true;
				}
				
				if (arg is WindowStates)
				{
					((WindowStates)arg).AddWindow(hwnd);
				}
				else
				{
					return false;
				}
			}
			return true;
		} //method

		/// <summary>
		/// Code 4 is the hook notification this method acts on. It re-shows the windows disabled by
		/// every modal level and the current dialog owner without activating them.
		/// </summary>
		private int HookProc(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code == 4)
			{
				foreach (WindowStates states in modalWindows)
				{
					states.ShowTopLevelWindows();
				}
				UnsafeNativeMethods.ShowWindow (DialogOwner.Handle, UnsafeNativeMethods.SW_SHOWNA);
			}

			// The call is always passed on to the next hook, whatever the code.
			return UnsafeNativeMethods.CallNextHookEx(this.hook, code, wParam, lParam);
		}
		#endregion

		#region Private Implementation
		/// <summary>
		/// One modal level: its excepted dialog, and the windows this level disabled.
		/// </summary>
		private class WindowStates
		{
			private IntPtr windowException = IntPtr.Zero;
			private ArrayList itemsMinimized;

			public WindowStates (IntPtr exceptWindow)
			{
				this.windowException = exceptWindow;
			}

			public IntPtr Dialog
			{
				get { return this.windowException; }
			}

			public void AddWindow(IntPtr hWnd)
			{
				// The excepted dialog and windows that are already disabled are not recorded. That
				// way Revoke re-enables only what this level disabled.
				if ((this.windowException != hWnd) && (UnsafeNativeMethods.IsWindowEnabled(hWnd)))
				{
					UnsafeNativeMethods.EnableWindow (hWnd, 0);
                    
					if (this.itemsMinimized == null)
					{
						this.itemsMinimized = new ArrayList ();
					}
					this.itemsMinimized.Add(hWnd);
				}
			}

			public void Revoke()
			{
				if (this.itemsMinimized != null)
				{
					// Windows are re-enabled in the reverse of the order they were disabled.
					for (int i = this.itemsMinimized.Count - 1; i >= 0; i--)
					{
						UnsafeNativeMethods.EnableWindow ((IntPtr) this.itemsMinimized[i], 1);
					}
					this.itemsMinimized.Clear();
					this.itemsMinimized = null;
				}
			}

			public void ShowTopLevelWindows()
			{
				if (this.itemsMinimized != null)
				{
					foreach (IntPtr hWnd in this.itemsMinimized)
					{
						if (!UnsafeNativeMethods.IsWindowEnabled(hWnd))
						{
							UnsafeNativeMethods.ShowWindow (hWnd, UnsafeNativeMethods.SW_SHOWNA);
						}
					}
				}
			}
		}

		/// <summary>
		/// This method checks the type of the window passed and say whether this window can be an equivalent
		/// of a context for commands, e.g. DbNavigator, popup-menus. TRUE for document windows, non-linkable tool windows
		/// and linkable tool windows that provide a command bar context.
		/// </summary>
		/// <param name="window">IWindow window to check</param> 
		private bool IsLinkableWindow(IWindow window)
		{
			if (window is IToolWindow)
			{
				IToolWindow toolWindow = window as IToolWindow;
				// A linkable tool window is a potential window for context change only if it
				// has a command bar context. Otherwise, it means the window shouldn't be providing a context.
				return ! toolWindow.Linkable || 
					(toolWindow.IsControlCreated && 
						toolWindow.HostedControl is IToolWindowControl && 
						((IToolWindowControl) toolWindow.HostedControl).CommandBarContext != null);
			}
			else
			{
				// All the document windows are potential windows for context change. Next condition 
				// will be checked in function GetCommandBarContext
				return window is IDocumentWindow;
			}
		}//method

		/// <summary>
		/// This method retrieves the appropriate command bar context depending on the type window and its internals.
		/// This ambiguity is explained by the fact that some window may or may not have a command bar context.
		/// </summary>
		/// <param name="window">The <b>JallaRel.DbTools.IWindow</b> window to get command bar context from.</param> 
		/// <param name="documentView">The <b>JallaRel.DbTools.IDocumentView</b> document, from which we will get command bar context if window is document window.</param> 
		private ICommandBarContext GetCommandBarContext(IWindow window, IDocumentView documentView)
		{
			ICommandBarContext context = null;

			if (window is IToolWindow)
			{
				IToolWindowControl control2 = null;

				if (((IToolWindow) window).IsControlCreated)
				{
					control2 = ((IToolWindow) window).HostedControl as IToolWindowControl;
				}

				if (control2 != null)
				{
					context = control2.CommandBarContext;
				}
			}
			else if(window is IDocumentWindow)
			{
				// With no explicit view, the window's active view gives the context. A document
				// window with no active view yields null.
				if(documentView == null)
				{
					documentView = ((IDocumentWindow) window).ActiveView;
				}

				if(documentView != null)
				{
					context = documentView.CommandBarContext;
				}
			}

			return context;
		}//method		

		/// <summary>
		/// This method sets the active command bar context to the selected window.
		/// </summary>
		/// <param name="window">The <b>JallaRel.DbTools.IWindow</b> window to set command bar context of.</param>
		/// <param name="documentView">The <b>JallaRel.DbTools.IDocumentView</b> active view of the documentWindow.</param> 
		/// <param name="setCurrent">True if we should set current window.</param> 
		private void SetActiveContext(IWindow window, IDocumentView documentView, bool setCurrent)
		{
			ICommandBarContext commandBarContext = GetCommandBarContext(window, documentView);

			if (commandBarContext != null)
			{
				commandBarContext.IsActive = setCurrent;
			}
		}

		/// <summary>
		/// This method raises the <see cref="JallaRel.DbTools.WindowService.WindowActiveViewChanged">WindowActiveViewChanged</see> event.
		/// </summary>
		internal void OnActiveWindowChanged(IDocumentWindow wnd, IDocumentView newView, IDocumentView oldView)
		{
			// The old view's context is turned off before the new one is turned on, so two views
			// of one window are never both active.
			if (oldView != null)
			{
				SetActiveContext(wnd, oldView, false);
			}
			SetActiveContext(wnd, newView, true);

			if (this.windowActiveViewChanged != null)
			{
				this.windowActiveViewChanged(wnd, newView, oldView);
			}

			DataInfo(wnd);
		}
		

		/// <summary>
		/// This method raises the <see cref="JallaRel.DbTools.WindowService.WindowActivated">WindowActivated</see> event.
		/// </summary>
		protected void OnWindowActivated(IWindow window)
		{
			if (this.windowActivated != null)
				this.windowActivated(window);
		}//method
		/// <summary>
		/// This method raises the <see cref="JallaRel.DbTools.WindowService.WindowDeactivated">WindowDeactivated</see> event.
		/// </summary>
		protected void OnWindowDeactivated(IWindow window)
		{
			if (this.windowDeactivated != null)
				this.windowDeactivated(window);
		}//method
		/// <summary>
		/// This method raises the <see cref="JallaRel.DbTools.WindowService.TabbedWindowClosed">TabbedWindowClosed</see> event.
		/// </summary>
		internal void OnTabbedWindowClosed(IWindow window)
		{
			if (this.tabbedWindowClosed != null)
            {
                this.tabbedWindowClosed(window);
            }

		}//method

		/// <summary>
		/// Refreshes the status bar for the given window. For a document window the active view is
		/// used when there is one, otherwise the document.
		/// </summary>
		private void DataInfo(IWindow window)
		{
			ServiceManager.StatusBar.Clear();

            IStatusBarUser statusBarUser = null;
			if (window is IDocumentWindow)
			{
				statusBarUser = ((IDocumentWindow) window).ActiveView != null ? ((IDocumentWindow) window).ActiveView.Control as IStatusBarUser : null;

				if(statusBarUser == null)
				{
					// if active view doesn't implement IStatusBarUser, check the actual document
					statusBarUser = ((IDocumentWindow) window).Document as IStatusBarUser;
				}
			}
			else if (window is IToolWindow)
			{
				statusBarUser = ((IToolWindow) window).HostedControl as IStatusBarUser;
			}

			AsyncOperationService oper = (AsyncOperationService) ServiceManager.AsyncOperationService;
			// Running async operations take precedence over the Ready text.
			if(oper.Operations.Count > 0)
			{
				oper.UpdateStatus();
			}
			else
			{
				ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
			}

			if (statusBarUser != null && statusBarUser.UseStatusBar)
			{
				statusBarUser.SetInfo();
			}
		}

		#endregion
	}//class
}//namespace
