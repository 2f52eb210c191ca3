using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using DbParameter = JallaRel.Common.DbParameter;
using DbParameterCollection = JallaRel.Common.DbParameterCollection;

namespace JallaRel.DbTools
{
	#region Delegates

	public delegate void SqlExecutorEventHandler(object sender, SqlExecutorEventArgs e);

	/// <summary>
	/// A statement that ran, with its result tables (empty for statements without results).
	/// </summary>
	public class SqlExecutorEventArgs : EventArgs
	{
		private SqlStatement statement;
		private DataSet dataSet;
		private string statusText;
		private Exception exception;

		public SqlExecutorEventArgs(SqlStatement statement, DataSet dataSet, string statusText, Exception exception)
		{
			this.statement = statement;
			this.dataSet = dataSet;
			this.statusText = statusText;
			this.exception = exception;
		}

		public SqlStatement Statement { get { return statement; } }
		public DataSet DataSet { get { return dataSet; } }
		public string StatusText { get { return statusText; } }
		public Exception Exception { get { return exception; } }
	}

	#endregion

	/// <summary>
	/// Runs SQL against a connection: splits the script into statements, runs them one by one
	/// (on a worker thread when a target control is set), reads every result set into a data set,
	/// reports status and timing per statement, and puts failures in the error list. Providers
	/// derive from it for cancel, server messages and parameter checks.
	/// </summary>
	public class SqlExecutor
	{
		#region Fields

		private IDataConnectionSupport connectionSupport;
		private string sql = string.Empty;
		private string name = string.Empty;
		private string moniker = string.Empty;
		private SqlType sqlType = SqlType.Sql;
		private IDocument errorProvider;
		private bool activateOutput = true;
		private bool putSqlToOutput = true;
		private bool isFragmentaryExecute;
		private Point scriptOrigin = Point.Empty;
		private volatile bool isDone = true;
		private volatile bool cancelRequested;
		private volatile bool hasErrors;
		private Control target;
		private Thread worker;
		private DataSet lastDataSet;
		private Hashtable commandParameters;
		private Hashtable scriptParameters = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private ArrayList usedScriptParameters = new ArrayList();

		protected IDbCommand command;
		protected bool syncInvoke;
		protected bool hasInfoMessage;
		internal StatementInfo statementInfo = new StatementInfo();
		protected SqlScript script = new SqlScript(string.Empty);

		#endregion

		#region Events

		/// <summary>Raised before the first statement runs.</summary>
		public event EventHandler ExecutionStarted;
		/// <summary>Raised after each statement, on the target's thread.</summary>
		public event SqlExecutorEventHandler StatementExecuted;
		/// <summary>Raised when the whole script has run (or stopped).</summary>
		public event EventHandler ExecutionFinished;

		#endregion

