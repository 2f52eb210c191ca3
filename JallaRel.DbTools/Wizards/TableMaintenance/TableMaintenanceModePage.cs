/*
 * Wizard page for choosing one maintenance operation (analyze, check, optimize or repair) and
 * whether to write it to the binary log. Each radio button's Tag holds a Pair of its
 * MaintenanceOperation and a description string. LoadState and the shared CheckedChanged handler
 * scan the page's controls and use these tags to find the matching or checked button, write the
 * choice straight onto the wizard, and show the description. LoadState must run before any control
 * changes, because the handlers dereference the wizard field it sets. SaveState stores the chosen
 * operation in the MySqlOptions option group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlTypes;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using Pair = System.Web.UI.Pair;


namespace JallaRel.DbTools.Wizards.TableMaintenance
{
  public class TableMaintenanceModePage: ScalableControl, IWizardPage
  {

    #region Controls
    
    private Label lbSpan;
    private CheckBox chkNoBinary;
    private RadioButton rbRepair;
    private RadioButton rbCheck;
    private RadioButton rbAnalyze;
    private RadioButton rbOptimize;
    private Label lbDescription;
    
    #endregion
    
    #region Fields
    
    private System.ComponentModel.Container components = null;
    private TableMaintenanceWizard wizard = null;
    
    #endregion

    #region Constructors

    public TableMaintenanceModePage()
    {
      InitializeComponent();
      ApplyResources();

      // Tags must be set before LoadState, which casts the Tag of every RadioButton on the page to
      // Pair. Pair.First is the operation compared with the wizard; Second is the text shown in
      // lbDescription.
      rbAnalyze.Tag = new Pair(MaintenanceOperation.Analyse, MySqlSR.MaintenanceModePage_AnalyzeDescription);
      rbCheck.Tag = new Pair(MaintenanceOperation.Check, MySqlSR.MaintenanceModePage_CheckDescription);
      rbOptimize.Tag = new Pair(MaintenanceOperation.Optimize, MySqlSR.MaintenanceModePage_OptimizeDescription);
      rbRepair.Tag = new Pair(MaintenanceOperation.Repair, MySqlSR.MaintenanceModePage_RepairDescription);
    }

    #endregion Constuctors

    #region Dispose
    
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    #endregion Dispose

    #region IWizardPage implementation

    public string Caption 
    {
      get 
      {
        return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_ModePage_Caption;
      }
    }

    public string Description 
    {
      get 
      {
        return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_ModePage_Description;
      }
    }

    public bool CanContinue 
    {
      get 
      {
        return true;
      }
    }

    public string HelpKeyword 
    {
      get 
      {
        return HelpKeywords.MaintenanceModePage;
      }
    }
    
    /// <summary>
    /// The checkbox is the inverse of WriteBinaryLog: WriteBinaryLog true leaves "no binary"
    /// unchecked. If the matching button was not already checked, checking it also fires
    /// optionsCheckedChanged, which writes the same Operation back and raises ImmediateChanges. If
    /// no button matches, none is checked and lbDescription keeps its old text.
    /// </summary>
    public void LoadState(IWizard wizard) 
    {
      this.wizard = (TableMaintenanceWizard)wizard;
      
      chkNoBinary.Checked = !this.wizard.WriteBinaryLog;
      
      foreach(Control c in Controls)
      {
        if (c is RadioButton)
        {
          if ((MaintenanceOperation)((Pair)c.Tag).First == this.wizard.Operation)
          {
            ((RadioButton)c).Checked = true;
            lbDescription.Text = (string)((Pair)c.Tag).Second;
            break;
          }
        }
      }
    }
        
    /// <summary>
    /// Does not read the buttons, because optionsCheckedChanged has already written Operation to
    /// the wizard; this only copies it into the options group. The cast throws if the MySqlOptions
    /// group is of another type.
    /// </summary>
    public void SaveState(IWizard wizard) 
    {
      MySqlOptionGroup group;
      
      group = (MySqlOptionGroup)ServiceManager.Options.GetOptionGroup("MySqlOptions");

      group.MaintenanceOperation  = ((TableMaintenanceWizard)wizard).Operation;
    }
    
    public void LoadFromXml(System.Xml.XmlTextReader reader) 
    {}

    public void SaveToXml(System.Xml.XmlTextWriter writer) 
    {}

    public event EventHandler CanContinueChanged;
    
    public event EventHandler ImmediateChanges;
    
    #region OnEvents

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
      {
        CanContinueChanged(this, e);
      }
    }
    
    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (ImmediateChanges != null)
      {
        ImmediateChanges(this, e);
      }
    }

    #endregion OnEvents
        
    #endregion

    #region Controls events

    /// <summary>
    /// Switching buttons raises CheckedChanged twice, once for the button losing its check and once
    /// for the one gaining it; the Checked test lets only the second act. The binary-log checkbox
    /// is disabled only when Check is chosen. Example: clicking rbRepair sets Operation to Repair,
    /// shows the repair description and raises ImmediateChanges.
    /// </summary>
    private void optionsCheckedChanged(object sender, EventArgs e)
    {
      if (((RadioButton)sender).Checked)
      {
        chkNoBinary.Enabled = sender != rbCheck;
      
        foreach(Control c in Controls)
        {
          if (c is RadioButton)
          {
            if (((RadioButton)c).Checked)
            {
              wizard.Operation = (MaintenanceOperation)((Pair)c.Tag).First;
              lbDescription.Text = (string)((Pair)c.Tag).Second;
              break;
            }
          }
        }
      
        OnImmediateChanges(e);
      }
    }
    
    /// <summary>
    /// Stores the inverse of the checkbox, so a checked "no binary" box means WriteBinaryLog false.
    /// This needs the wizard field set by LoadState.
    /// </summary>
    private void chkNoBinary_CheckedChanged(object sender, System.EventArgs e)
    {
      wizard.WriteBinaryLog = !chkNoBinary.Checked;
    }
    
    #endregion

    #region Local methods

    #region InitializeComponent

    /// <summary>
    /// No radio button starts checked, so the initial choice comes from LoadState. lbSpan is a
    /// 2-pixel-high label with a 3D border that draws a separator between the buttons and the
    /// description.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbSpan = new Label();
      this.chkNoBinary = new CheckBox();
      this.rbRepair = new RadioButton();
      this.rbCheck = new RadioButton();
      this.rbAnalyze = new RadioButton();
      this.rbOptimize = new RadioButton();
      this.lbDescription = new Label();
      this.SuspendLayout();
      //
      // lbSpan
      //
      this.lbSpan.BorderStyle = BorderStyle.Fixed3D;
      this.lbSpan.Location = new Point(24, 152);
      this.lbSpan.Name = "lbSpan";
      this.lbSpan.Size = new System.Drawing.Size(448, 2);
      this.lbSpan.TabIndex = 5;
      this.lbSpan.FlatStyle = FlatStyle.System;
      //
      // chkNoBinary
      //
      this.chkNoBinary.Location = new Point(16, 232);
      this.chkNoBinary.Name = "chkNoBinary";
      this.chkNoBinary.Size = new System.Drawing.Size(208, 24);
      this.chkNoBinary.TabIndex = 4;
      this.chkNoBinary.FlatStyle = FlatStyle.System;
      this.chkNoBinary.CheckedChanged += new System.EventHandler(this.chkNoBinary_CheckedChanged);
      //
      // rbRepair
      //
      this.rbRepair.Location = new Point(64, 120);
      this.rbRepair.Name = "rbRepair";
      this.rbRepair.Size = new System.Drawing.Size(136, 24);
      this.rbRepair.TabIndex = 3;
      this.rbRepair.FlatStyle = FlatStyle.System;
      this.rbRepair.CheckedChanged += new System.EventHandler(this.optionsCheckedChanged);
      //
      // rbCheck
      //
      this.rbCheck.Location = new Point(64, 56);
      this.rbCheck.Name = "rbCheck";
      this.rbCheck.Size = new System.Drawing.Size(136, 24);
      this.rbCheck.TabIndex = 1;
      this.rbCheck.FlatStyle = FlatStyle.System;
      this.rbCheck.CheckedChanged += new System.EventHandler(this.optionsCheckedChanged);
      //
      // rbAnalyze
      //
      this.rbAnalyze.Location = new Point(64, 24);
      this.rbAnalyze.Name = "rbAnalyze";
      this.rbAnalyze.Size = new System.Drawing.Size(136, 24);
      this.rbAnalyze.TabIndex = 0;
      this.rbAnalyze.FlatStyle = FlatStyle.System;
      this.rbAnalyze.CheckedChanged += new System.EventHandler(this.optionsCheckedChanged);
      //
      // rbOptimize
      //
      this.rbOptimize.Location = new Point(64, 88);
      this.rbOptimize.Name = "rbOptimize";
      this.rbOptimize.Size = new System.Drawing.Size(136, 24);
      this.rbOptimize.TabIndex = 2;
      this.rbOptimize.FlatStyle = FlatStyle.System;
      this.rbOptimize.CheckedChanged += new System.EventHandler(this.optionsCheckedChanged);
      //
      // lbDescription
      //
      this.lbDescription.Location = new Point(80, 168);
      this.lbDescription.Name = "lbDescription";
      this.lbDescription.Size = new System.Drawing.Size(392, 32);
      this.lbDescription.FlatStyle = FlatStyle.System;
      this.lbDescription.TabIndex = 6;
      //
      // TableMaintenanceModePage
      //
      this.Controls.Add(this.lbDescription);
      this.Controls.Add(this.lbSpan);
      this.Controls.Add(this.chkNoBinary);
      this.Controls.Add(this.rbRepair);
      this.Controls.Add(this.rbCheck);
      this.Controls.Add(this.rbAnalyze);
      this.Controls.Add(this.rbOptimize);
      this.Location = new Point(0, 72);
      this.Name = "TableMaintenanceModePage";
      this.Size = new System.Drawing.Size(500, 270);
      this.ResumeLayout(false);
    }

    #endregion InitializeComponent

    #region ApplyResources

    /// <summary>
    /// lbSpan and lbDescription get no text here; lbDescription is filled from the button tags.
    /// </summary>
    private void ApplyResources()
    {
      chkNoBinary.Text = MySql.MySqlWizardsRes.TableMaintenanceModePage_chkNoBinaryText;
      rbRepair.Text = MySql.MySqlWizardsRes.TableMaintenanceModePage_rbRepairText;
      rbCheck.Text = MySql.MySqlWizardsRes.TableMaintenanceModePage_rbCheckText;
      rbAnalyze.Text = MySql.MySqlWizardsRes.TableMaintenanceModePage_rbAnalyzeText;
      rbOptimize.Text = MySql.MySqlWizardsRes.TableMaintenanceModePage_rbOptimizeText;
    }

    #endregion ApplyResources

    #endregion
  }
}
