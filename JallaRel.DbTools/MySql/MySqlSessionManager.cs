/*
 * Provides the MySQL session manager tool window. It lists server sessions from SHOW FULL
 * PROCESSLIST in the inherited grid, and lets the user kill a session, a running query, or every
 * session of one user. It overrides base hooks to supply the MySQL query, the column captions, the
 * SQL text of the focused row and the KILL statements. Kill actions set the shared inAction flag
 * while they run, and UpdateButtons reads that flag. After a confirmed kill, they refresh through
 * UpdateManager. The constructor builds the Kill Query items in InitializeComponent before
 * ResourceManagerReset captions them.
 */
using System;
using System.ComponentModel;
using System.Data;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using DevExpress.XtraBars;

namespace JallaRel.DbTools.MySql
{
  internal class MySqlSessionManager : SessionManager
  {
    /// <summary>
    /// Selects which KILL form GetKillCommand builds: Connection ends the whole session, while
    /// Query stops only its running statement.
    /// </summary>
    enum KillSessionType
    {
      Connection = 0,
      Query = 1,
    }

    /// <summary>
    /// Runs once per type before first use. It adds the seven processlist field names, and
    /// GetColumnName has a caption for each of them.
    /// </summary>
    static MySqlSessionManager()
    {
      columnsSessions.Add("Id");
      columnsSessions.Add("User");
      columnsSessions.Add("Host");
      columnsSessions.Add("Db");
      columnsSessions.Add("Command");
      columnsSessions.Add("Time");
      columnsSessions.Add("State");
    }
    /// <summary>
    /// ResourceManagerReset sets captions on the items that InitializeComponent creates, so this
    /// order is required.
    /// </summary>
    public MySqlSessionManager()
    {
      InitializeComponent();
      ResourceManagerReset();
    }

