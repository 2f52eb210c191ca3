using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The Output window: named panes of text, written from any thread.
	/// </summary>
	public interface IOutputService : IService
	{
		/// <summary>
		/// Name of the pane the Output window shows.
		/// </summary>
		string ActivePane { get; set; }

		IWindow Window { get; }

		void AddPane(string name, string caption, int iconIndex, bool showTime);

		/// <summary>
		/// The pane with the name, or null.
		/// </summary>
		App.Pane GetPane(string name);

		void OutputString(string paneName, string text);

		void OutputString(string paneName, string text, bool activatePane);

		/// <summary>
		/// Writes a line linked to an Error List entry.
		/// </summary>
		void OutputErrorString(string paneName, string text, IError error);

		void Clear(string paneName);
	}
}
