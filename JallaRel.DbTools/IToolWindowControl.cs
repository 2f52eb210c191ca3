using System;
using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A control hosted in a tool window.
	/// </summary>
	public interface IToolWindowControl
	{
		IToolWindow Window { get; set; }

		/// <summary>
		/// The size the window takes when it floats; Size.Empty keeps the docking manager's size.
		/// </summary>
		Size FloatingSize { get; }

		ICommandBarContext CommandBarContext { get; }

		string ShortcutContext { get; }

		event EventHandler Activated;

		event EventHandler FloatingSizeChanged;

		void OnToolWindowClosed();
	}
}
