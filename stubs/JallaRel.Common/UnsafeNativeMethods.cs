// Stand-in for the maker's JallaRel.Common library: the Windows API functions the program calls.
// This machine has no Windows API; each function does the nearest real thing through Windows
// Forms under Mono (windows are the Controls behind the handles), or nothing where there is
// nothing to do (noted at the function).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace JallaRel.Common
{
	public static partial class UnsafeNativeMethods
	{
		public const int WM_SETREDRAW = 0x000B;
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_KEYUP = 0x0101;
		public const int WM_SYSKEYDOWN = 0x0104;
		public const int WM_SYSKEYUP = 0x0105;
		public const int GWL_STYLE = -16;
		public const int WS_SYSMENU = 0x00080000;
		public const int WS_CHILD = 0x40000000;
		public const int WS_VISIBLE = 0x10000000;
		public const int WS_DISABLED = 0x08000000;
		public const int SW_HIDE = 0;
		public const int SW_SHOWNORMAL = 1;
		public const int SW_SHOWMINIMIZED = 2;
		public const int SW_SHOWMAXIMIZED = 3;
		public const int SW_SHOWNA = 8;
		public const int SW_RESTORE = 9;

		public delegate int Hook(int code, IntPtr wParam, IntPtr lParam);
		public delegate bool EnumWindowsCallback2(IntPtr hwnd, ref object arg);
		public delegate int FONTENUMPROC(ref NativeMethods.ENUMLOGFONT lf, IntPtr lpntme, int FontType, IntPtr lParam);

		private static Control Window(IntPtr hwnd)
		{
			return hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
		}

		/// <summary>Delivers a message to the window procedure of the control behind a handle.</summary>
		private static IntPtr Deliver(Control c, int msg, IntPtr wParam, IntPtr lParam)
		{
			Message m = Message.Create(c.Handle, msg, wParam, lParam);
			MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
			object[] args = new object[] { m };
			wndProc.Invoke(c, args);
			return ((Message)args[0]).Result;
		}

		#region Threads and processes

		public static int GetCurrentThreadId()
		{
			return Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>The pseudo handle that stands for the current process.</summary>
		public static IntPtr GetCurrentProcess()
		{
			return new IntPtr(-1);
		}

		/// <summary>Ends a process at once; only the current process (pseudo handle -1) can be reached here.</summary>
		public static bool TerminateProcess(IntPtr process, int exitCode)
		{
			if (process != new IntPtr(-1))
				return false;
			Process.GetCurrentProcess().Kill();
			return true;
		}

		#endregion

		#region Windows

		public static bool IsWindow(IntPtr hwnd)
		{
			Control c = Window(hwnd);
			return c != null && !c.IsDisposed;
		}

		public static bool IsWindowEnabled(IntPtr hwnd)
		{
			Control c = Window(hwnd);
			return c != null && c.Enabled;
		}

		public static int IsWindowVisible(IntPtr hwnd)
		{
			Control c = Window(hwnd);
			return c != null && c.Visible ? 1 : 0;
		}

		public static bool EnableWindow(IntPtr hwnd, int enable)
		{
			Control c = Window(hwnd);
			if (c == null)
				return false;
			bool wasDisabled = !c.Enabled;
			c.Enabled = enable != 0;
			return wasDisabled;
		}

		public static bool ShowWindow(IntPtr hwnd, int cmdShow)
		{
			Control c = Window(hwnd);
			if (c == null)
				return false;
			bool wasVisible = c.Visible;
			Form f = c as Form;
			switch (cmdShow)
			{
				case SW_HIDE:
					c.Visible = false;
					break;
				case SW_SHOWMINIMIZED:
					if (f != null)
						f.WindowState = FormWindowState.Minimized;
					c.Visible = true;
					break;
				case SW_SHOWMAXIMIZED:
					if (f != null)
						f.WindowState = FormWindowState.Maximized;
					c.Visible = true;
					break;
				case SW_RESTORE:
				case SW_SHOWNORMAL:
					if (f != null && f.WindowState == FormWindowState.Minimized)
						f.WindowState = FormWindowState.Normal;
					c.Visible = true;
					break;
				default:
					c.Visible = true;
					break;
			}
			return wasVisible;
		}

		public static bool SetForegroundWindow(IntPtr hwnd)
		{
			Control c = Window(hwnd);
			Form f = c != null ? c.FindForm() : null;
			if (f == null)
				return false;
			f.Activate();
			return true;
		}

		/// <summary>Windows Forms has no desktop window object; the zero handle stands for it.</summary>
		public static IntPtr GetDesktopWindow()
		{
			return IntPtr.Zero;
		}

		/// <summary>Moves a control under another; the zero (desktop) handle makes it parentless.</summary>
		public static IntPtr SetParent(IntPtr child, IntPtr newParent)
		{
			Control c = Window(child);
			if (c == null)
				return IntPtr.Zero;
			IntPtr old = c.Parent != null ? c.Parent.Handle : IntPtr.Zero;
			Control p = Window(newParent);
			if (!(c is Form) || p != null)
				c.Parent = p;
			return old;
		}

		public static IntPtr GetParent(IntPtr hwnd)
		{
			Control c = Window(hwnd);
			if (c == null)
				return IntPtr.Zero;
			if (c.Parent != null)
				return c.Parent.Handle;
			Form f = c as Form;
			return f != null && f.Owner != null ? f.Owner.Handle : IntPtr.Zero;
		}

		/// <summary>The style bits a window would have: WS_SYSMENU for a form with a control box, WS_CHILD, WS_VISIBLE, WS_DISABLED.</summary>
		public static int GetWindowLong(IntPtr hwnd, int index)
		{
			Control c = Window(hwnd);
			if (c == null || index != GWL_STYLE)
				return 0;
			int style = 0;
			Form f = c as Form;
			if (f != null && f.ControlBox && f.FormBorderStyle != FormBorderStyle.None)
				style |= WS_SYSMENU;
			if (c.Parent != null)
				style |= WS_CHILD;
			if (c.Visible)
				style |= WS_VISIBLE;
			if (!c.Enabled)
				style |= WS_DISABLED;
			return style;
		}

		/// <summary>Window style bits cannot be set on Windows Forms windows under Mono; nothing is changed.</summary>
		public static int SetWindowLong(IntPtr hwnd, int index, int newLong)
		{
			return 0;
		}

		/// <summary>Fills a RECT laid over a Rectangle: X = left, Y = top, Width = right, Height = bottom, in screen coordinates.</summary>
		public static bool GetWindowRect(IntPtr hwnd, ref Rectangle rect)
		{
			Control c = Window(hwnd);
			if (c == null)
				return false;
			Rectangle r = c.Parent != null ? c.Parent.RectangleToScreen(c.Bounds) : c.Bounds;
			rect = new Rectangle(r.Left, r.Top, r.Right, r.Bottom);
			return true;
		}

		public static bool SetWindowPos(IntPtr hwnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags)
		{
			const uint SWP_NOSIZE = 0x1, SWP_NOMOVE = 0x2, SWP_SHOWWINDOW = 0x40, SWP_HIDEWINDOW = 0x80;
			Control c = Window(hwnd);
			if (c == null)
				return false;
			if ((flags & SWP_NOMOVE) == 0)
				c.Location = c.Parent != null ? c.Parent.PointToClient(new Point(x, y)) : new Point(x, y);
			if ((flags & SWP_NOSIZE) == 0)
				c.Size = new Size(cx, cy);
			if ((flags & SWP_SHOWWINDOW) != 0)
				c.Visible = true;
			if ((flags & SWP_HIDEWINDOW) != 0)
				c.Visible = false;
			return true;
		}

		/// <summary>Calls back with each open top-level form of this thread until the callback returns false.</summary>
		public static bool EnumThreadWindows(int threadId, EnumWindowsCallback2 callback, ref object param)
		{
			List<Form> forms = new List<Form>();
			foreach (Form f in Application.OpenForms)
				if (f.IsHandleCreated && !f.InvokeRequired)
					forms.Add(f);
			foreach (Form f in forms)
				if (!callback(f.Handle, ref param))
					return false;
			return true;
		}

		/// <summary>The open form with the given caption (the class name is not known to Windows Forms).</summary>
		public static IntPtr FindWindowW(string className, string windowName)
		{
			foreach (Form f in Application.OpenForms)
				if (windowName == null || f.Text == windowName)
					return f.Handle;
			return IntPtr.Zero;
		}

		/// <summary>Destroys the native window of a control (it can be created again).</summary>
		public static bool DestroyWindow(IntPtr hwnd)
		{
			Control c = Window(hwnd);
			if (c == null)
				return false;
			MethodInfo destroy = typeof(Control).GetMethod("DestroyHandle", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			destroy.Invoke(c, null);
			return true;
		}

		#endregion

		#region Focus

		public static IntPtr GetFocus()
		{
			Form active = Form.ActiveForm;
			if (active != null)
			{
				Control focused = active.Focused ? active : FindFocused(active);
				if (focused != null)
					return focused.Handle;
			}
			foreach (Form f in Application.OpenForms)
			{
				if (f.InvokeRequired || !f.IsHandleCreated)
					continue;
				Control focused = f.Focused ? f : FindFocused(f);
				if (focused != null)
					return focused.Handle;
			}
			return IntPtr.Zero;
		}

		private static Control FindFocused(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				if (child.Focused)
					return child;
				Control inner = FindFocused(child);
				if (inner != null)
					return inner;
			}
			return null;
		}

		public static IntPtr SetFocus(IntPtr hwnd)
		{
			IntPtr previous = GetFocus();
			Control c = Window(hwnd);
			if (c != null)
				c.Focus();
			return previous;
		}

		#endregion

		#region Messages

		/// <summary>Sends a message to the window procedure of the control behind the handle.</summary>
		public static int SendMessage(IntPtr hwnd, int msg, int wParam, int lParam)
		{
			Control c = Window(hwnd);
			if (c == null)
				return 0;
			IntPtr result = Deliver(c, msg, new IntPtr(wParam), new IntPtr(lParam));
			if (msg == WM_SETREDRAW && wParam != 0)
				c.Invalidate(true);
			return result.ToInt32();
		}

		/// <summary>
		/// Sends WM_COPYDATA to a window of this process. Windows of other processes cannot be
		/// reached under Mono, so for them nothing is sent and 0 comes back.
		/// </summary>
		public static int SendMessage(IntPtr hwnd, int msg, int wParam, ref NativeMethods.COPYDATASTRUCT data)
		{
			Control c = Window(hwnd);
			if (c == null)
				return 0;
			IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.COPYDATASTRUCT)));
			try
			{
				Marshal.StructureToPtr(data, p, false);
				return Deliver(c, msg, new IntPtr(wParam), p).ToInt32();
			}
			finally
			{
				Marshal.FreeHGlobal(p);
			}
		}

		/// <summary>Mono's message queue cannot be looked into; there is never a message to take.</summary>
		public static bool PeekMessage(ref NativeMethods.Message msg, int hwnd, int filterMin, int filterMax, int remove)
		{
			return false;
		}

		#endregion

		#region Hooks

		private sealed class KeyboardHook : IMessageFilter
		{
			public Hook Proc;

			public bool PreFilterMessage(ref Message m)
			{
				if (m.Msg != WM_KEYDOWN && m.Msg != WM_KEYUP && m.Msg != WM_SYSKEYDOWN && m.Msg != WM_SYSKEYUP)
					return false;
				// lParam as a keyboard hook gets it: repeat count 1, bit 29 for Alt, bit 31 on key up.
				long lParam = 1;
				if (m.Msg == WM_SYSKEYDOWN || m.Msg == WM_SYSKEYUP)
					lParam |= 1L << 29;
				if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
					lParam |= 0xC0000000L;
				int vk = (int)((long)m.WParam & 0xFFFF);
				return Proc(0, new IntPtr(vk), new IntPtr(unchecked((int)lParam))) != 0;
			}
		}

		private static readonly Dictionary<IntPtr, IMessageFilter> hooks = new Dictionary<IntPtr, IMessageFilter>();
		private static int nextHook = 1;

		/// <summary>
		/// A keyboard hook (WH_KEYBOARD) becomes a message filter on this thread that shows each
		/// key message to the hook procedure and drops it when the procedure returns non-zero.
		/// Other hook kinds have no Windows Forms counterpart: they get a handle but are never called.
		/// </summary>
		public static IntPtr SetWindowsHookEx(int hookType, Hook proc, int module, int threadId)
		{
			IntPtr handle;
			lock (hooks)
				handle = new IntPtr(nextHook++);
			IMessageFilter filter = null;
			if (hookType == (int)NativeMethods.HookType.WH_KEYBOARD && proc != null)
			{
				filter = new KeyboardHook { Proc = proc };
				Application.AddMessageFilter(filter);
			}
			lock (hooks)
				hooks[handle] = filter;
			return handle;
		}

		public static bool UnhookWindowsHookEx(IntPtr hook)
		{
			IMessageFilter filter;
			lock (hooks)
			{
				if (!hooks.TryGetValue(hook, out filter))
					return false;
				hooks.Remove(hook);
			}
			if (filter != null)
				Application.RemoveMessageFilter(filter);
			return true;
		}

		/// <summary>There is no further hook in the chain; the message goes on its way.</summary>
		public static int CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam)
		{
			return 0;
		}

		#endregion

		#region Painting

		private static readonly Dictionary<IntPtr, PaintEventArgs> paints = new Dictionary<IntPtr, PaintEventArgs>();

		private static MethodInfo XplatMethod(string name)
		{
			Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
			return xplat == null ? null : xplat.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		}

		/// <summary>
		/// The bounds of the window's update region as Windows Forms keeps it: the part of its client
		/// area invalidated or exposed since it was last painted. No erase is sent (the callers pass 0).
		/// </summary>
		public static int GetUpdateRect(IntPtr hwnd, ref Rectangle rect, int erase)
		{
			Control c = Window(hwnd);
			Type hwndType = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
			if (c == null || hwndType == null)
				return 0;
			object window = hwndType.GetMethod("ObjectFromHandle", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, new object[] { hwnd });
			rect = (Rectangle)hwndType.GetProperty("Invalid").GetValue(window, null);
			return rect.IsEmpty ? 0 : 1;
		}

		/// <summary>
		/// Starts a paint of the window: its update region is taken as handled (rcPaint) and erased.
		/// Under Mono a window has no background of its own (an exposed part keeps what was on the
		/// screen) and Windows Forms erases at paint time, so the background is first painted as
		/// Windows Forms paints it (OnPaintBackground); then the device context of the paint (a
		/// Graphics of the window, for Graphics.FromHdc) is handed to the window procedure with
		/// WM_ERASEBKGND, and returned. fErase tells whether the window left its own erase undone.
		/// The device context is valid until EndPaint.
		/// </summary>
		public static IntPtr BeginPaint(IntPtr hwnd, ref NativeMethods.PAINTSTRUCT ps)
		{
			Control c = Window(hwnd);
			MethodInfo start = XplatMethod("PaintEventStart");
			if (c == null || start == null)
				return IntPtr.Zero;
			Message m = Message.Create(hwnd, NativeMethods.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
			object[] args = start.GetParameters().Length == 3
				? new object[] { m, hwnd, true } : new object[] { hwnd, true };
			PaintEventArgs pevent = (PaintEventArgs)start.Invoke(null, args);
			lock (paints)
				paints[hwnd] = pevent;
			Rectangle r = pevent.ClipRectangle;
			ps.rcPaint_left = r.Left;
			ps.rcPaint_top = r.Top;
			ps.rcPaint_right = r.Right;
			ps.rcPaint_bottom = r.Bottom;
			typeof(Control).GetMethod("OnPaintBackground", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { pevent });
			ps.hdc = pevent.Graphics.GetHdc();
			ps.fErase = Deliver(c, NativeMethods.WM_ERASEBKGND, ps.hdc, IntPtr.Zero) == IntPtr.Zero;
			return ps.hdc;
		}

		/// <summary>Ends the paint begun by BeginPaint.</summary>
		public static bool EndPaint(IntPtr hwnd, ref NativeMethods.PAINTSTRUCT ps)
		{
			PaintEventArgs pevent;
			lock (paints)
			{
				if (!paints.TryGetValue(hwnd, out pevent))
					return false;
				paints.Remove(hwnd);
			}
			pevent.Graphics.ReleaseHdc();
			MethodInfo end = XplatMethod("PaintEventEnd");
			if (end == null)
				return false;
			Message m = Message.Create(hwnd, NativeMethods.WM_PAINT, IntPtr.Zero, IntPtr.Zero);
			int n = end.GetParameters().Length;
			object[] args = n == 4 ? new object[] { m, hwnd, true, pevent }
				: n == 3 ? new object[] { m, hwnd, true } : new object[] { hwnd, true };
			end.Invoke(null, args);
			pevent.Dispose();
			return true;
		}

		#endregion

		#region Files dropped on a window

		private static readonly Dictionary<IntPtr, string[]> drops = new Dictionary<IntPtr, string[]>();
		private static int nextDrop = 1;

		/// <summary>
		/// Lets a window take files dropped on it: a drop is handed to its window procedure as
		/// WM_DROPFILES with a drop handle for DragQueryFile.
		/// </summary>
		public static void DragAcceptFiles(IntPtr hwnd, bool accept)
		{
			Control c = Window(hwnd);
			if (c == null)
				return;
			c.DragEnter -= OnDragEnter;
			c.DragDrop -= OnDragDrop;
			c.AllowDrop = accept;
			if (accept)
			{
				c.DragEnter += OnDragEnter;
				c.DragDrop += OnDragDrop;
			}
		}

		private static void OnDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
		}

		private static void OnDragDrop(object sender, DragEventArgs e)
		{
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files == null || files.Length == 0)
				return;
			IntPtr drop;
			lock (drops)
			{
				drop = new IntPtr(nextDrop++);
				drops[drop] = files;
			}
			Deliver((Control)sender, NativeMethods.WM_DROPFILES, drop, IntPtr.Zero);
		}

		/// <summary>
		/// With index -1 the number of dropped files; otherwise the length of that file's name,
		/// copied (in the system code page, zero-terminated) into buffer when one is given.
		/// </summary>
		public static int DragQueryFile(IntPtr drop, int index, byte[] buffer, int size)
		{
			string[] files;
			lock (drops)
				if (!drops.TryGetValue(drop, out files))
					return 0;
			if (index == -1)
				return files.Length;
			if (index < 0 || index >= files.Length)
				return 0;
			byte[] name = System.Text.Encoding.Default.GetBytes(files[index]);
			if (buffer == null)
				return name.Length;
			int n = Math.Min(name.Length, Math.Min(size, buffer.Length) - 1);
			if (n < 0)
				return 0;
			Array.Copy(name, buffer, n);
			buffer[n] = 0;
			return n;
		}

		public static void DragFinish(IntPtr drop)
		{
			lock (drops)
				drops.Remove(drop);
		}

		#endregion

		#region Fonts and images

		/// <summary>
		/// Calls back once per installed font family, marking fixed-pitch families with FIXED_PITCH
		/// (a family is fixed-pitch when "i" and "W" are equally wide).
		/// </summary>
		public static int EnumFontFamiliesEx(IntPtr hdc, ref NativeMethods.LogFont logFont, FONTENUMPROC proc, int lParam, int flags)
		{
			int result = 1;
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				foreach (FontFamily family in FontFamily.Families)
				{
					if (!family.IsStyleAvailable(FontStyle.Regular))
						continue;
					bool fixedPitch;
					using (Font font = new Font(family, 10f))
					{
						float narrow = g.MeasureString("iiiii", font).Width;
						float wide = g.MeasureString("WWWWW", font).Width;
						fixedPitch = Math.Abs(narrow - wide) < 0.5f;
					}
					NativeMethods.ENUMLOGFONT lf = new NativeMethods.ENUMLOGFONT();
					lf.elfLogFont.lfFaceName = family.Name;
					lf.elfLogFont.lfCharSet = logFont.lfCharSet;
					lf.elfLogFont.lfPitchAndFamily = fixedPitch ? NativeMethods.FIXED_PITCH : (byte)2;
					lf.elfFullName = family.Name;
					lf.elfStyle = "Regular";
					result = proc(ref lf, IntPtr.Zero, 4, new IntPtr(lParam));
					if (result == 0)
						break;
				}
			}
			return result;
		}

		/// <summary>The handle of a system icon for the OEM icon ids (32512..32517); other images are not found.</summary>
		public static IntPtr LoadImage(IntPtr instance, IntPtr name, int type, int cx, int cy, int load)
		{
			const int IMAGE_ICON = 1;
			if (instance != IntPtr.Zero || type != IMAGE_ICON)
				return IntPtr.Zero;
			switch (name.ToInt32())
			{
				case 32512: return SystemIcons.Application.Handle;
				case 32513: return SystemIcons.Hand.Handle;
				case 32514: return SystemIcons.Question.Handle;
				case 32515: return SystemIcons.Exclamation.Handle;
				case 32516: return SystemIcons.Asterisk.Handle;
				case 32517: return SystemIcons.WinLogo.Handle;
				default: return IntPtr.Zero;
			}
		}

		#endregion
	}
}
