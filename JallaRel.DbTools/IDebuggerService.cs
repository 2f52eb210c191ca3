namespace JallaRel.DbTools
{
	/// <summary>
	/// The debugger: runs debug sessions through the engines of the providers and keeps the
	/// breakpoints of the documents.
	/// </summary>
	public interface IDebuggerService
	{
		/// <summary>
		/// True while a program is being debugged.
		/// </summary>
		bool HasDebugSession { get; }

		/// <summary>
		/// The breakpoints set in documents.
		/// </summary>
		IBreakpointService Breakpoints { get; }

		/// <summary>
		/// True when the document with this moniker belongs to the running debug session.
		/// </summary>
		bool IsDocumentDebugging(string moniker);

		/// <summary>
		/// Ends the running session; when ask is true the user is asked first. Returns false when
		/// the session goes on.
		/// </summary>
		bool TerminateDebugSession(bool ask);
	}
}
