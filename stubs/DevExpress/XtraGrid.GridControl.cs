// Stand-in for DevExpress.XtraGrid.GridControl (with DevExpress.XtraEditors.Container and the
// embedded navigator) on a Windows Forms DataGridView: shows its default view's columns and
// rows, formats cells through the columns' editor settings, edits cells in place with the
// column editors, and reports data errors through the view's exception events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors.Container
{
	/// <summary>Shows editor errors for a container control.</summary>
	public partial class EditorContainerHelper
	{
		readonly Control owner;
		public EditorContainerHelper(Control owner) { this.owner = owner; }
		/// <summary>Shows the error text; returns true when it was shown.</summary>
		public bool ShowEditorError(string errorText)
		{
			if (string.IsNullOrEmpty(errorText)) return false;
			MessageBox.Show(owner != null ? owner.FindForm() : null, errorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return true;
		}
	}

	/// <summary>A control that holds editor settings for its cells.</summary>
	public partial class EditorContainer : UserControl
	{
		readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
		readonly EditorContainerHelper editorHelper;
		readonly UserLookAndFeel lookAndFeel;
		public EditorContainer() { editorHelper = new EditorContainerHelper(this); lookAndFeel = new UserLookAndFeel(this); }
		public RepositoryItemCollection RepositoryItems { get { return repositoryItems; } }
		public EditorContainerHelper EditorHelper { get { return editorHelper; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
	}
}

namespace DevExpress.XtraEditors.Repository
{
	public partial class RepositoryItemCollection : CollectionBase
	{
		public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }
		public int Add(RepositoryItem item) { return List.Add(item); }
		public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) List.Add(i); }
		public bool Contains(RepositoryItem item) { return List.Contains(item); }
		public int IndexOf(RepositoryItem item) { return List.IndexOf(item); }
		public void Remove(RepositoryItem item) { List.Remove(item); }
	}
}

namespace DevExpress.XtraEditors
{
	public partial class NavigatorExceptionEventArgs : ExceptionEventArgs
	{
		public NavigatorExceptionEventArgs(string errorText, Exception exception) : base(errorText, exception) { }
	}
	public delegate void NavigatorExceptionEventHandler(object sender, NavigatorExceptionEventArgs e);

	public enum NavigatorButtonType { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

	public partial class NavigatorButton
	{
		internal readonly ToolStripButton Strip;
		internal NavigatorButton(NavigatorButtonType type, string text, string hint)
		{
			ButtonType = type;
			Strip = new ToolStripButton(text);
			Strip.ToolTipText = hint;
			Strip.DisplayStyle = ToolStripItemDisplayStyle.Text;
		}
		public NavigatorButtonType ButtonType { get; private set; }
		public bool Visible { get { return Strip.Available; } set { Strip.Available = value; } }
		public bool Enabled { get { return Strip.Enabled; } set { Strip.Enabled = value; } }
		public string Hint { get { return Strip.ToolTipText; } set { Strip.ToolTipText = value; } }
	}

	public partial class ControlNavigatorButtons
	{
		internal readonly List<NavigatorButton> All = new List<NavigatorButton>();
		NavigatorButton Make(NavigatorButtonType t, string text, string hint) { NavigatorButton b = new NavigatorButton(t, text, hint); All.Add(b); return b; }
		internal ControlNavigatorButtons()
		{
			First = Make(NavigatorButtonType.First, "|<", "First");
			PrevPage = Make(NavigatorButtonType.PrevPage, "<<", "Previous Page");
			Prev = Make(NavigatorButtonType.Prev, "<", "Previous");
			Next = Make(NavigatorButtonType.Next, ">", "Next");
			NextPage = Make(NavigatorButtonType.NextPage, ">>", "Next Page");
			Last = Make(NavigatorButtonType.Last, ">|", "Last");
			Append = Make(NavigatorButtonType.Append, "+", "Append");
			Remove = Make(NavigatorButtonType.Remove, "-", "Delete");
			Edit = Make(NavigatorButtonType.Edit, "Edit", "Edit");
			EndEdit = Make(NavigatorButtonType.EndEdit, "\u2713", "End Edit");
			CancelEdit = Make(NavigatorButtonType.CancelEdit, "\u00D7", "Cancel Edit");
		}
		public NavigatorButton First { get; private set; }
		public NavigatorButton PrevPage { get; private set; }
		public NavigatorButton Prev { get; private set; }
		public NavigatorButton Next { get; private set; }
		public NavigatorButton NextPage { get; private set; }
		public NavigatorButton Last { get; private set; }
		public NavigatorButton Append { get; private set; }
		public NavigatorButton Remove { get; private set; }
		public NavigatorButton Edit { get; private set; }
		public NavigatorButton EndEdit { get; private set; }
		public NavigatorButton CancelEdit { get; private set; }
	}

