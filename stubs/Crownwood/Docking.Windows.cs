// Stand-in for Crownwood DotNetMagic docking windows: the window that shows the contents docked
// to one side (caption bar, the current content's control, buttons to switch contents), the
// floating form, and the auto-hide bar with its slide-in panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>A docking window: a control with a place (a side or floating).</summary>
	public partial class Window : Panel
	{
		internal State state;

		public State State { get { return state; } }
	}

	/// <summary>The caption detail of a window content (one per window).</summary>
	public partial class WindowDetail
	{
		internal WindowDetail(WindowContent owner) { ParentWindow = owner; }

		public WindowContent ParentWindow { get; private set; }
	}

	/// <summary>A window showing one or more contents, one at a time.</summary>
	public partial class WindowContent : Window
	{
		readonly DockingManager manager;
		readonly List<Content> contents = new List<Content>();
		readonly List<WindowDetail> details = new List<WindowDetail>();
		readonly Panel caption = new Panel();
		readonly Label captionText = new Label();
		readonly Button closeButton = new Button();
		readonly Button pinButton = new Button();
		readonly Panel body = new Panel();
		readonly FlowLayoutPanel tabStrip = new FlowLayoutPanel();
		Content current;

		internal WindowContent(DockingManager manager, State state)
		{
			this.manager = manager;
			this.state = state;
			details.Add(new WindowDetail(this));

			caption.Dock = DockStyle.Top;
			caption.Height = 20;
			caption.BackColor = SystemColors.InactiveCaption;
			captionText.Dock = DockStyle.Fill;
			captionText.TextAlign = ContentAlignment.MiddleLeft;
			captionText.ForeColor = SystemColors.InactiveCaptionText;
			captionText.AutoEllipsis = true;
			SetupButton(closeButton, "x");
			SetupButton(pinButton, "-");
			caption.Controls.Add(captionText);
			caption.Controls.Add(pinButton);
			caption.Controls.Add(closeButton);
			closeButton.Click += delegate { if (current != null) manager.HideContent(current); };
			pinButton.Click += delegate { if (current != null) manager.ToggleContentAutoHide(current); };
			captionText.MouseUp += caption_MouseUp;
			caption.MouseUp += caption_MouseUp;
			captionText.DoubleClick += delegate { if (current != null) manager.ToggleFloating(current); };
			captionText.MouseDown += delegate { if (current != null) WindowDetailGotFocus(details[0], current); };

			tabStrip.Dock = DockStyle.Bottom;
			tabStrip.Height = 24;
			tabStrip.WrapContents = false;
			tabStrip.Visible = false;

			body.Dock = DockStyle.Fill;

			Controls.Add(body);
			Controls.Add(tabStrip);
			Controls.Add(caption);
		}

		static void SetupButton(Button button, string text)
		{
			button.Text = text;
			button.Dock = DockStyle.Right;
			button.Width = 20;
			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderSize = 0;
			button.UseVisualStyleBackColor = false;
			button.BackColor = SystemColors.Control;
			button.ForeColor = SystemColors.ControlText;
			button.Font = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Bold);
			button.Padding = Padding.Empty;
			button.TabStop = false;
		}

		/// <summary>The details of this window (its caption).</summary>
		public IList<WindowDetail> WindowDetails { get { return details; } }

		/// <summary>The contents this window holds.</summary>
		public IList<Content> Contents { get { return contents; } }

		/// <summary>The content whose control is shown.</summary>
		public Content CurrentContent
		{
			get { return current; }
			set
			{
				if (value != null && contents.Contains(value))
					ShowCurrent(value);
			}
		}

		/// <summary>A detail got the focus: the current content's control takes the focus and becomes active.</summary>
		public void WindowDetailGotFocus(WindowDetail detail)
		{
			WindowDetailGotFocus(detail, current);
		}

		internal void WindowDetailGotFocus(WindowDetail detail, Content content)
		{
			if (content == null)
				return;
			if (content != current)
				ShowCurrent(content);
			Form form = FindForm();
			if (form is FloatingForm && !form.Visible)
				form.Show();
			if (content.Control != null && content.Control.CanFocus && !content.Control.ContainsFocus)
			{
				content.Control.Focus();
				content.Control.SelectNextControl(content.Control, true, true, true, false);
			}
			manager.SetActiveContent(content);
		}

		/// <summary>Puts the given contents in this window; the current one stays if still present.</summary>
		internal void SetContents(IList<Content> newContents)
		{
			foreach (Content c in contents)
				if (!newContents.Contains(c) && c.parentWindowContent == this)
					c.parentWindowContent = null;
			contents.Clear();
			contents.AddRange(newContents);
			foreach (Content c in contents)
				c.parentWindowContent = this;

			tabStrip.Controls.Clear();
			if (contents.Count > 1)
			{
				foreach (Content c in contents)
				{
					Button b = new Button();
					b.Text = c.Title;
					b.AutoSize = true;
					b.FlatStyle = FlatStyle.Flat;
					b.TabStop = false;
					Content target = c;
					b.Click += delegate { WindowDetailGotFocus(details[0], target); };
					tabStrip.Controls.Add(b);
				}
			}
			tabStrip.Visible = contents.Count > 1;

			Content show = current != null && contents.Contains(current) ? current : (contents.Count > 0 ? contents[0] : null);
			current = null;
			ShowCurrent(show);
		}

		void ShowCurrent(Content content)
		{
			if (current == content && (content == null || content.Control == null || content.Control.Parent == body))
			{
				RefreshCaption();
				return;
			}
			current = content;
			Control shown = content != null ? content.Control : null;
			foreach (Control c in new ArrayList(body.Controls))
				if (c != shown)
					body.Controls.Remove(c);
			if (shown != null)
			{
				shown.Dock = DockStyle.Fill;
				if (shown.Parent != body)
					body.Controls.Add(shown);
				shown.Visible = true;
			}
			RefreshCaption();
		}

		/// <summary>The control of a content was replaced: show the new one if the content is current.</summary>
		internal void ControlReplaced(Content content, Control old)
		{
			if (old != null && old.Parent == body)
				body.Controls.Remove(old);
			if (content == current)
			{
				current = null;
				ShowCurrent(content);
			}
		}

		internal void RefreshCaption()
		{
			captionText.Text = current != null ? current.FullTitle : string.Empty;
			caption.Visible = current == null || current.CaptionBar;
			closeButton.Visible = current == null || current.CloseButton;
			pinButton.Visible = state != State.Floating;
			pinButton.Text = current != null && current.autoHidden ? "|" : "-";
			for (int i = 0; i < tabStrip.Controls.Count && i < contents.Count; i++)
				tabStrip.Controls[i].Text = contents[i].Title;
		}

		void caption_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			DockContentCollection cc = new DockContentCollection();
			foreach (Content c in contents)
				if (c is DockContent)
					cc.Add((DockContent)c);
			if (current != null)
				WindowDetailGotFocus(details[0], current);
			manager.OnShowContextMenu(cc, ((Control)sender).PointToScreen(e.Location));
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			caption.BackColor = SystemColors.ActiveCaption;
			captionText.ForeColor = SystemColors.ActiveCaptionText;
			if (current != null)
				manager.SetActiveContent(current);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			caption.BackColor = SystemColors.InactiveCaption;
			captionText.ForeColor = SystemColors.InactiveCaptionText;
		}
	}

	/// <summary>The area of a floating form that holds its windows.</summary>
	public partial class Zone : Panel
	{
		readonly List<Window> windows = new List<Window>();

		public IList<Window> Windows { get { return windows; } }
	}

	/// <summary>A tool form showing one floating content.</summary>
	public partial class FloatingForm : Form
	{
		readonly Zone zone = new Zone();
		readonly DockingManager manager;
		readonly WindowContent window;

		internal FloatingForm(DockingManager manager, Content content)
		{
			this.manager = manager;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			zone.Dock = DockStyle.Fill;
			Controls.Add(zone);
			window = new WindowContent(manager, State.Floating);
			window.Dock = DockStyle.Fill;
			zone.Windows.Add(window);
			zone.Controls.Add(window);
			Content = content;
			Text = content.FullTitle;
			Location = content.DisplayLocation;
			Size floating = content.FloatingSize;
			ClientSize = new Size(Math.Max(floating.Width, 100), Math.Max(floating.Height, 60));
			Form owner = manager.DockingParent != null ? manager.DockingParent.FindForm() : null;
			if (owner != null)
				Owner = owner;
		}

		public Zone Zone { get { return zone; } }

		internal Content Content { get; private set; }

		internal WindowContent WindowContent { get { return window; } }

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing the form hides the content; the form itself stays for the next show.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				manager.HideContent(Content);
			}
			base.OnFormClosing(e);
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			if (Visible)
				Content.DisplayLocation = Location;
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			Content.FloatingSize = ClientSize;
		}
	}

	/// <summary>The strip at one edge of the host that lists the auto-hidden contents of that side.</summary>
	public partial class AutoHideBarControl : FlowLayoutPanel
	{
		readonly AutoHidePanel group;
		readonly List<Crownwood.DotNetMagic.Controls.TabPage> items = new List<Crownwood.DotNetMagic.Controls.TabPage>();
		readonly ToolTip tips = new ToolTip();

		internal AutoHideBarControl(AutoHidePanel group, State side)
		{
			this.group = group;
			bool vertical = side == State.DockLeft || side == State.DockRight;
			FlowDirection = vertical ? FlowDirection.TopDown : FlowDirection.LeftToRight;
			WrapContents = false;
			BackColor = SystemColors.ControlDark;
			if (vertical)
				Width = 24;
			else
				Height = 24;
		}

		/// <summary>One page per auto-hidden content (its Tag is the content).</summary>
		public IList<Crownwood.DotNetMagic.Controls.TabPage> Items { get { return items; } }

		internal void SetContents(IList<Content> contents)
		{
			items.Clear();
			Controls.Clear();
			foreach (Content c in contents)
			{
				Crownwood.DotNetMagic.Controls.TabPage page = new Crownwood.DotNetMagic.Controls.TabPage(c.Title);
				page.Tag = c;
				items.Add(page);
				Button b = new Button();
				b.Text = c.Title;
				b.FlatStyle = FlatStyle.Flat;
				b.TabStop = false;
				if (FlowDirection == FlowDirection.TopDown)
					b.Size = new Size(Width - 4, 80);
				else
					b.AutoSize = true;
				tips.SetToolTip(b, c.FullTitle);
				int index = items.Count - 1;
				b.Click += delegate { group.EnableSlideInActivation(this, index); };
				Controls.Add(b);
			}
			Visible = items.Count > 0;
		}
	}

	/// <summary>The auto-hide group of one side: its bar and the panel a content slides into.</summary>
	public partial class AutoHidePanel
	{
		readonly DockingManager manager;
		readonly State side;
		readonly AutoHideBarControl bar;
		readonly WindowContent slide;
		Content shown;

		internal AutoHidePanel(DockingManager manager, State side)
		{
			this.manager = manager;
			this.side = side;
			bar = new AutoHideBarControl(this, side);
			slide = new WindowContent(manager, side);
			slide.Visible = false;
			slide.BorderStyle = BorderStyle.FixedSingle;
			slide.Leave += delegate { SlideOut(); };
		}

		internal AutoHideBarControl Bar { get { return bar; } }
		internal WindowContent Slide { get { return slide; } }
		internal State Side { get { return side; } }

		/// <summary>The bar holding the content, or null when the content is not in this group.</summary>
		public AutoHideBarControl FindContentParent(Content content)
		{
			return FindDockContent(content) != null ? bar : null;
		}

		/// <summary>The bar page that stands for the content, or null.</summary>
		public Crownwood.DotNetMagic.Controls.TabPage FindDockContent(Content content)
		{
			foreach (Crownwood.DotNetMagic.Controls.TabPage page in bar.Items)
				if (page.Tag == content)
					return page;
			return null;
		}

		/// <summary>Slides the content of the given bar page in and gives it the focus.</summary>
		public void EnableSlideInActivation(AutoHideBarControl barControl, int index)
		{
			SlideIn(barControl, index, true);
		}

		/// <summary>Slides the content of the given bar page in without taking the focus.</summary>
		public void CancelSlideInActivate(AutoHideBarControl barControl, int index)
		{
			SlideIn(barControl, index, false);
		}

		void SlideIn(AutoHideBarControl barControl, int index, bool activate)
		{
			if (barControl != bar || index < 0 || index >= bar.Items.Count)
				return;
			Content content = (Content)bar.Items[index].Tag;
			if (shown == content && slide.Visible)
			{
				if (activate)
					slide.WindowDetailGotFocus(slide.WindowDetails[0], content);
				return;
			}
			shown = content;
			slide.SetContents(new Content[] { content });
			manager.PlaceSlideIn(this, content);
			slide.Visible = true;
			slide.BringToFront();
			if (activate)
				slide.WindowDetailGotFocus(slide.WindowDetails[0], content);
		}

		/// <summary>Hides the slid-in content again.</summary>
		internal void SlideOut()
		{
			if (!slide.Visible)
				return;
			Content content = shown;
			slide.Visible = false;
			slide.SetContents(new Content[0]);
			shown = null;
			if (content != null)
				manager.OnControlDrawerAutoHide(content);
		}

		internal void SetContents(IList<Content> contents)
		{
			if (shown != null && !contents.Contains(shown))
				SlideOut();
			bar.SetContents(contents);
			foreach (Content c in contents)
				c.autoHideGroup = this;
		}
	}
}
