/*
 * Routes keystrokes on the current UI thread to shortcut commands. The constructor installs a
 * thread keyboard hook whose callback, KeyHookProc, blocks re-entry and hands each key to
 * ProcessKeyDown. ProcessKeyDown folds in the modifier state, resolves one- or two-key shortcuts
 * through the active window's context with the global context as fallback, and invokes the
 * command. Initialize must run after construction: it registers the schemes listed in
 * schemeEntries and activates the stored one, and loading that scheme rebuilds every context's
 * shortcut index. Keys that no shortcut consumes are offered to KeyDown and KeyUp subscribers.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class ShortcutManager: IShortcutManager, IDisposable
	{
		/// <summary>
		/// Element and attribute names used in the shortcut scheme XML.
		/// </summary>
		public const string XmlTagKeyMapping = "KeyMapping";
		public const string XmlTagShortcut = "Shortcut";
		public const string XmlTagShortcutTable = "ShortcutTable";
		public const string XmlAttributeContextName = "ContextName";
		public const string XmlAttributeDisplayName = "DisplayName";
		public const string XmlAttributeVersion = "Version";
		public const string XmlAttributeFirstKey = "FirstKey";
		public const string XmlAttributeGroup = "Group";
		public const string XmlAttributeName = "Name";
		public const string XmlAttributeSecondKey = "SecondKey";

		public static string Version = "1.0";

		/// <summary>
		/// Key and display-name pairs that Initialize turns into schemes; the list is static, so
		/// every instance shares it, and AddScheme only has an effect when it is called before
		/// Initialize.
		/// </summary>
		internal static ArrayList schemeEntries = new ArrayList();

		private ShortcutSchemeCollection schemes;
		private ShortcutContextCollection contexts;
		private IShortcutScheme activeScheme;
		private IntPtr hook;
		/// <summary>
		/// Set while ProcessKeyDown runs, so a key raised during command execution is passed on
		/// rather than processed re-entrantly.
		/// </summary>
		private bool callingHook;
		private UnsafeNativeMethods.Hook hookProc;
		private bool enabled = true;
		private bool disposed;
		/// <summary>
		/// True while a two-key shortcut waits for its second key; firstKey holds the first key of
		/// that chord.
		/// </summary>
		private bool isFirstKey;
		private Shortcut firstKey;
		/// <summary>
		/// Fallback context used when the active context has no match for a key.
		/// </summary>
		private ShortcutContext globalContext = null;

#region Constructor and destructor ............................................

		/// <summary>
		/// Constructor.
		/// </summary>
		public ShortcutManager()
		{
            schemeEntries.Add(new System.Collections.DictionaryEntry("Default", "(Default Settings)"));
            schemeEntries.Add(new System.Collections.DictionaryEntry("BDS", "Borland Delphi"));
            schemeEntries.Add(new System.Collections.DictionaryEntry("VC6", "Microsoft VC++ 6"));

			schemes = new ShortcutSchemeCollection(this);
	
			contexts = new ShortcutContextCollection(this);
            globalContext = (ShortcutContext)contexts.Add("Global", SR.Global);

			// The delegate is kept in a field so it stays referenced for as long as native code
			// holds the hook callback.
			hookProc = new UnsafeNativeMethods.Hook(KeyHookProc);
			
			// WH_KEYBOARD with the current thread id, so only keys sent to this UI thread reach
			// KeyHookProc.
			hook = UnsafeNativeMethods.SetWindowsHookEx(
				(int)NativeMethods.HookType.WH_KEYBOARD, 
				hookProc, 
				0, 
				UnsafeNativeMethods.GetCurrentThreadId());
		}

		/// <summary>
		/// Removes the keyboard hook.
		/// </summary>
		public void Dispose()
		{
			// The flag makes repeated Dispose calls no-ops.
			if (!disposed)
			{
				UnsafeNativeMethods.UnhookWindowsHookEx(hook);
				hook = IntPtr.Zero;
				hookProc = null;
				disposed = true;
			}
		}

#endregion

#region Initialization ........................................................

		public void Initialize()
		{
			ServiceManager.Windows.WindowActivated += 
				new WindowEventHandler(OnWindowActivated);

            string schemeDir = System.IO.Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder], "ShortcutSchemes");
            if (!System.IO.Directory.Exists(schemeDir)) System.IO.Directory.CreateDirectory(schemeDir);

            for (int i = 0; i < schemeEntries.Count; i++)
            {
                // Each entry becomes a scheme whose resource name is built from its key; for
                // example, VC6 gives ShortcutSchemes.VC6.xml.
                IShortcutScheme s = schemes.Add((string)(((System.Collections.DictionaryEntry)schemeEntries[i]).Key), (string)(((System.Collections.DictionaryEntry)schemeEntries[i]).Value));
                ((ShortcutScheme)s).ResourceName = string.Format("{0}.{1}.xml", "ShortcutSchemes", (string)(((System.Collections.DictionaryEntry)schemeEntries[i]).Key));
            }

			// A missing or unknown stored name yields null, and then the first scheme is used.
			IShortcutScheme scheme = schemes[(string)ServiceManager.Options.GetValue("ActiveShortcutScheme")];
			if (scheme == null)
				scheme = schemes[0];

			ActiveScheme = scheme;

		}

        internal void AddScheme(string SchemeName, string schemeDisplayName)
        {
            schemeEntries.Add(new System.Collections.DictionaryEntry(SchemeName, schemeDisplayName));
        }

#endregion
        
#region Properties and events .................................................

		/// <summary>
		/// Gets or sets the active shortcut scheme.
		/// </summary>
		public IShortcutScheme ActiveScheme
		{
			get
			{
				return activeScheme;
			}

			set
			{
				// Order matters: the old scheme is unloaded before the new one loads, and contexts
				// rebuild their indexes only after loading. Setting null unloads the old scheme,
				// stores nothing and still raises ActiveSchemeChanged.
				if (activeScheme != value)
				{
					if (activeScheme != null)
						((ShortcutScheme)activeScheme).Unload();

					activeScheme = value;

					if (activeScheme != null)
					{
						((ShortcutScheme)activeScheme).Load(false);

						foreach (ShortcutContext context in contexts)
						{
							context.RebuildShortcutIndexes();
						}

						ServiceManager.Options.SetValue(
							"ActiveShortcutScheme", activeScheme.Name);
					}

					if (ActiveSchemeChanged != null)
						ActiveSchemeChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the schemes.
		/// </summary>
		public IShortcutSchemeCollection Schemes
		{
			get
			{
				return schemes;
			}
		}

		/// <summary>
		/// Gets the shortcut contexts.
		/// </summary>
		public IShortcutContextCollection Contexts
		{
			get
			{
				return contexts;
			}
		}

		/// <summary>
		/// Gets the active keyboard context.
		/// </summary>
		public IShortcutContext GetActiveContext()
		{
			IWindowService winService = ServiceManager.Windows;
			IToolWindow toolWindow = winService.ActiveWindow as IToolWindow;
			string contextName = null;

			if (toolWindow != null)
			{
				IToolWindowControl control = toolWindow.HostedControl as IToolWindowControl;
			
				if (control != null)
					contextName = control.ShortcutContext;

				// A tool window without a context name falls back to the first context.
				if (contextName != null && contextName != "")
					return contexts[contextName];
				else
					return contexts[0];
			}
			else
			{
				IDocumentWindow docWindow = winService.ActiveWindow 
					as IDocumentWindow;
				
				if (docWindow != null)
				{
					contextName = docWindow.ActiveView.ShortcutContext;

					if (contextName != null && contextName != "")
						return contexts[contextName];
				}
			}
			
			return contexts[0];
		}

		public event EventHandler ActiveSchemeChanged;

#endregion

#region Keboard hook ..........................................................

		protected int KeyHookProc(
			int ncode,
			IntPtr wParam,
			IntPtr lParam)
		{
			int nResult = 0;
			// Default is don't handle
			bool continueProcessing = true;

			// should the key be processed?
			if ((ncode == 0) && enabled && !callingHook && lParam != IntPtr.Zero)
			{
				try
				{
					// On 64-bit, the pointers are narrowed through long, since the key code and
					// keystroke flags sit in the low 32 bits.
					callingHook = true;
					// Don't pass from user's hook if hooking is off or we are re-entrant
					if (IntPtr.Size == 4)
						continueProcessing = !ProcessKeyDown((int)wParam, (int)lParam);
					else
						continueProcessing = !ProcessKeyDown((int)(long)wParam, (int)(long)lParam);
				}
				catch(Exception E)
				{
					ServiceManager.HandleException(this, E);
					// An OperationAbortedException lets the key continue to the next hook; any
					// other exception consumes the key.
					continueProcessing = E is OperationAbortedException;
				}
				finally
				{
					callingHook = false;
				}
			}

			// Don't call next hook if we've been told not to
			if (!continueProcessing)
			{
				// Returning nonzero without calling the next hook swallows the key.
				nResult = -1;
			}
			else
			{
				// User's processing was done, or hooking is off, so call the next windows procedure
				nResult = UnsafeNativeMethods.CallNextHookEx(hook, ncode, wParam, lParam);
			}

			// After a consumed key with code 112, every queued message with id 77 is removed; the
			// final argument 1 asks PeekMessage to remove what it finds.
			if (!continueProcessing && (int)wParam == 112 && ncode == 0)
			{
				NativeMethods.Message msg = new NativeMethods.Message();
				while (UnsafeNativeMethods.PeekMessage(ref msg, 0, 77, 77, 1));
			}

			return nResult;
		}

		private bool ProcessKeyDown(int wParam, int lParam)
		{
			bool handled = false;
			// Bit 31 of lParam is the transition flag: 0 while the key goes down, 1 on release.
			bool keyDown = (lParam & 0x80000000) == 0;
            bool userActivated = keyDown;

			Keys keyCode = (Keys)wParam;

			bool modifierKey;
			switch (keyCode)
			{
				case Keys.ShiftKey:
				case Keys.ControlKey:
					modifierKey = true;
					break;
				default:
					modifierKey = keyCode == Keys.Menu;
					break;
			}
			
			// Shift, Ctrl and Alt become 0 so that only their flag bits remain. Pressing Ctrl
			// alone gives Keys.Control, while Ctrl+K gives Keys.K | Keys.Control.
			switch (keyCode)
			{
				case Keys.ShiftKey:
				case Keys.ControlKey:
				case Keys.Menu:
					keyCode = 0;
					break;
			}

			bool ctrl, shift, alt;
			WinUtils.GetControlKeys(out shift, out ctrl, out alt);
			if (shift)
				keyCode |= Keys.Shift;
			if (ctrl)
				keyCode |= Keys.Control;
			if (alt)
				keyCode |= Keys.Alt;

            // Shortcuts fire only on key-down, outside bar customization, and while the main
            // window owns dialogs. Otherwise the key is only offered to KeyDown or KeyUp
            // subscribers.
            userActivated = userActivated && !((DevExpress.XtraBars.BarManager)ServiceManager.Globals[ConfigRes.BarManager]).IsCustomizing;
			if (userActivated)
			   userActivated = ServiceManager.MainWindow != null && ServiceManager.Windows.DialogOwner != null && ServiceManager.MainWindow.Handle == ServiceManager.Windows.DialogOwner.Handle;
			if (userActivated && !handled && !modifierKey)
			{
				ShortcutContext activeContext = GetActiveContext() as ShortcutContext;
				ICommand command = null;

                // For the second key of a chord, the active context is tried first and then the
                // global one. The key is consumed even when nothing matches, and the failure is
                // shown on the status bar.
                if (isFirstKey)
				{
					isFirstKey = false;
					command = activeContext.ProcesSecondKey(firstKey, keyCode) ;
                    if (command == null && activeContext != globalContext)
                        command = globalContext.ProcesSecondKey(firstKey, keyCode);
                    if (command == null)
                        ServiceManager.StatusBar.SetText(
                            String.Format(SR.ShortcutInvalidKeyCombination, 
                            ShortcutTableEntry.KeyToString(firstKey), 
                            ShortcutTableEntry.KeyToString(keyCode)));
				
					handled = true;
				}
				else
				{
					firstKey = (Shortcut)keyCode;
					// ProcessFirstKey either returns a command or sets isFirstKey when the key
					// starts a chord; the global context is tried only when the active context
					// gives neither.
					command = activeContext.ProcessFirstKey(firstKey, out isFirstKey);
                    if (command == null && !isFirstKey && activeContext != globalContext)
                    {
                        activeContext = globalContext;
                        command = activeContext.ProcessFirstKey(firstKey, out isFirstKey);
                    }
					if (isFirstKey)
						ServiceManager.StatusBar.SetText(
							String.Format(SR.ShortcutWaitingForSecondKey, 
							ShortcutTableEntry.KeyToString(firstKey)));

					handled = (isFirstKey) ? true : command != null;
				}
				// Chord state and status text are cleared before the command runs. Any status
				// other than Handled lets the key through to user events and the next hook.
				if (handled && command != null)
				{
                        ResetHook();

						CommandStatus status = ServiceManager.Commands.InvokeCommand(
							command);
                        handled = status == CommandStatus.Handled;

				}
			}
            // Unhandled keys, including modifiers and key-ups, go to KeyDown or KeyUp; a
            // subscriber that sets Handled consumes the key.
            if (!handled) handled = RaiseUserKeyEvent(!keyDown, keyCode);
			return handled;
		}

        /// <summary>
        /// Occurs when a key is pressed.
        /// </summary>
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        public event KeyEventHandler KeyUp;


        private bool RaiseUserKeyEvent(bool up, Keys keyCode)
        {
            if ((up && KeyUp != null) || (!up && KeyDown != null))
            {
                KeyEventArgs e = new KeyEventArgs(keyCode);
                if (up)
                    KeyUp(this, e);
                else
                    KeyDown(this, e);
                // Without subscribers for that direction, the result is false.
                return  e.Handled;
            }
            return false;
        }

#endregion

		private void ResetHook()
		{
			ServiceManager.StatusBar.SetText("");
			isFirstKey = false;
			firstKey = 0;
		}

		/// <summary>
		/// Activating another window abandons a pending chord.
		/// </summary>
		private void OnWindowActivated(IWindow activeWindow)
		{
			if (isFirstKey)
				ResetHook();
		}

	}

}
