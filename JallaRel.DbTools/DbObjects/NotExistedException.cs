using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Thrown when a named database object does not exist on the server.
	/// </summary>
	public class NotExistedException : DbToolsException
	{
		public NotExistedException(string objectName)
			: base(string.Format(ErrorsRes.ObjectNotExists, objectName))
		{
			ObjectName = objectName;
		}

		public string ObjectName;
	}
}
