using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Images of completion kinds in the completion lists and the navigation bar.
	/// </summary>
	public class CompletionHelper
	{
		public static ImageList ImageList
		{
			get { return ServiceManager.ImageRepository.Images; }
		}

		/// <summary>
		/// The image index of a completion kind (-1 for none).
		/// </summary>
		public static int GetImageIndex(long type)
		{
			int image;
			switch (type)
			{
				case 2L: image = 1710; break;       // local variable
				case 8L: image = 1711; break;       // parameter
				case 16L:
				case 32L: image = 1712; break;      // column / member
				case 64L: return -1;                // keyword
				case 128L: image = 1713; break;     // table
				case 256L: image = 1714; break;     // view
				case 1024L: image = 1715; break;    // procedure
				case 2048L:
				case 4096L: image = 1716; break;    // function
				case 16384L: image = 1717; break;   // database
				default: return -1;
			}
			return ServiceManager.ImageRepository.GetImageIndex(image);
		}

		private CompletionHelper() { }
	}
}
