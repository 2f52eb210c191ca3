namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// A debug engine of one database provider: it launches a program for a target, creates and
	/// binds breakpoints and reports the program's stops and errors through its events.
	/// </summary>
	public interface IDebugEngine
	{
		string Name { get; }

		IDebugProgram Program { get; }

		event DebugProgramEventHandler ProgramBreak;
		event DebugProgramEventHandler ProgramLaunched;
		event DebugProgramEventHandler ProgramTerminated;
		event DebugErrorEventHandler EngineError;
		event DebugErrorEventHandler InterpreterError;
		event DebugErrorEventHandler UnhandledException;

		void LaunchSuspended(DebugTarget target);

		void ContinueFromSynchronizePoint();

		IBreakpoint CreateBreakpoint(BreakpointRequest request);

		void Synchronize();

		void DestroyProgram(IDebugProgram program);

		void BindBreakpoint(IBreakpoint breakpoint);

		void UnbindBreakpoint(IBreakpoint breakpoint);
	}
}
