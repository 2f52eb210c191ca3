using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Debugging.MySql;
using Xunit;
using SchemaType = JallaRel.DbTools.SchemaType;

namespace Tests
{
	/// <summary>
	/// The stored routine debugger against the private MariaDB (MYDEV_DB_HOST/MYDEV_DB_PORT): the
	/// embedded cr_debug schema is installed, two routines compiled with debug calls are run on a
	/// target connection, and the program's debug session steps through them.
	/// </summary>
	public class DebuggerSchemaTests
	{
		private static string ConnectionString(string database)
		{
			string host = Environment.GetEnvironmentVariable("MYDEV_DB_HOST") ?? "127.0.0.1";
			string port = Environment.GetEnvironmentVariable("MYDEV_DB_PORT") ?? "3306";
			return "Server=" + host + ";Port=" + port + ";User ID=root" + (database == null ? "" : ";Database=" + database);
		}

		private static void Execute(JallaRel.MySql.MySqlConnection connection, string sql)
		{
			JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
		}

		private static JallaRel.MySql.MySqlCommand Routine(JallaRel.MySql.MySqlConnection connection, string name)
		{
			JallaRel.MySql.MySqlCommand command = connection.CreateCommand();
			command.CommandType = CommandType.StoredProcedure;
			command.CommandText = name;
			JallaRel.MySql.MySqlCommandBuilder.DeriveParameters(command);
			return command;
		}

		private static void Prepare()
		{
			string script;
			using (Stream stream = typeof(MySqlDebugEngine).Assembly.GetManifestResourceStream("Debugging.MySql.DebuggingSchema.sql"))
			using (StreamReader reader = new StreamReader(stream))
				script = reader.ReadToEnd();
			JallaRel.MySql.MySqlConnection connection = new JallaRel.MySql.MySqlConnection(ConnectionString(null));
			connection.Open();
			try
			{
				Execute(connection, "SET @@sql_mode=''");
				Execute(connection, script);
				Execute(connection, "DROP DATABASE IF EXISTS dbgtest");
				Execute(connection, "CREATE DATABASE dbgtest");
				Execute(connection, "CREATE PROCEDURE dbgtest.p2(INOUT b INT) BEGIN DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE('p2', 'dbgtest', 7);\n" +
					" CALL cr_debug.TRACE(1, 1, 1, 10, cr_stack_depth); SET b = b * 2; CALL cr_debug.UPDATE_WATCH('b', b);\n" +
					" CALL cr_debug.TRACE(2, 2, 0, 3, cr_stack_depth); END");
				Execute(connection, "CREATE PROCEDURE dbgtest.p1(IN a INT) BEGIN DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE('p1', 'dbgtest', 7);\n" +
					" DECLARE x INT DEFAULT 0; CALL cr_debug.UPDATE_WATCH('a', a);\n" +
					" CALL cr_debug.TRACE(2, 2, 1, 10, cr_stack_depth); SET x = a + 1; CALL cr_debug.UPDATE_WATCH('x', x);\n" +
					" CALL cr_debug.TRACE(3, 3, 1, 10, cr_stack_depth); CALL dbgtest.p2(x); CALL cr_debug.UPDATE_WATCH('x', x);\n" +
					" CALL cr_debug.TRACE(4, 4, 1, 10, cr_stack_depth); SELECT x;\n" +
					" CALL cr_debug.TRACE(5, 5, 0, 3, cr_stack_depth); END");
			}
			finally
			{
				connection.Close();
			}
		}

		[Fact]
		public void StepsThroughRoutines()
		{
			Prepare();
			string cs = ConnectionString("dbgtest");
			TestConnectionSupport support = new TestConnectionSupport(cs);
			Assert.True(MySqlDebugEngine.HasDebugEngine(support));

			MySqlDebugSession session = new MySqlDebugSession(support);
			session.Open();
			session.CheckDebugSchema();
			session.SetTimeout(100);

			JallaRel.MySql.MySqlConnection targetConnection = new JallaRel.MySql.MySqlConnection(cs);
			targetConnection.Open();
			JallaRel.MySql.MySqlCommand debugOn = Routine(targetConnection, "cr_debug.DEBUG_ON");
			debugOn.ExecuteNonQuery();
			int id = (int)debugOn.Parameters[0].Value;
			session.AttachSession(id);

			object result = null;
			Exception targetError = null;
			Thread target = new Thread(delegate()
			{
				try
				{
					JallaRel.MySql.MySqlCommand run = Routine(targetConnection, "`dbgtest`.`p1`");
					run.Parameters[0].Value = 5;
					IDataReader reader = run.ExecuteReader();
					if (reader.Read())
						result = reader[0];
					reader.Close();
					JallaRel.MySql.MySqlCommand debugOff = targetConnection.CreateCommand();
					debugOff.CommandType = CommandType.StoredProcedure;
					debugOff.CommandText = "cr_debug.DEBUG_OFF";
					debugOff.ExecuteNonQuery();
				}
				catch (Exception e)
				{
					targetError = e;
				}
			});
			target.Start();
			try
			{
				RuntimeInfo info = session.Synchronize();
				Assert.Equal(6, info.Reason);
				Assert.Equal("p1", info.ProgramInfo.Name);

				int breakpoint = session.SetBreakpoint("p2", "dbgtest", NameSpace.None, UnitType.Procedure, 2, 0);
				Assert.True(breakpoint > 0);

				info = session.Continue(3);
				Assert.Equal(9, info.Reason);
				Assert.Equal(3, info.ProgramInfo.Range.Y);
				Assert.Equal("6", session.GetValue("x", 1));

				info = session.Continue(4);
				Assert.Equal(3, info.Reason);
				Assert.Equal("p2", info.ProgramInfo.Name);
				Assert.Equal(2, info.StackDepth);
				Stack stack = session.GetCallStack(info.StackDepth);
				Assert.Equal(2, stack.Count);
				Assert.Equal("p1", ((ProgramInfo)stack.Pop()).Name);
				session.DeleteBreakpoint(breakpoint);

				info = session.Continue(2);
				Assert.Equal(7, info.Reason);
				Assert.Equal("p1", info.ProgramInfo.Name);

				info = session.Continue(4);
				Assert.Equal(25, info.Reason);
			}
			finally
			{
				target.Join(30000);
				session.DetachSession();
				session.Terminate();
				targetConnection.Close();
			}
			Assert.Null(targetError);
			Assert.Equal("12", Convert.ToString(result));
		}