	/// <summary>The record navigator under a grid: moves, appends, deletes, ends or cancels edits.</summary>
	public partial class ControlNavigator : ToolStrip
	{
		readonly ControlNavigatorButtons buttons = new ControlNavigatorButtons();
		readonly ToolStripLabel position = new ToolStripLabel();
		public ControlNavigator()
		{
			GripStyle = ToolStripGripStyle.Hidden;
			Dock = DockStyle.Bottom;
			foreach (NavigatorButton b in buttons.All)
			{
				NavigatorButton nb = b;
				b.Strip.Click += delegate { Run(nb.ButtonType); };
				Items.Add(b.Strip);
			}
			Items.Add(position);
		}
		public ControlNavigatorButtons Buttons { get { return buttons; } }
		public event NavigatorExceptionEventHandler NavigatorException;
		public bool ShowToolTips_ { get; set; }
		internal Func<ColumnViewAccess> ViewAccess;

		/// <summary>What the navigator works on.</summary>
		internal class ColumnViewAccess
		{
			public DevExpress.XtraGrid.Views.Base.ColumnView View;
			public DataGridView Grid;
		}

		void Run(NavigatorButtonType type)
		{
			ColumnViewAccess a = ViewAccess != null ? ViewAccess() : null;
			if (a == null || a.View == null) return;
			DevExpress.XtraGrid.Views.Base.ColumnView v = a.View;
			try
			{
				int page = a.Grid != null ? Math.Max(1, a.Grid.DisplayedRowCount(false)) : 10;
				switch (type)
				{
					case NavigatorButtonType.First: v.MoveFirst(); break;
					case NavigatorButtonType.Prev: v.MovePrev(); break;
					case NavigatorButtonType.Next: v.MoveNext(); break;
					case NavigatorButtonType.Last: v.MoveLast(); break;
					case NavigatorButtonType.PrevPage: v.FocusedRowHandle = Math.Max(0, v.FocusedRowHandle - page); break;
					case NavigatorButtonType.NextPage: v.FocusedRowHandle = Math.Min(v.RowCount - 1, v.FocusedRowHandle + page); break;
					case NavigatorButtonType.Append: v.AddNewRow(); if (a.Grid != null) a.Grid.Focus(); break;
					case NavigatorButtonType.Remove:
						if (MessageBox.Show(FindForm(), "Delete record?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							v.DeleteRow(v.FocusedRowHandle);
						break;
					case NavigatorButtonType.Edit: v.ShowEditor(); break;
					case NavigatorButtonType.EndEdit: v.UpdateCurrentRow(); break;
					case NavigatorButtonType.CancelEdit: v.HideEditor(); v.CancelUpdateCurrentRow(); break;
				}
			}
			catch (Exception ex)
			{
				RaiseException(new NavigatorExceptionEventArgs(ex.Message, ex));
			}
			UpdatePosition();
		}

		/// <summary>Lets the handlers decide how an error of a record action is reported.</summary>
		internal void RaiseException(NavigatorExceptionEventArgs e)
		{
			if (NavigatorException != null) NavigatorException(this, e);
			if (e.ExceptionMode == ExceptionMode.DisplayError)
				MessageBox.Show(FindForm(), e.ErrorText, e.WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else if (e.ExceptionMode == ExceptionMode.ThrowException && e.Exception != null)
				throw e.Exception;
		}

		internal void UpdatePosition()
		{
			ColumnViewAccess a = ViewAccess != null ? ViewAccess() : null;
			if (a == null || a.View == null) { position.Text = ""; return; }
			int f = a.View.FocusedRowHandle;
			position.Text = string.Format("Record {0} of {1}", f >= 0 ? f + 1 : 0, a.View.RowCount);
		}
	}
}

namespace DevExpress.XtraGrid
{
	public partial class ViewCollection : CollectionBase
	{
		public BaseView this[int index] { get { return (BaseView)List[index]; } }
		public int Add(BaseView view) { return List.Contains(view) ? List.IndexOf(view) : List.Add(view); }
		public void AddRange(BaseView[] views) { foreach (BaseView v in views) Add(v); }
		public bool Contains(BaseView view) { return List.Contains(view); }
		public void Remove(BaseView view) { List.Remove(view); }
	}

	/// <summary>A data grid showing its default view in a DataGridView.</summary>
	public partial class GridControl : DevExpress.XtraEditors.Container.EditorContainer, ISupportInitialize
	{
		public const int InvalidRowHandle = int.MinValue;
		public const int NewItemRowHandle = int.MinValue + 1;

		readonly DataGridView grid;
		readonly ControlNavigator navigator;
		BaseView mainView, defaultView;
		object dataSource;
		string dataMember = "";
		int initCount;
		BaseEdit inplace;
		DataGridViewCell inplaceCell;

		public GridControl()
		{
			grid = new RowGrid();
			grid.Dock = DockStyle.Fill;
			grid.AutoGenerateColumns = false;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false; // Ctrl+Delete deletes, after asking (see OnGridKeyDown)
			grid.AllowUserToResizeRows = false;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.BackgroundColor = SystemColors.Window;
			grid.RowHeadersWidth = 24;
			grid.CellFormatting += OnCellFormatting;
			grid.CellPainting += OnCellPainting;
			grid.DataError += OnDataError;
			grid.CurrentCellChanged += OnCurrentCellChanged;
			grid.SelectionChanged += OnGridSelectionChanged;
			grid.CellBeginEdit += OnCellBeginEdit;
			grid.DataBindingComplete += delegate { navigator.UpdatePosition(); AdjustRowHeights(true); };
			grid.Scroll += delegate { CloseInplace(true); AdjustRowHeights(false); };
			grid.ColumnWidthChanged += delegate { AdjustRowHeights(true); };
			grid.KeyDown += OnGridKeyDown;
			grid.PreviewKeyDown += delegate (object s, PreviewKeyDownEventArgs e) { searchKey = e.KeyCode != Keys.F2; };
			grid.KeyPress += delegate (object s, KeyPressEventArgs e)
			{
				OnKeyPress(e);
				if (!e.Handled) IncrementalSearch(e);
				// the key that opens a cell's own editor is typed into it
				if (!e.Handled && opening && !char.IsControl(e.KeyChar)) { typedKey += e.KeyChar; e.Handled = true; }
			};
			grid.MouseDown += delegate (object s, MouseEventArgs e) { searchKey = false; OnMouseDown(e); };
			grid.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
			grid.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
			grid.Click += delegate { OnClick(EventArgs.Empty); };
			navigator = new ControlNavigator();
			navigator.Visible = false;
			navigator.ViewAccess = () => new ControlNavigator.ColumnViewAccess { View = defaultView as ColumnView, Grid = grid };
			cards = new CardPanel();
			cards.Dock = DockStyle.Fill;
			cards.Visible = false;
			cards.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
			cards.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
			cards.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
			Controls.Add(cards);
			Controls.Add(grid);
			Controls.Add(navigator);
			grid.DataBindingComplete += delegate { if (cards.Visible) cards.UpdateLayout(); };
			grid.CurrentCellChanged += delegate { if (cards.Visible) cards.Invalidate(); };
		}

		/// <summary>
		/// Mono's DataGridView lets the data source's refusal of a row, when a key or a click enters
		/// another row and so ends the row's edit, escape; it is reported as a data error of that row,
		/// as .NET's DataGridView does.
		/// </summary>
		class RowGrid : DataGridView
		{
			protected override bool ProcessDataGridViewKey(KeyEventArgs e)
			{
				try { return base.ProcessDataGridViewKey(e); }
				catch (Exception ex) { RowCommitError(ex); return true; }
			}
			/// <summary>Enter in an editor over a cell reaches the grid first: the editor's value is written before the grid takes the key.</summary>
			protected override bool ProcessDialogKey(Keys keyData)
			{
				GridControl owner = Parent as GridControl;
				if (keyData == Keys.Enter && owner != null && owner.inplace != null) { owner.CloseInplace(true); Focus(); }
				return base.ProcessDialogKey(keyData);
			}
			/// <summary>
			/// The list read again under a cell's edit (its row is gone, or a sorted list moved the row its
			/// value was just written into) drops the edit, as the grid does on a reset, before the current
			/// cell moves: ending it wrote into the gone row, was refused, and the move was tried again and
			/// again, or wrote the value again into the row now at the old index, which moved too, and so
			/// on. Otherwise the value of the editor over the cell is written before the move, which ends
			/// the row's edit (a new row was inserted without it). A cell left (the one current before the
			/// value was written: the list read again makes its row's first cell current) is ended before
			/// the move, and the row moved to found again: a sorted list moved the ended row to its place
			/// inside the move, and the grid read a cell by the old indexes (Index was out of range).
			/// </summary>
			protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
			{
				GridControl owner = Parent as GridControl;
				CurrencyManager cm = DataSource == null ? null : BindingContext[DataSource, DataMember] as CurrencyManager;
				if (!moving) movedFrom = -1;
				// taken before the editor's value is written: that can move the row in a sorted list
				object row = cm != null && rowIndex >= 0 && rowIndex < cm.Count ? cm.List[rowIndex] : null;
				int column = CurrentCellAddress.X;
				if (owner != null && cm != null && (CurrentCellAddress.Y >= cm.Count || rowIndex < 0)) { owner.CloseInplace(false); CancelEdit(); }
				else if (owner != null && (columnIndex != CurrentCellAddress.X || rowIndex != CurrentCellAddress.Y)) owner.CloseInplace(true);
				bool rowLeft = rowIndex != CurrentCellAddress.Y;
				if (cm != null && cm.Position == CurrentCellAddress.Y && (rowLeft || columnIndex != column) && rowIndex >= 0 && rowIndex < cm.Count)
				{
					if (!EndEdit()) return false;
					if (rowLeft) cm.EndCurrentEdit();
					movedFrom = rowIndex;
					rowIndex = movedTo = cm.List.IndexOf(row);
				}
				moving = true;
				try { return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick); }
				finally { moving = false; }
			}
			bool moving;
			int movedFrom = -1, movedTo;
			/// <summary>After a move the grid selects the row by the index it asked for; a row found again elsewhere is selected where it is.</summary>
			protected override void SetSelectedRowCore(int rowIndex, bool selected)
			{
				if (selected && rowIndex == movedFrom) { rowIndex = movedTo; movedFrom = -1; }
				base.SetSelectedRowCore(rowIndex, selected);
			}
			/// <summary>The value of the editor over a cell is written before the rows are sorted, as the grid's own edit is ended there.</summary>
			public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
			{
				GridControl owner = Parent as GridControl;
				if (owner != null) owner.CloseInplace(true);
				base.Sort(dataGridViewColumn, direction);
			}
			protected override void OnMouseDown(MouseEventArgs e)
			{
				try { base.OnMouseDown(e); }
				catch (Exception ex) { RowCommitError(ex); }
			}
			void RowCommitError(Exception ex)
			{
				CurrencyManager cm = DataSource == null ? null : BindingContext[DataSource, DataMember] as CurrencyManager;
				OnDataError(false, new DataGridViewDataErrorEventArgs(ex, -1, cm != null ? cm.Position : CurrentCellAddress.Y, DataGridViewDataErrorContexts.Commit | DataGridViewDataErrorContexts.CurrentCellChange));
			}
		}

		/// <summary>Shows a card view; the DataGridView stays bound (hidden) and gives the rows.</summary>
		readonly CardPanel cards;

		/// <summary>The DataGridView that shows the rows.</summary>
		public DataGridView InnerGrid { get { return grid; } }

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; OnDataSourceChanged(); }
		}
		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value ?? ""; OnDataSourceChanged(); }
		}

