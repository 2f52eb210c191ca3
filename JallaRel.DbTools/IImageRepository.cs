using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The program's images, each known by its number; one image list holds them all, so an
	/// image's number maps to an index into Images.
	/// </summary>
	public interface IImageRepository
	{
		/// <summary>
		/// Gets the image list that holds every image of the repository.
		/// </summary>
		ImageList Images { get; }

		Image GetImage(int imageId);

		Image GetImage(Enum imageId);

		/// <summary>
		/// Returns the index in Images of the image with the given number.
		/// </summary>
		int GetImageIndex(int imageId);

		int GetImageIndex(Enum imageId);

		/// <summary>
		/// Adds the 16x16 images of a strip bitmap embedded in an assembly, numbered from
		/// firstImageId; transparentColor marks the transparent pixels.
		/// </summary>
		void AddImageStrip(string assemblyName, string resourceName, int firstImageId, Color transparentColor);
	}
}
