using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// A docking content as the layout file knows it: its placement flags and sizes, whether it is
	/// shown as a tab among the documents, and the restore states that say where it goes when it
	/// is docked, auto-hidden or floated. A content of the manager reads and writes the docking
	/// content it stands for; a content made for a layout being loaded stands alone.
	/// </summary>
	public class Content
	{
		#region Fields

		private AppDockingManager manager;
		private DockContent dockContent;
		private string uniqueName = null;
		private bool tabbedVisible = false;
		private Crownwood.DotNetMagic.Controls.OfficeColor office2003BackColor = Crownwood.DotNetMagic.Controls.OfficeColor.Disable;
		private State defaultRestore;
		private State autoHideRestore;
		private State dockingRestore;
		private State floatingRestore;

		#endregion

		#region Constructors

		/// <summary>
		/// A content that belongs to no window yet, e.g. one read from a layout file.
		/// </summary>
		public Content(AppDockingManager manager)
			: this(manager, new DockContent(manager, null, String.Empty))
		{
		}

		internal Content(AppDockingManager manager, DockContent dockContent)
		{
			this.manager = manager;
			this.dockContent = dockContent;
			UpdateRestore();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The docking content this content stands for.
		/// </summary>
		public DockContent DockContent
		{
			get { return dockContent; }
		}

		public AppDockingManager DockingManager
		{
			get { return manager; }
		}

		public string ID
		{
			get { return dockContent.Id; }
			set { dockContent.Id = value; }
		}

		public string UniqueName
		{
			get { return uniqueName != null ? uniqueName : dockContent.UniqueName; }
			set { uniqueName = value; }
		}

		public string Title
		{
			get { return dockContent.Caption; }
			set { dockContent.Caption = value; }
		}

		public string FullTitle
		{
			get { return dockContent.FullCaption; }
			set { dockContent.FullCaption = value; }
		}

		public Control Control
		{
			get { return dockContent.Control; }
		}

		/// <summary>
		/// The window object the host keeps with the content.
		/// </summary>
		public object Tag
		{
			get { return dockContent.Tag; }
			set { dockContent.Tag = value; }
		}

		public bool Visible
		{
			get { return dockContent.Visible; }
			set { dockContent.Visible = value; }
		}

		public bool Docked
		{
			get { return dockContent.Docked; }
			set { dockContent.Docked = value; }
		}

		public bool AutoHidden
		{
			get { return dockContent.AutoHidden; }
			set { dockContent.AutoHidden = value; }
		}

		public bool CaptionBar
		{
			get { return dockContent.CaptionBar; }
			set { dockContent.CaptionBar = value; }
		}

		public bool CloseButton
		{
			get { return dockContent.CloseButton; }
			set { dockContent.CloseButton = value; }
		}

		public Size DisplaySize
		{
			get { return dockContent.DisplaySize; }
			set { dockContent.DisplaySize = value; }
		}

		public Point DisplayLocation
		{
			get { return dockContent.DisplayLocation; }
			set { dockContent.DisplayLocation = value; }
		}

		public Size AutoHideSize
		{
			get { return dockContent.AutoHideSize; }
			set { dockContent.AutoHideSize = value; }
		}

		public Size FloatingSize
		{
			get { return dockContent.FloatingSize; }
			set { dockContent.FloatingSize = value; }
		}

		public Crownwood.DotNetMagic.Controls.OfficeColor Office2003BackColor
		{
			get { return office2003BackColor; }
			set { office2003BackColor = value; }
		}

		/// <summary>
		/// Whether the window is shown as a tab among the documents. Such a content stays with the
		/// manager only to keep the window's place; the manager does not show it.
		/// </summary>
		public bool Tabbed
		{
			get { return dockContent.RemovedFromDockingManager; }
			set { dockContent.RemovedFromDockingManager = value; }
		}

		/// <summary>
		/// Whether the tab of a tabbed window is shown. For a tabbed content of the manager this is
		/// the visibility the content records for its window.
		/// </summary>
		public bool TabbedVisible
		{
			get
			{
				if (Tabbed && IsManaged)
					return dockContent.Visible;
				return tabbedVisible;
			}
			set
			{
				tabbedVisible = value;
				if (Tabbed && IsManaged)
					dockContent.Visible = value;
			}
		}

		public State DefaultRestore
		{
			get { return defaultRestore; }
			set { defaultRestore = value; }
		}

		public State AutoHideRestore
		{
			get { return autoHideRestore; }
			set { autoHideRestore = value; }
		}

		public State DockingRestore
		{
			get { return dockingRestore; }
			set { dockingRestore = value; }
		}

		public State FloatingRestore
		{
			get { return floatingRestore; }
			set { floatingRestore = value; }
		}

		private bool IsManaged
		{
			get { return manager != null && manager.Contents.Contains(dockContent); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Records where the content is now in its restore states.
		/// </summary>
		public void UpdateRestore()
		{
			RestoreContentState defState = new RestoreContentState();
			defState.Capture(this);
			defaultRestore = defState;

			RestoreContentDockingAffinity dockState = new RestoreContentDockingAffinity();
			dockState.Capture(this);
			dockingRestore = dockState;

			RestoreAutoHideState autoHideState = new RestoreAutoHideState();
			autoHideState.Capture(this);
			autoHideRestore = autoHideState;

			RestoreContentFloatingAffinity floatState = new RestoreContentFloatingAffinity();
			floatState.Capture(this);
			floatingRestore = floatState;
		}

		/// <summary>
		/// Applies the restore states to the content after they were set, so it goes back to the
		/// place they record the next time it is shown.
		/// </summary>
		public void StateChanged()
		{
			State[] states = new State[] { defaultRestore, dockingRestore, autoHideRestore, floatingRestore };
			foreach (State state in states)
			{
				for (State s = state; s != null; s = s.Child)
				{
					s.Apply(this);
				}
			}
		}

		#endregion
	}
}
