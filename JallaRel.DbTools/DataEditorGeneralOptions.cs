/*
 * Builds a WinForms options page of check boxes and one page-size text box, and moves values
 * between it and the shared OptionService. LoadToControls copies each option into its control, and
 * ApplyChanges copies each control back. ValidateControls checks only the page-size text. The page
 * size is converted from text twice, once to check it and once to store it. Captions are applied
 * from OptionsRes after the designer layout is built. The redirect box controls whether the
 * activate box is enabled, both when options are loaded and on every toggle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Options page for showing, redirecting, caching, searching and paging editor data. It reads
	/// from the shared OptionService and writes back to it.
	/// </summary>
	public class DataEditorGeneralOptions : BaseOptionsControl
	{
		protected System.Windows.Forms.Label lbSettings;
		protected System.Windows.Forms.CheckBox chkShowDataView;
		protected System.Windows.Forms.CheckBox chkRedirectData;
		protected System.Windows.Forms.CheckBox chkActivateData;
		protected System.Windows.Forms.Label lbSettingsPan;
		protected System.Windows.Forms.CheckBox chkShowTableDataView;
		protected CheckBox chkCachedMode;
		protected CheckBox chkUsePaginalMode;
		protected CheckBox chkAutoSearchMode;
		/// <summary>
		/// Holds the page length as free text, so it is the only input on this page whose value can
		/// fail to convert.
		/// </summary>
		private System.Windows.Forms.TextBox edPageSize;
		private System.Windows.Forms.Label lbPageSize;
		protected System.Windows.Forms.Label lbDataViewPan;
		protected System.Windows.Forms.Label lbDataView;
		/// <summary>
		/// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.CheckBox chkBestFitColumns;

		public DataEditorGeneralOptions()
		{
			InitializeComponent();

			// Captions come from resources after the controls exist; the designer leaves every
			// label and box text empty.
			InitializeStrings();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Override methods

		public override void LoadToControls()
		{
			// The cast requires ServiceManager.Options to be an OptionService; any other type
			// throws InvalidCastException before any control is touched.
			OptionService options = (OptionService)ServiceManager.Options;			

			chkShowDataView.Checked = options.ShowDataView;
			chkShowTableDataView.Checked = options.ShowTableDataView;
			chkAutoSearchMode.Checked = options.DefaultAutoSearchMode;

			chkCachedMode.Checked = options.DefaultCachedUpdates;

			chkRedirectData.Checked = options.RedirectToDataWindow;
			// Enabled is set straight from the redirect box because the CheckedChanged handler
			// fires only on a change. If the value loaded equals the current one, the handler
			// would never run.
			chkActivateData.Enabled = chkRedirectData.Checked;
			// Checked can be set on a disabled box, so the stored activate value is shown even
			// while redirect is off.
			chkActivateData.Checked = options.ActivateDataWindow;

			chkUsePaginalMode.Checked = options.DefaultPaginalMode;
			// Written with ToString, so the text that ValidateControls and ApplyChanges parse is
			// plain digits; for example, 100 loads as "100".
			edPageSize.Text = options.DefaultPageLength.ToString();

			chkBestFitColumns.Checked = options.BestFitColumns;
		}

		public override void ApplyChanges()
		{
			OptionService options = (OptionService)ServiceManager.Options;			

			options.ShowDataView = chkShowDataView.Checked;
			options.ShowTableDataView = chkShowTableDataView.Checked;

			options.DefaultCachedUpdates = chkCachedMode.Checked;
			options.DefaultAutoSearchMode = chkAutoSearchMode.Checked;

			options.RedirectToDataWindow = chkRedirectData.Checked;
			// Saved whether or not the box is enabled, so the activate choice is kept across
			// turning redirect off and back on.
			options.ActivateDataWindow = chkActivateData.Checked;

			options.DefaultPaginalMode = chkUsePaginalMode.Checked;
			// Throws FormatException or OverflowException on bad text. For example, "50" stores
			// 50, and "-5" also passes and is stored as is.
			options.DefaultPageLength = Convert.ToInt32(edPageSize.Text);

			options.BestFitColumns = chkBestFitColumns.Checked;
		}

		/// <summary>
		/// Page size is the only free-text field here, so it is the only one checked. ApplyChanges
		/// converts it again without a guard and relies on this check having passed first.
		/// </summary>
		public override void ValidateControls()
		{
			try
			{
				// Convert.ToInt32 throws on text that is not a whole number or is outside the
				// Int32 range, and the bare catch turns any such failure into one message about
				// the page size. An empty box throws too, since the text is not null.
				Convert.ToInt32(edPageSize.Text);
			}
			catch
			{
				// Only the resource message reaches the caller; the type and text of the
				// conversion error are not passed on.
				throw new Exception(SR.InvalidPageSize);
			}
		}

		#endregion

		#region Implement

		/// <summary>
		/// Sets positions, sizes, tab order and the one event hookup; all texts are left empty
		/// here.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.chkShowDataView = new System.Windows.Forms.CheckBox();
			this.chkRedirectData = new System.Windows.Forms.CheckBox();
			this.chkActivateData = new System.Windows.Forms.CheckBox();
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.chkShowTableDataView = new System.Windows.Forms.CheckBox();
			this.chkBestFitColumns = new System.Windows.Forms.CheckBox();
			this.chkAutoSearchMode = new System.Windows.Forms.CheckBox();
			this.chkCachedMode = new System.Windows.Forms.CheckBox();
			this.chkUsePaginalMode = new System.Windows.Forms.CheckBox();
			this.edPageSize = new System.Windows.Forms.TextBox();
			this.lbPageSize = new System.Windows.Forms.Label();
			this.lbDataViewPan = new System.Windows.Forms.Label();
			this.lbDataView = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(0, 16);
			this.lbSettings.TabIndex = 2;
			// 
			// chkShowDataView
			// 
			this.chkShowDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowDataView.Location = new System.Drawing.Point(16, 24);
			this.chkShowDataView.Name = "chkShowDataView";
			this.chkShowDataView.Size = new System.Drawing.Size(400, 18);
			this.chkShowDataView.TabIndex = 3;            
			// 
			// chkRedirectData
			// 
			this.chkRedirectData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRedirectData.Location = new System.Drawing.Point(16, 66);
			this.chkRedirectData.Name = "chkRedirectData";
			this.chkRedirectData.Size = new System.Drawing.Size(400, 18);
			this.chkRedirectData.TabIndex = 5;
			this.chkRedirectData.CheckedChanged += new System.EventHandler(this.chkRedirectData_CheckedChanged);
			// 
			// chkActivateData
			// 
			this.chkActivateData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkActivateData.Location = new System.Drawing.Point(32, 87);
			this.chkActivateData.Name = "chkActivateData";
			this.chkActivateData.Size = new System.Drawing.Size(400, 18);
			this.chkActivateData.TabIndex = 6;            
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 14;
			// 
			// chkShowTableDataView
			// 
			this.chkShowTableDataView.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowTableDataView.Location = new System.Drawing.Point(16, 45);
			this.chkShowTableDataView.Name = "chkShowTableDataView";
			this.chkShowTableDataView.Size = new System.Drawing.Size(400, 18);
			this.chkShowTableDataView.TabIndex = 4;
			// 
			// chkBestFitColumns
			// 
			this.chkBestFitColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBestFitColumns.Location = new System.Drawing.Point(14, 108);
			this.chkBestFitColumns.Name = "chkBestFitColumns";
			this.chkBestFitColumns.Size = new System.Drawing.Size(400, 18);
			this.chkBestFitColumns.TabIndex = 7;
			// 
			// chkAutoSearchMode
			// 
			this.chkAutoSearchMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoSearchMode.Location = new System.Drawing.Point(16, 240);
			this.chkAutoSearchMode.Name = "chkAutoSearchMode";
			this.chkAutoSearchMode.Size = new System.Drawing.Size(340, 18);
			this.chkAutoSearchMode.TabIndex = 13;
			// 
			// chkCachedMode
			// 
			this.chkCachedMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCachedMode.Location = new System.Drawing.Point(16, 165);
			this.chkCachedMode.Name = "chkCachedMode";
			this.chkCachedMode.Size = new System.Drawing.Size(340, 18);
			this.chkCachedMode.TabIndex = 9;
			// 
			// chkUsePaginalMode
			// 
			this.chkUsePaginalMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUsePaginalMode.Location = new System.Drawing.Point(16, 186);
			this.chkUsePaginalMode.Name = "chkUsePaginalMode";
			this.chkUsePaginalMode.Size = new System.Drawing.Size(340, 18);
			this.chkUsePaginalMode.TabIndex = 10;
			// 
			// edPageSize
			// 
			this.edPageSize.Location = new System.Drawing.Point(144, 213);
			this.edPageSize.Name = "edPageSize";
			this.edPageSize.Size = new System.Drawing.Size(72, 20);
			this.edPageSize.TabIndex = 12;
			this.edPageSize.Text = "";
			// 
			// lbPageSize
			// 
			this.lbPageSize.AutoSize = true;
			this.lbPageSize.Location = new System.Drawing.Point(32, 217);
			this.lbPageSize.Name = "lbPageSize";
			this.lbPageSize.Size = new System.Drawing.Size(0, 16);
			this.lbPageSize.TabIndex = 11;
			// 
			// lbDataViewPan
			// 
			this.lbDataViewPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbDataViewPan.Location = new System.Drawing.Point(52, 147);
			this.lbDataViewPan.Name = "lbDataViewPan";
			this.lbDataViewPan.Size = new System.Drawing.Size(352, 2);
			this.lbDataViewPan.TabIndex = 21;
			// 
			// lbDataView
			// 
			this.lbDataView.AutoSize = true;
			this.lbDataView.Location = new System.Drawing.Point(8, 141);
			this.lbDataView.Name = "lbDataView";
			this.lbDataView.Size = new System.Drawing.Size(0, 16);
			this.lbDataView.TabIndex = 22;
			// 
			// DataEditorGeneralOptions
			// 
			this.Controls.Add(this.lbDataView);
			this.Controls.Add(this.lbDataViewPan);
			this.Controls.Add(this.chkCachedMode);
			this.Controls.Add(this.chkAutoSearchMode);
			this.Controls.Add(this.chkUsePaginalMode);
			this.Controls.Add(this.edPageSize);
			this.Controls.Add(this.lbPageSize);
			this.Controls.Add(this.chkShowTableDataView);
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.chkShowDataView);
			this.Controls.Add(this.chkRedirectData);
			this.Controls.Add(this.chkActivateData);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.chkBestFitColumns);
			this.Name = "DataEditorGeneralOptions";
			this.Size = new System.Drawing.Size(400, 271);
			this.ResumeLayout(false);

		}

		#endregion

		#region Support methods

		/// <summary>
		/// The two 352 by 2 Fixed3D labels, lbSettingsPan and lbDataViewPan, are drawn as lines and
		/// get no caption here. The page-size box gets no caption either, since its text is the
		/// value itself.
		/// </summary>
		private void InitializeStrings()
		{
			lbDataView.Text = OptionsRes.DataEditorGeneralOptions_lbDataViewText;
			chkShowTableDataView.Text = OptionsRes.DataEditorGeneralOptions_chkShowTableDataViewText;

			lbSettings.Text = OptionsRes.DataEditorGeneralOptions_lbSettingsText;
			chkShowDataView.Text = OptionsRes.DataEditorGeneralOptions_chkShowDataViewText;
			chkRedirectData.Text = OptionsRes.DataEditorGeneralOptions_chkRedirectDataText;
			chkActivateData.Text = OptionsRes.DataEditorGeneralOptions_chkActivateDataText;

			chkCachedMode.Text = OptionsRes.DataEditorGeneralOptions_chkCachedModeText;

			chkAutoSearchMode.Text = OptionsRes.DataEditorGeneralOptions_chkAutoSearchModeText;

			chkUsePaginalMode.Text = OptionsRes.DataEditorGeneralOptions_chkUsePaginalModeText;
			lbPageSize.Text = OptionsRes.DataEditorGeneralOptions_lbPageSizeText;

			chkBestFitColumns.Text = OptionsRes.DataEditorGeneralOptions_chkBestFitColumnsText;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Activating the data window only means something when output is redirected, so the two
		/// boxes stay coupled whenever the user toggles redirect.
		/// </summary>
		private void chkRedirectData_CheckedChanged(object sender, EventArgs e)
		{
			chkActivateData.Enabled = chkRedirectData.Checked;
		}

		#endregion        
	}
}
