using System;

namespace JallaRel.DbTools.DbObjects
{
	public partial class DbCollectionNode
	{
		/// <summary>
		/// A folder node for the collection; a non-zero <paramref name="imageIndex"/> replaces
		/// the default folder icon.
		/// </summary>
		public DbCollectionNode(IContainerObject containerObject, int imageIndex) : base(containerObject)
		{
			if (imageIndex != 0)
				iconIndex = imageIndex;
			IsAlwaysLeaf = false;
			MenuItems = null;
		}
	}
}
