/*
 * Options page that extends the shared general-options page and moves startup, status bar, splash
 * and list-size settings between the option service and its own controls. The constructor builds
 * the controls, sets their localized text and fills the startup list. LoadToControls copies stored
 * values into the controls, ValidateControls checks the two counts, and ApplyChanges writes the
 * values back. Each override calls the base first, so the inherited options are handled in the
 * same pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// General environment options page: startup action, status bar, splash screen and the sizes of
	/// the window and recent-file menu lists.
	/// </summary>
	public class AppEnvGeneralOptions : JallaRel.DbTools.EnvGeneralOptions
	{
		private System.Windows.Forms.Label lbStart;
		private System.Windows.Forms.ComboBox cbStart;
		private System.Windows.Forms.Label lbMenuItems;
		private System.Windows.Forms.Label lbRecentlyUsed;
		private System.Windows.Forms.Label lbSettings;
		private System.Windows.Forms.CheckBox chkShowStatusBar;
		private System.Windows.Forms.CheckBox chkSplash;
		private System.Windows.Forms.Label lbDisplayWindows;
		/// <summary>
		/// Both counts are edited as free text and only become numbers through Convert.ToInt32 when
		/// validated or applied.
		/// </summary>
		private System.Windows.Forms.TextBox edWindowMenuItemsCount;
		private System.Windows.Forms.TextBox edMruItemsCount;
		private System.Windows.Forms.Label lbDisplayRecent;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Releases the designer container, if one was created, before the base control disposes
		/// itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// InitializeComponent must run before InitializeResources and the item list, because both
		/// use controls it creates.
		/// </summary>
		public AppEnvGeneralOptions() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitializeResources();
			// The four items get indices 0 to 3 in this order, and those indices are what gets
			// stored as the startup action.
			cbStart.Items.AddRange(new object[] { SR.StartUp_ShowStartPage, SR.StartUp_LoadLastProject, SR.StartUp_CreateSql, SR.StartUp_ShowEmpty });
		}

		public override void LoadToControls()
		{
			base.LoadToControls();
			// The cast gives typed access to the properties used below and throws if the options
			// service is of another type.
			OptionService optionService = (OptionService)ServiceManager.Options;

			chkShowStatusBar.Checked = optionService.ShowStatusBar;
			chkSplash.Checked = optionService.ShowSplash;

			// Counts are shown as decimal text, so a stored 10 appears as "10".
			edWindowMenuItemsCount.Text = optionService.WindowMenuItemsCount.ToString();
			edMruItemsCount.Text = optionService.MruItemsCount.ToString();

			// The combo index is the stored StartupAction value, so the order of the items must
			// match the numbers that are stored.
			cbStart.SelectedIndex = (int)optionService.GetValue("StartupAction");
		}

		public override void ApplyChanges()
		{
			base.ApplyChanges();
			OptionService optionService = (OptionService)ServiceManager.Options;

			// The status bar setting is saved and then applied to the status bar service at once,
			// not only on the next start.
			optionService.ShowStatusBar = chkShowStatusBar.Checked;
			((AppStatusBarService)ServiceManager.StatusBar).Visible = optionService.ShowStatusBar;

			optionService.ShowSplash = chkSplash.Checked;

			// Both counts are written only when both lie in 1..24; if one is out of range, neither
			// is saved. Text that is not a number throws here, so ValidateControls is expected to
			// run first.
			int windowMenuItems = Convert.ToInt32(edWindowMenuItemsCount.Text);
			int mruItems = Convert.ToInt32(edMruItemsCount.Text);
			if (windowMenuItems >= 1 && windowMenuItems <= 24 &&
				mruItems >= 1 && mruItems <= 24)
			{
				optionService.WindowMenuItemsCount = windowMenuItems;
				optionService.MruItemsCount = mruItems;
			}

			// If nothing is selected, SelectedIndex is -1 and that value is what gets stored.
			optionService.StartupAction = cbStart.SelectedIndex;
		}

		public override void ValidateControls()
		{
			base.ValidateControls();
			try
			{
				// Any failure to parse, and any value outside 1..24, is reported as the same
				// InvalidMruCount message.
				int menuItems = Convert.ToInt32(edWindowMenuItemsCount.Text);
				// For example "0" and "25" are rejected here, while "12" passes.
				if (menuItems < 1 || menuItems > 24)
					throw new Exception(SR.InvalidMruCount);
				int mruItems = Convert.ToInt32(edMruItemsCount.Text);
				if (mruItems < 1 || mruItems > 24)
					throw new Exception(SR.InvalidMruCount);
			}
			catch (Exception)
			{
				// The catch also wraps the range exceptions thrown above, so every failure reaches
				// the caller as one new exception with the same message.
				throw new Exception(SR.InvalidMruCount);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.lbStart = new System.Windows.Forms.Label();
			this.cbStart = new System.Windows.Forms.ComboBox();
			this.chkShowStatusBar = new System.Windows.Forms.CheckBox();
			this.chkSplash = new System.Windows.Forms.CheckBox();
			this.lbMenuItems = new System.Windows.Forms.Label();
			this.lbRecentlyUsed = new System.Windows.Forms.Label();
			this.lbSettings = new System.Windows.Forms.Label();
			this.edWindowMenuItemsCount = new System.Windows.Forms.TextBox();
			this.edMruItemsCount = new System.Windows.Forms.TextBox();
			this.lbDisplayWindows = new System.Windows.Forms.Label();
			this.lbDisplayRecent = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chkPinDocumentsByDefault
			// 
			this.chkPinDocumentsByDefault.Location = new System.Drawing.Point(16, 127);
			this.chkPinDocumentsByDefault.TabIndex = 8;
			// 
			// chkPinDocumentsDbSourceObject
			// 
			this.chkPinDocumentsDbSourceObject.Location = new System.Drawing.Point(32, 148);
			this.chkPinDocumentsDbSourceObject.TabIndex = 9;
			// 
			// chkShowStatusBar
			// 
			this.chkShowStatusBar.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowStatusBar.Location = new System.Drawing.Point(16, 106);
			this.chkShowStatusBar.Name = "chkShowStatusBar";
			this.chkShowStatusBar.Size = new System.Drawing.Size(300, 18);
			this.chkShowStatusBar.TabIndex = 7;
			// 
			// chkSplash
			// 
			this.chkSplash.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSplash.Location = new System.Drawing.Point(16, 64);
			this.chkSplash.Name = "chkShowSplash";
			this.chkSplash.Size = new System.Drawing.Size(300, 18);
			this.chkSplash.TabIndex = 4;
			// 
			// lbMenuItems
			// 
			this.lbMenuItems.AutoSize = true;
			this.lbMenuItems.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbMenuItems.Location = new System.Drawing.Point(138, 180);
			this.lbMenuItems.Name = "lbMenuItems";
			this.lbMenuItems.TabIndex = 10;
			// 
			// lbRecentlyUsed
			// 
			this.lbRecentlyUsed.AutoSize = true;
			this.lbRecentlyUsed.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRecentlyUsed.Location = new System.Drawing.Point(138, 218);
			this.lbRecentlyUsed.Name = "lbRecentlyUsed";
			this.lbRecentlyUsed.TabIndex = 13;
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.TabIndex = 0;
			// 
			// edWindowMenuItemsCount
			// 
			this.edWindowMenuItemsCount.Location = new System.Drawing.Point(96, 178);
			this.edWindowMenuItemsCount.Name = "edWindowMenuItemsCount";
			this.edWindowMenuItemsCount.Size = new System.Drawing.Size(32, 21);
			this.edWindowMenuItemsCount.TabIndex = 11;
			this.edWindowMenuItemsCount.Text = "";
			// 
			// edMruItemsCount
			// 
			this.edMruItemsCount.Location = new System.Drawing.Point(96, 216);
			this.edMruItemsCount.Name = "edMruItemsCount";
			this.edMruItemsCount.Size = new System.Drawing.Size(32, 21);
			this.edMruItemsCount.TabIndex = 14;
			this.edMruItemsCount.Text = "";
			// 
			// lbDisplayWindows
			// 
			this.lbDisplayWindows.AutoSize = true;
			this.lbDisplayWindows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDisplayWindows.Location = new System.Drawing.Point(16, 180);
			this.lbDisplayWindows.Name = "lbDisplayWindows";
			this.lbDisplayWindows.TabIndex = 12;
			// 
			// lbDisplayRecent
			// 
			this.lbDisplayRecent.AutoSize = true;
			this.lbDisplayRecent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDisplayRecent.Location = new System.Drawing.Point(16, 216);
			this.lbDisplayRecent.Name = "lbDisplayRecent";
			this.lbDisplayRecent.TabIndex = 15;
			// 
			// lbStart
			// 
			this.lbStart.AutoSize = true;
			this.lbStart.Location = new System.Drawing.Point(14, 18);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new System.Drawing.Size(56, 16);
			this.lbStart.TabIndex = 2;
			// 
			// cbStart
			// 
			this.cbStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbStart.Location = new System.Drawing.Point(16, 32);
			this.cbStart.Name = "cbStart";
			this.cbStart.Size = new System.Drawing.Size(240, 21);
			this.cbStart.TabIndex = 3;
			// 
			// chkStopOnError
			// 
			this.chkStopOnError.Location = new System.Drawing.Point(16, 85);
			this.chkStopOnError.TabIndex = 5;
			// 
			// AppEnvGeneralOptions
			// 
			this.Controls.Add(this.lbRecentlyUsed);
			this.Controls.Add(this.lbMenuItems);
			this.Controls.Add(this.edMruItemsCount);
			this.Controls.Add(this.edWindowMenuItemsCount);
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.chkShowStatusBar);
			this.Controls.Add(this.chkSplash);
			this.Controls.Add(this.lbDisplayWindows);
			this.Controls.Add(this.lbDisplayRecent);
			this.Controls.Add(this.cbStart);
			this.Controls.Add(this.lbStart);
			this.Name = "AppEnvGeneralOptions";
			this.Size = new System.Drawing.Size(434, 313);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Sets only the text of this page's own labels and check boxes, taken from the application
		/// resources.
		/// </summary>
		private void InitializeResources()
		{
			this.lbStart.Text = AppRes.AppEnvGeneralOptions_lbStartText;
			this.chkShowStatusBar.Text = AppRes.AppEnvGeneralOptions_chkShowStatusBarText;
			this.chkSplash.Text = AppRes.AppEnvGeneralOptions_chkSplashText;
			this.lbMenuItems.Text = AppRes.AppEnvGeneralOptions_lbMenuItemsText;
			this.lbRecentlyUsed.Text = AppRes.AppEnvGeneralOptions_lbRecentlyUsedText;
			this.lbSettings.Text = AppRes.AppEnvGeneralOptions_lbSettingsText;
			this.lbDisplayWindows.Text = AppRes.AppEnvGeneralOptions_lbDisplayWindowsText;
			this.lbDisplayRecent.Text = AppRes.AppEnvGeneralOptions_lbDisplayRecentText;
		}

	}
}
