// Stand-in for the maker's JallaRel.MySql data provider: a connection to a MySQL server. It hands
// the wire protocol to a MySqlConnector connection and adds what the program calls: Ping, Kill
// (the running query of another connection), KillThread (another connection), Commit on the
// connection itself, InfoMessage (server warnings, raised with the running command as sender),
// Error (a statement failed, with the error number), ServerInfo, ClientVersion, Clone and the
// provider's own schema collections (tables, views, procedures, functions, triggers, events, udfs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace JallaRel.MySql
{
	public partial class MySqlConnection : JallaRel.Common.DbConnection, ICloneable
	{
		private string connectionString = string.Empty;
		private MySqlConnector.MySqlConnection inner;
		private MySqlConnector.MySqlTransaction transaction;
		private ConnectionState state = ConnectionState.Closed;
		private readonly ServerInfo serverInfo;
		private string database;

		/// <summary>The command that is running on this connection (sender of InfoMessage).</summary>
		internal MySqlCommand CurrentCommand;

		/// <summary>
		/// Set when this client ended the connection with KillThread: the failure of its running
		/// statement is no server failure, so Error is not raised for it.
		/// </summary>
		private volatile bool killed;

		public MySqlConnection()
		{
			serverInfo = new ServerInfo(this);
		}

		public MySqlConnection(string connectionString) : this()
		{
			ConnectionString = connectionString;
		}

		/// <summary>Server messages (warnings, notes) returned for a statement.</summary>
		public event MySqlInfoMessageEventHandler InfoMessage;

		/// <summary>A statement on this connection failed with a MySQL error.</summary>
		public event MySqlErrorEventHandler Error;

		/// <summary>The connection string; setting it closes an open connection first.</summary>
		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				if (state != ConnectionState.Closed)
					Close();
				connectionString = value ?? string.Empty;
				database = null;
			}
		}

		private MySqlConnectionStringBuilder Settings
		{
			get { return new MySqlConnectionStringBuilder(connectionString); }
		}

		public override string Database
		{
			get
			{
				if (inner != null && state == ConnectionState.Open)
					return inner.Database ?? string.Empty;
				return database ?? Settings.Database;
			}
		}

		/// <summary>The host name of the server.</summary>
		public override string DataSource
		{
			get { return Settings.Host; }
		}

		public override int ConnectionTimeout
		{
			get { return Settings.ConnectionTimeout; }
		}

		/// <summary>The server's version string (e.g. "10.11.6-MariaDB").</summary>
		public override string ServerVersion
		{
			get
			{
				CheckOpen();
				return inner.ServerVersion;
			}
		}

		/// <summary>The version of the client library.</summary>
		public string ClientVersion
		{
			get { return typeof(MySqlConnector.MySqlConnection).Assembly.GetName().Version.ToString(); }
		}

		/// <summary>The server's id for this connection (its thread id).</summary>
		public int ServerThread
		{
			get
			{
				CheckOpen();
				return inner.ServerThread;
			}
		}

		/// <summary>Cached facts about the server of this connection.</summary>
		public ServerInfo ServerInfo
		{
			get { return serverInfo; }
		}

		public override ConnectionState State
		{
			get
			{
				if (state == ConnectionState.Open && inner != null && inner.State != ConnectionState.Open)
				{
					// The server or the network dropped the connection.
					SetState(ConnectionState.Closed);
				}
				return state;
			}
		}

		internal MySqlConnector.MySqlConnection Inner
		{
			get
			{
				CheckOpen();
				return inner;
			}
		}

		internal MySqlConnector.MySqlTransaction Transaction
		{
			get { return transaction; }
		}

		private void CheckOpen()
		{
			if (inner == null || state != ConnectionState.Open)
				throw new InvalidOperationException("The connection is not open.");
		}

		private void SetState(ConnectionState newState)
		{
			ConnectionState old = state;
			state = newState;
			RaiseStateChange(old, newState);
		}

		public override void Open()
		{
			if (state == ConnectionState.Open && inner != null && inner.State == ConnectionState.Open)
				return;
			DisposeInner();
			MySqlConnector.MySqlConnection conn = new MySqlConnector.MySqlConnection(Settings.ToConnectorString());
			conn.InfoMessage += OnInnerInfoMessage;
			try
			{
				conn.Open();
			}
			catch (Exception e)
			{
				conn.Dispose();
				throw MySqlException.Wrap(e);
			}
			inner = conn;
			killed = false;
			serverInfo.Fill(conn);
			SetState(ConnectionState.Open);
		}

		public override void Close()
		{
			if (inner == null && state == ConnectionState.Closed)
				return;
			database = inner != null && state == ConnectionState.Open ? inner.Database : database;
			DisposeInner();
			SetState(ConnectionState.Closed);
		}

		private void DisposeInner()
		{
			transaction = null;
			if (inner != null)
			{
				inner.InfoMessage -= OnInnerInfoMessage;
				try
				{
					inner.Dispose();
				}
				catch (Exception)
				{
					// A connection the server already dropped cannot be closed cleanly; it is gone anyway.
				}
				inner = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}

		public override void ChangeDatabase(string databaseName)
		{
			CheckOpen();
			try
			{
				inner.ChangeDatabase(databaseName);
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
		}

		/// <summary>Checks that the server still answers; false when it does not.</summary>
		public bool Ping()
		{
			if (inner == null || state != ConnectionState.Open)
				return false;
			bool alive;
			try
			{
				alive = inner.Ping();
			}
			catch (Exception)
			{
				alive = false;
			}
			if (!alive)
				Close();
			return alive;
		}

		/// <summary>Stops the query that <paramref name="connection"/> is running (KILL QUERY).</summary>
		public void Kill(MySqlConnection connection)
		{
			KillOther(connection, "KILL QUERY ");
		}

		/// <summary>Ends <paramref name="connection"/> on the server (KILL CONNECTION).</summary>
		public void KillThread(MySqlConnection connection)
		{
			if (connection != null)
				connection.killed = true;
			KillOther(connection, "KILL ");
		}

		/// <summary>Ends <paramref name="connection"/> on the server; the same as <see cref="KillThread"/>.</summary>
		public void b(MySqlConnection connection)
		{
			KillThread(connection);
		}

		private void KillOther(MySqlConnection connection, string statement)
		{
			if (connection == null || connection.inner == null)
				return;
			int thread = connection.inner.ServerThread;
			using (MySqlCommand cmd = new MySqlCommand(statement + thread.ToString(System.Globalization.CultureInfo.InvariantCulture), this))
				cmd.ExecuteNonQuery();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			CheckOpen();
			try
			{
				transaction = isolationLevel == IsolationLevel.Unspecified
					? inner.BeginTransaction() : inner.BeginTransaction(isolationLevel);
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
			return new MySqlTransaction(this, transaction, isolationLevel);
		}

		/// <summary>Commits the connection's open transaction, if there is one.</summary>
		public void Commit()
		{
			if (transaction == null)
				return;
			try
			{
				transaction.Commit();
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
			finally
			{
				transaction = null;
			}
		}

		internal void Rollback()
		{
			if (transaction == null)
				return;
			try
			{
				transaction.Rollback();
			}
			catch (Exception e)
			{
				throw Failed(e);
			}
			finally
			{
				transaction = null;
			}
		}

		internal void EndTransaction(MySqlConnector.MySqlTransaction t)
		{
			if (transaction == t)
				transaction = null;
		}

		public new MySqlCommand CreateCommand()
		{
			return new MySqlCommand(null, this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		/// <summary>A closed connection with the same connection string.</summary>
		public MySqlConnection Clone()
		{
			return new MySqlConnection(connectionString);
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Turns a MySqlConnector error into the provider's error, raises Error for server errors,
		/// and notes a dropped connection.
		/// </summary>
		internal Exception Failed(Exception e)
		{
			Exception wrapped = MySqlException.Wrap(e);
			MySqlException me = wrapped as MySqlException;
			bool lost = state == ConnectionState.Open && inner != null && inner.State != ConnectionState.Open;
			if (me != null && lost && me.Number < 1000)
			{
				// The connection broke under the statement: the classic client number for it is
				// 2013 (lost connection to the server).
				me = new MySqlException(me.Message, MySqlException.ClientLostConnection, "HY000", e);
				wrapped = me;
			}
			if (me != null && !killed)
			{
				MySqlErrorEventHandler handler = Error;
				if (handler != null)
					handler(this, new MySqlErrorEventArgs(me.Number, me));
			}
			if (lost)
				Close();
			return wrapped;
		}

		/// <summary>How many server message batches have been raised on this connection.</summary>
		internal int InfoMessagesRaised;

		internal bool HasInfoMessageHandlers
		{
			get { return InfoMessage != null; }
		}

		private void OnInnerInfoMessage(object sender, MySqlConnector.MySqlInfoMessageEventArgs e)
		{
			List<MySqlError> errors = new List<MySqlError>();
			foreach (MySqlConnector.MySqlError err in e.Errors)
				errors.Add(new MySqlError(err.Level, err.Code, err.Message));
			RaiseInfoMessage(errors);
		}

		private void RaiseInfoMessage(List<MySqlError> errors)
		{
			InfoMessagesRaised++;
			MySqlInfoMessageEventHandler handler = InfoMessage;
			if (handler == null || errors.Count == 0)
				return;
			object source = (object)CurrentCommand ?? this;
			handler(source, new MySqlInfoMessageEventArgs(errors.ToArray()));
		}

		/// <summary>
		/// MySqlConnector reports the warnings of statements without a result set only; after a
		/// query's result sets are read, the server's warnings for it are fetched here (SHOW WARNINGS).
		/// A statement without tables that raises nothing leaves the server's list as it was: an
		/// error in it is an earlier statement's, as a statement that ran to its end raised none.
		/// </summary>
		internal void ReportQueryWarnings(MySqlCommand command, int raisedBefore)
		{
			if (InfoMessage == null || InfoMessagesRaised != raisedBefore || inner == null || state != ConnectionState.Open)
				return;
			List<MySqlError> errors = new List<MySqlError>();
			using (MySqlConnector.MySqlCommand show = new MySqlConnector.MySqlCommand("SHOW WARNINGS", inner))
			{
				show.Transaction = transaction;
				using (MySqlConnector.MySqlDataReader r = show.ExecuteReader())
					while (r.Read())
						if (r.GetString(0) != "Error")
							errors.Add(new MySqlError(r.GetString(0), Convert.ToInt32(r.GetValue(1)), r.GetString(2)));
			}
			MySqlCommand running = CurrentCommand;
			CurrentCommand = command;
			try
			{
				RaiseInfoMessage(errors);
			}
			finally
			{
				CurrentCommand = running;
			}
		}

		public override DataTable GetSchema()
		{
			return GetSchema("MetaDataCollections", null);
		}

		public override DataTable GetSchema(string collectionName)
		{
			return GetSchema(collectionName, null);
		}

		/// <summary>
		/// The provider's schema collections, each row with the columns Name and Type (and for
		/// udfs also Ret and Dl). Restrictions: {database, name pattern} for tables, views,
		/// procedures, functions, triggers and events; {name pattern} for udfs.
		/// </summary>
		public override DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			return MySqlSchemaCollections.Get(this, collectionName, restrictionValues);
		}
	}

	/// <summary>A transaction begun through the connection's BeginTransaction.</summary>
	public partial class MySqlTransaction : DbTransaction
	{
		private readonly MySqlConnection connection;
		private readonly MySqlConnector.MySqlTransaction inner;
		private readonly IsolationLevel isolationLevel;

		internal MySqlTransaction(MySqlConnection connection, MySqlConnector.MySqlTransaction inner, IsolationLevel isolationLevel)
		{
			this.connection = connection;
			this.inner = inner;
			this.isolationLevel = isolationLevel;
		}

		public new MySqlConnection Connection { get { return connection; } }

		protected override DbConnection DbConnection { get { return connection; } }

		public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

		public override void Commit()
		{
			try
			{
				inner.Commit();
			}
			catch (Exception e)
			{
				throw connection.Failed(e);
			}
			finally
			{
				connection.EndTransaction(inner);
			}
		}

		public override void Rollback()
		{
			try
			{
				inner.Rollback();
			}
			catch (Exception e)
			{
				throw connection.Failed(e);
			}
			finally
			{
				connection.EndTransaction(inner);
			}
		}
	}
}
