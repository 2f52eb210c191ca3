using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Hosts the open views of a document in its window: one tab per view, the tabs at the
	/// bottom. The document may refuse a view change in OnActiveViewChanging.
	/// </summary>
	internal class DocumentHostControl : UserControl
	{
		private IDocument document;
		private TabControl tabs;
		private Hashtable pages = new Hashtable();
		private IDocumentView activeView;
		private bool changingView;
		private bool activating;

		public DocumentHostControl(IDocument document)
		{
			this.document = document;
			Dock = DockStyle.Fill;

			tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			tabs.Alignment = TabAlignment.Bottom;
			// Activating the window gives the focus to the first tab stop on its page: the view, not this tab strip.
			tabs.TabStop = false;
			tabs.SelectedIndexChanged += new EventHandler(tabs_SelectedIndexChanged);
			Controls.Add(tabs);
		}

		/// <summary>
		/// Raised when the document's views receive the focus.
		/// </summary>
		public event EventHandler Activated;

		public IDocument Document
		{
			get { return document; }
		}

		public IDocumentView ActiveView
		{
			get { return activeView; }
			set
			{
				if (value == null || value == activeView)
					return;
				if (!pages.Contains(value))
					OpenView(value);
				SelectView(value);
			}
		}

		/// <summary>
		/// Adds a tab for the view; the first view opened becomes the active one.
		/// </summary>
		public void OpenView(IDocumentView view)
		{
			if (pages.Contains(view) || view.Control == null)
				return;

			TabPage page = new TabPage(view.Caption);
			page.Tag = view;
			view.Control.Dock = DockStyle.Fill;
			page.Controls.Add(view.Control);
			pages[view] = page;

			changingView = true;
			try
			{
				tabs.TabPages.Add(page);
			}
			finally
			{
				changingView = false;
			}

			if (activeView == null)
				SelectView(view);
		}

		public void CloseView(IDocumentView view)
		{
			TabPage page = (TabPage)pages[view];
			if (page == null)
				return;

			pages.Remove(view);
			changingView = true;
			try
			{
				page.Controls.Remove(view.Control);
				tabs.TabPages.Remove(page);
			}
			finally
			{
				changingView = false;
			}
			page.Dispose();
			view.Visible = false;

			if (activeView == view)
			{
				activeView = null;
				if (tabs.SelectedTab != null)
					SelectView((IDocumentView)tabs.SelectedTab.Tag);
			}
		}

		private bool SelectView(IDocumentView view)
		{
			bool cancel = false;
			document.OnActiveViewChanging(view, ref cancel);
			if (cancel)
			{
				// Puts the tab of the current view back.
				if (activeView != null && pages.Contains(activeView))
				{
					changingView = true;
					try
					{
						tabs.SelectedTab = (TabPage)pages[activeView];
					}
					finally
					{
						changingView = false;
					}
				}
				return false;
			}

			IDocumentView oldView = activeView;
			activeView = view;
			changingView = true;
			try
			{
				tabs.SelectedTab = (TabPage)pages[view];
			}
			finally
			{
				changingView = false;
			}
			document.OnActiveViewChanged(view);

			WindowService windows = ServiceManager.IsServiceLoaded(typeof(IWindowService)) ?
				ServiceManager.Windows as WindowService : null;
			// The contexts follow the view only in the active window; a window that becomes active
			// later takes the context of its active view then.
			if (windows != null && document.Window != null && windows.ActiveWindow == document.Window)
				windows.OnActiveWindowChanged(document.Window, view, oldView);
			return true;
		}

		private void tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (changingView || tabs.SelectedTab == null)
				return;
			SelectView((IDocumentView)tabs.SelectedTab.Tag);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Activating the window moves the focus inside this control; that must not raise
			// Activated again.
			if (Activated != null && !activating)
			{
				activating = true;
				try
				{
					Activated(this, EventArgs.Empty);
				}
				finally
				{
					activating = false;
				}
			}
		}
	}
}
