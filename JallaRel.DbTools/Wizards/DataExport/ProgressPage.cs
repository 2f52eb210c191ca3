/*
 * Implements the wizard page that shows export progress: a status caption, a message label and a
 * progress bar. LoadState subscribes to the wizard's Progress event and SaveState unsubscribes, so
 * updates arrive only while the page is shown. Caption and description come from the constructor,
 * and the page keeps no XML state.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ProgressPage : ScalableControl, IWizardPage
	{
		#region Designer Stuff
		private System.Windows.Forms.Label lbStatus;
		private System.Windows.Forms.Label lbStatusText;

		private DevExpress.XtraEditors.ProgressBarControl progressBar;

		private void InitializeComponent()
		{
			this.lbStatus = new System.Windows.Forms.Label();
			this.lbStatusText = new System.Windows.Forms.Label();
			this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbStatus
			// 
			this.lbStatus.AutoSize = true;
			this.lbStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStatus.Location = new System.Drawing.Point(8, 77);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(39, 14);
			this.lbStatus.TabIndex = 0;
			// 
			// lbStatusText
			// 
			this.lbStatusText.AutoSize = true;
			this.lbStatusText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStatusText.Location = new System.Drawing.Point(64, 77);
			this.lbStatusText.Name = "lbStatusText";
			this.lbStatusText.Size = new System.Drawing.Size(67, 14);
			this.lbStatusText.TabIndex = 1;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 104);
			this.progressBar.Name = "progressBar";
			this.progressBar.Properties.AllowFocused = false;
			this.progressBar.Properties.PercentView = false;
			this.progressBar.Properties.ReadOnly = true;
			this.progressBar.Properties.Step = 1;
			this.progressBar.Size = new System.Drawing.Size(479, 19);
			this.progressBar.TabIndex = 2;
			this.progressBar.TabStop = false;
			// 
			// ProgressPage
			// 
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.lbStatusText);
			this.Controls.Add(this.lbStatus);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProgressPage";
			this.Size = new System.Drawing.Size(495, 268);
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		string caption;
		string description;

		private void Localize()
		{
			lbStatus.Text = WizardsRes.ProgressPage_lbStatusText;
			lbStatusText.Text = WizardsRes.ProgressPage_lbStatusTextText;
		}
		public ProgressPage(string caption, string description)
		{
			InitializeComponent();
			Localize();
			progressBar.Properties.Style = new DevExpress.Utils.ViewStyle("ControlStyle", null, WinUtils.FontTahoma,
				"", DevExpress.Utils.StyleOptions.StyleEnabled,
				true, false, false, DevExpress.Utils.HorzAlignment.Center,
				DevExpress.Utils.VertAlignment.Center, null,
				System.Drawing.SystemColors.Control,
				System.Drawing.SystemColors.WindowText);
			this.caption = caption;
			this.description = description;
			// The wait cursor covers the whole page while it is shown.
			this.Cursor = Cursors.WaitCursor;
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
		}

		public string Caption
		{
			get { return caption; }
		}

		public string Description
		{
			get { return description;}
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportProgressPage; }
		}

		public bool CanContinue
		{
			get { return true; }
		}

		public void LoadState(IWizard wizard)
		{
			wizard.Progress +=new WizardProgressEventHandler(wizard_Progress);
		}

		public void SaveState(IWizard wizard)
		{
			wizard.Progress -=new WizardProgressEventHandler(wizard_Progress);
		}
		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		double elapsedSeconds = 0;
		long timingStart = 0;
		const double MinStep = 0.1;
		const double ScaleFactor = 10;

		/// <summary>
		/// The first event only starts the timer. Each later event adds the time since the previous
		/// one to elapsedSeconds and moves the bar only when the total, in tenths, rounds to a new
		/// value. Going from 0.12 to 0.14 rounds 1.2 and 1.4 to 1, so the bar does not move; going
		/// on to 0.16 rounds 1.6 to 2, so it does. The message text is updated on every event.
		/// </summary>
		private void wizard_Progress(object A_0, WizardProgressEventArgs A_1)
		{
			if (timingStart != 0)
			{
				double v_curSec = elapsedSeconds;
				elapsedSeconds += MiscUtils.FinishTiming(timingStart);
				if (Math.Round(v_curSec * ScaleFactor) != Math.Round(elapsedSeconds * ScaleFactor))
					progressBar.Position = A_1.Position;
				lbStatusText.Text = A_1.Message;
				// Processes pending window messages so the new text and bar position can paint
				// before the handler returns.
				Application.DoEvents();
			}
			// Restarted after every event, so the next event measures only the gap since this one.
			timingStart = MiscUtils.StartTiming();
		}

		private event EventHandler canContinueChanged;

		public event EventHandler CanContinueChanged
		{
			add
			{
				canContinueChanged += value;
			}
			remove
			{
				canContinueChanged -= value;
			}
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (canContinueChanged != null)
				canContinueChanged(this, e);
		}

		private event EventHandler immediateChanges;

		public event EventHandler ImmediateChanges
		{
			add
			{
				immediateChanges += value;
			}
			remove
			{
				immediateChanges -= value;
			}
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (immediateChanges != null)
				immediateChanges(this, e);
		}
	}
}
