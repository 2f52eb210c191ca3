using System;

namespace JallaRel.DbTools.WebBrowser
{
	/// <summary>
	/// Raised with the text the browser wants shown in the status bar.
	/// </summary>
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(string Text);
}
