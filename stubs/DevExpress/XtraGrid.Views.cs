// Stand-in for DevExpress.XtraGrid views (Views.Base, Views.Grid, Views.Card) and columns:
// a view holds its columns, rows, focus and selection; the GridControl shows it in a
// DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Export;

namespace DevExpress.XtraGrid.Views.Base
{
	public enum SynchronizationMode { None, Full, Data, Layout, Visual }
	public enum ShowFilterPanelMode { Default, ShowAlways, Never }

	public partial class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int prev, int focused) { PrevFocusedRowHandle = prev; FocusedRowHandle = focused; }
		public int PrevFocusedRowHandle { get; private set; }
		public int FocusedRowHandle { get; private set; }
	}
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	public partial class InvalidRowExceptionEventArgs : ExceptionEventArgs
	{
		public InvalidRowExceptionEventArgs(string errorText, Exception exception, int rowHandle, object row)
			: base(errorText, exception) { RowHandle = rowHandle; Row = row; }
		public int RowHandle { get; private set; }
		public object Row { get; private set; }
	}
	public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

	/// <summary>Raised for each column made from a field of the data source.</summary>
	public delegate void ColumnPopulatedDelegate(GridColumn column, DataColumnInfo info, int num);

	public partial class ViewAppearances
	{
		protected AppearanceObject Get(string name)
		{
			AppearanceObject a;
			if (!map.TryGetValue(name, out a)) map[name] = a = new AppearanceObject(name);
			return a;
		}
		readonly Dictionary<string, AppearanceObject> map = new Dictionary<string, AppearanceObject>();
	}

	public partial class ViewPrintOptionsBase
	{
		public bool AutoWidth { get; set; }
	}

	public partial class ColumnViewOptionsSelection
	{
		internal ColumnView View;
		bool multiSelect;
		public bool MultiSelect { get { return multiSelect; } set { multiSelect = value; if (View != null) View.ApplyLayout(); } }
		/// <summary>
		/// EnableAppearanceFocusedRow and EnableAppearanceFocusedCell start false here. In
		/// DevExpress both start true.
		/// </summary>
		public bool EnableAppearanceFocusedRow { get; set; }
		public bool EnableAppearanceFocusedCell { get; set; }
	}

	public partial class ColumnViewOptionsBehavior
	{
		internal ColumnView View;
		bool editable = true, readOnly;
		public bool Editable { get { return editable; } set { editable = value; if (View != null) View.ApplyLayout(); } }
		public bool ReadOnly { get { return readOnly; } set { readOnly = value; if (View != null) View.ApplyLayout(); } }
		public EditorShowMode EditorShowMode { get; set; }
		/// <summary>Typed characters find the row whose focused cell begins with them (F2 edits).</summary>
		public bool AllowIncrementalSearch { get; set; }
		public bool FocusLeaveOnTab { get; set; }
		public bool AutoUpdateTotalSummary { get; set; }
		public bool KeepGroupExpandedOnSorting { get; set; }
		public bool AutoPopulateColumns { get; set; }
	}

	public partial class ColumnViewOptionsView
	{
		internal ColumnView View;
		public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
	}

	public partial class ColumnViewOptionsCustomization
	{
		/// <summary>
		/// All five Allow flags start false here and nothing in this stub reads them. In DevExpress
		/// they start true, letting users sort, group, filter, move and resize columns.
		/// </summary>
		public bool AllowSort { get; set; }
		public bool AllowGroup { get; set; }
		public bool AllowFilter { get; set; }
		public bool AllowColumnMoving { get; set; }
		public bool AllowColumnResizing { get; set; }
	}

	/// <summary>A way of showing the rows of a grid control.</summary>
	public partial class BaseView : Component, ISupportInitialize
	{
		GridControl gridControl;
		ViewDataController dataController;
		int updateCount;

		public BaseView() { }

		public virtual GridControl GridControl
		{
			get { return gridControl; }
			set { gridControl = value; }
		}

		/// <summary>The controller that gives the rows.</summary>
		public ViewDataController DataController
		{
			get
			{
				if (dataController == null) dataController = CreateDataController();
				return dataController;
			}
		}
		protected virtual ViewDataController CreateDataController() { return new ViewDataController(); }

		public object DataSource { get { return DataController.DataSource; } }
		public string Name { get; set; }
		public string ViewCaption { get; set; }
		public string LevelName { get; set; }
		public BorderStyles BorderStyle { get; set; }
		public object Tag { get; set; }
		/// <summary>
		/// Always false here, since this stub has no master-detail views. In DevExpress a view
		/// created as a detail of a master row returns true.
		/// </summary>
		public bool IsDetailView { get { return false; } }
		public virtual int RowCount { get { return 0; } }
		public bool IsLoading { get { return updateCount > 0; } }

		public virtual void BeginInit() { updateCount++; }
		public virtual void EndInit() { if (updateCount > 0) updateCount--; if (updateCount == 0) LayoutChanged(); }
		public void BeginUpdate() { updateCount++; }
		public void EndUpdate() { if (updateCount > 0) updateCount--; if (updateCount == 0) LayoutChanged(); }

		/// <summary>Shows the view again after a change of its settings.</summary>
		public virtual void LayoutChanged() { if (updateCount == 0 && gridControl != null) gridControl.ShowView(); }
		public void Invalidate() { if (gridControl != null) gridControl.Invalidate(true); }

		/// <summary>Takes the data source, columns and settings of another view.</summary>
		public virtual void Synchronize(BaseView view, SynchronizationMode mode) { } // a view without columns has nothing to take
	}

	/// <summary>A view made of columns.</summary>
	public partial class ColumnView : BaseView
	{
		readonly GridColumnCollection columns;
		readonly ColumnViewOptionsSelection optionsSelection = new ColumnViewOptionsSelection();
		readonly ColumnViewOptionsBehavior optionsBehavior;
		readonly ColumnViewOptionsCustomization optionsCustomization = new ColumnViewOptionsCustomization();
		readonly SortedSet<int> selection = new SortedSet<int>();
		int focusedRowHandle = GridControl.InvalidRowHandle;
		internal DataGridView grid;

		public ColumnView()
		{
			columns = new GridColumnCollection(this);
			optionsSelection.View = this;
			optionsBehavior = CreateOptionsBehavior();
			optionsBehavior.View = this;
			optionsBehavior.AutoPopulateColumns = true;
		}
		internal virtual ColumnViewOptionsBehavior CreateOptionsBehavior() { return new ColumnViewOptionsBehavior(); }

		public GridColumnCollection Columns { get { return columns; } }
		public ColumnViewOptionsSelection OptionsSelection { get { return optionsSelection; } }
		public ColumnViewOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
		public ColumnViewOptionsCustomization OptionsCustomization { get { return optionsCustomization; } }
		public GridColumn FocusedColumn { get; set; }

		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event EventHandler SelectionChanged;
		public event InvalidRowExceptionEventHandler InvalidRowException;
		public event InvalidValueExceptionEventHandler InvalidValueException;
		public event ColumnPopulatedDelegate ColumnPopulated;
		public event EventHandler DataSourceChanged;

		internal void ApplyLayout() { if (grid != null) GridControl.ApplyViewOptions(this); }

		/// <summary>Makes one column for each field of the data source.</summary>
		public virtual void PopulateColumns()
		{
			BeginUpdate();
			try
			{
				columns.Clear();
				DataColumnInfo[] infos = DataController.GetColumns();
				for (int i = 0; i < infos.Length; i++)
				{
					GridColumn c = new GridColumn();
					c.FieldName = infos[i].Name;
					c.Caption = infos[i].Caption;
					c.ColumnType = infos[i].Type;
					c.VisibleIndex = i;
					c.Visible = true;
					columns.Add(c);
					if (ColumnPopulated != null) ColumnPopulated(c, infos[i], i);
				}
			}
			finally { EndUpdate(); }
		}

		internal void RaiseDataSourceChanged() { if (DataSourceChanged != null) DataSourceChanged(this, EventArgs.Empty); }

		#region Rows
		/// <summary>Whether rows are read from the DataGridView (its order follows the user's sorting).</summary>
		bool UseGridRows
		{
			get { return grid != null && grid.DataSource != null && (grid.Rows.Count > 0 || DataController.ListSourceRowCount == 0); }
		}

		/// <summary>Number of data rows (the new-item row not counted).</summary>
		public override int RowCount
		{
			get
			{
				if (UseGridRows) return grid.Rows.Count - (grid.AllowUserToAddRows ? 1 : 0);
				IList l = DataController.ListSource;
				return l == null ? 0 : l.Count;
			}
		}
		public bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < RowCount; }

		/// <summary>The list object of a row (a DataRowView for tables).</summary>
		public virtual object GetRow(int rowHandle)
		{
			if (!IsValidRowHandle(rowHandle)) return null;
			if (UseGridRows) return grid.Rows[rowHandle].DataBoundItem;
			return DataController.GetRow(rowHandle);
		}
		public DataRow GetDataRow(int rowHandle)
		{
			DataRowView rv = GetRow(rowHandle) as DataRowView;
			return rv != null ? rv.Row : GetRow(rowHandle) as DataRow;
		}
		public object GetFocusedRow() { return GetRow(FocusedRowHandle); }

		PropertyDescriptor Property(object row, string fieldName)
		{
			if (row == null || fieldName == null) return null;
			return TypeDescriptor.GetProperties(row).Find(fieldName, true);
		}
		public object GetRowCellValue(int rowHandle, string fieldName)
		{
			object row = GetRow(rowHandle);
			PropertyDescriptor p = Property(row, fieldName);
			return p == null ? null : p.GetValue(row);
		}
		public object GetRowCellValue(int rowHandle, GridColumn column) { return GetRowCellValue(rowHandle, column.FieldName); }

		/// <summary>The focused row.</summary>
		public int FocusedRowHandle
		{
			get
			{
				if (grid != null && grid.CurrentCell != null && IsValidRowHandle(grid.CurrentCell.RowIndex)) return grid.CurrentCell.RowIndex;
				return IsValidRowHandle(focusedRowHandle) ? focusedRowHandle : (RowCount > 0 && grid == null ? 0 : GridControl.InvalidRowHandle);
			}
			set
			{
				int prev = FocusedRowHandle;
				focusedRowHandle = value;
				if (grid != null && IsValidRowHandle(value) && grid.ColumnCount > 0)
				{
					int col = grid.CurrentCell != null ? grid.CurrentCell.ColumnIndex : FirstVisibleGridColumn();
					if (col >= 0)
						try { grid.CurrentCell = grid.Rows[value].Cells[col]; } catch (Exception) { } // a hidden grid (card view) may refuse; the handle is kept below
					// When the grid took the row, its CurrentCellChanged has raised FocusedRowChanged.
					if (grid.CurrentCell != null && grid.CurrentCell.RowIndex == value) return;
				}
				if (prev != value) RaiseFocusedRowChanged(prev, value);
			}
		}
		int FirstVisibleGridColumn()
		{
			foreach (DataGridViewColumn c in grid.Columns) if (c.Visible) return c.Index;
			return -1;
		}
		internal void RaiseFocusedRowChanged(int prev, int focused)
		{
			if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs(prev, focused));
		}
		public void MoveFirst() { if (RowCount > 0) FocusedRowHandle = 0; }
		public void MoveLast() { if (RowCount > 0) FocusedRowHandle = RowCount - 1; }
		public void MoveNext() { if (FocusedRowHandle + 1 < RowCount) FocusedRowHandle = FocusedRowHandle + 1; }
		public void MovePrev() { if (FocusedRowHandle > 0) FocusedRowHandle = FocusedRowHandle - 1; }

		public void DeleteRow(int rowHandle)
		{
			object row = GetRow(rowHandle);
			if (row is DataRowView) ((DataRowView)row).Delete();
			else if (DataController.ListSource != null && !DataController.ListSource.IsReadOnly && !DataController.ListSource.IsFixedSize)
				DataController.ListSource.Remove(row);
		}
		/// <summary>
		/// Only rows backed by a DataRowView are deleted here; selected rows from other list types
		/// stay in place. DevExpress deletes selected rows from any list source its data controller
		/// can change.
		/// </summary>
		public void DeleteSelectedRows()
		{
			int[] rows = GetSelectedRows();
			List<object> objs = new List<object>();
			foreach (int r in rows) objs.Add(GetRow(r));
			foreach (object o in objs)
				if (o is DataRowView) ((DataRowView)o).Delete();
		}
		/// <summary>Ends the focused row as the check button does (with the value of a cell's editor), then adds a row.</summary>
		public void AddNewRow()
		{
			IBindingList bl = DataController.ListSource as IBindingList;
			if (bl != null && bl.AllowNew && UpdateCurrentRow()) { bl.AddNew(); FocusedRowHandle = RowCount - 1; }
		}
		public void HideEditor() { if (grid != null) grid.CancelEdit(); }
		public void ShowEditor() { if (grid != null) grid.BeginEdit(true); }
		public bool UpdateCurrentRow()
		{
			if (grid != null) GridControl.CloseInplace(true);
			if (grid != null && !grid.EndEdit()) return false;
			object row = GetFocusedRow();
			if (row is IEditableObject) ((IEditableObject)row).EndEdit();
			return true;
		}
		public void CancelUpdateCurrentRow()
		{
			object row = GetFocusedRow();
			if (row is IEditableObject) ((IEditableObject)row).CancelEdit();
		}
		#endregion

		#region Selection
		internal bool SyncingSelection;

		/// <summary>Handles of the selected rows, in row order.</summary>
		public int[] GetSelectedRows()
		{
			if (UseGridRows && grid.IsHandleCreated && grid.Visible) TakeGridSelection();
			if (selection.Count == 0)
			{
				int f = FocusedRowHandle;
				return IsValidRowHandle(f) ? new int[] { f } : new int[0];
			}
			int[] r = new int[selection.Count];
			selection.CopyTo(r);
			return r;
		}
		public int SelectedRowsCount { get { return GetSelectedRows().Length; } }
		public bool IsRowSelected(int rowHandle) { return Array.IndexOf(GetSelectedRows(), rowHandle) >= 0; }

		internal void TakeGridSelection()
		{
			selection.Clear();
			foreach (DataGridViewRow r in grid.SelectedRows) if (!r.IsNewRow) selection.Add(r.Index);
			if (selection.Count == 0)
				foreach (DataGridViewCell c in grid.SelectedCells) if (IsValidRowHandle(c.RowIndex)) selection.Add(c.RowIndex);
		}

		void SelectInGrid(int rowHandle, bool select)
		{
			if (grid == null || !IsValidRowHandle(rowHandle) || rowHandle >= grid.Rows.Count) return;
			SyncingSelection = true;
			try { grid.Rows[rowHandle].Selected = select; }
			finally { SyncingSelection = false; }
		}
		/// <summary>
		/// With MultiSelect off, this stub clears the selection and then selects the row.
		/// DevExpress ignores SelectRow when multiple selection is disabled.
		/// </summary>
		public void SelectRow(int rowHandle)
		{
			if (!IsValidRowHandle(rowHandle)) return;
			if (!optionsSelection.MultiSelect) ClearSelectionCore();
			selection.Add(rowHandle);
			SelectInGrid(rowHandle, true);
			OnSelectionChanged();
		}
		public void UnselectRow(int rowHandle)
		{
			selection.Remove(rowHandle);
			SelectInGrid(rowHandle, false);
			OnSelectionChanged();
		}
		public void SelectRange(int startRowHandle, int endRowHandle)
		{
			int a = Math.Min(startRowHandle, endRowHandle), b = Math.Max(startRowHandle, endRowHandle);
			for (int i = Math.Max(0, a); i <= b && i < RowCount; i++) { selection.Add(i); SelectInGrid(i, true); }
			OnSelectionChanged();
		}
		/// <summary>
		/// This stub selects every row even when MultiSelect is off. DevExpress does nothing in
		/// that case.
		/// </summary>
		public void SelectAll()
		{
			for (int i = 0; i < RowCount; i++) selection.Add(i);
			if (grid != null) { SyncingSelection = true; try { grid.SelectAll(); } finally { SyncingSelection = false; } }
			OnSelectionChanged();
		}
		void ClearSelectionCore()
		{
			selection.Clear();
			if (grid != null) { SyncingSelection = true; try { grid.ClearSelection(); } finally { SyncingSelection = false; } }
		}
		public void ClearSelection() { ClearSelectionCore(); OnSelectionChanged(); }
		internal void OnSelectionChanged() { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); }
		/// <summary>Selection taken from a synchronized view (by row position).</summary>
		internal IEnumerable<int> SelectionSet { get { return selection; } }
		#endregion

		#region Errors
		/// <summary>Reports a wrong cell value; returns the mode the handlers chose.</summary>
		internal ExceptionMode RaiseInvalidValue(Exception ex, object value)
		{
			InvalidValueExceptionEventArgs e = new InvalidValueExceptionEventArgs(ex.Message, ex, value);
			return HandleExceptionMode(e, delegate { if (InvalidValueException != null) InvalidValueException(this, e); });
		}
		internal ExceptionMode RaiseInvalidRow(Exception ex, int rowHandle)
		{
			InvalidRowExceptionEventArgs e = new InvalidRowExceptionEventArgs(ex.Message, ex, rowHandle, GetRow(rowHandle));
			return HandleExceptionMode(e, delegate { if (InvalidRowException != null) InvalidRowException(this, e); });
		}
		/// <summary>A handler that throws has reported the error itself and refuses the change (NoAction).</summary>
		ExceptionMode HandleExceptionMode(ExceptionEventArgs e, Action raise)
		{
			try { raise(); }
			catch (Exception) { return ExceptionMode.NoAction; }
			if (e.ExceptionMode == ExceptionMode.DisplayError)
				MessageBox.Show(GridControl != null ? GridControl.FindForm() : null, e.ErrorText, e.WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else if (e.ExceptionMode == ExceptionMode.ThrowException && e.Exception != null)
				throw e.Exception;
			return e.ExceptionMode;
		}
		#endregion

		/// <summary>An export of this view's rows through a provider.</summary>
		public BaseExportLink CreateExportLink(DevExpress.XtraExport.IExportProvider provider)
		{
			return new BaseExportLink(this, provider);
		}

		/// <summary>Takes the columns, options and selection of another view; with Full or Data also its data source.</summary>
		public override void Synchronize(BaseView view, SynchronizationMode mode)
		{
			ColumnView src = view as ColumnView;
			if (src == null) return;
			BeginUpdate();
			try
			{
				if (mode == SynchronizationMode.Full || mode == SynchronizationMode.Layout || mode == SynchronizationMode.Visual)
				{
					columns.Clear();
					foreach (GridColumn c in src.Columns) columns.Add(c.Clone());
					optionsSelection.MultiSelect = src.optionsSelection.MultiSelect;
					optionsBehavior.Editable = src.optionsBehavior.Editable;
					SynchronizeAppearance(src);
				}
				if ((mode == SynchronizationMode.Full || mode == SynchronizationMode.Data) && src.DataController.DataSource != null && DataController.DataSource == null)
					DataController.SetDataSource(src.DataController.DataSource, src.DataController.DataMember);
				selection.Clear();
				foreach (int r in src.GetSelectedRows()) selection.Add(r);
				focusedRowHandle = src.FocusedRowHandle;
			}
			finally { EndUpdate(); }
		}
		internal virtual void SynchronizeAppearance(ColumnView src) { }
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	using DevExpress.XtraGrid.Views.Base;

	public partial class GridOptionsPrint : ViewPrintOptionsBase
	{
		public GridOptionsPrint() { PrintHeader = PrintHorzLines = PrintVertLines = true; }
		public bool PrintHorzLines { get; set; }
		public bool PrintVertLines { get; set; }
		public bool PrintHeader { get; set; }
		public bool PrintFooter { get; set; }
		public bool PrintGroupFooter { get; set; }
		public bool ExpandAllGroups { get; set; }
		public bool UsePrintStyles { get; set; }
	}

	public partial class GridOptionsView : ColumnViewOptionsView
	{
		bool showIndicator = true, showGroupPanel = true, columnAutoWidth;
		public bool ShowIndicator { get { return showIndicator; } set { showIndicator = value; if (View != null) View.ApplyLayout(); } }
		public bool ShowGroupPanel { get { return showGroupPanel; } set { showGroupPanel = value; } }
		public bool ShowDetailButtons { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
		public bool EnableAppearanceEvenRow { get; set; }
		public bool ColumnAutoWidth { get { return columnAutoWidth; } set { columnAutoWidth = value; if (View != null) View.ApplyLayout(); } }
		public bool ShowHorzLines { get; set; }
		public bool ShowVertLines { get; set; }
		public bool ShowFooter { get; set; }
		/// <summary>
		/// Starts false here and no code in this stub reads it. DevExpress shows column headers by
		/// default.
		/// </summary>
		public bool ShowColumnHeaders { get; set; }
		public bool ShowNewItemRow { get; set; }
	}

	public partial class GridOptionsBehavior : ColumnViewOptionsBehavior { }
	public partial class GridOptionsMenu
	{
		public bool EnableGroupPanelMenu { get; set; }
		public bool EnableFooterMenu { get; set; }
		public bool EnableColumnMenu { get; set; }
	}
	public partial class GridOptionsHint
	{
		public bool ShowColumnHeaderHints { get; set; }
		public bool ShowCellHints { get; set; }
	}
	public partial class GridOptionsDetail
	{
		public bool SmartDetailExpand { get; set; }
		public bool EnableMasterViewMode { get; set; }
		public bool AllowZoomDetail { get; set; }
	}

	public partial class GridViewAppearances : ViewAppearances
	{
		public AppearanceObject HeaderPanel { get { return Get("HeaderPanel"); } }
		public AppearanceObject Row { get { return Get("Row"); } }
		public AppearanceObject EvenRow { get { return Get("EvenRow"); } }
		public AppearanceObject OddRow { get { return Get("OddRow"); } }
		public AppearanceObject GroupRow { get { return Get("GroupRow"); } }
		public AppearanceObject GroupButton { get { return Get("GroupButton"); } }
		public AppearanceObject HorzLine { get { return Get("HorzLine"); } }
		public AppearanceObject VertLine { get { return Get("VertLine"); } }
		public AppearanceObject FocusedRow { get { return Get("FocusedRow"); } }
		public AppearanceObject SelectedRow { get { return Get("SelectedRow"); } }
		public AppearanceObject Empty { get { return Get("Empty"); } }
		internal void Assign(GridViewAppearances a)
		{
			HeaderPanel.Assign(a.HeaderPanel); Row.Assign(a.Row); GroupRow.Assign(a.GroupRow); GroupButton.Assign(a.GroupButton);
			HorzLine.Assign(a.HorzLine); VertLine.Assign(a.VertLine); EvenRow.Assign(a.EvenRow); OddRow.Assign(a.OddRow);
		}
	}

	/// <summary>The table view: one line per row.</summary>
	public partial class GridView : ColumnView
	{
		readonly GridOptionsPrint optionsPrint = new GridOptionsPrint();
		readonly GridOptionsView optionsView = new GridOptionsView();
		readonly GridOptionsMenu optionsMenu = new GridOptionsMenu();
		readonly GridOptionsHint optionsHint = new GridOptionsHint();
		readonly GridOptionsDetail optionsDetail = new GridOptionsDetail();
		readonly GridViewAppearances appearance = new GridViewAppearances();

		public GridView() { optionsView.View = this; }
		public GridView(GridControl grid) : this() { GridControl = grid; }
		internal override ColumnViewOptionsBehavior CreateOptionsBehavior() { return new GridOptionsBehavior(); }

		public GridOptionsPrint OptionsPrint { get { return optionsPrint; } }
		public GridOptionsView OptionsView { get { return optionsView; } }
		public GridOptionsMenu OptionsMenu { get { return optionsMenu; } }
		public GridOptionsHint OptionsHint { get { return optionsHint; } }
		public GridOptionsDetail OptionsDetail { get { return optionsDetail; } }
		public new GridOptionsBehavior OptionsBehavior { get { return (GridOptionsBehavior)base.OptionsBehavior; } }
		public GridViewAppearances Appearance { get { return appearance; } }
		/// <summary>Number of grouping columns: rows are never grouped here.</summary>
		public int GroupCount { get { return 0; } }
		public void BestFitColumns() { if (grid != null) grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells); }

		internal override void SynchronizeAppearance(ColumnView src)
		{
			GridView g = src as GridView;
			if (g == null) return;
			appearance.Assign(g.appearance);
			optionsView.ShowIndicator = g.optionsView.ShowIndicator;
			optionsPrint.PrintHorzLines = g.optionsPrint.PrintHorzLines;
			optionsPrint.PrintVertLines = g.optionsPrint.PrintVertLines;
			optionsPrint.PrintHeader = g.optionsPrint.PrintHeader;
		}
	}
}

