/*
 * Options page with four check boxes for code-completion behaviour in the text editor: loading
 * completions from the database, sorting columns, committing with space, and breaking the line
 * after a commit. LoadToControls copies the four Boolean settings from the shared OptionService
 * into the boxes, and ApplyChanges writes the boxes back to the same four properties. It keeps no
 * state of its own, so the page always shows what the service held at the last load.
 */
using JallaRel.DbTools.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	public class TextEditorCompletionOptions : BaseOptionsControl
	{
		private System.Windows.Forms.CheckBox chkBreakLine;
		private System.Windows.Forms.CheckBox chkLoadDbCompletions;
		private System.Windows.Forms.Label lbSettings;
		private System.Windows.Forms.Label lbSettingsPan;
		private System.Windows.Forms.Label lbInsertOptionsPan;
		private System.Windows.Forms.Label lbInsertOptions;
		private System.Windows.Forms.CheckBox chkSpaceCommit;
		private System.Windows.Forms.CheckBox chkSortColumns;

		public TextEditorCompletionOptions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, since it sets captions on controls created there.
			InitializeText();
		}

		public override void LoadToControls()
		{
			// The cast throws InvalidCastException if ServiceManager.Options is not an
			// OptionService.
			OptionService options = (OptionService)ServiceManager.Options;
			chkLoadDbCompletions.Checked	= options.LoadDbCompletions;
			chkSortColumns.Checked			= options.SortColumns;
			chkBreakLine.Checked			= options.BreakAfterCommit;
			chkSpaceCommit.Checked			= options.CommittedBySpace;
		}

		public override void ApplyChanges()
		{
			OptionService options = (OptionService)ServiceManager.Options;
			// Each box maps one-to-one to a service property; adding a setting means changing both
			// this method and LoadToControls.
			options.LoadDbCompletions = chkLoadDbCompletions.Checked;
			options.SortColumns = chkSortColumns.Checked;
			options.BreakAfterCommit = chkBreakLine.Checked;
			options.CommittedBySpace = chkSpaceCommit.Checked;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.chkSortColumns = new System.Windows.Forms.CheckBox();
			this.chkBreakLine = new System.Windows.Forms.CheckBox();
			this.chkLoadDbCompletions = new System.Windows.Forms.CheckBox();
			this.lbInsertOptionsPan = new System.Windows.Forms.Label();
			this.lbInsertOptions = new System.Windows.Forms.Label();
			this.chkSpaceCommit = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(45, 16);
			this.lbSettings.TabIndex = 100;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 15;
			// 
			// chkSortColumns
			// 
			this.chkSortColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSortColumns.Location = new System.Drawing.Point(16, 40);
			this.chkSortColumns.Name = "chkSortColumns";
			this.chkSortColumns.Size = new System.Drawing.Size(344, 18);
			this.chkSortColumns.TabIndex = 2;
			// 
			// chkBreakLine
			// 
			this.chkBreakLine.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBreakLine.Location = new System.Drawing.Point(16, 104);
			this.chkBreakLine.Name = "chkBreakLine";
			this.chkBreakLine.Size = new System.Drawing.Size(370, 18);
			this.chkBreakLine.TabIndex = 4;
			// 
			// chkLoadDbCompletions
			// 
			this.chkLoadDbCompletions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLoadDbCompletions.Location = new System.Drawing.Point(16, 16);
			this.chkLoadDbCompletions.Name = "chkLoadDbCompletions";
			this.chkLoadDbCompletions.Size = new System.Drawing.Size(344, 18);
			this.chkLoadDbCompletions.TabIndex = 1;
			// 
			// lbInsertOptionsPan
			// 
			this.lbInsertOptionsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbInsertOptionsPan.Location = new System.Drawing.Point(52, 72);
			this.lbInsertOptionsPan.Name = "lbInsertOptionsPan";
			this.lbInsertOptionsPan.Size = new System.Drawing.Size(352, 2);
			this.lbInsertOptionsPan.TabIndex = 15;
			// 
			// lbInsertOptions
			// 
			this.lbInsertOptions.AutoSize = true;
			this.lbInsertOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInsertOptions.Location = new System.Drawing.Point(8, 64);
			this.lbInsertOptions.Name = "lbInsertOptions";
			this.lbInsertOptions.Size = new System.Drawing.Size(51, 16);
			this.lbInsertOptions.TabIndex = 100;
			// 
			// chkSpaceCommit
			// 
			this.chkSpaceCommit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSpaceCommit.Location = new System.Drawing.Point(16, 80);
			this.chkSpaceCommit.Name = "chkSpaceCommit";
			this.chkSpaceCommit.Size = new System.Drawing.Size(344, 24);
			this.chkSpaceCommit.TabIndex = 3;
			// 
			// TextEditorCompletionOptions
			//
			this.Controls.Add(this.chkSpaceCommit);
			this.Controls.Add(this.lbInsertOptions);
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.chkSortColumns);
			this.Controls.Add(this.chkBreakLine);
			this.Controls.Add(this.chkLoadDbCompletions);
			this.Controls.Add(this.lbInsertOptionsPan);
			this.Name = "TextEditorCompletionOptions";
			this.Size = new System.Drawing.Size(408, 292);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Captions come from resources, while positions and sizes stay in the designer code above.
		/// </summary>
		private void InitializeText()
		{
			lbSettings.Text = OptionsRes.TextEditorCompletionOptions_lbSettingsText;
			chkSortColumns.Text = OptionsRes.TextEditorCompletionOptions_chkSortColumnsText;
			chkBreakLine.Text = OptionsRes.TextEditorCompletionOptions_chkBreakLineText;
			chkLoadDbCompletions.Text = OptionsRes.TextEditorCompletionOptions_chkLoadDbCompletionsText;
			lbInsertOptions.Text = OptionsRes.TextEditorCompletionOptions_lbInsertOptionsText;
			chkSpaceCommit.Text = OptionsRes.TextEditorCompletionOptions_chkSpaceCommitText;
		}

	}
}
