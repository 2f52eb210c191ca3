/*
 * Adapts the generic data-connection layer to MySQL servers. It creates provider objects
 * (connections, commands, scripts, data tables, adapters, completion providers), lists databases
 * and resolves dotted or user@host names to cached schema objects, and reports server capabilities
 * from a cached version number. Connections made by CreateIDbConnection report back through
 * OnIDbConnectionStateChange, which tracks them, tunes each session and watches for fatal errors.
 * The database-name cache in _databaseNames is shared by GetDatabaseNames, CreateDatabase,
 * OnDatabaseDelete and CreateChildren, and is dropped whenever a connection leaves the Open state.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

using JallaRel.MySql;

using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.TableMaintenance;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.IntelliSense.MySql;
#endregion

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// MySQL data connection support.
	/// </summary>
	internal class MySqlDataConnectionSupport : DataConnectionSupport
	{
		#region Constants

		/// <summary>
		/// Error codes that IsFatal treats as fatal; a match marks the connection as unusable in
		/// ExecuteNonQuery and Ping, and triggers SyncClose in OnConnectionError.
		/// </summary>
		private const int CR_SERVER_LOST                            = 2013;
		private const int CR_SERVER_GONE_ERROR                      = 2006;
		private const int CR_CONNECTION_ERROR                       = 2003;
		private const int CR_SERVER_GONE_ERROR_PHP                  = 2007;
		private const int ER_NET_PACKETS_OUT_OF_ORDER               = 1156;
		private const int ER_NET_UNCOMPRESS_ERROR                   = 1157;
		private const int ER_SERVER_SHUTDOWN                        = 1053;

		#endregion

		#region Fields

        /// <summary>
        /// Database objects of the server, filled on demand through the CreateChildren handler
        /// registered in the constructor; GetDatabase looks names up here first.
        /// </summary>
        private DbObjectCollection _databases;
        /// <summary>
        /// Cached result of GetDatabaseNames. Null means it must be queried again; it is set to
        /// null by CreateChildren and by any connection leaving the Open state, and patched in
        /// place by CreateDatabase and OnDatabaseDelete.
        /// </summary>
        private string[] _databaseNames;
		/// <summary>
		/// Created lazily by ServerInfo and refreshed on every open; the same instance is handed to
		/// the completion provider.
		/// </summary>
		private MySqlServerInformation _serverInfo;
		/// <summary>
		/// Zero means not yet computed; OnConnectionStateChange resets it on open so a different
		/// server is re-read.
		/// </summary>
		private int	_serverVersion;
		/// <summary>
		/// Every MySqlConnection currently open, added and removed only in
		/// OnIDbConnectionStateChange under lock(this).
		/// </summary>
		private ArrayList _databaseConnections;
		/// <summary>
		/// Backing delegate for the InfoMessage event; OnInfoMessage forwards each connection's
		/// messages through it.
		/// </summary>
		MySqlInfoMessageEventHandler mySqlInfoMessageEvent;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the database objects.
		/// </summary>
		/// <value>The database objects.</value>
		[Browsable( false )]
		internal DbObjectCollection Databases
		{
			get { return _databases; }
		}

		/// <summary>
		/// Gets the client version.
		/// </summary>
		/// <value>The client version.</value>
		[Browsable( false )]
		public string ClientVersion
		{
			get
			{
				// The connection is fetched before IsOpen is checked; when closed, an empty string
				// is returned instead of the client version.
				MySqlConnection conn = (MySqlConnection)MainConnection.GetNonExclusiveConnection();

				if( !IsOpen )
					return string.Empty;

				return conn.ClientVersion;
			}
		}

		/// <summary>
		/// Gets the version of the connected server.
		/// </summary>
		/// <value>The server version number.</value>
		[Browsable( false )]
		public override int ServerVersionNumber
		{
			get
			{
				// If the parsed version is itself 0, the value is parsed again on every read
				// because 0 doubles as the "not computed" marker.
				if( _serverVersion == 0 )
					_serverVersion = MySqlServerInformation.GetServerVersionNumber( ServerVersion );

				return _serverVersion;
			}
		}

		/// <summary>
		/// Gets the server info.
		/// </summary>
		internal MySqlServerInformation ServerInfo
		{
			get
			{
				// Lazy creation means server information is only queried once a caller asks for
				// it.
				if( _serverInfo == null )
					_serverInfo = new MySqlServerInformation( this );

				return _serverInfo;
			}
		}

		#endregion

		#region Constructor

		public MySqlDataConnectionSupport( IDatabaseProviderObjectFactory factory ) : base( factory )
		{
			// Registers the private CreateChildren as the routine the collection uses to load
			// database objects.
			_databases = new DbObjectCollection( "Databases", new CreateChildrenHandler( CreateChildren ) );
			_databases.DbObjectTypeName = "Database";
			_databaseConnections = new ArrayList();
		}

		/// <summary>
		/// Opens the connection.
		/// </summary>
		public override void InternalOpen()
		{
			try
			{
				// A missing native library is only rewrapped for embedded connections, where it
				// becomes a DbToolsException with the same message; for other connections the
				// original exception is rethrown unchanged.
				base.InternalOpen();
			}
			catch( DllNotFoundException e )
			{
				MySqlConnectionStringBuilder csBuilder = new MySqlConnectionStringBuilder( ConnectionString );
				if( csBuilder.Embedded )
					throw new DbToolsException( e.Message );
				else
					throw;
			}
		}
		#endregion

		#region Methods

        /// <summary>
        /// Performs tables maintenance operation
        /// </summary>
		public void Maintenance( INode chosen )
		{
			try
			{
				// Errors from building or running the wizard are shown to the user rather than
				// returned to the caller.
				IWizard wizard = new TableMaintenanceWizard( chosen, this );
				WizardForm.Execute( wizard );
			}
			catch( Exception ex )
			{
				ServiceManager.Messages.ShowError( null, ex );
			}
		}

		/// <summary>
		/// Performs flush operation
		/// </summary>
		public void Flush()
		{
			MySqlFlushDialog form = new MySqlFlushDialog();
			form.ShowDialog();
		}

		/// <summary>
		/// Creates a new tree structure for data connection.
		/// </summary>
		/// <returns></returns>
		protected override IHierarchy CreateHierarchy()
		{
			DataConnectionHierarchy hr = (DataConnectionHierarchy)base.CreateHierarchy();
			// Full names in the tree are compared with the MySQL database name comparer instead of
			// the base comparer.
			hr.ObjectFullNameComparer = new MySqlDatabaseNameComparer();
			return hr;
		}

		protected override void ClearHierarchy()
		{
			// Only the database collection is cleared; _databaseNames is left as it is.
			if( _databases != null && _databases.Count > 0 )
				_databases.Clear();
		}

		#region Server Operations

        /// <summary>
        /// Gets the list of database names.
        /// </summary>
        /// <returns>The database name list.</returns>
        public override string[] GetDatabaseNames( bool forceUpdate )
        {
            if( IsOpen )
            {
                // Returns the cached array unless forceUpdate is set; a closed connection skips
                // the cache entirely and gets a new empty array.
                if( !forceUpdate && _databaseNames != null )
                    return _databaseNames;
            
                // Cleared before querying so that a failed query leaves no stale list behind.
                _databaseNames = null;

                ArrayList list = new ArrayList();

                // Execute commands
                ServiceManager.Wait.Start();
                IDataReader reader = null;

                try
                {

                    // The reader may be null, in which case an empty array is cached and returned.
                    reader = QueryHelper.ExecuteReader( this, "SHOW DATABASES" );

                    if( reader != null )
                    {
                    	while( reader.Read() )
                    		list.Add( reader.GetString( 0 ) );
                    }
                }
                finally
                {
                    // The reader is closed and the wait indicator stopped even when the query or
                    // reading throws.
                    if( reader != null && !reader.IsClosed )
                        reader.Close();

                    ServiceManager.Wait.Stop();
                }

                _databaseNames = new string[list.Count];
            	list.CopyTo( _databaseNames );

            	return _databaseNames;
            }

			return new string[0];
        }

		#endregion

		/// <summary>
		/// Handles the command error event.
		/// </summary>
		private void OnScriptError( object sender, JallaRel.Common.ScriptErrorEventArgs e )
		{
			// Every script error raised while ExecuteNonQuery runs a script is marked as not
			// ignored.
			e.Ignore = false;
		}

		/// <summary>
		/// Creates the dataset instance.
		/// </summary>
		/// <returns>The dataset.</returns>
		public override DataSet CreateDataSet()
		{
			return new MySqlDataSet();
		}

		/// <summary>
		/// Creates the data table instance.
		/// </summary>
		/// <returns>The data table.</returns>
		public override IDbDataTableWrapper CreateDataTable()
		{
			MySqlDataTable dataTable = new MySqlDataTableWrapper();
		
			dataTable.FetchAll = false;
			// OnRowUpdating and OnRowUpdated read this entry back to find the connection support
			// to lock and unlock connections from.
			dataTable.ExtendedProperties["ConnectionSupport"] = this;
			dataTable.ReturnProviderSpecificTypes = true;
			dataTable.Quoted = true;

			// The updating and updated handlers form a pair: one locks a connection onto the
			// select command before each row update, the other unlocks it afterwards.
			dataTable.RowUpdated += new MySqlRowUpdatedEventHandler( OnRowUpdated );
			dataTable.RowUpdating += new MySqlRowUpdatingEventHandler( OnRowUpdating );

			dataTable.FillError += new System.Data.FillErrorEventHandler( ProcessTableFillError );

			return (IDbDataTableWrapper)dataTable;
		}

		protected override SecurityHierarchy CreateSecurityHierarchy()
		{
			return new MySqlSecurityHierarchy( this );
		}

		/// <summary>
		/// Creates the new database.
		/// </summary>
		public void CreateDatabase()
		{
			ServiceManager.Wait.Start();
			try
			{
				// A default name is proposed from the names returned by SHOW DATABASES.
				string name =
					NewObjectForm.GetDefaultObjectName( "SHOW DATABASES", this, string.Empty, "database" );
	
				MySqlDatabase newDatabase = new MySqlDatabase( name, this );
				// Marks the object as not yet existing on the server while the editor form works
				// on it.
				newDatabase.IsNotCreated = true;

				IDbObjectEditorFactory creator = 
					(IDbObjectEditorFactory)Factory.CreateObject( "ObjectEditorFactory" );
				IDbObjectEditorForm form = creator.CreateEditorForm( "Database", null );

				form.Initialize( newDatabase );
				// A cancelled form returns here; the finally block still stops the wait indicator.
				if( form.ShowDialog() != DialogResult.OK )
					return;

	            // The new database is added to the object manager and the tree and selected there
	            // only when the schema type is not Full.
	            if( SchemaType != SchemaType.Full )
				{
					newDatabase.Describe( false );
					DbObjectManager.AddObject( newDatabase );

	                INode node = ( (HierarchyBase)Hierarchy ).AddObject( newDatabase );
					IHierarchyWindow wnd = ServiceManager.Explorer.HierarchyWindow;
					wnd.SelectNode( node, true );

					ServiceManager.Output.OutputString( 
						"General", 
						string.Format( SR.DatabaseCreated, newDatabase.Name ) );
					
					if( SchemaType == SchemaType.Full )
						ServiceManager.Output.Window.Activate();
	            }

				// Keeps the cached name list sorted by inserting the new name before the first
				// entry the comparer places after it. Example: with ["alpha","gamma"] and new name
				// "beta", if the comparer orders "gamma" after "beta", it goes in at index 1,
				// giving ["alpha","beta","gamma"]; if no entry compares greater, the name is
				// appended.
				if( _databaseNames != null )
				{
					MySqlDatabaseNameComparer nameComparer = new MySqlDatabaseNameComparer( false );
					ArrayList list = new ArrayList( _databaseNames );
					bool inserted = false;
					for( int i = 0; i < list.Count; i ++ )
						if( nameComparer.Compare( list[i], newDatabase.Name ) > 0 )
						{
							list.Insert( i, newDatabase.Name );
							inserted = true;
							break;
						}

					if( !inserted )
						list.Add( newDatabase.Name );

					_databaseNames = new string[list.Count];
					list.CopyTo( _databaseNames );
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Gerenate default database object name from that connection.
		/// </summary>
		public override string GetDefaultName()
		{
			// Builds "database.host", falling back to "localhost" when the data source is empty.
			// Example: database "shop" with an empty data source gives "shop.localhost"; an empty
			// database with data source "db1" gives "db1".
			MySqlConnection conn = (MySqlConnection)MainConnection.GetNonExclusiveConnection();
			string result = conn.Database;

			if( result != string.Empty )
				result += '.';

			if( conn.DataSource != string.Empty )
				result += conn.DataSource;
			else
				result += "localhost";

			return result;
		}

		/// <summary>
		/// Subscribers receive info messages from every connection made by CreateIDbConnection; add
		/// and remove are synchronized on the instance.
		/// </summary>
		public event MySqlInfoMessageEventHandler InfoMessage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mySqlInfoMessageEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mySqlInfoMessageEvent -= value;
			}
		}

		/// <summary>
		/// Tries each type in order and stops at the first that yields an object. Per type it
		/// normalizes fullName, gets the cached object from the object manager and optionally
		/// describes it. Both fullName and db carry over from one type to the next, so later types
		/// see the name as rewritten by earlier ones. A describe failure in the first five cases is
		/// stored in error and the loop moves on; throwError then decides whether the last error or
		/// a not-found exception is raised.
		/// </summary>
		public override IDbObject CreateObjectByType( string fullName, bool describe, bool throwError, params string[] types )
		{
			IDbObject dbObject = null;

			ServiceManager.Wait.Start();
			try
			{
				// Holds the most recent describe failure; a later successful describe resets it to
				// null.
				Exception error		= null;			// describe error

				MySqlNameConverter converter = MySqlNameConverter.Instance;	// split name object

				MySqlDatabase db = null;

				foreach( string type in types )
				{
					char separator = '.';

					string[] split;
					// User names are split on '@', and both parts are unquoted, then re-quoted
					// with doubled quotes and wrapped in single quotes before the parts are joined
					// again.
					if( type == "User" )
					{
						separator = '@';
						split = fullName.Split( separator );
						split[0] = converter.ClearStringQuotes( split[0] );
						split[1] = converter.ClearStringQuotes( split[1] );

						fullName = "'" + converter.DoubleStringQuote( split[0] ) + "'"
							+ separator + "'" + converter.DoubleStringQuote( split[1] ) + "'";
					}
					else if( type == "Database" )
					{
						split = SplitSchemaObjectFullName( fullName, type, ref db );
						fullName = converter.Validate( split[0], ValidateOptions
							.MakeCoherentName | ValidateOptions.ReturnCoherentName );
					}
					else
					{
						// Fills db from the schema part when splitting left it unset, for example
						// when the name had no schema part.
						split = SplitSchemaObjectFullName( fullName, type, ref db );
						if( db == null )
							db = GetDatabase( split[0] );

						// Rebuilds the name from only the first two parts. This is what lets the
						// Index, Column and constraint cases below pass the table's name to the
						// nested lookup while split[2] still names the child. Example:
						// "shop.orders.id" as "Column" becomes "shop.orders", is resolved as Table
						// or View, and then "id" is read from its Columns.
						fullName = "";
						// When no schema was given and no current database is set, split[0] is
						// empty and the name has no schema prefix.
						if( split[0] != "" )
							fullName += converter.Validate( split[0], ValidateOptions
								.MakeCoherentName | ValidateOptions.ReturnCoherentName ) + separator;

						fullName += converter.Validate( split[1], ValidateOptions
							.MakeCoherentName | ValidateOptions.ReturnCoherentName );
					}

					switch( type )
					{
						case "Database":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlDatabase ), split[0], this );
							if( describe )
							{
								try
								{
									Describe( dbObject );
									error = null;
								}
								catch( Exception e )
								{
									Tracer.WriteException( e );
									dbObject = null;
									error = e;
								}
							}
							break;
						}

						case "Table":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlTable ), split[1], split[0], this );
							if( describe )
							{
								try
								{
									Describe( dbObject );
									error = null;
								}
								catch( Exception e )
								{
									Tracer.WriteException( e );
									dbObject = null;
									error = e;
								}	
							}
							break;
						}
						case "View":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlView ), split[1], split[0], this );
							if( describe )
							{
								try
								{
									Describe( dbObject as MySqlView );
									error = null;
								}
								catch( Exception e )
								{
									Tracer.WriteException( e );
									dbObject = null;
									error = e;
								}
							}
							break;
						}
						case "Procedure":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlProcedure ), split[1], split[0], false, this );
							if( describe )
							{
								try
								{
									Describe( dbObject as MySqlProcedure );
									error = null;
								}
								catch( Exception e )
								{
									Tracer.WriteException( e );
									dbObject = null;
									error = e;
								}	
							}
							break;
						}
						case "Function":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlFunction ), split[1], split[0], this );
							if( describe )
							{
								try
								{
									Describe( dbObject as MySqlFunction );
									error = null;
								}
								catch( Exception e )
								{
									Tracer.WriteException( e );
									dbObject = null;
									error = e;
								}	
							}
							break;
						}
						case "Udf":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlUdf ), split[1], this );
							// In the Udf, Trigger, Event and User cases a describe failure is not
							// caught here, so it propagates out of this method whatever throwError
							// is.
							if( describe )
								Describe( dbObject as MySqlUdf );
							break;
						}
						case "Trigger":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlTrigger ), split[1], string.Empty, split[0], this );
							if( describe )
								Describe( dbObject as MySqlTrigger );
							break;
						}
						case "Event":
						{
							dbObject = DbObjectManager.GetObject( fullName,
								typeof( MySqlEvent ), split[1], split[0], this );
							if( describe )
								Describe( dbObject as MySqlEvent );
							break;
						}
						case "User":
						{
							dbObject = SecurityHierarchy.SecurityObject.GetObject( fullName,
								typeof( MySqlUser ), split[0], split[1], this );
							if( describe )
								Describe( dbObject as MySqlUser );
							break;
						}
						case "Index":
						{
							// The nested call always describes and throws, so a missing table
							// propagates an exception instead of trying the next type.
							dbObject = CreateObjectByType( fullName, true, true, "Table" );
							if( dbObject != null )
								dbObject = ( (DbTable)dbObject ).Indexes[ split[2] ];
							break;
						}
						case "Column":
						{
							dbObject = CreateObjectByType( fullName, true, true, "Table", "View" );
							if( dbObject != null )
								dbObject = ( (IDbTable)dbObject ).Columns[ split[2] ];
							break;
						}
						case "UniqueKey":
						case "Primary":
						case "CheckConstraint":
						case "ForeignKey":
						{
							dbObject = CreateObjectByType( fullName, true, true, "Table" );
							if( dbObject != null )
								dbObject = ((DbTable)dbObject).Constraints[ ((DbTable)dbObject).Constraints.IndexOf( split[2] ) ];
							break;
						}
						default:
						{
							throw new DbToolsException( "Unknown object type name." );
						}
					}

					// The first type that yields an object ends the search; the rest of the types
					// are not tried.
					if( dbObject != null )
						break;
				}

				if( throwError )
				{
					if( error != null )
						throw error;
					if( dbObject == null )
						throw new NotExistedException( fullName );
				}

			}
			finally
			{
				ServiceManager.Wait.Stop();
			}

			return dbObject;
		}

		private void Describe( IDbObject dbObject )
		{
			// The validity check runs only for objects whose cache state is NotChecked or Checked;
			// objects in other states are described directly.
			CacheItemState state = DbObjectManager.GetObjectCacheState( dbObject );
			if( state == CacheItemState.NotChecked || state == CacheItemState.Checked )
				( dbObject as DbObject ).CheckObjectValid();

			dbObject.Describe( false );
		}

		/// <summary>
		/// Describes specified database object.
		/// </summary>
		/// <param name="name">A full name of the object.</param>
		/// <param name="throwError"><c>false</c> if describe error is suppressed.</param>
		/// <param name="types">Type names.</param>
		/// <returns>A <see cref="IDbObject"/> object if the object exists, 
		/// otherwise <b>null</b>.</returns>
		public override IDbObject DescribeDatabaseObject( string name, bool throwError, params string[] types )
		{
			IDbObject result = null;
			try
			{
				// Describing is forced; a missing object is turned into an exception so that the
				// catch below handles it in the same way as a lookup failure.
				result = CreateObjectByType( name, true, throwError, types );
				if( result == null )
					throw new Exception( string.Format( ErrorsRes.ObjectNotExists, name ) );
			}
			catch
			{
				// With throwError false, any failure, including the not-exists case, ends as a
				// null result.
				if( throwError )
					throw;
				else
					result = null;
			}

			return result;
		}

		/// <summary>
		/// Returns the name parts for a type, or throws NotExistedException. Database takes the
		/// first part only. One part is treated as an object in the current Database. Two parts
		/// must start with a database that GetDatabase can find, which is returned through db.
		/// Three parts are accepted only for column, index and constraint types. Example:
		/// "shop.orders" for "Table" returns ["shop","orders"] with db set to shop; "orders"
		/// returns [Database,"orders"]; "a.b.c" for "Table" throws.
		/// </summary>
		private string[] SplitSchemaObjectFullName( string fullName, string type, ref MySqlDatabase db )
		{
			if( fullName == null || fullName == "" )
				throw new NotExistedException( "Unknown" );

			MySqlNameConverter converter = MySqlNameConverter.Instance;
			fullName = converter.Validate( fullName, true );
			string[] split = converter.Split( fullName );

			if( type == "Database" )
				return new string[] { split[0] };

			if( split.Length == 1 )
				return new string[] { Database, split[0] };
			else if( split.Length > 1 )
			{
				db = GetDatabase( split[0] );
				if( db == null )
					throw new NotExistedException( fullName );

				if( split.Length == 2 )
					return split;
				else if( split.Length == 3 )
					if( type == "Column" || type == "Index" || type == "UniqueKey" || type == "Primary" ||
						type == "CheckConstraint" || type == "ForeignKey" )
						return split;
			}

			throw new NotExistedException( fullName );
		}

		/// <summary>
		/// Executes the script non query command.
		/// </summary>
		/// <param name="commandText">A command text.</param>
		public override void ExecuteNonQuery( string commandText )
		{
			bool isFatalError = false;
			MySqlScript myScript = null;

			try
			{
				// The main connection is locked for the whole script and unlocked in finally
				// together with whether the failure was fatal.
				Open();
				myScript = new MySqlScript( commandText,
					(MySqlConnection)MainConnection.LockConnection() );
				myScript.Error += new JallaRel.Common.ScriptErrorEventHandler( OnScriptError );
				myScript.Execute();
			}
			catch( Exception e )
			{
				// Records whether the error counts as fatal before rethrowing, so the finally
				// block can pass that flag to UnlockConnection.
				isFatalError = IsFatalError( e );
				throw;
			}
			finally
			{
				if( myScript != null && myScript.Connection != null )
					MainConnection.UnlockConnection( myScript.Connection, isFatalError );
			}
		}

        /// <summary>
        /// Creates a database specific command.
        /// </summary>
        /// <returns>A command.</returns>
        public override IDbCommandWrapper CreateCommand( string commandText )
		{ 
			// The command is made without a connection and passed through TuneCommand before it is
			// returned.
			return TuneCommand( new MySqlCommandWrapper( commandText, null ) );
		}

		/// <summary>
		/// Creates a database specific data adapter.
		/// </summary>
		/// <returns>A data adapter.</returns>
		public override IDbDataAdapterWrapper CreateDataAdapter()
		{ 
			return new MySqlDataAdapterWrapper(); 
		}

		/// <summary>
		/// Creates <see cref="MySqlScript"/> object.
		/// </summary>
		/// <param name="scriptText">Script text.</param>
		/// <returns><see cref="MySqlScript"/> object.</returns>
		public override object CreateScript( string scriptText )
		{
			// The script is created without a connection; the caller must attach one before
			// running it.
			return new MySqlScript( scriptText, null );
		}

		/// <summary>
		/// Creates comandBuilder instance.
		/// </summary>
		/// <returns>Command builder.</returns>
		public override IDbCommandBuilderWrapper CreateCommandBuilder()
		{
			MySqlCommandBuilderWrapper builder = new MySqlCommandBuilderWrapper();
			// Builders made here quote identifiers, matching the Quoted setting used on data
			// tables.
			builder.Quoted = true;
			return builder;
		}

		/// <summary>
		/// Creates an IntelliSense CompletionProvider object.
		/// </summary>
		/// <returns></returns>
		public override object CreateCompletionProvider()
		{
			MySqlCompletionProvider provider = new MySqlCompletionProvider();
			// Server information is set on the provider later, in OnConnectionStateChange, once a
			// connection is open.
			provider.Rules = MySqlCompletionHelper.Rules;
			return provider;
		}

		/// <summary>
		/// Restores a connection
		/// </summary>
		public override void Ping()
		{
			bool error = false;
	
			MySqlConnection conn = (MySqlConnection)MainConnection.LockConnection();
			try
			{
				// A false result from Ping or an InvalidOperationException both count as a lost
				// connection.
				if( !conn.Ping() )
					error = true;
			}
			catch( InvalidOperationException )
			{
				error = true;
			}
			catch( Exception ex )
			{
				// check FATAL ERROR
				error = error || IsFatalError( ex );
				// When the error is fatal, the exception thrown in finally replaces this rethrow,
				// so callers see the lost-connection DbToolsException instead of the original one.
				throw;
			}
			finally
			{
				// The connection is always unlocked, with error telling UnlockConnection whether
				// the connection failed.
				MainConnection.UnlockConnection( conn, error );
				if( error )
					throw new DbToolsException( MySqlSR.ConnectionWasLost );
			}
		}

		/// <summary>
		/// Determines whether the specified exception is a fatal error.
		/// </summary>
		/// <param name="e">An exception.</param>
		/// <returns><b>true</b> if exception is a fatal error; otherwise, <b>false</b>.</returns>
		public override bool IsFatalError( Exception e )
		{
			// Only MySqlException carries a code that is checked; any other exception type is
			// never fatal.
			if( e is MySqlException )
				return IsFatal( ( (MySqlException)e ).ErrorCode );
				
			return false;
		}

		/// <summary>
		/// Determines whether the specified error code is a fatal error.
		/// </summary>
		/// <param name="errorCode">Connection error code.</param>
		/// <returns><b>true</b> if connection error is a fatal error; otherwise, <b>false</b>.</returns>
		private bool IsFatal( int errorCode )
		{
			switch( errorCode )
			{
				case CR_SERVER_LOST :
				case CR_SERVER_GONE_ERROR:
				case CR_CONNECTION_ERROR:
				case CR_SERVER_GONE_ERROR_PHP :
				case ER_NET_PACKETS_OUT_OF_ORDER:
				case ER_NET_UNCOMPRESS_ERROR:
				case ER_SERVER_SHUTDOWN:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Creates <see cref="MySqlObjectNodeFactory"/>.
		/// </summary>
		/// <returns></returns>
		protected override DbObjectNodeFactory CreateObjectNodeFactory()
		{
			return new MySqlObjectNodeFactory( this );
		}

		/// <summary>
		/// Creates <see cref="IDbConnection"/> instance.
		/// </summary>
		public override IDbConnection CreateIDbConnection()
		{
			// Shares the instance lock with OnIDbConnectionStateChange, so creating a connection
			// and handling state changes do not overlap.
			lock( this )
			{
				MySqlConnection conn = new MySqlConnection();
				conn.ConnectionString = ConnectionString;
				// Every connection forwards its info messages to InfoMessage subscribers and
				// reports its state changes so it can be tracked and tuned.
				conn.InfoMessage += new MySqlInfoMessageEventHandler( OnInfoMessage );
				conn.StateChange += new StateChangeEventHandler( OnIDbConnectionStateChange );
				return conn;
			}
		}

		/// <summary>
		/// Returns true if the specified option is supported by connected server.
		/// </summary>
		/// <param name="optionName">A name of the option to test.</param>
		/// <returns><B>true</B> if the specified option is supported, <B>false</B> otherwise.</returns>
		public override bool IsSupported( string optionName )
		{
			// Each option is a threshold on the cached server version number. An unknown option
			// name throws ArgumentException.
			switch( optionName )
			{
				case "SupportsStoredProcs":
					return ServerVersionNumber >= 50000;
				case "SupportsTriggers":
					return ServerVersionNumber >= 50013;
				case "SupportsEvents":
					return ServerVersionNumber >= 50111;
				case "SupportsInformationSchema":
					return ServerVersionNumber >= 50004;
				case "SupportsDefaultCollationColumn":
					return ServerVersionNumber >= 50006;
				case "SupportsRenameDatabase":
					return ServerVersionNumber >= 50107;
				case "SupportsViewDefiner":
					return ServerVersionNumber >= 50014;
				case "SupportsViewDefinerClause":
					return ServerVersionNumber >= 50102;
				case "SupportsProcedureDefinerClause":
					// Two version ranges qualify. Example: 50050 is at least 50020 and below
					// 50100, so it passes; 50104 is above the first range and below 50108, so it
					// fails.
					return ( ServerVersionNumber >= 50020 && ServerVersionNumber < 50100 ) || ServerVersionNumber >= 50108;
				case "GroupByObjectsSupported":
					return false;
				case "SupportsColumnComments":
					return ServerVersionNumber >= 40100;
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Gets a property value by the specified name.
		/// </summary>
		/// <param name="propertyName">A property name.</param>
		/// <returns>A property value.</returns>
		public override object GetProperty( string propertyName )
		{
			switch( propertyName )
			{
				// Server properties
				case "DefaultTableStorage":
					return ServerInfo.DefaultTableStorage;
				case "LowerCaseTableNames":
					return ServerInfo.LowerCaseTableNames;

				case "SystemPrivileges":
					// Privilege lists come from the security hierarchy's object, which must be a
					// MySqlSecurity.
					return ( (MySqlSecurity)securityHierarchy.SecurityObject ).SystemPrivileges;
				case "DatabasePrivileges":
					return ( (MySqlSecurity)securityHierarchy.SecurityObject ).DatabasePrivileges;

				// Database properties
				case "CanShowCurrentSchema":
					return !MiscUtils.IsEmpty( Database );

				// Charset and collations
				case "Charsets":
					return ServerInfo.GetCharsets();
				case "DefaultCharset":
					return ServerInfo.DefaultCharset;
				case "StorageEngines":
					return ServerInfo.StorageEngines;
				default:
					// Names not handled here are passed on to the base class.
					return base.GetProperty( propertyName );
			}
		}

		/// <summary>
		/// Gets a property value by the specified name.
		/// </summary>
		/// <param name="propertyName">A property name.</param>
		/// <param name="args">An asrray of a property parameters.</param>
		/// <returns>A property value.</returns>
		public override object GetProperty( string propertyName, params object[] args )
		{
			switch( propertyName )
			{
				case "CharsetByCollation":
					return ServerInfo.GetCharset( (string)args[0] );
				case "ResolveCharsetName":
					return ServerInfo.ResolveName( (string)args[0] );
				case "Collations":
					return ServerInfo.GetCollations( (string)args[0] );
				default:
					// Unlike the overload without arguments, unknown names return null here
					// instead of going to the base class.
					return null;
			}
		}

		internal MySqlDatabase GetDatabase( string name )
		{
			// Opens the connection, then looks in the loaded collection. On a miss it loads the
			// server's databases into a temporary list with force set and matches the name
			// case-insensitively, returning null when none matches.
			Open();
			int idx = _databases.IndexOf( name );
			if( idx > -1 )
				return _databases[idx] as MySqlDatabase;

			ArrayList list = new ArrayList();
			try
			{
                _databases.CreateChildren( list, null, true, SchemaType, null);

				foreach( MySqlDatabase db in list )
					if( string.Compare( db.Name, name, true ) == 0 )
						return db;

				return null;
			}
			finally
			{
				list.Clear();
			}
		}

		public MySqlDatabase NewDatabase( string databaseName )
		{
			// Only a Subset schema adds the object to the collection and the tree and selects its
			// node; otherwise the caller gets an object that is attached to neither.
			MySqlDatabase result = new MySqlDatabase( databaseName, this );

			if( SchemaType == SchemaType.Subset )
			{
				_databases.Add( result );
				INode node = ( this.Hierarchy as HierarchyBase ).AddObject( result );
				Hierarchy.HierarchyWindow.SelectNode( node, true );
			}

			return result;
		}

		/// <summary>
		/// Creates the children.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <param name="command">The command.</param>
		/// <param name="schemaType">Type of the schema.</param>
        private void CreateChildren( IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation )
		{
            // Reads database rows with information_schema when the server supports it, otherwise
            // with SHOW DATABASES. Each row is resolved to the object manager's shared instance
            // and marked Checked. Cancellation is checked after the query and before each row, and
            // the reader is closed in every case.
            IDataReader reader = null;

			try
			{
                reader = QueryHelper.ExecuteReader( this, command as IDbCommand, 
					IsSupported( "SupportsInformationSchema" ) ? 
					"SELECT * FROM information_schema.schemata" : "SHOW DATABASES" );

				if( asyncOperation != null && asyncOperation.CancelRequested )
					throw new OperationAbortedException();

                if( reader != null )
                {
                    DbObjectManager objectManager = (DbObjectManager)DbObjectManager;
                    // A single throwaway object is reused per row to compute the full name that is
                    // passed to the object manager's lookup.
                    MySqlDatabase help = new MySqlDatabase( string.Empty, this );

					while( reader.Read() )
					{
						if( asyncOperation != null && asyncOperation.CancelRequested )
							throw new OperationAbortedException();

						if( IsSupported( "SupportsInformationSchema" ) )
							help.Name = reader.GetString( reader.GetOrdinal( "SCHEMA_NAME" ) );
						else
							help.Name = reader.GetString( 0 );

						MySqlDatabase db = (MySqlDatabase)objectManager.GetObject( help.FullName,
							typeof( MySqlDatabase ), help.Name, this );

						// Extra schema columns are only present in the information_schema result,
						// so only then is the object initialized from the row.
						if( IsSupported( "SupportsInformationSchema" ) )
							db.InitializeFromReader( reader );

						objectManager.SetObjectCacheState( db, CacheItemState.Checked );

						list.Add( db );
					}
				}
			}
            finally
            {
                if( reader != null && !reader.IsClosed )
                    reader.Close();
            }
		}

		#region Events

		protected override void OnConnectionStateChange()
		{
			if( IsOpen )
			{
				// The version is reset and the server information refreshed before the base
				// handler runs, so anything it triggers reads values from the newly opened server.
				_serverVersion = 0;
				ServerInfo.Refresh();
			}

			base.OnConnectionStateChange();

			// The completion provider gets server information after the base handler has run.
			if( IsOpen )
				 ( ( (CompletionProviderReference)CompletionProvider ).Reference as MySqlCompletionProvider ).ServerInformation = _serverInfo;
		}

		public void OnDatabaseDelete( DbObject dbObject )
		{
			// If database is current -- remove it from the connection string
			if( Database == dbObject.Name )
			{
				// When the deleted database is the current one, the displayed connection string is
				// rebuilt with an empty Database.
				MySqlConnectionStringBuilder connBuilder = Factory.CreateObject( "ConnectionString" )
					as MySqlConnectionStringBuilder;

				connBuilder.ConnectionString = dbObject.ConnectionSupport.ConnectionString;
				connBuilder.Database = "";

				this.DataConnection.DisplayConnectionString = connBuilder.ToString();
			}

			// Remove a database name from _databaseNames
			if( _databaseNames != null )
			{		
				MySqlDatabaseNameComparer nameComparer = new MySqlDatabaseNameComparer( false );
				// A name that the cache does not hold (a database created elsewhere) leaves the
				// cache as it was.
				string[] newNames = new string[ _databaseNames.Length ]; 
				int index = 0;
				// Copies every name that does not match into newNames, then trims it. Example:
				// ["a","b","c"] with "b" deleted fills ["a","c",null], and Array.Resize cuts it to
				// two entries.
				for( int i = 0; i < _databaseNames.Length; i++ )
					if( nameComparer.Compare( _databaseNames[i], dbObject.Name ) != 0 )
					{
						newNames[index] = _databaseNames[i];
						index ++;
					}
				Array.Resize( ref newNames, index );
			
				_databaseNames = newNames;
			}
		}
	
		#endregion

		public override bool LoginEquivalentTo( string connectionString )
		{
			MySqlConnectionStringBuilder cs = new MySqlConnectionStringBuilder( connectionString );
			MySqlConnectionStringBuilder cs1 = new MySqlConnectionStringBuilder( ConnectionString );

			// Logins are equal when user id, host and database compare equal through Utils.Compare
			// (user id with false as the last argument, host and database with true), and port and
			// the Embedded flag match.
			return JallaRel.Common.Utils.Compare( cs1.UserId, cs.UserId, false ) &&
				JallaRel.Common.Utils.Compare( cs1.Host, cs.Host, true ) &&
				cs1.Port == cs.Port &&
				JallaRel.Common.Utils.Compare( cs1.Database, cs.Database, true ) &&
				cs1.Embedded == cs.Embedded;
		}	

		private void OnInfoMessage(object sender, MySqlInfoMessageEventArgs e)
		{
			if( mySqlInfoMessageEvent != null )
				mySqlInfoMessageEvent( sender, e );
		}

		private void OnIDbConnectionStateChange( object sender, StateChangeEventArgs e )
		{
			lock( this )
			{
				// An opened connection is tracked, tuned and subscribed to fatal-error handling;
				// any other state drops the name cache and stops tracking it.
				if( e.CurrentState == ConnectionState.Open )
				{
					try
					{
						MySqlConnection conn = (MySqlConnection)sender;
						_databaseConnections.Add( conn );

						// The version is read from this connection itself, not from the cached
						// ServerVersionNumber. At 40021 or above the write timeout is set, and the
						// SESSION keyword is added only at 40300 or above.
						int version = MySqlServerInformation.GetServerVersionNumber( conn.ServerVersion );
						if( version >= 40021 )
						{
							// net_write_timeout fix
							string cmdText = "SET " + ( version >= 40300 ? "SESSION " : string.Empty ) +
								"net_write_timeout = 72000";
							MySqlCommand com = new MySqlCommand( cmdText, conn );
							com.ExecuteNonQuery();
						}
						conn.Error += new MySqlErrorEventHandler( OnConnectionError );
					}
					catch( Exception ex )
					{
						// Setup failures are traced and stored in MainConnection.ConnectError
						// instead of propagating out of the state-change event.
						Tracer.WriteException( ex );
						MainConnection.ConnectError = ex;
					}
				}
                else
                {
                    _databaseNames = null;

					// _databaseConnections collection is not thread-safe
					int index = _databaseConnections.IndexOf( sender );
					if( index >= 0 )
						_databaseConnections.RemoveAt( index );
                }
			}
		}

		void OnConnectionError( object sender, MySqlErrorEventArgs e )
		{
			// A fatal error on any tracked connection closes all connections through SyncClose.
			if( IsFatal( e.Errno ) )
				// Close all database connections
				SyncClose();
		}

		private static void OnRowUpdated( object sender, MySqlRowUpdatedEventArgs e )
		{
			MySqlDataTable dataTable = (MySqlDataTable)e.Row.Table;
			// With cached updates on, no connection is attached per row; otherwise the connection
			// locked in OnRowUpdating is unlocked here and detached from the select command.
			if( !dataTable.CachedUpdates )
			{
				IDataConnectionSupport dcs = dataTable.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
				if( dcs != null )
				{
					dcs.UnlockIDbConnection( dataTable.SelectCommand.Connection, false );
					dataTable.SelectCommand.Connection = null;
				}
			}
		}

		private static void OnRowUpdating( object sender, MySqlRowUpdatingEventArgs e )
		{
			MySqlDataTable dataTable = (MySqlDataTable)e.Row.Table;
			if( !dataTable.CachedUpdates )
			{
				IDataConnectionSupport dcs = dataTable.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
				// Locks a connection for the row update; a table without a connection support
				// entry gets no connection, and the update fails with SR.NoConnection.
				if( dcs != null )
					dataTable.SelectCommand.Connection = (MySqlConnection)dcs.LockIDbConnection();
				else
				{
					dataTable.SelectCommand.Connection = null;

					throw new DbToolsException( SR.NoConnection );
				}
			}
		}

		public override void CreateDatabaseObject()
		{
			NewMySqlObjectForm.CreateObject( this, string.Empty, null );
		}

		#endregion

		#region IObjectNodeCreator Members

		public override void CreateChildren( IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation )
		{
			// Drops the name cache, then either lists databases (Subset) or lists the objects
			// inside the current database.
			_databaseNames = null;
			if( schemaType == SchemaType.Subset )
				_databases.CreateChildren( list, command, force, schemaType, asyncOperation );
			else
			{
				// Databases are loaded into a temporary collection that is cleared afterwards, so
				// only the chosen database's children reach the caller's list.
				DbObjectCollection dbs = new DbObjectCollection( string.Empty, null );
				dbs.StoreReferences = true;

				try
				{
					// Create a temp collection and populate the main list
					_databases.CreateChildren( dbs, command, force, schemaType, asyncOperation );

					// Find the default database
					MySqlDatabase db = null;
					// With no current database, index stays 0 and the first database listed is
					// used. A current database that is not found gets a new MySqlDatabase object
					// of that name.
					int index = 0;
					if( Database != string.Empty )
						index = dbs.IndexOf( Database );

					if( index > -1 )
						db = dbs[index] as MySqlDatabase;
					else
						db = new MySqlDatabase( this.Database, this );

					// Create children objects in Database
					db.CreateChildren( list, command, force, schemaType, asyncOperation );
				}
				finally
				{
					dbs.Clear();
				}
			}
		}

		public override void ClearChildren()
		{
			// Delegates to the database collection.
			_databases.ClearChildren();
		}

		#endregion
	}
}
