/*
 * A project-wizard page that shows the progress of the wizard's work. LoadState subscribes to the
 * wizard's Progress event and SaveState unsubscribes. Each event sets the bar position and status
 * message, then pumps pending window messages so the update is painted. CanContinue reflects a
 * completion flag that raises CanContinueChanged only when its value changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System.Runtime.CompilerServices;
using DevExpress.XtraEditors;
using System.Xml;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectProgressPage : ScalableControl, IWizardPage
	{
		private Label lbStatus;
		private Label lbStatusText;
		private ProgressBarControl progressBar;

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#region Properties

		/// <summary>
		/// Starts as true, so CanContinue is true until SetCompleted(false) is called.
		/// </summary>
		private bool progressCompleted = true;

		#endregion

		#region Constructors
		
		public ProjectProgressPage()
		{
			InitializeComponent();
			InitializeCaptions();

			// Shows a wait cursor over the page for its whole lifetime.
			Cursor = Cursors.WaitCursor;
		}

		#endregion

		#region IWizardPage Members

		public string Caption
		{
			get{ return SR.ProjectWizard_ProgressPage_Caption; }
		}

		public string Description
		{
			get{ return SR.ProjectWizard_ProgressPage_Description; }
		}

		public string HelpKeyword
		{
			get{ return CommonHelpKeywords.ProjectProgressPage; }
		}

		public bool CanContinue
		{
			get{ return progressCompleted; }
		}

		public void LoadState(IWizard wizard)
		{
			wizard.Progress += new WizardProgressEventHandler( wizard_Progress );
		}

		public void SaveState(IWizard wizard)
		{
			// Removal works with a new delegate because delegates with the same target and method
			// compare equal.
			wizard.Progress -= new WizardProgressEventHandler( wizard_Progress );
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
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
		#endregion

		#region Methods

		private void SetCompleted(bool completed)
		{
			// Raising the event only on a real change avoids redundant rechecks by listeners.
			if (progressCompleted != completed)
			{
				progressCompleted = completed;
				OnCanContinueChanged(EventArgs.Empty);
			}
		}
		#endregion

		#region Component Designer generated code
		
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
			// 
			// ProjectProgressPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.progressBar,
																		  this.lbStatusText,
																		  this.lbStatus});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectProgressPage";
			this.Size = new System.Drawing.Size(488, 344);
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		
		#endregion

		#region Captions

		private void InitializeCaptions()
		{
			this.lbStatus.Text = WizardsRes.ProjectProgressPage_lbStatusText;
		}

		#endregion

		#region Wizard Events

		private void wizard_Progress(object sender, WizardProgressEventArgs args)
		{
			// The bar's range is 0 to 100, so positions are expected on that scale.
			this.progressBar.Position = args.Position;
			this.lbStatusText.Text = args.Message;

			// Processes pending window messages so the new position and text are painted before
			// the handler returns.
			Application.DoEvents();
		}

		#endregion
	}
}
