/*
 * Exception type for dynamic help errors; it carries only a message.
 */
using System;
namespace JallaRel.DbTools.MySql
{

	internal class DynamicHelpServiceException : ApplicationException
	{
		public DynamicHelpServiceException(string message)
			: base(message)
		{
		}
	}
}
