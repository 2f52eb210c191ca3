using System;
using System.Threading;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Routes exceptions that nothing caught to the trace and to the user.
	/// </summary>
	public sealed class UnhandledExceptionHelper
	{
		private UnhandledExceptionHelper()
		{
		}

		public static void SetupExceptionHandlers()
		{
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			try
			{
				ServiceManager.HandleException(null, e.Exception);
			}
			catch (Exception inner)
			{
				// The message service itself failed; fall back to a plain message box.
				Tracer.WriteException(inner);
				MessageBox.Show(e.Exception.ToString(), Application.ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// The runtime ends the process after this handler; only the trace can be written.
			Tracer.WriteException(e.ExceptionObject as Exception);
			Tracer.Close();
		}
	}
}