namespace DevExpress.XtraGrid.Views.Card
{
	using DevExpress.XtraGrid.Views.Base;

	public partial class CardOptionsPrint : ViewPrintOptionsBase
	{
		public CardOptionsPrint() { PrintCardCaption = true; PrintEmptyFields = true; }
		public bool PrintCardCaption { get; set; }
		public bool PrintEmptyFields { get; set; }
		public bool AutoHorzWidth { get; set; }
	}

	public partial class CardViewAppearances : ViewAppearances
	{
		public AppearanceObject FieldCaption { get { return Get("FieldCaption"); } }
		public AppearanceObject FieldValue { get { return Get("FieldValue"); } }
		public AppearanceObject CardCaption { get { return Get("CardCaption"); } }
		public AppearanceObject EmptySpace { get { return Get("EmptySpace"); } }
		internal void Assign(CardViewAppearances a)
		{
			FieldCaption.Assign(a.FieldCaption); FieldValue.Assign(a.FieldValue); CardCaption.Assign(a.CardCaption); EmptySpace.Assign(a.EmptySpace);
		}
	}

	/// <summary>The card view: one card (field: value lines) per row.</summary>
	public partial class CardView : ColumnView
	{
		readonly CardOptionsPrint optionsPrint = new CardOptionsPrint();
		readonly CardViewAppearances appearance = new CardViewAppearances();
		int cardWidth = 200;
		public CardView() { }
		public CardView(GridControl grid) : this() { GridControl = grid; }
		public CardOptionsPrint OptionsPrint { get { return optionsPrint; } }
		public CardViewAppearances Appearance { get { return appearance; } }
		public int CardWidth { get { return cardWidth; } set { cardWidth = value; LayoutChanged(); } }
		public string CardCaptionFormat { get; set; }
		internal override void SynchronizeAppearance(ColumnView src)
		{
			CardView c = src as CardView;
			if (c == null) return;
			appearance.Assign(c.appearance);
			cardWidth = c.cardWidth;
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	using DevExpress.XtraGrid.Views.Base;

	public partial class OptionsColumn
	{
		public DefaultBoolean AllowGroup { get; set; }
		public DefaultBoolean AllowMerge { get; set; }
		public DefaultBoolean AllowSort { get; set; }
		public bool AllowEdit { get; set; }
		public bool AllowFocus { get; set; }
		public bool ReadOnly { get; set; }
		public bool AllowMove { get; set; }
		public bool AllowSize { get; set; }
		public bool FixedWidth { get; set; }
		public bool ShowInCustomizationForm { get; set; }
		public bool AllowIncrementalSearch { get; set; }
		public OptionsColumn() { AllowEdit = AllowFocus = AllowMove = AllowSize = ShowInCustomizationForm = true; AllowGroup = AllowMerge = AllowSort = DefaultBoolean.Default; }
		internal void Assign(OptionsColumn o)
		{
			AllowGroup = o.AllowGroup; AllowMerge = o.AllowMerge; AllowSort = o.AllowSort; AllowEdit = o.AllowEdit; AllowFocus = o.AllowFocus;
			ReadOnly = o.ReadOnly; AllowMove = o.AllowMove; AllowSize = o.AllowSize; FixedWidth = o.FixedWidth; ShowInCustomizationForm = o.ShowInCustomizationForm;
		}
	}

	/// <summary>A column of a view: which field, how it is shown and edited.</summary>
	public partial class GridColumn : Component
	{
		string fieldName = "", caption;
		bool visible = true;
		int visibleIndex = -1, width = 75;
		RepositoryItem columnEdit;
		RepositoryItem defaultEdit;
		readonly FormatInfo displayFormat = new FormatInfo();
		readonly OptionsColumn optionsColumn = new OptionsColumn();
		readonly AppearanceObject appearanceCell = new AppearanceObject(), appearanceHeader = new AppearanceObject();
		internal GridColumnCollection Collection;

		public GridColumn() { }

		public ColumnView View { get { return Collection != null ? Collection.View : null; } }
		public string Name { get; set; }
		public string FieldName { get { return fieldName; } set { fieldName = value ?? ""; Changed(); } }
		public string Caption { get { return string.IsNullOrEmpty(caption) ? fieldName : caption; } set { caption = value; Changed(); } }
		public string CustomizationCaption { get; set; }
		public bool Visible
		{
			get { return visible && visibleIndex >= 0; }
			set { visible = value; if (value && visibleIndex < 0) visibleIndex = Collection != null ? Collection.NextVisibleIndex() : 0; if (!value) visibleIndex = -1; Changed(); }
		}
		public int VisibleIndex
		{
			get { return visible ? visibleIndex : -1; }
			set { visibleIndex = value; visible = value >= 0; Changed(); }
		}
		public int Width { get { return width; } set { width = value; Changed(); } }
		public int AbsoluteIndex { get { return Collection != null ? Collection.IndexOf(this) : -1; } }
		public Type ColumnType { get; set; }
		public object Tag { get; set; }
		public ColumnSortOrder SortOrder { get; set; }
		public int GroupIndex { get; set; }
		public FormatInfo DisplayFormat { get { return displayFormat; } }
		public OptionsColumn OptionsColumn { get { return optionsColumn; } }
		public AppearanceObject AppearanceCell { get { return appearanceCell; } }
		public AppearanceObject AppearanceHeader { get { return appearanceHeader; } }

		/// <summary>The editor settings set for this column, or null.</summary>
		public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Changed(); } }

