/*
 * Shows a small modal dialog for editing one positive integer option. The constructor puts the
 * current value in the editable combo box and sets the caption. The OK handler parses and checks
 * the text before closing the dialog. Result holds the accepted value as a boxed int, and stays
 * null if the dialog is cancelled.
 */
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	public class OptionValueEditor : SizeableDialog
	{
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label lbCaption;
		private System.Windows.Forms.ComboBox cbOptionValue;

		private object m_result;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only an int is accepted; any other type, including null, throws ArgumentException after
		/// the controls are already built.
		/// </summary>
		public OptionValueEditor(object data, string caption)
		{
			InitializeComponent();
			InitializeText();
			if (data is int)
			{
				cbOptionValue.Text = data.ToString();
				lbCaption.Text = caption;
			}
			else
				throw new ArgumentException();
		}

		protected override void	Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public object Result
		{
			get { return m_result; }
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btCancel = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.lbCaption = new System.Windows.Forms.Label();
			this.cbOptionValue = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(152, 56);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(80, 24);
			this.btCancel.TabIndex = 3;
			// 
			// btOk
			// 
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(56, 56);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(80, 24);
			this.btOk.TabIndex = 2;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// lbCaption
			// 
			this.lbCaption.AutoSize = true;
			this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCaption.Location = new System.Drawing.Point(8, 8);
			this.lbCaption.Name = "lbCaption";
			this.lbCaption.Size = new System.Drawing.Size(133, 16);
			this.lbCaption.TabIndex = 0;
			// 
			// cbOptionValue
			// 
			this.cbOptionValue.Items.AddRange(new object[] {
																"10",
																"100",
																"1000",
																"10000"});
			this.cbOptionValue.Location = new System.Drawing.Point(8, 24);
			this.cbOptionValue.Name = "cbOptionValue";
			this.cbOptionValue.Size = new System.Drawing.Size(224, 21);
			this.cbOptionValue.TabIndex = 1;
			// 
			// OptionValueEditor
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(240, 86);
			this.Controls.Add(this.cbOptionValue);
			this.Controls.Add(this.lbCaption);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.ActiveControl = this.cbOptionValue;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "OptionValueEditor";
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeText()
		{
			btCancel.Text = OptionsRes.OptionValueEditor_btCancelText;
			btOk.Text = OptionsRes.OptionValueEditor_btOkText;
			Text = OptionsRes.OptionValueEditor_Text;
		}

		private void btOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				// validate
				int rows = Convert.ToInt32(cbOptionValue.Text);
				if (rows < 1)
					throw new DbToolsException(ErrorsRes.InvalidValue);

				// apply
				m_result = rows;
				// Setting DialogResult closes the modal dialog; on any failure it stays unset, so
				// the user can correct the value.
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				// Text such as "abc", "99999999999" (overflow) or "0" ends here, wrapped in the
				// same invalid-value error.
				ServiceManager.HandleException(this, new DbToolsException(ErrorsRes.InvalidValue, ex));
			}
		}
	}

}
