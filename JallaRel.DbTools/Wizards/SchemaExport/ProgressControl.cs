/*
 * A WinForms user control for the schema export wizard that shows an overall DevExpress progress
 * bar and a lower per-item bar, each with a label. The constructor builds the child controls and
 * then loads the overall label's text from resources. Callers pick the layout once with
 * CustomizeAppearance, then pass progress events to RestoreProgress or BackupProgress, which write
 * messages and positions straight onto the bars.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Summary description for ProgressControl.
	/// </summary>
	public class ProgressControl : System.Windows.Forms.UserControl
	{
		#region Constructor

		private ProgressBarControl pbOperations;
		private ProgressBarControl pbCurrentOperation;
		private System.Windows.Forms.Label lbOperations;
		private System.Windows.Forms.Label lbCurrentOperation;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressControl()
		{
			InitializeComponent();
			// This must run after InitializeComponent, because lbOperations is still null until
			// the designer code creates it.
			InitializeTexts();
		}

		/// <summary>
		/// Both bars span 0 to 100, so positions passed by the progress methods are read on that
		/// scale.
		/// </summary>
		private void InitializeComponent()
		{
			this.pbOperations = new DevExpress.XtraEditors.ProgressBarControl();
			this.pbCurrentOperation = new DevExpress.XtraEditors.ProgressBarControl();
			this.lbOperations = new System.Windows.Forms.Label();
			this.lbCurrentOperation = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pbOperations.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperation.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// pbOperations
			// 
			this.pbOperations.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.pbOperations.Location = new System.Drawing.Point(7, 37);
			this.pbOperations.Name = "pbOperations";
			this.pbOperations.Size = new System.Drawing.Size(385, 14);
			this.pbOperations.TabIndex = 1;
			this.pbOperations.TabStop = false;
			this.pbOperations.Properties.Maximum = 100;
			this.pbOperations.Properties.Minimum = 0;
			// 
			// pbCurrentOperation
			// 
			this.pbCurrentOperation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.pbCurrentOperation.Location = new System.Drawing.Point(7, 77);
			this.pbCurrentOperation.Name = "pbCurrentOperation";
			this.pbCurrentOperation.Size = new System.Drawing.Size(385, 14);
			this.pbCurrentOperation.TabIndex = 0;
			this.pbCurrentOperation.TabStop = false;
			this.pbCurrentOperation.Properties.Maximum = 100;
			this.pbCurrentOperation.Properties.Minimum = 0;
			// 
			// lbOperations
			// 
			this.lbOperations.AutoSize = true;
			this.lbOperations.Location = new System.Drawing.Point(7, 21);
			this.lbOperations.Name = "lbOperations";
			this.lbOperations.Size = new System.Drawing.Size(35, 13);
			this.lbOperations.TabIndex = 2;
			// 
			// lbCurrentOperation
			// 
			this.lbCurrentOperation.AutoSize = true;
			this.lbCurrentOperation.Location = new System.Drawing.Point(7, 61);
			this.lbCurrentOperation.Name = "lbCurrentOperation";
			this.lbCurrentOperation.Size = new System.Drawing.Size(35, 13);
			this.lbCurrentOperation.TabIndex = 3;
			this.lbCurrentOperation.Text = "";
			// 
			// ProgressControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pbCurrentOperation,
																		  this.pbOperations,
																		  this.lbOperations,
																		  this.lbCurrentOperation});
			this.Name = "ProgressControl";
			this.Size = new System.Drawing.Size(400, 112);
			this.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbOperations.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCurrentOperation.Properties)).EndInit();
		}

		private void InitializeTexts()
		{
			this.lbOperations.Text = WizardsRes.ProgressControl_lbOperationsText;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Restore runs have no per-item stage, so only the overall bar and label are shown when
		/// not saving.
		/// </summary>
		public void CustomizeAppearance(bool saving)
		{
			// Nothing here makes the controls visible again, so a later call with true does not
			// bring back hidden ones.
			if (!saving)
			{
				this.lbCurrentOperation.Visible = false;
				this.pbCurrentOperation.Visible = false;
			}
		}

		public void RestoreProgress(WizardProgressEventArgs e)
		{
			// The message is shown as is.
			this.lbOperations.Text = e.Message;
			this.pbOperations.Position = e.Position;
		}

		/// <summary>
		/// Only the "Table Data" group moves the lower per-table bar, using the dump's local
		/// progress; every other group moves the overall bar.
		/// </summary>
		public void BackupProgress(SchemaExportWizardProgressEventArgs e)
		{
			this.lbOperations.Text = e.Message;
			// Exact, case-sensitive match; a null or differently spelled group name falls to the
			// else branch.
			if (e.DumpArgs.GroupName == "Table Data")
			{
				this.lbCurrentOperation.Text = e.LocalMessage;
				this.pbCurrentOperation.Position = e.DumpArgs.LocalProgress;
			}
			else
			{
				this.lbOperations.Text = e.Message;
				this.pbOperations.Position = e.Position;
			}
		}
		#endregion
	}
}
