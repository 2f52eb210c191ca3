/*
 * Options page for a single on/off setting. LoadToControls reads the "DynamicHelpEnabled" value
 * from ServiceManager.Options into the checkbox, and ApplyChanges writes the checkbox state back
 * under the same key. The constructor builds the controls, then fills in their localized texts,
 * then sets the inherited id and position fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using System.Resources;

namespace JallaRel.DbTools
{
  public class EnvHelpOptions : BaseOptionsControl
  {
    protected System.Windows.Forms.Label lbSettings;
    private System.Windows.Forms.CheckBox cbDynamicHelpEnabled;
    protected System.Windows.Forms.Label lbSettingsPan;
    private System.ComponentModel.IContainer components = null;

    public EnvHelpOptions()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // InitializeTexts has to run after InitializeComponent, because the label and checkbox
      // fields stay null until InitializeComponent creates them.
      InitializeTexts();
      
      id = ConfigRes.OptionPageDynamicHelp;
      position = 1;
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
      // The cast unboxes the stored object, so it throws if the value under this key is null or is
      // not a bool.
      cbDynamicHelpEnabled.Checked = 
        (bool)ServiceManager.Options.GetValue("DynamicHelpEnabled");
    }

    public override void ApplyChanges()
    {
      // The key string must match the one in LoadToControls, or the saved value will not be read
      // back.
      ServiceManager.Options.SetValue(
        "DynamicHelpEnabled",cbDynamicHelpEnabled.Checked);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbSettings = new System.Windows.Forms.Label();
      this.cbDynamicHelpEnabled = new System.Windows.Forms.CheckBox();
      this.lbSettingsPan = new System.Windows.Forms.Label();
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
      this.lbSettingsPan.TabIndex = 2;
      // 
      // cbDynamicHelpEnabled
      // 
      this.cbDynamicHelpEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.cbDynamicHelpEnabled.Location = new System.Drawing.Point(16, 16);
      this.cbDynamicHelpEnabled.Name = "cbDynamicHelpEnabled";
      this.cbDynamicHelpEnabled.Size = new System.Drawing.Size(300, 24);
      this.cbDynamicHelpEnabled.TabIndex = 1;
      // 
      // EnvHelpOptions
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.cbDynamicHelpEnabled,
                                                                   this.lbSettings,
                                                                   this.lbSettingsPan});
      this.Name = "EnvHelpOptions";
      this.Size = new System.Drawing.Size(428, 307);
      this.ResumeLayout(false);

    }
    #endregion

    void InitializeTexts()
    {
			cbDynamicHelpEnabled.Text = 
				OptionsRes.EnvHelpOptions_cbDynamicHelpEnabledText;
			lbSettings.Text = 
				OptionsRes.EnvHelpOptions_lbSettingsText;
    }
  }
}
