using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Shows query results (the tables of a DataSet, one at a time) in a grid or card view, with
	/// paging (IDbDataTableWrapper.FillPage reads each page from the server) and editing: changes are
	/// written at once, or kept until SaveCachedChanges in cached mode.
	/// </summary>
	internal class DataViewControl : UserControl, IDataView
	{
		#region Fields

		private DataGridControl grid;
		private CustomGridView gridView;
		private CustomCardView cardView;
		private ToolStrip resultBar;
		private ToolStripComboBox cbResult;
		private StatusStrip statusBar;
		private ToolStripStatusLabel lbRecords;
		private ToolStripStatusLabel lbPage;

		private DataSet dataSet;
		private IDataConnectionSupport connectionSupport;
		private bool cachedUpdates;
		private bool paginalMode;
		private int pageLength = 100;
		private int pageIndex;
		private bool refreshing;
		private bool stopRequested;
		private bool applying;

		#endregion

		public DataViewControl()
		{
			grid = new DataGridControl();
			gridView = new CustomGridView();
			cardView = new CustomCardView();
			grid.Dock = DockStyle.Fill;
			grid.UseEmbeddedNavigator = true;
			grid.MainView = gridView;
			gridView.GridControl = grid;
			cardView.GridControl = grid;
			grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView, cardView });
			new DataColumnViewHelper(gridView);
			new DataColumnViewHelper(cardView);

			resultBar = new ToolStrip();
			resultBar.GripStyle = ToolStripGripStyle.Hidden;
			resultBar.Dock = DockStyle.Top;
			resultBar.Visible = false;
			cbResult = new ToolStripComboBox();
			cbResult.DropDownStyle = ComboBoxStyle.DropDownList;
			cbResult.SelectedIndexChanged += new EventHandler(cbResult_SelectedIndexChanged);
			resultBar.Items.Add(cbResult);

			statusBar = new StatusStrip();
			statusBar.SizingGrip = false;
			lbRecords = new ToolStripStatusLabel();
			lbPage = new ToolStripStatusLabel();
			statusBar.Items.AddRange(new ToolStripItem[] { lbRecords, lbPage });

			Controls.Add(grid);
			Controls.Add(resultBar);
			Controls.Add(statusBar);

			try
			{
				cachedUpdates = (bool)ServiceManager.Options.GetValue("DefaultCachedUpdates");
				paginalMode = (bool)ServiceManager.Options.GetValue("DefaultPaginalMode");
				pageLength = Convert.ToInt32(ServiceManager.Options.GetValue("DefaultPageLength"));
				gridView.OptionsBehavior.AllowIncrementalSearch = (bool)ServiceManager.Options.GetValue("DefaultAutoSearchMode");
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (pageLength <= 0)
				pageLength = 100;
			UpdateStatus();
		}

		#region Properties

		public DataGridControl Grid
		{
			get { return grid; }
		}

		/// <summary>
		/// The view the data is shown in.
		/// </summary>
		public ColumnView View
		{
			get { return (ColumnView)grid.MainView; }
		}

		public DataSet DataSet
		{
			get { return dataSet; }
		}

		/// <summary>
		/// The table shown.
		/// </summary>
		public DataTable CurrentTable
		{
			get
			{
				if (dataSet == null || dataSet.Tables.Count == 0)
					return null;
				int index = cbResult.SelectedIndex < 0 ? 0 : cbResult.SelectedIndex;
				return dataSet.Tables[Math.Min(index, dataSet.Tables.Count - 1)];
			}
		}

		public bool HasData
		{
			get { return CurrentTable != null; }
		}

		/// <summary>
		/// In cached mode edits are kept until SaveCachedChanges.
		/// </summary>
		public bool CachedUpdates
		{
			get { return cachedUpdates; }
			set { cachedUpdates = value; }
		}

		public bool PaginalMode
		{
			get { return paginalMode; }
			set
			{
				paginalMode = value;
				UpdateStatus();
			}
		}

		public int PageLength
		{
			get { return pageLength; }
			set
			{
				if (value <= 0)
					throw new DbToolsException(SR.DataViewControl_InvalidPageLength);
				pageLength = value;
			}
		}

		public bool IsGridView
		{
			get { return grid.MainView == gridView; }
		}

		public bool IsRefreshing
		{
			get { return refreshing; }
		}

		/// <summary>
		/// True when the table shown is read page by page from a cursor.
		/// </summary>
		public bool CanNavigate
		{
			get { return paginalMode && CurrentTable is IDbDataTableWrapper; }
		}

		public bool CanMoveNext
		{
			get
			{
				if (!CanNavigate)
					return false;
				IDbDataTableWrapper wrapper = (IDbDataTableWrapper)CurrentTable;
				return !wrapper.IsFetchFinished || (pageIndex + 1) * pageLength < wrapper.RecordCount;
			}
		}

		public bool CanMovePrev
		{
			get { return CanNavigate && pageIndex > 0; }
		}

		#endregion

		#region Data

		/// <summary>
		/// Shows the tables of the data set (the first one; a selector is shown for several).
		/// </summary>
		public void ShowData(DataSet dataSet, IDataConnectionSupport connectionSupport)
		{
			Unbind();
			this.dataSet = dataSet;
			this.connectionSupport = connectionSupport;
			pageIndex = 0;
			cbResult.Items.Clear();
			if (dataSet != null)
			{
				for (int i = 0; i < dataSet.Tables.Count; i++)
					cbResult.Items.Add(string.Format("{0} ({1})", i + 1, dataSet.Tables[i].TableName));
				foreach (DataTable table in dataSet.Tables)
				{
					table.RowChanged += new DataRowChangeEventHandler(Table_RowChanged);
					table.RowDeleted += new DataRowChangeEventHandler(Table_RowChanged);
					// the table writes each changed row itself unless the changes are cached here
					if (table is JallaRel.Common.DbDataTable)
						((JallaRel.Common.DbDataTable)table).CachedUpdates = cachedUpdates;
				}
			}
			resultBar.Visible = cbResult.Items.Count > 1;
			if (cbResult.Items.Count > 0)
				cbResult.SelectedIndex = 0;
			Bind();
		}

		public void Clear()
		{
			Unbind();
			dataSet = null;
			cbResult.Items.Clear();
			resultBar.Visible = false;
			pageIndex = 0;
			UpdateStatus();
		}

		private void Unbind()
		{
			if (dataSet != null)
			{
				foreach (DataTable table in dataSet.Tables)
				{
					table.RowChanged -= new DataRowChangeEventHandler(Table_RowChanged);
					table.RowDeleted -= new DataRowChangeEventHandler(Table_RowChanged);
				}
			}
			grid.DataSource = null;
			gridView.Columns.Clear();
			cardView.Columns.Clear();
		}

		private void Bind()
		{
			DataTable table = CurrentTable;
			gridView.Columns.Clear();
			cardView.Columns.Clear();
			grid.DataSource = table;
			if (table != null)
			{
				((ColumnView)grid.MainView).PopulateColumns();
				// in paginal mode a table read whole shows its first page (the others are read when shown)
				if (CanNavigate && table.Rows.Count > pageLength)
					LoadPage(0);
				try
				{
					if ((bool)ServiceManager.Options.GetValue("BestFitColumns") && grid.MainView == gridView)
						gridView.BestFitColumns();
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
			UpdateStatus();
		}

		private void UpdateStatus()
		{
			DataTable table = CurrentTable;
			if (table == null)
			{
				lbRecords.Text = string.Empty;
				lbPage.Text = string.Empty;
				return;
			}
			lbRecords.Text = string.Format("{0} record(s)", table.Select().Length);
			if (CanNavigate)
			{
				IDbDataTableWrapper wrapper = (IDbDataTableWrapper)table;
				lbPage.Text = wrapper.QueryRecordCount && wrapper.RecordCount > 0 ?
					string.Format("Page {0} of {1}", pageIndex + 1, (wrapper.RecordCount + pageLength - 1) / pageLength) :
					string.Format("Page {0}", pageIndex + 1);
			}
			else
				lbPage.Text = string.Empty;
		}

		#endregion

		#region Navigation

		private void LoadPage(int index)
		{
			if (!CanNavigate)
				throw new DbToolsException(SR.DataViewControl_CannotNavigate);
			SaveCachedChanges();
			// the query runs again for the page (and its record count)
			((IDbDataTableWrapper)CurrentTable).QueryRecordCount = true;
			Read(index * pageLength, pageLength);
			pageIndex = index;
			grid.RefreshDataSource();
			UpdateStatus();
		}

		/// <summary>
		/// Runs the query of the table shown again on a connection locked for the read, and reads count
		/// rows from start on.
		/// </summary>
		private void Read(int start, int count)
		{
			DataTable table = CurrentTable;
			IDbDataTableWrapper wrapper = (IDbDataTableWrapper)table;
			IDbConnection connection = connectionSupport.LockIDbConnection();
			refreshing = true;
			stopRequested = false;
			ServiceManager.Wait.Start();
			try
			{
				wrapper.SelectCommand.Connection = connection;
				wrapper.FillPage(start, count);
				table.AcceptChanges();
			}
			finally
			{
				wrapper.SelectCommand.Connection = null;
				connectionSupport.UnlockIDbConnection(connection, false);
				refreshing = false;
				ServiceManager.Wait.Stop();
			}
		}

		public void FirstPage()
		{
			LoadPage(0);
		}

		public void PrevPage()
		{
			if (pageIndex > 0)
				LoadPage(pageIndex - 1);
		}

		public void NextPage()
		{
			if (CanMoveNext)
				LoadPage(pageIndex + 1);
		}

		/// <summary>
		/// The last page: the record count is asked for when it is not known yet.
		/// </summary>
		public void LastPage()
		{
			IDbDataTableWrapper wrapper = (IDbDataTableWrapper)CurrentTable;
			if (!wrapper.QueryRecordCount)
				wrapper.QueryRecordCount = true;
			int count = wrapper.RecordCount;
			if (count > 0)
				LoadPage((count - 1) / pageLength);
			else
			{
				while (CanMoveNext && !stopRequested)
					LoadPage(pageIndex + 1);
			}
		}

		/// <summary>
		/// Reads the table shown again from the server (all rows, or the current page).
		/// </summary>
		public void RefreshData()
		{
			DataTable table = CurrentTable;
			IDbDataTableWrapper wrapper = table as IDbDataTableWrapper;
			if (wrapper == null)
				return;
			SaveCachedChanges();
			if (CanNavigate)
			{
				LoadPage(pageIndex);
				return;
			}
			Read(0, int.MaxValue);
			grid.RefreshDataSource();
			UpdateStatus();
		}

		public void StopRefresh()
		{
			stopRequested = true;
		}

		/// <summary>
		/// Switches between the table view and the card view.
		/// </summary>
		public void SwitchView()
		{
			grid.MainView = IsGridView ? (DevExpress.XtraGrid.Views.Base.BaseView)cardView : gridView;
			Bind();
		}

		/// <summary>
		/// Starts the data export wizard on the view.
		/// </summary>
		public void ExportData()
		{
			if (!HasData)
				return;
			Wizards.DataExport.DataExportWizard wizard = new Wizards.DataExport.DataExportWizard(View);
			Wizards.WizardForm.Execute(wizard);
		}

		#endregion

		#region Saving

		/// <summary>
		/// In cached mode, asks whether the changes are written (Yes), dropped (No) or kept with
		/// the operation aborted (Cancel).
		/// </summary>
		public virtual void SaveCachedChanges()
		{
			if (!cachedUpdates || dataSet == null || !dataSet.HasChanges())
				return;
			int answer = ServiceManager.Messages.ShowCustomMessage(null, SR.DataViewControl_SaveCachedChanges,
				ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton },
				0, 2, MessageBoxIcon.Question);
			if (answer == 0)
				ApplyChanges();
			else if (answer == 1)
				dataSet.RejectChanges();
			else
				throw new OperationAbortedException();
		}

		/// <summary>
		/// Writes the changed rows of every table to the server through the provider's adapter
		/// and command builder.
		/// </summary>
		public void ApplyChanges()
		{
			if (dataSet == null)
				return;
			foreach (DataTable table in dataSet.Tables)
				ApplyChanges(table);
		}

		private void ApplyChanges(DataTable table)
		{
			IDbDataTableWrapper wrapper = table as IDbDataTableWrapper;
			// (GetChanges would copy the rows into a table that writes them itself)
			if (wrapper == null || connectionSupport == null || table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted).Length == 0)
				return;
			applying = true;
			IDbConnection connection = connectionSupport.LockIDbConnection();
			try
			{
				wrapper.SelectCommand.Connection = connection;
				IDbDataAdapterWrapper adapter = connectionSupport.CreateDataAdapter();
				adapter.SelectCommand = wrapper.SelectCommand;
				IDbCommandBuilderWrapper builder = connectionSupport.CreateCommandBuilder();
				builder.DataAdapter = adapter;
				try
				{
					adapter.InsertCommand = builder.GetInsertCommand();
					adapter.UpdateCommand = builder.GetUpdateCommand();
					adapter.DeleteCommand = builder.GetDeleteCommand();
				}
				catch (Exception ex)
				{
					throw new DbToolsException(SR.DataViewControl_CannotGenerateCommand, ex);
				}
				if (adapter is DbDataAdapter)
					((DbDataAdapter)adapter).Update(table);
				else
				{
					DataSet changes = new DataSet();
					changes.Tables.Add(table.GetChanges());
					adapter.Update(changes);
					table.AcceptChanges();
				}
			}
			finally
			{
				wrapper.SelectCommand.Connection = null;
				connectionSupport.UnlockIDbConnection(connection, false);
				applying = false;
			}
		}

		/// <summary>
		/// Outside cached mode each edited row is written when it is left.
		/// </summary>
		private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (!refreshing && (e.Action == DataRowAction.Add || e.Action == DataRowAction.Delete))
				UpdateStatus();
			if (cachedUpdates || applying || refreshing || e.Action == DataRowAction.Commit || e.Action == DataRowAction.Rollback)
				return;
			// a table that writes its own rows outside cached mode has written this one
			JallaRel.Common.DbDataTable own = e.Row.Table as JallaRel.Common.DbDataTable;
			if (e.Row.RowState == DataRowState.Unchanged || own != null && !own.CachedUpdates)
				return;
			try
			{
				ApplyChanges(e.Row.Table);
			}
			catch (Exception ex)
			{
				e.Row.RowError = ex.Message;
				ServiceManager.Messages.ShowError(this, DataColumnViewHelper.WrapUpdateException(ex));
			}
		}

		#endregion

		private void cbResult_SelectedIndexChanged(object sender, EventArgs e)
		{
			pageIndex = 0;
			Bind();
		}
	}
}
