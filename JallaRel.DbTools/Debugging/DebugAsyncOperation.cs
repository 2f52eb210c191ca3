/*
 * Runs a delegate given to Start as the work of an AsyncOperation: the delegate is stored first,
 * and the overridden DoWork calls it when it is not null.
 */
namespace JallaRel.DbTools.Debugging
{
	using JallaRel.DbTools.Utils;

	internal class DebugAsyncOperation : AsyncOperation
	{
		private DebugOperationDelegate fOperation;

		public DebugAsyncOperation()
			: base(null)
		{
		}

		public void Start(DebugOperationDelegate operation)
		{
			fOperation = operation;
			Start();
		}

		protected override void DoWork()
		{
			if (fOperation != null)
				fOperation();
		}
	}
}
