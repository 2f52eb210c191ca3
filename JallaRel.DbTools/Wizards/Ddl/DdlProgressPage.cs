/*
 * Progress page for DDL generation. LoadState subscribes ProgressListener to the wizard's Progress
 * event and SaveState detaches it. Each event moves the bar, whose range is set to 0 to 100, and
 * replaces the status text when a message comes with it. The wait cursor is set once in the
 * constructor.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;

#endregion Using directives

namespace JallaRel.DbTools.Wizards.Ddl
{
    /// <summary>
    /// Summary description for ProgressPage.
    /// </summary>
    public class DdlProgressPage : ScalableControl, IWizardPage
    {
        #region Constructors/Destructors

        public DdlProgressPage()
        {
            InitializeComponent();
            InitializeResources();

            this.Cursor = Cursors.WaitCursor;
        }

        #endregion Constructors/Destructors

        #region Events

        // CanContinueChanged
        public new event EventHandler CanContinueChanged;

        // Raises the CanContinueChanged event.
        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (CanContinueChanged != null)
            {
                CanContinueChanged(this, e);
            }
        }

        // ImmediateChanges
        public event EventHandler ImmediateChanges;

        // Raises the ImmediateChanges event.
        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (ImmediateChanges != null)
            {
                ImmediateChanges(this, e);
            }
        }
        #endregion Events

        #region IWizardPage implementation

        public string Caption
        {
            get { return SR.DdlProgressPage_Caption; }
        }

        public string Description
        {
            get { return SR.DdlProgressPage_Description; }
        }

        public string HelpKeyword
        {
            get { return CommonHelpKeywords.DdlProgressPage; }
        }

        public bool CanContinue
        {
            get { return this.canContinue; }
        }

        #endregion IWizardPage implementation

        #region IWizardPage methods implementation

        public void LoadState(IWizard wizard)
        {
            // Every LoadState adds a handler, so each visit needs a matching SaveState, or updates
            // arrive more than once.
            wizard.Progress += new WizardProgressEventHandler(ProgressListener);
        }

        public void SaveState(IWizard wizard)
        {
            // Detaching with a new delegate works because delegates for the same method and
            // instance compare equal.
            wizard.Progress -= new WizardProgressEventHandler(ProgressListener);
        }

        public void LoadFromXml(System.Xml.XmlTextReader reader)
        {
        }

        public void SaveToXml(System.Xml.XmlTextWriter writer)
        {
        }

        #endregion IWizardPage methods implementation

        #region Private members

        System.Windows.Forms.Label lbStatus;
        System.Windows.Forms.Label lbStatusText;
        ProgressBarControl progressBar;

        /// <summary>
        /// Starts true and is what CanContinue reports.
        /// </summary>
        private bool canContinue = true;

        private void InitializeComponent()
        {
            this.lbStatus = new System.Windows.Forms.Label();
            this.lbStatusText = new System.Windows.Forms.Label();
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            // 
            // lbStatus
            // 
            this.lbStatus.AutoSize = true;
            this.lbStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbStatus.Location = new System.Drawing.Point(43, 72);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(39, 14);
            this.lbStatus.TabIndex = 0;
            // 
            // lbStatusText
            // 
            this.lbStatusText.AutoSize = true;
            this.lbStatusText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbStatusText.Location = new System.Drawing.Point(175, 72);
            this.lbStatusText.Name = "lbStatusText";
            this.lbStatusText.Size = new System.Drawing.Size(67, 14);
            this.lbStatusText.TabIndex = 1;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(43, 89);
            this.progressBar.Name = "progressBar";
            this.progressBar.Properties.Maximum = 100;
            this.progressBar.Properties.Minimum = 0;
            this.progressBar.Size = new System.Drawing.Size(402, 14);
            this.progressBar.TabIndex = 2;
            this.progressBar.TabStop = false;
            this.Controls.AddRange(
                new System.Windows.Forms.Control[] { this.progressBar, this.lbStatusText, this.lbStatus });
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "RestoreProgressPage";
            this.Size = new System.Drawing.Size(488, 344);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private void InitializeResources()
        {
            this.lbStatus.Text = WizardsRes.DdlProgressPage_lbStatusText;
        }

        private void ProgressListener(object sender, WizardProgressEventArgs args)
        {
            progressBar.Position = args.Position;

            // An empty message keeps the previous status text, so an event can update only the
            // position.
            if (args.Message != string.Empty)
            {
                lbStatusText.Text = args.Message;
            }
            // DoEvents pumps pending window messages so the bar and label repaint between progress
            // events.
            Application.DoEvents();
        }

        private void SetCanContinue(bool value)
        {
            if (this.canContinue != value)
            {
                this.canContinue = value;
                this.OnCanContinueChanged(EventArgs.Empty);
            }
        }

        #endregion Private members

    }
}
