using System.ComponentModel;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The async operations that are running.
	/// </summary>
	public interface IAsyncOperationService
	{
		/// <summary>
		/// The UI thread's marshal control, for raising events on that thread.
		/// </summary>
		ISynchronizeInvoke Target { get; }

		bool IsRunning(string name);

		/// <summary>
		/// The running operation with the name, or null.
		/// </summary>
		IAsyncOperation this[string name] { get; }
	}
}
