using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The style editors of the Fonts and Colors page that are enabled for a text element.
	/// </summary>
	[Flags]
	public enum TextElementControls
	{
		None = 0,
		Foreground = 1,
		Background = 2,
		/// <summary>
		/// The bold and italic check boxes.
		/// </summary>
		FontStyle = 4,
		Underline = 8,
		All = Foreground | Background | FontStyle | Underline
	}
}