		/// <summary>The top view of the grid.</summary>
		public BaseView MainView
		{
			get
			{
				if (mainView == null && initCount == 0) MainView = new GridView();
				return mainView;
			}
			set
			{
				mainView = value;
				if (value != null) { value.GridControl = this; views.Add(value); }
				defaultView = value;
				ShowView();
			}
		}

		/// <summary>The view that is shown.</summary>
		public BaseView DefaultView { get { return defaultView ?? MainView; } }
		public BaseView FocusedView { get { return DefaultView; } set { SetDefaultView(value); } }

		/// <summary>Shows another view of the grid.</summary>
		public void SetDefaultView(BaseView view)
		{
			if (view == null) return;
			if (view.GridControl != this) view.GridControl = this;
			defaultView = view;
			ShowView();
		}

		/// <summary>The views of the grid.</summary>
		public ViewCollection ViewCollection { get { return views; } }
		readonly ViewCollection views = new ViewCollection();

		public ControlNavigator EmbeddedNavigator { get { return navigator; } }
		public bool UseEmbeddedNavigator { get { return navigator.Visible; } set { navigator.Visible = value; } }

		public void BeginInit() { initCount++; }
		public void EndInit() { if (initCount > 0) initCount--; if (initCount == 0) ShowView(); }
		public void BeginUpdate() { initCount++; }
		public void EndUpdate() { EndInit(); }
		public void ForceInitialize() { ShowView(); }

