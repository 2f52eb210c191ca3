/*
 * Edits the appearance of export styles one at a time. A derived page fills styles and the
 * edStyles list, and picking a list item reloads the colour, alignment and font editors from that
 * style. Each editor's change event writes back into the same style, except while UpdateStyle is
 * loading, which the updatingStyle flag marks. The colour editors also repaint the font sample, so
 * it previews the style as it is edited.
 */
using System;
using System.Drawing;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.DataExport
{
  /// <summary>
  /// Base page that edits one export style at a time; derived pages must fill styles and the style
  /// list in the same order, since the selected list index is used as the style index.
  /// </summary>
  public class ExportOptionsControl : ScalableControl
  {
    private DevExpress.XtraEditors.ColorEdit edBkColor;
    private System.Windows.Forms.Label lbBkColor;
    private System.Windows.Forms.Label lbTextColor;
    private DevExpress.XtraEditors.ColorEdit edTextColor;
    private System.Windows.Forms.RadioButton btLeft;
    private System.Windows.Forms.RadioButton btCenter;
    private System.Windows.Forms.RadioButton btRight;
    private System.Windows.Forms.Label lbStyleName;
    private System.Windows.Forms.Label lbLine;
    private System.Windows.Forms.Label lbFontProps;
    private System.Windows.Forms.Button btFont;
    private System.Windows.Forms.Label lbFont;
    private System.Windows.Forms.Label lbFontSample;
    private System.Windows.Forms.GroupBox gbAlign;
    protected System.Windows.Forms.ComboBox edStyles;

    /// <summary>
    /// Filled by the derived page; every read goes through edStyles.SelectedIndex, so the two must
    /// stay in the same order.
    /// </summary>
    protected ExportStyles styles = null;
    // Set while UpdateStyle loads the editors, so their change events do not write back into the style.
    private bool updatingStyle = false;
    //--------------------------------------------------------------------------
    public ExportOptionsControl()
    {
      // The controls must exist before InitializeLocalization sets their texts.
      InitializeComponent();
      InitializeLocalization();
      JallaRel.DbTools.Utils.WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    }
    //--------------------------------------------------------------------------
    // Обновляет содержимое страницы, согласно свойствам текущего стиля.
    protected void UpdateStyle()
    {
      // The flag covers the colour and alignment writes, because those controls raise change
      // events that would otherwise write back into the style.
      updatingStyle = true;
      // An empty colour means the style sets none, so the editor shows the window default instead.
      Color styleColor = CurrentStyle.BackColor;
      if (styleColor == Color.Empty)
        styleColor = SystemColors.Window;
      edBkColor.Color = styleColor;

      styleColor = CurrentStyle.ForeColor;
      if (styleColor == Color.Empty)
        styleColor = SystemColors.WindowText;
      edTextColor.Color = styleColor;

      // Default alignment is shown as left, so exactly one of the three buttons ends up checked.
      btCenter.Checked = (CurrentStyle.HorzAlignment ==
        DevExpress.Utils.HorzAlignment.Center);
      btRight.Checked = (CurrentStyle.HorzAlignment ==
        DevExpress.Utils.HorzAlignment.Far);
      btLeft.Checked = ((CurrentStyle.HorzAlignment ==
        DevExpress.Utils.HorzAlignment.Near) ||
        (CurrentStyle.HorzAlignment ==
        DevExpress.Utils.HorzAlignment.Default));
      // Cleared before the font lines, which only set labels and raise no handler that writes to
      // the style.
      updatingStyle = false;

      lbFontProps.Text = CurrentStyle.FontOptions;
      lbFontSample.Font = CurrentStyle.Font;

      // Border styles keep only a background colour; text colour, alignment and font are disabled
      // for them.
      edTextColor.Enabled = !CurrentStyle.IsBorderStyle;
      lbTextColor.Enabled = edTextColor.Enabled;
      gbAlign.Enabled = !CurrentStyle.IsBorderStyle;
      btFont.Enabled = !CurrentStyle.IsBorderStyle;
      lbFont.Enabled = btFont.Enabled;
      lbFontProps.Enabled = btFont.Enabled;
      lbFontSample.Enabled = btFont.Enabled;
    }
    //--------------------------------------------------------------------------
    // Current style
    private ExportStyle CurrentStyle
    {
      // Valid only while a list item is selected; with no selection the index is -1 and is passed
      // straight to the style collection.
      get { return styles[edStyles.SelectedIndex]; }
    }
    //--------------------------------------------------------------------------
    // Обработчик события OnSelectedIndexChanged для списка выбора
    // стилей экспорта.
    private void edStyles_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Every selection change reloads all editors from the newly selected style.
      UpdateStyle();
    }
    //--------------------------------------------------------------------------
    // Обработчик события OnEditValueChanged для редакторов цвета.
    private void edColor_EditValueChanged(object sender, System.EventArgs e)
    {
      // Both colour editors share this handler, so anything other than the background editor is
      // treated as the text colour.
      if (sender == edBkColor)
      {
        if (!updatingStyle)
          CurrentStyle.BackColor = edBkColor.Color;
        // The sample is repainted even while loading, so it always shows the colours now in the
        // editors.
        lbFontSample.BackColor = edBkColor.Color;
      }
      else
      {
        if (!updatingStyle)
          CurrentStyle.ForeColor = edTextColor.Color;
        lbFontSample.ForeColor = edTextColor.Color;
      }
    }
    //--------------------------------------------------------------------------
    // Обработчик события OnClick для кнопки свойств шрифта.
    private void btFont_Click(object sender, System.EventArgs e)
    {
      // The dialog starts from the current style font and changes nothing unless the user confirms
      // with OK.
      using (System.Windows.Forms.FontDialog dialog = new System.Windows.Forms.FontDialog())
      {
        dialog.Font = CurrentStyle.Font;
        if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
        {
          // The style, the font description label and the sample are updated together, so they
          // never show different fonts.
          CurrentStyle.Font = dialog.Font;
          lbFontProps.Text = CurrentStyle.FontOptions;
          lbFontSample.Font = dialog.Font;
        }
      }
    }
    //--------------------------------------------------------------------------
    // Обработчик события CheckedChanged для радиокнопок выравнивания содержимого
    // ячеек.
    private void btnAlign_CheckedChanged(object sender, System.EventArgs e)
    {
      // Checking the buttons while a style loads raises this event, so it must not run before a
      // style is available.
      if (updatingStyle || CurrentStyle == null)
        return;

      // Each switch fires for the button being unchecked too; only the newly checked one sets the
      // alignment.
      if (!((System.Windows.Forms.RadioButton)sender).Checked)
        return;

      // Any sender other than btCenter or btLeft sets Far, so btRight is the fallback case.
      if (sender == btCenter)
        CurrentStyle.HorzAlignment = DevExpress.Utils.HorzAlignment.Center;
      else if (sender == btLeft)
        CurrentStyle.HorzAlignment = DevExpress.Utils.HorzAlignment.Near;
      else
        CurrentStyle.HorzAlignment = DevExpress.Utils.HorzAlignment.Far;
    }
    //---------------------------------------------------------------------
    // Localization
    //--------------------------------------------------------------------------
    // Localizes all text strings and controls properties
    private void InitializeLocalization()
    {
      // lbLine and edStyles get no text here, and lbFontProps is filled from the style by
      // UpdateStyle.
      lbBkColor.Text = WizardsRes.ExportOptionsControl_lbBkColorText;
      lbTextColor.Text = WizardsRes.ExportOptionsControl_lbTextColorText;
      btLeft.Text = WizardsRes.ExportOptionsControl_btLeftText;
      btCenter.Text = WizardsRes.ExportOptionsControl_btCenterText;
      btRight.Text = WizardsRes.ExportOptionsControl_btRightText;
      lbStyleName.Text = WizardsRes.ExportOptionsControl_lbStyleNameText;
      btFont.Text = WizardsRes.ExportOptionsControl_btFontText;
      lbFont.Text = WizardsRes.ExportOptionsControl_lbFontText;
      lbFontSample.Text = WizardsRes.ExportOptionsControl_lbFontSampleText;
      gbAlign.Text = WizardsRes.ExportOptionsControl_gbAlignText;
    }
    //--------------------------------------------------------------------------
    private void InitializeComponent()
    {
        this.edBkColor = new DevExpress.XtraEditors.ColorEdit();
        this.lbBkColor = new System.Windows.Forms.Label();
        this.lbTextColor = new System.Windows.Forms.Label();
        this.edTextColor = new DevExpress.XtraEditors.ColorEdit();
        this.btLeft = new System.Windows.Forms.RadioButton();
        this.btCenter = new System.Windows.Forms.RadioButton();
        this.btRight = new System.Windows.Forms.RadioButton();
        this.edStyles = new System.Windows.Forms.ComboBox();
        this.lbStyleName = new System.Windows.Forms.Label();
        this.lbLine = new System.Windows.Forms.Label();
        this.lbFontProps = new System.Windows.Forms.Label();
        this.btFont = new System.Windows.Forms.Button();
        this.lbFont = new System.Windows.Forms.Label();
        this.lbFontSample = new System.Windows.Forms.Label();
        this.gbAlign = new System.Windows.Forms.GroupBox();
        ((System.ComponentModel.ISupportInitialize)(this.edBkColor.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.edTextColor.Properties)).BeginInit();
        this.gbAlign.SuspendLayout();
        this.SuspendLayout();
        // 
        // edBkColor
        // 
        this.edBkColor.EditValue = System.Drawing.Color.Empty;
        this.edBkColor.Location = new System.Drawing.Point(16, 74);
        this.edBkColor.Name = "edBkColor";
        this.edBkColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.edBkColor.Size = new System.Drawing.Size(193, 22);
        this.edBkColor.TabIndex = 3;
        this.edBkColor.EditValueChanged += new System.EventHandler(this.edColor_EditValueChanged);
        // 
        // lbBkColor
        // 
        this.lbBkColor.AutoSize = true;
        this.lbBkColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbBkColor.Location = new System.Drawing.Point(16, 56);
        this.lbBkColor.Name = "lbBkColor";
        this.lbBkColor.Size = new System.Drawing.Size(95, 14);
        this.lbBkColor.TabIndex = 2;
        // 
        // lbTextColor
        // 
        this.lbTextColor.AutoSize = true;
        this.lbTextColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbTextColor.Location = new System.Drawing.Point(16, 104);
        this.lbTextColor.Name = "lbTextColor";
        this.lbTextColor.Size = new System.Drawing.Size(58, 14);
        this.lbTextColor.TabIndex = 4;
        // 
        // edTextColor
        // 
        this.edTextColor.EditValue = System.Drawing.Color.Empty;
        this.edTextColor.Location = new System.Drawing.Point(16, 122);
        this.edTextColor.Name = "edTextColor";
        this.edTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.edTextColor.Size = new System.Drawing.Size(193, 22);
        this.edTextColor.TabIndex = 5;
        this.edTextColor.EditValueChanged += new System.EventHandler(this.edColor_EditValueChanged);
        // 
        // btLeft
        // 
        this.btLeft.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.btLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btLeft.Location = new System.Drawing.Point(24, 19);
        this.btLeft.Name = "btLeft";
        this.btLeft.Size = new System.Drawing.Size(200, 24);
        this.btLeft.TabIndex = 9;
        this.btLeft.CheckedChanged += new System.EventHandler(this.btnAlign_CheckedChanged);
        // 
        // btCenter
        // 
        this.btCenter.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.btCenter.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btCenter.Location = new System.Drawing.Point(24, 43);
        this.btCenter.Name = "btCenter";
        this.btCenter.Size = new System.Drawing.Size(200, 24);
        this.btCenter.TabIndex = 10;
        this.btCenter.CheckedChanged += new System.EventHandler(this.btnAlign_CheckedChanged);
        // 
        // btRight
        // 
        this.btRight.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.btRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btRight.Location = new System.Drawing.Point(24, 67);
        this.btRight.Name = "btRight";
        this.btRight.Size = new System.Drawing.Size(200, 24);
        this.btRight.TabIndex = 11;
        this.btRight.CheckedChanged += new System.EventHandler(this.btnAlign_CheckedChanged);
        // 
        // edStyles
        // 
        this.edStyles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.edStyles.Location = new System.Drawing.Point(90, 16);
        this.edStyles.Name = "edStyles";
        this.edStyles.Size = new System.Drawing.Size(209, 21);
        this.edStyles.TabIndex = 1;
        this.edStyles.SelectedIndexChanged += new System.EventHandler(this.edStyles_SelectedIndexChanged);
        // 
        // lbStyleName
        // 
        this.lbStyleName.AutoSize = true;
        this.lbStyleName.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbStyleName.Location = new System.Drawing.Point(15, 19);
        this.lbStyleName.Name = "lbStyleName";
        this.lbStyleName.Size = new System.Drawing.Size(64, 14);
        this.lbStyleName.TabIndex = 0;
        // 
        // lbLine
        // 
        this.lbLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.lbLine.Location = new System.Drawing.Point(17, 48);
        this.lbLine.Name = "lbLine";
        this.lbLine.Size = new System.Drawing.Size(462, 2);
        this.lbLine.TabIndex = 12;
        // 
        // lbFontProps
        // 
        this.lbFontProps.AutoSize = true;
        this.lbFontProps.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbFontProps.Location = new System.Drawing.Point(128, 166);
        this.lbFontProps.Name = "lbFontProps";
        this.lbFontProps.Size = new System.Drawing.Size(350, 14);
        this.lbFontProps.TabIndex = 13;
        // 
        // btFont
        // 
        this.btFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btFont.Location = new System.Drawing.Point(16, 160);
        this.btFont.Name = "btFont";
        this.btFont.Size = new System.Drawing.Size(90, 25);
        this.btFont.TabIndex = 7;
        this.btFont.Click += new System.EventHandler(this.btFont_Click);
        // 
        // lbFont
        // 
        this.lbFont.AutoSize = true;
        this.lbFont.Location = new System.Drawing.Point(17, 194);
        this.lbFont.Name = "lbFont";
        this.lbFont.Size = new System.Drawing.Size(45, 14);
        this.lbFont.TabIndex = 16;
        // 
        // lbFontSample
        // 
        this.lbFontSample.BackColor = System.Drawing.SystemColors.Window;
        this.lbFontSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.lbFontSample.Location = new System.Drawing.Point(16, 212);
        this.lbFontSample.Name = "lbFontSample";
        this.lbFontSample.Size = new System.Drawing.Size(462, 41);
        this.lbFontSample.TabIndex = 17;
        this.lbFontSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // gbAlign
        // 
        this.gbAlign.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btRight,
            this.btCenter,
            this.btLeft});
        this.gbAlign.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.gbAlign.Location = new System.Drawing.Point(232, 56);
        this.gbAlign.Name = "gbAlign";
        this.gbAlign.Size = new System.Drawing.Size(247, 97);
        this.gbAlign.TabIndex = 6;
        this.gbAlign.TabStop = false;
        // 
        // ExportOptionsControl
        // 
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbFontSample,
            this.lbFont,
            this.btFont,
            this.gbAlign,
            this.lbFontProps,
            this.lbLine,
            this.edStyles,
            this.lbStyleName,
            this.edBkColor,
            this.lbBkColor,
            this.edTextColor,
            this.lbTextColor});
        this.DockPadding.All = 8;
        this.Location = new System.Drawing.Point(0, 72);
        this.Name = "ExportOptionsControl";
        this.Size = new System.Drawing.Size(495, 268);
        ((System.ComponentModel.ISupportInitialize)(this.edBkColor.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.edTextColor.Properties)).EndInit();
        this.gbAlign.ResumeLayout(false);
        this.ResumeLayout(false);

    }
  }
}
