/*
 * Loads MySQL global variables or status counters into a grid, lets the user edit system variable
 * values, and sends those edits to the server. RefreshVars reads every row into a list first, then
 * refills the grid with the filling flag set, sorts it, and re-selects the previously current
 * variable by name. The cell-changed handler records user edits in changedValues. Post turns each
 * edit into its own SET GLOBAL statement, and a reload, a connection change or a type change
 * empties that table. Column widths persist in the current user's registry, and a popup menu
 * offers Copy and Refresh once SetBarManager has been called.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The grid of the server health window: the global system variables (SHOW GLOBAL VARIABLES,
	/// values editable, written back with SET GLOBAL by Post) or the global status variables
	/// (SHOW GLOBAL STATUS, read-only), with a description of each variable and, optionally,
	/// grouped by category (the first part of the name).
	/// </summary>
	internal class MySqlVariablesControl : UserControl
	{
		#region Fields

		private DataGridView grid;
		private DataGridViewTextBoxColumn colCategory;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colValue;
		private DataGridViewTextBoxColumn colDescription;
		private PopupMenu popupMenu;

		private IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Starts as System, so the value column is editable until VariablesType switches to
		/// Status.
		/// </summary>
		private ServerVariablesType variablesType = ServerVariablesType.System;
		private bool allowConnecting;
		private bool groupByCategory;
		/// <summary>
		/// Becomes true only after a load succeeds, which lets RefreshVars(false) skip a reload;
		/// Clear resets it.
		/// </summary>
		private bool hasData;
		/// <summary>
		/// Set while the code itself fills or empties the grid, so grid_CellValueChanged does not
		/// record loaded values as user edits.
		/// </summary>
		private bool filling;
		/// <summary>
		/// Maps variable name to edited text, case-insensitively, so the last edit of a variable
		/// wins. It is filled by grid_CellValueChanged and emptied by Post, by every reload and by
		/// connection or type changes.
		/// </summary>
		private Hashtable changedValues = new Hashtable(StringComparer.OrdinalIgnoreCase);

		#endregion

		public MySqlVariablesControl()
		{
			grid = new DataGridView();
			grid.Dock = DockStyle.Fill;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.AllowUserToResizeRows = false;
			grid.RowHeadersVisible = false;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.BackgroundColor = SystemColors.Window;
			// Ctrl+C copies the selected cells without the column headers.
			grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;

			colCategory = new DataGridViewTextBoxColumn();
			colCategory.HeaderText = "Category";
			colCategory.ReadOnly = true;
			// Stays hidden until GroupByCategory is turned on.
			colCategory.Visible = false;
			colCategory.Width = 110;
			colName = new DataGridViewTextBoxColumn();
			colName.HeaderText = "Variable";
			colName.ReadOnly = true;
			colName.Width = 220;
			colValue = new DataGridViewTextBoxColumn();
			colValue.HeaderText = "Value";
			colValue.Width = 180;
			colDescription = new DataGridViewTextBoxColumn();
			colDescription.HeaderText = "Description";
			colDescription.ReadOnly = true;
			colDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// The rest of the class addresses cells by index in this order: 0 category, 1 name, 2
			// value, 3 description. The string arrays built in RefreshVars follow the same order.
			grid.Columns.AddRange(new DataGridViewColumn[] { colCategory, colName, colValue, colDescription });
			grid.CellValueChanged += new DataGridViewCellEventHandler(grid_CellValueChanged);
			grid.MouseUp += new MouseEventHandler(grid_MouseUp);
			Controls.Add(grid);
			// Saved widths from the registry replace the default widths set above.
			LoadLayout();
		}

		/// <summary>
		/// Placed by its host with anchors only and no size, the grid fills the free area of the
		/// host (below its tool bars).
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			AnchorStyles all = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Runs only when the host set all four anchors and no dock. BringToFront puts the
			// control first in the z-order, so it is docked last and fills the space the tool bars
			// leave.
			if (Parent != null && Dock == DockStyle.None && Anchor == all)
			{
				Dock = DockStyle.Fill;
				BringToFront();
			}
		}

		#region Properties

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				connectionSupport = value;
				// Pending edits are dropped rather than posted, so they never reach the new
				// connection.
				changedValues.Clear();
				Clear();
				// Passing false for postChanges reloads without running SET GLOBAL against the new
				// connection.
				if (connectionSupport != null && allowConnecting)
					RefreshVars(true, false);
			}
		}

		/// <summary>
		/// When false, a new connection is not queried until the window is shown.
		/// </summary>
		public bool AllowConnecting
		{
			get { return allowConnecting; }
			set { allowConnecting = value; }
		}

		public bool HasData
		{
			get { return hasData; }
		}

		public ServerVariablesType VariablesType
		{
			get { return variablesType; }
			set
			{
				// Setting the same type keeps both the rows and the pending edits.
				if (variablesType == value)
					return;
				variablesType = value;
				changedValues.Clear();
				colValue.ReadOnly = value == ServerVariablesType.Status;
				// The grid is emptied but not reloaded; because hasData is now false, the next
				// RefreshVars(false) queries again.
				Clear();
			}
		}

		public bool GroupByCategory
		{
			get { return groupByCategory; }
			set
			{
				groupByCategory = value;
				colCategory.Visible = value;
				// Re-sorts the rows already shown without querying the server.
				Sort();
			}
		}

		public string HelpKeyword
		{
			get { return variablesType == ServerVariablesType.System ? HelpKeywords.HealthSystemVariables : HelpKeywords.HealthStatusVariables; }
		}

		public bool CanCopy
		{
			get { return grid.SelectedRows.Count > 0 || grid.SelectedCells.Count > 0; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Puts items of the grid's context menu on the bar manager of the window.
		/// </summary>
		public void SetBarManager(BarManager barManager)
		{
			popupMenu = new PopupMenu();
			popupMenu.Manager = barManager;
			BarButtonItem copyItem = new BarButtonItem(barManager, "Copy");
			// Refresh uses the one-argument overload, so pending edits are posted before the
			// reload.
			copyItem.ItemClick += delegate { Copy(); };
			BarButtonItem refreshItem = new BarButtonItem(barManager, SR.RefreshDataCmdText);
			refreshItem.ItemClick += delegate { RefreshVars(true); };
			popupMenu.AddItem(copyItem);
			popupMenu.AddItem(refreshItem);
		}

		private void Clear()
		{
			filling = true;
			grid.Rows.Clear();
			filling = false;
			hasData = false;
		}

		public void RefreshVars(bool force)
		{
			// Posts pending edits before reading.
			RefreshVars(force, true);
		}

		/// <summary>
		/// Reads the variables again (when force, or when none are shown); with postChanges the
		/// edited values are written first.
		/// </summary>
		public void RefreshVars(bool force, bool postChanges)
		{
			if (connectionSupport == null || (!force && hasData))
				return;
			// Posting first means the reload shows the values the server accepted.
			if (postChanges)
				Post();
			ServiceManager.Wait.Start();
			try
			{
				if (!connectionSupport.IsOpen)
					connectionSupport.Open();
				string sql = variablesType == ServerVariablesType.System ? "SHOW GLOBAL VARIABLES" : "SHOW GLOBAL STATUS";
				ArrayList rows = new ArrayList();
				IDataReader reader = QueryHelper.ExecuteReader(connectionSupport, sql);
				try
				{
					while (reader.Read())
					{
						// Column 0 is the name and column 1 the value; a NULL in either becomes an
						// empty string.
						string name = reader.IsDBNull(0) ? string.Empty : reader.GetValue(0).ToString();
						string value = reader.IsDBNull(1) ? string.Empty : reader.GetValue(1).ToString();
						rows.Add(new string[] { GetCategory(name), name, value, GetDescription(name) });
					}
				}
				finally
				{
					if (!reader.IsClosed)
						reader.Close();
				}
				// The current variable's name is taken before the rows are cleared, so the same
				// variable can be selected again after the reload.
				string current = grid.CurrentRow == null ? null : (string)grid.CurrentRow.Cells[1].Value;
				filling = true;
				try
				{
					// A failure while reading leaves the old rows in place, because the grid is
					// cleared only after every row has been read.
					grid.Rows.Clear();
					foreach (string[] row in rows)
						grid.Rows.Add(row);
				}
				finally
				{
					filling = false;
				}
				// The rows now show server values, so no edit is pending.
				changedValues.Clear();
				hasData = true;
				Sort();
				if (current != null)
				{
					foreach (DataGridViewRow row in grid.Rows)
					{
						if ((string)row.Cells[1].Value == current)
						{
							// If the variable no longer exists, no row is re-selected.
							grid.CurrentCell = row.Cells[1];
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
			finally
			{
				// Paired with Wait.Start on every path, including failures.
				ServiceManager.Wait.Stop();
			}
		}

		private void Sort()
		{
			if (groupByCategory)
				grid.Sort(new CategoryComparer());
			else if (grid.Rows.Count > 0)
				grid.Sort(colName, System.ComponentModel.ListSortDirection.Ascending);
		}

		private class CategoryComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				DataGridViewRow a = (DataGridViewRow)x, b = (DataGridViewRow)y;
				// Sorts case-insensitively by category, then by name within a category.
				int result = string.Compare((string)a.Cells[0].Value, (string)b.Cells[0].Value, true);
				return result != 0 ? result : string.Compare((string)a.Cells[1].Value, (string)b.Cells[1].Value, true);
			}
		}

		private static string GetCategory(string name)
		{
			// For example, "innodb_buffer_pool_size" gives "innodb" and "autocommit" gives
			// "autocommit". A name that starts with '_' has index 0 and so keeps its whole
			// lowercased name.
			int index = name.IndexOf('_');
			return index > 0 ? name.Substring(0, index).ToLower() : name.ToLower();
		}

		private string GetDescription(string name)
		{
			try
			{
				// The variable named "new" is looked up under the resource key "_new".
				string key = name == "new" ? "_new" : name;
				string description = variablesType == ServerVariablesType.System ?
					MySqlSystemVariablesSR.ResourceManager.GetString(key, MySqlSystemVariablesSR.Culture) :
					MySqlStatusVariablesSR.ResourceManager.GetString(key, MySqlStatusVariablesSR.Culture);
				// A missing resource, or any failed lookup, gives an empty description.
				return description == null ? string.Empty : description;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Writes the edited system variable values to the server with SET GLOBAL.
		/// </summary>
		public void Post()
		{
			// Commits a value still being typed, so grid_CellValueChanged records it before the
			// edits are sent.
			if (grid.IsCurrentCellInEditMode)
				grid.EndEdit();
			// Edits are discarded without sending when there is no connection or the grid shows
			// status variables.
			if (connectionSupport == null || changedValues.Count == 0 || variablesType != ServerVariablesType.System)
			{
				changedValues.Clear();
				return;
			}
			ArrayList errors = new ArrayList();
			foreach (DictionaryEntry entry in changedValues)
			{
				string name = (string)entry.Key;
				string value = (string)entry.Value;
				string sql = string.Format("SET GLOBAL {0} = {1}", MySqlNameConverter.Instance.Validate(name), FormatValue(value));
				try
				{
					QueryHelper.OutputTextToSqlLog(SqlType.Query, sql);
					// Each variable is sent on its own, so one rejected value does not stop the
					// rest.
					connectionSupport.ExecuteNonQuery(sql);
				}
				catch (Exception ex)
				{
					// Failures are collected as "name: message" lines and shown together once all
					// statements have run.
					errors.Add(name + ": " + ex.Message);
				}
			}
			changedValues.Clear();
			if (errors.Count > 0)
				ServiceManager.Messages.ShowError(this, string.Join(Environment.NewLine, (string[])errors.ToArray(typeof(string))));
		}

		/// <summary>
		/// Numbers and ON/OFF go as they are, anything else as a quoted string.
		/// </summary>
		private static string FormatValue(string value)
		{
			double number;
			// For example, "1024" or "1e6" is sent unquoted as typed, and "on" is sent as ON.
			if (value.Length > 0 && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
				return value;
			string upper = value.ToUpper();
			if (upper == "ON" || upper == "OFF" || upper == "DEFAULT")
				return upper;
			// Any other text, including an empty string, is sent quoted after DoubleStringQuote.
			return "'" + MySqlNameConverter.Instance.DoubleStringQuote(value) + "'";
		}

		/// <summary>
		/// Copies the selected rows (name and value) as tab separated text.
		/// </summary>
		public void Copy()
		{
			StringBuilder sb = new StringBuilder();
			ArrayList rows = new ArrayList();
			foreach (DataGridViewRow row in grid.SelectedRows)
				rows.Add(row);
			// With cell selection there are no selected rows, so the rows that own the selected
			// cells are used, each only once.
			if (rows.Count == 0)
			{
				foreach (DataGridViewCell cell in grid.SelectedCells)
				{
					if (!rows.Contains(cell.OwningRow))
						rows.Add(cell.OwningRow);
				}
			}
			// Sorting by row index makes the text follow grid order rather than selection order.
			rows.Sort(new RowIndexComparer());
			foreach (DataGridViewRow row in rows)
				sb.Append(row.Cells[1].Value).Append('\t').Append(row.Cells[2].Value).Append("\r\n");
			if (sb.Length > 0)
				Clipboard.SetDataObject(sb.ToString(), true);
		}

		private class RowIndexComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((DataGridViewRow)x).Index.CompareTo(((DataGridViewRow)y).Index);
			}
		}

		/// <summary>
		/// Writes the variables shown to a text file (tab separated: category, name, value,
		/// description).
		/// </summary>
		public void Export()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = SR.TextFileFilter + "|" + GlossaryRes.AnyFileFilter;
				// The suggested file name depends on whether system or status variables are shown.
				dialog.FileName = variablesType == ServerVariablesType.System ? "variables.txt" : "status.txt";
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				try
				{
					// Overwrites the file (false means no append) using the system's default
					// encoding. Rows are written in their current sort order.
					using (StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.Default))
					{
						writer.WriteLine("Category\tVariable\tValue\tDescription");
						foreach (DataGridViewRow row in grid.Rows)
							writer.WriteLine("{0}\t{1}\t{2}\t{3}", row.Cells[0].Value, row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value);
					}
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this, ex);
				}
			}
		}

		#endregion

		#region Layout

		private string LayoutKey
		{
			// The key lives under HKEY_CURRENT_USER and is the product key followed by
			// "ServerHealth".
			get { return (string)ServiceManager.Globals[ConfigRes.ProductKey] + "ServerHealth"; }
		}

		/// <summary>
		/// Keeps the column widths and the grouping in the registry.
		/// </summary>
		public void Save()
		{
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LayoutKey))
				{
					key.SetValue("NameWidth", colName.Width);
					key.SetValue("ValueWidth", colValue.Width);
					key.SetValue("CategoryWidth", colCategory.Width);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		private void LoadLayout()
		{
			try
			{
				// Without globals LayoutKey cannot be built, so the default widths stay.
				if (ServiceManager.Globals == null)
					return;
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(LayoutKey))
				{
					if (key == null)
						return;
					// A value is missing returns the current width. A value of another type
					// throws, and the exception is traced.
					colName.Width = (int)key.GetValue("NameWidth", colName.Width);
					colValue.Width = (int)key.GetValue("ValueWidth", colValue.Width);
					colCategory.Width = (int)key.GetValue("CategoryWidth", colCategory.Width);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		#endregion

		#region Event handlers

		private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Ignores header cells, other columns, and changes made while filling.
			if (filling || e.RowIndex < 0 || e.ColumnIndex != colValue.Index)
				return;
			DataGridViewRow row = grid.Rows[e.RowIndex];
			object value = row.Cells[colValue.Index].Value;
			// A null cell value is stored as an empty string.
			changedValues[(string)row.Cells[colName.Index].Value] = value == null ? string.Empty : value.ToString();
		}

		private void grid_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && popupMenu != null)
				popupMenu.ShowPopup(grid.PointToScreen(new Point(e.X, e.Y)));
		}

		#endregion
	}
}
