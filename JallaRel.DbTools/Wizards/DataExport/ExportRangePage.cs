/*
 * Lets the user choose which rows of the export grid get exported: all rows, the rows selected in
 * the source view, or a skip/count range. It also takes a template file path. LoadState fills the
 * choices from the wizard's views, but only on the first visit. SaveState turns the choice into a
 * selection on ExportView and passes the template path to the wizard. LoadFromXml and SaveToXml
 * store the same choice in a RangeOptions element.
 */
namespace JallaRel.DbTools.Wizards.DataExport
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using JallaRel.DbTools.Controls;
  using System.IO;
  using System.Xml;
  using DevExpress.XtraEditors.Repository;
  using JallaRel.DbTools.Utils;
    using JallaRel.DbTools;

  public class ExportRangePage : ScalableControl,IWizardPage
  {
    private Label lbStart;
    private RadioButton btAll;
    private RadioButton btSelected;
    private RadioButton btRange;
    private TextBox edTempFile;
    private Button btTempFile;
    private Label lbTemplate;
    private DevExpress.XtraEditors.SpinEdit edSkip;
    private DevExpress.XtraEditors.SpinEdit edCount;
    private Label lbCount;


    /// <summary>
    /// Cleared after the first LoadState, so returning to this page keeps the user's edits instead
    /// of resetting them.
    /// </summary>
    private bool firstLoad = true;

    public ExportRangePage()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Runs after InitializeComponent because it sets text on controls that method creates.
      InitTextByResources();

      WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    }

    #region IWizardPage Members

    public string Caption
    {
      get {return SR.ExportRangePage_Caption;}
    }

    public string Description
    {
      get {return SR.ExportRangePage_Description;}
    }

    public string HelpKeyword
    {
      get {return CommonHelpKeywords.ExportRangePage; }
    }

    public bool CanContinue
    {
      get {return true;}
    }

    public event EventHandler CanContinueChanged;
    public event EventHandler ImmediateChanges;

    public void LoadState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      if (firstLoad)
      {
        // With no selection in the source view, "selected" cannot be offered. Otherwise one
        // selected row or fewer still defaults to all rows; for example, 3 selected rows preselect
        // btSelected.
        if (exportWizard.SrcView.GetSelectedRows() == null)
        {
          btAll.Checked = true;
          btSelected.Enabled = false;
        }
        else
          btAll.Checked = (exportWizard.SrcView.GetSelectedRows().Length <= 1);
        btSelected.Checked = !btAll.Checked;
        btRange.Checked = false;

        // Skip is a zero-based start row and count is a row count, so with 10 rows skip goes from
        // 0 to 9 and count from 0 to 10. An empty view pins both to 0.
        edSkip.Properties.MaxValue = exportWizard.ExportView.RowCount > 0 ? exportWizard.ExportView.RowCount - 1 : 0;
        edSkip.Properties.MinValue = 0;

        edCount.Properties.MaxValue = exportWizard.ExportView.RowCount;
        edCount.Properties.MinValue = 0;

        // Called directly because setting Checked to its current value raises no CheckedChanged,
        // and the spin editors' enabled state must still match btRange.
        btRange_CheckedChanged(null, EventArgs.Empty);
        firstLoad = false;
      }
    }

    public void SaveState(IWizard wizard)
    {
      DataExportWizard exportWizard = wizard as DataExportWizard;
      if (exportWizard == null)
        return;

      // SaveState can run on every page exit, so an earlier selection is cleared before the new
      // one is built.
      exportWizard.ExportView.ClearSelection();

      // Set range
      if (btAll.Checked)
        exportWizard.ExportView.SelectAll();
      else if (btSelected.Checked)
      {
        // Row handles from SrcView are passed unchanged to ExportView.
        foreach (int selectedRow in exportWizard.SrcView.GetSelectedRows())
        {
          exportWizard.ExportView.SelectRow(selectedRow);
        }
      }
      else if (btRange.Checked)
      {
        // The last row is inclusive. Skip 5 and count 3 selects rows 5 to 7. A count of 0, or one
        // that runs past the end (skip 5 and count 10 with 10 rows gives 14), is clamped to the
        // last row, 9.
        int ToRow = (int)this.edSkip.Value + (int)this.edCount.Value - 1;
        if (this.edCount.Value == 0 || ToRow >= exportWizard.ExportView.RowCount)
          ToRow = exportWizard.ExportView.RowCount - 1;
        exportWizard.ExportView.SelectRange((int)this.edSkip.Value, ToRow);        
      }

      // Save template to wizard
      wizard.SaveTemplate(edTempFile.Text);
    }
    #endregion

    public void LoadFromXml(XmlTextReader reader)
    {
      // Read advances first, so the reader must sit just before the RangeOptions element.
      if (!reader.Read() || reader.Name != "RangeOptions")
        throw new ArgumentException("Fourth subitem of Root element must be 'RangeOptions'");

      string type = reader.GetAttribute("type");
      switch(type)
      {
        case "all":
          btAll.Checked = true;
          break;
        case "selected":
          btSelected.Checked = true;
          break;
        case "range":
          btRange.Checked = true;
          break;
        default:
          throw new ArgumentException("'RangeOptions' element must have attribute 'type' with one of following values:\n\tall\n\tselected\n\trange");
      }

      // Skip and count are read only for a range. A missing attribute makes Decimal.Parse throw.
      if (btRange.Checked)
      {
        edSkip.Value = Decimal.Parse(reader.GetAttribute("skip"), System.Globalization.NumberStyles.Integer);
        edCount.Value = Decimal.Parse(reader.GetAttribute("count"), System.Globalization.NumberStyles.Integer);
      }
    }

    public void SaveToXml(XmlTextWriter writer)
    {
      string type;
      // If neither "all" nor "selected" is checked, the page falls back to "range". This mirrors
      // the type values LoadFromXml accepts.
      if (btAll.Checked)
        type = "all";
      else if (btSelected.Checked)
        type = "selected";
      else
        type = "range";

      writer.WriteStartElement("RangeOptions");
      writer.WriteAttributeString("type", type);
      if (btRange.Checked)
      {
        writer.WriteAttributeString("skip", edSkip.Value.ToString("G"));
        writer.WriteAttributeString("count", edCount.Value.ToString("G"));
      }
      writer.WriteEndElement();

      writer.Flush();
    }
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

    private void InitializeComponent()
    {
      this.lbStart = new System.Windows.Forms.Label();
      this.btAll = new System.Windows.Forms.RadioButton();
      this.btSelected = new System.Windows.Forms.RadioButton();
      this.btRange = new System.Windows.Forms.RadioButton();
      this.lbCount = new System.Windows.Forms.Label();
      this.edTempFile = new System.Windows.Forms.TextBox();
      this.btTempFile = new System.Windows.Forms.Button();
      this.lbTemplate = new System.Windows.Forms.Label();
      this.edSkip = new DevExpress.XtraEditors.SpinEdit();
      this.edCount = new DevExpress.XtraEditors.SpinEdit();
      ((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // lbStart
      // 
      this.lbStart.AutoSize = true;
      this.lbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbStart.Location = new System.Drawing.Point(48, 140);
      this.lbStart.Name = "lbStart";
      this.lbStart.Size = new System.Drawing.Size(59, 14);
      this.lbStart.TabIndex = 3;
      // 
      // btAll
      // 
      this.btAll.Checked = true;
      this.btAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btAll.Location = new System.Drawing.Point(24, 24);
      this.btAll.Name = "btAll";
      this.btAll.Size = new System.Drawing.Size(360, 24);
      this.btAll.TabIndex = 0;
      this.btAll.TabStop = true;
      this.btAll.CheckedChanged += new System.EventHandler(this.btRange_CheckedChanged);
      // 
      // btSelected
      // 
      this.btSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btSelected.Location = new System.Drawing.Point(24, 64);
      this.btSelected.Name = "btSelected";
      this.btSelected.Size = new System.Drawing.Size(360, 24);
      this.btSelected.TabIndex = 1;
      this.btSelected.CheckedChanged += new System.EventHandler(this.btRange_CheckedChanged);
      // 
      // btRange
      // 
      this.btRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btRange.Location = new System.Drawing.Point(24, 104);
      this.btRange.Name = "btRange";
      this.btRange.Size = new System.Drawing.Size(360, 24);
      this.btRange.TabIndex = 2;
      this.btRange.CheckedChanged += new System.EventHandler(this.btRange_CheckedChanged);
      // 
      // lbCount
      // 
      this.lbCount.AutoSize = true;
      this.lbCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbCount.Location = new System.Drawing.Point(216, 140);
      this.lbCount.Name = "lbCount";
      this.lbCount.Size = new System.Drawing.Size(38, 14);
      this.lbCount.TabIndex = 5;
      // 
      // edTempFile
      // 
      this.edTempFile.Location = new System.Drawing.Point(24, 224);
      this.edTempFile.Name = "edTempFile";
      this.edTempFile.Size = new System.Drawing.Size(369, 21);
      this.edTempFile.TabIndex = 8;
      this.edTempFile.Text = "";
      // 
      // btTempFile
      // 
      this.btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btTempFile.Location = new System.Drawing.Point(400, 224);
      this.btTempFile.Name = "btTempFile";
      this.btTempFile.Size = new System.Drawing.Size(73, 21);
      this.btTempFile.TabIndex = 9;
      this.btTempFile.Click += new System.EventHandler(this.btTempFile_Click);
      // 
      // lbTemplate
      // 
      this.lbTemplate.AutoSize = true;
      this.lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbTemplate.Location = new System.Drawing.Point(24, 208);
      this.lbTemplate.Name = "lbTemplate";
      this.lbTemplate.Size = new System.Drawing.Size(186, 14);
      this.lbTemplate.TabIndex = 7;
      // 
      // edSkip
      // 
      this.edSkip.EditValue = new decimal(new int[] {
                                                      0,
                                                      0,
                                                      0,
                                                      0});
      this.edSkip.Location = new System.Drawing.Point(127, 136);
      this.edSkip.Name = "edSkip";
      this.edSkip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                    new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edSkip.Properties.IsFloatValue = false;
      this.edSkip.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Simple;
      this.edSkip.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edSkip.Properties.Mask.EditMask = "N00";
      this.edSkip.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.edSkip.Size = new System.Drawing.Size(73, 22);
      this.edSkip.TabIndex = 4;
      // 
      // edCount
      // 
      this.edCount.EditValue = new decimal(new int[] {
                                                       0,
                                                       0,
                                                       0,
                                                       0});
      this.edCount.Location = new System.Drawing.Point(300, 136);
      this.edCount.Name = "edCount";
      this.edCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                     new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edCount.Properties.IsFloatValue = false;
      this.edCount.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Simple;
      this.edCount.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edCount.Properties.Mask.EditMask = "N00";
      this.edCount.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.edCount.Size = new System.Drawing.Size(73, 22);
      this.edCount.TabIndex = 6;
      // 
      // ExportRangePage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.edCount,
                                                                  this.edSkip,
                                                                  this.edTempFile,
                                                                  this.btTempFile,
                                                                  this.lbTemplate,
                                                                  this.lbCount,
                                                                  this.btRange,
                                                                  this.btSelected,
                                                                  this.btAll,
                                                                  this.lbStart});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ExportRangePage";
      this.Size = new System.Drawing.Size(495, 268);
      ((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).EndInit();
      this.ResumeLayout(false);

    }
    #region Initial methodes
    private void InitTextByResources()
    {   
      this.lbStart.Text = WizardsRes.ExportRangePage_lbStartText;
      this.btAll.Text = WizardsRes.ExportRangePage_btAllText;
      this.btSelected.Text = WizardsRes.ExportRangePage_btSelectedText;
      this.btRange.Text = WizardsRes.ExportRangePage_btRangeText;
      this.lbCount.Text = WizardsRes.ExportRangePage_lbCountText;
      this.btTempFile.Text = WizardsRes.ExportRangePage_btTempFileText;
      this.lbTemplate.Text = WizardsRes.ExportRangePage_lbTemplateText;
    }
    #endregion

    private void btRange_CheckedChanged(object sender, EventArgs e)
    {
      edSkip.Enabled = btRange.Checked;
      edCount.Enabled = btRange.Checked;
    }

    private void btTempFile_Click(object sender, EventArgs e)
    {
      SaveFileDialog save = new SaveFileDialog();
      save.Filter = SR.DateExportFileFilter;
      save.RestoreDirectory = true;
      save.CheckPathExists = true;
      try
      {
        // A text that names an existing folder, or that ends without a file name, opens the dialog
        // in that folder. Otherwise only the file name part is prefilled. If the path is invalid
        // and these calls throw, the error is traced and the dialog opens anyway.
        if (Directory.Exists(edTempFile.Text) || Path.GetFileName(edTempFile.Text).Length == 0)
          save.InitialDirectory = edTempFile.Text;
        else
          save.FileName = Path.GetFileName(edTempFile.Text);
      }
      catch (Exception exc)
      {
        Tracer.WriteException(exc);
      }
      // Choosing an existing file gives no warning. The text box changes only when the dialog
      // returns OK.
      save.OverwritePrompt = false;
      if (save.ShowDialog(this) == DialogResult.OK)
        edTempFile.Text = save.FileName;
    }
  }

}
