using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Something that adds errors to the error list and can show where they are.
	/// </summary>
	public interface IErrorProvider
	{
		IError AddError(ErrorCategory category, string description, string moniker, int line, int column, int character);
		void NavigateToError(IError error);
		void OnRemoveError(IError error);
	}
}
