// Stand-in for Crownwood DotNetMagic DockingManager on panels and splitters: the contents are
// docked left, right, top or bottom of the host container (between its outer and inner
// control), float in tool forms, or sit auto-hidden in edge bars; contents on the same side
// share one window and are switched by buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Menus;

namespace Crownwood.DotNetMagic.Docking
{
	public partial class DockingManager
	{
		static readonly State[] Sides = { State.DockLeft, State.DockRight, State.DockTop, State.DockBottom };

		readonly ContainerControl container;
		readonly DockContentCollection contents;
		readonly Dictionary<State, Panel> sidePanels = new Dictionary<State, Panel>();
		readonly Dictionary<State, Splitter> splitters = new Dictionary<State, Splitter>();
		readonly Dictionary<State, WindowContent> sideWindows = new Dictionary<State, WindowContent>();
		readonly Dictionary<State, AutoHidePanel> autoHideGroups = new Dictionary<State, AutoHidePanel>();
		readonly Dictionary<Content, FloatingForm> floatingForms = new Dictionary<Content, FloatingForm>();
		Control innerControl;
		Control outerControl;
		int suppressUpdateViewLayout;
		int disableLayoutCount;
		bool layoutPending;
		bool placed;
		Content activeContent;

		public DockingManager(ContainerControl container, VisualStyle vs)
		{
			this.container = container;
			VisualStyle = vs;
			contents = new DockContentCollection(this);
			foreach (State side in Sides)
			{
				Panel panel = new Panel();
				panel.Dock = DockOf(side);
				panel.Visible = false;
				WindowContent window = new WindowContent(this, side);
				window.Dock = DockStyle.Fill;
				panel.Controls.Add(window);
				Splitter splitter = new Splitter();
				splitter.Dock = DockOf(side);
				splitter.Visible = false;
				State s = side;
				splitter.SplitterMoved += delegate { SideResized(s); };
				sidePanels[side] = panel;
				splitters[side] = splitter;
				sideWindows[side] = window;
				autoHideGroups[side] = new AutoHidePanel(this, side);
			}
			PlaceControls();
			EventHandler idle = new EventHandler(Application_Idle);
			Application.Idle += idle;
			container.Disposed += delegate { Application.Idle -= idle; };
		}

		/// <summary>
		/// Gives the focus back to the form's active control when no window has it: when the focused
		/// window was destroyed (a modal dialog closed) and no window manager activates the form
		/// again, keys would reach nothing, and under Mono clicks then move no focus either.
		/// </summary>
		void Application_Idle(object sender, EventArgs e)
		{
			Form form = container.FindForm();
			if (form == null || !form.IsHandleCreated || !form.Visible || !form.Enabled || form.InvokeRequired)
				return;
			foreach (Form open in Application.OpenForms)
				if (!open.InvokeRequired && open.ContainsFocus)
					return;
			Control active = form.ActiveControl;
			while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null)
				active = ((ContainerControl)active).ActiveControl;
			if (active != null && active.CanFocus)
				active.Focus();
		}

		#region Properties

		public DockContentCollection Contents { get { return contents; } }

		public ContainerControl Container { get { return container; } }

		/// <summary>The control the docking windows are placed in.</summary>
		public ContainerControl DockingParent { get { return container; } }

		/// <summary>The docking windows are placed outside this control (the document area).</summary>
		public Control InnerControl
		{
			get { return innerControl; }
			set { innerControl = value; PlaceControls(); }
		}

		/// <summary>The docking windows are placed inside this control (e.g. bars at the edge).</summary>
		public Control OuterControl
		{
			get { return outerControl; }
			set { outerControl = value; PlaceControls(); }
		}

		public Crownwood.DotNetMagic.Common.VisualStyle VisualStyle { get; set; }

		public ImageList ImageList { get; set; }

		/// <summary>While above zero, the windows are not rearranged; they are when it drops to zero.</summary>
		public int SuppressUpdateViewLayout
		{
			get { return suppressUpdateViewLayout; }
			set
			{
				suppressUpdateViewLayout = Math.Max(0, value);
				if (suppressUpdateViewLayout == 0 && layoutPending)
					UpdateLayout();
			}
		}

		/// <summary>While above zero, the windows are not rearranged; they are when it drops to zero.</summary>
		public int DisableLayoutCount
		{
			get { return disableLayoutCount; }
			set
			{
				disableLayoutCount = Math.Max(0, value);
				if (disableLayoutCount == 0 && layoutPending)
					UpdateLayout();
			}
		}

		public Content ActiveContent { get { return activeContent; } }

		/// <summary>True while a saved layout is being applied to the contents.</summary>
		public virtual bool IsLoading { get { return false; } }

		/// <summary>Whether parked contents stay parked: during a layout operation.</summary>
		internal bool KeepsParked
		{
			get { return IsLoading || suppressUpdateViewLayout > 0 || disableLayoutCount > 0; }
		}

