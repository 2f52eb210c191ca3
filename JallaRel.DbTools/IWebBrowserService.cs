namespace JallaRel.DbTools
{
	/// <summary>
	/// The web browser tool windows: showing a browser and opening an address in it.
	/// </summary>
	public interface IWebBrowserService
	{
		/// <summary>
		/// Brings the last used browser window forward, or opens one on the home page.
		/// </summary>
		void ShowBrowser();

		/// <summary>
		/// Opens the address in the last used browser window, or in a new one.
		/// </summary>
		void Navigate(string url);
	}
}
