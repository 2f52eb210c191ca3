using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Ids of images in the image repository used by code templates.
	/// </summary>
	public enum ImageEnum
	{
		SqlText = 134,
		CodeSnippetIcon16x16 = 1201
	}

	/// <summary>
	/// Overlay images of tree nodes.
	/// </summary>
	public enum IconsOverlayIndex
	{
		/// <summary>The file or folder of the node is missing or unreadable.</summary>
		InvalidNode = 0xD7
	}
}
