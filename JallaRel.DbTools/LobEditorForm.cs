/*
 * Hosts a LobViewControl in a resizable dialog for viewing and editing a LOB value. ShowLob hands
 * the data to the control and shows the dialog modally. Closing with OK makes the control apply
 * its edits to the data. The control is created after the designer buttons so its height can be
 * taken from the accept button's position.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Represents a form used to display and edit <see cref="JallaRel.DbTools.Lob">LOB</see>
	/// values.
	/// </summary>
	internal class LobEditorForm : SizeableDialog
	{
		private Button btAccept;
		private Button btCancel;
		private Button btHelp;
		private LobViewControl lobControl;
		/// <summary>
		/// Ensures UpdateFocus runs only on the first activation, not each time the dialog regains
		/// focus.
		/// </summary>
		private bool firstTime = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="LobEditorForm"/> class.
		/// </summary>
		public LobEditorForm()
		{
			useBarManager = true;
			InitializeComponent();
			CreateLayout();
			Font = WinUtils.FontTahoma;
			CreateLobControl();
			HelpKeyword = CommonHelpKeywords.LobViewForm;
			LayoutInfo = LayoutInfo.PositionAndSize;
		}

		/// <summary>
		/// Shows lob in a dialog.
		/// </summary>
		public DialogResult ShowLob(ILobData data)
		{
			try
			{
				lobControl.BeginEdit(data);
				lobControl.Select();
				return ShowDialog();
			}
			catch
			{
				// Any exception from BeginEdit or ShowDialog is reported as Cancel, so
				// LobEdit.ShowEditorForm does not copy a value back.
				return DialogResult.Cancel;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (firstTime)
			{
				// have to manualy call UpdateFocus to
				// generate correct initial view behavioure
				lobControl.UpdateFocus();
				firstTime = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				lobControl.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Edits reach the data only when the dialog closed with OK, and this happens before
			// ShowDialog returns to ShowLob.
			if (this.DialogResult == DialogResult.OK)
				lobControl.ApplyChanges();
			base.OnClosed(e);
		}

		private void InitializeComponent()
		{
			this.btAccept = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btAccept
			// 
			this.btAccept.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btAccept.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAccept.Location = new System.Drawing.Point(327, 398);
			this.btAccept.Name = "btAccept";
			this.btAccept.Size = new System.Drawing.Size(88, 25);
			this.btAccept.TabIndex = 0;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(423, 398);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(88, 25);
			this.btCancel.TabIndex = 1;
			// 
			// btHelp
			// 
			this.btHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(519, 398);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(88, 25);
			this.btHelp.TabIndex = 2;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// LobEditorForm
			// 
			this.AcceptButton = this.btAccept;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(616, 432);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btAccept,
																		  this.btCancel,
																		  this.btHelp});
			this.DockPadding.All = 8;
			this.MinimumSize = new System.Drawing.Size(300, 200);
			this.Name = "LobEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);

		}

		private void CreateLayout()
		{
			btAccept.Text = ServicesRes.LobEditorForm_btAcceptText;
			btCancel.Text = ServicesRes.LobEditorForm_btCancelText;
			btHelp.Text = ServicesRes.LobEditorForm_btHelpText;
			this.Text = ServicesRes.LobEditorForm_Text;
		}

		private void CreateLobControl()
		{
			lobControl = new LobViewControl(false);
			lobControl.Location = this.ClientRectangle.Location;
			// The height stops 10 pixels above the buttons: 398 - 10 = 388 with the designer
			// layout. The anchors then keep that gap while the dialog resizes.
			lobControl.Size = new System.Drawing.Size(this.ClientSize.Width, btAccept.Location.Y - 10);
			lobControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
			lobControl.ReadOnly = false;
			this.SuspendLayout();
			this.Controls.Add(lobControl);
			lobControl.BringToFront();
			this.ResumeLayout();
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
	}
}
