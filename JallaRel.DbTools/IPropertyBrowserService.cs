namespace JallaRel.DbTools
{
	/// <summary>
	/// The Properties window; it shows the SelectedObject of the active window.
	/// </summary>
	public interface IPropertyBrowserService
	{
		IWindow Window { get; }

		void UpdateSelectedObject();

		void ClearSelectedObject();
	}
}
