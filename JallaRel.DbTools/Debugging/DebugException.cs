namespace JallaRel.DbTools.Debugging
{
	using System;

	/// <summary>
	/// A failure of the debugger itself (not of the debugged code).
	/// </summary>
	public class DebugException : Exception
	{
		public DebugException(string message)
			: base(message)
		{
		}

		public DebugException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
