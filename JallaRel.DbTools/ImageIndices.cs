using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Numbers of the images of the server tool windows in the image repository.
	/// </summary>
	public sealed class ImageIndices
	{
		public const int SessionManager = 1600;
		public const int SecurityManager = 1601;
		public const int DynamicHelp = 1602;

		private ImageIndices()
		{
		}
	}
}
