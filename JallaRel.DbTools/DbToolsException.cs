using System;
using System.Runtime.Serialization;

namespace JallaRel.DbTools
{
	/// <summary>
	/// An error the application reports to the user with its own message.
	/// </summary>
	[Serializable]
	public class DbToolsException : ApplicationException
	{
		public DbToolsException()
		{
		}

		public DbToolsException(string message) : base(message)
		{
		}

		public DbToolsException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected DbToolsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
