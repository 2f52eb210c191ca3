/*
 * Shows a wizard page of three check boxes, each with a label, that edits the repair options of a
 * TableMaintenanceWizard. The constructor builds the controls and then fills in their text from
 * resources. LoadState copies the wizard's RepairQuick, RepairExtended and RepairUseFrm flags into
 * the boxes, and SaveState writes the box states back, so the wizard keeps the values while the
 * user moves between pages. The page reports that it can continue and reads or writes nothing in
 * XML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
	public class TableMaintenanceRepairPage : ScalableControl, IWizardPage
	{
		private System.Windows.Forms.Label lbUseFrm;
		private System.Windows.Forms.Label lbExtended;
		private System.Windows.Forms.Label lbQuick;
		private System.Windows.Forms.CheckBox chkUseFrm;
		private System.Windows.Forms.CheckBox chkExtended;
		private System.Windows.Forms.CheckBox chkQuick;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TableMaintenanceRepairPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Texts are set only after InitializeComponent, because the controls must exist first
			// and the designer code gives them no text.
			InitResources();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbUseFrm = new System.Windows.Forms.Label();
			this.lbExtended = new System.Windows.Forms.Label();
			this.lbQuick = new System.Windows.Forms.Label();
			this.chkUseFrm = new System.Windows.Forms.CheckBox();
			this.chkExtended = new System.Windows.Forms.CheckBox();
			this.chkQuick = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbUseFrm
			// 
			this.lbUseFrm.AutoSize = true;
			this.lbUseFrm.Location = new System.Drawing.Point(80, 200);
			this.lbUseFrm.Name = "lbUseFrm";
			this.lbUseFrm.Size = new System.Drawing.Size(228, 17);
			this.lbUseFrm.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbUseFrm.TabIndex = 5;
			// 
			// lbExtended
			// 
			this.lbExtended.AutoSize = true;
			this.lbExtended.Location = new System.Drawing.Point(80, 136);
			this.lbExtended.Name = "lbExtended";
			this.lbExtended.Size = new System.Drawing.Size(146, 17);
			this.lbExtended.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbExtended.TabIndex = 3;
			// 
			// lbQuick
			// 
			this.lbQuick.AutoSize = true;
			this.lbQuick.Location = new System.Drawing.Point(80, 72);
			this.lbQuick.Name = "lbQuick";
			this.lbQuick.Size = new System.Drawing.Size(164, 17);
			this.lbQuick.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbQuick.TabIndex = 1;
			// 
			// chkUseFrm
			// 
			this.chkUseFrm.Location = new System.Drawing.Point(64, 176);
			this.chkUseFrm.Name = "chkUseFrm";
			this.chkUseFrm.Size = new System.Drawing.Size(256, 16);
			this.chkUseFrm.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUseFrm.TabIndex = 4;
			// 
			// chkExtended
			// 
			this.chkExtended.Location = new System.Drawing.Point(64, 112);
			this.chkExtended.Name = "chkExtended";
			this.chkExtended.Size = new System.Drawing.Size(88, 16);
			this.chkExtended.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkExtended.TabIndex = 2;
			// 
			// chkQuick
			// 
			this.chkQuick.Location = new System.Drawing.Point(64, 48);
			this.chkQuick.Name = "chkQuick";
			this.chkQuick.Size = new System.Drawing.Size(72, 16);
			this.chkQuick.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkQuick.TabIndex = 0;
			// 
			// TableMaintenanceRepairPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.lbUseFrm,
			this.lbExtended,
			this.lbQuick,
			this.chkUseFrm,
			this.chkExtended,
			this.chkQuick});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "MaintenanceRepairPage";
			this.Size = new System.Drawing.Size(500, 270);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region IWizardPage Members

		public string Caption
		{
			get
			{
				return MySqlSR.MaintenanceWizard_RepairPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return MySqlSR.MaintenanceWizard_RepairPage_Description;
			}
		}

		/// <summary>
		/// This page accepts any combination of the three boxes, so it never reports a reason to
		/// hold the user back.
		/// </summary>
		public bool CanContinue
		{
			get
			{
				return true;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return HelpKeywords.MaintenanceRepairPage;
			}
		}

		public void LoadState(IWizard wizard)
		{
			// The cast throws InvalidCastException for any other IWizard, so the page works only
			// inside a TableMaintenanceWizard.
			TableMaintenanceWizard w = (TableMaintenanceWizard)wizard;
			this.chkQuick.Checked = w.RepairQuick;
			this.chkExtended.Checked = w.RepairExtended;
			this.chkUseFrm.Checked = w.RepairUseFrm;
		}

		/// <summary>
		/// The wizard calls this before it moves to another page, so the box states survive when
		/// the page is left and later loaded again.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
			TableMaintenanceWizard w = (TableMaintenanceWizard)wizard;
			w.RepairQuick = this.chkQuick.Checked;
			w.RepairExtended = this.chkExtended.Checked;
			w.RepairUseFrm = this.chkUseFrm.Checked;
		}

		/// <summary>
		/// Nothing is stored for templates; the repair options live only in the wizard's fields.
		/// </summary>
		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (this.CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (this.ImmediateChanges != null)
				this.ImmediateChanges(this, e);
		}

		#endregion

		private void InitResources()
		{
			this.lbUseFrm.Text = MySqlWizardsRes.TableMaintenanceRepairPage_lbUseFrmText;
			this.lbExtended.Text = MySqlWizardsRes.TableMaintenanceRepairPage_lbExtendedText;
			this.lbQuick.Text = MySqlWizardsRes.TableMaintenanceRepairPage_lbQuickText;
			this.chkUseFrm.Text = MySqlWizardsRes.TableMaintenanceRepairPage_chkUseFrmText;
			this.chkExtended.Text = MySqlWizardsRes.TableMaintenanceRepairPage_chkExtendedText;
			this.chkQuick.Text = MySqlWizardsRes.TableMaintenanceRepairPage_chkQuickText;
		}

	}
}
