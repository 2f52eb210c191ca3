// Stand-in for the maker's JallaRel.Common library: Windows theme information. Windows Forms'
// visual style information stands in for the Windows theme API.
using System;
using System.Windows.Forms.VisualStyles;

namespace JallaRel.Common
{
	public static partial class Win32
	{
		/// <summary>
		/// The color scheme of the visual style in use (e.g. "NormalColor") and the style's name;
		/// false, with a message, when no visual style is in use.
		/// </summary>
		public static bool GetCurrentTheme(ref string colorScheme, ref string themeName, ref string errorMessage)
		{
			try
			{
				if (!VisualStyleInformation.IsSupportedByOS || !VisualStyleInformation.IsEnabledByUser)
				{
					errorMessage = "No visual style is in use.";
					return false;
				}
				colorScheme = VisualStyleInformation.ColorScheme ?? string.Empty;
				themeName = VisualStyleInformation.DisplayName ?? string.Empty;
				return true;
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				return false;
			}
		}
	}
}
