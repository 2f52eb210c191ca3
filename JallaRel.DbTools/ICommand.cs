using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A named command of a command group. Its state is shown by every control that presents it.
	/// </summary>
	public interface ICommand
	{
		string Name { get; }

		string Group { get; }

		string Category { get; }

		string Text { get; set; }

		string ToolTip { get; set; }

		int ImageIndex { get; }

		bool Enabled { get; set; }

		bool Visible { get; set; }

		bool Checked { get; set; }

		/// <summary>
		/// The controls presenting this command (ICommandBarControl) and, for each, the command bar
		/// holding it (ICommandBar).
		/// </summary>
		IDictionary Controls { get; }
	}
}
