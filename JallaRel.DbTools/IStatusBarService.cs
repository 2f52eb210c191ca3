using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The text of the main window's status bar.
	/// </summary>
	public interface IStatusBarService
	{
		void SetText(string text);

		/// <summary>
		/// Shows the text in the given colours until the next SetText.
		/// </summary>
		void SetText(string text, Color foreColor, Color backColor);

		void Clear();
	}
}
