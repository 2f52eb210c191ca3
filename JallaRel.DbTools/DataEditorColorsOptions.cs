/*
 * An options panel for editing the back and fore colours of six grid row and cell states.
 * LoadToControls copies twelve colours from the option service into the private colors array and
 * then selects the first style. The style combo box picks one pair of slots in that array. Each
 * colour editor's change handler writes into its slot and updates the preview label. ApplyChanges
 * copies the array back to the option service, so the array is the only state shared between
 * loading, editing and saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
/// <summary>
/// Summary description for DataEditorColorsOptions.
/// </summary>
public class DataEditorColorsOptions : BaseOptionsControl
{
	#region Private Components
	protected System.Windows.Forms.Label label17;
	protected System.Windows.Forms.Label label18;
	private DevExpress.XtraEditors.ComboBoxEdit edStyle;
	private Label lbStyle;
	private DevExpress.XtraEditors.ColorEdit edBackColor;
	private Label lbBackColor;
	private DevExpress.XtraEditors.ColorEdit edForeColor;
	private Label lbForeColor;
	private Label lbItemSample;
	private Label lbSampleText;
	private System.ComponentModel.IContainer components = null;
	#endregion

	#region Private Variables
	/// <summary>
	/// Colors inside array are in the following order:
	/// index*2, when contains back color
	/// index*2+1, when contains fore color
	/// </summary>
	private Color[] colors = new Color[12];
	#endregion

	#region Constructor
	public DataEditorColorsOptions()
	{
		// InitializeComponent has to run first, because InitializeText sets Text on labels that
		// only exist after it has run.
		InitializeComponent();
		InitializeText();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			// InitializeComponent never assigns components, so this check is what stops Dispose
			// from calling through a null field.
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion

	#region Options Panel Methods

	/// <summary>
	/// Update data to options panel form component
	/// </summary>
	public override void LoadToControls()
	{
		// The cast throws InvalidCastException if ServiceManager.Options is not an OptionService.
		OptionService options = (OptionService)ServiceManager.Options;

		// The slot order here must match both the item order in ChangeStyle and the writes in
		// ApplyChanges.
		colors[0] = options.EvenRowBackColor;
		colors[1] = options.EvenRowForeColor;
		colors[2] = options.FocusedCellBackColor;
		colors[3] = options.FocusedCellForeColor;
		colors[4] = options.FocusedRowBackColor;
		colors[5] = options.FocusedRowForeColor;
		colors[6] = options.InactiveRowBackColor;
		colors[7] = options.InactiveRowForeColor;
		colors[8] = options.OddRowBackColor;
		colors[9] = options.OddRowForeColor;
		colors[10] = options.SelectedRowBackColor;
		colors[11] = options.SelectedRowForeColor;

		// Setting the selected index raises SelectedIndexChanged, which copies the loaded colours
		// into both editors.
		ChangeStyle();
	}

	/// <summary>
	/// Changes the setting value in OptionsService class
	/// </summary>
	public override void ApplyChanges()
	{

		// The array is written back exactly as it stands, so if LoadToControls never ran, all
		// twelve options receive default(Color), which is Color.Empty.
		OptionService options = (OptionService) ServiceManager.Options;

		options.EvenRowBackColor = colors[0];
		options.EvenRowForeColor = colors[1];
		options.FocusedCellBackColor = colors[2];
		options.FocusedCellForeColor = colors[3];
		options.FocusedRowBackColor = colors[4];
		options.FocusedRowForeColor = colors[5];
		options.InactiveRowBackColor = colors[6];
		options.InactiveRowForeColor = colors[7];
		options.OddRowBackColor = colors[8];
		options.OddRowForeColor = colors[9];
		options.SelectedRowBackColor = colors[10];
		options.SelectedRowForeColor = colors[11];
	}

	#endregion

	#region Utility methods
	/// <summary>
	/// Loads the items into DevExpress.XtraEditors.ComboBoxEdit
	/// </summary>
	private void ChangeStyle()
	{
		// Items are added only once, so repeated calls to LoadToControls keep a single set of six.
		if (this.edStyle.Properties.Items.Count == 0)
		{
			// Item k reads and writes slots 2k and 2k+1. For example, the inactive selected row
			// item sits at index 3, so it uses slots 6 and 7, which LoadToControls fills from
			// InactiveRowBackColor and InactiveRowForeColor.
			this.edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_EvenRows);
			this.edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_FocusedCell);
			this.edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_FocusedRow);
			this.edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_InactiveSelectedRow);
			this.edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_OddRows);
			this.edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_SelectedRow);
		}

		// Index 0 (even rows) is always selected, so the editors never start on the -1 index that
		// would make the slot arithmetic negative.
		edStyle.SelectedIndex = 0;
	}
	#endregion

	#region Windows Code
	private void InitializeComponent()
	{
		this.Size = new System.Drawing.Size(400, 271);
		this.label17 = new System.Windows.Forms.Label();
		this.label18 = new System.Windows.Forms.Label();
		this.edStyle = new DevExpress.XtraEditors.ComboBoxEdit();
		this.lbStyle = new System.Windows.Forms.Label();
		this.edBackColor = new DevExpress.XtraEditors.ColorEdit();
		this.lbBackColor = new System.Windows.Forms.Label();
		this.edForeColor = new DevExpress.XtraEditors.ColorEdit();
		this.lbForeColor = new System.Windows.Forms.Label();
		this.lbItemSample = new System.Windows.Forms.Label();
		this.lbSampleText = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.edStyle.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.edBackColor.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.edForeColor.Properties)).BeginInit();
		this.SuspendLayout();
		// 
		// label17
		// 
		this.label17.AutoSize = true;
		this.label17.Location = new System.Drawing.Point(8, 0);
		this.label17.Name = "label17";
		this.label17.Size = new System.Drawing.Size(45, 13);
		this.label17.TabIndex = 15;
		// 
		// label18
		// 
		this.label18.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.label18.Location = new System.Drawing.Point(52, 6);
		this.label18.Name = "label18";
		this.label18.Size = new System.Drawing.Size(352, 2);
		this.label18.TabIndex = 16;
		// 
		// edStyle
		// 
		this.edStyle.Location = new System.Drawing.Point(16, 40);
		this.edStyle.Name = "edStyle";
		this.edStyle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.edStyle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.edStyle.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.edStyle.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.edStyle.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
		this.edStyle.Size = new System.Drawing.Size(180, 20);
		this.edStyle.TabIndex = 1;
		this.edStyle.SelectedIndexChanged += new System.EventHandler(this.edStyle_SelectedIndexChanged);


		// 
		// lbStyle
		// 
		this.lbStyle.AutoSize = true;
		this.lbStyle.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbStyle.Location = new System.Drawing.Point(16, 22);
		this.lbStyle.Name = "lbStyle";
		this.lbStyle.Size = new System.Drawing.Size(66, 13);
		this.lbStyle.TabIndex = 0;
		// 
		// edBackColor
		// 
		this.edBackColor.EditValue = System.Drawing.Color.Empty;
		this.edBackColor.Location = new System.Drawing.Point(16, 88);
		this.edBackColor.Name = "edBackColor";
		this.edBackColor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.edBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.edBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.edBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.edBackColor.Size = new System.Drawing.Size(180, 20);
		this.edBackColor.TabIndex = 3;
		this.edBackColor.EditValueChanged += new System.EventHandler(this.edBackColor_EditValueChanged);
		// 
		// lbBackColor
		// 
		this.lbBackColor.AutoSize = true;
		this.lbBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbBackColor.Location = new System.Drawing.Point(16, 70);
		this.lbBackColor.Name = "lbBackColor";
		this.lbBackColor.Size = new System.Drawing.Size(90, 13);
		this.lbBackColor.TabIndex = 2;
		// 
		// edForeColor
		// 
		this.edForeColor.EditValue = System.Drawing.Color.Empty;
		this.edForeColor.Location = new System.Drawing.Point(212, 88);
		this.edForeColor.Name = "edForeColor";
		this.edForeColor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.edForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.edForeColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.edForeColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.edForeColor.Size = new System.Drawing.Size(180, 20);
		this.edForeColor.TabIndex = 5;
		this.edForeColor.EditValueChanged += new System.EventHandler(this.edForeColor_EditValueChanged);
		// 
		// lbForeColor
		// 
		this.lbForeColor.AutoSize = true;
		this.lbForeColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbForeColor.Location = new System.Drawing.Point(212, 70);
		this.lbForeColor.Name = "lbForeColor";
		this.lbForeColor.Size = new System.Drawing.Size(84, 13);
		this.lbForeColor.TabIndex = 4;
		// 
		// lbItemSample
		// 
		this.lbItemSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lbItemSample.Location = new System.Drawing.Point(16, 152);
		this.lbItemSample.Name = "lbItemSample";
		this.lbItemSample.Size = new System.Drawing.Size(376, 48);
		this.lbItemSample.TabIndex = 7;
		this.lbItemSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// lbSampleText
		// 
		this.lbSampleText.AutoSize = true;
		this.lbSampleText.BackColor = System.Drawing.Color.Transparent;
		this.lbSampleText.Location = new System.Drawing.Point(16, 134);
		this.lbSampleText.Name = "lbSampleText";
		this.lbSampleText.Size = new System.Drawing.Size(45, 13);
		this.lbSampleText.TabIndex = 6;
		// 
		// DataEditorColorsOptions
		// 
		this.Controls.Add(this.label17);
		this.Controls.Add(this.label18);
		this.Controls.Add(this.edStyle);
		this.Controls.Add(this.lbStyle);
		this.Controls.Add(this.edBackColor);
		this.Controls.Add(this.lbBackColor);
		this.Controls.Add(this.edForeColor);
		this.Controls.Add(this.lbForeColor);
		this.Controls.Add(this.lbItemSample);
		this.Controls.Add(this.lbSampleText);
		this.Name = "DataEditorColorsOptions";
		((System.ComponentModel.ISupportInitialize)(this.edStyle.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.edBackColor.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.edForeColor.Properties)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion Windows Code

	private void InitializeText()
	{
		// The captions are taken from OptionsRes at run time; the designer code leaves them empty.
		this.label17.Text = OptionsRes.DataEditorColorsOptions_label17Text;
		this.lbStyle.Text = OptionsRes.DataEditorColorsOptions_lbStyleText;
		this.lbBackColor.Text = OptionsRes.DataEditorColorsOptions_lbBackColorText;
		this.lbForeColor.Text = OptionsRes.DataEditorColorsOptions_lbForeColorText;
		this.lbItemSample.Text = OptionsRes.DataEditorColorsOptions_lbItemSampleText;
		this.lbSampleText.Text = OptionsRes.DataEditorColorsOptions_lbSampleTextText;
	}

	/// <summary>
	/// The new colour is stored in the slot of the current style, and the preview label shows it at
	/// once.
	/// </summary>
	private void edBackColor_EditValueChanged(object sender, System.EventArgs e)
	{
		// Back colours use the even slot, so odd rows (index 4) write to slot 8.
		colors[edStyle.SelectedIndex*2] = edBackColor.Color;
		lbItemSample.BackColor = edBackColor.Color;
	}


	/// <summary>
	/// Assigning EditValue raises EditValueChanged on each editor, which writes the same value back
	/// into its slot and refreshes the preview.
	/// </summary>
	private void edStyle_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// Each assignment raises its own editor's EditValueChanged, so the preview label takes the
		// pair's back colour first and then its fore colour.
		edBackColor.EditValue = colors[edStyle.SelectedIndex*2];
		edForeColor.EditValue = colors[edStyle.SelectedIndex*2+1];
	}

	/// <summary>
	/// The fore colour goes in the odd slot: style 2 writes to index 5.
	/// </summary>
	private void edForeColor_EditValueChanged(object sender, System.EventArgs e)
	{
		colors[edStyle.SelectedIndex*2+1] = edForeColor.Color;
		lbItemSample.ForeColor = edForeColor.Color;
	}

}

}
