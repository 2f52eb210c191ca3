/*
 * Wizard page where the user picks a check mode (quick, medium or extended) and which tables a
 * check covers (all, changed or fast), each as a group of three radio buttons. LoadState copies
 * the wizard's CheckMode and CheckCriteria onto the buttons, and SaveState copies the checked
 * buttons back. The choice is therefore kept on the wizard object, not on the page, between
 * visits. CanContinue is always true, so this page never blocks moving on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlTypes;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;


namespace JallaRel.DbTools.Wizards.TableMaintenance
{
  public class TableMaintenanceCheckPage: ScalableControl, IWizardPage
  {
    
    #region Controls
    
    private GroupBox gbTablesToCheck;
    private RadioButton rbAll;
    private RadioButton rbChanged;
    private RadioButton rbFast;
    private GroupBox gbCheckModes;
    private RadioButton rbExtended;
    private RadioButton rbMedium;
    private RadioButton rbQuick;
    
    #endregion
    
    #region Fields
    
    private System.ComponentModel.Container components = null;
    
    #endregion

    #region Constructors

    /// <summary>
    /// ApplyResources must run after InitializeComponent, because it sets Text on controls that
    /// InitializeComponent creates; before that the fields are null.
    /// </summary>
    public TableMaintenanceCheckPage()
    {
      InitializeComponent();
      ApplyResources();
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
        return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_CheckPage_Caption;
      }
    }

    public string Description 
    {
      get 
      {
        return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_CheckPage_Description;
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
        return HelpKeywords.MaintenanceCheckPage;
      }
    }

    /// <summary>
    /// Casts to TableMaintenanceWizard, so any other IWizard throws InvalidCastException. A
    /// CheckMode other than Quick or Medium selects rbExtended, and a CheckCriteria other than All
    /// or Changed selects rbFast. Checking one button clears the others in its group because they
    /// share a group box parent.
    /// </summary>
    public void LoadState(IWizard wizard)
    {
      TableMaintenanceWizard s = (TableMaintenanceWizard) wizard;
      
      if (s.CheckMode == CheckMode.Quick)
        rbQuick.Checked = true;
      else if (s.CheckMode == CheckMode.Medium)
        rbMedium.Checked = true;
      else
        rbExtended.Checked = true;
      
      if (s.CheckCriteria == CheckCriteria.All)
        rbAll.Checked = true;
      else if (s.CheckCriteria == CheckCriteria.Changed)
        rbChanged.Checked = true;
      else
        rbFast.Checked = true;
    }
        
    /// <summary>
    /// Each group falls through to its last branch when neither earlier button is checked, so
    /// Extended and Changed are what get written back in that case. The criteria tests run in a
    /// different order from LoadState, but with one checked button per group the mapping matches
    /// both ways.
    /// </summary>
    public void SaveState(IWizard wizard) 
    {
      TableMaintenanceWizard s = (TableMaintenanceWizard) wizard;

      // Save check mode     
      if (rbQuick.Checked)
        s.CheckMode = CheckMode.Quick;
      else if (rbMedium.Checked)
        s.CheckMode = CheckMode.Medium;
      else
        s.CheckMode = CheckMode.Extended;

      // Save check criteria
      if (rbAll.Checked)
        s.CheckCriteria = CheckCriteria.All;
      else if (rbFast.Checked)
        s.CheckCriteria = CheckCriteria.Fast;
      else
        s.CheckCriteria = CheckCriteria.Changed;  
    }
    
    /// <summary>
    /// Empty: nothing is read from or written to XML; this page's state travels only through
    /// LoadState and SaveState on the wizard.
    /// </summary>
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

    #region Local methods

    #region InitializeComponent

    /// <summary>
    /// Two 400x112 group boxes are stacked at y=15 and y=143 on a 500x270 page. rbFast and rbMedium
    /// start checked, so each group has a selection even before LoadState runs.
    /// Suspend/ResumeLayout bracket the setup so layout is computed once at the end.
    /// </summary>
    private void InitializeComponent()
    {
      this.gbTablesToCheck = new GroupBox();
      this.rbAll = new RadioButton();
      this.rbChanged = new RadioButton();
      this.rbFast = new RadioButton();
      this.gbCheckModes = new GroupBox();
      this.rbExtended = new RadioButton();
      this.rbMedium = new RadioButton();
      this.rbQuick = new RadioButton();
      this.gbTablesToCheck.SuspendLayout();
      this.gbCheckModes.SuspendLayout();
      this.SuspendLayout();
      //
      // rbAll
      //
      this.rbAll.Location = new Point(16, 24);
      this.rbAll.Name = "rbAll";
      this.rbAll.Size = new System.Drawing.Size(250, 24);
      this.rbAll.TabIndex = 0;
      this.rbAll.FlatStyle = FlatStyle.System;
      //
      // rbChanged
      //
      this.rbChanged.FlatStyle = FlatStyle.System;
      this.rbChanged.Location = new Point(16, 48);
      this.rbChanged.Name = "rbChanged";
      this.rbChanged.Size = new System.Drawing.Size(250, 24);
      this.rbChanged.TabIndex = 1;
      //
      // rbFast
      //
      this.rbFast.Checked = true;
      this.rbFast.FlatStyle = FlatStyle.System;
      this.rbFast.Location = new Point(16, 72);
      this.rbFast.Name = "rbFast";
      this.rbFast.Size = new System.Drawing.Size(250, 24);
      this.rbFast.TabIndex = 2;
      this.rbFast.TabStop = true;
      //
      // gbTablesToCheck
      //
      this.gbTablesToCheck.Controls.Add(this.rbAll);
      this.gbTablesToCheck.Controls.Add(this.rbChanged);
      this.gbTablesToCheck.Controls.Add(this.rbFast);
      this.gbTablesToCheck.Location = new Point(48, 143);
      this.gbTablesToCheck.Name = "gbTablesToCheck";
      this.gbTablesToCheck.Size = new System.Drawing.Size(400, 112);
      this.gbTablesToCheck.TabIndex = 1;
      this.gbTablesToCheck.TabStop = false;
      this.gbTablesToCheck.FlatStyle = FlatStyle.System;
      //
      // gbCheckModes
      //
      this.gbCheckModes.Controls.Add(this.rbExtended);
      this.gbCheckModes.Controls.Add(this.rbMedium);
      this.gbCheckModes.Controls.Add(this.rbQuick);
      this.gbCheckModes.Location = new Point(48, 15);
      this.gbCheckModes.Name = "gbCheckModes";
      this.gbCheckModes.Size = new System.Drawing.Size(400, 112);
      this.gbCheckModes.TabIndex = 0;
      this.gbCheckModes.TabStop = false;
      this.gbCheckModes.FlatStyle = FlatStyle.System;
      //
      // rbExtended
      //
      this.rbExtended.Location = new Point(16, 72);
      this.rbExtended.Name = "rbExtended";
      this.rbExtended.Size = new System.Drawing.Size(200, 24);
      this.rbExtended.TabIndex = 2;
      this.rbExtended.FlatStyle = FlatStyle.System;
      //
      // rbMedium
      //
      this.rbMedium.Checked = true;
      this.rbMedium.Location = new Point(16, 48);
      this.rbMedium.Name = "rbMedium";
      this.rbMedium.Size = new System.Drawing.Size(200, 24);
      this.rbMedium.TabIndex = 1;
      this.rbMedium.TabStop = true;
      this.rbMedium.FlatStyle = FlatStyle.System;
      //
      // rbQuick
      //
      this.rbQuick.Location = new Point(16, 24);
      this.rbQuick.Name = "rbQuick";
      this.rbQuick.Size = new System.Drawing.Size(200, 24);
      this.rbQuick.TabIndex = 0;
      this.rbQuick.FlatStyle = FlatStyle.System;
      //
      // TableMaintenanceCheckPage
      //
      this.Controls.Add(this.gbTablesToCheck);
      this.Controls.Add(this.gbCheckModes);
      this.Location = new Point(0, 72);
      this.Name = "MaintenanceCheckPage";
      this.Size = new System.Drawing.Size(500, 270);
      this.gbTablesToCheck.ResumeLayout(false);
      this.gbCheckModes.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion InitializeComponent

    #region ApplyResources

    /// <summary>
    /// Both group boxes and all six buttons get their captions only here, from MySqlWizardsRes;
    /// InitializeComponent sets no Text.
    /// </summary>
    private void ApplyResources()
    {
      gbTablesToCheck.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_gbTablesToCheckText;
      rbAll.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_rbAllText;
      rbChanged.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_rbChangedText;
      rbFast.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_rbFastText;
      gbCheckModes.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_gbCheckModesText;
      rbExtended.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_rbExtendedText;
      rbMedium.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_rbMediumText;
      rbQuick.Text = MySql.MySqlWizardsRes.TableMaintenanceCheckPage_rbQuickText;
    }

    #endregion ApplyResources

    #endregion
  }
}
