/*
 * Fixed English error texts kept as constants; ObjectNotExists has a {0} placeholder for
 * String.Format to fill with the object name.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Error messages.
	/// </summary>
	internal sealed class ErrorsRes
	{
		private ErrorsRes()
		{
		}

		public const string DbObjectSource_UnexpectedEnd = "Unexpected end of the object source.";
		public const string DbObject_NoDatabaseSelected = "No database is selected.";
		public const string FileNotExists = "The file does not exist.";
		public const string InvalidValue = "The value is not valid.";
		public const string ObjectNotExists = "The object {0} does not exist.";
	}
}
