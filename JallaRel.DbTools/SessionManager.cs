/*
 * Tool window that shows the server's sessions in a grid and the statement of the focused session
 * beneath it. A subclass reads the sessions by calling FillTable, fills the lower panel and runs
 * the kill statements. UpdateManager refreshes the list under a wait cursor, restores focus to the
 * same session and then reads the details. A 300 ms navigation timer delays the details read after
 * the focus moves. A 5-second timer drives auto refresh. The updating and inAction flags keep
 * refreshes from overlapping and switch the buttons off.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The session manager tool window: the sessions of the server of a connection in a grid
	/// (table "Sessions"), the statement of the focused session below, and actions to refresh
	/// the list and end a session or all sessions of a user. The provider's subclass gives the
	/// queries and the kill statements.
	/// </summary>
	internal class SessionManager : ToolWindowControl, IConnectable
	{
		#region Fields

		/// <summary>
		/// The columns of the Sessions table that are shown in the grid; the others stay hidden.
		/// </summary>
		protected static ArrayList columnsSessions = new ArrayList();

		protected BarManager barManager;
		protected Bar barConnection;
		protected PopupMenu popupMenu;
		protected BarButtonItem btRefresh;
		protected BarButtonItem btKillSession;
		protected BarButtonItem btKillUser;
		protected BarCheckItem btAutoRefresh;
		protected BarStaticItem lbConnection;
		protected GridControl dgSessions;
		protected GridView dgSessionsView;
		protected Panel pnAreaAdditional;
		protected TextBox edSqlText;
		protected Splitter splitter;
		protected Timer timerNavigation;
		protected Timer timerRefresh;
		/// <summary>
		/// Holds the fetched tables by name; FillTable replaces any table that has the same name.
		/// </summary>
		protected DataSet dataSet = new DataSet();
		/// <summary>
		/// While set, the buttons are disabled and auto refresh skips its ticks.
		/// </summary>
		protected bool inAction;

		private IDataConnectionSupport connectionSupport;
		private bool connectOnActivate;
		/// <summary>
		/// Blocks a nested refresh, and keeps focus changes made during a refresh from starting the
		/// navigation timer.
		/// </summary>
		private bool updating;

		#endregion

		public SessionManager()
		{
			InitializeComponent();
			HelpKeyword = HelpKeywords.SessionManager;
			this.Activated += new EventHandler(SessionManager_Activated);
		}

		#region InitializeComponent

		private void InitializeComponent()
		{
			barManager = new BarManager();
			barConnection = new Bar(barManager, "Sessions");
			popupMenu = new PopupMenu();
			btRefresh = new BarButtonItem(barManager, SR.RefreshDataCmdText);
			btKillSession = new BarButtonItem(barManager, SR.SessionManagerKillSession);
			btKillUser = new BarButtonItem(barManager, SR.SessionManagerKillUser);
			btAutoRefresh = new BarCheckItem();
			lbConnection = new BarStaticItem();
			dgSessions = new GridControl();
			dgSessionsView = new GridView();
			pnAreaAdditional = new Panel();
			edSqlText = new TextBox();
			splitter = new Splitter();
			timerNavigation = new Timer();
			timerRefresh = new Timer();

			((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
			((System.ComponentModel.ISupportInitialize)popupMenu).BeginInit();
			SuspendLayout();

			barManager.Form = this;
			barManager.Bars.Add(barConnection);
			barManager.Items.AddRange(new BarItem[] { btRefresh, btKillSession, btKillUser, btAutoRefresh, lbConnection });
			barConnection.Text = SR.SessionManager;
			barConnection.DockStyle = BarDockStyle.Top;
			barConnection.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(btRefresh),
				new LinkPersistInfo(btKillSession),
				new LinkPersistInfo(btKillUser),
				new LinkPersistInfo(btAutoRefresh),
				new LinkPersistInfo(lbConnection) });

			btRefresh.Caption = SR.RefreshDataCmdText;
			btRefresh.Hint = SR.RefreshDataCmdToolTip;
			btRefresh.ItemClick += new ItemClickEventHandler(btRefresh_ItemClick);
			btKillSession.Caption = "Kill Session";
			btKillSession.Hint = "Ends the connection of the selected session";
			btKillSession.Enabled = false;
			btKillSession.ItemClick += new ItemClickEventHandler(btKillSession_ItemClick);
			btKillUser.Caption = "Kill User";
			btKillUser.Hint = "Ends all listed sessions of the user of the selected session";
			btKillUser.Enabled = false;
			btKillUser.ItemClick += new ItemClickEventHandler(btKillUser_ItemClick);
			btAutoRefresh.Manager = barManager;
			btAutoRefresh.Caption = "Auto Refresh";
			btAutoRefresh.Hint = "Refreshes the list every 5 seconds";
			btAutoRefresh.CheckedChanged += new ItemClickEventHandler(btAutoRefresh_CheckedChanged);
			lbConnection.Manager = barManager;

			popupMenu.Manager = barManager;
			popupMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(btRefresh),
				new LinkPersistInfo(btKillSession),
				new LinkPersistInfo(btKillUser) });

			dgSessions.Dock = DockStyle.Fill;
			dgSessions.MainView = dgSessionsView;
			dgSessions.MouseUp += new MouseEventHandler(dgSessions_MouseUp);
			dgSessionsView.GridControl = dgSessions;
			dgSessionsView.OptionsBehavior.Editable = false;
			dgSessionsView.OptionsSelection.MultiSelect = false;
			dgSessionsView.FocusedRowChanged += new FocusedRowChangedEventHandler(dgSessionsView_FocusedRowChanged);

			pnAreaAdditional.Dock = DockStyle.Bottom;
			pnAreaAdditional.Height = 100;
			pnAreaAdditional.Controls.Add(edSqlText);
			edSqlText.Dock = DockStyle.Fill;
			edSqlText.Multiline = true;
			edSqlText.ReadOnly = true;
			edSqlText.ScrollBars = ScrollBars.Both;
			edSqlText.WordWrap = false;
			edSqlText.Font = new Font(FontFamily.GenericMonospace, 9f);
			splitter.Dock = DockStyle.Bottom;

			timerNavigation.Interval = 300;
			timerNavigation.Tick += new EventHandler(timerNavigation_Tick);
			timerRefresh.Interval = 5000;
			timerRefresh.Tick += new EventHandler(timerRefresh_Tick);

			Controls.Add(dgSessions);
			Controls.Add(splitter);
			Controls.Add(pnAreaAdditional);
			Name = "SessionManager";
			Size = new Size(600, 400);

			((System.ComponentModel.ISupportInitialize)barManager).EndInit();
			((System.ComponentModel.ISupportInitialize)popupMenu).EndInit();
			ResumeLayout(false);
		}

		#endregion

		#region IConnectable

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				if (connectionSupport == value)
					return;
				connectionSupport = value;
				lbConnection.Caption = connectionSupport != null && connectionSupport.DataConnection != null ?
					connectionSupport.DataConnection.Name : string.Empty;
				// Data from the previous server is dropped before the new connection is read.
				dataSet.Tables.Clear();
				dgSessions.DataSource = null;
				SetSqlText(string.Empty);
				if (connectionSupport != null)
					UpdateManager();
				else
					UpdateButtons();
			}
		}

		public bool ConnectOnActivate
		{
			get { return connectOnActivate; }
			set { connectOnActivate = value; }
		}

		public bool AllowChangeConnection
		{
			get { return true; }
		}

		/// <summary>
		/// The provider whose connections the manager works with; Guid.Empty takes any.
		/// </summary>
		public virtual Guid Provider
		{
			get { return Guid.Empty; }
		}

		public void OnConnectionChanging(bool deleting)
		{
			if (deleting)
				ConnectionSupport = null;
		}

		public void OnClosing()
		{
			btAutoRefresh.Checked = false;
			timerRefresh.Stop();
			timerNavigation.Stop();
		}

		/// <summary>
		/// On activation with ConnectOnActivate the manager takes the current connection.
		/// </summary>
		private void SessionManager_Activated(object sender, EventArgs e)
		{
			if (!connectOnActivate)
				return;
			// Cleared so the current connection is taken only on the next activation.
			connectOnActivate = false;
			IDataConnection connection = ServiceManager.Connections.CurrentConnection;
			if (connection != null && (Provider == Guid.Empty || connection.Provider == Provider))
			{
				// The same connection only refreshes; a different one goes through the setter,
				// which clears and reloads the window.
				if (connection.ConnectionSupport == connectionSupport)
					UpdateManager();
				else
					ConnectionSupport = connection.ConnectionSupport;
			}
		}

		#endregion

		#region Overridables

		protected virtual void UpdateButtons()
		{
			// The kill actions need a selected row and are off while the grid is grouped.
			bool hasRow = connectionSupport != null && !inAction && dgSessionsView.RowCount > 0 &&
				dgSessionsView.SelectedRowsCount > 0 && dgSessionsView.GroupCount == 0;
			btKillSession.Enabled = hasRow;
			btKillUser.Enabled = hasRow;
			btRefresh.Enabled = connectionSupport != null && !inAction;
		}

		/// <summary>
		/// Reads the sessions; the subclass fills the "Sessions" table.
		/// </summary>
		protected virtual void DoUpdateSessions()
		{
			// A subclass that calls this base first reads from an open connection.
			if (connectionSupport != null && !connectionSupport.IsOpen)
				connectionSupport.Open();
		}

		/// <summary>
		/// Reads what is shown for the focused session below the grid.
		/// </summary>
		protected virtual void DoUpdateAdditional()
		{
		}

		/// <summary>
		/// Shows what DoUpdateAdditional read.
		/// </summary>
		protected virtual void AfterUpdateAdditional()
		{
		}

		protected virtual GridColumn FindColumn(GridColumnCollection columns, string fieldName)
		{
			return columns[fieldName];
		}

		protected virtual string GetColumnName(string fieldName)
		{
			return fieldName;
		}

		protected virtual void CustomizeColumns(string tableName)
		{
		}

		protected virtual void ActionKillSession()
		{
		}

		protected virtual void ActionKillUser()
		{
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Runs the query into the table of the name; the Sessions table is shown in the grid with
		/// only the columns listed in columnsSessions.
		/// </summary>
		protected void FillTable(string tableName, string sql)
		{
			DataTable table = new DataTable(tableName);
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(connectionSupport, sql);
				table.Load(reader);
			}
			finally
			{
				// The reader is closed even when the query fails. The table is then never added,
				// so the previous table stays.
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
			if (dataSet.Tables.Contains(tableName))
				dataSet.Tables.Remove(tableName);
			dataSet.Tables.Add(table);

			if (tableName == "Sessions")
			{
				dgSessions.DataSource = table;
				// Columns are rebuilt on every fill, so visibility is reset each time. The match
				// is case-insensitive, so "id" shows a column named "ID".
				dgSessionsView.PopulateColumns();
				foreach (GridColumn column in dgSessionsView.Columns)
				{
					bool visible = false;
					foreach (string name in columnsSessions)
					{
						if (string.Compare(name, column.FieldName, true) == 0)
						{
							visible = true;
							break;
						}
					}
					column.Visible = visible;
				}
			}
			// Called for every table, not only Sessions.
			CustomizeColumns(tableName);
		}

		protected void SetSqlText(object text)
		{
			// Both null and DBNull show as empty text.
			edSqlText.Text = text == null || text == DBNull.Value ? string.Empty : text.ToString();
		}

		protected void ExecuteNonQuery(string sql)
		{
			// The statement is logged before it runs, so a failing statement still appears in the
			// log.
			QueryHelper.OutputTextToSqlLog(SqlType.Query, sql);
			connectionSupport.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// Reads the sessions again, keeping the focus on the same session id where possible.
		/// </summary>
		public void UpdateManager()
		{
			// A timer tick or click during a running refresh is ignored.
			if (connectionSupport == null || updating)
				return;
			updating = true;
			ServiceManager.Wait.Start();
			try
			{
				object focusedId = null;
				// The focused session is remembered by the value in its first column.
				DataRow focused = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
				if (focused != null && focused.Table.Columns.Count > 0)
					focusedId = focused[0];

				DoUpdateSessions();

				if (focusedId != null)
				{
					for (int i = 0; i < dgSessionsView.RowCount; i++)
					{
						DataRow row = dgSessionsView.GetDataRow(i);
						if (row != null && focusedId.Equals(row[0]))
						{
							// This fires FocusedRowChanged, which returns early because updating
							// is still true. The details are read directly below instead.
							dgSessionsView.FocusedRowHandle = i;
							break;
						}
					}
				}
				UpdateAdditional();
			}
			catch (Exception ex)
			{
				// Auto refresh is switched off after a failure so the error does not repeat every
				// 5 seconds.
				btAutoRefresh.Checked = false;
				ServiceManager.Messages.ShowError(this, ex);
			}
			finally
			{
				ServiceManager.Wait.Stop();
				updating = false;
				UpdateButtons();
			}
		}

		private void UpdateAdditional()
		{
			try
			{
				DoUpdateAdditional();
			}
			catch (Exception ex)
			{
				// A failed details read is only traced, and AfterUpdateAdditional still runs.
				Tracer.WriteException(ex);
			}
			AfterUpdateAdditional();
		}

		#endregion

		#region Event handlers

		private void btRefresh_ItemClick(object sender, ItemClickEventArgs e)
		{
			UpdateManager();
		}

		private void btKillSession_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				ActionKillSession();
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void btKillUser_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				ActionKillUser();
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void btAutoRefresh_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			timerRefresh.Enabled = btAutoRefresh.Checked;
		}

		private void timerRefresh_Tick(object sender, EventArgs e)
		{
			// Ticks are skipped while the window is hidden or an action is running.
			if (Visible && !inAction)
				UpdateManager();
		}

		/// <summary>
		/// The focused row is followed after a short pause, so moving through the list does not
		/// query each row passed.
		/// </summary>
		private void dgSessionsView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			UpdateButtons();
			if (updating)
				return;
			// Restarting the timer postpones the read, so moving through several rows within 300
			// ms reads only the last one.
			timerNavigation.Stop();
			timerNavigation.Start();
		}

		private void timerNavigation_Tick(object sender, EventArgs e)
		{
			// Stopped first so each pause triggers a single read.
			timerNavigation.Stop();
			UpdateAdditional();
		}

		private void dgSessions_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				popupMenu.ShowPopup(dgSessions.PointToScreen(new Point(e.X, e.Y)));
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timers and the data set are created by this control, so they are disposed
				// here.
				timerRefresh.Dispose();
				timerNavigation.Dispose();
				dataSet.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
