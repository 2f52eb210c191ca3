using System;

namespace JallaRel.DbTools.WebBrowser
{
	/// <summary>
	/// Highlights search keywords in the browser that shows a given address.
	/// </summary>
	public class HighlightText
	{
		public HighlightText()
		{
		}

		/// <summary>
		/// Marks every keyword (separated by blanks) in the browser showing url. The browser has
		/// already been sent to url by the caller; target is not used.
		/// </summary>
		public void NavigateAndFind(string url, string keywords, ref object target)
		{
			AxWebBrowser browser = AxWebBrowser.FindBrowser(url);
			if (browser == null || keywords == null)
				return;

			browser.Highlight(keywords.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
