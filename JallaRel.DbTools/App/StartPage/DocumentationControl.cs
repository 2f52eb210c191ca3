/*
 * Start-page panel of three link labels stacked LineHeight pixels apart. Each link's Tag holds a
 * help command name, and clicking a link invokes that command in the help group through the
 * command service. MinimalSize is simply the current size, 190 by three lines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App.StartPage
{
	/// <summary>
	/// The Documentation panel of the start page: links to the help contents, index and search.
	/// </summary>
	internal sealed class DocumentationControl : Control, IContentControl
	{
		/// <summary>
		/// Vertical step between links; with three links the panel is 3 × 18 = 54 pixels high.
		/// </summary>
		private const int LineHeight = 18;

		public DocumentationControl()
		{
			InitializeComponent();
		}

		#region Methods
		public Size MinimalSize
		{
			get
			{
				return this.Size;
			}
		}

		public void Fill()
		{
			// The links are fixed; the help commands decide what they show.
		}
		#endregion

		#region Event Handler
		void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ServiceManager.Commands.InvokeCommand((string)((Control)sender).Tag, ConfigRes.GroupHelp);
		}
		#endregion

		#region Framework methods
		private void InitializeComponent()
		{
			this.Name = "DocumentationControl";
			this.BackColor = Color.White;
			this.Size = new Size(190, LineHeight * 3);
			this.TabStop = false;

			AddLink(SR.ShowContentsCmdText, ConfigRes.CmdHelpShowContents, 0);
			AddLink(SR.ShowIndexCmdText, ConfigRes.CmdHelpShowIndex, LineHeight);
			AddLink(SR.ShowSearchCmdText, ConfigRes.CmdHelpShowSearch, LineHeight * 2);
		}

		private void AddLink(string text, string command, int top)
		{
			CustomLinkLabel link = new CustomLinkLabel();
			// Removes the "&" access-key marker and any trailing dots from the command text, so a
			// text of "&Index..." shows as "Index".
			link.Text = text.Replace("&", "").TrimEnd('.');
			link.Tag = command;
			link.Location = new Point(0, top);
			link.Width = this.Width;
			// TabIndex follows the order of adding, so the links get 0, 1 and 2 from top to
			// bottom.
			link.TabIndex = Controls.Count;
			link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
			Controls.Add(link);
		}
		#endregion
	}
}
