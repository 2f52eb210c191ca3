/*
 * Base class for documents that hold SQL text bound to a database connection. The text lives in a
 * field until the "Text" view creates an SQL editor; from then on the editor holds it. The "Data"
 * view holds a results control. Execution goes through a SqlExecutor that the provider factory
 * makes on first use. Its ExecutionStarted, StatementExecuted and ExecutionFinished events fill
 * the results, the status bar and the error list, and its errors come back through AddError. The
 * document takes the current connection when it is built and when it is activated, and it listens
 * for current-connection changes until it is disposed.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Receives a DataSet of result tables to display.
	/// </summary>
	public delegate void ShowDataEventHandler(DataSet dataSet);

	/// <summary>
	/// A document bound to a database connection: SQL text in a text editor ("Text" view) that
	/// runs through the provider's SQL executor, with the results in the "Data" view and the
	/// failures in the error list.
	/// </summary>
	internal abstract class ConnectedDocument : Document, IConnectable, IDebugDocument, IErrorProvider
	{
		#region Fields

		/// <summary>
		/// Provider factory; when null, Provider reports Guid.Empty and a connection of any
		/// provider is accepted.
		/// </summary>
		protected IDatabaseProviderObjectFactory factory;
		protected ITextEditor textEditor;
		protected SqlExecutor sqlExecutor;
		/// <summary>
		/// While true, text changes in the editor are not counted as user edits;
		/// OnEditorTextChanged returns at once.
		/// </summary>
		protected bool loading;
		protected bool firstTextViewOpen = true;
		protected bool textModifiedByUser;
		protected bool createErrorMarkers;

		private IDataConnectionSupport connectionSupport;
		/// <summary>
		/// When false, TakeCurrentConnection never attaches a connection.
		/// </summary>
		private bool connectOnActivate = true;
		/// <summary>
		/// Holds the text until a text editor exists; the Text setter never stores null here.
		/// </summary>
		private string text = string.Empty;
		private bool lockWindowUpdate;
		private SqlResultsControl resultsControl;
		/// <summary>
		/// Rows per page for the current run; 0 means no paging. Set by GetPaginalOptions each time
		/// a run starts.
		/// </summary>
		private int pageLength;
		/// <summary>
		/// The exact delegate added to the connection service, kept so that Dispose removes the
		/// same one.
		/// </summary>
		private EventHandler currentConnectionChanged;
		/// <summary>
		/// Set by ExecuteScript for the length of StartExecution, so that the selection is ignored.
		/// </summary>
		private bool wholeScript;

		#endregion

		protected ConnectedDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode item, string initialView)
			: base(hierarchy, item, initialView)
		{
			this.factory = factory;
			// The current connection is taken only when it belongs to this document's provider, or
			// when the document has no factory.
			if (ServiceManager.Connections != null && ServiceManager.Connections.CurrentConnection != null &&
				ServiceManager.Connections.CurrentConnection.ConnectionSupport != null &&
				(factory == null || ServiceManager.Connections.CurrentConnection.ConnectionSupport.Provider == factory.Guid))
				connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
			if (ServiceManager.Connections != null)
			{
				currentConnectionChanged = new EventHandler(OnCurrentConnectionChanged);
				ServiceManager.Connections.CurrentConnectionChanged += currentConnectionChanged;
			}
		}

		/// <summary>
		/// A document without a connection takes the current connection (of its provider) when
		/// it is activated or, while it is the active document, when one becomes current.
		/// </summary>
		private void TakeCurrentConnection()
		{
			// Returns early when a connection is already set, so this method never replaces an
			// existing connection.
			if (connectionSupport != null || !connectOnActivate || ServiceManager.Connections == null)
				return;
			IDataConnection current = ServiceManager.Connections.CurrentConnection;
			if (current != null && current.ConnectionSupport != null && (factory == null || current.ConnectionSupport.Provider == factory.Guid))
				ConnectionSupport = current.ConnectionSupport;
		}

		private void OnCurrentConnectionChanged(object sender, EventArgs e)
		{
			// Only the active document reacts, so a new current connection is not attached to
			// every open document.
			if (ServiceManager.Documents != null && ServiceManager.Documents.ActiveDocument == this)
				TakeCurrentConnection();
		}

		public override void OnActivate()
		{
			base.OnActivate();
			TakeCurrentConnection();
		}

		#region IConnectable

		public virtual IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				// The connection is passed on to the executor and to the editor's completion
				// repository; a null value leaves the previous completion provider in the parser.
				connectionSupport = value;
				if (sqlExecutor != null)
					sqlExecutor.ConnectionSupport = value;
				SqlSyntaxParser parser = textEditor == null ? null : textEditor.Parser as SqlSyntaxParser;
				if (parser != null && value != null)
					((IDbCompletionRepository)parser.CompletionRepository).CodeCompletionProvider = value.CompletionProvider;
			}
		}

		public bool ConnectOnActivate
		{
			get { return connectOnActivate; }
			set { connectOnActivate = value; }
		}

		public virtual bool AllowChangeConnection
		{
			// The connection can be changed only while no script runs; before the executor exists
			// this is always true.
			get { return sqlExecutor == null || sqlExecutor.IsDone; }
		}

		public Guid Provider
		{
			get { return factory == null ? Guid.Empty : factory.Guid; }
		}

		public virtual void OnConnectionChanging(bool deleting)
		{
			if (sqlExecutor != null && !sqlExecutor.IsDone)
				sqlExecutor.Cancel();
			// A running script is cancelled before the connection changes; when the connection is
			// being deleted, the document also drops it.
			if (deleting)
				ConnectionSupport = null;
		}

		public virtual void OnClosing()
		{
			if (sqlExecutor != null && !sqlExecutor.IsDone)
				sqlExecutor.Cancel();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The executor of this document, made by the provider on first use.
		/// </summary>
		public virtual SqlExecutor SqlExecutor
		{
			get
			{
				if (sqlExecutor == null)
				{
					// Made by the provider's factory under the name "SqlExecutor"; the document
					// becomes its error provider, so execution errors arrive through AddError.
					sqlExecutor = (SqlExecutor)factory.CreateObject("SqlExecutor");
					sqlExecutor.ConnectionSupport = connectionSupport;
					sqlExecutor.ErrorProvider = this;
					sqlExecutor.Moniker = Moniker;
					sqlExecutor.Name = Name;
					sqlExecutor.ExecutionStarted += new EventHandler(OnExecutionStarted);
					sqlExecutor.StatementExecuted += new SqlExecutorEventHandler(OnStatementExecuted);
					sqlExecutor.ExecutionFinished += new EventHandler(OnExecutionFinished);
				}
				// Target is set again on every access: the editor once a Text view exists,
				// otherwise the results control, which may still be null.
				sqlExecutor.Target = (textEditor as Control) ?? resultsControl;
				return sqlExecutor;
			}
		}

		public string Text
		{
			get { return textEditor != null ? textEditor.Text : text; }
			set
			{
				if (textEditor != null)
				{
					// The previous loading value is restored rather than set to false, so a call
					// made while loading leaves it true; the TextChanged raised by this assignment
					// does not mark the document modified.
					bool saved = loading;
					loading = true;
					try
					{
						textEditor.Text = value;
					}
					finally
					{
						loading = saved;
					}
				}
				else
					text = value == null ? string.Empty : value;
			}
		}

		/// <summary>
		/// Hides the base IsNew and adds a setter on the inherited isNew field.
		/// </summary>
		public new bool IsNew
		{
			get { return isNew; }
			set { isNew = value; }
		}

		public override bool Modified
		{
			get { return base.Modified; }
			set
			{
				base.Modified = value;
				// Clearing Modified also clears the editor's flag; setting it to true leaves the
				// editor's flag alone.
				if (!value && textEditor != null)
					textEditor.Modified = false;
			}
		}

		public virtual bool CanLaunchDebug
		{
			get { return false; }
		}

		public virtual bool Debuggable
		{
			get { return false; }
		}

		/// <summary>
		/// While true, changes of the document do not repaint its window.
		/// </summary>
		public bool LockWindowUpdate
		{
			get { return lockWindowUpdate; }
			set
			{
				lockWindowUpdate = value;
				Control editor = textEditor as Control;
				if (editor != null)
				{
					// SuspendLayout and ResumeLayout must be paired: setting true twice and then
					// false once leaves layout suspended.
					if (value)
						editor.SuspendLayout();
					else
						editor.ResumeLayout();
				}
			}
		}

		public ITextEditor TextEditor
		{
			get { return textEditor; }
		}

		public override bool CanUndo
		{
			get { return textEditor != null && textEditor.CanUndo; }
		}

		public override bool CanRedo
		{
			get { return textEditor != null && textEditor.CanRedo; }
		}

		#endregion

		#region Views

		/// <summary>
		/// Creates the control of a view: the SQL editor for "Text", the results for "Data".
		/// </summary>
		protected virtual void CreateViewControl(IDocumentView view)
		{
			DocumentView documentView = view as DocumentView;
			// Returns when the view is not a DocumentView or already has a control, so each view's
			// control is created only once.
			if (documentView == null || view.Control != null)
				return;
			if (view.Name == ConfigRes.Text)
			{
				textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
				textEditor.Document = this;
				// The editor starts with the buffered text and Modified false; from then on the
				// Text getter reads the editor.
				textEditor.Text = text;
				textEditor.Modified = false;
				textEditor.TextChanged += new EventHandler(OnEditorTextChanged);
				// The parser is optional: it is set only when the factory yields a
				// SqlSyntaxParser.
				SqlSyntaxParser parser = factory == null ? null : factory.CreateObject("SyntaxParser") as SqlSyntaxParser;
				if (parser != null)
				{
					parser.DocumentMoniker = Moniker;
					if (connectionSupport != null)
						((IDbCompletionRepository)parser.CompletionRepository).CodeCompletionProvider = connectionSupport.CompletionProvider;
					textEditor.Parser = parser;
				}
				documentView.Control = (Control)textEditor;
				documentView.Visible = true;
			}
			else if (view.Name == ConfigRes.Data)
			{
				// The results control is made here but the view is not made visible; the Results
				// getter does that when it creates the control on demand.
				resultsControl = new SqlResultsControl();
				resultsControl.Dock = DockStyle.Fill;
				documentView.Control = resultsControl;
			}
		}

		public override void OpenView(IDocumentView view)
		{
			if (view.Control == null)
				CreateViewControl(view);
			base.OpenView(view);
		}

		private SqlResultsControl Results
		{
			get
			{
				if (resultsControl == null)
				{
					// The results control is created on first need even if the Data view was never
					// opened; this is null when the document has no Data view.
					IDocumentView dataView = views[ConfigRes.Data];
					if (dataView != null)
					{
						CreateViewControl(dataView);
						dataView.Visible = true;
					}
				}
				return resultsControl;
			}
		}

		private void OnEditorTextChanged(object sender, EventArgs e)
		{
			// Changes made by code while loading are skipped; only the first user edit notifies
			// the document service and the window, and later edits just set textModifiedByUser.
			if (loading)
				return;
			textModifiedByUser = true;
			if (!Modified)
			{
				Modified = true;
				if (ServiceManager.Documents != null)
					ServiceManager.Documents.OnDocumentChanged(new DocumentEventArgs(this));
				if (Window != null)
					Window.OnDocumentStateChanged();
			}
		}

		#endregion

		#region Execution

		protected virtual bool CanShowData()
		{
			return true;
		}

		/// <summary>
		/// Reads the paging options (rows fetched per query when paging is on).
		/// </summary>
		protected void GetPaginalOptions()
		{
			// Reset to 0 first, so a failing option read leaves paging off; DefaultPaginalMode
			// true with DefaultPageLength 100 gives 100, and false gives 0.
			pageLength = 0;
			try
			{
				if (ServiceManager.Options != null && Convert.ToBoolean(ServiceManager.Options.GetValue("DefaultPaginalMode")))
					pageLength = Convert.ToInt32(ServiceManager.Options.GetValue("DefaultPageLength"));
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Runs the selected text, or the whole text when nothing is selected.
		/// </summary>
		public virtual void StartExecution()
		{
			if (connectionSupport == null)
			{
				ServiceManager.Messages.ShowError(null, SR.NoConnection);
				return;
			}
			// Reading SqlExecutor creates the executor if needed; while a script runs, a second
			// start is ignored without a message.
			if (!SqlExecutor.IsDone)
				return;
			string sql = Text;
			Point origin = Point.Empty;
			bool fragment = false;
			// A selection runs as a fragment: ScriptOrigin carries the selection's location and
			// IsFragmentaryExecute marks it.
			if (!wholeScript && textEditor != null && textEditor.SelectedText.Length > 0)
			{
				sql = textEditor.SelectedText;
				origin = textEditor.Selection.Location;
				fragment = true;
			}
			// Text that is only whitespace shows NothingToExecute and nothing runs.
			if (sql.Trim().Length == 0)
			{
				ServiceManager.Messages.ShowError(null, SR.NothingToExecute);
				return;
			}
			// The errors of the previous run are removed before the new run starts.
			if (ServiceManager.ErrorList != null)
				ServiceManager.ErrorList.RemoveErrors(this);
			GetPaginalOptions();
			SqlExecutor.Name = Name;
			SqlExecutor.Moniker = Moniker;
			SqlExecutor.Sql = sql;
			SqlExecutor.ScriptOrigin = origin;
			SqlExecutor.IsFragmentaryExecute = fragment;
			SqlExecutor.SqlType = SqlType.Sql;
			// the script's statements go to the SQL log when the Output options log SQL documents
			SqlExecutor.PutSqlToOutput = Convert.ToBoolean(ServiceManager.Options.GetValue("SqlLogSqlDocument"));
			try
			{
				// Progress and results are reported through the executor's events; any other
				// exception from Invoke is shown as a message.
				SqlExecutor.Invoke();
			}
			catch (OperationAbortedException)
			{
				// the user cancelled the login
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null, e);
			}
		}

		/// <summary>
		/// Runs the whole text, whatever is selected (the Execute command).
		/// </summary>
		public void ExecuteScript()
		{
			// The finally block resets the flag even when StartExecution throws.
			wholeScript = true;
			try
			{
				StartExecution();
			}
			finally
			{
				wholeScript = false;
			}
		}

		/// <summary>
		/// Runs the selection or, without one, the statement at the caret (which is selected
		/// first, so that errors and the run keep their place in the text).
		/// </summary>
		public void ExecuteCurrentStatement()
		{
			if (textEditor != null && textEditor.SelectedText.Trim().Length == 0)
			{
				Point caret = textEditor.CaretPosition;
				SqlStatement current = null;
				foreach (SqlStatement statement in new SqlScript(Text).Statements)
					if (current == null || statement.StartPoint.Y < caret.Y || statement.StartPoint.Y == caret.Y && statement.StartPoint.X <= caret.X)
						current = statement;
				// The selection Rectangle holds the start column and line as X and Y and the end
				// minus the start as width and height; start (2,3) and end (10,5) give
				// Rectangle(2,3,8,2).
				if (current != null)
					textEditor.Selection = new Rectangle(current.StartPoint.X, current.StartPoint.Y,
						current.EndPoint.X - current.StartPoint.X, current.EndPoint.Y - current.StartPoint.Y);
			}
			StartExecution();
		}

		/// <summary>
		/// Compiles the document's source: for a plain SQL document that is saving it.
		/// </summary>
		public virtual void Compile(bool debug, bool showMessage)
		{
			// Only a modified document is saved.
			if (Modified && ServiceManager.Documents != null)
				ServiceManager.Documents.SaveDocument(this, false, null);
		}

		/// <summary>
		/// Shows the execution plan of the statement at the caret (or of the selection).
		/// </summary>
		public void ShowExecutionPlan()
		{
			if (connectionSupport == null || factory == null)
			{
				ServiceManager.Messages.ShowError(null, SR.NoConnection);
				return;
			}
			string sql = null;
			if (textEditor != null && textEditor.SelectedText.Trim().Length > 0)
				sql = textEditor.SelectedText;
			else
			{
				// Without a selection, the same rule as ExecuteCurrentStatement picks the
				// statement at the caret, but its text is taken rather than selected.
				Point caret = textEditor == null ? Point.Empty : textEditor.CaretPosition;
				SqlScript script = new SqlScript(Text);
				foreach (SqlStatement statement in script.Statements)
				{
					if (sql == null || statement.StartPoint.Y < caret.Y || statement.StartPoint.Y == caret.Y && statement.StartPoint.X <= caret.X)
						sql = statement.Text;
				}
			}
			if (sql == null || sql.Trim().Length == 0)
			{
				ServiceManager.Messages.ShowError(null, SR.NothingToExecute);
				return;
			}
			// A provider whose factory yields no ExecutionPlan gets CannotGenerateExecutionPlan.
			ExecutionPlan plan = factory.CreateObject("ExecutionPlan") as ExecutionPlan;
			if (plan == null)
			{
				ServiceManager.Messages.ShowError(null, SR.CannotGenerateExecutionPlan);
				return;
			}
			IToolWindow window = ServiceManager.Windows.FindToolWindow(ExecutionPlanControl.WindowId);
			// An existing plan window's control is reused; otherwise a new control is made and
			// wrapped in a window only after the plan has been shown.
			ExecutionPlanControl control = window == null ? new ExecutionPlanControl() : (ExecutionPlanControl)window.HostedControl;
			control.Document = this;
			try
			{
				control.ShowPlan(plan, sql);
			}
			catch (Exception e)
			{
				// A newly made control is disposed when ShowPlan fails, so a failed plan leaves no
				// window behind; an existing window keeps its control.
				if (window == null)
					control.Dispose();
				if (!(e is OperationAbortedException))
					ServiceManager.Messages.ShowError(null, e);
				return;
			}
			if (window == null)
				window = ServiceManager.Windows.CreateToolWindow(control, SR.Plan, null, ExecutionPlanControl.WindowId);
			window.Caption = SR.Plan + " - " + Name;
			window.Activate();
		}

		/// <summary>
		/// Stops a running script.
		/// </summary>
		public void StopExecution()
		{
			if (sqlExecutor != null && !sqlExecutor.IsDone)
				sqlExecutor.Cancel();
		}

		public bool IsExecuting
		{
			get { return sqlExecutor != null && !sqlExecutor.IsDone; }
		}

		private void OnExecutionStarted(object sender, EventArgs e)
		{
			// Reading Results creates the results control if needed, and Clear drops the previous
			// run's output.
			SqlResultsControl results = Results;
			if (results != null)
			{
				results.Clear();
				try
				{
					// A failing option read is traced, and TextMode keeps whatever value the
					// control already had.
					results.TextMode = ServiceManager.Options != null && Convert.ToBoolean(ServiceManager.Options.GetValue("TextDataViewMode"));
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
				results.AddMessage(SR.SqlDocument_ExecutionStarted);
			}
			if (ServiceManager.StatusBar != null)
				ServiceManager.StatusBar.SetText(SR.SqlDocument_Executing);
		}

		private void OnStatementExecuted(object sender, SqlExecutorEventArgs e)
		{
			SqlResultsControl results = Results;
			if (results == null)
			{
				// a routine's document: its results go to the data window
				if (e.DataSet != null && e.DataSet.Tables.Count > 0)
					ShowData(e.DataSet);
				return;
			}
			if (e.Statement != null)
				results.AddMessage(e.Statement.Text);
			if (e.StatusText != null && e.StatusText.Length > 0)
			{
				results.AddMessage(e.StatusText);
				if (ServiceManager.StatusBar != null)
					ServiceManager.StatusBar.SetText(e.StatusText.Split('\r', '\n')[0]);
			}
			// The empty message separates the output of one statement from the next.
			results.AddMessage(string.Empty);
			if (e.DataSet != null && e.DataSet.Tables.Count > 0 && CanShowData())
			{
				// the view pages by the options read for this run
				results.PaginalMode = pageLength > 0;
				if (pageLength > 0)
					results.PageLength = pageLength;
				results.AddData(e.DataSet, connectionSupport);
			}
		}

		private void OnExecutionFinished(object sender, EventArgs e)
		{
			SqlResultsControl results = Results;
			bool failed = sqlExecutor.HasErrors;
			// Cancellation takes priority: a cancelled run that also had errors reports as
			// stopped.
			string status = sqlExecutor.CancelRequested ? SR.SqlDocument_ExecutionStopped :
				failed ? SR.SqlDocument_ScriptFailed : SR.SqlDocument_ScriptSucceded;
			if (results != null)
			{
				results.AddMessage(status);
				// When no table came back, the messages page is shown instead of an empty grid.
				if (results.TableCount == 0)
					results.ShowMessages();
				IDocumentView dataView = views[ConfigRes.Data];
				if (Window != null && dataView != null)
					Window.ActiveView = dataView;
			}
			if (failed && ServiceManager.Windows != null)
			{
				IToolWindow errorList = ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
				if (errorList != null)
					errorList.ShowNoActivate();
			}
			// last: showing windows puts "Ready" in the status line
			if (ServiceManager.StatusBar != null)
				ServiceManager.StatusBar.SetText(status);
		}

		/// <summary>
		/// Shows result tables (from the debugger) in the data view, or in the data window for a
		/// document without one.
		/// </summary>
		public void ShowData(DataSet dataSet)
		{
			SqlResultsControl results = Results;
			if (results == null)
			{
				// Without a results control the tables go to the data view service if it is
				// registered; otherwise they are dropped.
				if (ServiceManager.GetService(typeof(IDataViewService)) != null)
					((IDataViewService)ServiceManager.GetService(typeof(IDataViewService))).ShowData(dataSet, connectionSupport, true);
				return;
			}
			results.Clear();
			results.AddData(dataSet, connectionSupport);
			IDocumentView dataView = views[ConfigRes.Data];
			if (Window != null && dataView != null)
				Window.ActiveView = dataView;
		}

		#endregion

		#region Errors

		public IError AddError(ErrorCategory category, string description, string moniker, int line, int column, int character)
		{
			// Each error goes to the error list and to the "SQL Log" output pane as
			// "file(line,column): category: description"; a moniker of "scripts\a.sql" shows
			// "a.sql(3,5): …", and a null moniker uses the document name.
			IError error = new Error(this, category, description, moniker, line, column, character);
			if (ServiceManager.ErrorList != null)
				ServiceManager.ErrorList.AddError(error);
			if (ServiceManager.Output != null)
				ServiceManager.Output.OutputErrorString("SQL Log", string.Format("{0}({1},{2}): {3}: {4}",
					moniker == null ? Name : System.IO.Path.GetFileName(moniker), line, column, category, description), error);
			if (createErrorMarkers)
			{
				// errors come from the executor's worker thread too
				Control editor = textEditor as Control;
				// BeginInvoke posts the marker to the editor's UI thread without waiting, so the
				// worker thread does not block on the UI.
				if (editor != null && editor.InvokeRequired)
					editor.BeginInvoke(new Action<IError>(CreateErrorMarker), error);
				else
					CreateErrorMarker(error);
			}
			return error;
		}

		/// <summary>
		/// Moves the editor to the position of an error of this document.
		/// </summary>
		public void NavigateToError(IError error)
		{
			if (error == null)
				return;
			// The window is activated and switched to the Text view before the error line is
			// selected, so the selection is visible.
			if (Window != null)
			{
				Window.Activate();
				IDocumentView textView = views[ConfigRes.Text];
				if (textView != null)
					Window.ActiveView = textView;
			}
			CreateErrorMarker(error);
		}

		public void OnRemoveError(IError error)
		{
		}

		/// <summary>
		/// Selects the line of an error in the editor.
		/// </summary>
		public void CreateErrorMarker(IError error)
		{
			if (error == null || textEditor == null || error.Line <= 0)
				return;
			// Errors of another file are skipped (monikers compared ignoring case); an error
			// without a moniker applies to this document.
			if (error.Moniker != null && Moniker != null && string.Compare(error.Moniker, Moniker, true) != 0)
				return;
			// the rest of the error's line is selected, so that it shows
			string[] lines = textEditor.Text.Split('\n');
			int line = Math.Min(error.Line - 1, lines.Length - 1);
			int column = Math.Min(Math.Max(0, error.Column - 1), lines[line].TrimEnd('\r').Length);
			textEditor.Selection = new Rectangle(column, line, lines[line].TrimEnd('\r').Length - column, 0);
		}

		#endregion

		#region Editing

		public override void Undo()
		{
			if (textEditor != null)
				textEditor.Undo();
			// Once everything is undone the document is unmodified again, unless it is new; a new
			// document stays modified.
			if (textEditor != null && !textEditor.CanUndo && !IsNew)
				Modified = false;
		}

		public override void Redo()
		{
			if (textEditor != null)
				textEditor.Redo();
		}

		public override void Dispose()
		{
			// Removes the handler from the connection service so a closed document no longer
			// reacts to connection changes.
			if (currentConnectionChanged != null && ServiceManager.Connections != null)
				ServiceManager.Connections.CurrentConnectionChanged -= currentConnectionChanged;
			// the errors of a closed document lead nowhere
			if (ServiceManager.ErrorList != null)
				ServiceManager.ErrorList.RemoveErrors(this);
			// A running script is cancelled before the base class disposes the document.
			if (sqlExecutor != null && !sqlExecutor.IsDone)
				sqlExecutor.Cancel();
			base.Dispose();
		}

		#endregion
	}
}
