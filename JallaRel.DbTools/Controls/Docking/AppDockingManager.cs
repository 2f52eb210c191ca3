using System;
using System.Collections;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The docking manager of the main window. It is the Crownwood docking manager itself, so the
	/// window service, the main form and the tool windows share it, and it adds the view the layout
	/// manager saves and restores: Content objects with their restore states (see
	/// DockContentCollectionExtensions for the contents as layout contents).
	/// </summary>
	public class AppDockingManager : DockingManager
	{
		#region Fields

		// One Content per docking content, kept so its restore states live as long as the content.
		private Hashtable contentTable = new Hashtable();
		private int loadingState = 0;

		#endregion

		public AppDockingManager(ContainerControl container, Crownwood.DotNetMagic.Docking.VisualStyle vs)
			: base(container, vs)
		{
		}

		#region Properties

		/// <summary>
		/// Raised around a layout save or restore, so the contents' states can be changed without
		/// each change being taken as a user action.
		/// </summary>
		public int LoadingState
		{
			get { return loadingState; }
			set { loadingState = Math.Max(0, value); }
		}

		public override bool IsLoading
		{
			get { return loadingState > 0; }
		}

		#endregion

		#region Methods

		public void ShowContent(Content content)
		{
			if (content != null)
			{
				ShowContent(content.DockContent);
			}
		}

		public void HideContent(Content content)
		{
			if (content != null)
			{
				HideContent(content.DockContent);
			}
		}

		/// <summary>
		/// The layout content that stands for the docking content; the same one every time.
		/// </summary>
		public Content GetContent(DockContent dockContent)
		{
			Content content = contentTable[dockContent] as Content;
			if (content == null)
			{
				content = new Content(this, dockContent);
				contentTable[dockContent] = content;
			}
			return content;
		}

		#endregion
	}
}
