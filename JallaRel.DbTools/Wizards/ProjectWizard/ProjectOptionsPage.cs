/*
 * A project-wizard page where the user picks a data connection for the wizard's provider and
 * chooses whether to create folders for object types. The first LoadState keeps the wizard and
 * fills the combo with the matching connections. Each call then selects either the current
 * connection or the wizard's saved one. SaveState writes both choices back to the wizard. The page
 * allows continuing only while an IDataConnection is selected, and each combo change raises
 * CanContinueChanged.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System.Runtime.CompilerServices;
using DevExpress.LookAndFeel;
using System.Xml;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectOptionsPage : ScalableControl, IWizardPage
	{
		private ComboBoxEdit cbConnection;
		private CheckBox chkCreateFolders;
		private Label lbConnection;
		private Label lbCreateFolders;
		/// <summary>
		/// Set on the first LoadState; SaveState writes to this field and ignores its argument, so
		/// LoadState must run first.
		/// </summary>
		private ProjectWizard wizard = null;
		private Container components = null;

		public ProjectOptionsPage()
		{
			InitializeComponent();
			InitializeCaptions();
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

		#region IWizardPage Members

		public string Caption
		{
			get{ return SR.ProjectWizard_OptionsPage_Caption; }
		}

		public string Description
		{
			get{ return SR.ProjectWizard_OptionsPage_Description; }
		}
		
		public bool CanContinue
		{
			// False when nothing is selected or the combo is empty.
			get{ return cbConnection.SelectedItem is IDataConnection; }
		}

		public string HelpKeyword
		{
			get{ return CommonHelpKeywords.ProjectOptionsPage; }
		}

		public void LoadState(IWizard wizard)
		{
			// The combo is filled only once, so calling this again on return visits does not add
			// the connections twice.
			if( this.wizard == null )
			{
				this.wizard = (ProjectWizard)wizard;
				foreach( IDataConnection connection in ServiceManager.Connections )
					if( connection.Provider == this.wizard.Provider )
						cbConnection.Properties.Items.Add( connection );
				// Preselects the first match; the selection below may replace it.
				if( cbConnection.Properties.Items.Count > 0 )
					cbConnection.SelectedIndex = 0;
			}
			// With no saved project connection, the current connection is used only if its
			// provider matches; otherwise the selection is cleared and CanContinue becomes false.
			if( this.wizard.ProjectConnection == null && ServiceManager.Connections.CurrentConnection != null )
			{
				if( ServiceManager.Connections.CurrentConnection.Provider == this.wizard.Provider )
					cbConnection.SelectedItem = ServiceManager.Connections.CurrentConnection;
				else
					cbConnection.SelectedItem = null;
			}
			else
				cbConnection.SelectedItem = this.wizard.ProjectConnection;

			chkCreateFolders.Checked = this.wizard.CreateFoldersForObjectTypes;
		}

		public void SaveState(IWizard wizard)
		{
			this.wizard.CreateFoldersForObjectTypes = chkCreateFolders.Checked;
			// The as cast stores null when nothing is selected.
			this.wizard.ProjectConnection = cbConnection.SelectedItem as IDataConnection;
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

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
		
		private void InitializeComponent()
		{
			this.cbConnection = new DevExpress.XtraEditors.ComboBoxEdit();
			this.chkCreateFolders = new System.Windows.Forms.CheckBox();
			this.lbConnection = new System.Windows.Forms.Label();
			this.lbCreateFolders = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cbConnection
			// 
			this.cbConnection.EditValue = "";
			this.cbConnection.Location = new System.Drawing.Point(64, 80);
			this.cbConnection.Name = "cbConnection";
			this.cbConnection.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbConnection.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbConnection.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbConnection.Properties.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
			this.cbConnection.Size = new System.Drawing.Size(360, 22);
			this.cbConnection.TabIndex = 1;
			// 
			// chkCreateFolders
			// 
			this.chkCreateFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCreateFolders.Location = new System.Drawing.Point(72, 160);
			this.chkCreateFolders.Name = "chkCreateFolders";
			this.chkCreateFolders.Size = new System.Drawing.Size(272, 16);
			this.chkCreateFolders.TabIndex = 3;
			// 
			// lbConnection
			// 
			this.lbConnection.Location = new System.Drawing.Point(62, 64);
			this.lbConnection.Name = "lbConnection";
			this.lbConnection.Size = new System.Drawing.Size(360, 16);
			this.lbConnection.TabIndex = 0;
			// 
			// lbCreateFolders
			// 
			this.lbCreateFolders.Location = new System.Drawing.Point(62, 136);
			this.lbCreateFolders.Name = "lbCreateFolders";
			this.lbCreateFolders.Size = new System.Drawing.Size(360, 16);
			this.lbCreateFolders.TabIndex = 2;
			// 
			// ProjectOptionsPage
			// 
			this.Controls.Add(this.lbCreateFolders);
			this.Controls.Add(this.lbConnection);
			this.Controls.Add(this.chkCreateFolders);
			this.Controls.Add(this.cbConnection);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectOptionsPage";
			this.Size = new System.Drawing.Size(500, 270);
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		
		#endregion

		#region Captions

		private void InitializeCaptions()
		{
			chkCreateFolders.Text = WizardsRes.ProjectOptionsPage_chkCreateFoldersText;
			lbConnection.Text = WizardsRes.ProjectOptionsPage_lbConnectionText;
			lbCreateFolders.Text = WizardsRes.ProjectOptionsPage_lbCreateFoldersText;
		}

		#endregion

		#region Control Events

		/// <summary>
		/// CanContinue depends on the selection, so the wizard is told to recheck it.
		/// </summary>
		private void cbConnection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnCanContinueChanged(e);
		}

		#endregion
	}
}
