using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Kind of an entry in the error list.
	/// </summary>
	public enum ErrorCategory
	{
		Error,
		Warning,
		Message
	}

	/// <summary>
	/// An entry of the error list: what went wrong and where (document moniker, line, column).
	/// </summary>
	public interface IError
	{
		IErrorProvider Provider { get; }
		ErrorCategory Category { get; }
		string Description { get; }
		string Moniker { get; }
		int Line { get; }
		int Column { get; }
		int Character { get; }
	}
}
