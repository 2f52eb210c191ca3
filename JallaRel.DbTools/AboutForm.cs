/*
 * Builds the modal About dialog from a ProductInfo. The constructor first runs the designer setup,
 * then applies resource texts and fonts, and only then fills in product-specific values, so those
 * values overwrite the resource defaults. The name, link targets, beta marker and version (read
 * from the assembly) come next, and then the trial label and order link are shown with the labels
 * below moved down. Each link's target is kept in its LinkData, which the two click handlers read
 * to open it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	internal class AboutForm : SizeableDialog
	{
		private Container components = null;

		private Button btOk;
		private Label lbVersion;
		private Label lbCopyright;
		private Label lbWeb;
		private Label lbEmail;
		private LinkLabel lbWebAddress;
		private Label lbWarning;
		private LinkLabel lbEmailAddress;
		private LinkLabel lbForumAddress;
		private LinkLabel lbOrderAddress;
		private Label lbBeta;
		private Label lbTrial;
		private PictureBox pictureBox;
		private Label lbBottomLine;
		private Label lbName;

		public AboutForm(ProductInfo productInfo)
		{
			InitializeComponent();
			
			LocalizeUI();
		    InitFonts();
	
			SuspendLayout();
			AutoScale = true;
			// Set between SuspendLayout and ResumeLayout(false), so the scaling properties do not
			// trigger a relayout for each assignment.
			AutoScaleBaseSize = new Size(5, 14);
			ResumeLayout(false);

            Text = SR.About + " " + productInfo.ProductName;
            lbName.Text = productInfo.ProductName;
			lbCopyright.Text = SR.Copyright;

            lbWebAddress.Text = productInfo.WebAddressName;
            // The link covers the whole visible text, while the target is stored separately as
            // LinkData, so the shown name and the opened address can differ.
            lbWebAddress.Links.Add(0, lbWebAddress.Text.Length, productInfo.WebAddress);
            lbEmailAddress.Text = productInfo.EmailName;
            lbEmailAddress.Links.Add(0, lbEmailAddress.Text.Length, productInfo.Email);
            // The forum label's text comes from LocalizeUI, which must run before this line so the
            // link length matches the text.
            lbForumAddress.Links.Add(0, lbForumAddress.Text.Length, productInfo.Forum);

            lbBeta.Visible = productInfo.Beta;
            Version version = GetType().Assembly.GetName().Version;
            lbVersion.Text = String.Format("{0}: {1}.{2}.{3}", SR.Version, version.Major, version.Minor, version.Build);
			// This runs after the version text is set, so the AutoSize width is current and the
			// beta marker sits 10 pixels to its right.
			lbBeta.Left = lbVersion.Right + 10;

            if (WinUtils.SystemHasLargeFonts)
            {
                // With large fonts, the warning label grows upward by 16 pixels, keeping its
                // bottom edge fixed above the bottom line, and the form widens by 20.
                lbWarning.Top -= 16;
                lbWarning.Height += 16;
                Width += 20;
            }

		    // BEGIN TRIAL
			lbTrial.Text = String.Format("Trial period: " + TrialForm.TrialDaysLeftText, TrialForm.DaysLeft, TrialForm.TrialPeriod);
			lbTrial.Visible = true;
			lbOrderAddress.Links.Add(0, lbOrderAddress.Text.Length, productInfo.Order);
			lbOrderAddress.Visible = true;

			{
				SuspendLayout();
				lbCopyright.Top += 24;
				lbWeb.Top += 24;
				lbWebAddress.Top += 24;
				lbEmail.Top += 24;
				lbEmailAddress.Top += 24;
				lbForumAddress.Top += 24;
				lbOrderAddress.Top += 24;
				ResumeLayout(false);
			}
			// END TRIAL
			pictureBox.Image = MiscUtils.GetBitmap(GetType().Assembly, "About.bmp");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// Marking the request handled before the base call keeps the base from passing F1 help
			// on to the parent control.
			e.Handled = true;
			base.OnHelpRequested(e);
		}
		
	    private void InitFonts()
	    {
			Font = WinUtils.FontTahoma;
			WinUtils.FixFPU();
			Font fontAbout = new Font("Tahoma", 8, FontStyle.Regular, GraphicsUnit.Point);
			lbVersion.Font = fontAbout;
			lbCopyright.Font = fontAbout;
			lbWeb.Font = fontAbout;
			lbEmail.Font = fontAbout;

			WinUtils.FixFPU();
			lbWarning.Font = new Font("Tahoma", 7, FontStyle.Regular, GraphicsUnit.Point);
			lbBeta.Font = WinUtils.FontTahomaBold;
			WinUtils.FixFPU();
			lbName.Font = new Font("Arial", 14.25f, FontStyle.Regular, GraphicsUnit.Point);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() 
		{
			this.lbName = new System.Windows.Forms.Label();
			this.btOk = new System.Windows.Forms.Button();
			this.lbVersion = new System.Windows.Forms.Label();
			this.lbCopyright = new System.Windows.Forms.Label();
			this.lbWeb = new System.Windows.Forms.Label();
			this.lbWebAddress = new System.Windows.Forms.LinkLabel();
			this.lbEmail = new System.Windows.Forms.Label();
			this.lbEmailAddress = new System.Windows.Forms.LinkLabel();
			this.lbForumAddress = new System.Windows.Forms.LinkLabel();
			this.lbOrderAddress = new System.Windows.Forms.LinkLabel();
			this.lbWarning = new System.Windows.Forms.Label();
			this.lbBeta = new System.Windows.Forms.Label();
			this.lbTrial = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lbBottomLine = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lbName.Location = new System.Drawing.Point(80, 16);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(149, 22);
			this.lbName.TabIndex = 0;
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(374, 296);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 2;
			// 
			// lbVersion
			// 
			this.lbVersion.AutoSize = true;
			this.lbVersion.Location = new System.Drawing.Point(96, 48);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new System.Drawing.Size(68, 13);
			this.lbVersion.TabIndex = 1;
			// 
			// lbCopyright
			// 
			this.lbCopyright.AutoSize = true;
			this.lbCopyright.Location = new System.Drawing.Point(96, 72);
			this.lbCopyright.Name = "lbCopyright";
			this.lbCopyright.Size = new System.Drawing.Size(270, 13);
			this.lbCopyright.TabIndex = 1;
			// 
			// lbWeb
			// 
			this.lbWeb.AutoSize = true;
			this.lbWeb.Location = new System.Drawing.Point(96, 96);
			this.lbWeb.Name = "lbWeb";
			this.lbWeb.Size = new System.Drawing.Size(32, 16);
			this.lbWeb.TabIndex = 1;
			// 
			// lbWebAddress
			// 
			this.lbWebAddress.AutoSize = true;
			this.lbWebAddress.LinkBehavior = LinkBehavior.HoverUnderline;
			this.lbWebAddress.Location = new System.Drawing.Point(142, 96);
			this.lbWebAddress.Name = "lbWebAddress";
			this.lbWebAddress.Size = new System.Drawing.Size(133, 14);
			this.lbWebAddress.TabIndex = 3;
			this.lbWebAddress.TabStop = true;
			this.lbWebAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_JallaRel);
			// 
			// lbEmail
			// 
			this.lbEmail.AutoSize = true;
			this.lbEmail.Location = new System.Drawing.Point(96, 120);
			this.lbEmail.Name = "lbEmail";
			this.lbEmail.Size = new System.Drawing.Size(40, 16);
			this.lbEmail.TabIndex = 1;
			// 
			// lbEmailAddress
			// 
			this.lbEmailAddress.AutoSize = true;
			this.lbEmailAddress.LinkBehavior = LinkBehavior.HoverUnderline;
			this.lbEmailAddress.Location = new System.Drawing.Point(142, 120);
			this.lbEmailAddress.Name = "lbEmailAddress";
			this.lbEmailAddress.Size = new System.Drawing.Size(110, 14);
			this.lbEmailAddress.TabIndex = 3;
			this.lbEmailAddress.TabStop = true;
			this.lbEmailAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(
				this.LinkClicked_MailTo);
			// 
			// lbForumAddress
			// 
			this.lbForumAddress.AutoSize = true;
			this.lbForumAddress.LinkBehavior = LinkBehavior.HoverUnderline;
			this.lbForumAddress.Location = new System.Drawing.Point(142, 144);
			this.lbForumAddress.Name = "lbForumAddress";
			this.lbForumAddress.Size = new System.Drawing.Size(110, 14);
			this.lbForumAddress.TabIndex = 3;
			this.lbForumAddress.TabStop = true;
			this.lbForumAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_JallaRel);
			// 
			// lbOrderAddress
			// 
			this.lbOrderAddress.AutoSize = true;
			this.lbOrderAddress.LinkBehavior = LinkBehavior.HoverUnderline;
			this.lbOrderAddress.Location = new System.Drawing.Point(142, 168);
			this.lbOrderAddress.Name = "lbOrderAddress";
			this.lbOrderAddress.Size = new System.Drawing.Size(110, 14);
			this.lbOrderAddress.TabIndex = 3;
			this.lbOrderAddress.TabStop = true;
			this.lbOrderAddress.Visible = false;
			this.lbOrderAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_JallaRel);
			// 
			// lbWarning
			// 
			this.lbWarning.Location = new System.Drawing.Point(80, 226);
			this.lbWarning.Name = "lbWarning";
			this.lbWarning.Size = new System.Drawing.Size(360, 56);
			this.lbWarning.TabIndex = 1;
			// 
			// lbBeta
			// 
			this.lbBeta.AutoSize = true;
			this.lbBeta.ForeColor = System.Drawing.Color.Red;
			this.lbBeta.Location = new System.Drawing.Point(187, 48);
			this.lbBeta.Name = "lbBeta";
			this.lbBeta.Size = new System.Drawing.Size(30, 14);
			this.lbBeta.TabIndex = 20;
			this.lbBeta.Visible = false;
			// 
			// lbTrial
			// 
			this.lbTrial.AutoSize = true;
			this.lbTrial.ForeColor = System.Drawing.Color.Red;
			this.lbTrial.Location = new System.Drawing.Point(96, 72);
			this.lbTrial.Name = "lbTrial";
			this.lbTrial.Size = new System.Drawing.Size(75, 14);
			this.lbTrial.TabIndex = 21;
			this.lbTrial.Visible = false;
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox.Location = new System.Drawing.Point(8, 8);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(60, 266);
			this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 22;
			this.pictureBox.TabStop = false;
			// 
			// lbBottomLine
			// 
			this.lbBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbBottomLine.Location = new System.Drawing.Point(8, 284);
			this.lbBottomLine.Name = "lbBottomLine";
			this.lbBottomLine.Size = new System.Drawing.Size(442, 2);
			this.lbBottomLine.TabIndex = 23;
			// 
			// AboutForm
 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btOk;
			this.ClientSize = new System.Drawing.Size(458, 332);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lbBottomLine,
																		  this.pictureBox,
																		  this.lbTrial,
																		  this.btOk,
																		  this.lbBeta,
																		  this.lbWebAddress,
																		  this.lbName,
																		  this.lbVersion,
																		  this.lbWeb,
																		  this.lbEmailAddress,
																		  this.lbEmail,
																		  this.lbForumAddress,
																		  this.lbOrderAddress,
																		  this.lbWarning,
																		  this.lbCopyright});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion Windows Form Designer generated code

		/// <summary>
		/// Some of these texts are placeholders: the constructor overwrites lbName and lbVersion
		/// right after this runs.
		/// </summary>
		private void LocalizeUI()
		{
			lbName.Text = CommonRes.AboutForm_lbNameText;
			btOk.Text = CommonRes.AboutForm_btOkText;
			lbVersion.Text = CommonRes.AboutForm_lbVersionText;
			lbWeb.Text = CommonRes.AboutForm_lbWebText;
			lbEmail.Text = CommonRes.AboutForm_lbEmailText;
			lbForumAddress.Text = CommonRes.AboutForm_lbForumAddressText;
			lbOrderAddress.Text = CommonRes.AboutForm_lbOrderAddressText;
			lbWarning.Text = CommonRes.AboutForm_lbWarningText;
			lbBeta.Text = CommonRes.AboutForm_lbBetaText;
		}

		private void LinkClicked_JallaRel(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// LinkData holds the target added in the constructor, not the visible text.
			MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
			e.Link.Visited = true;
		}

		private void LinkClicked_MailTo(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(e.Link.LinkData.ToString());
			// Shell execute lets the system pick the handler for the email target instead of
			// starting it as a program.
			info.UseShellExecute = true;
			System.Diagnostics.Process.Start(info);
			e.Link.Visited = true;
		}
	}
}
