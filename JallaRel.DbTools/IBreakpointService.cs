namespace JallaRel.DbTools
{
	/// <summary>
	/// The breakpoints of all documents, kept by the debugger service.
	/// </summary>
	public interface IBreakpointService
	{
		/// <summary>
		/// Shows the breakpoints set for the document as markers in its text editor.
		/// </summary>
		void CreateMarkers(ITextEditor textEditor, IDocument document);
	}
}
