using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The data window: a tool window that shows query results instead of (or besides) the
	/// document's own data view (options RedirectToDataWindow, ActivateDataWindow).
	/// </summary>
	public interface IDataViewService
	{
		/// <summary>
		/// The data window.
		/// </summary>
		IToolWindow Window { get; }

		/// <summary>
		/// Shows the results in the data window; with activate the window is brought up.
		/// </summary>
		void ShowData(DataSet dataSet, IDataConnectionSupport connectionSupport, bool activate);

		/// <summary>
		/// Drops the results shown in the data window.
		/// </summary>
		void Clear();
	}
}
