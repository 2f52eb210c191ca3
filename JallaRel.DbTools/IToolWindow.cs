using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A dockable window hosting one control, which may be created only when the window is first
	/// shown.
	/// </summary>
	public interface IToolWindow : IWindow
	{
		string Id { get; }

		/// <summary>
		/// The caption shown on the window's tab and title, which may be longer than Caption.
		/// </summary>
		string FullCaption { get; set; }

		/// <summary>
		/// The hosted control; reading it creates the control when needed.
		/// </summary>
		Control HostedControl { get; }

		bool IsControlCreated { get; }

		/// <summary>
		/// True when docked, floating or auto-hidden; false when shown as a tab among the documents.
		/// </summary>
		bool Linkable { get; set; }

		bool AutoHides { get; set; }

		WindowVisibility DefaultVisibility { get; set; }
	}

	/// <summary>
	/// Creates the control of a tool window when the window is first shown.
	/// </summary>
	public delegate Control ControlCreatorCallback();
}
