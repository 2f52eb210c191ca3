/*
 * Carries the result of one target run to event handlers: any exception, the command that ran, the
 * DataSet of results, and two flags.
 */
using System;
using System.Data;
using JallaRel.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
  public class TargetEventArgs
  {
    private Exception exception;
    private MySqlCommand executedCommand;
    private bool needStopDebug;
    private System.Data.DataSet dataSet;

    /// <summary>
    /// This overload sets ShowParameters explicitly, while the four-argument form leaves it at its
    /// default of true.
    /// </summary>
    public TargetEventArgs(Exception exception, MySqlCommand executedCommand,
      System.Data.DataSet dataSet, bool needStopDebug, bool showParameters)
      : this(exception, executedCommand, dataSet, needStopDebug)
    {
      this.showParameters = showParameters;
    }

    private bool showParameters = true;

    public TargetEventArgs(Exception exception, MySqlCommand executedCommand,
      System.Data.DataSet dataSet, bool needStopDebug)
    {
      this.exception = exception;
      this.executedCommand = executedCommand;
      this.needStopDebug = needStopDebug;
      this.dataSet = dataSet;
    }

    public Exception Exception
    {
      get
      {
        return exception;
      }
    }

    public MySqlCommand ExecutedCommand
    {
      get
      {
        return executedCommand;
      }
    }

    /// <summary>
    /// MySqlTargetSession passes true only when a run has finished. Its failure events and the
    /// early finish from Prepare carry false.
    /// </summary>
    public bool NeedStopDebug
    {
      get
      {
        return needStopDebug;
      }
    }

    public System.Data.DataSet DataSet
    {
      get
      {
        return dataSet;
      }
    }

    public bool ShowParameters
    {
      get
      {
        return showParameters;
      }
    }
  }
}
