using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The list of errors from script runs, compilations and imports.
	/// </summary>
	public interface IErrorListService
	{
		event ErrorListEventHandler ErrorAdded;
		event ErrorListEventHandler ErrorRemoved;

		int Count { get; }
		IError this[int index] { get; }

		void AddError(IError error);
		void RemoveError(IError error);
		/// <summary>Removes the errors of one provider.</summary>
		void RemoveErrors(IErrorProvider provider);
		/// <summary>Removes the errors of one document moniker.</summary>
		void RemoveErrors(string moniker);
		void Clear();
		void NavigateToError(IError error);
	}
}
