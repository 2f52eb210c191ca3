/*
 * Manages a set of database connections that share one connection string, plus the
 * provider-neutral base class that owns that set. MultiConnection hands out connections:
 * LockConnection locks one and UnlockConnection releases it. A transaction is only marked by
 * BeginTransaction; the next LockConnection starts it on the connection it returns, and that
 * connection is then the only one handed out until Commit or Rollback. The pool's state follows
 * StateChange events from its connections. DataConnectionSupport normalises the connection string
 * before passing it to the pool and forwards open, close, lock and transaction calls to it. When
 * the state changes, it refreshes the completion provider and raises its own StateChange on the UI
 * target thread.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.SchemaExport;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Members that change the pool or the state take lock(this). LockConnection waits on the same
    /// monitor. GetNonExclusiveConnection does not lock; the callers shown here hold the lock when
    /// they call it.
    /// </summary>
    internal class MultiConnection
    {
        /// <summary>
        /// Volatile so that State can be read without the lock. It is assigned only in Close and in
        /// Connection_StateChange.
        /// </summary>
        private volatile ConnectionState state = ConnectionState.Closed;
        private IDataConnectionSupport connectionSupport;
        private string connectionString = string.Empty;
        /// <summary>
        /// Set by DataConnectionSupport when its state-change handling fails during an open. Open
        /// checks it after opening the connections, then closes, reports the error and aborts.
        /// </summary>
        private Exception connectError = null;

        /// <summary>
        /// Holds ConnectionEntry items. Close empties it, so the next use creates new connection
        /// objects.
        /// </summary>
        private ArrayList connections = new ArrayList();
        private volatile bool inTransaction = false;
        /// <summary>
        /// Stays null until a LockConnection call made while inTransaction begins a transaction on
        /// the connection it returns.
        /// </summary>
        private IDbTransaction transaction = null;
        /// <summary>
        /// Stops Close from re-entering itself. It also lets Connection_StateChange accept the
        /// Closed state reported by connections that Close is shutting down.
        /// </summary>
        private bool closing = false;
        /// <summary>
        /// The entry that holds the open transaction. While it is set, LockConnection returns only
        /// this connection.
        /// </summary>
        private ConnectionEntry exclusiveEntry = null;

        public MultiConnection(IDataConnectionSupport connectionSupport)
        {
            this.connectionSupport = connectionSupport;
        }

        public Exception ConnectError
        {
            set { connectError = value; }
            get { return connectError; }
        }

        public string ConnectionString
        {
            set
            {
                lock (this)
                {
                    // Assigning an equal string does nothing. A new string is copied onto every
                    // pooled connection, so later opens use it.
                    if (connectionString != value)
                    {
                        connectionString = value;

                        if (connections.Count > 0)
                        {
                            int i;
                            for (i = 0; i < connections.Count; i++)
                                ((ConnectionEntry) connections[i]).Connection.ConnectionString = value;
                        }
                    }
                }
            }
            get
            {
                string result;
                lock (this)
                {
                    result = connectionString;
                }
                return result;
            }
        }

        public string Database
        {
            get
            {
                string result;
                lock (this)
                {
                    // Uses the first open pooled connection, otherwise the first entry. If the
                    // pool is empty, a first connection is created.
                    result = GetNonExclusiveConnection().Database;
                }
                return result;
            }
        }

        public event EventHandler BeforeClose;

        public bool InTransaction
        {
            get { return inTransaction; }
        }

        public string ServerVersion
        {
            get
            {
                string version;
                lock (this)
                {
                    version = string.Empty;
                    // Returns an empty string unless the pool reports Open. Line breaks in the
                    // server version are replaced by spaces.
                    if (state == ConnectionState.Open)
                    {
                        try
                        {
                            JallaRel.Common.DbConnectionBase conn = ((JallaRel.Common.DbConnectionBase) GetNonExclusiveConnection());
                            if (conn.State == ConnectionState.Open)
                                version = conn.ServerVersion.Replace("\n", " ");
                        }
                        catch (JallaRel.Common.DbException e)
                        {
                            Tracer.WriteException(e);
                            Close();
                        }
                    }
                }
                return version;
            }
        }

        public ConnectionState State
        {
            get { return state; }
        }

        public event StateChangeEventHandler StateChange;

        /// <summary>
        /// Only fails when the state is Closed. No database transaction exists yet; LockConnection
        /// begins it later.
        /// </summary>
        public void BeginTransaction()
        {
            lock (this)
            {
                if (state == ConnectionState.Closed)
                    throw new InvalidOperationException("Cannot start transaction on closed connection.");

                inTransaction = true;
            }
        }

        public void Open()
        {
            lock (this)
            {
                // Does nothing unless the state is Closed. It opens every pooled connection, or
                // creates and opens one if the pool is empty. The Open events raised by those
                // connections move state to Open.
                if (state == ConnectionState.Closed)
                {
                    try
                    {
                        if (connections.Count > 0)
                        {
                            for (int i = 0; i < connections.Count; i++)
                                ((ConnectionEntry) connections[i]).Connection.Open();
                        }
                        else
                        {
                            IDbConnection connection = GetNonExclusiveConnection();
                            connection.Open();
                        }
                    }
                    catch (InvalidOperationException e)
                    {
                        throw new DbToolsException(e.Message, e);
                    }
                    catch (JallaRel.Common.DbException e)
                    {
                        throw new DbToolsException(e.Message, e);
                    }

                    // connectError is set during the Open event when DataConnectionSupport fails
                    // to set up. It is cleared before the throw, so the next Open starts clean.
                    if (connectError != null)
                    {
                        Close();
                        ServiceManager.HandleException(this, ConnectError);
                        connectError = null;
                        throw new OperationAbortedException();
                    }
                }
            }
        }

        /// <summary>
        /// The first lock only claims the closing flag. BeforeClose handlers then run without
        /// holding the lock, and the pool is emptied under a second lock.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                if (state == ConnectionState.Closed || closing)
                    return;

                closing = true;
            }

            try
            {
                // Call before close event handler allowing subscriber cancel a thread asynchronously using this connection instance
                if (BeforeClose != null)
                    BeforeClose(this, EventArgs.Empty);

                lock (this)
                {
                    // Each connection is closed on its own; a failure is traced and does not stop
                    // the others. While closing is true, their Closed events set state to Closed.
                    for (int i = 0; i < connections.Count; i++)
                    {
                        try
                        {
                            ((ConnectionEntry) connections[i]).Connection.Close();
                        }
                        catch (Exception e)
                        {
                            Tracer.WriteException(e);
                        }
                    }
                    // Locked entries are dropped too, so a later UnlockConnection for one of them
                    // finds no match and does nothing.
                    connections.Clear();

                    // Drops the transaction reference and the exclusive entry without committing
                    // or rolling back.
                    EndTransaction();

                    // Set explicitly as well, for the case where no connection raised a Closed
                    // event, such as an empty pool.
                    state = ConnectionState.Closed;
                }
            }
            finally
            {
                // Reset in finally, so a throwing BeforeClose handler does not leave Close
                // permanently skipped.
                closing = false;
            }
        }

        /// <summary>
        /// Commits only if LockConnection actually began a transaction. EndTransaction runs even if
        /// the commit throws, which leaves transaction mode either way.
        /// </summary>
        public void Commit()
        {
            lock (this)
            {
                try
                {
                    if (transaction != null)
                       transaction.Commit();
                }
                finally
                {
                    EndTransaction();
                }
            }
        }

        /// <summary>
        /// Returns a connection without locking it. A connection created here is added unlocked and
        /// subscribed to StateChange. The cast requires the provider's connection type to derive
        /// from JallaRel.Common.DbConnection.
        /// </summary>
        public IDbConnection GetNonExclusiveConnection()
        {
            if (connections.Count == 0)
            {
                IDbConnection connection = connectionSupport.CreateIDbConnection();

                connection.ConnectionString = connectionString;
                ((JallaRel.Common.DbConnection) connection).StateChange += new StateChangeEventHandler(Connection_StateChange);
                connections.Add(new ConnectionEntry(connection, false));
                return connection;
            }
            else
            {
                foreach (ConnectionEntry entry in connections)
                {
                    if (entry.Connection.State == ConnectionState.Open)
                        return entry.Connection;
                }
                return ((ConnectionEntry) connections[0]).Connection;
            }
        }

        /// <summary>
        /// Example: entry A is locked, entry B is free and inTransaction is true. B is locked, a
        /// transaction is begun on it and it becomes exclusiveEntry. A second caller then waits
        /// until B is unlocked, and afterwards receives B again.
        /// </summary>
        public IDbConnection LockConnection()
        {
            lock (this)
            {
                // Monitor.Wait releases the lock while waiting, so UnlockConnection can clear
                // IsLocked. The loop checks again after each wake-up, or after every 500 ms.
                while (exclusiveEntry != null && exclusiveEntry.IsLocked)
                    Monitor.Wait(this, 500);

                // During a transaction every caller shares the one connection that holds it.
                if (exclusiveEntry != null)
                {
                    exclusiveEntry.IsLocked = true;
                    return exclusiveEntry.Connection;
                }

                for (int i = 0; i < connections.Count; i++)
                {
                    ConnectionEntry entry = (ConnectionEntry) connections[i];
                    if (!entry.IsLocked)
                    {
                        entry.IsLocked = true;
                        // A free connection is opened here only when the pool as a whole is Open.
                        // A pooled connection that closed by itself is therefore reopened on
                        // demand.
                        if (state == ConnectionState.Open && entry.Connection.State == ConnectionState.Closed)
                            entry.Connection.Open();

                        if (inTransaction)
                        {
                            transaction = entry.Connection.BeginTransaction();
                            exclusiveEntry = entry;
                        }

                        return entry.Connection;
                    }
                }

                // No free entry exists, so the pool grows. The new entry is added already locked.
                IDbConnection connection = connectionSupport.CreateIDbConnection();
                connection.ConnectionString = connectionString;
                ((JallaRel.Common.DbConnection) connection).StateChange += new StateChangeEventHandler(Connection_StateChange);

                ConnectionEntry result = new ConnectionEntry(connection, true);

                connections.Add(result);
                try
                {
                    // While the pool is Closed, the new connection is returned unopened and no
                    // transaction is begun on it.
                    if (state == ConnectionState.Open)
                    {
                        connection.Open();
                        if (inTransaction)
                        {
                            transaction = connection.BeginTransaction();
                            exclusiveEntry = result;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure closes the whole pool. Driver and InvalidOperation errors are
                    // wrapped in DbToolsException; other exceptions propagate unchanged.
                    Close();
                    if (e is JallaRel.Common.DbException || e is InvalidOperationException)
                        throw new DbToolsException(e.Message, e);
                    else
                        throw;
                }

                return connection;
            }
        }

        public void Rollback()
        {
            lock (this)
            {
                try
                {
                    if (transaction != null)
                       transaction.Rollback();
                }
                finally
                {
                    EndTransaction();
                }
            }
        }

        /// <summary>
        /// A fatal error closes the whole pool instead of releasing the connection. During a
        /// transaction the exclusive entry is unlocked whichever connection is passed. Otherwise
        /// the entry is matched by reference, and an unknown connection is ignored.
        /// </summary>
        public void UnlockConnection(IDbConnection connection, bool fatalError)
        {
            if (fatalError)
            {
                Close();
                return;
            }

            lock (this)
            {
                if (exclusiveEntry != null)
                {
                    exclusiveEntry.IsLocked = false;
                }
                else
                {
                    for (int i = 0; i < connections.Count; i++)
                    {
                        ConnectionEntry entry = (ConnectionEntry) connections[i];
                        if (entry.Connection == connection)
                        {
                            entry.IsLocked = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callers hold the lock. Nothing changes when no transaction is marked.
        /// </summary>
        private void EndTransaction()
        {
            if (inTransaction)
            {
                transaction = null;
                exclusiveEntry = null;
                inTransaction = false;
            }
        }

        /// <summary>
        /// Example: two connections are open and one closes by itself. It reports Closed, closing
        /// is false, and the state stays Open. Only Open changes, or changes made during Close,
        /// update the pool state. Forwarding is suppressed while a connect error is pending.
        /// </summary>
        private void Connection_StateChange(object sender, StateChangeEventArgs e)
        {
            lock (this)
            {
                if (e.CurrentState != state)
                {
                    if (closing || e.CurrentState == ConnectionState.Open)
                    {
                        state = e.CurrentState;
                        if (connectError == null && StateChange != null)
                            StateChange(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a connection with its lock flag. MultiConnection reads and writes IsLocked only
        /// while holding its own lock.
        /// </summary>
        private class ConnectionEntry
        {
            public IDbConnection Connection;
            public bool IsLocked;

            public ConnectionEntry(IDbConnection connection, bool isLocked)
            {
                Connection = connection;
                IsLocked = isLocked;
            }
        }
    }
    /// <summary>
    /// Subclasses supply the provider-specific parts: connection, command and adapter creation,
    /// object description, login comparison and the hierarchy pieces. This class routes connection
    /// lifetime through MultiConnection.
    /// </summary>
    internal abstract class DataConnectionSupport : IDataConnectionSupport, IHierarchyDropSource
    {
        protected DataConnectionSupport(IDatabaseProviderObjectFactory factory)
        {
            providerObjectFactory = factory;
            multiConnection = new MultiConnection(this);
            multiConnection.StateChange += new StateChangeEventHandler(OnConnectionStateChange);
            multiConnection.BeforeClose += new EventHandler(IDataConnectionSupport_CancelBeforeClose);
            completionProvider = new JallaRel.DbTools.IntelliSense.CompletionProviderReference(this);
            // Application.ThreadException is static, so the subscription keeps a reference to this
            // instance. Fatal UI-thread errors then close the connection.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
        }

        [Browsable(false)]
        public IDataConnection DataConnection
        {
            get { return dataConnection; }
            set { dataConnection = value; }
        }
        [Browsable(false)]
        public SchemaType SchemaType
        {
            // Both accessors require DataConnection to be assigned first.
            get 
            {
                if (dataConnection == null)
                    throw new InvalidOperationException("DataConnection property is not initialized");

                return schemaType;
            }
            set
            {
                if (dataConnection == null)
                    throw new InvalidOperationException("DataConnection property is not initialized");

                if (schemaType != value)
                {
                    // Default hides objects through ShowAllObjects = false. Any other value shows
                    // all objects, and only Full also groups them. A change clears the cached
                    // hierarchy so that it is rebuilt.
                    schemaType = value;
                    if (value == SchemaType.Default)
                        dataConnection.ShowAllObjects = false;
                    else
                    {
                        dataConnection.ShowAllObjects = true;
                        dataConnection.GroupObjects = value == SchemaType.Full;
                    }
                    ClearHierarchy();
                }
            }
        }
        [Persistent]
        public int ExecutionTimeout
        {
            get { return executionTimeout; }
            set
            {
                // Commands registered by TuneCommand that are still alive get the new timeout. The
                // list is rebuilt with only the live references, which prunes collected ones. The
                // cast requires each wrapper to also implement IDbCommand.
                executionTimeout = value;
                if (executingCommands != null && executingCommands.Count > 0)
                {
                    ArrayList list = new ArrayList(executingCommands.Count);
                    foreach (WeakReference reference in executingCommands)
                    {
                        if (reference.IsAlive)
                        {
                            ((IDbCommand) (reference.Target as IDbCommandWrapper)).CommandTimeout = executionTimeout;
                            list.Add(reference);
                        }
                    }
                    executingCommands = list;
                }
            }
        }
        [Browsable(false)]
        public virtual string Database
        {
            get { return multiConnection.Database; }
        }
        [Browsable(false)]
        public IDatabaseProviderObjectFactory Factory
        {
            get { return providerObjectFactory; }
        }

        [Browsable(false)]
        public IDbCompletionProvider CompletionProvider
        {
            get { return completionProvider; }
        }

        [ReadOnly(true)]
        public string ServerVersion
        {
            get { return multiConnection.ServerVersion; }
        }
        [Browsable(false)]
        public abstract int ServerVersionNumber { get; }

        /// <summary>
        /// Only the Unicode property is known here; its value is taken from the connection string.
        /// Any other name returns null.
        /// </summary>
        public virtual object GetProperty(string propertyName)
        {
            if (propertyName == ConfigRes.Unicode)
                return useUnicode;

            return null;
        }

        protected abstract DbObjectNodeFactory CreateObjectNodeFactory();
        
        protected abstract SecurityHierarchy CreateSecurityHierarchy();

        public virtual void ExecuteNonQuery(string commandText)
        {
            QueryHelper.ExecuteNonQuery(SqlType.Sql, this, commandText);
        }

        /// <summary>
        /// Compares case-insensitively. A name counts as generated if it is empty, equals the
        /// default name, or is the default name followed only by digits. With default "Conn":
        /// "conn12" gives true, "Conn1a" and "Co" give false.
        /// </summary>
        public bool IsNameAutoGenerated(string connectionName)
        {
            string s1 = connectionName.ToLower();
            string s2 = GetDefaultName().ToLower();

            if (s1 == "" || s1 == s2)
                return true;
            else if (s1.Length > s2.Length && s1.Substring(0, s2.Length) == s2)
            {
                for (int i = s2.Length; i < s1.Length; i++)
                    if (!Char.IsDigit(s1, i))
                        return false;
                return true;
            }
            return false;
        }

        public abstract DataSet CreateDataSet();

        public abstract IDbDataTableWrapper CreateDataTable();

        public abstract object CreateScript(string scriptText);

        public abstract string GetDefaultName();

        public abstract object GetProperty(string propertyName, params object[] args);

        // Options supported by database providers
        public abstract bool IsSupported(string optionName);

        public abstract object CreateCompletionProvider();

        public abstract string[] GetDatabaseNames(bool forceUpdate);

        public void ExportSchema(DbObject dbObject) { ExportSchemaWizard(true, dbObject); }
        public void ExportSchema() { ExportSchemaWizard(true, null); }
        public void ImportSchema(DbObject dbObject) { ExportSchemaWizard(false, dbObject); }
        public void ImportSchema() { ExportSchemaWizard(false, null); }
        
        /// <summary>
        /// The wizard class is created by name through the provider factory. Any error is reported
        /// through ServiceManager and not rethrown.
        /// </summary>
        private void ExportSchemaWizard(bool export, DbObject dbObject)
        {
            try
            {
                if (export)
                {
                    SchemaExportWizard wizard = (SchemaExportWizard) Factory.CreateObject("SchemaExportWizard");
                    wizard.SetDbObject(dbObject);
                    WizardForm.Execute(wizard);
                }
                else
                {
                    SchemaImportWizard wizard = (SchemaImportWizard) Factory.CreateObject("SchemaImportWizard");
                    wizard.SetDbObject(dbObject);
                    WizardForm.Execute(wizard);
                }
            }
            catch (Exception e)
            {
                ServiceManager.HandleException(this, e);
            }
        }

        static protected IWin32Window DbExplorerWindow
        {
            get { return ((IToolWindow) ServiceManager.Explorer.Window).HostedControl; }
        }

        /// <summary>
        /// Constraint and null violations let the fill continue and remove the constraint whose
        /// name appears in the error message. Example: a message containing "PK_X" removes PK_X. If
        /// no name matches, all constraints are cleared. Other errors keep Continue unchanged.
        /// </summary>
        static protected void ProcessTableFillError(object sender, FillErrorEventArgs e)
        {
            if (e.Errors is ConstraintException || e.Errors is NoNullAllowedException)
            {
                e.Continue = true;
                ConstraintCollection constraints = e.DataTable.Constraints;
                for (int i = 0; i < constraints.Count; i++)
                {
                    if (e.Errors.Message.IndexOf(constraints[i].ConstraintName) >= 0)
                    {
                        constraints.RemoveAt(i);
                        return;
                    }
                }
                e.DataTable.Constraints.Clear();
            }
        }

        /// <summary>
        /// Runs before the pool closes. It cancels the find-object operation only when that
        /// operation belongs to this instance, and stops the completion cache refresh.
        /// </summary>
        private void IDataConnectionSupport_CancelBeforeClose(object sender, EventArgs e)
        {
            if (ServiceManager.AsyncOperationService.IsRunning(ConfigRes.FindObjectOperationName))
            {
                FindObjectOperation operation = (FindObjectOperation) ServiceManager.AsyncOperationService[ConfigRes.FindObjectOperationName];
                if (operation != null && operation.ConnectionSupport == this)
                    operation.Cancel();
            }

            if (completionProvider != null)
                completionProvider.StopCacheUpdate();
        }

        /// <summary>
        /// Called from MultiConnection.Connection_StateChange while that object's lock is held. If
        /// the virtual handler fails while the pool is Open, the error becomes ConnectError and
        /// StateChange is not raised, so Open aborts. When the pool is Closed, the error is only
        /// traced. StateChange is posted with BeginInvoke when the caller is off the target thread.
        /// </summary>
        private void OnConnectionStateChange(object sender, StateChangeEventArgs e)
        {
            lock(this)
            {
                try
                {
                    OnConnectionStateChange();
                }
                catch (Exception error)
                {
                    Tracer.WriteException(error);
                    if (multiConnection.State == ConnectionState.Open)
                    {
                        multiConnection.ConnectError = error;
                        return;
                    }
                }

                if (StateChange != null)
                {
                    ISynchronizeInvoke target = ServiceManager.AsyncOperationService.Target;
                    if (target.InvokeRequired)
                        target.BeginInvoke(StateChange, new object[] {this, EventArgs.Empty});
                    else
                        StateChange(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler StateChange;

        /// <summary>
        /// On open, the completion provider is refreshed and pointed at the current database, then
        /// its cache update is started. Errors are rethrown so the caller above records them as
        /// ConnectError.
        /// </summary>
        protected virtual void OnConnectionStateChange()
        {
            if (IsOpen)
            {
                TrialForm.Show(5);
                if (completionProvider != null)
                {
                    try
                    {
                        completionProvider.UpdateProvider();
                        completionProvider.CurrentDatabase = Database;
                        completionProvider.StartCacheUpdate();
                    }
                    catch (Exception e)
                    {
                        Tracer.WriteException(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The base IsFatalError always returns false, so nothing happens here unless a subclass
        /// overrides it.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            if (IsFatalError(e.Exception))
            {
                ServiceManager.Messages.ShowError(null, e.Exception);
                Close();
            }
        }

        /// <summary>
        /// Lookup order: first the connection with the given name, which is reused only if its
        /// provider matches and its login is equivalent. Then the current connection, then any
        /// connection with the same provider and an equivalent login. Otherwise a new one is
        /// created and registered. Example: if "Dev" names a connection to a different server, a
        /// new connection is made but keeps its default name.
        /// </summary>
        public static IDataConnection GetConnection(Guid provider, string connectionString, string name)
        {
            bool isNameUsed = false;
            if (!MiscUtils.IsEmpty(name))
            {
                foreach (IDataConnection connection in ServiceManager.Connections)
                {
                    if (connection.Name == name)
                    {
                        isNameUsed = true;
                        if (connection.Provider == provider && connection.ConnectionSupport.LoginEquivalentTo(connectionString))
                            return connection;

                        // Only the first connection with this name is examined.
                        break;
                    }
                }
            }

            IDataConnection currentConnection = ServiceManager.Connections.CurrentConnection;
            if (currentConnection != null && currentConnection.Provider == provider &&
                currentConnection.ConnectionSupport.LoginEquivalentTo(connectionString))
                return currentConnection;
                    
            foreach (IDataConnection connection in ServiceManager.Connections)
            {
                if (connection.Provider == provider &&
                    connection.ConnectionSupport.LoginEquivalentTo(connectionString))
                    return connection;
            }

            IDataConnectionSupport connectionSupport = (IDataConnectionSupport) ServiceManager.Providers[provider].CreateObject("DataConnectionSupport");
            connectionSupport.ConnectionString = connectionString;
            currentConnection = ServiceManager.Connections.AddConnection(connectionSupport);
            if (!MiscUtils.IsEmpty(name) && !isNameUsed)
                currentConnection.Name = name;

            return currentConnection;
        }

        /// <summary>
        /// Returns true only if the user confirms and one of two things holds. Either no open
        /// document shows an object on the same connection whose Owner equals this object's name,
        /// or the user also agrees to close those documents, which discards their changes.
        /// </summary>
        internal static bool CheckDependences(DbObject dbObject, string message, string closingMessage)
        {
            if (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, message, dbObject.Name))
            {
                ArrayList dependences = null;
                foreach (IDocument document in ServiceManager.Documents)
                {
                    DbObjectDocument dbDocument = document as DbObjectDocument;
                    if (dbDocument != null)
                    {
                        IDbObject loopDbObject = dbDocument.DbObject;
                        if (loopDbObject != null && loopDbObject.ConnectionSupport == dbObject.ConnectionSupport && 
                            loopDbObject.Owner == dbObject.Name)
                        {
                            if (dependences == null)
                                dependences = new ArrayList();
                            dependences.Add(document);
                        }
                    }
                }
                return dependences == null || (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, closingMessage, dbObject.Name) &&
                    ServiceManager.Documents.CloseDocuments(dependences, SaveChanges.Discard));
            }
            return false;
        }

        [Browsable(false)]
        public Guid Provider
        {
            get { return providerObjectFactory.Guid; }
        }

        [Browsable(false)]
        public string Name
        {
            set { throw new NotImplementedException(); }
            get { throw new NotImplementedException(); }
        }

        [Browsable(false)]
        public IHierarchy Hierarchy
        {
            // CreateHierarchy caches its result, so each read returns the same hierarchy object.
            get { return CreateHierarchy(); }
        }

        [Browsable(false)]
        public IDbObjectManager DbObjectManager
        {
            get
            {
                // Created on first use. Changing to a connection string whose login is not
                // equivalent resets it to null.
                if (dbObjectManager == null)
                    dbObjectManager = new DbObjectManager(this);
                return dbObjectManager;
            }
        }

        [ReadOnly(true)]
        public virtual string ConnectionString
        {
            set
            {
                if (connectionString != value)
                {
                    // An open connection is closed before the pool receives the new string.
                    if (IsOpen)
                        Close();
                    JallaRel.Common.DbConnectionStringBuilder builder = (JallaRel.Common.DbConnectionStringBuilder) providerObjectFactory.CreateObject("ConnectionString");
                    builder.ConnectionString = value;
                    // Pooling is forced off in the normalised string given to the pool. The
                    // Unicode flag is read from it for GetProperty.
                    builder[ConfigRes.Pooling] = false;
                    useUnicode = (bool) builder[ConfigRes.Unicode];
                    multiConnection.ConnectionString = builder.ConnectionString;

                    // Checked before connectionString is assigned. When the login is not
                    // equivalent, cached objects and the hierarchy are discarded.
                    if (!LoginEquivalentTo(value))
                    {
                        dbObjectManager = null;
                        ClearHierarchy();
                    }
                    // Keeps the string exactly as given; only the pool receives the normalised
                    // form.
                    connectionString = value;
                }
            }
            get { return connectionString; }
        }

        [Browsable(false)]
        public bool InTransaction
        {
            get { return multiConnection.InTransaction; }
        }

        [Browsable(false)]
        public bool IsOpen
        {
            get { return multiConnection.State == ConnectionState.Open; }
        }

        /// <summary>
        /// Opening goes through DataConnection. InternalOpen is the path that opens the pool
        /// directly.
        /// </summary>
        public void Open()
        {
            if (!IsOpen)
            {
                IDataConnection dataConnection = DataConnection;
                if (dataConnection != null)
                    dataConnection.Open();
                else
                    throw new SystemException("DataConnection wasn't found.");
            }
        }

        public virtual void InternalOpen()
        {
            multiConnection.Open();
        }

        public void Close()
        {
            multiConnection.Close();
        }

        /// <summary>
        /// Runs Close on the UI target thread. When called from another thread, it posts the
        /// private overload there with BeginInvoke.
        /// </summary>
        protected void SyncClose()
        {
            ISynchronizeInvoke target = ServiceManager.AsyncOperationService.Target;
            if (target.InvokeRequired)
                target.BeginInvoke(new EventHandler(SyncClose), new object[] {target, EventArgs.Empty});
            else
                Close();
        }

        private void SyncClose(object sender, EventArgs e)
        {
            Close();
        }

        public virtual void CreateDatabaseObject()
        {
            throw new NotImplementedException();
        }

        public IDbConnection LockIDbConnection()
        {
            return multiConnection.LockConnection();
        }

        public void UnlockIDbConnection(IDbConnection connection, bool fatalError)
        {
            multiConnection.UnlockConnection(connection, fatalError);
        }

        /// <summary>
        /// Each command gets parameter checking and the current timeout. A weak reference lets a
        /// later ExecutionTimeout change reach the command without keeping it alive. The list is
        /// pruned only when ExecutionTimeout is set.
        /// </summary>
        protected IDbCommandWrapper TuneCommand(IDbCommandWrapper command)
        {
            command.ParameterCheck = true;
            if (executingCommands == null)
                executingCommands = new ArrayList();
            executingCommands.Add(new WeakReference(command));
            command.CommandTimeout = executionTimeout;
            return command;
        }

        public void BeginTransaction()
        {
            multiConnection.BeginTransaction();
        }

        public void Commit()
        {
            multiConnection.Commit();
        }
        public void Rollback()
        {
            multiConnection.Rollback();
        }

        protected abstract void ClearHierarchy();

        public abstract void Ping();

        public virtual bool IsFatalError(Exception e)
        {
            return false;
        }

        /// <summary>
        /// Releases the object manager and the completion provider.
        /// </summary>
        public void Dispose()
        {
            if (dbObjectManager != null)
                dbObjectManager.Dispose();

            if (completionProvider != null)
                completionProvider.ReleaseProvider();
        }

        public abstract IDbObject CreateObjectByType(string fullName, bool describe, bool throwError, 
            params string[] types);

        public abstract IDbObject DescribeDatabaseObject(string name, bool throwError, params string[] types);

        public abstract void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
            IAsyncOperation asyncOperation);

        public abstract void ClearChildren();

        protected virtual IHierarchy CreateHierarchy()
        {
            if (dataConnectionHierarchy == null)
                dataConnectionHierarchy = new DataConnectionHierarchy(this);
            return dataConnectionHierarchy;
        }

        public abstract IDbCommandWrapper CreateCommand(string commandText);
        public abstract IDbCommandBuilderWrapper CreateCommandBuilder();
        public abstract IDbDataAdapterWrapper CreateDataAdapter();

        [Browsable(false)]
        public bool HasDataObject
        {
            get { return true; }
        }

        public virtual IDataObject CreateDataObject()
        {
            IDataObject result = null;
            return result;
        }

        public abstract IDbConnection CreateIDbConnection();

        public abstract bool LoginEquivalentTo(string connectionString);

        public override string ToString()
        {
            throw new NotSupportedException("Use DataConnection.ToString() method instead.");
        }

        private IDataConnection dataConnection;
        private SchemaType schemaType;
        protected bool useUnicode;

        /// <summary>
        /// The pool that owns all physical connections for this instance; MainConnection exposes
        /// it.
        /// </summary>
        internal MultiConnection multiConnection;
        internal MultiConnection MainConnection { get { return multiConnection; } }
        private string connectionString = "";
        private IDatabaseProviderObjectFactory providerObjectFactory;

        private JallaRel.DbTools.IntelliSense.CompletionProviderReference completionProvider;

        protected DbObjectManager dbObjectManager;
        protected DataConnectionHierarchy dataConnectionHierarchy;
        protected SecurityHierarchy securityHierarchy;

        private DbObjectNodeFactory objectNodeFactory;

        /// <summary>
        /// Null until the first TuneCommand call.
        /// </summary>
        private ArrayList executingCommands;
        /// <summary>
        /// Applied to each command in TuneCommand and to live commands whenever it changes.
        /// </summary>
        private int executionTimeout;

        /// <summary>
        /// Created once through the subclass factory method.
        /// </summary>
        internal DbObjectNodeFactory DbObjectNodeFactory
        {
            get
            {
                if (objectNodeFactory == null)
                    objectNodeFactory = CreateObjectNodeFactory();
                return objectNodeFactory;
            }
        }

        [Browsable(false)]
        internal SecurityHierarchy SecurityHierarchy
        {
            // Created once through the subclass factory method.
            get
            {
                if (securityHierarchy == null)
                    securityHierarchy = CreateSecurityHierarchy();
                return securityHierarchy;
            }
        }
    }
}
