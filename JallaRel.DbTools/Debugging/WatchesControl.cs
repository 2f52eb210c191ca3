namespace JallaRel.DbTools.Debugging
{
	using System;
	using System.Windows.Forms;
	using JallaRel.DbTools.Controls;

	/// <summary>
	/// The watches window: watched variables with their values in the current frame; a name is
	/// added by typing it into the last row, Delete removes the selected ones.
	/// </summary>
	internal class WatchesControl : ToolWindowControl
	{
		private DebuggerModule debugger;
		private DataGridView grid;
		private bool filling;

		public WatchesControl(DebuggerModule debugger)
		{
			this.debugger = debugger;
			grid = new DataGridView();
			grid.Dock = DockStyle.Fill;
			grid.RowHeadersVisible = false;
			grid.AllowUserToAddRows = true;
			grid.AllowUserToDeleteRows = true;
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			grid.BackgroundColor = System.Drawing.SystemColors.Window;
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = SR.WatchesCaption;
			DataGridViewTextBoxColumn valueColumn = new DataGridViewTextBoxColumn();
			valueColumn.HeaderText = "Value";
			valueColumn.ReadOnly = true;
			grid.Columns.Add(nameColumn);
			grid.Columns.Add(valueColumn);
			grid.CellEndEdit += new DataGridViewCellEventHandler(grid_CellEndEdit);
			grid.UserDeletingRow += new DataGridViewRowCancelEventHandler(grid_UserDeletingRow);
			Controls.Add(grid);
			debugger.StateChanged += new EventHandler(Debugger_StateChanged);
			FillWatches();
		}

		private void FillWatches()
		{
			filling = true;
			int row = grid.CurrentCell == null ? -1 : grid.CurrentCell.RowIndex;
			try
			{
				grid.Rows.Clear();
				foreach (string watch in debugger.Watches)
					grid.Rows.Add(new object[] { watch, debugger.Evaluate(watch) });
				// the current row stays (after a name typed into the new row, the next new row), so typing goes on there
				if (row >= 0)
					grid.CurrentCell = grid.Rows[Math.Min(row, grid.Rows.Count - 1)].Cells[0];
			}
			finally
			{
				filling = false;
			}
		}

		private void Debugger_StateChanged(object sender, EventArgs e)
		{
			if (!grid.IsCurrentCellInEditMode)
				FillWatches();
		}

		private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (filling || e.ColumnIndex != 0)
				return;
			// The grid stores a name typed into its new row only after this event, so it is read later.
			BeginInvoke(new MethodInvoker(delegate
			{
				object value = e.RowIndex < grid.Rows.Count ? grid.Rows[e.RowIndex].Cells[0].Value : null;
				string name = value == null ? string.Empty : value.ToString().Trim();
				// The list is rebuilt from the watches: an edited row replaces its old name.
				if (e.RowIndex < debugger.Watches.Count)
					debugger.Watches.RemoveAt(e.RowIndex);
				if (name.Length > 0)
					debugger.AddWatch(name);
				else
					FillWatches();
			}));
		}

		private void grid_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			object value = e.Row.Cells[0].Value;
			if (value != null)
				debugger.Watches.Remove(value.ToString());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				debugger.StateChanged -= new EventHandler(Debugger_StateChanged);
			base.Dispose(disposing);
		}
	}
}
