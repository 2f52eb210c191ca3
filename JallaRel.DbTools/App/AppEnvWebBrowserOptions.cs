/*
 * Options page for the browser home page and search page, where each address is either typed in or
 * replaced by a default. The option service is fetched once in the constructor and used for
 * loading, validating and applying. Each default check box drives its text field through a
 * CheckedChanged handler. Checking a box disables the field, stores the typed address and shows
 * the default. Unchecking it brings the stored address back. ApplyChanges then records only the
 * use-default flag for a checked box, which leaves the address kept by the handler untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.App
{
	/// <summary>
	/// Options page for the browser home and search pages, each of which can follow its default.
	/// </summary>
	public class AppEnvWebBrowserOptions : BaseOptionsControl
	{
		private System.Windows.Forms.Label lbSettings;
		private System.Windows.Forms.Label lbSettingsPan;
		private System.Windows.Forms.Label lbHomePage;
		private System.Windows.Forms.Label lbSearchPage;
		private System.Windows.Forms.TextBox edHomePage;
		private System.Windows.Forms.TextBox edSearchPage;
		private System.Windows.Forms.CheckBox chkDefaultHomePage;
		private System.Windows.Forms.CheckBox chkDefaultSearchPage;

		/// <summary>
		/// Cached in the constructor. The handlers below read addresses back through
		/// ServiceManager.Options instead.
		/// </summary>
		OptionService optionService;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		public AppEnvWebBrowserOptions() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitializeResources();
			optionService = (OptionService)ServiceManager.Options;
		}

		/// <summary>
		/// The default home address is read from the global settings by key and cast to string.
		/// </summary>
		private string DefaultHomePage
		{
			get 
			{
				return (string)ServiceManager.Globals[ConfigRes.ProductHomePage]; 
			}
		}
		
		public override void LoadToControls()
		{
			// When the default is used, checking the box lets CheckedChanged fill in the default
			// text. Otherwise the saved address is loaded.
			if (optionService.UseDefaultHomePage)
				chkDefaultHomePage.Checked = true;
			else
				edHomePage.Text = optionService.HomePage;

			if (optionService.UseDefaultSearchPage)
				chkDefaultSearchPage.Checked = true;
			else
				edSearchPage.Text = optionService.SearchPage;
		}

		public override void ApplyChanges()
		{
			// When the box is checked, the field holds the default address, so HomePage is not
			// overwritten and the custom address kept by the handler survives.
			if (chkDefaultHomePage.Checked)
				optionService.UseDefaultHomePage = true;
			else
			{
				optionService.UseDefaultHomePage = false;
				optionService.HomePage = edHomePage.Text;
			}

			// Same rule as the home page: a checked box stores only the flag.
			if (chkDefaultSearchPage.Checked)
				optionService.UseDefaultSearchPage = true;
			else
			{
				optionService.UseDefaultSearchPage = false;
				optionService.SearchPage = edSearchPage.Text;
			}
		}

		public override void ValidateControls()
		{
			// The base checks run before the two address fields are tested.
			base.ValidateControls ();

			// An empty field is rejected even when its default box is checked, because the
			// handlers always put text into the field.
			if (edSearchPage.Text == String.Empty)
				throw new Exception(SR.SearchPageLocationMustBeSpecified);
			if (edHomePage.Text == String.Empty)
				throw new Exception(SR.HomePageLocationMustBeSpecified);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.lbHomePage = new System.Windows.Forms.Label();
			this.lbSearchPage = new System.Windows.Forms.Label();
			this.edHomePage = new System.Windows.Forms.TextBox();
			this.edSearchPage = new System.Windows.Forms.TextBox();
			this.chkDefaultHomePage = new System.Windows.Forms.CheckBox();
			this.chkDefaultSearchPage = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(10, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(45, 16);
			this.lbSettings.TabIndex = 0;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 1;
			// 
			// lbHomePage
			// 
			this.lbHomePage.AutoSize = true;
			this.lbHomePage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbHomePage.Location = new System.Drawing.Point(16, 20);
			this.lbHomePage.Name = "lbHomePage";
			this.lbHomePage.Size = new System.Drawing.Size(66, 16);
			this.lbHomePage.TabIndex = 2;
			// 
			// lbSearchPage
			// 
			this.lbSearchPage.AutoSize = true;
			this.lbSearchPage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSearchPage.Location = new System.Drawing.Point(16, 84);
			this.lbSearchPage.Name = "lbSearchPage";
			this.lbSearchPage.Size = new System.Drawing.Size(71, 16);
			this.lbSearchPage.TabIndex = 5;
			// 
			// edHomePage
			// 
			this.edHomePage.Location = new System.Drawing.Point(16, 36);
			this.edHomePage.Name = "edHomePage";
			this.edHomePage.Size = new System.Drawing.Size(376, 20);
			this.edHomePage.TabIndex = 3;
			this.edHomePage.Text = "";
			// 
			// edSearchPage
			// 
			this.edSearchPage.Location = new System.Drawing.Point(16, 100);
			this.edSearchPage.Name = "edSearchPage";
			this.edSearchPage.Size = new System.Drawing.Size(376, 20);
			this.edSearchPage.TabIndex = 6;
			this.edSearchPage.Text = "";
			// 
			// chkDefaultHomePage
			// 
			this.chkDefaultHomePage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDefaultHomePage.Location = new System.Drawing.Point(16, 60);
			this.chkDefaultHomePage.Name = "chkDefaultHomePage";
			this.chkDefaultHomePage.Size = new System.Drawing.Size(200, 16);
			this.chkDefaultHomePage.TabIndex = 4;
			this.chkDefaultHomePage.CheckedChanged += new System.EventHandler(this.chkDefaultHomePage_CheckedChanged);
			// 
			// chkDefaultSearchPage
			// 
			this.chkDefaultSearchPage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDefaultSearchPage.Location = new System.Drawing.Point(16, 124);
			this.chkDefaultSearchPage.Name = "chkDefaultSearchPage";
			this.chkDefaultSearchPage.Size = new System.Drawing.Size(200, 16);
			this.chkDefaultSearchPage.TabIndex = 7;
			this.chkDefaultSearchPage.CheckedChanged += new System.EventHandler(this.chkDefaultSearchPage_CheckedChanged);
			// 
			// AppEnvWebBrowserOptions
			// 
			this.Controls.Add(this.chkDefaultSearchPage);
			this.Controls.Add(this.chkDefaultHomePage);
			this.Controls.Add(this.edSearchPage);
			this.Controls.Add(this.edHomePage);
			this.Controls.Add(this.lbSearchPage);
			this.Controls.Add(this.lbHomePage);
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Name = "AppEnvWebBrowserOptions";
			this.Size = new System.Drawing.Size(428, 307);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only the labels and check boxes get resource text. The address fields keep their loaded
		/// values.
		/// </summary>
		private void InitializeResources()
		{
			this.lbSettings.Text = AppRes.AppEnvWebBrowserOptions_lbSettingsText;
			this.lbHomePage.Text = AppRes.AppEnvWebBrowserOptions_lbHomePageText;
			this.lbSearchPage.Text = AppRes.AppEnvWebBrowserOptions_lbSearchPageText;
			this.chkDefaultHomePage.Text = AppRes.AppEnvWebBrowserOptions_chkDefaultHomePageText;
			this.chkDefaultSearchPage.Text = AppRes.AppEnvWebBrowserOptions_chkDefaultSearchPageText;
		}

		/// <summary>
		/// Checking the box first saves the typed address, except while loading, then shows the
		/// default address in a disabled field. Unchecking it brings the saved address back.
		/// </summary>
		private void chkDefaultHomePage_CheckedChanged(object sender, System.EventArgs e)
		{
			// The field is editable only while the default is off.
			this.edHomePage.Enabled = !this.chkDefaultHomePage.Checked;
			if (this.chkDefaultHomePage.Checked)
			{
				// While the inherited loading flag is set, the field text is not saved. When the
				// default is in use, LoadToControls leaves the field unfilled, so saving here
				// would replace the stored address with that text.
				if (!loading)
					optionService.HomePage = this.edHomePage.Text;
				this.edHomePage.Text = this.DefaultHomePage;
			}
			else
			{
				// For example, if the user types one address and checks the box, that address is
				// saved. Unchecking the box then puts it back in the field.
				this.edHomePage.Text = ((OptionService)ServiceManager.Options).HomePage;
			}
		}

		/// <summary>
		/// Mirrors the home page handler, but for the search address.
		/// </summary>
		private void chkDefaultSearchPage_CheckedChanged(object sender, System.EventArgs e)
		{
			this.edSearchPage.Enabled = !this.chkDefaultSearchPage.Checked;
			if (this.chkDefaultSearchPage.Checked)
			{
				if (!loading)
					optionService.SearchPage = this.edSearchPage.Text;
				// The default search address is fixed here rather than read from globals as the
				// home page is.
				this.edSearchPage.Text = "http://www.google.com/";
			}
			else
			{
				// Restores the search address last stored, including one saved when the box was
				// checked.
				this.edSearchPage.Text = ((OptionService)ServiceManager.Options).SearchPage;
			}
		}
	}
}
