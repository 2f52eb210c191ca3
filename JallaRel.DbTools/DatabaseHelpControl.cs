/*
 * Hosts a read-only, borderless rich text box that fills a tool window and has URL detection
 * turned on. Clicked URLs are passed to the web browser service. The nested RichEdit lets Enter
 * through its message preprocessing so the text box receives the key.
 */
using System.Web;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools
{
	internal class DatabaseHelpControl : ToolWindowControl
	{
		private RichEdit editor;
		private IContainer components = null;

        public DatabaseHelpControl()
		{
            int callID = Tracer.Enter("DatabaseHelpControl");
			HelpKeyword = HelpKeywords.DynamicHelp;
			InitializeComponent();

			editor = new RichEdit();
			editor.Parent = this;
			editor.Dock = DockStyle.Fill;
			editor.Visible = true;
			editor.ReadOnly = true;
			editor.BorderStyle = BorderStyle.None;
			editor.DetectUrls = true;

			editor.LinkClicked += new LinkClickedEventHandler(LinkClicked);
			Tracer.Leave(callID);
		}

		public RichEdit Editor
		{
			get{ return editor; }
		}

		private void LinkClicked(object sender, LinkClickedEventArgs e)
		{
			// The cast assumes the service is registered and implements IWebBrowserService; the
			// link text is navigated as-is.
			IWebBrowserService webBrowser = (IWebBrowserService)ServiceManager.GetService(typeof(IWebBrowserService));
			webBrowser.Navigate(e.LinkText);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Name = "DatabaseHelpControl";
			this.Size = new System.Drawing.Size(573, 425);
			this.ResumeLayout(false);

		}

		public sealed class RichEdit : System.Windows.Forms.RichTextBox
		{
			public override bool PreProcessMessage(ref Message msg)
			{
				if ((msg.Msg == (int)WinUtils.WM.WM_KEYDOWN ||
					msg.Msg == (int)WinUtils.WM.WM_SYSKEYDOWN) && 
					msg.WParam.ToInt32() == (int)Keys.Enter)
				{
					// Returning false means the key-down is not consumed during preprocessing, so
					// Enter reaches the box instead of being handled there, for example by a
					// form's accept button.
					return false;
				}

				return base.PreProcessMessage (ref msg);
			}
		}
	}
}
