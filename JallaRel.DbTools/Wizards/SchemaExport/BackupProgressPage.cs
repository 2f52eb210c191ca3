/*
 * Shows the progress of a schema export inside a wizard by relaying the wizard's Progress events
 * to a ProgressControl. LoadState subscribes the relay handler and SaveState removes it, so
 * progress reaches the control only between those two calls. CanContinue stays true, since nothing
 * on this page ever changes canContinue.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
  public class BackupProgressPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
  {

    #region Variables declaration
    //---------------------------------------------------------------------
    private ProgressControl pbProgress;
    //---------------------------------------------------------------------
    #endregion

    public event EventHandler CanContinueChanged;
    public event EventHandler ImmediateChanges;
    private bool canContinue = true;

    public BackupProgressPage()
    {
      InitializeComponent();
    }

    #region IWizardPage Members

    public string Caption
    {
      get { return SR.BackupProgressPage_Caption; }
    }

    public string Description
    {
      get { return SR.ProgressPage_Description; }
    }

    public string HelpKeyword
    {
      get { return CommonHelpKeywords.BackupProgressPage; }
    }

    public bool CanContinue
    {
      get { return this.canContinue; }
    }

    public void LoadState(IWizard wizard)
    {
      wizard.Progress += new WizardProgressEventHandler(wizard_OnProgress);
    }

    public void SaveState(IWizard wizard)
    {
      // A fresh delegate still removes the one added in LoadState, because delegates compare equal
      // when their target and method match.
      wizard.Progress -= new WizardProgressEventHandler(wizard_OnProgress);
    }

    public void LoadFromXml(XmlTextReader reader)
    {
    }

    public void SaveToXml(XmlTextWriter writer)
    {
    }
    #endregion

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (null != CanContinueChanged)
        CanContinueChanged(this, e);
    }

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (null != ImmediateChanges)
        ImmediateChanges(this, e);
    }

    private void InitializeComponent()
    {
      this.pbProgress = new ProgressControl();
      this.SuspendLayout();
      // 
      // pbProgress
      // 
      this.pbProgress.Location = new System.Drawing.Point(36, 75);
      this.pbProgress.Name = "pbProgress";
      this.pbProgress.Size = new System.Drawing.Size(416, 112);
      this.pbProgress.TabIndex = 0;
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
      this.pbProgress});
      //
      // BackupProgressPage
      //
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "BackupProgressPage";
      this.Size = new System.Drawing.Size(488, 344);
      this.ResumeLayout(false);
    }

    private void wizard_OnProgress(object wizard, WizardProgressEventArgs e)
    {
      // The cast throws InvalidCastException if the wizard raises Progress with any other argument
      // type.
      this.pbProgress.BackupProgress((SchemaExportWizardProgressEventArgs)e);
    }
  }
}