		/// <summary>
		/// The connection support the debug session needs: plain connections from the string.
		/// </summary>
		private class TestConnectionSupport : IDataConnectionSupport
		{
			private string connectionString;
			private IDbConnection shared;

			public TestConnectionSupport(string connectionString)
			{
				this.connectionString = connectionString;
			}

			public IDbConnection CreateIDbConnection() { return new JallaRel.MySql.MySqlConnection(connectionString); }
			public IDbConnection LockIDbConnection()
			{
				if (shared == null)
				{
					shared = CreateIDbConnection();
					shared.Open();
				}
				Monitor.Enter(shared);
				return shared;
			}
			public void UnlockIDbConnection(IDbConnection connection, bool fatalError) { Monitor.Exit(connection); }
			public int ExecutionTimeout { get { return 30; } set { } }
			public bool IsFatalError(Exception e) { return false; }
			public int ServerVersionNumber { get { return 100600; } }
			public bool IsSupported(string optionName) { return true; }
			public void ExecuteNonQuery(string commandText) { JallaRel.DbTools.Utils.QueryHelper.ExecuteNonQuery(JallaRel.DbTools.Utils.SqlType.Sql, this, commandText); }
			public string ConnectionString { get { return connectionString; } set { connectionString = value; } }
			public bool IsOpen { get { return true; } }
			public IDataConnection DataConnection { get { return null; } set { } }
			public SchemaType SchemaType { get { return SchemaType.None; } set { } }
			public string Database { get { return "dbgtest"; } }
			public IDatabaseProviderObjectFactory Factory { get { return null; } }
			public IDbCompletionProvider CompletionProvider { get { return null; } }
			public string ServerVersion { get { return "10.6"; } }
			public Guid Provider { get { return Guid.Empty; } }
			public IHierarchy Hierarchy { get { return null; } }
			public IDbObjectManager DbObjectManager { get { return null; } }
			public bool InTransaction { get { return false; } }
			public event EventHandler StateChange { add { } remove { } }
			public object GetProperty(string propertyName) { return null; }
			public object GetProperty(string propertyName, params object[] args) { return null; }
			public bool IsNameAutoGenerated(string connectionName) { return false; }
			public string GetDefaultName() { return "test"; }
			public string[] GetDatabaseNames(bool forceUpdate) { return new string[0]; }
			public bool LoginEquivalentTo(string connectionString) { return false; }
			public void Open() { }
			public void InternalOpen() { }
			public void Close() { }
			public void Ping() { }
			public void BeginTransaction() { }
			public void Commit() { }
			public void Rollback() { }
			public IDbCommandWrapper CreateCommand(string commandText) { return null; }
			public IDbCommandBuilderWrapper CreateCommandBuilder() { return null; }
			public IDbDataAdapterWrapper CreateDataAdapter() { return null; }
			public IDbDataTableWrapper CreateDataTable() { return null; }
			public DataSet CreateDataSet() { return new DataSet(); }
			public object CreateScript(string scriptText) { return null; }
			public object CreateCompletionProvider() { return null; }
			public void CreateDatabaseObject() { }
			public IDbObject CreateObjectByType(string fullName, bool describe, bool throwError, params string[] types) { return null; }
			public IDbObject DescribeDatabaseObject(string name, bool throwError, params string[] types) { return null; }
			public void ExportSchema() { }
			public void ExportSchema(DbObject dbObject) { }
			public void ImportSchema() { }
			public void ImportSchema(DbObject dbObject) { }
			public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation) { }
			public void ClearChildren() { }
			public void Dispose() { }
		}
	}
}
