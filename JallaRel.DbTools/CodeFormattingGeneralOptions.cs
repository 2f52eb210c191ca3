/*
 * An options pane that shows how SQL keywords and identifiers are cased, with two drop-down lists
 * and two check boxes, and moves those values between its controls and the shared option service.
 * The constructor builds the controls, sets their captions from resources, then fills the lists.
 * LoadToControls copies the stored values into the controls and ApplyChanges writes them back.
 * Case choices are stored as list indexes, so the order in which the constructor adds items
 * (Upper, Lower, Caps, then Original for identifiers only) decides what each stored number means.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
/// <summary>
/// Summary description for CodeFormattingGeneralOptions.
/// </summary>
public class CodeFormattingGeneralOptions : BaseOptionsControl
{
	#region Private Components
	private Label lbSettingsPan;
	private Label lbSettings;
	private ComboBox cbKeywordCase;
	private Label lbKeywordCase;
	private ComboBox cbIdentifierCase;
	private Label lbIdentifierCase;
	private CheckBox chkSmartKeywords;
	private CheckBox chkSmartIdentifiers;
	private Label lbSmartFormatting;
	private Label lbSmartFormattingPan;
	private System.ComponentModel.IContainer components = null;
	#endregion Private Components

	#region Constructor
	public CodeFormattingGeneralOptions()
	{
		// Must run first, because InitializeText and the AddRange calls below use the controls it
		// creates.
		InitializeComponent();

		InitializeText();

		// The keyword list gets three items and the identifier list four, so valid stored indexes
		// are 0 to 2 for keywords and 0 to 3 for identifiers, where 3 is Original.
		cbKeywordCase.Items.AddRange(
			new object[] {GlossaryRes.Upper, GlossaryRes.Lower, GlossaryRes.Caps});
		cbIdentifierCase.Items.AddRange(
			new object[] { GlossaryRes.Upper, GlossaryRes.Lower, GlossaryRes.Caps, GlossaryRes.Original });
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

	#region Public Methods

	/// <summary>
	/// Load data into options pane
	/// </summary>

	public override void LoadToControls()
	{
		// The typed case properties used here belong to OptionService, so the shared Options
		// object must be of that type or the cast throws.
		OptionService options = (OptionService)ServiceManager.Options;

		cbKeywordCase.SelectedIndex = options.FormatKeywordCase;
		cbIdentifierCase.SelectedIndex = options.FormatIdentifierCase;

		chkSmartIdentifiers.Checked = options.SmartIdentifierCase;
		chkSmartKeywords.Checked = options.SmartKeywordCase;
	}

	/// <summary>
	/// Transfers data from options panel into options
	/// </summary>
	public override void ApplyChanges()
	{
		OptionService options = (OptionService) ServiceManager.Options;

		// If no item is selected, SelectedIndex is -1 and that value is stored.
		options.FormatKeywordCase = cbKeywordCase.SelectedIndex;
		options.FormatIdentifierCase = cbIdentifierCase.SelectedIndex;
		options.SmartIdentifierCase = chkSmartIdentifiers.Checked;
		options.SmartKeywordCase = chkSmartKeywords.Checked;
	}

	#endregion Public Methods

	#region Utility Methods

	#region Windows Code

	private void InitializeComponent()
	{
		this.lbSettingsPan = new System.Windows.Forms.Label();
		this.lbSettings = new System.Windows.Forms.Label();
		this.cbKeywordCase = new System.Windows.Forms.ComboBox();
		this.lbKeywordCase = new System.Windows.Forms.Label();
		this.cbIdentifierCase = new System.Windows.Forms.ComboBox();
		this.lbIdentifierCase = new System.Windows.Forms.Label();
		this.chkSmartKeywords = new System.Windows.Forms.CheckBox();
		this.chkSmartIdentifiers = new System.Windows.Forms.CheckBox();
		this.lbSmartFormatting = new System.Windows.Forms.Label();
		this.lbSmartFormattingPan = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// lbSettingsPan
		// 
		this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
		this.lbSettingsPan.Name = "lbSettingsPan";
		this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
		this.lbSettingsPan.TabIndex = 0;
		// 
		// lbSettings
		// 
		this.lbSettings.AutoSize = true;
		this.lbSettings.Location = new System.Drawing.Point(8, 0);
		this.lbSettings.Name = "lbSettings";
		this.lbSettings.Size = new System.Drawing.Size(45, 16);
		this.lbSettings.TabIndex = 0;
		// 
		// cbKeywordCase
		// 
		this.cbKeywordCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbKeywordCase.Location = new System.Drawing.Point(16, 38);
		this.cbKeywordCase.Name = "cbKeywordCase";
		this.cbKeywordCase.Size = new System.Drawing.Size(121, 21);
		this.cbKeywordCase.TabIndex = 2;
		// 
		// lbKeywordCase
		// 
		this.lbKeywordCase.AutoSize = true;
		this.lbKeywordCase.Location = new System.Drawing.Point(16, 23);
		this.lbKeywordCase.Name = "lbKeywordCase";
		this.lbKeywordCase.Size = new System.Drawing.Size(78, 16);
		this.lbKeywordCase.TabIndex = 3;
		// 
		// cbIdentifierCase
		// 
		this.cbIdentifierCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbIdentifierCase.Location = new System.Drawing.Point(16, 82);
		this.cbIdentifierCase.Name = "cbIdentifierCase";
		this.cbIdentifierCase.Size = new System.Drawing.Size(121, 21);
		this.cbIdentifierCase.TabIndex = 2;
		// 
		// lbIdentifierCase
		// 
		this.lbIdentifierCase.AutoSize = true;
		this.lbIdentifierCase.Location = new System.Drawing.Point(16, 67);
		this.lbIdentifierCase.Name = "lbIdentifierCase";
		this.lbIdentifierCase.Size = new System.Drawing.Size(78, 16);
		this.lbIdentifierCase.TabIndex = 3;
		// 
		// chkSmartKeywords
		// 
		this.chkSmartKeywords.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.chkSmartKeywords.Location = new System.Drawing.Point(16, 136);
		this.chkSmartKeywords.Name = "chkSmartKeywords";
		this.chkSmartKeywords.TabIndex = 0;
		this.chkSmartKeywords.Size = new System.Drawing.Size(120, 18);
		// 
		// chkSmartIdentifiers
		// 
		this.chkSmartIdentifiers.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.chkSmartIdentifiers.Location = new System.Drawing.Point(16, 157);
		this.chkSmartIdentifiers.Name = "chkSmartIdentifiers";
		this.chkSmartIdentifiers.TabIndex = 0;
		this.chkSmartIdentifiers.Size = new System.Drawing.Size(120, 18);
		// 
		// lbSmartFormatting
		// 
		this.lbSmartFormatting.AutoSize = true;
		this.lbSmartFormatting.Location = new System.Drawing.Point(8, 118);
		this.lbSmartFormatting.Name = "lbSmartFormatting";
		this.lbSmartFormatting.Size = new System.Drawing.Size(158, 16);
		this.lbSmartFormatting.TabIndex = 0;
		// 
		// lbSmartFormattingPan
		// 
		this.lbSmartFormattingPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbSmartFormattingPan.Location = new System.Drawing.Point(56, 124);
		this.lbSmartFormattingPan.Name = "lbSmartFormattingPan";
		this.lbSmartFormattingPan.Size = new System.Drawing.Size(352, 2);
		this.lbSmartFormattingPan.TabIndex = 0;
		// 
		// CodeFormattingGeneralOptions
		// 
		this.Controls.Add(this.cbKeywordCase);
		this.Controls.Add(this.lbSettings);
		this.Controls.Add(this.lbSettingsPan);
		this.Controls.Add(this.cbIdentifierCase);
		this.Controls.Add(this.chkSmartIdentifiers);
		this.Controls.Add(this.chkSmartKeywords);
		this.Controls.Add(this.lbSmartFormatting);
		this.Controls.Add(this.lbSmartFormattingPan);
		this.Controls.Add(this.lbKeywordCase);
		this.Controls.Add(this.lbIdentifierCase);
		this.Name = "CodeFormattingGeneralOptions";
		this.Size = new System.Drawing.Size(528, 432);
		this.ResumeLayout(false);

	}
	#endregion Windows Code


	/// <summary>
	/// Captions come from OptionsRes resources rather than from the designer code above, so they
	/// follow the resource set in use.
	/// </summary>
	private void InitializeText()
	{
		this.chkSmartKeywords.Text = OptionsRes.CodeFormattingGeneralOptions_chkSmartKeywordsText;
		this.chkSmartIdentifiers.Text = OptionsRes.CodeFormattingGeneralOptions_chkSmartIdentifiersText;
		this.lbSettings.Text = OptionsRes.CodeFormattingGeneralOptions_lbSettingsText;
		this.lbKeywordCase.Text = OptionsRes.CodeFormattingGeneralOptions_lbKeywordCaseText;
		this.lbIdentifierCase.Text = OptionsRes.CodeFormattingGeneralOptions_lbIdentifierCaseText;
		this.lbSmartFormatting.Text = OptionsRes.CodeFormattingGeneralOptions_lbSmartFormattingText;
	}


	#endregion Utility Methods
}

}
