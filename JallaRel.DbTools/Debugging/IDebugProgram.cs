namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// One running debug session of a target, created by an engine.
	/// </summary>
	public interface IDebugProgram
	{
		/// <summary>
		/// The frames of the current stop, IStackFrame items, the innermost first.
		/// </summary>
		System.Collections.IList CallStack { get; }

		bool CanTerminate { get; }

		bool CanBreak { get; }

		IDebugEngine DebugEngine { get; }

		bool Terminated { get; }

		void Continue(StepKind stepKind);

		void CauseBreak();

		void Terminate();
	}
}
