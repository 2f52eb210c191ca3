/*
 * Options page for the database explorer that copies two default-action choices and a
 * column-details flag between the shared options service and its radio buttons and checkbox.
 * LoadToControls fills the controls and ApplyChanges writes them back. Captions come from resource
 * strings after the designer layout is built. Changing the column-details flag also refreshes the
 * explorer tree's node text while a wait indicator runs.
 */
using System.Windows.Forms;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Represents the DbExplorerGeneralOptions control.
	/// </summary>
	public class DbExplorerGeneralOptions : BaseOptionsControl
	{
		private Label lbSettings;
		private Label lbSettingsPan;
		private GroupBox gbTableView;
		private GroupBox gbProcedureFunction;
		private Label lbDefaultAction;
		private Label lbDefaultActionPan;
		private RadioButton rbTableViewOpenObjectEditor;
		private RadioButton rbTableViewRetrieveData;
		private RadioButton rbProcedureFunctionOpenObjectEditor;
		private RadioButton rbProcedureFunctionExecute;
		private CheckBox chkShowColumnDetails;
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the DbExplorerGeneralOptions class.
        /// </summary>
		public DbExplorerGeneralOptions()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it sets Text on controls that method
			// creates.
			InitializeResources();
		}

        /// <summary> 
        /// Releases managed resources. 
        /// </summary>
        /// <param name="disposing">True to release managed resources; otherwise
        /// false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		
        /// <summary>
        /// Loads values from the options service to the control.
        /// </summary>
		public override void LoadToControls()
		{
			// A direct cast, so this throws InvalidCastException if the registered options object
			// is not an OptionService.
			OptionService options = (OptionService)ServiceManager.Options;
			// If the stored value matches neither string, both buttons in the pair stay unchecked.
			this.rbTableViewOpenObjectEditor.Checked = options.TableViewDefaultAction == "OpenObjectEditor";
			this.rbTableViewRetrieveData.Checked = options.TableViewDefaultAction == "RetrieveData";
			this.rbProcedureFunctionOpenObjectEditor.Checked = options.ProcedureFunctionDefaultAction == "OpenObjectEditor";
			this.rbProcedureFunctionExecute.Checked = options.ProcedureFunctionDefaultAction == "Execute";
			this.chkShowColumnDetails.Checked = options.ShowColumnDetails;
		}
		
        /// <summary>
        /// Applies values from the control to options service.
        /// </summary>
		public override void ApplyChanges()
		{
			OptionService options = (OptionService)ServiceManager.Options;
			// Only the OpenObjectEditor button is tested, so any other state, including neither
			// button checked, saves "RetrieveData" (and "Execute" below).
			options.TableViewDefaultAction = rbTableViewOpenObjectEditor.Checked ? "OpenObjectEditor" : "RetrieveData";
			options.ProcedureFunctionDefaultAction = rbProcedureFunctionOpenObjectEditor.Checked ? "OpenObjectEditor" : "Execute";
			// Skips the tree refresh and wait indicator when the flag is unchanged, so reapplying
			// the same settings costs nothing.
			if (chkShowColumnDetails.Checked != options.ShowColumnDetails)
			{
				options.ShowColumnDetails = chkShowColumnDetails.Checked;
				ServiceManager.Wait.Start();
				try
				{
					// With the "as" cast, a hierarchy window of another type just skips the
					// refresh; the option is still saved.
					HierarchyControl explorer = ServiceManager.Explorer.HierarchyWindow as HierarchyControl;
					if (explorer != null)
						explorer.UpdateNodesText();
				}
				finally
				{
					// Stopped in finally so an exception from UpdateNodesText does not leave the
					// wait indicator running.
					ServiceManager.Wait.Stop();
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.gbTableView = new System.Windows.Forms.GroupBox();
			this.rbTableViewRetrieveData = new System.Windows.Forms.RadioButton();
			this.rbTableViewOpenObjectEditor = new System.Windows.Forms.RadioButton();
			this.gbProcedureFunction = new System.Windows.Forms.GroupBox();
			this.rbProcedureFunctionExecute = new System.Windows.Forms.RadioButton();
			this.rbProcedureFunctionOpenObjectEditor = new System.Windows.Forms.RadioButton();
			this.lbDefaultAction = new System.Windows.Forms.Label();
			this.lbDefaultActionPan = new System.Windows.Forms.Label();
			this.gbTableView.SuspendLayout();
			this.gbProcedureFunction.SuspendLayout();
			this.chkShowColumnDetails = new System.Windows.Forms.CheckBox();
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
			this.lbSettingsPan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 1;
			// 
			// chkShowColumnDetails
			// 
			this.chkShowColumnDetails.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowColumnDetails.Location = new System.Drawing.Point(16, 24);
			this.chkShowColumnDetails.Name = "chkShowEventTime";
			this.chkShowColumnDetails.Size = new System.Drawing.Size(300, 18);
			this.chkShowColumnDetails.TabIndex = 2;
			// 
			// gbTableView
			// 
			this.gbTableView.Controls.Add(this.rbTableViewRetrieveData);
			this.gbTableView.Controls.Add(this.rbTableViewOpenObjectEditor);
			this.gbTableView.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbTableView.Location = new System.Drawing.Point(16, 81);
			this.gbTableView.Name = "gbTableView";
			this.gbTableView.Size = new System.Drawing.Size(200, 72);
			this.gbTableView.TabIndex = 3;
			this.gbTableView.TabStop = false;
			// 
			// rbTableViewRetrieveData
			// 
			this.rbTableViewRetrieveData.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbTableViewRetrieveData.Location = new System.Drawing.Point(8, 40);
			this.rbTableViewRetrieveData.Name = "rbTableViewRetrieveData";
			this.rbTableViewRetrieveData.Size = new System.Drawing.Size(184, 24);
			this.rbTableViewRetrieveData.TabIndex = 1;
			// 
			// rbTableViewOpenObjectEditor
			// 
			this.rbTableViewOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbTableViewOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
			this.rbTableViewOpenObjectEditor.Name = "rbTableViewOpenObjectEditor";
			this.rbTableViewOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
			this.rbTableViewOpenObjectEditor.TabIndex = 0;
			// 
			// gbProcedureFunction
			// 
			this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionExecute);
			this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionOpenObjectEditor);
			this.gbProcedureFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbProcedureFunction.Location = new System.Drawing.Point(16, 161);
			this.gbProcedureFunction.Name = "gbProcedureFunction";
			this.gbProcedureFunction.Size = new System.Drawing.Size(200, 72);
			this.gbProcedureFunction.TabIndex = 4;
			this.gbProcedureFunction.TabStop = false;
			// 
			// rbProcedureFunctionExecute
			// 
			this.rbProcedureFunctionExecute.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbProcedureFunctionExecute.Location = new System.Drawing.Point(8, 40);
			this.rbProcedureFunctionExecute.Name = "rbProcedureFunctionExecute";
			this.rbProcedureFunctionExecute.Size = new System.Drawing.Size(184, 24);
			this.rbProcedureFunctionExecute.TabIndex = 3;
			// 
			// rbProcedureFunctionOpenObjectEditor
			// 
			this.rbProcedureFunctionOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbProcedureFunctionOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
			this.rbProcedureFunctionOpenObjectEditor.Name = "rbProcedureFunctionOpenObjectEditor";
			this.rbProcedureFunctionOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
			this.rbProcedureFunctionOpenObjectEditor.TabIndex = 2;
			// 
			// lbDefaultAction
			// 
			this.lbDefaultAction.Location = new System.Drawing.Point(8, 57);
			this.lbDefaultAction.Name = "lbDefaultAction";
			this.lbDefaultAction.TabIndex = 0;
			// 
			// lbDefaultActionPan
			// 
			this.lbDefaultAction.AutoSize = true;
			this.lbDefaultActionPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbDefaultActionPan.Location = new System.Drawing.Point(80, 63);
			this.lbDefaultActionPan.Name = "lbDefaultActionPan";
			this.lbDefaultActionPan.Size = new System.Drawing.Size(352, 2);
			this.lbDefaultActionPan.TabIndex = 2;
			// 
			// DbExplorerGeneralOptions
			// 
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.lbDefaultAction);
			this.Controls.Add(this.lbDefaultActionPan);
			this.Controls.Add(this.gbProcedureFunction);
			this.Controls.Add(this.gbTableView);
			this.Controls.Add(this.chkShowColumnDetails);
			this.Name = "DbExplorerGeneralOptions";
			this.Size = new System.Drawing.Size(400, 271);
			this.gbTableView.ResumeLayout(false);
			this.gbProcedureFunction.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Sets every caption from OptionsRes strings; the designer code assigns no Text values.
		/// </summary>
		private void InitializeResources()
		{
			this.lbSettings.Text = OptionsRes.DbExplorerGeneralOptions_lbSettingsText;
			this.chkShowColumnDetails.Text = OptionsRes.DbExplorerGeneralOptions_chkShowColumnDetailsText;
			this.gbTableView.Text = OptionsRes.DbExplorerGeneralOptions_gbTableViewText;
			this.rbTableViewRetrieveData.Text = OptionsRes.DbExplorerGeneralOptions_rbTableViewRetrieveDataText;
			this.rbTableViewOpenObjectEditor.Text = OptionsRes.DbExplorerGeneralOptions_rbTableViewOpenObjectEditorText;
			this.gbProcedureFunction.Text = OptionsRes.DbExplorerGeneralOptions_gbProcedureFunctionText;
			this.rbProcedureFunctionExecute.Text = OptionsRes.DbExplorerGeneralOptions_rbProcedureFunctionExecuteText;
			this.rbProcedureFunctionOpenObjectEditor.Text = OptionsRes.DbExplorerGeneralOptions_rbProcedureFunctionOpenObjectEditorText;
			this.lbDefaultAction.Text = OptionsRes.DbExplorerGeneralOptions_lbDefaultActionText;
		}
	}
}