		void OnDataSourceChanged()
		{
			if (initCount > 0) return;
			ColumnView cv = DefaultView as ColumnView;
			if (cv != null && cv.Columns.Count > 0 && cv.OptionsBehavior.AutoPopulateColumns && ColumnsDiffer(cv)) cv.Columns.Clear();
			ShowView();
			if (cv != null) cv.RaiseDataSourceChanged();
		}

		bool ColumnsDiffer(ColumnView cv)
		{
			ViewDataControllerProbe probe = new ViewDataControllerProbe(dataSource, dataMember);
			foreach (GridColumn c in cv.Columns) if (!probe.Has(c.FieldName)) return true;
			return false;
		}

		/// <summary>Field names of a data source.</summary>
		class ViewDataControllerProbe
		{
			readonly PropertyDescriptorCollection props;
			public ViewDataControllerProbe(object ds, string dm)
			{
				props = ds == null ? null : DevExpress.Data.ViewDataController.GetProperties(DevExpress.Data.ViewDataController.ResolveList(ds, dm));
			}
			public bool Has(string name) { return props != null && props.Find(name, true) != null; }
		}

		public void RefreshDataSource()
		{
			ColumnView cv = DefaultView as ColumnView;
			if (cv != null) cv.DataController.Refresh();
			grid.Refresh();
			navigator.UpdatePosition();
		}

