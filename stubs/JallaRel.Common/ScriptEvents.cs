// Stand-in for the maker's JallaRel.Common library: the events a provider script raises while it
// runs (an error in one statement, and progress through the script text).
using System;

namespace JallaRel.Common
{
	/// <summary>An error in one statement of a script; set Ignore to go on with the next statement.</summary>
	public partial class ScriptErrorEventArgs : EventArgs
	{
		private readonly Exception exception;
		private readonly int lineNumber;
		private readonly int linePosition;

		public ScriptErrorEventArgs(Exception exception, int lineNumber, int linePosition)
		{
			this.exception = exception;
			this.lineNumber = lineNumber;
			this.linePosition = linePosition;
		}

		/// <summary>The error the statement raised.</summary>
		public Exception Exception { get { return exception; } }

		/// <summary>1-based line of the script where the failing statement starts.</summary>
		public int LineNumber { get { return lineNumber; } }

		/// <summary>1-based column of the script where the failing statement starts.</summary>
		public int LinePosition { get { return linePosition; } }

		/// <summary>True to skip the failing statement and run the rest of the script.</summary>
		public bool Ignore { get; set; }
	}

	public delegate void ScriptErrorEventHandler(object sender, ScriptErrorEventArgs e);

	/// <summary>Progress through a script: the offset in the script text reached so far.</summary>
	public partial class ScriptProgressEventArgs : EventArgs
	{
		private readonly long offset;

		public ScriptProgressEventArgs(long offset)
		{
			this.offset = offset;
		}

		/// <summary>Character offset in the script text just past the statement that ran.</summary>
		public long Offset { get { return offset; } }
	}

	public delegate void ScriptProgressEventHandler(object sender, ScriptProgressEventArgs e);
}
