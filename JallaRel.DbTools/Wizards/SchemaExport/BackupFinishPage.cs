/*
 * The final wizard page, which reports the outcome of a schema export or import and offers a
 * checkbox that acts on it. LoadState reads the wizard's error message and error count to fill the
 * result text and set the checkbox's text, visibility and enabled state. SaveState then acts on
 * the checkbox: it opens the export result file, or passes the matching open document to the
 * import wizard to open the source on error. LoadState must run first, because SaveState relies on
 * the checkbox state and on conDoc set there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class BackupFinishPage : ScalableControl, IWizardPage
	{ 
		private System.Windows.Forms.Label lbResult;
		private System.Windows.Forms.CheckBox chkOpen;

		/// <summary>
		/// True when the wizard is a SchemaExportWizard. It selects the help keyword.
		/// </summary>
		private bool isBackup;

		/// <summary>
		/// The open document whose file name equals the import wizard's FileName. It stays null
		/// when none matches.
		/// </summary>
		private ConnectedDocument conDoc = null;

		public event System.EventHandler CanContinueChanged;
		public event System.EventHandler ImmediateChanges;

		public BackupFinishPage()
		{
			Construct();			
			LoadResources();
		}

		#region IWizardPage Members      
        
		public string Caption
		{
			get { return SR.FinishPage_Caption; }
		}

		public string Description
		{
			get { return string.Format(SR.FinishPage_Description, SR.BackupWizard_FinishText); }
		}

		public string HelpKeyword
		{
			get { return isBackup ? CommonHelpKeywords.BackupFinishPage : CommonHelpKeywords.RestoreFinishPage; }
		}

		public bool CanContinue
		{
			// The finish page never blocks the wizard.
			get { return true; }
		}

		public void LoadState(IWizard wizard)
		{
			// For an export, success enables the checkbox. Failure unchecks and disables it and
			// appends the error message to the result text.
			isBackup = wizard is SchemaExportWizard;
			SchemaExportWizard exportWizard = wizard as SchemaExportWizard;
			if (exportWizard != null)
			{
				if (MiscUtils.IsEmpty(exportWizard.ExportErrorMessage))
				{
					lbResult.Text = SR.BackupFinishPage_BackupSuccessMsg;
					chkOpen.Enabled = true;
				}
				else
				{
					lbResult.Text = SR.BackupFinishPage_BackupFailMsg + exportWizard.ExportErrorMessage;
					chkOpen.Checked = false;
					chkOpen.Enabled = false;
				}
				return;
			}
			SchemaImportWizard importWizard = wizard as SchemaImportWizard;
			if (importWizard != null)
			{
				chkOpen.Text = SR.RestoreCheck_Caption;
			
				// The first document with a matching file name is used.
				foreach (IDocument document in ServiceManager.Documents)
					if (document.FileName == importWizard.FileName)
					{
						conDoc = document as ConnectedDocument;
						break;
					}
				// The checkbox appears only when the import reported errors. It is disabled when
				// the file is already open as a document.
				chkOpen.Visible = importWizard.ErrorCount != 0 || !MiscUtils.IsEmpty(importWizard.ExportErrorMessage);
				if ((conDoc != null) && (chkOpen.Visible))
					chkOpen.Enabled = false;

				if (MiscUtils.IsEmpty(importWizard.ExportErrorMessage))
				{
					string msgFolder = SR.RestoreFinishPage_RestoreSuccessMsg;
					if (chkOpen.Visible)
						msgFolder += ' ' + SR.RestoreFinishPage_CheckOpenScript;
					// The success text receives the error count. For example, 3 errors fill the
					// {0} placeholder.
					lbResult.Text = string.Format(msgFolder, importWizard.ErrorCount.ToString());
				}
				else if (importWizard.ErrorCount > 0)
					lbResult.Text = string.Format(SR.RestoreFinishPage_RestoreFailMsg, importWizard.ExportErrorMessage);
				else
					lbResult.Text = importWizard.ExportErrorMessage;
			}
		}

		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard exportWizard = wizard as SchemaExportWizard;
			if (exportWizard != null)
			{
				// A disabled checkbox means the export failed, so the output window is brought
				// forward instead.
				if (chkOpen.Checked)
					exportWizard.OpenResultFile();
				if (!chkOpen.Enabled)
					ServiceManager.Output.Window.Activate();
			}
			SchemaImportWizard importWizard = wizard as SchemaImportWizard;
			if (importWizard != null)
				if (chkOpen.Checked)
					importWizard.OpenSourceFileOnError(conDoc);
		}

        public void LoadFromXml(System.Xml.XmlTextReader reader)
        {
        }

        public void SaveToXml(System.Xml.XmlTextWriter writer)
        {
        }
		#endregion
          
		#region Event handling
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
		#endregion

		#region Component Designer generated code
		private void Construct()
		{
			this.lbResult = new System.Windows.Forms.Label();
			this.chkOpen = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbResult
			// 
			this.lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbResult.Location = new System.Drawing.Point(40, 16);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(377, 75);
			this.lbResult.TabIndex = 1;
			// 
			// chkOpen
			// 
			this.chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkOpen.Location = new System.Drawing.Point(60, 100);
			this.chkOpen.Name = "chkOpen";
			this.chkOpen.Size = new System.Drawing.Size(180, 24);
			this.chkOpen.TabIndex = 0;
			// 
			// ExportFinishPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.chkOpen,
                                                                          this.lbResult});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportFinishPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}
		#endregion
      
		#region Other
		private void LoadResources()
		{
			this.chkOpen.Text = WizardsRes.BackupFinishPage_chkOpenText;
		}
		#endregion
    }
}
