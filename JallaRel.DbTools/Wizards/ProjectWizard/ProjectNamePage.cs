/*
 * Provides the project wizard page where the user chooses the project's name and location in a
 * SaveNewProjectControl and ticks whether to import. LoadState seeds the control from the wizard's
 * project, and SaveState writes the path check result, the path and the import flag back to the
 * wizard. The control's own settings are read from a per-user registry subkey once the window
 * handle exists and are written back to it on every SaveState.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Xml;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using cfg = JallaRel.DbTools.Utils.ConfigRes;


namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectNamePage: JallaRel.DbTools.Controls.ScalableControl, JallaRel.DbTools.Wizards.IWizardPage
	{
		private System.Windows.Forms.CheckBox chkImport;
		private System.Windows.Forms.Label lbImport;
		private JallaRel.DbTools.Projects.SaveNewProjectControl projectName;
		private System.ComponentModel.Container components = null;

		#region Events

		public event System.EventHandler CanContinueChanged;
		public event System.EventHandler ImmediateChanges;

		#endregion

		#region Constructors
		public ProjectNamePage()
		{
			InitializeComponent();
			InitializeResources();
			projectName.ForceCreateDirectory = false;
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region IMenuItems implementation

		public string Caption 
		{
			get 
			{
				return SR.ProjectWizard_NamePage_Caption;
			}
		}

		public string Description 
		{
			get 
			{
				return SR.ProjectWizard_NamePage_Description;
			}
		}

		public bool CanContinue
		{
			get 
			{ 
				// Always true, so a bad name never blocks navigation here; SaveState records the
				// failed path check in NameValidationFailed instead.
				return true;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.ProjectNamePage;
			}
		}

		public void LoadState(IWizard wizard)
		{
			// Seeds from the wizard's project only while the control has no path, so a path
			// already set is kept when the page is shown again.
			if (projectName.FullPath == null)
				projectName.Project = ((ProjectWizard)wizard).Project;
		}

		public void SaveState(IWizard wizard)
		{
			ProjectWizard projectWizard = wizard as ProjectWizard;

			// The path is saved below even when CheckPath fails; only the inverted check result
			// marks the failure.
			projectWizard.NameValidationFailed = !projectName.CheckPath();
			projectWizard.Project.ProjectPath = projectName.FullPath;
			projectWizard.Import = chkImport.Checked;

			// CreateSubKey opens the key or creates it, so this writes even on first use.
			SaveRegistryInfo();
		}

		public void LoadFromXml(XmlTextReader reader)
		{

		}

		public void SaveToXml(XmlTextWriter writer)
		{

		}

		#endregion

		#region Methods

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			// Registry settings are applied only once a window handle exists.
			LoadRegistryInfo();
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		private void LoadRegistryInfo()
		{			
			// OpenSubKey returns null when the key has never been written, and nothing is loaded
			// in that case; the product key string is joined to the subkey with no separator
			// added.
			RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[cfg.ProductKey] + @"Dialogs\SaveNewProjectForm");

			if (rKey != null)
			{
				projectName.LoadRegistryInfo(rKey);
				rKey.Close();
			}
		}

		private void SaveRegistryInfo()
		{			
			RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[cfg.ProductKey] + @"Dialogs\SaveNewProjectForm");

			if (rKey != null)
			{
				projectName.SaveRegistryInfo(rKey);
				rKey.Close();
			}
		}

		#endregion
		#region Designer generated code		

		void InitializeComponent()
		{
			this.projectName = new JallaRel.DbTools.Projects.SaveNewProjectControl();
			this.chkImport = new System.Windows.Forms.CheckBox();
			this.lbImport = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// projectName
			// 

			projectName.AutoScale = true;
			this.projectName.Location = new System.Drawing.Point(16, 32);
			this.projectName.Name = "projectName";
			projectName.ScaleControls = true;
			this.projectName.Size = new System.Drawing.Size(464, 154);
			this.projectName.TabIndex = 0;

			// 
			// chkImport
			// 
			this.chkImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkImport.Location = new System.Drawing.Point(32, 232);
			this.chkImport.Name = "chkImport";
			this.chkImport.Size = new System.Drawing.Size(450, 16);
			this.chkImport.TabIndex = 2;
			// 
			// lbImport
			// 
			this.lbImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbImport.Location = new System.Drawing.Point(24, 200);
			this.lbImport.Name = "lbImport";
			this.lbImport.Size = new System.Drawing.Size(456, 32);
			this.lbImport.TabIndex = 1;
			// 
			// ProjectNamePage
			// 
			this.Controls.Add(this.chkImport);
			this.Controls.Add(this.projectName);
			this.Controls.Add(this.lbImport);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectNamePage";
			this.Size = new System.Drawing.Size(500, 270);
			this.ResumeLayout(false);
		}
		#endregion

		#region Resources
		private void InitializeResources() 
		{
			// Runs after InitializeComponent, which creates these controls.
			chkImport.Text = WizardsRes.ProjectNamePage_chkImportText;
			lbImport.Text = WizardsRes.ProjectNamePage_lbImportText;
		}
		#endregion
	}
}
