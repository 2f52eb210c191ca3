/*
 * Carries an exception raised by the debug engine together with the document it happened in.
 * DebuggerModule writes the exception's message to the Debug output and shows an error, and it
 * ignores events whose exception is null.
 */
namespace JallaRel.DbTools.Debugging
{
	using System;

	public delegate void DebugErrorEventHandler(object sender, DebugErrorEventArgs e);

	public class DebugErrorEventArgs : EventArgs
	{
		private Exception exception;
		private IDebugDocument document;

		/// <summary>
		/// Used when the engine has no document for the error; Document is then null.
		/// </summary>
		public DebugErrorEventArgs(Exception exception)
			: this(exception, null)
		{
		}

		public DebugErrorEventArgs(Exception exception, IDebugDocument document)
		{
			this.exception = exception;
			this.document = document;
		}

		public Exception Exception
		{
			get { return exception; }
		}

		/// <summary>
		/// The document the error happened in, or null.
		/// </summary>
		public IDebugDocument Document
		{
			get { return document; }
		}
	}
}
