using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The tool windows and document windows of the application.
	/// </summary>
	public interface IWindowService : IEnumerable, IService
	{
		int Count { get; }

		IWindow this[int index] { get; }

		IWindow ActiveWindow { get; set; }

		IWindow ActiveDocumentWindow { get; }

		/// <summary>
		/// The window dialogs should be owned by: the innermost modal dialog, or the main window.
		/// </summary>
		IWin32Window DialogOwner { get; }

		VisualStyle Style { get; }

		IToolWindow CreateToolWindow(Control control, string caption, Image icon, string id);

		IToolWindow CreateToolWindow(ControlCreatorCallback callback, string caption, Image icon, string id);

		/// <summary>
		/// Creates a tool window whose control the module creates (IModule.CreateToolWindowControl).
		/// </summary>
		IToolWindow CreateToolWindow(Guid moduleId, string caption, Image icon, string id);

		IDocumentWindow CreateDocumentWindow(IDocument document);

		IToolWindow FindToolWindow(string id);

		void EnterModalMode(IntPtr exceptWindow);

		void LeaveModalMode();

		event WindowEventHandler WindowActivated;
	}
}