		#endregion

		#region Events

		public event ContentHandler ContentShown;
		public event ContentHandler ContentHidden;
		/// <summary>Raised when a slid-in auto-hidden content slides out again.</summary>
		public event ContentHandler ControlDrawerAutoHide;
		public event DockingManagerHandler ActiveContentChanged;
		public event FloatingFormHandler FloatingFormAdded;
		public event WindowHandler WindowStateChanged;

		#endregion

		#region Showing and hiding

		public void ShowContent(Content content)
		{
			if (content == null || !contents.Contains(content))
				return;
			if (content.RemovedFromDockingManager)
			{
				// Parked for a window shown elsewhere: only its visibility is recorded.
				content.visible = true;
				return;
			}
			bool was = content.visible;
			content.visible = true;
			UpdateLayout();
			if (!was)
			{
				ContentHandler handler = ContentShown;
				if (handler != null)
					handler(content, EventArgs.Empty);
			}
		}

		public void HideContent(Content content)
		{
			if (content == null || !content.visible)
				return;
			if (content.RemovedFromDockingManager)
			{
				// A parked content records that its window is hidden, except while the host moves
				// windows around (layout suppressed) without a layout being applied.
				if (!KeepsParked || IsLoading)
					content.visible = false;
				return;
			}
			content.visible = false;
			UpdateLayout();
			content.OnDockStateChanged(DockContent.ContentState.Hidden);
			if (activeContent == content)
				activeContent = null;
			ContentHandler handler = ContentHidden;
			if (handler != null)
				handler(content, EventArgs.Empty);
		}

		/// <summary>Hides every content.</summary>
		public void HideAllContents()
		{
			foreach (DockContent content in new ArrayList(contents))
				HideContent(content);
		}

		/// <summary>Switches the content between docked in its side window and auto-hidden in the side's bar.</summary>
		public void ToggleContentAutoHide(Content content)
		{
			if (content == null)
				return;
			content.autoHidden = !content.autoHidden;
			if (content.autoHidden && content.dockState == State.Floating)
				content.dockState = content.lastDockedState;
			UpdateLayout();
			content.OnDockStateChanged(content.autoHidden ? DockContent.ContentState.AutoHide : DockContent.ContentState.Docked);
			RaiseActiveContentChanged(content);
		}

		internal void ToggleFloating(Content content)
		{
			content.SetDockState(content.dockState == State.Floating ? content.lastDockedState : State.Floating);
		}

		/// <summary>The panel that holds the windows docked at the given side.</summary>
		public object PanelForState(State state)
		{
			Panel panel;
			if (sidePanels.TryGetValue(state, out panel))
				return panel;
			return container;
		}

		#endregion

		#region Context menu

		/// <summary>Shows the context menu for the caption of a window holding the given contents.</summary>
		public virtual void OnShowContextMenu(DockContentCollection cc, Point screenPos)
		{
			PopupMenu pm = new PopupMenu();
			pm.ImageList = ImageList;
			if (FillContextMenu(cc, pm))
				pm.TrackPopup(screenPos);
		}

		/// <summary>
		/// Adds an entry per content (checked when visible; choosing it shows or hides the content)
		/// and Show All / Hide All. Returns whether anything was added.
		/// </summary>
		public bool FillContextMenu(DockContentCollection cc, PopupMenu pm)
		{
			if (contents.Count == 0)
				return false;
			if (pm.MenuCommands.Count > 0)
				pm.MenuCommands.Add(new MenuCommand("-"));
			foreach (DockContent content in contents)
			{
				if (content.RemovedFromDockingManager)
					continue;
				MenuCommand item = new MenuCommand(content.Title);
				item.Checked = content.Visible;
				item.ImageIndex = content.ImageIndex;
				DockContent target = content;
				item.Click += delegate
				{
					if (target.Visible)
						HideContent(target);
					else
						ShowContent(target);
				};
				pm.MenuCommands.Add(item);
			}
			pm.MenuCommands.Add(new MenuCommand("-"));
			MenuCommand showAll = new MenuCommand("Show All");
			showAll.Click += delegate
			{
				foreach (DockContent content in new ArrayList(contents))
					ShowContent(content);
			};
			pm.MenuCommands.Add(showAll);
			MenuCommand hideAll = new MenuCommand("Hide All");
			hideAll.Click += delegate { HideAllContents(); };
			pm.MenuCommands.Add(hideAll);
			return true;
		}

		#endregion

		#region Layout

		static DockStyle DockOf(State side)
		{
			switch (side)
			{
				case State.DockLeft: return DockStyle.Left;
				case State.DockRight: return DockStyle.Right;
				case State.DockTop: return DockStyle.Top;
				default: return DockStyle.Bottom;
			}
		}

