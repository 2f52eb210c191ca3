// Stand-in for Crownwood DotNetMagic docking contents: a content is one dockable control with
// its caption and placement (side, size, floating, auto-hidden) as the docking manager uses it.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>Where a docking window is.</summary>
	public enum State
	{
		Floating,
		DockTop,
		DockBottom,
		DockLeft,
		DockRight
	}

	public delegate void ContentHandler(Content content, EventArgs e);
	public delegate void DockingManagerHandler(DockingManager sender);
	public delegate void FloatingFormHandler(DockingManager sender, FloatingForm floatingForm);
	public delegate void WindowHandler(DockingManager sender, Window window);

	/// <summary>A control managed by a docking manager.</summary>
	public partial class Content
	{
		internal DockingManager manager;
		Control control;
		string title = string.Empty;
		string fullTitle = string.Empty;
		internal bool visible;
		internal bool autoHidden;
		internal State dockState = State.DockRight;
		internal State lastDockedState = State.DockRight;
		internal WindowContent parentWindowContent;
		internal AutoHidePanel autoHideGroup;
		bool removedFromDockingManager;

		public Content(DockingManager manager) : this(manager, null, string.Empty) { }

		public Content(DockingManager manager, Control control, string title)
		{
			this.manager = manager;
			this.control = control;
			this.title = title ?? string.Empty;
			this.fullTitle = this.title;
			DisplaySize = new Size(200, 200);
			AutoHideSize = new Size(200, 200);
			FloatingSize = new Size(250, 300);
			DisplayLocation = new Point(100, 100);
			CaptionBar = true;
			CloseButton = true;
			ImageIndex = -1;
		}

		public DockingManager DockingManager { get { return manager; } }

		/// <summary>The hosted control; replacing it puts the new control where the old one was shown.</summary>
		public Control Control
		{
			get { return control; }
			set
			{
				if (control == value)
					return;
				Control old = control;
				control = value;
				if (manager != null)
					manager.ReplaceControl(this, old, value);
			}
		}

		public string Title
		{
			get { return title; }
			set { title = value ?? string.Empty; Refresh(); }
		}

		public string FullTitle
		{
			get { return fullTitle; }
			set { fullTitle = value ?? string.Empty; Refresh(); }
		}

		public object Tag { get; set; }
		public ImageList ImageList { get; set; }
		public int ImageIndex { get; set; }
		public Size DisplaySize { get; set; }
		public Point DisplayLocation { get; set; }
		public Size AutoHideSize { get; set; }
		public Size FloatingSize { get; set; }
		public bool CaptionBar { get; set; }
		public bool CloseButton { get; set; }
		public int DisplayOrder { get; set; }

		/// <summary>
		/// Set by the host while the content is parked here on behalf of a window shown elsewhere
		/// (for example as a tabbed document). A parked content is not shown by the manager; its
		/// Visible records the visibility of that window. Outside a layout operation (see
		/// DockingManager.IsLoading, SuppressUpdateViewLayout, DisableLayoutCount) adding the
		/// content gives it back to the manager; showing it only records that its window is shown.
		/// </summary>
		public bool RemovedFromDockingManager
		{
			get { return removedFromDockingManager; }
			set
			{
				if (removedFromDockingManager == value)
					return;
				removedFromDockingManager = value;
				if (manager != null && manager.Contents.Contains(this))
					manager.UpdateLayout();
			}
		}

		/// <summary>Whether the content is shown (docked, floating or in an auto-hide bar).</summary>
		public bool Visible
		{
			get { return visible; }
			set
			{
				if (removedFromDockingManager && (manager == null || !manager.Contents.Contains(this)))
				{
					// A parked content outside the manager records being shown; a false here is the
					// host clearing its own placement, not a change of the recorded visibility.
					if (value)
						visible = true;
					return;
				}
				if (manager != null && manager.Contents.Contains(this))
				{
					if (value)
						manager.ShowContent(this);
					else
						manager.HideContent(this);
				}
				else
					visible = value;
			}
		}

		public bool AutoHidden
		{
			get { return autoHidden; }
			set
			{
				if (autoHidden == value)
					return;
				if (manager != null && manager.Contents.Contains(this))
					manager.ToggleContentAutoHide(this);
				else
					autoHidden = value;
			}
		}

		/// <summary>The side the content docks to when it is docked.</summary>
		public State DockSide
		{
			get { return lastDockedState; }
			set
			{
				if (value == State.Floating || value == lastDockedState)
					return;
				lastDockedState = value;
				if (dockState != State.Floating)
					SetDockState(value);
			}
		}

		/// <summary>True while docked to a side, false while floating.</summary>
		public bool Docked
		{
			get { return dockState != State.Floating; }
			set
			{
				if (value == Docked)
					return;
				SetDockState(value ? lastDockedState : State.Floating);
			}
		}

		internal void SetDockState(State value)
		{
			if (dockState == value)
				return;
			if (value != State.Floating)
				lastDockedState = value;
			dockState = value;
			if (manager != null && manager.Contents.Contains(this))
				manager.ContentStateChanged(this);
		}

		public bool Dockable
		{
			get { return Docked; }
		}

		/// <summary>The window that shows this content now, or null.</summary>
		public WindowContent ParentWindowContent { get { return parentWindowContent; } }

		/// <summary>The auto-hide panel that holds this content while it is auto-hidden, or null.</summary>
		public AutoHidePanel AutoHideGroup { get { return autoHideGroup; } }

		/// <summary>Shows the content and gives its control the focus.</summary>
		public void Activate()
		{
			if (manager == null)
				return;
			if (!visible)
				manager.ShowContent(this);
			if (parentWindowContent != null)
				parentWindowContent.WindowDetailGotFocus(parentWindowContent.WindowDetails[0], this);
		}

		internal virtual void OnDockStateChanged(DockContent.ContentState state) { }

		void Refresh()
		{
			if (manager != null)
				manager.RefreshCaptions(this);
		}
	}

	/// <summary>The content type the host creates: a Content with an id and captions.</summary>
	public partial class DockContent : Content
	{
		public enum ContentState
		{
			Docked,
			Floating,
			AutoHide,
			Hidden
		}

		public delegate void StateChangedHandler(DockContent content, ContentState state);

		public DockContent(DockingManager manager, Control control, string caption)
			: base(manager, control, caption)
		{
		}

		public event StateChangedHandler StateChanged;

		public string Id { get; set; }

		/// <summary>The identity used to match saved layouts: the Id.</summary>
		public string UniqueName
		{
			get { return Id; }
		}

		public string Caption
		{
			get { return Title; }
			set { Title = value; }
		}

		public string FullCaption
		{
			get { return FullTitle; }
			set { FullTitle = value; }
		}

		internal override void OnDockStateChanged(ContentState state)
		{
			StateChangedHandler handler = StateChanged;
			if (handler != null)
				handler(this, state);
		}
	}

	/// <summary>The contents of a docking manager, in order.</summary>
	public partial class DockContentCollection : CollectionBase
	{
		readonly DockingManager owner;

		public DockContentCollection() { }

		internal DockContentCollection(DockingManager owner) { this.owner = owner; }

		public DockContent this[int index] { get { return (DockContent)List[index]; } }
		public int Add(DockContent content) { return List.Add(content); }
		public void Insert(int index, DockContent content) { List.Insert(index, content); }
		public void Remove(DockContent content) { if (List.Contains(content)) List.Remove(content); }
		public bool Contains(Content content) { return List.Contains(content); }
		public int IndexOf(DockContent content) { return List.IndexOf(content); }

		protected override void OnInsertComplete(int index, object value)
		{
			if (owner != null)
				owner.ContentAdded((DockContent)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (owner != null)
				owner.ContentRemoved((DockContent)value);
		}

		protected override void OnClear()
		{
			if (owner != null)
				foreach (DockContent content in new ArrayList(InnerList))
					owner.ContentRemoved(content);
		}
	}
}
