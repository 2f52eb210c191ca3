/*
 * Builds a dockable start page tool window: a banner panel fills the window and hosts four framed
 * content areas for workspace tasks, projects, resources and documentation. SetupUI registers the
 * view command and creates the tool window, whose callback builds the control only when the window
 * needs it. The constructor loads the shared bitmaps, brushes and caption font once, then creates
 * and places the frames. FillContent later fills each content and sizes the projects, resources
 * and documentation frames to the panel. The banner panel and frame controls send their window
 * messages to static processors, which draw during WM_ERASEBKGND and only validate on WM_PAINT.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.Common;

namespace JallaRel.DbTools.App.StartPage
{
	internal sealed class StartPageControl : ToolWindowControl
	{
		/// <summary>
		/// Tool window created by SetupUI and activated by ShowStartPage, so SetupUI must run
		/// before the view command can be invoked.
		/// </summary>
		static IToolWindow wnd = null;

		/// <summary>
		/// Call once at startup with the command target that is to receive the view-start-page
		/// command; the window takes a creation callback, so no StartPageControl exists until the
		/// window asks for one.
		/// </summary>
		public static void SetupUI(ICommandTarget commandTarget)
		{
			//// Register Command to show the start page
			ICommand showStartPageCmd =
				ServiceManager.Commands.AddCommand(ConfigRes.CmdViewStartPage,
												   ConfigRes.GroupStandard,
												   ConfigRes.CategoryView,
												   SR.ViewStartPageCmdText,
												   SR.ViewStartPageCmdToolTip,
												   (int)ResImageList.ImageListIndex.StartPageIcon,
												   true, true);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdViewStartPage,
												  ConfigRes.GroupStandard,
												  new CommandHandler(ShowStartPage),
												  null);
			ServiceManager.CommandBars[ConfigRes.ViewOtherWindowsMenuBar].AddControl(showStartPageCmd,
												   CommandBarControlType.Button,
												   505);

			wnd = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateStartPage),
														  SR.StartPageControl_Caption,
														  ServiceManager.ImageRepository.GetImage((int)ResImageList.ImageListIndex.StartPageIcon),
														  ConfigRes.StartPageWindowId);
			// The startup option holds the combo box index chosen in WorkspaceControl; any value
			// other than Welcome keeps the page hidden when a new session starts.
			if (StartAction.Welcome !=
				(StartAction)ServiceManager.Options.GetValue("StartupAction"))
			{
				wnd.DefaultVisibility = WindowVisibility.HideOnNewSession;
			}
		}

		private static void ShowStartPage(ICommand command, ref CommandStatus status)
		{
			wnd.Activate();
		}

		private static Control CreateStartPage()
		{
			return new StartPageControl();
		}

		BannerPanel panel = null;
		ContentFrameControl workspaceContent = null;
		ContentFrameControl projectsContent = null;
		ContentFrameControl resourcesContent = null;
		ContentFrameControl documentationContent = null;

		/// <summary>
		/// The drawing resources are static and created by the first instance only; later instances
		/// reuse the same bitmaps, brushes and font.
		/// </summary>
		public StartPageControl()
		{
			if (banner == null)
			{
				banner = MiscUtils.GetBitmap(GetType().Assembly, "Banner.jpg");
			}
			if (frame == null)
			{
				frame = MiscUtils.GetBitmap(GetType().Assembly, "frame.bmp");
			}
			if (bannerBrush == null)
			{
				// The brush takes the colour of the banner's bottom-left pixel, so the area below
				// a short banner continues its lower edge.
				bannerBrush = new SolidBrush(banner.GetPixel(0, banner.Height - 1));
			}
			if (whiteBrush == null)
			{
				whiteBrush = new SolidBrush(Color.White);
			}
			if (captionFont == null)
			{
				WinUtils.FixFPU();
				captionFont = new Font("Tahoma", 12,
									   FontStyle.Bold, GraphicsUnit.Pixel);
			}

			InitializeComponent();
			InitializeStrings();

			// Contents are assigned before positioning because each assignment resizes its frame
			// to wrap the content, and the layout below reads those sizes.
			workspaceContent.Content = new WorkspaceControl();
			projectsContent.Content = new ProjectsControl();
			resourcesContent.Content = new ResourcesControl();
			documentationContent.Content = new DocumentationControl();

			// With Padding 10 and BannerHeight 94 the workspace frame sits at (10, 104). A 190x120
			// WorkspaceControl makes that frame 216x172, so the projects frame starts at y 286 and
			// the documentation frame at x 236, level with the workspace frame.
			workspaceContent.Left = Padding;
			workspaceContent.Top = BannerHeight + Padding;
			projectsContent.Left = workspaceContent.Left;
			projectsContent.Top = workspaceContent.Top + workspaceContent.Height + Padding;
			resourcesContent.Left = workspaceContent.Left;
			documentationContent.Left = workspaceContent.Width + Padding * 2;
			documentationContent.Top = workspaceContent.Top;

			// One-pixel helper controls at the origin; FillContent sets the height of lbDummyWidth
			// from the resources frame so the auto-scrolled area reaches at least the bottom of
			// that frame's minimal size.
			lbDummyWidth = new Control(this, "");
			lbDummyWidth.Width = 1;
			lbDummyWidth.TabStop = false;
			lbDummyWidth.Location = new Point(0, 0);
			lbDummyWidth.Visible = true;

			lbDummyHeight = new Control(this, "");
			lbDummyHeight.Height = 1;
			lbDummyHeight.TabStop = false;
			lbDummyHeight.Location = new Point(0, 0);
			lbDummyHeight.Visible = true;
			lbDummyHeight.Width = 500;
		}
		/// <summary>
		/// loaded is false only while FillContent runs, and WndProc skips painting during that
		/// time; needsFill records a fill that was skipped because the control could not take
		/// focus.
		/// </summary>
		bool loaded = true;
		bool needsFill = false;
		/// <summary>
		/// Without force, a call made while the control cannot take focus (for example while
		/// hidden) only sets needsFill, and OnVisibleChanged replays it. The finally block turns
		/// painting back on even if a content's Fill throws.
		/// </summary>
		public void FillContent(bool force)
		{
			if (!force && !CanFocus)
			{
				needsFill = true;
				return;
			}
			needsFill = false;
			loaded = false;
			try
			{
				workspaceContent.Content.Fill();
				projectsContent.Content.Fill();
				resourcesContent.Content.Fill();
				documentationContent.Content.Fill();

				// Shrink projects frame vertically to minimal size
				if (projectsContent.Height != projectsContent.MinimalSize.Height)
				{
					projectsContent.Height = projectsContent.MinimalSize.Height;
				}

				// The resources frame is placed only after the projects frame has its final
				// height.
				resourcesContent.Top = projectsContent.Top + projectsContent.Height +
								Padding;


				// Height left for the resources frame is the panel height minus the banner, the
				// two frames above it and four paddings. For a 600-pixel panel with frames of 172
				// and 100 pixels this is 600-172-100-40-94 = 194, and it is raised to the frame's
				// minimal height when smaller.
				int availHeight = this.panel.Height - workspaceContent.Height - projectsContent.Height - Padding * 4 - BannerHeight;
				if (availHeight < resourcesContent.MinimalSize.Height)
				{
					lbDummyWidth.Height = resourcesContent.Top + resourcesContent.MinimalSize.Height + Padding;
					availHeight = resourcesContent.MinimalSize.Height;
				}
				else
				{
					lbDummyWidth.Height = resourcesContent.Top + availHeight + Padding;
				}
				resourcesContent.Height = availHeight;
				lbDummyWidth.Height = resourcesContent.Top + resourcesContent.MinimalSize.Height;

				// The documentation frame fills the panel to the right of the workspace column.
				// For an 800-pixel panel it is 800-216-30 = 554 wide starting at x 236, leaving 10
				// pixels on the right. Its height runs from y 104 to 10 pixels above the panel
				// bottom.
				documentationContent.Width = this.panel.Size.Width -
											 workspaceContent.Width -
											 Padding * 3;
				documentationContent.Height = this.panel.Size.Height -
											  Padding * 2 - BannerHeight;
			}
			finally
			{
				loaded = true;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			FillContent(true);
		}

		/// <summary>
		/// While FillContent runs, the paint message is answered without drawing, so frames are not
		/// shown half laid out.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == NativeMethods.WM_PAINT && !loaded)
			{
				// Don't paint while content is being loaded.
				m.Result = new IntPtr(1);
				return;
			}
			base.WndProc (ref m);
		}

		#region painting helpers
		/// <summary>
		/// Draws a captioned border around one IContentControl; its own Text is the caption, and
		/// ProcessFrameControlMessage does all its painting.
		/// </summary>
		internal sealed class ContentFrameControl : Control
		{
			public ContentFrameControl()
			{
				Size = new Size(128, 128);
			}

			IContentControl content = null;
			public IContentControl Content
			{
				get
				{
					return content;
				}
				set
				{
					this.content = value;
					if (content != null)
					{
						Control c = (Control)content;
						c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
						// The frame grows to wrap the content, which is inset 13 pixels (FrameLeft
						// minus the overlap) at the sides, 35 at the top and 17 at the bottom. It
						// therefore covers the inner 3 pixels of the border, and its anchors make
						// it follow later frame resizes.
						Size = new Size(c.Width + (FrameLeft - FrameLeftOverlap) * 2,
										c.Height + FrameTop + FrameBottom -
												   FrameLeftOverlap * 2);
						c.Location = new Point(FrameLeft - FrameLeftOverlap,
												FrameTop - FrameLeftOverlap);
						c.Parent = this;
					}
				}
			}

			/// <summary>
			/// Smallest frame size that still shows the content at its own minimal size, using the
			/// same border arithmetic as the Content setter; without content it is simply the
			/// current size.
			/// </summary>
			public Size MinimalSize
			{
				get
				{
					if (content != null)
					{
						Size cs = content.MinimalSize;
						return new Size(cs.Width + (FrameLeft - FrameLeftOverlap) * 2,
										cs.Height + FrameTop + FrameBottom -
												   FrameLeftOverlap * 2);
					}
					return Size;
				}
			}

			#region Methods
			protected override void WndProc(ref Message m)
			{
				if (StartPageControl.ProcessFrameControlMessage(this, ref m))
					return;
				base.WndProc (ref m);
			}
			#endregion
		}
		#endregion

		#region Messages processor
		/// <summary>
		/// Returns true when the message has been fully handled and must not reach the base window
		/// procedure.
		/// </summary>
		public static bool ProcessBannerPanelMessage(BannerPanel control, ref Message m)
		{
			if (m.Msg == NativeMethods.WM_PAINT)
			{
				Rectangle rect = Rectangle.Empty;
				// If there is no update rect, then there's nothing to draw.
				if (UnsafeNativeMethods.GetUpdateRect(control.Handle, ref rect, 0) != 0)
				{
					// BeginPaint sends WM_ERASEBKGND when the update region is marked for erasing,
					// and that message draws the banner below; EndPaint then validates the region
					// so no further WM_PAINT follows.
					NativeMethods.PAINTSTRUCT ps = new NativeMethods.PAINTSTRUCT();
					UnsafeNativeMethods.BeginPaint(control.Handle, ref ps);
					UnsafeNativeMethods.EndPaint(control.Handle, ref ps);
					m.Result = new IntPtr(0);
					return true;
				}
				return false;
			}

			if (m.Msg == NativeMethods.WM_ERASEBKGND)
			{
				// The banner is drawn at its natural size. A wider panel is filled by stretching
				// the single pixel column at bannerWidth-2 across the extra width, and a taller
				// panel is filled below the banner with bannerBrush.
				int bannerWidth = banner.Width;
				int bannerHeight = banner.Height;

				int extraWidth = control.Width - banner.Width;
				int extraHeight = control.Height - banner.Height;

				using (Graphics g = Graphics.FromHdc(m.WParam))
				{
					g.DrawImage(banner, 0, 0, bannerWidth, bannerHeight);
					if (extraWidth > 0)
					{
						g.DrawImage(banner,
									new Rectangle(bannerWidth, 0, extraWidth + 1, bannerHeight),
									bannerWidth - 2, 0, 1, bannerHeight,
									GraphicsUnit.Pixel);
					}
					if (extraHeight > 0)
					{
						g.FillRectangle(bannerBrush, 0, bannerHeight, control.Width + 2, extraHeight + 1);
					}
				}
				// A non-zero result tells Windows the background has been erased.
				m.Result = new IntPtr(1);
				return true;
			}

			// LParam carries the new client width in its low word and the height in its high word.
			// The strips of the old size that change are invalidated along the right and bottom
			// edges. For example, 800x600 to 820x600 invalidates only x 780-800 across the full
			// height, and the message still goes on to the base procedure.
			if (m.Msg == NativeMethods.WM_SIZE)
			{
				int prevWidth = control.Width;
				int prevHeight = control.Height;
				int newWidth = m.LParam.ToInt32() & 0xFFFF;
				int newHeight = m.LParam.ToInt32() >> 16;
				int extraWidth = Math.Abs(prevWidth - newWidth);
				int extraHeight = Math.Abs(prevHeight - newHeight);
				control.Invalidate(new Rectangle(prevWidth - extraWidth, 0, extraWidth, prevHeight));
				control.Invalidate(new Rectangle(0, prevHeight - extraHeight, prevWidth - extraWidth, extraHeight));
			}
			return false;
		}

		/// <summary>
		/// Same scheme as the banner processor, but the background is a captioned nine-part frame.
		/// </summary>
		public static bool ProcessFrameControlMessage(ContentFrameControl control, ref Message m)
		{
			if (m.Msg == NativeMethods.WM_PAINT)
			{
				Rectangle rect = Rectangle.Empty;
				// If there is no update rect, then there's nothing to draw.
				if (UnsafeNativeMethods.GetUpdateRect(control.Handle, ref rect, 0) != 0)
				{
					NativeMethods.PAINTSTRUCT ps = new NativeMethods.PAINTSTRUCT();
					UnsafeNativeMethods.BeginPaint(control.Handle, ref ps);
					UnsafeNativeMethods.EndPaint(control.Handle, ref ps);
					m.Result = new IntPtr(0);
					return true;
				}
				return false;
			}

			if (m.Msg == NativeMethods.WM_ERASEBKGND)
			{
				using (Graphics g = Graphics.FromHdc(m.WParam))
				{
					int width = control.Width;
					int height = control.Height;

					// Corners are copied at fixed size (FrameLeft wide, FrameTop or FrameBottom
					// high), and the edges stretch the FrameH-pixel strip that follows each
					// corner. The centre is filled white. The source rectangles read an image laid
					// out as 16 + 2 + 16 pixels across and 38 + 2 + 20 down.
					g.DrawImage(frame,
								new Rectangle(0, 0, FrameLeft, FrameTop),
								0, 0, FrameLeft, FrameTop,
								GraphicsUnit.Pixel);
					g.DrawImage(frame,
								new Rectangle(FrameLeft, 0, width - FrameLeft * 2 + 1, FrameTop),
								FrameLeft, 0, FrameH, FrameTop,
								GraphicsUnit.Pixel);
					g.DrawImage(frame,
								new Rectangle(width - FrameLeft, 0, FrameLeft, FrameTop),
								FrameLeft + FrameH, 0, FrameLeft, FrameTop,
								GraphicsUnit.Pixel);

					// The caption sits inside the top border, 4 pixels right of the left corner.
					g.DrawString(control.Text,
								 captionFont, whiteBrush,
								 FrameLeft + 4, 6);

					g.DrawImage(frame,
								new Rectangle(0,  FrameTop,
											  FrameLeft, height - FrameTop - FrameBottom),
								0, FrameTop,
								FrameLeft, FrameH,
								GraphicsUnit.Pixel);
					g.FillRectangle(whiteBrush,
								FrameLeft, FrameTop,
								width - FrameLeft * 2, height - FrameTop - FrameBottom);
					g.DrawImage(frame,
								new Rectangle(width - FrameLeft, FrameTop,
											  FrameLeft, height - FrameTop - FrameBottom),
								FrameLeft + FrameH, FrameTop,
								FrameLeft, FrameH,
								GraphicsUnit.Pixel);

					g.DrawImage(frame,
								new Rectangle(0, height - FrameBottom,
											  FrameLeft, FrameBottom),
								0, FrameTop + FrameH,
								FrameLeft, FrameBottom,
								GraphicsUnit.Pixel);
					g.DrawImage(frame,
								new Rectangle(FrameLeft, height - FrameBottom,
											  width - FrameLeft * 2 + 1, FrameBottom),
								FrameLeft, FrameTop + FrameH,
								FrameH, FrameBottom,
								GraphicsUnit.Pixel);
					g.DrawImage(frame,
								new Rectangle(width - FrameLeft, height - FrameBottom,
											  FrameLeft, FrameBottom),
								FrameLeft + FrameH, FrameTop + FrameH,
								FrameLeft, FrameBottom,
								GraphicsUnit.Pixel); 
				}
				m.Result = new IntPtr(1);
				return true;
			}
			if (m.Msg == NativeMethods.WM_SIZE)
			{
				int prevWidth = control.Width;
				int prevHeight = control.Height;
				int newWidth = m.LParam.ToInt32() & 0xFFFF;
				int newHeight = m.LParam.ToInt32() >> 16;
				// The right and bottom border pieces move with the size, so they are invalidated
				// too. Widening a 216-pixel frame to 230 invalidates x 186-216, that is 14 plus
				// FrameLeft 16.
				int extraWidth = Math.Abs(prevWidth - newWidth) + FrameLeft;
				int extraHeight = Math.Abs(prevHeight - newHeight) + Math.Max(FrameTop, FrameBottom);
				control.Invalidate(new Rectangle(prevWidth - extraWidth, 0,
												 extraWidth, prevHeight));
				control.Invalidate(new Rectangle(0, prevHeight - extraHeight,
												 prevWidth - extraWidth, extraHeight));
			}
			return false;
		}
		#endregion

		
		#region Frameworks methods
		/// <summary>
		/// The banner panel is docked to fill the control and holds the four frames; only the
		/// resources and documentation frames get anchors that stretch them with the panel.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel = new BannerPanel();
			this.workspaceContent = new ContentFrameControl();
			this.projectsContent = new ContentFrameControl();
			this.resourcesContent = new ContentFrameControl();
			this.documentationContent = new ContentFrameControl();

			this.SuspendLayout();

			// panel
			this.panel.Name = "panel";
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.TabIndex = 0;
			this.panel.TabStop = false;
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// workspaceContent
			// 
			this.workspaceContent.Name = "workspaceContent";
			this.workspaceContent.TabIndex = 0;
			this.workspaceContent.TabStop = false;
			// 
			// projectsContent
			// 
			this.projectsContent.Name = "projectsContent";
			this.projectsContent.TabIndex = 1;
			this.projectsContent.TabStop = false;
			// 
			// resourcesContent
			// 
			this.resourcesContent.Name = "resourcesContent";
			this.resourcesContent.TabIndex = 2;
			this.resourcesContent.TabStop = false;
			this.resourcesContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			// 
			// documentationContent
			// 
			this.documentationContent.Name = "documentationContent";
			this.documentationContent.TabIndex = 3;
			this.documentationContent.TabStop = false;
			this.documentationContent.Anchor = AnchorStyles.Right | AnchorStyles.Left |
											   AnchorStyles.Top | AnchorStyles.Bottom;

			this.Controls.Add(this.panel);
			this.panel.Controls.Add(this.workspaceContent);
			this.panel.Controls.Add(this.projectsContent);
			this.panel.Controls.Add(this.resourcesContent);
			this.panel.Controls.Add(this.documentationContent);

			this.Name = "StartPageControl";
			this.AutoScroll = true;

			this.ResumeLayout(false);
		}

		private void InitializeStrings()
		{
			workspaceContent.Text = AppRes.StartPageControl_workspaceContentText;
			projectsContent.Text = AppRes.StartPageControl_projectsContentText;
			resourcesContent.Text = AppRes.StartPageControl_resourcesContentText;
			documentationContent.Text = AppRes.StartPageControl_documentationContentText;
		}

		/// <summary>
		/// Replays a fill that FillContent deferred while the control could not take focus.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!needsFill)
				return;
			FillContent(true);
		}

		/// <summary>
		/// Marking the request handled before the base call keeps the help request from being
		/// passed on to parent controls.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			e.Handled = true;
			base.OnHelpRequested(e);
		}
		#endregion



		#region vars
		// Image with banner
		static Bitmap banner = null;

		// Image with frame
		static Bitmap frame = null;

		// For filling background on the panel at the bottom of the banner
		static SolidBrush bannerBrush = null;
		// For filling background of contents
		static SolidBrush whiteBrush = null;
		// For drawing caption of contents
		static Font captionFont = null;

		/// <summary>
		/// Height of the banner area above the frames.
		/// </summary>
		static int BannerHeight = 94;
		/// <summary>
		/// Distance between frames and from the panel edges.
		/// </summary>
		static int Padding = 10;
		/// <summary>
		/// Width of the stretchable frame strip in the frame image.
		/// </summary>
		static private int FrameH = 2;
		/// <summary>
		/// Frame width at the left and the right.
		/// </summary>
		static int FrameLeft = 16;
		/// <summary>
		/// Frame height at the top.
		/// </summary>
		static int FrameTop = 38;
		/// <summary>
		/// Frame height at the bottom.
		/// </summary>
		static int FrameBottom = 20;
		/// <summary>
		/// Overlap of the content over the frame border.
		/// </summary>
		static private int FrameLeftOverlap = 3;

		/// <summary>
		/// Helper controls stretching the scrollable area to the minimal size
		/// of the content.
		/// </summary>
		Control lbDummyWidth;
		Control lbDummyHeight;
		#endregion
	}


	#region BannerPanel helper
	/// <summary>
	/// All messages go first to ProcessBannerPanelMessage, which draws the banner background.
	/// </summary>
	internal sealed class BannerPanel : Panel
	{
		protected override void WndProc(ref Message m)
		{
			if (StartPageControl.ProcessBannerPanelMessage(this, ref m))
				return;
			base.WndProc (ref m);
		}
	}
	#endregion

	#region WorkspaceControl - Work with Server Explorerspace
	/// <summary>
	/// Workspace content with links that invoke the connection, SQL editor, security and schema
	/// export commands, plus a combo box tied to the StartupAction option. The loaded flag stops
	/// the combo box and the option from writing to each other while values are set in code.
	/// </summary>
	internal sealed class WorkspaceControl : Control, IContentControl
	{
		public WorkspaceControl()
		{
			InitializeComponent();
			InitializeStrings();
			// The item order defines the stored StartupAction value, since the selected index is
			// saved unchanged.
			cbStartUp.Items.AddRange(new object[] { SR.StartUp_ShowStartPage, SR.StartUp_LoadLastProject, SR.StartUp_CreateSql, SR.StartUp_ShowEmpty });
			// loaded is still false, so this selection is not saved.
			cbStartUp.SelectedIndex = 0;
		}

		bool loaded = false;
		#region Methods
		/// <summary>
		/// The current size is reported, so this content never shrinks below it.
		/// </summary>
		public Size MinimalSize
		{
			get
			{
				return this.Size;
			}
		}

		/// <summary>
		/// Runs once. The stored option is shown before loaded is set, so showing it does not save
		/// it back; afterwards the control follows later option changes.
		/// </summary>
		public void Fill()
		{
			if (!loaded)
			{
				cbStartUp.SelectedIndex = (int)ServiceManager.Options.GetValue("StartupAction");
				ServiceManager.Options.OptionsChanged += new EventHandler(Options_OptionsChanged);
				loaded = true;
			}
		}

		#endregion

		#region Event Handler
		void lbNewConnection_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewConnection,
												   ConfigRes.GroupStandard);
		}

		void lbSqlWindow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor,
												   ConfigRes.GroupStandard);
		}

		void lbBackupDb_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand(ConfigRes.CmdSchemaExport,
												   ConfigRes.GroupDatabase);
		}

		void lbSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand(ConfigRes.CmdDatabaseSecurity,
												   ConfigRes.GroupDatabase);
		}

		/// <summary>
		/// Writes and persists the selection only after Fill has run.
		/// </summary>
		void cbStartUp_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (loaded)
			{
				ServiceManager.Options.SetValue("StartupAction", cbStartUp.SelectedIndex);
				ServiceManager.Options.Save();
			}
		}

		/// <summary>
		/// When the option changes elsewhere, the combo box is updated with loaded cleared, so the
		/// new value is not saved a second time.
		/// </summary>
		void Options_OptionsChanged(object sender, EventArgs e)
		{
			if (loaded)
			{
				if ((int)ServiceManager.Options.GetValue("StartupAction") != cbStartUp.SelectedIndex)
				{
					loaded = false;
					cbStartUp.SelectedIndex = (int)ServiceManager.Options.GetValue("StartupAction");
					loaded = true;
				}
			}
		}


		#endregion

		#region Framework methods
		/// <summary>
		/// The links stack 18 pixels apart from the top, followed by the startup label and combo
		/// box, all within the 190x120 area that ContentFrameControl wraps.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbConnection = new CustomLinkLabel();
			this.lbSqlWindow = new CustomLinkLabel();
			this.lbBackupDb = new CustomLinkLabel();
			this.lbSecurity = new CustomLinkLabel();
			this.lbStart = new Label();
			this.cbStartUp = new ComboBox();

			this.SuspendLayout();

			// lbConnection
			this.lbConnection.Name = "lbConnection";
			this.lbConnection.Location = new System.Drawing.Point(0, 0);
			this.lbConnection.TabIndex = 0;
			this.lbConnection.LinkClicked += new LinkLabelLinkClickedEventHandler(lbNewConnection_LinkClicked);

			// lbSqlWindow
			this.lbSqlWindow.Name = "lbOpenSqlWindow";
			this.lbSqlWindow.Location = new System.Drawing.Point(0, 18);
			this.lbSqlWindow.TabIndex = 1;
			this.lbSqlWindow.LinkClicked += new LinkLabelLinkClickedEventHandler(lbSqlWindow_LinkClicked);

			// lbSecurity
			this.lbSecurity.Name = "lbManageSecurity";
			this.lbSecurity.Location = new System.Drawing.Point(0, 36);
			this.lbSecurity.TabIndex = 2;
			this.lbSecurity.LinkClicked += new LinkLabelLinkClickedEventHandler(lbSecurity_LinkClicked);

			// lbBackupDb
			this.lbBackupDb.Name = "lbBackupDb";
			this.lbBackupDb.Location = new System.Drawing.Point(0, 54);
			this.lbBackupDb.TabIndex = 3;
			this.lbBackupDb.LinkClicked += new LinkLabelLinkClickedEventHandler(lbBackupDb_LinkClicked);


			// lbStart
			this.lbStart.AutoSize = true;
			this.lbStart.Location = new System.Drawing.Point(0, 74);
			this.lbStart.Name = "lbStart";
			this.lbStart.TabIndex = 4;
			this.lbStart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;

			// cbStartUp
			this.cbStartUp.Location = new System.Drawing.Point(0, 91);
			this.cbStartUp.Name = "cbStart";
			this.cbStartUp.Size = new System.Drawing.Size(190, 21);
			this.cbStartUp.TabIndex = 5;
			// 
			this.cbStartUp.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			this.cbStartUp.BackColor = System.Drawing.Color.White;
			cbStartUp.SelectedIndexChanged += new EventHandler(cbStartUp_SelectedIndexChanged);


			// WorkspaceControl
			this.Name = "WorkspaceControl";
			this.BackColor = System.Drawing.Color.White;
			this.Size = new System.Drawing.Size(190, 120);
			this.TabStop = false;
			this.Controls.Add(this.lbConnection);
			this.Controls.Add(this.lbSqlWindow);
			this.Controls.Add(this.lbBackupDb);
			this.Controls.Add(this.lbSecurity);
			this.Controls.Add(this.cbStartUp);
			this.Controls.Add(this.lbStart);

			this.ResumeLayout(false);

		}

		private void InitializeStrings()
		{
			lbStart.Text = AppRes.WorkspaceControl_lbStartText;
			lbConnection.Text = AppRes.WorkspaceControl_lbConnectionText;
			lbSqlWindow.Text = AppRes.WorkspaceControl_lbOpenSqlWindowText;
			lbSecurity.Text = AppRes.WorkspaceControl_lbManageSecurityText;
			lbBackupDb.Text = AppRes.WorkspaceControl_lbBackupDbText;
		}



		#endregion

		#region vars

		CustomLinkLabel lbConnection;
		CustomLinkLabel lbSqlWindow;
		CustomLinkLabel lbBackupDb;
		CustomLinkLabel lbSecurity;

		Label lbStart;
		ComboBox cbStartUp;
		#endregion
	}
	#endregion
}
