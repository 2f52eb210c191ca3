/*
 * Builds a modal dialog with a label, a text box and a NULL check box for each input parameter,
 * stacked 26 pixels apart, with OK and Cancel below. Three parallel lists keep each parameter, its
 * text box and its check box at the same index. Ticking NULL disables the matching text box, and
 * Values reads every row back in parameter order.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Asks the values of the input parameters of a routine before it is run: one text box (and
	/// a NULL check box) per parameter.
	/// </summary>
	internal class RoutineParametersForm : Form
	{
		/// <summary>
		/// Index i of parameters, editors and nullBoxes always belongs to the same parameter.
		/// </summary>
		private ArrayList parameters = new ArrayList();
		private ArrayList editors = new ArrayList();
		private ArrayList nullBoxes = new ArrayList();

		public RoutineParametersForm(string routineName, IList inputParameters)
		{
			Text = routineName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			// y is the top of the current row, so the third row starts at 10 + 2 × 26 = 62.
			int y = 10;
			foreach (DbParameter parameter in inputParameters)
			{
				Label label = new Label();
				label.Text = parameter.Name + " (" + parameter.DataType + ")";
				label.Bounds = new Rectangle(10, y + 3, 170, 18);
				TextBox editor = new TextBox();
				editor.Bounds = new Rectangle(185, y, 180, 20);
				CheckBox isNull = new CheckBox();
				isNull.Text = "NULL";
				isNull.Bounds = new Rectangle(375, y, 60, 20);
				// All check boxes share one handler, which finds its row by the sender's position
				// in nullBoxes.
				isNull.CheckedChanged += new EventHandler(OnNullChanged);
				Controls.AddRange(new Control[] { label, editor, isNull });
				parameters.Add(parameter);
				editors.Add(editor);
				nullBoxes.Add(isNull);
				y += 26;
			}
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Bounds = new Rectangle(270, y + 10, 80, 24);
			Button cancel = new Button();
			cancel.Text = SR.CancelButton;
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Bounds = new Rectangle(355, y + 10, 80, 24);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			// The buttons sit at y + 10 and are 24 high, so y + 44 leaves a 10-pixel margin below
			// them.
			ClientSize = new Size(445, y + 44);
		}

		private void OnNullChanged(object sender, EventArgs e)
		{
			int index = nullBoxes.IndexOf(sender);
			((TextBox)editors[index]).Enabled = !((CheckBox)sender).Checked;
		}

		/// <summary>
		/// The entered value of each parameter (DBNull.Value for NULL).
		/// </summary>
		public object[] Values
		{
			get
			{
				object[] values = new object[parameters.Count];
				for (int i = 0; i < values.Length; i++)
					values[i] = ((CheckBox)nullBoxes[i]).Checked ? (object)DBNull.Value : ((TextBox)editors[i]).Text;
				return values;
			}
		}
	}
}
