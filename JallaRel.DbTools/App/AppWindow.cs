/*
 * Wraps the application's windows so the window service can show, hide, focus and close them
 * uniformly. AppWindow keeps the shared state: the tab page a window occupies in the tabbed
 * document area, the selected object shown by the property browser, and the focus handling used
 * when a page is brought forward. AppToolWindow lives either as docked content of the docking
 * manager (Linkable) or as a tab page in the document area, moving its hosted control between the
 * two; it can also create that control lazily. AppDocumentWindow always shows a document as a tab
 * page with one host control holding the document's views. StudioDockingManager builds the docking
 * context menu whose items switch the active tool window between these modes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// Base for tool and document windows; subclasses create documentPage and call
	/// DocumentPageCreated and DocumentPageRemoved so that middle-click closing is wired and
	/// unwired with the page.
	/// </summary>
	internal abstract class AppWindow : IWindow
	{
		public abstract string Caption { get; set; }
		public abstract bool Visible { get; set;}

		public AppWindow(AppWindowService windowService)
		{
			windows = windowService;
		}

		public abstract void Close();
		public abstract void Dispose();

		public object SelectedObject
		{
			get
			{
				return selectedObject;
			}
			set
			{
				// Reference comparison, so assigning the same instance again does not refresh the
				// property browser.
				if (selectedObject != value)
				{
					selectedObject = value;
					ServiceManager.PropertyBrowser.UpdateSelectedObject();
				}
			}
		}

		private object selectedObject = null;

		protected TabbedGroups DocumentManager
		{
			get
			{
				// Fetched from the window service on first use and cached for the life of the
				// window.
				if (documentManager == null)
				{
					documentManager = (TabbedGroups)windows.DocumentManager;
				}
				return documentManager;
			}
		}

		private TabbedGroups documentManager = null;

		/// <summary>
		/// Brings the page forward in the tab group that holds it. Precondition: documentPage must
		/// already be parented in one of the document manager's leaves, because the search below
		/// stops only when it finds that leaf.
		/// </summary>
		public virtual void Activate()
		{
			// True when the page was not yet the active tab; only then is the service's
			// page-got-focus handler called below.
			bool wasActive = !(DocumentManager.ActiveTab == documentPage);

			TabGroupLeaf parent = DocumentManager.SingleOrFocusedLeaf;
			// Walks from the focused leaf to the leaf whose tab control is the page's parent.
			while (parent.Control != documentPage.Parent)
				parent = DocumentManager.NextLeaf(parent);

			DocumentManager.SelectedLeaf = parent;

			parent.Control.SelectedTab = documentPage;

			// A group with a single page would not raise a tab change, so the container's active
			// control is set directly and the selection-changed notification is raised by hand
			// further down.
			if (parent.Items.Count == 1)
				SetFocus(documentPage);
				
			JallaRel.Common.UnsafeNativeMethods.SetFocus(documentPage.Handle);
			if (parent.Items.Count == 1)
			{
				parent.Control.OnSelectionChanged(documentPage, documentPage, true);
			}

			documentPage.SelectNextControl(documentPage, true, true, true, false);

			if (wasActive)
			{
				windows.documentManager_PageGotFocus(documentPage.Parent, EventArgs.Empty);
			}

			// Recorded last, after selection and focus have moved to the page.
			windows.ActiveWindow = this;
		}

		/// <summary>
		/// Clears the form's non-public focusedControl and unvalidatedControl fields through
		/// reflection so the form no longer refers to a control after its tab is removed. Any
		/// failure is traced and swallowed.
		/// </summary>
		private void RemoveRef()
		{
			try
			{
				FieldInfo[] fields = typeof(ContainerControl).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
				if (fields == null) return;
			
				ContainerControl cc = DocumentManager.FindForm();
				foreach (FieldInfo fi in fields)
				{
					if (fi.Name == "unvalidatedControl" || fi.Name == "focusedControl")
					{
						Control c = fi.GetValue(cc) as Control;
						if (c != null)
						{
							fi.SetValue(cc, null);
						}
					}
				}
			}
			catch (Exception exc)
			{
				ServiceManager.TraceException(this, exc);
			}
		}

		/// <summary>
		/// Writes the control into its container's non-public activeControl and focusedControl
		/// fields through reflection. Does nothing when the control has no container control;
		/// errors are traced, not thrown.
		/// </summary>
		private void SetFocus(Control control)
		{
			try
			{
				FieldInfo[] fields = typeof(ContainerControl).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
				if (fields == null) return;
			
				ContainerControl cc = control.GetContainerControl() as ContainerControl;
				if (cc == null) return;
				
				foreach (FieldInfo fi in fields)
				{
					if (fi.Name == "activeControl" || fi.Name == "focusedControl")
					{
						fi.GetValue(cc);
						fi.SetValue(cc, control);
					}
				}
			}
			catch (Exception exc)
			{
				ServiceManager.TraceException(this, exc);
			}
		}

		/// <summary>
		/// Detaches the page from its tab control, clears the active window if it was this one,
		/// hides the document area once its content group has no pages left, and unregisters the
		/// window. RemoveRef runs last, after the page is gone.
		/// </summary>
		protected void RemoveTabWindow()
		{
			((Crownwood.DotNetMagic.Controls.TabControl)documentPage.Parent).TabPages.Remove(documentPage);

			if (windows.ActiveWindow == this)
				windows.ActiveWindow = null;

			if (DocumentManager.ContentGroup.Control.TabPages.Count == 0)
				DocumentManager.Visible = false;
				
			windows.RemoveWindow(documentPage.Tag as IWindow);
			
			RemoveRef();
		}

		/// <summary>
		/// Shows the window without taking keyboard focus: the native focus handle is saved before
		/// Activate and restored after it.
		/// </summary>
		public virtual void ShowNoActivate()
		{
			IntPtr focusHnd = JallaRel.Common.UnsafeNativeMethods.GetFocus();
            Activate();
            JallaRel.Common.UnsafeNativeMethods.SetFocus(focusHnd);
		}

		protected void DocumentPageCreated()
		{
			if (documentPage != null)
				documentPage.MouseUp += new MouseEventHandler(documentPage_MouseUp);
		}

		protected void DocumentPageRemoved()
		{
			if (documentPage != null)
				documentPage.MouseUp -= new MouseEventHandler(documentPage_MouseUp);
		}
		
		/// <summary>
		/// A middle-button release on the page closes it through the standard close command, but
		/// only when this window is the active one.
		/// </summary>
		private void documentPage_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Middle && ServiceManager.Windows.ActiveWindow == this)
				ServiceManager.Commands.InvokeCommand(ConfigRes.CmdWindowCloseDocumentWindow, ConfigRes.GroupStandard);
		}

		protected Crownwood.DotNetMagic.Controls.TabPage documentPage;
		protected AppWindowService windows;
	}

	/// <summary>
	/// A tool window in one of two modes. With Linkable true the DockContent is managed by the
	/// docking manager; with it false the hosted control is placed on a tab page in the document
	/// area. Windows created with the same Id form a doubly linked chain through prevWindow and
	/// nextWindow.
	/// </summary>
	internal class AppToolWindow : AppWindow, IAppToolWindow
	{
		/// <summary>
		/// With a null control a blank placeholder becomes the dock content and the real control is
		/// created later by EnsureControlCreated, either from the callback or from the module given
		/// to the other constructor.
		/// </summary>
		public AppToolWindow(AppWindowService windows, string windowId, Control control, ControlCreatorCallback callback, string caption, Image icon)
			: base(windows)
		{
			dockingManager = (DockingManager)windows.DockingManager;
			id = windowId;
			hostedControl = control;
			controlCreatorCallback = callback;
			
			windowActivatedHandler = new EventHandler(toolWindowControl_Activated);
			floatingSizeChangedHandler = new EventHandler(toolWindowControl_FloatingSizeChanged);

			Control content;

			if (hostedControl != null)
			{				
				((IToolWindowControl)hostedControl).Window = this;

				((IToolWindowControl)hostedControl).Activated += windowActivatedHandler;
				((IToolWindowControl)hostedControl).FloatingSizeChanged += floatingSizeChangedHandler;

				content = hostedControl;
			}
			else
			{
				content = new Control();
				// When the placeholder becomes visible the real control is created, see
				// content_VisibleChanged.
				content.VisibleChanged += new EventHandler(content_VisibleChanged);
			}

			content.TabStop = true;

			this.content = new DockContent(dockingManager, content, caption);
				
			this.content.StateChanged += new DockContent.StateChangedHandler(content_StateChanged);	
			
			this.content.Id = windowId;
			
			// The icon is appended to the service's shared image list; with 5 images already
			// present the new icon gets index 5.
			if (icon != null)
			{
				this.content.ImageList = windows.ImageList;
				windows.ImageList.Images.Add(icon);
				this.content.ImageIndex = windows.ImageList.Images.Count - 1;
			}

			dockingManager.Contents.Add(this.content);
			
			this.content.Tag = this;

			// Finds the first registered window with this Id and follows nextWindow to the end of
			// its chain, so a new window with a duplicate Id is appended as the chain's tail.
			AppToolWindow tail = null;
			foreach (IWindow window in windows)
			{
				if (window is IToolWindow && ((IToolWindow)window).Id == windowId)
				{
					tail = window as AppToolWindow;
					break;
				}
			}
			
			if (tail != null)
			{
				while (tail.nextWindow != null)
					tail = tail.nextWindow;
				
				tail.nextWindow = this;
				prevWindow = tail;
			}
		}
		
		public AppToolWindow(AppWindowService windows, string windowId, Guid moduleId, string caption, Image icon)
			: this(windows, windowId, null, null, caption, icon)
		{
			moduleGuid = moduleId;
		}

		/// <summary>
		/// Unhooks the handlers added to the hosted control before disposing it, then drops the
		/// remaining references.
		/// </summary>
		public override void Dispose()
		{
			DocumentPageRemoved();

			if (hostedControl != null)
			{
				((IToolWindowControl)hostedControl).Activated -= windowActivatedHandler;
				((IToolWindowControl)hostedControl).FloatingSizeChanged -= floatingSizeChangedHandler;
				hostedControl.Dispose();
				hostedControl = null;
			}
			
			dockingManager = null;			
			documentPage = null;
			id = null;
			controlCreatorCallback = null;
			content = null;
			
			GC.SuppressFinalize(this);
		}

		public override string Caption
		{
			get
			{
				return content.Caption;
			}
			set
			{
				content.Caption = value;
			}
		}
		
		public override bool Visible
		{
			get
			{
				// In tabbed mode the window counts as visible while its page exists and sits in a
				// tab control.
				if (Linkable)
					return content.Visible;
				else
					return documentPage != null && documentPage.Parent != null;
			}
			set
			{
				// The setter acts only on a change, choosing docking-manager show/hide or tab
				// show/hide by the current mode.
				if (Visible != value)
				{
					if (Linkable)
					{
						if (value)
							dockingManager.ShowContent(content);
						else
							dockingManager.HideContent(content);
					}
					else
					{
						if (value)
							ShowTabbed();
						else
							HideTabbed();
					}
				}
			}
		}
		
		public bool AutoHides
		{
			get
			{
				// Always false in tabbed mode, and setting it there does nothing.
				return Linkable && content.AutoHidden;
			}
			set
			{
				if (Linkable && content.AutoHidden != value)
					dockingManager.ToggleContentAutoHide(content);
			}
		}

		public string Id
		{
			get
			{
				return id;
			}
		}

		public bool IsControlCreated
		{
			get
			{
				// False until EnsureControlCreated has run, whereas the HostedControl getter
				// forces creation.
				return hostedControl != null;
			}
		}

		public bool IsFloating
		{
			get
			{
				return !content.Dockable;
			}
			set
			{

			}
		}

		public Control HostedControl
		{
			get
			{
				EnsureControlCreated();
				return hostedControl;
			}
		}

		public bool ForceTabbedOnLoad
		{
			get
			{
				return forceTabbedOnLoad;
			}
			set
			{
				forceTabbedOnLoad = value;
			}
		}

		public bool Linkable
		{
			get
			{
				return _linkable;
			}
			// Switches between docked and tabbed mode while keeping visibility and activation:
			// both are captured first, the content is moved, and then shown and activated again in
			// the new mode.
			set
			{
				if (_linkable == value)
					return;

				bool wasVisible = Visible;
				bool wasActive = (windows.ActiveWindow == this);

				if (_linkable)
					dockingManager.Contents.Remove(content);
				else
				{
					// HideTabbed runs while _linkable is still false, so it removes the tab page
					// rather than hiding docked content.
					HideTabbed();
					content.Control.Dock = DockStyle.None;	
					dockingManager.Contents.Add(content);
				}

				_linkable = value;

				if (wasVisible)
					Visible = true;
				if (wasActive)
					Activate();
			}
		}

		public string FullCaption
		{
			get
			{
				return content.FullCaption;
			}
			set
			{
				content.FullCaption = value;
			}
		}

		internal DockContent Content
		{
			get
			{
				return content;
			}
		}

		public DockingManager DockingManager
		{
			get
			{
				return dockingManager;
			}
		}
		
		public string UniqueName
		{
			get
			{
				return content.Id;
			}
		}
		
		public AppToolWindow PrevWindow
		{
			get
			{
				return prevWindow;
			}
		}
		
		public AppToolWindow NextWindow
		{
			get
			{
				return nextWindow;
			}
		}
		
		public WindowVisibility DefaultVisibility
		{
			get
			{
				return defVisibility;
			}
			set
			{
				defVisibility = value;
			}
		}

		/// <summary>
		/// When this is already the active window only focus is refreshed. A docked window that is
		/// auto-hidden slides in and is not recorded as active here; when showing fails the active
		/// window is cleared.
		/// </summary>
		public override void Activate()
		{
			if (windows.ActiveWindow != this)
			{
				if (Linkable)
				{
					Visible = true;
					if (Visible)
					{
						if (!AutoHideSlideIn(true))
						{
							content.Activate();
							SetFocus();
							windows.ActiveWindow = this;
						}
						else
							content.Activate();
					}
					else
						windows.ActiveWindow = null;
				}
				else
				{
					if (!Visible)
						ShowTabbed();
					if (Visible)
						base.Activate();
				}
			}
			else
			{
				SetFocus();
			}
		}

		public override void ShowNoActivate()
		{
			// For an auto-hidden window any pending slide-in activation is cancelled instead of
			// showing the window.
			if (!AutoHideSlideIn(false))
				base.ShowNoActivate();
		}
		
		/// <summary>
		/// Hides the window, then unlinks it from its same-Id chain; only a window that was part of
		/// a chain is removed from the service's list.
		/// </summary>
		public override void Close()
		{
			HideTabbed();

			if (prevWindow != null || nextWindow != null)
			{
				if (prevWindow != null)
					prevWindow.nextWindow = nextWindow;
			
				if (nextWindow != null)
					nextWindow.prevWindow = prevWindow;
				
				windows.Remove(this);
			}

			if (hostedControl != null)
				((IToolWindowControl)hostedControl).OnToolWindowClosed();
		}
		
		/// <summary>
		/// Switches to docked mode without showing the content. Layout is suspended around adding
		/// it to the docking manager by raising DisableLayoutCount and lowering it again
		/// afterwards.
		/// </summary>
		public void SetLinkableInvisible()
		{
			if (_linkable)
				return;
				
			HideTabbed();
			_linkable = true;

			content.Control.Dock = DockStyle.None;
			content.Visible = false;
			dockingManager.DisableLayoutCount ++;
			dockingManager.Contents.Add(content);
			dockingManager.DisableLayoutCount --;
		}

		/// <summary>
		/// Counterpart of SetLinkableInvisible: leaves docked mode with layout suspended and does
		/// not create a tab page.
		/// </summary>
		public void SetTabbedInvisible()
		{
			if (!_linkable)
				return;
				
			dockingManager.DisableLayoutCount ++;
			HideTabbed();
			dockingManager.Contents.Remove(content);
			dockingManager.DisableLayoutCount --;
			_linkable = false;
		}

		/// <summary>
		/// In docked mode this only hides the content. In tabbed mode the hosted control is taken
		/// off the page first so it is not removed together with the page.
		/// </summary>
		private void HideTabbed()
		{
			if (_linkable)
			{
				dockingManager.HideContent(content);
				return;
			}
			
			if (!Visible)
				return;

			if (hostedControl != null)
				documentPage.Controls.Remove(hostedControl);
			
			RemoveTabWindow();
			windows.RemoveWindow(this);
		}

		/// <summary>
		/// The tab page is created once and reused on later shows. Reading HostedControl may create
		/// the control; the page is inserted at the front of the content group only when a control
		/// exists.
		/// </summary>
		private void ShowTabbed()
		{
			if (documentPage == null)
			{
				documentPage = new Crownwood.DotNetMagic.Controls.TabPage(content.FullCaption);
				documentPage.Tag = this;
				documentPage.ImageList = content.ImageList;
				documentPage.ImageIndex = content.ImageIndex;

				DocumentPageCreated();
			}

			Control c = HostedControl;
			if (c != null)
			{
				documentPage.Controls.Add(c);
				c.Visible = true;
				c.Dock = DockStyle.Fill;
				c.Refresh();

				DocumentManager.ContentGroup.Items.Insert(0, documentPage);
				DocumentManager.Visible = true;
			}
		}
		
		/// <summary>
		/// Creates the hosted control from the module when moduleGuid is set, otherwise from the
		/// callback. On any failure the error is handled, the window is hidden and
		/// creatingControlFailed stops any later attempt.
		/// </summary>
		private void EnsureControlCreated()
		{
			if (hostedControl == null && !creatingControlFailed)
			{
				try
				{
					if (moduleGuid != Guid.Empty)
					{
						IModule module = ServiceManager.Modules.LoadModule(moduleGuid);
						hostedControl = (Control)module.CreateToolWindowControl(id);
						if (hostedControl == null)
							throw new DbToolsException(String.Format("Failed to initialize tool window \"{0}\".", this.Caption));
					}
					else
						hostedControl = controlCreatorCallback();
						
					hostedControl.TabStop = true;
					
					((IToolWindowControl)hostedControl).Window = this;
					((IToolWindowControl)hostedControl).Activated += windowActivatedHandler;
					((IToolWindowControl)hostedControl).FloatingSizeChanged += floatingSizeChangedHandler;
					
					// The placeholder is swapped out for the real control, and its native window,
					// if one was created, is destroyed.
					Control oldControl = this.content.Control;
					
					content.Control = hostedControl;
				
					if (oldControl.IsHandleCreated)
						JallaRel.Common.UnsafeNativeMethods.DestroyWindow(oldControl.Handle);
				}
				catch (Exception e)
				{
					ServiceManager.HandleException(this, e);
					creatingControlFailed = true;
					Visible = false;
				}
			}
		}
		
		/// <summary>
		/// Content inside a parent window content gets focus through its first window detail.
		/// Otherwise only a tabbed window does anything: it is shown if needed and brought forward
		/// by the base Activate.
		/// </summary>
		private void SetFocus()
		{
			if (content.ParentWindowContent != null)
			{
				content.ParentWindowContent.WindowDetailGotFocus(content.ParentWindowContent.WindowDetails[0]);
			}
			else
			{
				if (!Linkable)
				{
					if (!Visible)
						ShowTabbed();
						
					base.Activate();
				}
			}
		}

		private void content_VisibleChanged(object sender, EventArgs e)
		{
			// No control is created while a layout is loading or the service is unloading, even if
			// the placeholder becomes visible then.
			if (!AppLayoutManager.IsLoading && ((Control)sender).Visible && !windows.Unloading)
				EnsureControlCreated();
		}
		
		private void toolWindowControl_Activated(object sender, EventArgs e)
		{
			if (windows.ActiveWindow != this)
				Activate();
		}

		private void toolWindowControl_FloatingSizeChanged(object sender, EventArgs e)
		{
			IToolWindowControl ctl = sender as IToolWindowControl;
			if (ctl != null)
			{
				// An empty size is ignored, so only real floating sizes reach the window service.
				if (ctl.FloatingSize == Size.Empty)
					return;
				
				((WindowService)windows).SetFloatingSize(this, ctl.FloatingSize);
			}
		}
		
        /// <summary>
        /// Returns true only when the content is auto-hidden and both its auto-hide bar and its tab
        /// there are found. It then either enables slide-in activation or cancels it for that tab.
        /// </summary>
        private bool AutoHideSlideIn(bool activate)
        {
			if (!AutoHides || content == null || content.AutoHideGroup == null)
				return false;
			
			AutoHideBarControl pc = content.AutoHideGroup.FindContentParent(content);
			Crownwood.DotNetMagic.Controls.TabPage dc = content.AutoHideGroup.FindDockContent(content);
			
			if (pc == null || dc == null)
				return false;

			if (activate)
				content.AutoHideGroup.EnableSlideInActivation(pc, pc.Items.IndexOf(dc));
			else
				content.AutoHideGroup.CancelSlideInActivate(pc, pc.Items.IndexOf(dc)); 
			
			return true;
        }
        
		private void content_StateChanged(DockContent changedContent, DockContent.ContentState state)
		{
			// Only when the content enters the auto-hide state and a tab page exists are the page
			// title, tooltip, caption and main form caption refreshed from the content's full
			// caption.
			if (documentPage != null && state == DockContent.ContentState.AutoHide)
			{
				documentPage.Title = MiscUtils.GetShortCaption(changedContent.FullCaption, DocumentManager);
				Caption = changedContent.FullCaption;
				documentPage.ToolTip = changedContent.FullCaption;
				windows.MainForm.UpdateCaption();
			}
		}

		private bool _linkable = true;
		private DockingManager dockingManager = null;
		private string id;
		private Control hostedControl = null;
		private ControlCreatorCallback controlCreatorCallback = null;
		private DockContent content = null;
		private EventHandler floatingSizeChangedHandler;
		private EventHandler windowActivatedHandler;
		private AppToolWindow prevWindow = null;
		private AppToolWindow nextWindow = null;
		private Guid moduleGuid = Guid.Empty;
		private bool creatingControlFailed = false;
		private bool forceTabbedOnLoad = false;
		private WindowVisibility defVisibility = WindowVisibility.Tabbed;
	}

	/// <summary>
	/// Shows one document as a tab page that holds a DocumentHostControl with the document's views.
	/// </summary>
	internal class AppDocumentWindow : AppWindow, IDocumentWindow
	{
		public AppDocumentWindow(AppWindowService windows, IDocument document)
			: base(windows)
		{
			this.document = document;
			document.Window = this;
			this.documentPage = new Crownwood.DotNetMagic.Controls.TabPage();

			DocumentPageCreated();
			
			OnDocumentStateChanged();
			documentPage.Tag = this;
			
			DocumentHostControl documentHost = new DocumentHostControl(document);
			this.documentHost = documentHost;
			documentHost.TabStop = true;
			
			documentHostViewActivatedHandler = new EventHandler(documentHost_Activated);
			documentHost.Activated += documentHostViewActivatedHandler;

			// Opens only views that are visible and have a control; the one whose name matches the
			// document's InitialView becomes the active view.
			for (int i = 0; i < document.Views.Count; i ++)
			{
				IDocumentView view = document.Views[i];
				if (view.Visible && view.Control != null)
				{
					documentHost.OpenView(view);
					if (document.InitialView == view.Name)
						documentHost.ActiveView = (IDocumentView) view;
				}
			}
			
			this.documentPage.Controls.Add(documentHost);
			
			if (document.ImageId >= 0)
				this.documentPage.Image = ServiceManager.ImageRepository.GetImage(document.ImageId);

			Crownwood.DotNetMagic.Controls.TabControl tabControl = DocumentManager.ContentGroup.Control;

			// When the content group holds no pages, the tab control is single-line while the new
			// page is inserted at the front and is made multiline afterwards.
			if (tabControl.TabPages.Count == 0)
				tabControl.Multiline = false;

			DocumentManager.ContentGroup.Items.Insert(0, this.documentPage);

			if (!tabControl.Multiline)
				tabControl.Multiline = true;
		}

		/// <summary>
		/// Disposes the host before the page that contains it, then drops the references.
		/// </summary>
		public override void Dispose()
		{
			DocumentPageRemoved();
			
			documentHost.Dispose();
			documentPage.Dispose();
			document = null;
			documentHost = null;
			documentPage = null;

			GC.SuppressFinalize(this);
		}

		public override string Caption
		{
			get
			{
				return documentPage.ToolTip;
			}
			set
			{

			}
		}

		public override bool Visible
		{
			get
			{
				return documentPage.Selected;
			}
			set
			{
				documentPage.Selected = value;
			}
		}
		
		public IDocument Document
		{
			get
			{
				return document;
			}
		}
		
		public IDocumentView ActiveView
		{
			get
			{
				return documentHost.ActiveView;
			}
			set
			{
				if (documentHost.ActiveView != value)
				{
					// A view that is not yet visible is opened through the document before it is
					// made active.
					if (!value.Visible)
						document.OpenView(value);
					documentHost.ActiveView = value;
				}
			}
		}
		
		public IHierarchy Hierarchy
		{
			get
			{
				return document.Hierarchy;
			}
		}
		
		public INode Item
		{
			get
			{
				return document.Item;
			}
		}
		
		public void OnViewOpen(IDocumentView view)
		{
			documentHost.OpenView(view);
		}
		
		public void CloseView(IDocumentView view)
		{
			documentHost.CloseView(view);
		}

		/// <summary>
		/// Rebuilds the tab title and tooltip from the document. A document named Orders that is
		/// modified gets the short caption of Orders followed by an asterisk; the tooltip is the
		/// file name, followed by the read-only caption when read-only, or the document name when
		/// there is no file name.
		/// </summary>
		public void OnDocumentStateChanged()
		{
			string s = MiscUtils.GetShortCaption(document.Name, DocumentManager);
			if (document.Modified)
				s += "*";
			
			documentPage.Title = FileUtils.DuplicateMnemonicChar(s);
			
			if (document.FileName != "")
				documentPage.ToolTip = document.FileName + (document.ReadOnly ? " " + SR.CaptionReadOnly : String.Empty);
			else
				documentPage.ToolTip = document.Name;

			windows.MainForm.UpdateCaption();
		}

		/// <summary>
		/// Deactivates the active view's command bar context, removes the tab and unregisters the
		/// window. If a tool window has focus and this was the active document, the first document
		/// window in the window stack supplies the new active document.
		/// </summary>
		public void OnDocumentClosed()
		{
            if (ActiveView != null && ActiveView.CommandBarContext != null)
                ActiveView.CommandBarContext.IsActive = false;

            RemoveTabWindow();            
			windows.Remove(this);

			if (windows.ActiveWindow is IToolWindow && Document == ServiceManager.Documents.ActiveDocument)
				foreach (IWindow window in windows.WindowStack)
					if (window is IDocumentWindow)
					{
						IDocument doc = ((IDocumentWindow)window).Document;
						ServiceManager.Documents.ActiveDocument = doc;
						break;
					}
		}

		public override void Close()
		{
			// Closing goes through the document service with SaveChanges.Yes rather than removing
			// the tab here.
			ServiceManager.Documents.CloseDocuments(new IDocument[] {document}, SaveChanges.Yes);
		}

		private void documentHost_Activated(object sender, EventArgs e)
		{
			if (windows.ActiveWindow != this)
				Activate();
		}

		private DocumentHostControl documentHost;
		private EventHandler documentHostViewActivatedHandler;
		private IDocument document;
	}

    class StudioDockingManager : JallaRel.DbTools.Controls.Docking.AppDockingManager
    {
        public StudioDockingManager(ContainerControl container, VisualStyle vs) : base(container, vs)
        {
        }

        /// <summary>
        /// Adds Hide, Dockable, Tabbed and AutoHide items, checking them from the active tool
        /// window's state, then lets the base class add its entries. The popup is shown only when
        /// the base returns true.
        /// </summary>
        public override void OnShowContextMenu(DockContentCollection cc, Point screenPos)
        {
            PopupMenu pm = new PopupMenu();

            DockContentCollection sortedCC = new DockContentCollection();
            
            foreach (DockContent content in this.Contents)
            {
                int i = sortedCC.Count;
                int j;
                for (j = 0; j < i; j ++)
                    if (content.DisplayOrder < sortedCC[j].DisplayOrder)
                        break;
                sortedCC.Insert(j, content);
            }

            AppToolWindow aw = ServiceManager.Windows.ActiveWindow as AppToolWindow;

            {
                MenuCommand menuHide = new MenuCommand(SR.AppWindowService_Hide);
                menuHide.Click += new EventHandler(menuHide_Click);
                pm.MenuCommands.Add(menuHide);

				MenuCommand menuDockable = new MenuCommand(SR.AppWindowService_Dockable);
				menuDockable.Click += new EventHandler(menuDockable_Click);
				if (aw != null)
					menuDockable.Checked = aw.Linkable;
				pm.MenuCommands.Add(menuDockable);

				MenuCommand menuTabbed = new MenuCommand(SR.AppWindowService_Tabbed);
				menuTabbed.Click += new EventHandler(menuTabbed_Click);
				if (aw != null)
					menuTabbed.Checked = !aw.Linkable;
				pm.MenuCommands.Add(menuTabbed);

				MenuCommand menuAutoHide = new MenuCommand(SR.AppWindowService_AutoHide);
				menuAutoHide.Click += new EventHandler(menuAutoHide_Click);
				if (aw != null)
					menuAutoHide.Checked = aw.AutoHides;
				pm.MenuCommands.Add(menuAutoHide);
                
                pm.ImageList = this.ImageList;
                
                if (base.FillContextMenu(cc, pm))
                    pm.TrackPopup(screenPos);
            }
        }

        /// <summary>
        /// Acts on the active tool window, not on the content the menu was opened for: its
        /// DockContent is looked up among this manager's contents and hidden.
        /// </summary>
        private void menuHide_Click(object sender, EventArgs e)
        {
 			AppToolWindow aw = ServiceManager.Windows.ActiveWindow as AppToolWindow;
			if (sender is MenuCommand && aw != null)
				foreach (DockContent dc in this.Contents)
					if (dc == aw.Content)
					{
						this.HideContent(dc);
						break;
					}
        }

		/// <summary>
		/// Moves the active tool window into docked mode only when it is currently tabbed.
		/// </summary>
		private void menuDockable_Click(object sender, EventArgs e)
		{
			AppToolWindow aw = ServiceManager.Windows.ActiveWindow as AppToolWindow;
			if (sender is MenuCommand && aw != null && !aw.Linkable)
				aw.Linkable = true;
		}

		/// <summary>
		/// Moves the active tool window into tabbed mode only when it is currently docked.
		/// </summary>
		private void menuTabbed_Click(object sender, EventArgs e)
		{
			AppToolWindow aw = ServiceManager.Windows.ActiveWindow as AppToolWindow;
			if (sender is MenuCommand && aw != null &&  aw.Linkable)
				aw.Linkable = false;
		}

		private void menuAutoHide_Click(object sender, EventArgs e)
		{
			AppToolWindow aw = ServiceManager.Windows.ActiveWindow as AppToolWindow;
			// Toggles auto-hide; for a tabbed window AutoHides reads false and setting it has no
			// effect.
			if (sender is MenuCommand && aw != null)
				aw.AutoHides = !aw.AutoHides;
		}
    }
}
