/*
 * Builds a dialog that hosts a given ParametersControl above OK, Cancel and Help buttons and hands
 * it the command's parameter collection. The caption, the Cancel button and the Escape key all
 * depend on the editor's AfterExecute flag, so that flag must be set before construction. After a
 * run Cancel is hidden and Escape closes the dialog through OK.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Dialog around a provider's parameters editor: the values of a command's parameters are
	/// entered before a run (OK runs, Cancel does not), or the output values are shown after it.
	/// </summary>
	internal class ParametersForm : Form
	{
		private ParametersControl editor;
		private Button btOK;
		private Button btCancel;
		private Button btHelp;

		public ParametersForm(IDataParameterCollection parameters, ParametersControl editor)
		{
			this.editor = editor;
			Text = editor.AfterExecute ? SR.ViewOutputParameters : SR.ParametersCmdText;
			FormBorderStyle = FormBorderStyle.Sizable;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(460, 330);
			MinimumSize = new Size(360, 260);

			editor.Location = new Point(8, 8);
			editor.Size = new Size(ClientSize.Width - 16, ClientSize.Height - 50);
			editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// IDataParameterCollection derives from IList, so this cast only changes the static
			// type; edits go into the command's own collection.
			editor.Parameters = (IList)parameters;

			btOK = new Button();
			btOK.Text = SR.OkButton;
			btOK.DialogResult = DialogResult.OK;
			// Buttons sit 83 pixels apart, a width of 75 plus a gap of 8, measured from the right
			// edge and anchored there so they move with resizing.
			btOK.SetBounds(ClientSize.Width - 250, ClientSize.Height - 35, 75, 25);
			btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel = new Button();
			btCancel.Text = SR.CancelButton;
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(ClientSize.Width - 167, ClientSize.Height - 35, 75, 25);
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel.Visible = !editor.AfterExecute;
			btHelp = new Button();
			btHelp.Text = "Help";
			btHelp.SetBounds(ClientSize.Width - 84, ClientSize.Height - 35, 75, 25);
			btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// Help is enabled only for a non-empty keyword, and that keyword is what the click
			// passes to the help service.
			btHelp.Enabled = editor.HelpKeyword != null && editor.HelpKeyword.Length > 0;
			btHelp.Click += new EventHandler(btHelp_Click);

			Controls.AddRange(new Control[] { editor, btOK, btCancel, btHelp });
			AcceptButton = btOK;
			CancelButton = editor.AfterExecute ? btOK : btCancel;
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(editor.HelpKeyword);
		}
	}
}
