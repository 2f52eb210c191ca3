using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Numbers of images in the image repository that the application shell uses.
	/// </summary>
	public sealed class ResImageList
	{
		public enum ImageListIndex
		{
			/// <summary>
			/// The icon of the Start Page tool window.
			/// </summary>
			StartPageIcon = 1900
		}

		private ResImageList()
		{
		}
	}
}
