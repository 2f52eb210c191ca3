/*
 * Runs one MySqlDebugProgram at a time. It starts the program's initialisation and its Continue
 * steps as async operations, and sends breakpoint binding to that program. Program and error
 * events run on the UI thread through the marshal control kept in ServiceManager.Globals: launch
 * and error events block the caller, while break and termination events are queued. Static helpers
 * check the server version, check for an installed debug engine and live debug sessions, ask for
 * procedure parameters, and deploy the debugging schema from an embedded script. LaunchSuspended
 * must run before ContinueFromSynchronizePoint or DestroyProgram, because both dereference the
 * current program.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;
using JallaRel.MySql;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
    [System.Runtime.InteropServices.Guid("AA5E492F-FF34-4f23-80DC-672C0180A5E6")]
    public class MySqlDebugEngine : IDebugEngine
    {
        /// <summary>
        /// Set by LaunchSuspended. OnProgramTerminated clears it only when the terminating program
        /// is this same instance, and bind calls are skipped while it is null.
        /// </summary>
        private MySqlDebugProgram m_debugProgram = null;
        /// <summary>
        /// Static, so it is shared by all engines: the last command whose parameters were confirmed
        /// in SetParameters, used to prefill the next run of the same SQL text.
        /// </summary>
        private static IDbCommand m_command = null;
        /// <summary>
        /// Set on launch. Termination and error events are raised only while it is true.
        /// </summary>
        private bool m_engineActive = false;

        private DebugProgramEventHandler m_programBreak;
        private DebugProgramEventHandler m_programLaunched;
        private DebugProgramEventHandler m_programTerminated;

        private DebugErrorEventHandler m_engineError;
        private DebugErrorEventHandler m_interpreterError;
        private DebugErrorEventHandler m_unhandledException;

        /// <summary>
        /// m_debugProgram's initialisation runs on m_debugOperation, and Continue steps run on
        /// m_synchronizeOperation, which Synchronize polls.
        /// </summary>
        private DebugAsyncOperation m_debugOperation = new DebugAsyncOperation();
        private DebugAsyncOperation m_synchronizeOperation = new DebugAsyncOperation();

        public MySqlDebugEngine()
        {
        }

        public string Name
        {
            get { return MySqlSR.MySqlDE; }
        }

        public IDebugProgram Program
        {
            get { return m_debugProgram; }
        }

        /// <summary>
        /// Minimum value cr_debug.GET_VERSION() must return for HasDebugEngine to report an
        /// installed engine.
        /// </summary>
        public static int Version
        {
            get { return 10022; }
        }

        /// <summary>
        /// Adds the deploy command to the debug toolbar and sends its execute and status callbacks
        /// to the static handlers below.
        /// </summary>
        public static void SetupUI(ICommandTarget commandTarget, string commandGroup)
        {
            ICommandBar toolBar = ServiceManager.CommandBars[ConfigRes.DebugMenuBar];

            ICommand command = ServiceManager.Commands.AddCommand("DeployEngine", commandGroup,
                                ConfigRes.CategoryDebug, MySqlSR.DeployDebugEngineCmdText,
                                MySqlSR.DeployDebugEngineCmdTooltip, -1, false, false);

            toolBar.AddControl(command, true);

            commandTarget.RegisterCommandHandlers(
                command.Name,
                command.Group,
                new CommandHandler(DeployEngine_Exec),
                new CommandHandler(DeployEngine_Status));
        }

        /// <summary>
        /// Control.Invoke runs the delegate on the thread that owns the marshal control and blocks
        /// until it returns.
        /// </summary>
        public static object Invoke(Delegate function)
        {
            Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
            return marshalControl.Invoke(function);
        }

        public static object Invoke(Delegate function, params object[] parameters)
        {
            Control marshalControl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
            return marshalControl.Invoke(function, parameters);
        }

        public event DebugProgramEventHandler ProgramBreak
        {
            // Each event's add and remove lock the engine, so subscriptions from different threads
            // don't lose handlers.
            add { lock (this)  m_programBreak += value; }
            remove { lock (this)  m_programBreak -= value; }
        }

        public event DebugProgramEventHandler ProgramLaunched
        {
            add { lock (this) m_programLaunched += value; }
            remove { lock (this)  m_programLaunched -= value; }
        }

        public event DebugProgramEventHandler ProgramTerminated
        {
            add { lock (this)  m_programTerminated += value; }
            remove { lock (this)  m_programTerminated -= value; }
        }

        public event DebugErrorEventHandler EngineError
        {
            add { lock (this)  m_engineError += value; }
            remove { lock (this)  m_engineError -= value; }
        }

        public event DebugErrorEventHandler InterpreterError
        {
            add { lock (this)  m_interpreterError += value; }
            remove { lock (this)  m_interpreterError -= value; }
        }

        public event DebugErrorEventHandler UnhandledException
        {
            add { lock (this)  m_unhandledException += value; }
            remove { lock (this)  m_unhandledException -= value; }
        }

        /// <summary>
        /// Fresh async operations keep a previous session's state from carrying over. The program
        /// exists and the engine is active before initialisation starts on the background
        /// operation.
        /// </summary>
        public void LaunchSuspended(DebugTarget target)
        {
            m_debugOperation = new DebugAsyncOperation();
            m_synchronizeOperation = new DebugAsyncOperation();
            m_debugProgram = new MySqlDebugProgram(this, target);
            m_engineActive = true;
            m_debugOperation.Start(new DebugOperationDelegate(m_debugProgram.InitDebugProcess));
        }

        /// <summary>
        /// Waits for the previous step to finish before starting the next Continue, so only one
        /// runs at a time.
        /// </summary>
        public void ContinueFromSynchronizePoint()
        {
            m_synchronizeOperation.WaitUntilDone();
            m_synchronizeOperation.Start(new DebugOperationDelegate(m_debugProgram.Continue));
        }

        public IBreakpoint CreateBreakpoint(BreakpointRequest request)
        {
            IBreakpoint breakpoint = new MySqlBreakpoint(request, this);
            return breakpoint;
        }

        /// <summary>
        /// Blocks the calling thread, checking every 500 ms, until the current Continue step has
        /// finished.
        /// </summary>
        public void Synchronize()
        {
            while (!m_synchronizeOperation.IsDone)
                Thread.Sleep(500);
        }

        /// <summary>
        /// Works on the current program, not on the argument. Destroy runs whenever the program
        /// hasn't terminated, while Terminate runs first only when CanTerminate allows it.
        /// </summary>
        public void DestroyProgram(IDebugProgram program)
        {
            if (!m_debugProgram.Terminated)
            {
                if (m_debugProgram.CanTerminate)
                    m_debugProgram.Terminate();
                m_debugProgram.Destroy();
            }
        }

        public void BindBreakpoint(IBreakpoint breakpoint)
        {
            // Binding needs a running program and a document that either splits as a MySQL moniker
            // or is being debugged; otherwise nothing happens.
            if (m_debugProgram != null && (DocumentUtils.SplitMoniker(breakpoint.BreakpointRequest.Document,
                 MySqlNameConverter.Instance.IdentQuote) != null
                 || ServiceManager.Debugger.IsDocumentDebugging(
                        breakpoint.BreakpointRequest.Document)))
            {
                m_debugProgram.BindBreakpoint(breakpoint);
            }
        }

        public void UnbindBreakpoint(IBreakpoint breakpoint)
        {
            if (m_debugProgram != null)
                m_debugProgram.UnbindBreakpoint(breakpoint);
        }
        /// <summary>
        /// The result comes from version numbers: 50114 and above gives true, 50031 through 50099
        /// gives true, and 50100 through 50113 or 50030 and below gives false.
        /// </summary>
        public static bool CanDebugFunctions(IDataConnectionSupport support)
        {
            return support.ServerVersionNumber > 50113 ||
              (support.ServerVersionNumber < 50100 && support.ServerVersionNumber > 50030);
        }

        /// <summary>
        /// Takes the first column of the first row and compares it with Version. No row gives
        /// false. A MySqlException gives false unless the connection reports it as fatal, in which
        /// case it is thrown again.
        /// </summary>
        public static bool HasDebugEngine(IDataConnectionSupport support)
        {
            IDataReader dataReader = null;
            try
            {
                dataReader = QueryHelper.ExecuteReader(support, DebugSql.GetVersion);

                if (dataReader.Read())
                    return dataReader.GetInt32(0) >= Version;
                else
                    return false;
            }
            catch (MySqlException ex)
            {
                if (support.IsFatalError(ex))
                {
                    throw ex;
                }
                return false;
            }
            finally
            {
                if (dataReader != null && !dataReader.IsClosed)
                    dataReader.Close();
            }
        }

        /// <summary>
        /// Collects the first column of SHOW FULL PROCESSLIST, then returns true at the first
        /// proc_id in cr_debug.debuggings found among those ids. Errors from the first query are
        /// not caught.
        /// </summary>
        public static bool HasDebugSessions(IDataConnectionSupport support)
        {
            IDataReader dataReader = QueryHelper.ExecuteReader(support, "SHOW FULL PROCESSLIST");
            ArrayList processList = new ArrayList();
            try
            {
                if (dataReader != null && !dataReader.IsClosed)
                {
                    while (dataReader.Read())
                    {
                        processList.Add(dataReader.GetInt32(0));
                    }
                }
            }
            finally
            {
                if (dataReader != null && !dataReader.IsClosed)
                    dataReader.Close();
            }
            try
            {
                dataReader = QueryHelper.ExecuteReader(support, "SELECT proc_id FROM cr_debug.debuggings");

                if (dataReader != null && !dataReader.IsClosed)
                {
                    while (dataReader.Read())
                    {
                        int proc_id = dataReader.GetInt32(0);
                        for (int i = 0; i < processList.Count; i++)
                        {
                            // The list holds boxed ints, so each entry is unboxed before the
                            // comparison.
                            if (proc_id == (int)processList[i])
                                return true;
                        }
                    }
                }
            }
            catch (MySqlException e)
            {
                // table or database isn't exist simply ignore
                if (e.Number != 1146 && e.Number != 1054)
                    throw;
            }
            finally
            {
                if (dataReader != null && !dataReader.IsClosed)
                    dataReader.Close();
            }
            return false;
        }

        /// <summary>
        /// Blocks until the launch handlers return, whatever the value of m_engineActive.
        /// </summary>
        public void OnProgramLaunched(MySqlDebugProgram debugProgram)
        {
            Invoke(m_programLaunched,
                new object[] {
                    this,
                    new DebugProgramEventArgs(debugProgram, BreakReasons.Launched)});
        }

        /// <summary>
        /// BeginInvoke queues the break event and returns at once, so the caller doesn't wait for
        /// the UI.
        /// </summary>
        public void OnProgramBreak(MySqlDebugProgram debugProgram, BreakReasons breakReason, string message)
        {
            ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).BeginInvoke(m_programBreak,
                new object[] {
                    this,
                    new DebugProgramEventArgs(debugProgram, breakReason, message)});
        }

        /// <summary>
        /// The program reference, unless a newer program has taken its place, is cleared before the
        /// event is raised, so handlers already see the engine with no program.
        /// </summary>
        public void OnProgramTerminated(MySqlDebugProgram debugProgram)
        {
            if (m_debugProgram == debugProgram)
                m_debugProgram = null;
            // The termination event is queued without waiting and carries BreakReasons.Launched as
            // its reason.
            if (m_engineActive)
            {
                ((Control)ServiceManager.Globals[ConfigRes.MarshalControl]).BeginInvoke(
                    m_programTerminated,
                    new object[] {
                    this,
                    new DebugProgramEventArgs(debugProgram, BreakReasons.Launched)});
            }
        }

        /// <summary>
        /// Error events run synchronously and are dropped while the engine is not active.
        /// </summary>
        public void OnInterpreterError(MySqlDebugProgram debugProgram,
            Exception exception, IDebugDocument debugDocument)
        {
            if (m_engineActive)
                Invoke(m_interpreterError, new object[] { this,
                    new DebugErrorEventArgs(exception, debugDocument) });
        }

        public void OnEngineError(MySqlDebugProgram debugProgram, Exception exception)
        {
            if (m_engineActive)
                Invoke(m_engineError, new object[] { this, new DebugErrorEventArgs(exception) });
        }

        /// <summary>
        /// The debugDocument argument is not passed on; the event carries only the exception.
        /// </summary>
        public void OnException(MySqlDebugProgram debugProgram, Exception exception, IDebugDocument debugDocument)
        {
            if (m_engineActive)
                Invoke(m_unhandledException,
                    new object[] { this, new DebugErrorEventArgs(exception) });
        }

        /// <summary>
        /// When the SQL text matches the last confirmed command, its parameters are copied over
        /// before the dialog is shown. Only OK returns true and stores a clone for next time, while
        /// Cancel leaves the stored command as it was.
        /// </summary>
        public static bool SetParameters(MySqlCommand command)
        {
            int i;

            if (m_command != null && m_command.CommandText.Equals(command.CommandText))
            {
                command.Parameters.Clear();
                for (i = 0; i < m_command.Parameters.Count; i++)
                {
                    // make a copy of the parameter. If we don't do it, then we would be passing
                    // reference
                    command.Parameters.Add(((ICloneable)m_command.Parameters[i]).Clone());
                    // Indexes match because the list was cleared and clones are added in the same
                    // order. Output and ReturnValue values are cleared so earlier results don't
                    // show up as input.
                    if (command.Parameters[i].Direction == ParameterDirection.Output ||
                        command.Parameters[i].Direction == ParameterDirection.ReturnValue)
                        command.Parameters[i].Value = null;
                }
            }

            // The editor is created through the current connection's factory, and its parameter
            // list can't be extended, only filled in.
            ParametersControl parametersEditor = (ParametersControl)ServiceManager.Connections.
                CurrentConnection.ConnectionSupport.Factory.CreateObject("ParametersEditor");

            parametersEditor.EditableCollection = false;
            parametersEditor.Connection = command.Connection;

            ParametersForm parametersForm = new ParametersForm(command.Parameters, parametersEditor);

            bool result = parametersForm.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK;
            if (result)
                m_command = (IDbCommand)command.Clone();
            return result;
        }

        /// <summary>
        /// Throws OperationAbortedException while any debug session is live. The prompt asks to
        /// update when an engine is found and to deploy otherwise, and a Cancel button is offered
        /// only when abortOperation is true.
        /// </summary>
        public static bool DeployDebugEngine(bool abortOperation)
        {
            IDataConnectionSupport support = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            if (HasDebugSessions(support))
                throw new OperationAbortedException();
            bool hasDebugEngine = HasDebugEngine(support);
            string s = hasDebugEngine ? MySqlSR.DebugEngineUpdate : MySqlSR.DeployDebugEngine;
            string[] buttons = abortOperation ?
                        new string[]
                            {
                                GlossaryRes.YesButton,
                                GlossaryRes.NoButton,
                                SR.CancelButton
                            } :
                        new string[]
                            {
                                GlossaryRes.YesButton,
                                GlossaryRes.NoButton
                            };

            switch (ServiceManager.Messages.ShowCustomMessage(ServiceManager.MainWindow,
               s, Application.SafeTopLevelCaptionFormat, buttons, hasDebugEngine ? 1 : 0, 1, MessageBoxIcon.Question))
            {
                // Result 0 is treated as the first button, Yes. Result 2 is treated as Cancel,
                // which exists only with abortOperation, and any other result returns false.
                case 0:
                    string sqlMode = string.Empty;
                    IDataReader reader = null;

                    try
                    {
                        // Reads the current sql_mode so it can be restored after the script runs.
                        reader = QueryHelper.ExecuteReader((IDataConnectionSupport)support, "SELECT @@sql_mode");
                        if (reader.Read())
                            sqlMode = reader[0].ToString();
                    }
                    finally
                    {
                        if (reader != null && !reader.IsClosed)
                            reader.Close();
                    }
                    // Don't change the ANSI modes, because the stored procedures are not ANSI compatible
                    // and the server returns warnings what can be misunderstood as an unhandled exception
                    if (sqlMode != string.Empty)
                        support.ExecuteNonQuery("SET @@sql_mode=''");

                    // The whole embedded script is run in one ExecuteNonQuery, and the resource
                    // name must match the assembly's manifest name exactly.
                    StreamReader r = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Debugging.MySql.DebuggingSchema.sql"));
                    string sql = r.ReadToEnd();
                    r.Close();
                    support.ExecuteNonQuery(sql);

                    // The saved mode is written back only when one was read.
                    if (sqlMode != string.Empty)
                        support.ExecuteNonQuery(string.Format("SET sql_mode='{0}'", sqlMode));

                    return true;
                case 2:
                    throw new OperationAbortedException();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Passes false, so no Cancel button is shown. An OperationAbortedException here comes from
        /// the live-session check and is shown as an error.
        /// </summary>
        private static void DeployEngine_Exec(ICommand command, ref CommandStatus status)
        {
            try
            {
                if (DeployDebugEngine(false))
                {
                    ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, MySqlSR.DeployDebugSuccess);
                }
            }
            catch (OperationAbortedException)
            {
                ServiceManager.Messages.ShowError(ServiceManager.MainWindow, MySqlSR.DeployDebugEngineRestrict);
            }
        }

        /// <summary>
        /// Shown and enabled only for an open, valid MySQL connection that supports stored
        /// procedures. When the debugger service is loaded, there must also be no debug session in
        /// progress.
        /// </summary>
        private static void DeployEngine_Status(ICommand command, ref CommandStatus status)
        {
            bool visible = false;

            IDataConnection connection = ServiceManager.Connections.CurrentConnection;
            if (connection != null && connection.IsValid && connection.IsOpen)
            {
                MySqlDataConnectionSupport support = connection.ConnectionSupport as MySqlDataConnectionSupport;
                visible = (support != null) &&
                    support.IsSupported("SupportsStoredProcs");
                if (visible && ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
                {
                    visible = !ServiceManager.Debugger.HasDebugSession;
                }
            }
            command.Enabled = command.Visible = visible;
        }
    }
}
