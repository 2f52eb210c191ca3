/*
 * Builds the Projects panel of the start page. Fill disposes the old links, then stacks one link
 * per recent project (up to MaxProjects), then the open and new project links, one LineHeight
 * apart, and sets the height to fit them. A project link opens the path kept in its Tag, or offers
 * to drop a missing file and refills the panel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App.StartPage
{
	/// <summary>
	/// The Projects panel of the start page: a link per recent project (opening it), then links
	/// to open and to create a project. Fill rebuilds the list from the recent projects.
	/// </summary>
	internal sealed class ProjectsControl : Control, IContentControl
	{
		private const int LineHeight = 18;
		private const int MaxProjects = 8;

		public ProjectsControl()
		{
			this.Name = "ProjectsControl";
			this.BackColor = Color.White;
			// The starting height equals what Fill gives with no recent projects: 4 + 18 + 18 =
			// 40.
			this.Size = new Size(190, LineHeight * 2 + 4);
			this.TabStop = false;
		}

		#region Methods
		/// <summary>
		/// Fill keeps Size in step with the links, so the current size is also the minimal one.
		/// </summary>
		public Size MinimalSize
		{
			get
			{
				return this.Size;
			}
		}

		public void Fill()
		{
			SuspendLayout();
			// Disposing a child takes it out of Controls, so index 0 always holds the next one
			// left.
			while (Controls.Count > 0)
				Controls[0].Dispose();

			int top = 0;
			MainForm mainForm = Startup.mainForm;
			if (mainForm != null)
			{
				int count = 0;
				foreach (string path in mainForm.RecentProjects.ItemList)
				{
					// count is compared before it is incremented, so paths 0 to 7 are added and
					// the ninth one breaks the loop.
					if (count++ == MaxProjects)
						break;
					CustomLinkLabel link = AddLink(Path.GetFileNameWithoutExtension(path), top,
						new LinkLabelLinkClickedEventHandler(lbProject_LinkClicked));
					link.Tag = path;
					top += LineHeight;
				}
			}

			top += 4;
			AddLink(MenuText(SR.FileProjectOpenCmdText), top, new LinkLabelLinkClickedEventHandler(lbOpenProject_LinkClicked));
			top += LineHeight;
			AddLink(MenuText(SR.FileProjectNewCmdText), top, new LinkLabelLinkClickedEventHandler(lbNewProject_LinkClicked));
			top += LineHeight;

			// With three recent projects: 3 × 18 = 54, plus 4 gives 58, plus 18 for each command
			// link gives a height of 94.
			this.Height = top;
			ResumeLayout(false);
		}

		private CustomLinkLabel AddLink(string text, int top, LinkLabelLinkClickedEventHandler handler)
		{
			CustomLinkLabel link = new CustomLinkLabel();
			link.Text = text;
			link.Location = new Point(0, top);
			link.Width = this.Width;
			link.TabIndex = Controls.Count;
			link.LinkClicked += handler;
			Controls.Add(link);
			return link;
		}

		/// <summary>
		/// A menu text without its mnemonic and trailing dots.
		/// </summary>
		private static string MenuText(string text)
		{
			// For example, "&Open..." becomes "Open".
			return text.Replace("&", "").TrimEnd('.');
		}
		#endregion

		#region Event Handler
		void lbProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string path = (string)((Control)sender).Tag;
			if (!File.Exists(path))
			{
				// A project file that is gone can be dropped from the recent projects.
				if (ServiceManager.Messages.AskQuestionFormatted(this, SR.InvalidRecentProject, path))
				{
					// Refilling rebuilds the list without the removed path.
					Startup.mainForm.RecentProjects.RemoveItem(path);
					Fill();
				}
				return;
			}
			((ProjectManager)ServiceManager.ProjectManager).OpenProject(path);
		}

		void lbOpenProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand(StandardCommandBar.CmdFileProjectOpen, ConfigRes.GroupStandard);
		}

		void lbNewProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand(StandardCommandBar.CmdFileProjectNew, ConfigRes.GroupStandard);
		}
		#endregion
	}
}
