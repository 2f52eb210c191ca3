using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The image repository of the program: 16x16 images by number in one image list. Images
	/// come from strip bitmaps added with AddImageStrip; a number no strip supplied gets a blank
	/// placeholder image, so every number the program asks for has an image and an index.
	/// </summary>
	public class ImageService : IImageRepository
	{
		#region Fields

		public static readonly Size ImageSize = new Size(16, 16);

		private static ImageService imageRepository;

		private ImageList images;
		/// <summary>
		/// Maps an image number to its index in the image list.
		/// </summary>
		private Hashtable indexes = new Hashtable();

		#endregion

		public ImageService()
		{
			images = new ImageList();
			images.ColorDepth = ColorDepth.Depth32Bit;
			images.ImageSize = ImageSize;
			images.TransparentColor = Color.Transparent;
		}

		/// <summary>
		/// Gets the program's image repository.
		/// </summary>
		public static ImageService ImageRepository
		{
			get
			{
				if (imageRepository == null)
					imageRepository = new ImageService();
				return imageRepository;
			}
		}

		#region IImageRepository Members

		public ImageList Images
		{
			get { return images; }
		}

		public Image GetImage(int imageId)
		{
			return images.Images[GetImageIndex(imageId)];
		}

		public Image GetImage(Enum imageId)
		{
			return GetImage(Convert.ToInt32(imageId));
		}

		public int GetImageIndex(int imageId)
		{
			object index = indexes[imageId];
			if (index != null)
				return (int)index;
			return AddImage(imageId, CreatePlaceholder());
		}

		public int GetImageIndex(Enum imageId)
		{
			return GetImageIndex(Convert.ToInt32(imageId));
		}

		public void AddImageStrip(string assemblyName, string resourceName, int firstImageId, Color transparentColor)
		{
			Assembly assembly;
			try
			{
				assembly = Assembly.Load(assemblyName);
			}
			catch (Exception exc)
			{
				Tracer.WriteException(exc);
				return;
			}

			Bitmap strip = MiscUtils.GetBitmap(assembly, resourceName);
			if (strip == null)
				return;
			using (strip)
			{
				strip.MakeTransparent(transparentColor);
				int count = strip.Width / ImageSize.Width;
				for (int i = 0; i < count; i++)
				{
					Bitmap image = strip.Clone(new Rectangle(i * ImageSize.Width, 0,
						ImageSize.Width, Math.Min(ImageSize.Height, strip.Height)), PixelFormat.Format32bppArgb);
					SetImage(firstImageId + i, image);
				}
			}
		}

		#endregion

		#region Implementation

		private int AddImage(int imageId, Image image)
		{
			images.Images.Add(image);
			int index = images.Images.Count - 1;
			indexes[imageId] = index;
			return index;
		}

		private void SetImage(int imageId, Image image)
		{
			object index = indexes[imageId];
			if (index == null)
				AddImage(imageId, image);
			else
				images.Images[(int)index] = image;
		}

		private static Bitmap CreatePlaceholder()
		{
			Bitmap bmp = new Bitmap(ImageSize.Width, ImageSize.Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(Color.Transparent);
			return bmp;
		}

		#endregion
	}
}
