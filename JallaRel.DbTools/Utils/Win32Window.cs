using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Wraps a window handle as an IWin32Window, e.g. to own a dialog.
	/// </summary>
	public class Win32Window : IWin32Window
	{
		private IntPtr handle;

		public Win32Window(IntPtr handle)
		{
			this.handle = handle;
		}

		public IntPtr Handle
		{
			get { return handle; }
		}
	}
}