		bool showing;
		BaseView boundView;
		string boundKey;

		/// <summary>Binds the DataGridView to the default view's columns and the data source.</summary>
		internal void ShowView()
		{
			if (initCount > 0 || showing) return;
			ColumnView view = DefaultView as ColumnView;
			showing = true;
			try
			{
				CloseInplace(false);
				if (mainView is ColumnView && mainView != view)
				{
					((ColumnView)mainView).grid = null;
				}
				if (view == null) { grid.DataSource = null; grid.Columns.Clear(); return; }
				view.grid = grid;
				object ds = dataSource;
				string dm = dataMember;
				if (ds == null && view.DataController.DataSource != null) { ds = view.DataController.DataSource; dm = view.DataController.DataMember; }
				if (view.DataController.DataSource != ds || view.DataController.DataMember != dm)
					view.DataController.SetDataSource(ds, dm);
				if (view.Columns.Count == 0 && ds != null && view.OptionsBehavior.AutoPopulateColumns)
					view.PopulateColumns();

				List<GridColumn> cols = new List<GridColumn>();
				foreach (GridColumn c in view.Columns) if (c.Visible) cols.Add(c);
				cols.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
				// The same view, data and column set only needs the column settings again; anything
				// else is bound anew.
				System.Text.StringBuilder key = new System.Text.StringBuilder();
				foreach (GridColumn c in cols) key.Append(c.FieldName).Append('|').Append(c.GetHashCode()).Append('|').Append(c.ColumnEdit == null ? 0 : c.ColumnEdit.GetHashCode()).Append(';');
				bool same = boundView == view && ReferenceEquals(grid.DataSource, ds) && grid.DataMember == (ds != null ? dm : grid.DataMember) && boundKey == key.ToString();
				grid.SuspendLayout();
				if (!same)
				{
					grid.DataSource = null;
					grid.Columns.Clear();
					foreach (GridColumn c in cols)
					{
						DataGridViewColumn dc = c.ColumnEdit == null && c.ColumnType == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
						dc.DataPropertyName = c.FieldName;
						dc.Name = c.FieldName;
						dc.Tag = c;
						grid.Columns.Add(dc);
					}
				}
				foreach (DataGridViewColumn dc in grid.Columns)
				{
					GridColumn c = (GridColumn)dc.Tag;
					if (dc.HeaderText != c.Caption) dc.HeaderText = c.Caption;
					int w = c.Width > 0 ? c.Width : 75;
					if (dc.Width != w) dc.Width = w;
					dc.ReadOnly = c.OptionsColumn.ReadOnly || !c.OptionsColumn.AllowEdit;
					dc.SortMode = c.OptionsColumn.AllowSort == DevExpress.Utils.DefaultBoolean.False ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Automatic;
					c.AppearanceCell.ApplyTo(dc.DefaultCellStyle);
					c.AppearanceHeader.ApplyTo(dc.HeaderCell.Style);
					if (c.ColumnEdit is RepositoryItemMemoEdit) dc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
				}
				ApplyViewOptions(view);
				if (!same && ds != null)
				{
					grid.DataMember = dm;
					grid.DataSource = ds;
					CurrencyManager cm = grid.BindingContext[ds, dm] as CurrencyManager;
					if (boundList != null) boundList.ListChanged -= OnListChanged;
					boundList = cm;
					if (cm != null) cm.ListChanged += OnListChanged;
				}
				boundView = view;
				boundKey = key.ToString();
				bool isCard = view is DevExpress.XtraGrid.Views.Card.CardView;
				cards.View = isCard ? (DevExpress.XtraGrid.Views.Card.CardView)view : null;
				if (cards.Visible != isCard) { cards.Visible = isCard; grid.Visible = !isCard; }
				grid.ResumeLayout();
				if (!same) RestoreSelection(view);
			}
			finally { showing = false; }
			navigator.UpdatePosition();
		}

