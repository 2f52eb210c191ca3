namespace JallaRel.DbTools.Debugging
{
	using System.Drawing;

	/// <summary>
	/// A text editor that can show the debugger's marks: the lines with breakpoints and the
	/// statement the program stopped at.
	/// </summary>
	public interface IBreakpointMarkers
	{
		/// <summary>
		/// Marks the zero-based lines as breakpoint lines (replacing the former marks).
		/// </summary>
		void SetBreakpointLines(int[] lines);

		/// <summary>
		/// Marks the statement the program stands at; an empty rectangle removes the mark.
		/// </summary>
		void SetCurrentStatement(Rectangle range);
	}
}
