using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Edits the options of a DDL option group: a list of the categories offered (Categories) and
	/// a grid of the options of the chosen category, each with its value. The edits go straight
	/// into the group given to LoadGroupOptions.
	/// </summary>
	internal class DdlOptionsControl : BaseOptionsControl
	{
		#region Fields

		protected ListBox lbxCategory;
		protected DataGridView gridControl;
		private Label lbDescription;

		protected OptionGroup editedOptionGroup;
		private DdlCategory categories = DdlCategory.All;
		private DdlCategory activeCategory = DdlCategory.General;
		private bool filling;

		#endregion

		public DdlOptionsControl()
		{
			lbxCategory = new ListBox();
			lbxCategory.IntegralHeight = false;
			lbxCategory.SetBounds(8, 8, 120, 280);
			lbxCategory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			lbxCategory.SelectedIndexChanged += new EventHandler(lbxCategory_SelectedIndexChanged);

			gridControl = new DataGridView();
			gridControl.SetBounds(136, 8, 380, 230);
			gridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			gridControl.AllowUserToAddRows = false;
			gridControl.AllowUserToDeleteRows = false;
			gridControl.AllowUserToResizeRows = false;
			gridControl.RowHeadersVisible = false;
			gridControl.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gridControl.MultiSelect = false;
			gridControl.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			gridControl.BackgroundColor = SystemColors.Window;
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = "Option";
			nameColumn.ReadOnly = true;
			nameColumn.FillWeight = 75;
			DataGridViewTextBoxColumn valueColumn = new DataGridViewTextBoxColumn();
			valueColumn.HeaderText = "Value";
			valueColumn.FillWeight = 25;
			gridControl.Columns.Add(nameColumn);
			gridControl.Columns.Add(valueColumn);
			gridControl.CellValueChanged += new DataGridViewCellEventHandler(gridControl_CellValueChanged);
			gridControl.CurrentCellDirtyStateChanged += new EventHandler(gridControl_CurrentCellDirtyStateChanged);
			gridControl.SelectionChanged += new EventHandler(gridControl_SelectionChanged);

			lbDescription = new Label();
			lbDescription.SetBounds(136, 244, 380, 44);
			lbDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			Controls.Add(lbxCategory);
			Controls.Add(gridControl);
			Controls.Add(lbDescription);
			Size = new Size(524, 296);
		}

		#region Properties

		/// <summary>
		/// The categories offered in the category list.
		/// </summary>
		public DdlCategory Categories
		{
			get { return categories; }
			set
			{
				categories = value;
				FillCategories();
			}
		}

		/// <summary>
		/// The category whose options are shown.
		/// </summary>
		public DdlCategory ActiveCategory
		{
			get { return activeCategory; }
			set
			{
				activeCategory = value;
				int index = lbxCategory.Items.IndexOf(value);
				if (index >= 0 && lbxCategory.SelectedIndex != index)
					lbxCategory.SelectedIndex = index;
				else
					FillOptions();
			}
		}

		#endregion

		#region Methods

		public override void LoadToControls()
		{
			base.LoadToControls();
			FillCategories();
		}

		/// <summary>
		/// Shows (and edits) the options of the group.
		/// </summary>
		public void LoadGroupOptions(OptionGroup group)
		{
			editedOptionGroup = group;
			FillOptions();
		}

		private void FillCategories()
		{
			filling = true;
			try
			{
				lbxCategory.Items.Clear();
				foreach (DdlCategory category in new DdlCategory[] { DdlCategory.General, DdlCategory.Tables,
					DdlCategory.Partitions, DdlCategory.Users, DdlCategory.Data, DdlCategory.Global })
				{
					if ((categories & category) != 0 && (editedOptionGroup == null || GetOptions(category).Count > 0))
						lbxCategory.Items.Add(category);
				}
				int index = lbxCategory.Items.IndexOf(activeCategory);
				if (index < 0 && lbxCategory.Items.Count > 0)
				{
					index = 0;
					activeCategory = (DdlCategory)lbxCategory.Items[0];
				}
				lbxCategory.SelectedIndex = index;
			}
			finally
			{
				filling = false;
			}
			FillOptions();
		}

		/// <summary>
		/// The public option fields of the edited group in the category.
		/// </summary>
		private ArrayList GetOptions(DdlCategory category)
		{
			ArrayList options = new ArrayList();
			if (editedOptionGroup == null)
				return options;
			foreach (FieldInfo field in editedOptionGroup.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				string description, fieldCategory, subFieldName;
				bool subField;
				editedOptionGroup.GetOptionInfo(field, out description, out fieldCategory, out subFieldName, out subField);
				if (string.Compare(fieldCategory, category.ToString(), true) == 0)
					options.Add(field);
			}
			return options;
		}

		private void FillOptions()
		{
			if (filling)
				return;
			filling = true;
			try
			{
				gridControl.Rows.Clear();
				lbDescription.Text = string.Empty;
				if (editedOptionGroup == null)
					return;
				foreach (FieldInfo field in GetOptions(activeCategory))
				{
					string description = editedOptionGroup.GetLocalizedDescription(field.Name, field);
					if (description == null || description.Length == 0)
						description = field.Name;
					object value = field.GetValue(editedOptionGroup);
					DataGridViewRow row = new DataGridViewRow();
					row.Cells.Add(new DataGridViewTextBoxCell());
					DataGridViewCell valueCell;
					if (field.FieldType == typeof(bool))
						valueCell = new DataGridViewCheckBoxCell();
					else if (field.FieldType.IsEnum)
					{
						DataGridViewComboBoxCell combo = new DataGridViewComboBoxCell();
						foreach (object item in Enum.GetValues(field.FieldType))
							combo.Items.Add(item.ToString());
						valueCell = combo;
						value = value == null ? null : value.ToString();
					}
					else
						valueCell = new DataGridViewTextBoxCell();
					row.Cells.Add(valueCell);
					row.Cells[0].Value = description;
					row.Cells[1].Value = value;
					row.Tag = field;
					gridControl.Rows.Add(row);
				}
			}
			finally
			{
				filling = false;
			}
		}

		#endregion

		#region Event handlers

		private void lbxCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (filling || lbxCategory.SelectedIndex < 0)
				return;
			activeCategory = (DdlCategory)lbxCategory.SelectedItem;
			FillOptions();
		}

		private void gridControl_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Check boxes and combo boxes take their value at once.
			if (gridControl.IsCurrentCellDirty && !(gridControl.CurrentCell is DataGridViewTextBoxCell))
				gridControl.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void gridControl_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (filling || e.RowIndex < 0 || e.ColumnIndex != 1 || editedOptionGroup == null)
				return;
			DataGridViewRow row = gridControl.Rows[e.RowIndex];
			FieldInfo field = (FieldInfo)row.Tag;
			object value = row.Cells[1].Value;
			try
			{
				if (field.FieldType.IsEnum)
					value = Enum.Parse(field.FieldType, value.ToString());
				else if (value != null && field.FieldType != value.GetType())
					value = Convert.ChangeType(value, field.FieldType);
				field.SetValue(editedOptionGroup, value);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex.Message);
				filling = true;
				row.Cells[1].Value = field.GetValue(editedOptionGroup);
				filling = false;
			}
		}

		private void gridControl_SelectionChanged(object sender, EventArgs e)
		{
			if (gridControl.SelectedRows.Count > 0)
				lbDescription.Text = (string)gridControl.SelectedRows[0].Cells[0].Value;
		}

		#endregion
	}
}
