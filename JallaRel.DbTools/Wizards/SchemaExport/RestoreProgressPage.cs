/*
 * A wizard page that shows a progress control and forwards the wizard's Progress events to it.
 * LoadState subscribes the handler and SaveState removes it, so the control follows progress only
 * between those two calls. Each LoadState needs a matching SaveState, or a second LoadState adds
 * the handler twice and every event updates the control twice.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data.MySql;

#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Summary description for RestoreProgressPage.
	/// </summary>
	public class RestoreProgressPage : ScalableControl, IWizardPage
	{
		private ProgressControl pbProgress;

		#region IWizardPage

		bool _CanContinue = true;
		public string Caption
		{
			get { return SR.RestoreProgressPage_Caption; }
		}

		public string Description
		{
			get { return SR.ProgressPage_Description; }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.RestoreProgressPage; }
		}

		public bool CanContinue
		{
			get { return _CanContinue; }
		}

		public event EventHandler CanContinueChanged;

		public void LoadState(IWizard wizard)
		{
			wizard.Progress += new WizardProgressEventHandler(this.wizard_Progress);
		}

		public void SaveState(IWizard wizard)
		{
			// Removing a freshly created delegate works because delegates with the same target and
			// method compare equal.
			wizard.Progress -= new WizardProgressEventHandler(this.wizard_Progress);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		public event EventHandler ImmediateChanges;

		#endregion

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
		
		#region Properties

		private void SetCanContinue(bool value)
		{
			if (_CanContinue == value)
				return;

			_CanContinue = value;
			OnCanContinueChanged(EventArgs.Empty);
		}

		#endregion

		#region Constructor

		public RestoreProgressPage()
		{
			InitializeComponent();
			
			// Runs after InitializeComponent because pbProgress only exists once that method has
			// created it.
			pbProgress.CustomizeAppearance(false);
		}

		private void InitializeComponent()
		{
			this.pbProgress = new JallaRel.DbTools.Wizards.SchemaExport.ProgressControl();
			this.SuspendLayout();
			// 
			// pbProgress
			// 
			this.pbProgress.Location = new System.Drawing.Point(33, 75);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(423, 112);
			this.pbProgress.TabIndex = 0;
			// 
			// RestoreProgressPage
			// 
			this.Controls.Add(this.pbProgress);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "RestoreProgressPage";
			this.Size = new System.Drawing.Size(488, 344);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Passes each event's arguments unchanged to the progress control.
		/// </summary>
		private void wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			this.pbProgress.RestoreProgress(e);
		}
		#endregion
	}
}