    #region Component Designer generated code
    private DevExpress.XtraBars.BarButtonItem btKillQuery;
    private DevExpress.XtraBars.BarButtonItem miKillQuery;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
    private System.ComponentModel.IContainer components = null;
    protected override void Dispose( bool disposing )
    {
      if ( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion


    /// <summary>
    /// Identifies the provider by the GUID of the module instance's runtime type.
    /// </summary>
    public override Guid Provider
    {
      get
      {
        return MySqlProviderModule.Instance.GetType().GUID;
      }
    }

    protected override void UpdateButtons()
    {
      base.UpdateButtons();
      // btKillQuery stays null until InitializeComponent assigns it, so earlier calls skip this.
      // Both kill-query items need connection support, no running action, a selected row, no grid
      // grouping, and a ServerVersionNumber of at least 50000, the same threshold GetKillCommand
      // uses.
      if ( btKillQuery != null )
        btKillQuery.Enabled = miKillQuery.Enabled = ( ConnectionSupport != null && !inAction && dgSessionsView.RowCount > 0 && dgSessionsView.SelectedRowsCount > 0 && 
          dgSessionsView.GroupCount == 0 && ConnectionSupport.ServerVersionNumber >= 50000 );
    }

    /// <summary>
    /// Helper to update Sessions table
    /// </summary>
    protected override void DoUpdateSessions()
    {
      base.DoUpdateSessions();
      // With FULL, MySQL returns the complete statement text in the Info column instead of a
      // shortened one.
      FillTable( "Sessions", "SHOW FULL PROCESSLIST" );
    }

    /// <summary>
    /// No additional table is updated
    /// </summary>
    protected override void DoUpdateAdditional()
    {
    }

    /// <summary>
    /// Helper to show the SQL text of the focused session
    /// </summary>
    protected override void AfterUpdateAdditional()
    {
      base.AfterUpdateAdditional();
      DataRow focusedRow = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
      if (focusedRow != null)
      {
        // DataTable column lookup by name falls back to a case-insensitive match, so "info" finds
        // the Info column. A failing lookup is caught and clears the SQL text.
        try
        {
          SetSqlText(focusedRow["info"]);
        }
        catch
        {
          SetSqlText(string.Empty);
        }
      }
      else
        SetSqlText(string.Empty);
    }

    /// <summary>
    /// Helper to find a column of grid table
    /// </summary>
    /// <param name="columns">Columns collection</param>
    /// <param name="fieldName">Column field name</param>
    /// <returns>The found column</returns>
    protected override GridColumn FindColumn(GridColumnCollection columns, string fieldName)
    {
      // Matches ignoring case, so "id" finds a column named "Id"; the base lookup runs only when
      // nothing matches.
      foreach (GridColumn col in columns)
      {
        if (String.Compare(col.FieldName, fieldName, true) == 0)
          return col;
      }
      return base.FindColumn(columns, fieldName);
    }

    /// <summary>
    /// Helper to create localized column name
    /// </summary>
    /// <param name="fieldName">Column field name</param>
    /// <returns>Localized column name</returns>
    protected override string GetColumnName(string fieldName)
    {
      // Sessions
      if (String.Compare(fieldName, "Id", true) == 0)
        return MySqlSR.SessionManagerId;
      if (String.Compare(fieldName, "User", true) == 0)
        return MySqlSR.SessionManagerUser;
      if (String.Compare(fieldName, "Host", true) == 0)
        return MySqlSR.SessionManagerHost;
      if (String.Compare(fieldName, "Db", true) == 0)
        return MySqlSR.SessionManagerDatabase;
      if (String.Compare(fieldName, "Command", true) == 0)
        return MySqlSR.SessionManagerCommand;
      if (String.Compare(fieldName, "Time", true) == 0)
        return MySqlSR.SessionManagerTime;
      if (String.Compare(fieldName, "State", true) == 0)
        return MySqlSR.SessionManagerState;
      // Names without a caption, such as Info, are returned unchanged.
      return fieldName;
    }

    /// <summary>
    /// Helper to customize grid columns
    /// </summary>
    /// <param name="tableName">Table name</param>
    protected override void CustomizeColumns(string tableName)
    {
      // Equals is case-sensitive, so only a table named exactly "Sessions" gets captions.
      if (tableName.Equals("Sessions"))
      {
        GridColumnCollection columns = dgSessionsView.Columns;
        foreach (GridColumn column in columns)
        {
          if (column != null)
          {
            column.Caption = GetColumnName(column.FieldName);
          }
        }
      }
    }

    protected override void ActionKillSession()
    {
      KillSession(KillSessionType.Connection);
    }

    protected override void ActionKillUser()
    {
      KillUser();
    }


    #region Private methods

    private string GetKillCommand(KillSessionType killSessionType, string id)
    {
      // Example with id "42": Query gives "KILL QUERY 42", and Connection gives "KILL 42" below
      // 50000 and "KILL CONNECTION 42" otherwise.
      string cmd = killSessionType == KillSessionType.Connection ? (ConnectionSupport.ServerVersionNumber < 50000 ? "KILL {0}" : "KILL CONNECTION {0}") : "KILL QUERY {0}";
      return string.Format(cmd, id);
    }
      
    private void KillSession(KillSessionType killSessionType)
    {
      bool bRefresh = false;
      // inAction is set before the dialog and reset in finally, so buttons that read it are
      // re-enabled even if the KILL throws.
      inAction = true;
      try
      {
        DataRow currentRow = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
        if (currentRow != null)
        {
          string msg = killSessionType == KillSessionType.Connection ? SR.SessionManagerKillSession : MySqlSR.SessionManagerKillQuery;
          if (ServiceManager.Messages.AskQuestion(this, msg, SR.SessionManager))
          {
            bRefresh = true;
            string id = currentRow["Id"].ToString();
            string killCommand = GetKillCommand(killSessionType, id);
            ExecuteNonQuery(killCommand);
          }
        }
      }
      finally
      {
        inAction = false;
      }

      // The refresh follows only a confirmed kill and runs after inAction is cleared. An exception
      // from ExecuteNonQuery leaves the method before this point.
      if (bRefresh)
        UpdateManager();
    }

    private void KillUser()
    {
      bool bRefresh = false;
      inAction = true;
      try
      {
        DataRow currentRow = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
        if (currentRow != null)
        {
          string user = currentRow["User"].ToString();
          string msg = SR.SessionManagerKillUser;
          if (ServiceManager.Messages.AskQuestion(this, string.Format(msg, user), SR.SessionManager))
          {
            bRefresh = true;
            // Every cached Sessions row whose User text equals the focused user exactly gets its
            // own KILL. An exception from one KILL ends the loop, leaving later sessions alive and
            // skipping the refresh.
            DataTable dt = dataSet.Tables["Sessions"];
            foreach (DataRow row in dt.Rows)
            {
              object con = row["User"];
              if (con != null && (con.ToString()) == user)
              {
                string killCommand = GetKillCommand(KillSessionType.Connection, row["Id"].ToString());
                ExecuteNonQuery(killCommand);
              }
            }
          }
        }
      }
      finally
      {
        inAction = false;
      }
      if (bRefresh)
        UpdateManager();
    }

    /// <summary>
    /// Creates both kill-query items, inserts btKillQuery at index 2 of the connection bar and the
    /// popup menu, and routes both ItemClick events to HandleBarButtonItemClick. BeginInit and
    /// EndInit bracket the bar manager and popup menu changes.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.btKillQuery = new DevExpress.XtraBars.BarButtonItem();
      this.miKillQuery = new DevExpress.XtraBars.BarButtonItem();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
      this.edSqlText.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnAreaAdditional
      // 
      this.pnAreaAdditional.Controls.Add(this.edSqlText);
      // 
      // barManager
      // 
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.miKillQuery,
            this.btKillQuery});
      // 
      // barConnection
      // 
      this.barConnection.LinksPersistInfo.Insert(2, new DevExpress.XtraBars.LinkPersistInfo(this.btKillQuery));
      // 
      // btKillQuery
      // 
      this.btKillQuery.Enabled = false;
      this.btKillQuery.Id = 17;
      this.btKillQuery.Name = "btKillQuery";
      this.btKillQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.HandleBarButtonItemClick);
      // 
      // miKillQuery
      // 
      this.miKillQuery.Enabled = false;
      this.miKillQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.HandleBarButtonItemClick);
      // 
      // popupMenu
      // 
      this.popupMenu.LinksPersistInfo.Insert(2, new DevExpress.XtraBars.LinkPersistInfo(this.btKillQuery));
      // 
      // timerNavigation
      // 
      this.timerNavigation.Interval = 100;
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
      this.edSqlText.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
    #region Localization methods

    /// <summary>
    /// Sets captions and hints from resources, so the items must already exist.
    /// </summary>
    private void ResourceManagerReset()
    {
      miKillQuery.Caption = MySqlRes.MySqlSessionManager_miKillQueryCaption;
      miKillQuery.Hint = MySqlRes.MySqlSessionManager_miKillQueryHint;

      btKillQuery.Caption = MySqlRes.MySqlSessionManager_btKillQueryCaption;
      btKillQuery.Hint = MySqlRes.MySqlSessionManager_btKillQueryHint;
    }

    #endregion

    private void HandleBarButtonItemClick(object sender, ItemClickEventArgs e)
    {
      // UpdateManager runs even when the user declines. After a confirmed kill the grid refreshes
      // twice, because KillSession also calls it.
      KillSession(KillSessionType.Query);
      UpdateManager();
    }
  }
}
