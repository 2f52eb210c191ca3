/*
 * Runs one MySQL stored routine for debugging on its own unpooled connection and reports the
 * outcome through the ExecutionFinished and ExecutionFailed events. Open and Initialize use a
 * separate service command to set up the session and switch debugging on. Prepare loads the
 * routine into the main command and may collect input values. Execute then runs it on a new
 * thread. The instance monitor is held for the whole of a run, and IsExecuting, Terminate and the
 * event accessors all test or take that same lock.
 */
using System;
using System.Threading;
using System.Data;
using System.Runtime.CompilerServices;
using JallaRel.DbTools.Data.MySql;
using JallaRel.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Debugging.MySql
{
  internal class MySqlTargetSession
  {
    /// <summary>
    /// An empty name makes DoExecute fail before anything is sent to the server.
    /// </summary>
    string unitName;
    UnitType unitType;
    MySqlDataConnectionSupport connectionSupport;
    MySqlConnection connection;
    /// <summary>
    /// command carries the user's routine and its parameters, while serviceCommand handles session
    /// and debug-control statements, so those never overwrite the routine's text or parameters.
    /// </summary>
    MySqlCommand command;
    MySqlCommand serviceCommand;
    ExecutionFinishedEventHandler executionFinished;
    ExecutionFinishedEventHandler executionFailed;

    public MySqlTargetSession(MySqlDataConnectionSupport connectionSupport, string unitName, UnitType unitType)
    {
      this.connectionSupport = connectionSupport;
      this.unitName = unitName;
      this.unitType = unitType;
      
      this.connection = (MySqlConnection)connectionSupport.CreateIDbConnection();
      MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(this.connection.ConnectionString);
      // With pooling off, closing the connection in Terminate ends the physical connection instead
      // of returning it to a pool.
      csb.Pooling = false;
      this.connection.ConnectionString = csb.ToString();
      
      this.command = this.connection.CreateCommand();
      // A timeout of 0 means no limit, so a long or stepped run is never cut off by the command
      // timeout.
      this.command.CommandTimeout = 0;

      this.serviceCommand = this.connection.CreateCommand();
      serviceCommand.ParameterCheck = true;
    }

    #region Public Properties

    public bool IsExecuting
    {
      get
      {
        // A 1 ms TryEnter fails only while another thread holds the monitor, which DoExecute keeps
        // for a whole run. The lock is released at once, so this reports the state only at the
        // moment it is checked.
        bool isLocked = !System.Threading.Monitor.TryEnter(this, 1);

        if (!isLocked)
        {
          System.Threading.Monitor.Exit(this);
        }

        return isLocked;
      }
    }

    #endregion

    #region Public Events

    public event ExecutionFinishedEventHandler ExecutionFinished
    {
      // Synchronized accessors lock the instance, the same monitor DoExecute holds, so adding or
      // removing a handler waits until a running execution ends.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        executionFinished += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        executionFinished -= value;
      }
    }

    public event ExecutionFinishedEventHandler ExecutionFailed
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        executionFailed += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        executionFailed -= value;
      }
    }

    #endregion

    #region Public Methods

    public void Open()
    {
      if (this.connection.State == ConnectionState.Closed)
        this.connection.Open();
      // This runs on every call, whether or not the connection was already open, so later reads on
      // this session can see rows other sessions have not yet committed.
      this.serviceCommand.CommandText = "SET SESSION TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
      this.serviceCommand.ExecuteNonQuery();
    }
    
    public int Initialize()
    {
      // Needs the connection opened by Open, and makes cr_debug the default database before
      // calling its procedure.
      this.serviceCommand.CommandText = "USE cr_debug";
      this.serviceCommand.ExecuteNonQuery();

      // Clearing first drops parameters left over from an earlier service call.
      this.serviceCommand.Parameters.Clear();
      this.serviceCommand.CommandType = CommandType.StoredProcedure;
      this.serviceCommand.CommandText = "cr_debug.DEBUG_ON";
      MySqlCommandBuilder.a(this.serviceCommand);
      this.serviceCommand.ExecuteNonQuery();
      // The first parameter's value after the call is the result, and the cast throws if it is not
      // a boxed int.
      return (int)this.serviceCommand.Parameters[0].Value;
    }

    public void DebugOff()
    {
      // CommandType is not set here, so this relies on the StoredProcedure type left by
      // Initialize.
      serviceCommand.Parameters.Clear();
      serviceCommand.CommandText = "cr_debug.DEBUG_OFF";
      serviceCommand.ExecuteNonQuery();
    }

    public void Terminate()
    {
      // TryEnter returns at once. If the lock is free, no run is active and the connection is
      // simply closed. If a run holds it, a clone of the connection is opened, passed the busy
      // connection and closed again. The locked flag makes sure Exit runs only when the lock was
      // actually taken.
      bool locked = false;
      try
      {
        locked = Monitor.TryEnter(this);
        if (locked)
        {
          if (this.connection.State != ConnectionState.Closed)
          {
            this.connection.Close();
          }
        }
        else
        {
          MySqlConnection tc = (MySqlConnection)this.connection.Clone();
          tc.Open();
          tc.b(this.connection);
          tc.Close();
        }
      }
      finally
      {
        if (locked)
          Monitor.Exit(this);
      }
    }

    private delegate bool SetParametersInvoker(MySqlCommand command);

    public bool Prepare()
    {
      this.command.CommandType = CommandType.StoredProcedure;
      this.command.CommandText = unitName;
      MySqlCommandBuilder.a(this.command);

      // Input values are asked for only when some parameter takes input. A false result from
      // SetParameters raises ExecutionFinished with no command and both flags false, and Prepare
      // returns false.
      if (HasParametersOfDirection(true))
      {
        SetParametersInvoker mi = new SetParametersInvoker(MySqlDebugEngine.SetParameters);
        if (!(bool)MySqlDebugEngine.Invoke(mi, new object[] { this.command }))
        {
          this.executionFinished.Invoke(this, new TargetEventArgs(null, null, null, false, false));
          return false;
        }
      }
      return true;
    }

    public void Execute()
    {
      try
      {
        // Execute returns at once, and DoExecute runs on a new thread using the application's
        // culture. Only a failure to create or start that thread is reported from here.
        Thread targetThread = new Thread(new ThreadStart(DoExecute));
        targetThread.CurrentCulture = ServiceManager.CultureInfo;
        targetThread.CurrentUICulture = ServiceManager.CultureInfo;
        targetThread.Start();
      }
      catch (Exception ex)
      {
        this.executionFailed.Invoke(this, new TargetEventArgs(ex, this.command, null, false));
      }
    }

    public void Commit()
    {
      if (connection.State == ConnectionState.Open)
      {
        connection.Commit();
      }
    }

    public void ShowOutParameters()
    {
      // Out values are shown only for functions and procedures that have an output, input-output
      // or return-value parameter. The editor's collection is read-only and its dialog is modal to
      // the main window.
      if (unitType == UnitType.Function || unitType == UnitType.Procedure)
      {
        if (HasParametersOfDirection(false))
        {
          ParametersControl pc = (ParametersControl)ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject("ParametersEditor");
          pc.AfterExecute = true;
          pc.EditableCollection = false;
          
          ParametersForm pf = new ParametersForm(this.command.Parameters, pc);
          pf.ShowDialog(ServiceManager.MainWindow);
        }
      }
    }
    
    #endregion

    #region Private Methods

    private void DoExecute()
    {
      Monitor.Enter(this);

      System.Data.DataSet sds = null;
      MySqlDataReader mdr = null;

      try
      {
        // Throwing here sends an empty name through the same failure event as a server error.
        if (this.unitName == string.Empty)
        {
          throw new Exception(MySqlSR.TargetSession_EmptyCommand);
        }

        mdr = this.command.ExecuteReader();

        // Result sets are read only when the reader has columns. The first table gets a new select
        // command for the routine, and later tables share the first table's command. The loop runs
        // until the reader reports closed.
        if (mdr != null && mdr.FieldCount > 0)
        {
          sds = this.connectionSupport.CreateDataSet();
          while (!mdr.IsClosed)
          {
            IDbDataTableWrapper ddt = this.connectionSupport.CreateDataTable();
            if (sds.Tables.Count == 0)
            {
              ddt.SelectCommand = new MySqlCommandWrapper(this.command.CommandText, null);
              ddt.SelectCommand.CommandType = CommandType.StoredProcedure;
            }
            else
            {
              ddt.SelectCommand = ((IDbDataTableWrapper)sds.Tables[0]).SelectCommand;
            }
            ddt.Open(mdr);
            ddt.Fill();

            sds.Tables.Add((System.Data.DataTable)ddt);
          }
        }
      }
      catch (Exception ex)
      {
        this.executionFailed.Invoke(this, new TargetEventArgs(ex, this.command, null, false));
      }
      finally
      {
        // Closing the reader has its own catch, so the lock is still released. The monitor is
        // freed before ExecutionFinished is raised, and that event fires after every run, failed
        // ones too, with NeedStopDebug true and the DataSet built so far, or null if there is
        // none.
        try
        {
          if (mdr != null && !mdr.IsClosed)
            mdr.Close();
        }
        catch (Exception ex)
        {
          this.executionFailed.Invoke(this, new TargetEventArgs(ex, this.command, null, false));
        }
        Monitor.Exit(this);

        this.executionFinished.Invoke(this, new TargetEventArgs(null, this.command, sds, true));
      }
    }

    private bool HasParametersOfDirection(bool input)
    {
      
      // Returns on the first match. With input true, Input and InputOutput count; with input
      // false, InputOutput, Output and ReturnValue count. InputOutput therefore matches both, and
      // an empty collection gives false.
      foreach (MySqlParameter p in command.Parameters)
      {
        if (!input)
        {
          if (p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.ReturnValue)
          {
            return true;
          }
        }

        if (input)
        {
          if (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
          {
            return true;
          }
        }
      }

      return false;
    }
    #endregion
  }
}