		void RestoreSelection(ColumnView view)
		{
			List<int> sel = new List<int>(view.SelectionSet);
			if (sel.Count == 0 || grid.Rows.Count == 0) return;
			view.SyncingSelection = true;
			try
			{
				grid.ClearSelection();
				foreach (int r in sel) if (r >= 0 && r < grid.Rows.Count) grid.Rows[r].Selected = true;
			}
			finally { view.SyncingSelection = false; }
		}

		/// <summary>Applies the view's options to the DataGridView.</summary>
		internal void ApplyViewOptions(ColumnView view)
		{
			if (view != DefaultView) return;
			grid.MultiSelect = view.OptionsSelection.MultiSelect;
			grid.ReadOnly = !view.OptionsBehavior.Editable || view.OptionsBehavior.ReadOnly;
			grid.EditMode = view.OptionsBehavior.EditorShowMode == DevExpress.Utils.EditorShowMode.MouseUp || view.OptionsBehavior.EditorShowMode == DevExpress.Utils.EditorShowMode.Click
				? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditOnKeystrokeOrF2;
			GridView gv = view as GridView;
			if (gv != null)
			{
				grid.RowHeadersVisible = gv.OptionsView.ShowIndicator;
				grid.AutoSizeColumnsMode = gv.OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
				gv.Appearance.Row.ApplyTo(grid.DefaultCellStyle);
				gv.Appearance.HeaderPanel.ApplyTo(grid.ColumnHeadersDefaultCellStyle);
				if (gv.OptionsView.EnableAppearanceOddRow) gv.Appearance.OddRow.ApplyTo(grid.AlternatingRowsDefaultCellStyle);
			}
			else
				grid.RowHeadersVisible = true;
		}

		readonly HashSet<DataGridViewRow> measuredRows = new HashSet<DataGridViewRow>();

		/// <summary>Rows with cells whose view info adapts its height (IHeightAdaptable) get that height; only shown rows are measured.</summary>
		void AdjustRowHeights(bool all)
		{
			if (all) measuredRows.Clear();
			List<DataGridViewColumn> adaptable = new List<DataGridViewColumn>();
			foreach (DataGridViewColumn dc in grid.Columns)
			{
				GridColumn c = dc.Tag as GridColumn;
				if (c != null && c.ColumnEdit != null && dc.Visible && c.ColumnEdit.CreateViewInfo() is DevExpress.XtraEditors.ViewInfo.IHeightAdaptable) adaptable.Add(dc);
			}
			if (adaptable.Count == 0 || grid.Rows.Count == 0) return;
			int first = Math.Max(0, grid.FirstDisplayedScrollingRowIndex);
			int count = grid.DisplayedRowCount(true) + 1;
			using (Graphics g = grid.CreateGraphics())
			using (GraphicsCache cache = new GraphicsCache(g))
			{
				for (int r = first; r < grid.Rows.Count && r < first + count; r++)
				{
					DataGridViewRow row = grid.Rows[r];
					if (row.IsNewRow || measuredRows.Contains(row)) continue;
					measuredRows.Add(row);
					int h = grid.RowTemplate.Height;
					foreach (DataGridViewColumn dc in adaptable)
					{
						GridColumn c = (GridColumn)dc.Tag;
						DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi = c.ColumnEdit.CreateViewInfo();
						vi.EditValue = row.Cells[dc.Index].Value;
						vi.Bounds = new Rectangle(0, 0, dc.Width - 4, h);
						vi.PaintAppearance.Font = grid.DefaultCellStyle.Font ?? Font;
						h = Math.Max(h, ((DevExpress.XtraEditors.ViewInfo.IHeightAdaptable)vi).CalcHeight(cache, dc.Width - 4) + 2);
					}
					if (row.Height != h) row.Height = h;
				}
			}
		}

		static GridColumn ColumnOf(DataGridView g, int columnIndex)
		{
			return columnIndex >= 0 && columnIndex < g.Columns.Count ? g.Columns[columnIndex].Tag as GridColumn : null;
		}