		#region Properties

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		public string Sql
		{
			get { return sql; }
			set { sql = value == null ? string.Empty : value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Moniker
		{
			get { return moniker; }
			set { moniker = value; }
		}

		public SqlType SqlType
		{
			get { return sqlType; }
			set { sqlType = value; }
		}

		/// <summary>
		/// Where errors are added (and navigated to); null puts them in the error list only.
		/// </summary>
		public IDocument ErrorProvider
		{
			get { return errorProvider; }
			set { errorProvider = value; }
		}

		/// <summary>
		/// Show the output window when there is something to report.
		/// </summary>
		public bool ActivateOutput
		{
			get { return activateOutput; }
			set { activateOutput = value; }
		}

		/// <summary>
		/// Write the statements to the SQL log.
		/// </summary>
		public bool PutSqlToOutput
		{
			get { return putSqlToOutput; }
			set { putSqlToOutput = value; }
		}

		/// <summary>
		/// The SQL is a part (the selection) of a document's text.
		/// </summary>
		public bool IsFragmentaryExecute
		{
			get { return isFragmentaryExecute; }
			set { isFragmentaryExecute = value; }
		}

		/// <summary>
		/// Where the SQL starts in the document (column, line), for error positions.
		/// </summary>
		public Point ScriptOrigin
		{
			get { return scriptOrigin; }
			set { scriptOrigin = value; }
		}

		public bool IsDone
		{
			get { return isDone; }
		}

		public bool CancelRequested
		{
			get { return cancelRequested; }
		}

		/// <summary>
		/// The control whose thread gets the events; without one the script runs synchronously.
		/// </summary>
		public Control Target
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// Run on the calling thread even when a target control is set.
		/// </summary>
		public bool Synchronous
		{
			get { return syncInvoke; }
			set { syncInvoke = value; }
		}

		/// <summary>
		/// The result tables of the last run.
		/// </summary>
		public DataSet DataSet
		{
			get { return lastDataSet; }
		}

		internal StatementInfo StatementInfo
		{
			get { return statementInfo; }
		}

		/// <summary>
		/// Some statement of the last run failed.
		/// </summary>
		internal bool HasErrors
		{
			get { return hasErrors; }
		}

		#endregion

		#region Running

		/// <summary>
		/// Runs Sql. With a target control the statements run on a worker thread and the events
		/// come on the target's thread; otherwise everything runs here (and when Synchronous is
		/// set, the first failure is thrown).
		/// </summary>
		public void Invoke()
		{
			if (connectionSupport == null)
				throw new DbToolsException(SR.NoConnection);
			if (!isDone)
				return;
			// opening may ask for the password: that happens here, on the caller's thread
			if (!connectionSupport.IsOpen)
				connectionSupport.Open();
			script = new SqlScript(sql, scriptOrigin);
			if (commandParameters == null && !AskScriptParameters())
				throw new OperationAbortedException();
			isDone = false;
			cancelRequested = false;
			hasInfoMessage = false;
			CheckHandlersCreated();
			RaiseEvent(ExecutionStarted, EventArgs.Empty);
			if (syncInvoke || target == null || !target.IsHandleCreated)
			{
				// an explicitly synchronous run passes its failures on; otherwise they are reported
				bool savedSync = syncInvoke;
				syncInvoke = true;
				try
				{
					Run(savedSync || target == null);
				}
				finally
				{
					syncInvoke = savedSync;
				}
			}
			else
			{
				worker = new Thread(new ThreadStart(RunAsync));
				worker.IsBackground = true;
				worker.Name = "SqlExecutor";
				worker.Start();
			}
		}

		private void RunAsync()
		{
			try
			{
				Run(false);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Runs every statement of the script; throwErrors passes the first failure on.
		/// </summary>
		private void Run(bool throwErrors)
		{
			DataSet dataSet = new DataSet();
			IDbConnection connection = null;
			bool fatal = false;
			hasErrors = false;
			try
			{
				if (!connectionSupport.IsOpen)
					connectionSupport.Open();
				connection = connectionSupport.LockIDbConnection();
				AddInfoHandler();
				for (int i = 0; i < script.Statements.Count && !cancelRequested; i++)
				{
					SqlStatement statement = (SqlStatement)script.Statements[i];
					Exception failure = null;
					DataSet statementData = connectionSupport.CreateDataSet() ?? new DataSet();
					statementInfo = new StatementInfo();
					statementInfo.StatementText = statement.Text;
					statementInfo.SqlStatement = statement;
					statementInfo.SqlStatementIndex = i;
					statementInfo.ScriptPosition = statement.StartPoint;
					try
					{
						ExecuteStatement(connection, statement, statementData);
					}
					catch (Exception e)
					{
						failure = e;
						hasErrors = statementInfo.HasError = true;
						fatal = connectionSupport.IsFatalError(e);
					}
					if (statementData.Tables.Count > 0)
					{
						try
						{
							SetAdditionalProperies(statementData);
						}
						catch (Exception e)
						{
							// grid editors are a nicety: a table read in part (stopped) may not take them
							Tracer.WriteException(e);
						}
						dataSet = statementData;
					}
					Report(statement, statementData, failure);
					if (failure != null)
					{
						if (throwErrors)
							throw failure;
						if (fatal || StopOnError() || i == script.Statements.Count - 1)
							break;
					}
				}
			}
			catch (Exception e)
			{
				hasErrors = true;
				if (throwErrors)
					throw;
				if (!(e is OperationAbortedException))
					Report(null, null, e);
			}
			finally
			{
				RemoveInfoHandler();
				if (connection != null)
					connectionSupport.UnlockIDbConnection(connection, fatal);
				lastDataSet = dataSet;
				isDone = true;
				command = null;
				RaiseEvent(ExecutionFinished, EventArgs.Empty);
			}
		}

		private bool StopOnError()
		{
			try
			{
				return ServiceManager.Options != null && Convert.ToBoolean(ServiceManager.Options.GetValue("StopOnError"));
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Runs one statement and reads its result sets into dataSet.
		/// </summary>
		private void ExecuteStatement(IDbConnection connection, SqlStatement statement, DataSet dataSet)
		{
			if (putSqlToOutput)
				OutputSql(statement.Text);
			command = connection.CreateCommand();
			command.CommandText = statement.Text;
			AddCommandParameters(command, statement.Text);
			BindScriptParameters(command);
			if (connectionSupport.ExecutionTimeout > 0)
				command.CommandTimeout = connectionSupport.ExecutionTimeout;
			if (connectionSupport.InTransaction)
				command.Transaction = GetTransaction(connection);
			statementInfo.StartTiming();
			IDataReader reader = command.ExecuteReader();
			statementInfo.FinishTiming(TimingMode.Execute);
			try
			{
				int records = 0;
				int index = 0;
				statementInfo.StartTiming();
				do
				{
					if (reader.FieldCount == 0)
						continue;
					statementInfo.IsQuery = true;
					DataTable table = ReadTable(reader, index++);
					records += table.Rows.Count;
					dataSet.Tables.Add(table);
				}
				while (!cancelRequested && reader.NextResult());
				statementInfo.FinishTiming(TimingMode.Fetch);
				statementInfo.Records = statementInfo.IsQuery ? records : Math.Max(0, reader.RecordsAffected);
			}
			finally
			{
				reader.Close();
			}
			if (cancelRequested)
				statementInfo.UserBreak = true;
		}

		/// <summary>
		/// Gives the command the values of the parameters its text uses.
		/// </summary>
		private void AddCommandParameters(IDbCommand target, string text)
		{
			if (commandParameters == null)
				return;
			foreach (DictionaryEntry entry in commandParameters)
			{
				string name = (string)entry.Key;
				if (text.IndexOf(name, StringComparison.Ordinal) < 0)
					continue;
				IDbDataParameter parameter = target.CreateParameter();
				parameter.ParameterName = name;
				parameter.Value = entry.Value ?? DBNull.Value;
				target.Parameters.Add(parameter);
			}
		}

		#region :name parameters

		/// <summary>
		/// The :name parameters of text (outside strings, quoted names and comments), in order,
		/// each once.
		/// </summary>
		public static ArrayList FindParameters(string text, char parameterStart)
		{
			ArrayList names = new ArrayList();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (c == '\'' || c == '"' || c == '`')
				{
					for (i++; i < text.Length && text[i] != c; i++)
						if (text[i] == '\\' && c != '`')
							i++;
					i++;
				}
				else if (c == '#' || c == '-' && i + 2 < text.Length && text[i + 1] == '-' && char.IsWhiteSpace(text[i + 2]))
				{
					while (i < text.Length && text[i] != '\n')
						i++;
				}
				else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					int end = text.IndexOf("*/", i + 2);
					i = end < 0 ? text.Length : end + 2;
				}
				else if (c == parameterStart && (i == 0 || text[i - 1] != parameterStart) && i + 1 < text.Length &&
					(char.IsLetter(text[i + 1]) || text[i + 1] == '_'))
				{
					int start = ++i;
					while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
						i++;
					string name = text.Substring(start, i - start);
					bool known = false;
					foreach (string n in names)
						known |= string.Compare(n, name, true) == 0;
					if (!known)
						names.Add(name);
				}
				else
					i++;
			}
			return names;
		}

		/// <summary>
		/// Script parameters are written :name (the scheme's parameter start, @, marks the
		/// server's user variables, which are no parameters).
		/// </summary>
		private const char ParameterStart = ':';

		/// <summary>
		/// Asks the values of the script's :name parameters in the provider's parameters editor
		/// (the last values are offered again); false when the user cancels.
		/// </summary>
		private bool AskScriptParameters()
		{
			usedScriptParameters = FindParameters(script.Text, ParameterStart);
			if (usedScriptParameters.Count == 0)
				return true;
			if (connectionSupport.Factory == null)
				throw new DbToolsException(SR.NoConnection);
			IDbConnection connection = connectionSupport.LockIDbConnection();
			IDbCommand holder;
			try
			{
				holder = connection.CreateCommand();
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(connection, false);
			}
			foreach (string name in usedScriptParameters)
			{
				IDbDataParameter parameter = holder.CreateParameter();
				parameter.ParameterName = name;
				parameter.Value = scriptParameters.Contains(name) ? scriptParameters[name] : DBNull.Value;
				holder.Parameters.Add(parameter);
			}
			while (true)
			{
				// the form disposes its editor: a new one each time it is shown
				ParametersControl editor = (ParametersControl)connectionSupport.Factory.CreateObject("ParametersEditor");
				editor.EditableCollection = false;
				using (ParametersForm form = new ParametersForm(holder.Parameters, editor))
				{
					if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
						return false;
				}
				string wrong = null;
				foreach (IDataParameter parameter in holder.Parameters)
					if (wrong == null && parameter is DbParameter && parameter.Value != DBNull.Value &&
						!CheckValue((DbParameter)parameter, parameter.Value))
						wrong = parameter.ParameterName;
				if (wrong == null)
					break;
				ServiceManager.Messages.ShowError(null, SR.InvalidParameterOrValue + " (" + wrong + ")");
			}
			foreach (IDataParameter parameter in holder.Parameters)
				scriptParameters[parameter.ParameterName] = parameter.Value;
			return true;
		}

		/// <summary>
		/// Gives the command the values of the :name parameters its text uses, written in the
		/// provider's own form (@name).
		/// </summary>
		private void BindScriptParameters(IDbCommand target)
		{
			if (usedScriptParameters.Count == 0)
				return;
			string text = target.CommandText;
			ArrayList names = FindParameters(text, ParameterStart);
			if (names.Count == 0)
				return;
			System.Text.StringBuilder bound = new System.Text.StringBuilder(text);
			char start = ParameterStart;
			foreach (string name in names)
			{
				// only the parameter marks found above are rewritten: same length, so positions hold
				int from = 0;
				int at;
				while ((at = IndexOfParameter(bound.ToString(), start, name, from)) >= 0)
				{
					bound[at] = '@';
					from = at + 1;
				}
				IDbDataParameter parameter = target.CreateParameter();
				parameter.ParameterName = "@" + name;
				parameter.Value = scriptParameters[name] ?? DBNull.Value;
				target.Parameters.Add(parameter);
			}
			target.CommandText = bound.ToString();
		}

		private static int IndexOfParameter(string text, char start, string name, int from)
		{
			foreach (int position in ParameterPositions(text, start))
				if (position >= from && string.Compare(text, position + 1, name, 0, name.Length, true) == 0 &&
					(position + 1 + name.Length == text.Length || !(char.IsLetterOrDigit(text[position + 1 + name.Length]) || text[position + 1 + name.Length] == '_')))
					return position;
			return -1;
		}

		/// <summary>Positions of the parameter marks of text (as FindParameters reads them).</summary>
		private static ArrayList ParameterPositions(string text, char start)
		{
			ArrayList positions = new ArrayList();
			for (int next = text.IndexOf(start); next >= 0; next = text.IndexOf(start, next + 1))
				if (next + 1 < text.Length && (char.IsLetter(text[next + 1]) || text[next + 1] == '_') &&
					(next == 0 || text[next - 1] != start) && InCode(text, next))
					positions.Add(next);
			return positions;
		}

		/// <summary>True when position of text is outside strings, quoted names and comments.</summary>
		private static bool InCode(string text, int position)
		{
			int i = 0;
			while (i < position)
			{
				char c = text[i];
				if (c == '\'' || c == '"' || c == '`')
				{
					for (i++; i < text.Length && text[i] != c; i++)
						if (text[i] == '\\' && c != '`')
							i++;
					if (i >= position)
						return false;
					i++;
				}
				else if (c == '#' || c == '-' && i + 2 < text.Length && text[i + 1] == '-' && char.IsWhiteSpace(text[i + 2]))
				{
					while (i < text.Length && text[i] != '\n')
						i++;
					if (i >= position)
						return false;
				}
				else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
				{
					int end = text.IndexOf("*/", i + 2);
					i = end < 0 ? text.Length : end + 2;
					if (i > position)
						return false;
				}
				else
					i++;
			}
			return true;
		}

		#endregion

		private static IDbTransaction GetTransaction(IDbConnection connection)
		{
			// the provider keeps the open transaction on its connection
			System.Reflection.PropertyInfo property = connection.GetType().GetProperty("Transaction");
			return property == null ? null : property.GetValue(connection, null) as IDbTransaction;
		}

		/// <summary>
		/// Reads the current result set of reader into a table.
		/// </summary>
		private DataTable ReadTable(IDataReader reader, int index)
		{
			DataTable schema = null;
			try
			{
				schema = reader.GetSchemaTable();
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
			DataTable table = null;
			try
			{
				IDbDataTableWrapper wrapper = connectionSupport.CreateDataTable();
				if (wrapper is DataTable)
				{
					wrapper.TableName = "Table" + (index == 0 ? string.Empty : index.ToString());
					// edited rows are written through the table's select command, on a connection locked per row
					wrapper.SelectCommand = connectionSupport.CreateCommand(command.CommandText);
					foreach (IDataParameter parameter in command.Parameters)
					{
						IDbDataParameter copy = wrapper.SelectCommand.CreateParameter();
						copy.ParameterName = parameter.ParameterName;
						copy.Value = parameter.Value;
						wrapper.SelectCommand.Parameters.Add(copy);
					}
					wrapper.Open(reader);
					wrapper.Fill();
					table = (DataTable)wrapper;
				}
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				table = null;
			}
			if (table == null)
			{
				table = new DataTable("Table" + (index == 0 ? string.Empty : index.ToString()));
				for (int i = 0; i < reader.FieldCount; i++)
				{
					string columnName = reader.GetName(i);
					string unique = columnName;
					for (int n = 1; table.Columns.Contains(unique); n++)
						unique = columnName + n;
					Type type = reader.GetFieldType(i);
					DataColumn column = table.Columns.Add(unique, type ?? typeof(object));
					column.Caption = columnName;
					column.AllowDBNull = true;
				}
				object[] values = new object[reader.FieldCount];
				while (!cancelRequested && reader.Read())
				{
					reader.GetValues(values);
					table.Rows.Add(values);
				}
				table.AcceptChanges();
			}
			table.ExtendedProperties["Schema"] = schema;
			return table;
		}

		/// <summary>
		/// Tells listeners about a finished statement and puts its error in the error list.
		/// </summary>
		private void Report(SqlStatement statement, DataSet dataSet, Exception failure)
		{
			string status = statementInfo.ToString();
			if (failure != null)
			{
				Point position = statement == null ? scriptOrigin : statement.StartPoint;
				IError error = AddError(ErrorCategory.Error, failure.Message, position.Y + 1, position.X + 1);
				ShowErrorList(error, false);
				status = failure.Message;
			}
			if (StatementExecuted != null)
			{
				SqlExecutorEventArgs args = new SqlExecutorEventArgs(statement, dataSet, status, failure);
				if (!syncInvoke && target != null && target.InvokeRequired)
					target.Invoke(StatementExecuted, new object[] { this, args });
				else
					StatementExecuted(this, args);
			}
		}

		private void RaiseEvent(EventHandler handler, EventArgs e)
		{
			if (handler == null)
				return;
			if (!syncInvoke && target != null && target.InvokeRequired)
				target.Invoke(handler, new object[] { this, e });
			else
				handler(this, e);
		}

		/// <summary>
		/// Asks the running script to stop; the provider cancels the running statement.
		/// </summary>
		public void Cancel()
		{
			if (isDone)
				return;
			cancelRequested = true;
			try
			{
				if (command != null)
					DoCancel();
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Waits for a worker-thread run to end.
		/// </summary>
		public void WaitForCompletion()
		{
			Thread running = worker;
			if (running != null && running != Thread.CurrentThread)
				running.Join();
		}

		#endregion

		#region Errors and output

		protected IError AddError(ErrorCategory category, string description, int line, int column)
		{
			IError error;
			IErrorProvider provider = errorProvider as IErrorProvider;
			if (provider != null)
				error = provider.AddError(category, description, moniker, line, column, 0);
			else
				error = new Error(null, category, description, moniker, line, column, 0);
			if (error != null && ServiceManager.ErrorList != null)
			{
				bool listed = false;
				for (int i = 0; i < ServiceManager.ErrorList.Count && !listed; i++)
					listed = ServiceManager.ErrorList[i] == error;
				if (!listed)
					ServiceManager.ErrorList.AddError(error);
			}
			return error;
		}

		/// <summary>
		/// Puts a server message in the error list as a message of the running statement.
		/// </summary>
		protected IError OutputInfoMessage(string message)
		{
			Point position = statementInfo.SqlStatement == null ? scriptOrigin : statementInfo.SqlStatement.StartPoint;
			IError error = AddError(ErrorCategory.Message, message, position.Y + 1, position.X + 1);
			// a document writes its entries to the SQL log itself, with their place
			if (ServiceManager.Output != null && !(errorProvider is IErrorProvider))
				ServiceManager.Output.OutputString("SQL Log", message);
			return error;
		}

		/// <summary>
		/// Shows the error list with a new entry, on the target's thread; with allowStop the user
		/// may stop the rest of the script.
		/// </summary>
		protected virtual void ShowErrorList(IError error, bool allowStop)
		{
			if (error == null)
				return;
			if (!syncInvoke && target != null && target.InvokeRequired)
			{
				target.Invoke(new ShowErrorListDelegate(ShowErrorList), new object[] { error, allowStop });
				return;
			}
			IToolWindow errorList = ServiceManager.Windows == null ? null : ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
			if (errorList != null)
				errorList.ShowNoActivate();
			if (allowStop && !syncInvoke && ServiceManager.Messages != null &&
				ServiceManager.Messages.AskQuestion(null, error.Description + Environment.NewLine + SR.SqlExecutor_CanContinue) == false)
				cancelRequested = true;
		}

		private void OutputSql(string text)
		{
			try
			{
				if (ServiceManager.Output != null)
					ServiceManager.Output.OutputString("SQL Log", text, activateOutput);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		#endregion

		#region Routines and source objects

		/// <summary>
		/// Runs the DDL of a source object (procedure, function, trigger...). Errors are thrown.
		/// </summary>
		public virtual void SaveSourceObject(string ddl, DbObject dbObject)
		{
			bool savedSync = syncInvoke;
			bool savedFragment = isFragmentaryExecute;
			syncInvoke = true;
			try
			{
				Sql = ddl;
				script = new SqlScript(string.Empty);
				isDone = false;
				cancelRequested = false;
				IDbConnection connection = connectionSupport.LockIDbConnection();
				bool fatal = false;
				try
				{
					if (putSqlToOutput)
						OutputSql(ddl);
					command = connection.CreateCommand();
					command.CommandText = ddl;
					command.ExecuteNonQuery();
				}
				catch (Exception e)
				{
					fatal = connectionSupport.IsFatalError(e);
					ShowErrorList(AddError(ErrorCategory.Error, e.Message, 1, 1), false);
					throw;
				}
				finally
				{
					connectionSupport.UnlockIDbConnection(connection, fatal);
					command = null;
					isDone = true;
				}
			}
			finally
			{
				syncInvoke = savedSync;
				isFragmentaryExecute = savedFragment;
			}
		}

		/// <summary>
		/// Calls a stored procedure (CALL) or a function (SELECT), asking for the values of its
		/// input parameters first. Values go in as command parameters; output parameters are read
		/// back through session variables and shown as one more result.
		/// </summary>
		public void ExecuteStoredProcedure(DbStoredProcedure procedure)
		{
			if (procedure == null)
				return;
			DbObject routine = procedure;
			try
			{
				routine.Describe(false);
				if (procedure.Parameters != null)
					procedure.Parameters.CreateChildren(null, null, false, JallaRel.DbTools.SchemaType.None, null);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
			ArrayList inputs = new ArrayList();
			ArrayList all = new ArrayList();
			if (procedure.Parameters != null)
				foreach (object item in procedure.Parameters)
				{
					JallaRel.DbTools.DbObjects.DbParameter parameter = item as JallaRel.DbTools.DbObjects.DbParameter;
					if (parameter == null || parameter.Direction == ParameterDirection.ReturnValue)
						continue;
					all.Add(parameter);
					if (parameter.Direction != ParameterDirection.Output)
						inputs.Add(parameter);
				}
			object[] values = new object[0];
			if (inputs.Count > 0)
			{
				using (RoutineParametersForm form = new RoutineParametersForm(routine.FullName, inputs))
				{
					if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
						return;
					values = form.Values;
				}
			}
			System.Text.StringBuilder sql = new System.Text.StringBuilder();
			System.Text.StringBuilder call = new System.Text.StringBuilder();
			System.Text.StringBuilder outputs = new System.Text.StringBuilder();
			commandParameters = new Hashtable();
			int input = 0;
			for (int i = 0; i < all.Count; i++)
			{
				JallaRel.DbTools.DbObjects.DbParameter parameter = (JallaRel.DbTools.DbObjects.DbParameter)all[i];
				string name = "@p" + i;
				if (call.Length > 0)
					call.Append(", ");
				if (parameter.Direction == ParameterDirection.Input || procedure.IsFunction)
				{
					call.Append(name);
					commandParameters[name] = values[input++];
				}
				else
				{
					string variable = "@mydev_out" + i;
					if (parameter.Direction == ParameterDirection.InputOutput)
					{
						sql.Append("SET ").Append(variable).Append(" = ").Append(name).Append(";\n");
						commandParameters[name] = values[input++];
					}
					call.Append(variable);
					if (outputs.Length > 0)
						outputs.Append(", ");
					outputs.Append(variable).Append(" AS `").Append(parameter.Name.Replace("`", "``")).Append('`');
				}
			}
			if (procedure.IsFunction)
				sql.Append("SELECT ").Append(routine.FullName).Append('(').Append(call.ToString()).Append(')');
			else
				sql.Append("CALL ").Append(routine.FullName).Append('(').Append(call.ToString()).Append(')');
			if (outputs.Length > 0)
				sql.Append(";\nSELECT ").Append(outputs.ToString());
			Sql = sql.ToString();
			Name = routine.Name;
			bool showInDataWindow = StatementExecuted == null;
			if (showInDataWindow)
				StatementExecuted += new SqlExecutorEventHandler(ShowInDataWindow);
			try
			{
				Invoke();
			}
			finally
			{
				if (showInDataWindow && isDone)
					StatementExecuted -= new SqlExecutorEventHandler(ShowInDataWindow);
				if (isDone)
					commandParameters = null;
			}
		}

		/// <summary>
		/// Shows the results of a routine run without a document in the data window.
		/// </summary>
		private void ShowInDataWindow(object sender, SqlExecutorEventArgs e)
		{
			if (e.DataSet == null || e.DataSet.Tables.Count == 0 || ServiceManager.GetService(typeof(IDataViewService)) == null)
				return;
			((IDataViewService)ServiceManager.GetService(typeof(IDataViewService))).ShowData(e.DataSet, connectionSupport, true);
		}

		#endregion

		#region Provider hooks

		/// <summary>Sets grid editors and such on the result tables.</summary>
		protected virtual void SetAdditionalProperies(DataSet dataSet)
		{
		}

		/// <summary>Stops the running statement on the server.</summary>
		protected virtual void DoCancel()
		{
			if (command != null)
				command.Cancel();
		}

		protected virtual void CheckHandlersCreated()
		{
		}

		protected virtual void RemoveInfoHandler()
		{
		}

		protected virtual void AddInfoHandler()
		{
		}

		/// <summary>True when value suits the parameter's type.</summary>
		protected virtual bool CheckValue(DbParameter param, object value)
		{
			return true;
		}

		/// <summary>Reads cursors returned in output parameters; false when there are none.</summary>
		protected virtual bool OpenMultipleCursors(DataSet dataSet, DbParameterCollection parameters, IDataReader reader)
		{
			return false;
		}

		#endregion
	}
}