		/// <summary>The editor settings used: ColumnEdit, or a default text editor of the column.</summary>
		public RepositoryItem RealColumnEdit
		{
			get
			{
				if (columnEdit != null) return columnEdit;
				if (defaultEdit == null)
				{
					defaultEdit = ColumnType == typeof(bool) ? (RepositoryItem)new RepositoryItemCheckEdit() : new RepositoryItemTextEdit();
					defaultEdit.DisplayFormat.Assign(displayFormat);
				}
				return defaultEdit;
			}
		}

		/// <summary>The text shown for a value in this column.</summary>
		public string GetDisplayText(object value)
		{
			RepositoryItem edit = RealColumnEdit;
			if (value == null || value is DBNull) return edit.NullText;
			if (!displayFormat.IsEmpty) return edit.GetDisplayText(displayFormat, value);
			if (columnEdit != null)
			{
				DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi = columnEdit.CreateViewInfo();
				vi.EditValue = value;
				return vi.DisplayText;
			}
			if (value is byte[]) return "(binary)";
			return edit.GetDisplayText(value);
		}

		void Changed() { if (View != null) View.LayoutChanged(); }

		internal GridColumn Clone()
		{
			GridColumn c = new GridColumn();
			c.Name = Name; c.fieldName = fieldName; c.caption = caption; c.visible = visible; c.visibleIndex = visibleIndex;
			c.width = width; c.ColumnType = ColumnType; c.Tag = Tag; c.columnEdit = columnEdit;
			c.displayFormat.Assign(displayFormat); c.optionsColumn.Assign(optionsColumn);
			c.appearanceCell.Assign(appearanceCell); c.appearanceHeader.Assign(appearanceHeader);
			return c;
		}

