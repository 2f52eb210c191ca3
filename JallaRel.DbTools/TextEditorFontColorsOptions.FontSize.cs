using System;
using System.Globalization;

namespace JallaRel.DbTools
{
	public partial class TextEditorFontColorsOptions
	{
		/// <summary>
		/// Smallest and largest font size the size box accepts.
		/// </summary>
		private const int MinFontSize = 1;
		private const int MaxFontSize = 72;

		/// <summary>
		/// Takes the size typed or picked in the size box as the shared font size and refreshes
		/// the sample; a text that is not a whole number in range puts the current size back.
		/// </summary>
		private void OnSelectedFontSizeChanged()
		{
			int size;
			if (int.TryParse(cbSize.Text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out size) &&
				size >= MinFontSize && size <= MaxFontSize)
			{
				_selectedFontSize = size;
				if (dictFontColors != null && GetKeyOfCurSelectedItem() != null)
					ReLoadFontColorsSample();
			}
			else
			{
				cbSize.Text = _selectedFontSize.ToString();
			}
		}
	}
}
