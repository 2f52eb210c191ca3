/*
 * An options pane for the date edit format: a text box holds the format string, a list offers
 * named standard formats, and a masked test box applies the format to a sample date. Picking a
 * list entry writes its format code into the text box. Editing the text box selects the matching
 * entry, or none, and resets the test box's mask, while the updating flag keeps that selection
 * change from writing back. The value is loaded from and saved to the "DateEditFormat" option, and
 * an empty value stands for "G".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
/// <summary>
/// Summary description for DataEditorFormatOptions.
/// </summary>
internal class DataEditorFormatOptions : BaseOptionsControl
{
	#region Private Components
	private System.Windows.Forms.TextBox edEditFormat;
	private System.Windows.Forms.ListBox lbxPredefinedFormats;
	private System.Windows.Forms.Label lbEditFormat;
	private System.Windows.Forms.Label lbPredefinedFormats;
	private System.Windows.Forms.Label lbTestInput;
	private System.Windows.Forms.Label lbDateFormatSettings;
	private System.Windows.Forms.Label lbSettingsPan;
	/// <summary>
	/// True only while edEditFormat_TextChanged changes the list selection, so the list's handler
	/// leaves the text box alone during that change.
	/// </summary>
	private bool updating = false;
	private DevExpress.XtraEditors.TextEdit edTestInput;
	private System.ComponentModel.IContainer components = null;
	#endregion Private Components

	#region Private Variables
	/// <summary>
	/// Standard DateTime format specifiers, matched by position with the 13 captions added to
	/// lbxPredefinedFormats; both must keep the same order and length.
	/// </summary>
	private string[] formats = new string [] {"d","D","t","T","f","F","g","G","m","r","s","u","y"};
	#endregion Private Variables

	#region Constructor
	public DataEditorFormatOptions()
	{
		InitializeComponent();
		InitializeText();
		id = ConfigRes.OptionPageDataEditorFormat;
		// The test box starts with the current date and time so the mask has a value to show.
		edTestInput.EditValue = DateTime.Now;
		edTestInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
		edTestInput.Properties.Mask.BeepOnError = true;
		WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
		edTestInput.Properties.ReadOnly = false;

		lbxPredefinedFormats.Items.AddRange(new Object[] 
			{
				SR.ShortDate,
				SR.LongDate,
				SR.ShortTime,
				SR.LongTime,
				SR.FullDatetimeShortTime,
				SR.FullDateTimeLongTime,
				SR.GeneralDateTimeShortTime,
				SR.GeneralDateTimeLongTime,
				SR.MounthDay,
				SR.RFC1123,
				SR.SortableDateTime,
				SR.UniversalSortableDateTime,
				SR.YearMounth
			});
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
	#endregion Constructor

	#region Options Panel Methods

	/// <summary>
	/// Update data to options panel form component
	/// </summary>
	public override void LoadToControls()
	{
		base.LoadToControls();

		// An empty stored value is shown as "G", the same default ApplyChanges writes and the
		// empty-text case of edEditFormat_TextChanged selects.
		string format = ServiceManager.Options.GetValue("DateEditFormat").ToString();
		if (format == "")
			format = "G";
		edEditFormat.Text = format;
	}

	/// <summary>
	/// Changes the setting value in OptionsService class
	/// </summary>
	public override void ApplyChanges()
	{
		base.ApplyChanges();

		// Blank or whitespace-only text is saved as "G", so this method never stores an empty
		// format.
		string format = edEditFormat.Text.Trim();
		if (format == "")
			format = "G";

		ServiceManager.Options.SetValue("DateEditFormat", format);
	}
	#endregion Options Panel Methods

	#region Windows Code

	private void InitializeComponent()
	{
		this.edEditFormat = new System.Windows.Forms.TextBox();
		this.lbxPredefinedFormats = new System.Windows.Forms.ListBox();
		this.lbEditFormat = new System.Windows.Forms.Label();
		this.lbPredefinedFormats = new System.Windows.Forms.Label();
		this.lbTestInput = new System.Windows.Forms.Label();
		this.lbDateFormatSettings = new System.Windows.Forms.Label();
		this.lbSettingsPan = new System.Windows.Forms.Label();
		this.edTestInput = new DevExpress.XtraEditors.TextEdit();
		((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).BeginInit();
		this.SuspendLayout();
		// 
		// edEditFormat
		// 
		this.edEditFormat.Location = new System.Drawing.Point(16, 38);
		this.edEditFormat.Name = "edEditFormat";
		this.edEditFormat.Size = new System.Drawing.Size(272, 20);
		this.edEditFormat.TabIndex = 0;
		this.edEditFormat.Text = "";
		this.edEditFormat.TextChanged += new System.EventHandler(this.edEditFormat_TextChanged);
		// 
		// lbxPredefinedFormats
		// 
		this.lbxPredefinedFormats.Location = new System.Drawing.Point(16, 83);
		this.lbxPredefinedFormats.Name = "lbxPredefinedFormats";
		this.lbxPredefinedFormats.Size = new System.Drawing.Size(272, 95);
		this.lbxPredefinedFormats.TabIndex = 1;
		this.lbxPredefinedFormats.SelectedIndexChanged += new System.EventHandler(this.lbxPredefinedFormats_SelectedIndexChanged);
		// 
		// lbEditFormat
		// 
		this.lbEditFormat.Location = new System.Drawing.Point(16, 23);
		this.lbEditFormat.Name = "lbEditFormat";
		this.lbEditFormat.TabIndex = 3;
		// 
		// lbPredefinedFormats
		// 
		this.lbPredefinedFormats.Location = new System.Drawing.Point(16, 68);
		this.lbPredefinedFormats.Name = "lbPredefinedFormats";
		this.lbPredefinedFormats.TabIndex = 4;
		this.lbPredefinedFormats.Size = new System.Drawing.Size(300, 16); 
		// 
		// lbTestInput
		// 
		this.lbTestInput.Location = new System.Drawing.Point(16, 188);
		this.lbTestInput.Name = "lbTestInput";
		this.lbTestInput.TabIndex = 5;
		// 
		// lbDateFormatSettings
		// 
		this.lbDateFormatSettings.AutoSize = true;
		this.lbDateFormatSettings.Location = new System.Drawing.Point(8, 0);
		this.lbDateFormatSettings.Name = "lbDateFormatSettings";
		this.lbDateFormatSettings.Size = new System.Drawing.Size(88, 16);
		this.lbDateFormatSettings.TabIndex = 0;
		// 
		// lbSettingsPan
		// 
		this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbSettingsPan.Location = new System.Drawing.Point(56, 6);
		this.lbSettingsPan.Name = "lbSettingsPan";
		this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
		this.lbSettingsPan.TabIndex = 104;
		// 
		// edTestInput
		// 
		this.edTestInput.EditValue = "";
		this.edTestInput.Location = new System.Drawing.Point(16, 203);
		this.edTestInput.Name = "edTestInput";
		this.edTestInput.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.edTestInput.Properties.Mask.UseMaskAsDisplayFormat = true;
		this.edTestInput.Size = new System.Drawing.Size(272, 22);
		this.edTestInput.TabIndex = 105;
		// 
		// DataEditorFormatOptions
		// 
		this.Controls.Add(this.edTestInput);
		this.Controls.Add(this.lbDateFormatSettings);
		this.Controls.Add(this.lbSettingsPan);
		this.Controls.Add(this.lbTestInput);
		this.Controls.Add(this.lbxPredefinedFormats);
		this.Controls.Add(this.lbPredefinedFormats);
		this.Controls.Add(this.edEditFormat);
		this.Controls.Add(this.lbEditFormat);
		this.Name = "DataEditorFormatOptions";
		this.Size = new System.Drawing.Size(432, 280);
		((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion Windows Code

	#region Event Handlers
	private void lbxPredefinedFormats_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// Index -1 comes from a cleared selection and is skipped, as is any change made while the
		// text box handler is running.
		if ((lbxPredefinedFormats.SelectedIndex >= 0 ) && (!updating)) {
			// Setting Text raises edEditFormat_TextChanged, which finds the same code and
			// reselects the same index with updating set, so the two handlers don't loop.
			edEditFormat.Text = formats[lbxPredefinedFormats.SelectedIndex];
		}
	}
	#endregion Event Handlers

	#region Utility Methods

	private void InitializeText()
	{
		this.lbEditFormat.Text = OptionsRes.DataEditorFormatOptions_lbEditFormatText;
		this.lbPredefinedFormats.Text = OptionsRes.DataEditorFormatOptions_lbPredefinedFormatsText;
		this.lbTestInput.Text = OptionsRes.DataEditorFormatOptions_lbTestInputText;
		this.lbDateFormatSettings.Text = OptionsRes.DataEditorFormatOptions_lbDateFormatSettingsText;
	}


	#endregion Utility Methods


	private void edEditFormat_TextChanged(object sender, System.EventArgs e)
	{
		string format = edEditFormat.Text.Trim();
		updating = true;
		// Index 7 is "G" in formats, so empty text shows the same default that loading and saving
		// use.
		if (format == string.Empty)
			lbxPredefinedFormats.SelectedIndex = 7;
		else {
			// Cleared first so a custom format such as "dd.MM.yyyy", which matches no entry,
			// leaves nothing selected.
			lbxPredefinedFormats.SelectedIndex = -1;
			for (int i = 0; i < formats.Length; i++) 
				if (formats[i] == format) {
					lbxPredefinedFormats.SelectedIndex = i;
					break;
				}
		}
		// The mask uses the untrimmed text, while the list match above uses the trimmed text.
		edTestInput.Properties.Mask.EditMask = edEditFormat.Text;
		// Reset only after all selection changes, because each SelectedIndex assignment raises
		// SelectedIndexChanged right away.
		updating = false;
	}
}

}
