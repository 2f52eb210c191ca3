using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A tool window or a document window of the window service.
	/// </summary>
	public interface IWindow : IDisposable
	{
		string Caption { get; set; }

		bool Visible { get; set; }

		/// <summary>
		/// The object the property browser shows while this window is active.
		/// </summary>
		object SelectedObject { get; set; }

		void Activate();

		/// <summary>
		/// Shows the window without moving the keyboard focus.
		/// </summary>
		void ShowNoActivate();

		void Close();
	}

	public delegate void WindowEventHandler(IWindow window);

	public delegate void DocumentWindowEventHandler(IDocumentWindow window, IDocumentView newView, IDocumentView oldView);
}
