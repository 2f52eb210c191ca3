/*
 * A wizard page that shows the schema-export dump options as check boxes in two groups and copies
 * them between those boxes and the wizard's MySqlDump object. LoadState fills the boxes from the
 * dump and disables those that do not apply to a structure-only or data-only export. SaveState
 * writes every box back whether it is enabled or not, so disabled boxes are saved with whatever
 * Checked state they hold. Three CheckedChanged handlers keep table locking exclusive of both
 * delayed inserts and a single transaction. The constructor builds the layout first and then
 * assigns the texts from resources.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Controls;
using System.Xml;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Summary description for OptionPage.
	/// </summary>
	public class OptionPage : ScalableControl, IWizardPage
	{
		#region IWizardPage

		/// <summary>
		/// Backing field for CanContinue; changes go through SetCanContinue so listeners hear only
		/// real changes.
		/// </summary>
		bool _CanContinue = true;
		public string Caption
		{
			get { return MySqlSR.OptionPage_Caption; }
		}

		public string Description
		{
			get { return MySqlSR.OptionPage_Description; }
		}

		public string HelpKeyword
		{
			get { return HelpKeywords.BackupOptionsPage; }
		}

		public bool CanContinue
		{
			get { return _CanContinue; }
		}

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		public void LoadState(IWizard wizard)
		{
			// The cast requires the page to be hosted by a MySqlSchemaExportWizard; any other
			// wizard raises InvalidCastException.
			MySqlSchemaExportWizard exportWizard = (MySqlSchemaExportWizard)wizard;
			MySqlDump mySqlDump = exportWizard.MySqlDump;

			chkGenerateHeader.Checked = mySqlDump.GenerateHeader;
			// Single transaction is loaded before the structure-only check, so its box keeps the
			// loaded value even when it is then disabled.
			chkSingleTransaction.Checked = mySqlDump.UseTransaction;

			// Stored in a field because chkSingleTransaction_CheckedChanged also reads it when
			// deciding whether the lock box may be enabled.
			_IsStructureOnly = exportWizard.StructureOnly;
			if (_IsStructureOnly)
			{
				chkDisableKeys.Enabled = false;
				chkUseDelayedIns.Enabled = false;
				chkUseExtSyntax.Enabled = false;
				chkLockTable.Enabled = false;
				chkSingleTransaction.Enabled = false;
			}
			else
			{
				// Assigning Checked here raises the CheckedChanged handlers, which can enable,
				// disable or clear other boxes, so the order of these assignments affects the
				// final state.
				chkDisableKeys.Checked = mySqlDump.DisableKeys;
				chkUseDelayedIns.Checked = mySqlDump.UseDelayedIns;
				chkUseExtSyntax.Checked = mySqlDump.UseExtSyntax;
				chkLockTable.Checked = mySqlDump.IncludeLock;
			}

			// Data order is loaded only when the export is neither data-only nor structure-only;
			// otherwise the box is disabled and not loaded.
			if (exportWizard.DataOnly || _IsStructureOnly)
				chkDataOrder.Enabled = false;
			else
				chkDataOrder.Checked = mySqlDump.DataNextToDDL;

			if (exportWizard.DataOnly)
			{
				chkDatabaseInfo.Enabled = false;
				chkIncludeUsers.Enabled = false;
				chkRecreate.Enabled = false;
			}
			else
			{
				chkDatabaseInfo.Checked = mySqlDump.IncludeDatabase;
				chkIncludeUsers.Checked = mySqlDump.IncludeUsers;
				chkRecreate.Checked = mySqlDump.IncludeDrop;
			}
	}

		/// <summary>
		/// Writes all ten boxes back, including disabled ones, with the same cast requirement as
		/// LoadState.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
			MySqlDump mySqlDump = ((MySqlSchemaExportWizard)wizard).MySqlDump;

			mySqlDump.GenerateHeader = chkGenerateHeader.Checked;
			mySqlDump.UseTransaction = chkSingleTransaction.Checked;

			mySqlDump.DisableKeys = chkDisableKeys.Checked;
			mySqlDump.UseDelayedIns = chkUseDelayedIns.Checked;
			mySqlDump.UseExtSyntax = chkUseExtSyntax.Checked;
			mySqlDump.IncludeLock = chkLockTable.Checked;

			mySqlDump.IncludeDatabase = chkDatabaseInfo.Checked;
			mySqlDump.IncludeUsers = chkIncludeUsers.Checked;

			mySqlDump.DataNextToDDL = chkDataOrder.Checked;

			mySqlDump.IncludeDrop = chkRecreate.Checked;
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion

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

		#region Properties

		/// <summary>
		/// Raises CanContinueChanged only when the value actually changes; setting the current
		/// value again does nothing.
		/// </summary>
		private void SetCanContinue(bool value)
		{
			if (_CanContinue == value)
				return;

			_CanContinue = value;
			OnCanContinueChanged(EventArgs.Empty);
		}

		#endregion

		#region Constructor

		private System.Windows.Forms.CheckBox chkIncludeUsers;
		private System.Windows.Forms.CheckBox chkDatabaseInfo;
		private System.Windows.Forms.CheckBox chkUseExtSyntax;
		private System.Windows.Forms.CheckBox chkUseDelayedIns;
		private System.Windows.Forms.CheckBox chkDisableKeys;
		private System.Windows.Forms.CheckBox chkRecreate;
		private System.Windows.Forms.CheckBox chkGenerateHeader;
		private System.Windows.Forms.CheckBox chkLockTable;
		private System.Windows.Forms.CheckBox chkSingleTransaction;
		private System.Windows.Forms.CheckBox chkDataOrder;
		private System.Windows.Forms.GroupBox gbData;
		private System.Windows.Forms.GroupBox gbGeneral;

		public OptionPage()
		{
			// InitializeComponent must run first, because InitializeTexts assigns text to controls
			// that it creates.
			InitializeComponent();
			InitializeTexts();
		}

		/// <summary>
		/// Places five check boxes in each of the two group boxes; no control text is set here,
		/// since InitializeTexts supplies it.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkIncludeUsers = new System.Windows.Forms.CheckBox();
			this.chkDatabaseInfo = new System.Windows.Forms.CheckBox();
			this.chkUseExtSyntax = new System.Windows.Forms.CheckBox();
			this.chkUseDelayedIns = new System.Windows.Forms.CheckBox();
			this.chkDisableKeys = new System.Windows.Forms.CheckBox();
			this.chkRecreate = new System.Windows.Forms.CheckBox();
			this.chkGenerateHeader = new System.Windows.Forms.CheckBox();
			this.chkLockTable = new System.Windows.Forms.CheckBox();
			this.chkSingleTransaction = new System.Windows.Forms.CheckBox();
			this.chkDataOrder = new System.Windows.Forms.CheckBox();
			this.gbData = new System.Windows.Forms.GroupBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.gbData.SuspendLayout();
			this.gbGeneral.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkIncludeUsers
			// 
			this.chkIncludeUsers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkIncludeUsers.Location = new System.Drawing.Point(8, 168);
			this.chkIncludeUsers.Name = "chkIncludeUsers";
			this.chkIncludeUsers.Size = new System.Drawing.Size(208, 32);
			this.chkIncludeUsers.TabIndex = 4;
			// 
			// chkDatabaseInfo
			// 
			this.chkDatabaseInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDatabaseInfo.Location = new System.Drawing.Point(8, 24);
			this.chkDatabaseInfo.Name = "chkDatabaseInfo";
			this.chkDatabaseInfo.Size = new System.Drawing.Size(200, 32);
			this.chkDatabaseInfo.TabIndex = 0;
			// 
			// chkUseExtSyntax
			// 
			this.chkUseExtSyntax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkUseExtSyntax.Location = new System.Drawing.Point(8, 168);
			this.chkUseExtSyntax.Name = "chkUseExtSyntax";
			this.chkUseExtSyntax.Size = new System.Drawing.Size(200, 32);
			this.chkUseExtSyntax.TabIndex = 4;
			// 
			// chkUseDelayedIns
			// 
			this.chkUseDelayedIns.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkUseDelayedIns.Location = new System.Drawing.Point(8, 96);
			this.chkUseDelayedIns.Name = "chkUseDelayedIns";
			this.chkUseDelayedIns.Size = new System.Drawing.Size(166, 32);
			this.chkUseDelayedIns.TabIndex = 2;
			this.chkUseDelayedIns.CheckedChanged += new System.EventHandler(this.chkUseDelayedIns_CheckedChanged);
			// 
			// chkDisableKeys
			// 
			this.chkDisableKeys.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDisableKeys.Location = new System.Drawing.Point(8, 132);
			this.chkDisableKeys.Name = "chkDisableKeys";
			this.chkDisableKeys.Size = new System.Drawing.Size(208, 32);
			this.chkDisableKeys.TabIndex = 3;
			// 
			// chkRecreate
			// 
			this.chkRecreate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkRecreate.Location = new System.Drawing.Point(8, 60);
			this.chkRecreate.Name = "chkRecreate";
			this.chkRecreate.Size = new System.Drawing.Size(200, 32);
			this.chkRecreate.TabIndex = 1;
			// 
			// chkGenerateHeader
			// 
			this.chkGenerateHeader.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkGenerateHeader.Location = new System.Drawing.Point(8, 96);
			this.chkGenerateHeader.Name = "chkGenerateHeader";
			this.chkGenerateHeader.Size = new System.Drawing.Size(208, 32);
			this.chkGenerateHeader.TabIndex = 2;
			// 
			// chkLockTable
			// 
			this.chkLockTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkLockTable.Location = new System.Drawing.Point(8, 24);
			this.chkLockTable.Name = "chkLockTable";
			this.chkLockTable.Size = new System.Drawing.Size(208, 32);
			this.chkLockTable.TabIndex = 0;
			this.chkLockTable.CheckedChanged += new System.EventHandler(this.chkLockTable_CheckedChanged);
			// 
			// chkSingleTransaction
			// 
			this.chkSingleTransaction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkSingleTransaction.Location = new System.Drawing.Point(8, 60);
			this.chkSingleTransaction.Name = "chkSingleTransaction";
			this.chkSingleTransaction.Size = new System.Drawing.Size(208, 32);
			this.chkSingleTransaction.TabIndex = 1;
			this.chkSingleTransaction.CheckedChanged += new System.EventHandler(this.chkSingleTransaction_CheckedChanged);
			// 
			// chkDataOrder
			// 
			this.chkDataOrder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDataOrder.Location = new System.Drawing.Point(8, 132);
			this.chkDataOrder.Name = "chkDataOrder";
			this.chkDataOrder.Size = new System.Drawing.Size(201, 32);
			this.chkDataOrder.TabIndex = 3;
			// 
			// gbData
			// 
			this.gbData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbData.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.chkUseExtSyntax,
																				 this.chkUseDelayedIns,
																				 this.chkDisableKeys,
																				 this.chkSingleTransaction,
																				 this.chkLockTable});
			this.gbData.Location = new System.Drawing.Point(260, 16);
			this.gbData.Name = "gbData";
			this.gbData.Size = new System.Drawing.Size(221, 208);
			this.gbData.TabIndex = 1;
			this.gbData.TabStop = false;
			// 
			// gbGeneral
			// 
			this.gbGeneral.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gbGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkGenerateHeader,
																					this.chkRecreate,
																					this.chkIncludeUsers,
																					this.chkDataOrder,
																					this.chkDatabaseInfo});
			this.gbGeneral.Location = new System.Drawing.Point(19, 16);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Size = new System.Drawing.Size(221, 208);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			// 
			// OptionPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gbGeneral,
																		  this.gbData});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "OptionPage";
			this.Size = new System.Drawing.Size(488, 344);
			this.gbData.ResumeLayout(false);
			this.gbGeneral.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void InitializeTexts()
		{
			this.chkIncludeUsers.Text = MySqlRes.OptionPage_chkIncludeUsersText;
			this.chkDatabaseInfo.Text = MySqlRes.OptionPage_chkDatabaseInfoText;
			this.chkUseExtSyntax.Text = MySqlRes.OptionPage_chkUseExtSyntaxText;
			this.chkUseDelayedIns.Text = MySqlRes.OptionPage_chkUseDelayedInsText;
			this.chkDisableKeys.Text = MySqlRes.OptionPage_chkDisableKeysText;
			this.chkRecreate.Text = MySqlRes.OptionPage_chkRecreateText;
			this.chkGenerateHeader.Text = MySqlRes.OptionPage_chkGenerateHeaderText;
			this.chkLockTable.Text = MySqlRes.OptionPage_chkLockTableText;
			this.chkSingleTransaction.Text = MySqlRes.OptionPage_chkSingleTransactionText;
			this.chkDataOrder.Text = MySqlRes.OptionPage_chkDataOrderText;
			this.gbData.Text = MySqlRes.OptionPage_gbDataText;
			this.gbGeneral.Text = MySqlRes.OptionPage_gbGeneralText;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// The lock box stays enabled only while neither delayed inserts nor a single transaction
		/// is checked; when it is disabled it is also cleared, which raises
		/// chkLockTable_CheckedChanged.
		/// </summary>
		private void chkUseDelayedIns_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkLockTable.Enabled = !this.chkUseDelayedIns.Checked && !this.chkSingleTransaction.Checked;
			if (!this.chkLockTable.Enabled)
				this.chkLockTable.Checked = false;
		}

		bool _IsStructureOnly;

		/// <summary>
		/// Checking the lock box disables and clears both delayed inserts and single transaction.
		/// Each clearing raises that box's own handler, which re-evaluates the lock box against the
		/// other box's current state.
		/// </summary>
		private void chkLockTable_CheckedChanged(object sender, System.EventArgs e)
		{
			this.chkUseDelayedIns.Enabled = !this.chkLockTable.Checked;
			this.chkSingleTransaction.Enabled = !this.chkLockTable.Checked;
			if (!this.chkUseDelayedIns.Enabled)
			{
				this.chkUseDelayedIns.Checked = false;
				this.chkSingleTransaction.Checked = false;
			}
		}

		private void chkSingleTransaction_CheckedChanged(object sender, System.EventArgs e)
		{
			// Applies the same rule as the delayed-insert handler, and also keeps the lock box
			// disabled for structure-only exports.
			this.chkLockTable.Enabled = !this._IsStructureOnly && !this.chkSingleTransaction.Checked && !this.chkUseDelayedIns.Checked;
			if (!this.chkLockTable.Enabled)
				this.chkLockTable.Checked = false;
		}

		#endregion
	}
}
