/*
 * Options page for global DDL generation settings. LoadToControls hands the page a clone of the
 * global option group, so edits change only that copy. ApplyChanges then copies the edited copy
 * back into the live group.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Options page for general DDL generation settings.
	/// </summary>
	internal class GenerateDdlGeneralOptions : DdlOptionsControl
	{
		#region UI controls

		private System.Windows.Forms.Label lbSettings;

		private System.Windows.Forms.Label lbSettingsPan;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Methods and properties

		public GenerateDdlGeneralOptions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			InitializeResources();

			// Global is this page's only category, which is why InitializeComponent hides the
			// category list box.
			this.id = ConfigRes.OptionPageDdlGlobal;
			this.Categories = DdlCategory.Global;
			this.ActiveCategory = DdlCategory.Global;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) 
				components.Dispose();
			
			base.Dispose( disposing );
		}

		public override void LoadToControls()
		{
			base.LoadToControls();

			// The clone keeps the live group untouched until ApplyChanges runs.
			this.LoadGroupOptions(ServiceManager.Options.GetOptionGroup(ConfigRes.OptionGroupDdlGlobal).Clone() as OptionGroup);
		}

		public override void ApplyChanges()
		{
			// The target group is looked up by the edited group's own Id, which is the global
			// group loaded in LoadToControls.
			this.editedOptionGroup.CopyTo(ServiceManager.Options.GetOptionGroup(this.editedOptionGroup.Id));
		}

		#endregion
	
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.lbSettings = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(45, 13);
			this.lbSettings.TabIndex = 0;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 0;
			// 
			// lbxCategory
			// 
			this.lbxCategory.Visible = false;
			// 
			// gridControl
			// 
			this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.gridControl.Location = new System.Drawing.Point(8, 20);
			this.gridControl.Size = new System.Drawing.Size(382, 268);
			// 
			// GenerateDdlGeneralOptions
			// 
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Name = "GenerateDdlGeneralOptions";
			this.Size = new System.Drawing.Size(528, 432);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Loads additinal resources dynamically
		/// </summary>
		private void InitializeResources()
		{
			this.lbSettings.Text = OptionsRes.GenerateDdlGeneralOptions_lbSettingsText;
		}
	}
}
