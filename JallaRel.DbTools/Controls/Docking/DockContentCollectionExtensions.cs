/*
 * Extension methods over the docking library's DockContentCollection that return this program's
 * Content wrappers instead of raw DockContent objects, mirroring the ContentCollection lookups.
 * Every wrapper is obtained from the AppDockingManager that owns the DockContent.
 */
using System;
using Crownwood.DotNetMagic.Docking;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The contents of an AppDockingManager seen as layout contents.
	/// </summary>
	public static class DockContentCollectionExtensions
	{
		/// <summary>
		/// A snapshot of the contents as layout contents, in the manager's order.
		/// </summary>
		public static ContentCollection Copy(this DockContentCollection contents)
		{
			// Each entry is wrapped as it is copied, so the copy keeps the enumeration order of
			// the manager's collection.
			ContentCollection copy = new ContentCollection();
			foreach (DockContent dockContent in contents)
			{
				copy.Add(ToContent(dockContent));
			}
			return copy;
		}

		public static Content GetContentFromUniqueName(this DockContentCollection contents, string uniqueName)
		{
			foreach (DockContent dockContent in contents)
			{
				if (dockContent.UniqueName == uniqueName)
					return ToContent(dockContent);
			}
			return null;
		}

		public static Content GetContentFromID(this DockContentCollection contents, string id)
		{
			foreach (DockContent dockContent in contents)
			{
				if (dockContent.Id == id)
					return ToContent(dockContent);
			}
			return null;
		}

		private static Content ToContent(DockContent dockContent)
		{
			// Only contents managed by an AppDockingManager can be wrapped. Any other manager, or
			// none, throws instead of returning null.
			AppDockingManager manager = dockContent.DockingManager as AppDockingManager;
			if (manager == null)
				throw new InvalidOperationException("The content does not belong to an AppDockingManager.");
			return manager.GetContent(dockContent);
		}
	}
}
