/*
 * Describes work run on a worker thread, together with the event arguments and delegates that
 * report on it. AsyncOperationEventArgs carries the operation, and AsyncExceptionEventArgs adds
 * the exception it raised.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A piece of work running on a worker thread. Long loops poll CancelRequested.
	/// </summary>
	public interface IAsyncOperation
	{
		string Name { get; }

		bool CancelRequested { get; }

		bool IsDone { get; }

		void Cancel();
	}

	public class AsyncOperationEventArgs : EventArgs
	{
		private IAsyncOperation asyncOperation;

		public AsyncOperationEventArgs(IAsyncOperation asyncOperation)
		{
			this.asyncOperation = asyncOperation;
		}

		public IAsyncOperation AsyncOperation
		{
			get { return asyncOperation; }
		}
	}

	/// <summary>
	/// Derives from AsyncOperationEventArgs, so code written against the base type can read the
	/// operation from either.
	/// </summary>
	public class AsyncExceptionEventArgs : AsyncOperationEventArgs
	{
		private Exception exception;

		public AsyncExceptionEventArgs(IAsyncOperation asyncOperation, Exception exception) : base(asyncOperation)
		{
			this.exception = exception;
		}

		public Exception Exception
		{
			get { return exception; }
		}
	}

	public delegate void AsyncOperationEventHandler(object sender, AsyncOperationEventArgs e);

	public delegate void AsyncExceptionEventHandler(object sender, AsyncExceptionEventArgs e);
}
