using System;

namespace JallaRel.DbTools
{
	public partial class MessageService
	{
		private partial class CustomMessageForm
		{
			/// <summary>
			/// Turns the measured button text widths into button widths: every button gets the
			/// width of the widest text plus its padding, and at least the standard width.
			/// </summary>
			private void AdjustButtonWidths(int[] widths)
			{
				int width = m_buttonWidth;
				for (int i = 0; i < widths.Length; i++)
					width = Math.Max(width, widths[i] + m_buttonTextPadding * 2);
				for (int i = 0; i < widths.Length; i++)
					widths[i] = width;
			}
		}
	}
}
