/*
 * Provides an abstract editor panel for a list of data parameters: a list box shows their names,
 * and the fields beside it show and write back the name, provider data type, direction, size and
 * value of the selected one. Setting Parameters rebuilds the list and keeps the selection in
 * range; a selection change calls ShowParameter, which fills the fields while the loading flag is
 * set, so their change handlers do not write back. Once loading is cleared, each handler copies
 * its field into the selected parameter. Derived classes create parameters and supply and read or
 * write the provider's type enum by index. EditableCollection and AfterExecute together decide
 * which fields can change.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Edits the parameters of a routine call: a list of parameters and, for the selected one,
	/// its name, provider data type, direction, size and value. Providers give the parameter
	/// class and the data types.
	/// </summary>
	public abstract class ParametersControl : UserControl
	{
		#region Fields

		private IList parameters;
		private bool editableCollection = true;
		private bool afterExecute;
		private IDbConnection connection;
		private string helpKeyword = string.Empty;
		/// <summary>
		/// Set only while ShowParameter fills the fields; every change handler returns early while
		/// it is true, otherwise showing a null value would write the empty text back as an
		/// empty-string value.
		/// </summary>
		private bool loading;

		protected ListBox lbxParameters;
		protected Label lbName;
		protected TextBox edName;
		protected Label lbType;
		protected ComboBox cbType;
		protected Label lbDirection;
		protected ComboBox cbDirection;
		protected Label lbSize;
		protected NumericUpDown edSize;
		protected Label lbValue;
		protected TextBox edValue;
		protected CheckBox chkNull;
		protected Button btAdd;
		protected Button btRemove;

		#endregion

		protected ParametersControl()
		{
			InitializeControls();
		}

		#region Properties

		/// <summary>
		/// The parameters edited (a command's parameter collection).
		/// </summary>
		public IList Parameters
		{
			get { return parameters; }
			set
			{
				// The collection is kept by reference, so additions, removals and edits go
				// straight into the caller's list.
				parameters = value;
				FillList();
			}
		}

		public IDataParameter SelectedParameter
		{
			get
			{
				int index = lbxParameters.SelectedIndex;
				// List box positions match collection positions because FillList adds one item per
				// parameter in order; the result is null with no selection or when the entry is
				// not an IDataParameter.
				return parameters != null && index >= 0 && index < parameters.Count ? parameters[index] as IDataParameter : null;
			}
		}

		/// <summary>
		/// Parameters may be added and removed and their names, types and directions changed.
		/// </summary>
		public bool EditableCollection
		{
			get { return editableCollection; }
			set
			{
				editableCollection = value;
				UpdateEnabled();
			}
		}

		/// <summary>
		/// The parameters are shown after a run: only output values are of interest, nothing is
		/// edited.
		/// </summary>
		public bool AfterExecute
		{
			get { return afterExecute; }
			set
			{
				afterExecute = value;
				UpdateEnabled();
			}
		}

		public IDbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		#endregion

		#region Provider hooks

		/// <summary>
		/// GetDbType and SetDbType take the parameter's index in Parameters; GetDbTypeValues fills
		/// the type list on load, and its values must be Enum because the selected item is cast to
		/// Enum.
		/// </summary>
		protected abstract IDataParameter CreateParameter();
		protected abstract Array GetDbTypeValues();
		protected abstract Enum GetDbType(int paramIndex);
		protected abstract void SetDbType(int paramIndex, Enum dbType);

		/// <summary>
		/// Called after the data type of the selected parameter is shown or changed.
		/// </summary>
		protected virtual void ParameterDbTypeChanged(Enum dbType)
		{
		}

		#endregion

		#region Layout

		private void InitializeControls()
		{
			SuspendLayout();
			lbxParameters = new ListBox();
			lbxParameters.Location = new Point(4, 4);
			lbxParameters.Size = new Size(150, 200);
			lbxParameters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			lbxParameters.SelectedIndexChanged += new EventHandler(OnSelectedParameterChanged);

			int x = 164, y = 4;
			lbName = NewLabel("Name:", x, y);
			edName = new TextBox();
			edName.Bounds = new Rectangle(x + 70, y, 150, 20);
			edName.TextChanged += new EventHandler(OnNameChanged);
			y += 26;
			lbType = NewLabel("Data type:", x, y);
			cbType = new ComboBox();
			cbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbType.Bounds = new Rectangle(x + 70, y, 150, 21);
			cbType.SelectedIndexChanged += new EventHandler(OnTypeChanged);
			y += 26;
			lbDirection = NewLabel("Direction:", x, y);
			cbDirection = new ComboBox();
			cbDirection.DropDownStyle = ComboBoxStyle.DropDownList;
			cbDirection.Bounds = new Rectangle(x + 70, y, 150, 21);
			// Items are boxed ParameterDirection values, and ShowParameter selects one by boxing
			// the parameter's direction, which matches through value equality.
			cbDirection.Items.AddRange(new object[] { ParameterDirection.Input, ParameterDirection.Output, ParameterDirection.InputOutput, ParameterDirection.ReturnValue });
			cbDirection.SelectedIndexChanged += new EventHandler(OnDirectionChanged);
			y += 26;
			lbSize = NewLabel("Size:", x, y);
			edSize = new NumericUpDown();
			// The upper bound lets any int size show; the lower bound stays at the default of 0,
			// which is why ShowParameter clamps negative sizes before assigning.
			edSize.Maximum = int.MaxValue;
			edSize.Bounds = new Rectangle(x + 70, y, 80, 20);
			edSize.ValueChanged += new EventHandler(OnSizeChanged);
			y += 26;
			lbValue = NewLabel("Value:", x, y);
			edValue = new TextBox();
			edValue.Bounds = new Rectangle(x + 70, y, 150, 20);
			edValue.TextChanged += new EventHandler(OnValueChanged);
			y += 26;
			chkNull = new CheckBox();
			chkNull.Text = "NULL";
			chkNull.Bounds = new Rectangle(x + 70, y, 80, 20);
			// The NULL box shares the value handler, so toggling it writes either DBNull or the
			// current text.
			chkNull.CheckedChanged += new EventHandler(OnValueChanged);
			y += 30;
			btAdd = new Button();
			btAdd.Text = "Add";
			btAdd.Bounds = new Rectangle(x, y, 70, 24);
			btAdd.Click += new EventHandler(OnAdd);
			btRemove = new Button();
			btRemove.Text = "Remove";
			btRemove.Bounds = new Rectangle(x + 76, y, 70, 24);
			btRemove.Click += new EventHandler(OnRemove);

			Controls.AddRange(new Control[] { lbxParameters, lbName, edName, lbType, cbType, lbDirection, cbDirection,
				lbSize, edSize, lbValue, edValue, chkNull, btAdd, btRemove });
			Size = new Size(400, 210);
			ResumeLayout(false);
		}

		private Label NewLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Bounds = new Rectangle(x, y + 3, 68, 18);
			return label;
		}

		#endregion

		#region Behaviour

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The type list is rebuilt on each load; if the provider call throws, the exception is
			// traced and the list stays empty, so the control still opens.
			cbType.Items.Clear();
			try
			{
				foreach (object value in GetDbTypeValues())
					cbType.Items.Add(value);
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
			}
			// Refilled after the types are present so the selected parameter's type can be found
			// in the list.
			FillList();
		}

		private void FillList()
		{
			// The old index keeps the selection: with item 3 of 4 selected and then removed,
			// Min(3, 2) gives 2, the new last item; with no selection, -1 becomes 0.
			int selected = lbxParameters.SelectedIndex;
			lbxParameters.Items.Clear();
			if (parameters != null)
				foreach (IDataParameter parameter in parameters)
					lbxParameters.Items.Add(parameter.ParameterName);
			if (lbxParameters.Items.Count > 0)
				lbxParameters.SelectedIndex = Math.Max(0, Math.Min(selected, lbxParameters.Items.Count - 1));
			else
				ShowParameter();
			UpdateEnabled();
		}

		private void UpdateEnabled()
		{
			// Name, type, size, direction and add/remove need both flags, but value and NULL
			// depend only on AfterExecute, so a fixed collection still accepts values before a
			// run.
			bool structure = editableCollection && !afterExecute;
			edName.ReadOnly = !structure;
			cbType.Enabled = structure;
			edSize.Enabled = structure;
			btAdd.Visible = btRemove.Visible = structure;
			lbDirection.Enabled = cbDirection.Enabled = structure;
			edValue.ReadOnly = afterExecute;
			chkNull.Enabled = !afterExecute;
		}

		private void OnSelectedParameterChanged(object sender, EventArgs e)
		{
			ShowParameter();
		}

		private void ShowParameter()
		{
			IDataParameter parameter = SelectedParameter;
			loading = true;
			try
			{
				edName.Text = parameter == null ? string.Empty : parameter.ParameterName;
				// A missing parameter, null and DBNull all show an empty value; the NULL box is
				// ticked only when a parameter exists.
				bool isNull = parameter == null || parameter.Value == null || parameter.Value == DBNull.Value;
				edValue.Text = isNull ? string.Empty : Convert.ToString(parameter.Value);
				chkNull.Checked = parameter != null && isNull;
				edValue.Enabled = !chkNull.Checked;
				IDbDataParameter sized = parameter as IDbDataParameter;
				// Size is shown only for IDbDataParameter, and negative sizes become 0 because the
				// field's minimum is 0.
				edSize.Value = sized == null ? 0 : Math.Max(0, sized.Size);
				cbDirection.SelectedItem = parameter == null ? null : (object)parameter.Direction;
				Enum dbType = parameter == null ? null : GetDbType(lbxParameters.SelectedIndex);
				cbType.SelectedItem = dbType;
				// Called even with a null type when nothing is selected, so derived classes must
				// accept null.
				ParameterDbTypeChanged(dbType);
			}
			finally
			{
				loading = false;
			}
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			IDataParameter parameter = SelectedParameter;
			if (loading || parameter == null)
				return;
			parameter.ParameterName = edName.Text;
			// Replacing only this item's text keeps the list in step without calling FillList,
			// which would reload the fields while the user types.
			lbxParameters.Items[lbxParameters.SelectedIndex] = edName.Text;
		}

		private void OnTypeChanged(object sender, EventArgs e)
		{
			if (loading || SelectedParameter == null || cbType.SelectedItem == null)
				return;
			SetDbType(lbxParameters.SelectedIndex, (Enum)cbType.SelectedItem);
			ParameterDbTypeChanged((Enum)cbType.SelectedItem);
		}

		private void OnDirectionChanged(object sender, EventArgs e)
		{
			if (loading || SelectedParameter == null || cbDirection.SelectedItem == null)
				return;
			SelectedParameter.Direction = (ParameterDirection)cbDirection.SelectedItem;
		}

		private void OnSizeChanged(object sender, EventArgs e)
		{
			IDbDataParameter parameter = SelectedParameter as IDbDataParameter;
			if (!loading && parameter != null)
				parameter.Size = (int)edSize.Value;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			IDataParameter parameter = SelectedParameter;
			if (loading || parameter == null)
				return;
			edValue.Enabled = !chkNull.Checked;
			// The value becomes the raw text string; no conversion to the parameter's type happens
			// here.
			parameter.Value = chkNull.Checked ? (object)DBNull.Value : edValue.Text;
		}

		private void OnAdd(object sender, EventArgs e)
		{
			if (parameters == null)
				return;
			IDataParameter parameter = CreateParameter();
			// Names are not checked against existing ones: removing p1 from p1, p2 leaves one
			// parameter, so the next one added is named p2 again.
			parameter.ParameterName = "p" + (parameters.Count + 1);
			parameters.Add(parameter);
			FillList();
			// FillList restored the old selection, so the new last parameter is selected
			// explicitly.
			lbxParameters.SelectedIndex = parameters.Count - 1;
		}

		private void OnRemove(object sender, EventArgs e)
		{
			int index = lbxParameters.SelectedIndex;
			if (parameters == null || index < 0)
				return;
			// FillList then clamps the selection to the shortened list.
			parameters.RemoveAt(index);
			FillList();
		}

		#endregion
	}
}