		/// <summary>
		/// Puts the side panels and splitters into the container just behind the inner control
		/// (so they dock before it and it fills what is left), and the auto-hide bars behind them.
		/// </summary>
		void PlaceControls()
		{
			if (container == null)
				return;
			container.SuspendLayout();
			foreach (State side in Sides)
			{
				container.Controls.Remove(sidePanels[side]);
				container.Controls.Remove(splitters[side]);
				container.Controls.Remove(autoHideGroups[side].Bar);
				container.Controls.Remove(autoHideGroups[side].Slide);
			}
			List<Control> order = new List<Control>();
			foreach (State side in Sides)
			{
				order.Add(splitters[side]);
				order.Add(sidePanels[side]);
			}
			foreach (State side in Sides)
			{
				AutoHideBarControl bar = autoHideGroups[side].Bar;
				bar.Dock = DockOf(side);
				bar.Visible = false;
				order.Add(bar);
			}
			int index = innerControl != null && innerControl.Parent == container ? container.Controls.GetChildIndex(innerControl) + 1 : -1;
			foreach (Control c in order)
			{
				container.Controls.Add(c);
				if (index >= 0)
				{
					container.Controls.SetChildIndex(c, index);
					index++;
				}
			}
			foreach (State side in Sides)
			{
				WindowContent slide = autoHideGroups[side].Slide;
				slide.Dock = DockStyle.None;
				container.Controls.Add(slide);
				slide.BringToFront();
			}
			placed = true;
			container.ResumeLayout(true);
		}

		/// <summary>Rearranges the windows for the current contents, unless layout is suppressed.</summary>
		internal void UpdateLayout()
		{
			if (suppressUpdateViewLayout > 0 || disableLayoutCount > 0 || !placed)
			{
				// The windows' logical contents are kept current so callers can find a content's window.
				AssignWindows(false);
				layoutPending = true;
				return;
			}
			layoutPending = false;
			AssignWindows(true);
		}

		void AssignWindows(bool arrange)
		{
			Dictionary<State, List<Content>> docked = new Dictionary<State, List<Content>>();
			Dictionary<State, List<Content>> hidden = new Dictionary<State, List<Content>>();
			foreach (State side in Sides)
			{
				docked[side] = new List<Content>();
				hidden[side] = new List<Content>();
			}
			List<Content> floating = new List<Content>();
			foreach (DockContent c in contents)
			{
				c.autoHideGroup = null;
				if (!c.visible || c.RemovedFromDockingManager)
					continue;
				if (c.autoHidden)
					hidden[c.dockState == State.Floating ? c.lastDockedState : c.dockState].Add(c);
				else if (c.dockState == State.Floating)
					floating.Add(c);
				else
					docked[c.dockState].Add(c);
			}

			// Contents that left every window lose their window.
			foreach (DockContent c in contents)
				if (c.parentWindowContent != null && (!c.visible || c.RemovedFromDockingManager || c.autoHidden))
					c.parentWindowContent = null;

			if (container != null)
				container.SuspendLayout();
			foreach (State side in Sides)
			{
				sideWindows[side].SetContents(docked[side]);
				autoHideGroups[side].SetContents(hidden[side]);
				if (!arrange)
					continue;
				bool show = docked[side].Count > 0;
				Panel panel = sidePanels[side];
				if (show)
				{
					Size size = docked[side][0].DisplaySize;
					if (side == State.DockLeft || side == State.DockRight)
						panel.Width = Math.Max(size.Width, 40);
					else
						panel.Height = Math.Max(size.Height, 40);
				}
				panel.Visible = show;
				splitters[side].Visible = show;
			}

			foreach (Content c in new List<Content>(floatingForms.Keys))
			{
				if (!floating.Contains(c) || !contents.Contains(c))
				{
					FloatingForm form = floatingForms[c];
					form.WindowContent.SetContents(new Content[0]);
					if (arrange || !contents.Contains(c))
						form.Hide();
					if (!contents.Contains(c))
					{
						floatingForms.Remove(c);
						form.Dispose();
					}
				}
			}
			foreach (Content c in floating)
			{
				FloatingForm form;
				bool added = false;
				if (!floatingForms.TryGetValue(c, out form))
				{
					form = new FloatingForm(this, c);
					floatingForms[c] = form;
					added = true;
				}
				form.WindowContent.SetContents(new Content[] { c });
				if (arrange && !form.Visible)
					form.Show();
				if (added)
				{
					FloatingFormHandler handler = FloatingFormAdded;
					if (handler != null)
						handler(this, form);
				}
			}
			if (container != null)
				container.ResumeLayout(arrange);
		}

