using System;
using System.Runtime.Serialization;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Thrown when the user cancels an operation. It is traced but never shown as an error.
	/// </summary>
	[Serializable]
	public class OperationAbortedException : DbToolsException
	{
		public OperationAbortedException() : base("The operation was aborted.")
		{
		}

		public OperationAbortedException(string message) : base(message)
		{
		}

		public OperationAbortedException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected OperationAbortedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