		void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			GridColumn c = ColumnOf(grid, e.ColumnIndex);
			if (c == null || e.RowIndex < 0 || grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn) return;
			try
			{
				e.Value = c.GetDisplayText(e.Value);
				e.FormattingApplied = true;
			}
			catch (Exception) { e.FormattingApplied = false; }
		}

		/// <summary>Cells whose editor has its own painter are drawn by that painter (e.g. LOB icons).</summary>
		void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex < 0) return;
			GridColumn c = ColumnOf(grid, e.ColumnIndex);
			if (c == null || c.ColumnEdit == null) return;
			DevExpress.XtraEditors.Registrator.EditorClassInfo info = c.ColumnEdit.ClassInfo;
			if (info == null || info.Painter == null) return;
			// The selection background is asked for by name: Mono's PaintBackground(_, true) paints
			// only Background | Border, so a selected cell got its plain back colour under the
			// selection fore colour of the text (white on white).
			bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
			e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.SelectionBackground | DataGridViewPaintParts.Border);
			DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi = c.ColumnEdit.CreateViewInfo();
			vi.EditValue = e.Value;
			Rectangle r = e.CellBounds;
			r.Inflate(-2, -1);
			vi.Bounds = r;
			if (selected) vi.PaintAppearance.ForeColor = e.CellStyle.SelectionForeColor;
			vi.PaintAppearance.Font = e.CellStyle.Font;
			using (GraphicsCache cache = new GraphicsCache(e.Graphics))
				info.Painter.Draw(new ControlGraphicsInfoArgs(vi, cache, r));
			e.Handled = true;
		}

		void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			ColumnView v = DefaultView as ColumnView;
			e.ThrowException = false;
			if (v == null || e.Exception == null) return;
			ExceptionMode mode;
			if ((e.Context & DataGridViewDataErrorContexts.Commit) != 0 && (e.Context & (DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.PreferredSize)) == 0 && e.ColumnIndex < 0)
				mode = v.RaiseInvalidRow(e.Exception, e.RowIndex);
			else if ((e.Context & DataGridViewDataErrorContexts.Display) != 0 || (e.Context & DataGridViewDataErrorContexts.Formatting) != 0)
				return;
			else
				mode = v.RaiseInvalidValue(e.Exception, grid.CurrentCell != null ? grid.CurrentCell.EditedFormattedValue : null);
			e.Cancel = mode != ExceptionMode.Ignore;
		}

		int lastFocused = InvalidRowHandle;
		void OnCurrentCellChanged(object sender, EventArgs e)
		{
			CloseInplace(true);
			ColumnView v = DefaultView as ColumnView;
			if (v == null) return;
			int f = grid.CurrentCell != null ? grid.CurrentCell.RowIndex : InvalidRowHandle;
			if (grid.CurrentCell != null) v.FocusedColumn = ColumnOf(grid, grid.CurrentCell.ColumnIndex);
			if (f != lastFocused)
			{
				int prev = lastFocused;
				lastFocused = f;
				v.RaiseFocusedRowChanged(prev, f);
			}
			navigator.UpdatePosition();
		}

		void OnGridSelectionChanged(object sender, EventArgs e)
		{
			ColumnView v = DefaultView as ColumnView;
			if (v == null || v.SyncingSelection || showing) return;
			v.TakeGridSelection();
			v.OnSelectionChanged();
		}

		string searchText = "";
		DateTime searchTime;
		bool searchKey;

		/// <summary>
		/// With the view's incremental search on, moves to the first row whose focused cell begins
		/// with the characters typed (a pause of a second starts a new search).
		/// </summary>
		void IncrementalSearch(KeyPressEventArgs e)
		{
			ColumnView v = DefaultView as ColumnView;
			if (v == null || !v.OptionsBehavior.AllowIncrementalSearch || grid.IsCurrentCellInEditMode || grid.CurrentCell == null || char.IsControl(e.KeyChar))
				return;
			e.Handled = true;
			if (DateTime.Now - searchTime > TimeSpan.FromSeconds(1)) searchText = "";
			searchTime = DateTime.Now;
			string text = searchText + e.KeyChar;
			int column = grid.CurrentCell.ColumnIndex;
			foreach (DataGridViewRow row in grid.Rows)
			{
				object value = row.Cells[column].FormattedValue;
				if (value != null && value.ToString().StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
				{
					searchText = text;
					grid.CurrentCell = row.Cells[column];
					return;
				}
			}
		}

		void OnGridKeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
			if (e.Handled) return;
			ColumnView v = DefaultView as ColumnView;
			if (e.KeyCode == Keys.Delete && e.Control && v != null && !grid.ReadOnly && v.RowCount > 0)
			{
				e.Handled = true;
				if (MessageBox.Show(FindForm(), "Delete record?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					try { v.DeleteSelectedRows(); }
					catch (Exception ex)
					{
						NavigatorExceptionEventArgs ne = new NavigatorExceptionEventArgs(ex.Message, ex);
						navigator.RaiseException(ne);
					}
					navigator.UpdatePosition();
				}
				return;
			}
			if (e.KeyCode == Keys.F2 && grid.CurrentCell != null)
			{
				GridColumn c = ColumnOf(grid, grid.CurrentCell.ColumnIndex);
				if (c != null && c.ColumnEdit != null && !grid.ReadOnly && !grid.CurrentCell.ReadOnly)
				{
					ShowInplace(grid.CurrentCell, c);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Mono's DataGridView adds a second row when a row added to the list is committed: the rows
		/// are then read again from the list.
		/// </summary>
		void OnListChanged(object sender, ListChangedEventArgs e)
		{
			CurrencyManager cm = boundList;
			if (cm == null || grid.Rows.Count <= cm.Count || !IsHandleCreated) return;
			BeginInvoke((MethodInvoker)delegate { if (cm == boundList && grid.Rows.Count > cm.Count) cm.Refresh(); });
		}

		CurrencyManager boundList;

		/// <summary>Cells of columns with their own editor are edited with that editor over the cell.</summary>
		void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// with incremental search a typed key searches; F2 or the mouse edits
			ColumnView v = DefaultView as ColumnView;
			if (searchKey && v != null && v.OptionsBehavior.AllowIncrementalSearch) { e.Cancel = true; return; }
			GridColumn c = ColumnOf(grid, e.ColumnIndex);
			if (c == null || c.ColumnEdit == null || e.RowIndex < 0) return;
			e.Cancel = true;
			// a typed key begins the edit on its key down and again on its character
			if (opening) return;
			DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
			opening = true;
			BeginInvoke((MethodInvoker)delegate { ShowInplace(cell, c); });
		}

		bool opening;
		string typedKey = "";

		void ShowInplace(DataGridViewCell cell, GridColumn c)
		{
			string typed = typedKey;
			opening = false;
			typedKey = "";
			CloseInplace(true);
			if (cell.DataGridView != grid || cell.RowIndex < 0) return;
			BaseEdit edit = c.ColumnEdit.CreateEditor();
			edit.InplaceType = true;
			object value = cell.Value;
			edit.EditValue = value;
			edit.IsModified = false;
			Rectangle r = grid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);
			edit.Bounds = new Rectangle(r.X, r.Y, Math.Max(r.Width, 60), Math.Max(r.Height, 20));
			inplace = edit;
			inplaceCell = cell;
			edit.KeyDown += delegate (object s, KeyEventArgs ke)
			{
				if (ke.KeyCode == Keys.Escape) { ke.Handled = true; CloseInplace(false); grid.Focus(); }
				else if (ke.KeyCode == Keys.Enter) { ke.Handled = true; CloseInplace(true); grid.Focus(); }
			};
			// Focus going to the editor's own drop-down does not end the edit.
			edit.Leave += delegate
			{
				if (inplace != edit) return;
				BeginInvoke((MethodInvoker)delegate
				{
					PopupBaseEdit pe = edit as PopupBaseEdit;
					if (inplace == edit && !edit.ContainsFocus && (pe == null || !pe.IsPopupOpen)) CloseInplace(true);
				});
			};
			grid.Controls.Add(edit);
			edit.BringToFront();
			edit.Focus();
			// a hidden text box takes no typed key (the text is edited through the editor's button)
			TextEdit text = edit as TextEdit;
			if (typed.Length > 0 && text != null && text.MaskBox != null && !text.TextHidden)
			{
				text.MaskBox.Text = typed;
				text.MaskBox.SelectionStart = typed.Length;
			}
		}

		void WriteCell(DataGridViewCell cell, object value)
		{
			if (cell.DataGridView == null || cell.RowIndex < 0) return;
			try { cell.Value = value ?? DBNull.Value; }
			catch (Exception ex)
			{
				ColumnView v = DefaultView as ColumnView;
				if (v != null) v.RaiseInvalidValue(ex, value);
			}
		}

		internal void CloseInplace(bool save)
		{
			BaseEdit edit = inplace;
			if (edit == null) return;
			inplace = null;
			if (save && edit.IsModified && inplaceCell != null) WriteCell(inplaceCell, edit.EditValue);
			inplaceCell = null;
			grid.Controls.Remove(edit);
			edit.Dispose();
		}

		/// <summary>Opens the print preview of the default view.</summary>
		public virtual void ShowPrintPreview() { DevExpress.XtraPrinting.PrintHelper.ShowPreview(this, LookAndFeel); }
		public virtual void Print() { DevExpress.XtraPrinting.PrintHelper.Print(this); }

		void ISupportInitialize.BeginInit() { BeginInit(); }
		void ISupportInitialize.EndInit() { EndInit(); }
	}
}