		void SideResized(State side)
		{
			Panel panel = sidePanels[side];
			foreach (Content c in sideWindows[side].Contents)
			{
				Size size = c.DisplaySize;
				if (side == State.DockLeft || side == State.DockRight)
					size.Width = panel.Width;
				else
					size.Height = panel.Height;
				c.DisplaySize = size;
			}
		}

		internal void PlaceSlideIn(AutoHidePanel group, Content content)
		{
			WindowContent slide = group.Slide;
			Rectangle area = innerControl != null && innerControl.Parent == container ? innerControl.Bounds : container.ClientRectangle;
			Size size = content.AutoHideSize;
			int width = Math.Max(size.Width, 150), height = Math.Max(size.Height, 100);
			switch (group.Side)
			{
				case State.DockLeft: slide.Bounds = new Rectangle(area.Left, area.Top, Math.Min(width, area.Width), area.Height); break;
				case State.DockRight: slide.Bounds = new Rectangle(area.Right - Math.Min(width, area.Width), area.Top, Math.Min(width, area.Width), area.Height); break;
				case State.DockTop: slide.Bounds = new Rectangle(area.Left, area.Top, area.Width, Math.Min(height, area.Height)); break;
				default: slide.Bounds = new Rectangle(area.Left, area.Bottom - Math.Min(height, area.Height), area.Width, Math.Min(height, area.Height)); break;
			}
		}

		#endregion

		#region Notifications from contents and windows

		internal void ContentAdded(DockContent content)
		{
			content.manager = this;
			// Added back outside a layout operation, a parked content is the manager's again.
			if (content.RemovedFromDockingManager && !KeepsParked)
				content.RemovedFromDockingManager = false;
			UpdateLayout();
		}

		internal void ContentRemoved(DockContent content)
		{
			if (content.parentWindowContent != null)
			{
				WindowContent window = content.parentWindowContent;
				content.parentWindowContent = null;
				if (content.Control != null && window.Contains(content.Control))
					content.Control.Parent = null;
			}
			if (activeContent == content)
				activeContent = null;
			UpdateLayoutExcluding(content);
		}

		void UpdateLayoutExcluding(DockContent removed)
		{
			bool wasVisible = removed.visible;
			// The collection still holds the content while it is being removed: lay out without it.
			removed.visible = false;
			UpdateLayout();
			removed.visible = wasVisible;
		}

		internal void ContentStateChanged(Content content)
		{
			UpdateLayout();
			content.OnDockStateChanged(content.dockState == State.Floating ? DockContent.ContentState.Floating : DockContent.ContentState.Docked);
			WindowContent window = content.parentWindowContent;
			WindowHandler handler = WindowStateChanged;
			if (handler != null && window != null && content.visible)
				handler(this, window);
			RaiseActiveContentChanged(content);
		}

		internal void ReplaceControl(Content content, Control old, Control value)
		{
			// The focus inside the replaced control passes to the new one, so that it is not lost
			// when the old control goes.
			bool hadFocus = old != null && old.ContainsFocus;
			if (content.parentWindowContent != null)
				content.parentWindowContent.ControlReplaced(content, old);
			if (hadFocus && value != null && value.CanFocus)
			{
				value.Focus();
				value.SelectNextControl(value, true, true, true, false);
			}
		}

		internal void RefreshCaptions(Content content)
		{
			if (content.parentWindowContent != null)
				content.parentWindowContent.RefreshCaption();
			FloatingForm form;
			if (floatingForms.TryGetValue(content, out form))
				form.Text = content.FullTitle;
			foreach (AutoHidePanel group in autoHideGroups.Values)
				if (group.FindDockContent(content) != null)
					group.SetContents(CollectAutoHidden(group.Side));
		}

		List<Content> CollectAutoHidden(State side)
		{
			List<Content> list = new List<Content>();
			foreach (DockContent c in contents)
				if (c.visible && c.autoHidden && !c.RemovedFromDockingManager && (c.dockState == side || (c.dockState == State.Floating && c.lastDockedState == side)))
					list.Add(c);
			return list;
		}

		/// <summary>
		/// Records the content whose window has the focus. The focus moving between windows is the
		/// host's business (its controls report it); ActiveContentChanged is raised only when the
		/// manager itself moves a content (docking, floating, auto-hiding), see RaiseActiveContentChanged.
		/// </summary>
		internal void SetActiveContent(Content content)
		{
			activeContent = content;
		}

		void RaiseActiveContentChanged(Content content)
		{
			if (content == null || !content.visible || content.RemovedFromDockingManager)
				return;
			activeContent = content;
			DockingManagerHandler handler = ActiveContentChanged;
			if (handler != null)
				handler(this);
		}

		internal void OnControlDrawerAutoHide(Content content)
		{
			if (activeContent == content)
				activeContent = null;
			ContentHandler handler = ControlDrawerAutoHide;
			if (handler != null)
				handler(content, EventArgs.Empty);
		}

		#endregion
	}
}
