/*
 * Carries the program an engine event is about, the reason it stopped and an optional message. The
 * two-argument constructor sets the message to an empty string, so Message is null only when null
 * is passed. DebuggerModule writes the message to the Debug output only when it is non-empty.
 */
namespace JallaRel.DbTools.Debugging
{
	using System;

	public delegate void DebugProgramEventHandler(object sender, DebugProgramEventArgs e);

	public class DebugProgramEventArgs : EventArgs
	{
		private IDebugProgram program;
		private BreakReasons reason;
		private string message;

		public DebugProgramEventArgs(IDebugProgram program, BreakReasons reason)
			: this(program, reason, string.Empty)
		{
		}

		public DebugProgramEventArgs(IDebugProgram program, BreakReasons reason, string message)
		{
			this.program = program;
			this.reason = reason;
			this.message = message;
		}

		public IDebugProgram Program
		{
			get { return program; }
		}

		public BreakReasons Reason
		{
			get { return reason; }
		}

		public string Message
		{
			get { return message; }
		}
	}
}
