/*
 * Options page that mirrors five boolean OptionService properties in five checkboxes. Two of them
 * are general output settings, and three are SQL log flags shown under their own heading.
 * LoadToControls copies each property into its checkbox, and ApplyChanges copies each checkbox
 * back into the same property. Both methods cast ServiceManager.Options to the concrete
 * OptionService to reach these typed properties. The constructor creates the controls first, then
 * assigns their resource texts, then sets the inherited id and position.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using System.Resources;

namespace JallaRel.DbTools
{
  public class EnvOutputOptions : BaseOptionsControl
  {
    private System.Windows.Forms.Label lbSettings;
    private System.Windows.Forms.Label lbSettingsPan;
    private System.Windows.Forms.CheckBox chkShowEventTime;
    private System.Windows.Forms.CheckBox chkTextDataView;
    private System.Windows.Forms.Label lbSqlLog;
    private System.Windows.Forms.Label lbSqlLogPan;
    private System.Windows.Forms.CheckBox chkSchemaObjects;
    private System.Windows.Forms.CheckBox chkSqlDocument;
    private System.Windows.Forms.CheckBox chkInternalOperations;
    private System.ComponentModel.IContainer components = null;

    public EnvOutputOptions()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // This must follow InitializeComponent, since the controls it labels are created there.
      InitializeTexts();

		  id = ConfigRes.OptionPageOutput;
      position = 2;
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    public override void LoadToControls()
    {
      // This cast throws InvalidCastException if ServiceManager.Options holds any object other
      // than an OptionService.
      OptionService srvOptions = (OptionService)ServiceManager.Options;
      
      chkTextDataView.Checked = srvOptions.TextDataViewMode;
      chkShowEventTime.Checked = srvOptions.ShowEventTime;

      // Each SQL log checkbox maps to exactly one SqlLog property. Adding another flag needs
      // matching lines here, in ApplyChanges, in InitializeComponent and in InitializeTexts.
      chkSchemaObjects.Checked = srvOptions.SqlLogSchemaObjectEditor;
      chkSqlDocument.Checked = srvOptions.SqlLogSqlDocument;
      chkInternalOperations.Checked = srvOptions.SqlLogInternalOperation;
    }

    public override void ApplyChanges()
    {
      OptionService srvOptions = (OptionService)ServiceManager.Options;

      // These are the same pairs as in LoadToControls, in reverse. Every checkbox state is written
      // back, whether or not the user changed it.
      srvOptions.TextDataViewMode = chkTextDataView.Checked;
      srvOptions.ShowEventTime = chkShowEventTime.Checked;

      srvOptions.SqlLogSchemaObjectEditor = chkSchemaObjects.Checked;
      srvOptions.SqlLogSqlDocument = chkSqlDocument.Checked;
      srvOptions.SqlLogInternalOperation = chkInternalOperations.Checked;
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
      this.chkShowEventTime = new System.Windows.Forms.CheckBox();
      this.chkTextDataView = new System.Windows.Forms.CheckBox();
      this.lbSqlLog = new System.Windows.Forms.Label();
      this.lbSqlLogPan = new System.Windows.Forms.Label();
      this.chkSchemaObjects = new System.Windows.Forms.CheckBox();
      this.chkSqlDocument = new System.Windows.Forms.CheckBox();
      this.chkInternalOperations = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lbSettings
      // 
      this.lbSettings.AutoSize = true;
      this.lbSettings.Location = new System.Drawing.Point(8, 0);
      this.lbSettings.Name = "lbSettings";
      this.lbSettings.Size = new System.Drawing.Size(45, 16);
      this.lbSettings.TabIndex = 0;
      // 
      // lbSettingsPan
      // 
      this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
      this.lbSettingsPan.Name = "lbSettingsPan";
      this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
      this.lbSettingsPan.TabIndex = 1;
      // 
      // chkShowEventTime
      // 
      this.chkShowEventTime.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkShowEventTime.Location = new System.Drawing.Point(16, 45);
      this.chkShowEventTime.Name = "chkShowEventTime";
      this.chkShowEventTime.Size = new System.Drawing.Size(300, 18);
      this.chkShowEventTime.TabIndex = 3;
      // 
      // chkTextDataView
      // 
      this.chkTextDataView.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkTextDataView.Location = new System.Drawing.Point(16, 24);
      this.chkTextDataView.Name = "chkTextDataView";
      this.chkTextDataView.Size = new System.Drawing.Size(380, 18);
      this.chkTextDataView.TabIndex = 2;
      // 
      // lbSqlLog
      // 
      this.lbSqlLog.AutoSize = true;
      this.lbSqlLog.Location = new System.Drawing.Point(8, 78);
      this.lbSqlLog.Name = "lbSqlLog";
      this.lbSqlLog.Size = new System.Drawing.Size(45, 16);
      this.lbSqlLog.TabIndex = 4;
      // 
      // lbSqlLogPan
      // 
      this.lbSqlLogPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lbSqlLogPan.Location = new System.Drawing.Point(52, 84);
      this.lbSqlLogPan.Name = "lbSqlLogPan";
      this.lbSqlLogPan.Size = new System.Drawing.Size(352, 2);
      this.lbSqlLogPan.TabIndex = 5;
      // 
      // chkSchemaObjects
      // 
      this.chkSchemaObjects.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkSchemaObjects.Location = new System.Drawing.Point(16, 102);
      this.chkSchemaObjects.Name = "chkSchemaObjects";
      this.chkSchemaObjects.Size = new System.Drawing.Size(300, 18);
      this.chkSchemaObjects.TabIndex = 6;
      // 
      // chkSqlDocument
      // 
      this.chkSqlDocument.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkSqlDocument.Location = new System.Drawing.Point(16, 123);
      this.chkSqlDocument.Name = "chkSqlDocument";
      this.chkSqlDocument.Size = new System.Drawing.Size(300, 18);
      this.chkSqlDocument.TabIndex = 7;
      // 
      // chkInternalOperations
      // 
      this.chkInternalOperations.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkInternalOperations.Location = new System.Drawing.Point(16, 144);
      this.chkInternalOperations.Name = "chkInternalOperations";
      this.chkInternalOperations.Size = new System.Drawing.Size(300, 18);
      this.chkInternalOperations.TabIndex = 8;
      // 
      // EnvOutputOptions
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.chkShowEventTime,
                                                                   this.chkTextDataView,
                                                                   this.lbSettings,
                                                                   this.lbSettingsPan,
                                                                   this.lbSqlLog,
                                                                   this.lbSqlLogPan,
                                                                   this.chkSchemaObjects,
                                                                   this.chkSqlDocument,
                                                                   this.chkInternalOperations});
      this.Name = "EnvOutputOptions";
      this.Size = new System.Drawing.Size(428, 307);
      this.ResumeLayout(false);

    }
    #endregion

    void InitializeTexts()
    {
      // lbSettingsPan and lbSqlLogPan get no text here. InitializeComponent sizes them 2 pixels
      // high with a 3D border, so they only draw separator lines beside the headings.
      lbSqlLog.Text = 
        OptionsRes.EnvOutputOptions_lbSqlLogText;
      chkSchemaObjects.Text = 
        OptionsRes.EnvOutputOptions_chkSchemaObjectsText;
      chkSqlDocument.Text = 
        OptionsRes.EnvOutputOptions_chkSqlDocumentText;
      chkInternalOperations.Text = 
        OptionsRes.EnvOutputOptions_chkInternalOperationsText;
      chkShowEventTime.Text = 
        OptionsRes.EnvOutputOptions_chkShowEventTimeText;
      chkTextDataView.Text = 
        OptionsRes.EnvOutputOptions_chkTextDataViewText;
			lbSettings.Text = 
				OptionsRes.EnvOutputOptions_lbSettingsText;
    }
  }
}