		public override string ToString() { return Caption; }
	}

	public enum ColumnSortOrder { None, Ascending, Descending }

	public partial class GridColumnCollection : IEnumerable
	{
		readonly List<GridColumn> list = new List<GridColumn>();
		internal GridColumnCollection(ColumnView view) { View = view; }
		public ColumnView View { get; private set; }
		public int Count { get { return list.Count; } }
		public GridColumn this[int index] { get { return list[index]; } }
		public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }
		public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
		public int IndexOf(GridColumn c) { return list.IndexOf(c); }
		public bool Contains(GridColumn c) { return list.Contains(c); }
		public GridColumn ColumnByFieldName(string fieldName) { return list.Find(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase)); }
		public GridColumn ColumnByName(string name) { return list.Find(c => c.Name == name); }
		internal int NextVisibleIndex() { int m = -1; foreach (GridColumn c in list) m = Math.Max(m, c.VisibleIndex); return m + 1; }

		public GridColumn Add() { GridColumn c = new GridColumn(); Add(c); return c; }
		public void Add(GridColumn c)
		{
			if (list.Contains(c)) return;
			if (c.Collection != null) c.Collection.Remove(c);
			list.Add(c);
			c.Collection = this;
			View.LayoutChanged();
		}
		public GridColumn AddField(string fieldName) { GridColumn c = new GridColumn(); c.FieldName = fieldName; c.VisibleIndex = NextVisibleIndex(); Add(c); return c; }
		public void AddRange(GridColumn[] columns) { View.BeginUpdate(); foreach (GridColumn c in columns) Add(c); View.EndUpdate(); }
		public void Remove(GridColumn c) { if (list.Remove(c)) { c.Collection = null; View.LayoutChanged(); } }
		public void Clear() { foreach (GridColumn c in list) c.Collection = null; list.Clear(); View.LayoutChanged(); }
	}
}
