/*
 * Runs one debugging session of a MySQL stored routine. InitDebugProcess resolves the routine and
 * its connection from the target, opens a control session and a target session that runs the
 * routine, attaches them by debug id, and reports the launch. Continue(StepKind) only records a
 * step flag. Continue() sends that flag through the session, waits for the next stop, rebuilds the
 * call stack when the depth changes, and reports the break reason. Completion and failure events
 * from the target session arrive in OnDebugFinished and OnDebugFailed, which tear both sessions
 * down. The volatile flags tie these paths together, and breakpoints and watches are served only
 * in break mode.
 */
using System;
using System.Collections;
using System.Data;
using System.Security.Permissions;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
	#region MySqlProgram

	public class MySqlDebugProgram : IDebugProgram
	{
		private MySqlDebugSession session;
		private MySqlTargetSession target;
		private MySqlDebugEngine debugEngine;
		private IDebugDocument document;
        private MySqlDataConnectionSupport connectionSupport;
		private DebugTarget programTarget;
		private MySqlStackFrame currentFrame;
		private EventHandler connectionStateChangedHandler;
		
		#region Statement flags
		/// <summary>
		/// statementFlag starts as NoStep, and Continue() does nothing until Continue(StepKind) has
		/// replaced it with one of the step values below.
		/// </summary>
		private const int NoStep = -1;
		private const int StepInto = 1;       //Step into
		private const int StepOut = 2;        //Step out
		private const int StepOver = 3;       //Step over
		private const int StepToCursor = 4;   //Target statement
		#endregion

		/// <summary>
		/// Options passed to Validate when GetCommonDocument formats owner and name into a document
		/// key.
		/// </summary>
		private const ValidateOptions MonikerValidateOptions = (ValidateOptions)20;
		
		private int statementFlag = NoStep;
		private bool showParameters = true;
		/// <summary>
		/// True until the first Continue(), which starts the routine with target.Execute; every
		/// later call only sends step flags.
		/// </summary>
		private bool execStart = true;
		/// <summary>
		/// These flags are read and written both by the stepping calls and by the target session's
		/// finish and failure handlers.
		/// </summary>
		private volatile bool terminated = false;
		private volatile bool breakMode = false;
		private volatile bool isErrorOccurred = false;
		private volatile bool isCausedBreak = false;
		/// <summary>
		/// Frames cached across breaks by unit identity and depth, so a unit seen again at the same
		/// depth reuses its frame and document context.
		/// </summary>
		ArrayList commonStackFrames = new ArrayList();
		ArrayList commonDocuments = new ArrayList();
		/// <summary>
		/// The current call stack as exposed by CallStack, with the innermost frame at index 0
		/// after RefreshStacks.
		/// </summary>
		ArrayList frameList = new ArrayList();
		
		#region IDebugProgram Implementation

		public MySqlDebugProgram(IDebugEngine debugEngine, DebugTarget target)
		{
			this.debugEngine = (MySqlDebugEngine)debugEngine;
			programTarget = target;
			// The handler is built once so the same delegate instance can be added in
			// InitDebugProcess and removed in TerminateSessions.
			connectionStateChangedHandler = new EventHandler(ConnectionStateChanged);
		}

		public System.Collections.IList CallStack
		{
			get { return frameList; }
		}

		public bool CanTerminate
		{
			get { return breakMode; }
		}

		public bool CanBreak
		{
			// Stays false from CauseBreak until Continue() reports the resulting break.
			get { return !isCausedBreak; }
		}

		public IDebugEngine DebugEngine
		{
			get { return debugEngine; }
		}

		public bool Terminated
		{
			get { return terminated; }
		}

		protected bool BreakMode
		{
			get { return breakMode; }
			set { breakMode = value; }
		}

		/// <summary>
		/// Step kinds not listed here leave the previously chosen flag in place.
		/// </summary>
		public void Continue(StepKind stepKind)
		{
			switch (stepKind)
			{
				case StepKind.StepInto:
					statementFlag = StepInto;
					break;
				case StepKind.StepOver:
					statementFlag = StepOver;
					break;
				case StepKind.StepReturn:
					statementFlag = StepOut;
					break;
				case StepKind.StepCursor:
					statementFlag = StepToCursor;
					break;
			}
		}

		/// <summary>
		/// Cancelling first stops a running Synchronize poll, which waits up to 20 s for the
		/// command lock, and makes the waiting Continue() return quietly. Only then is step-into
		/// queued so the engine resumes into a break on the next statement.
		/// </summary>
		public void CauseBreak()
		{
			isCausedBreak = true;
			session.CancelSynchronize();
			Continue(StepKind.StepInto);
			debugEngine.ContinueFromSynchronizePoint();
		}

		/// <summary>
		/// Passes false, so OnDebugFinished will not show out parameters for a run ended this way.
		/// </summary>
		public void Terminate()
		{
			Terminate(false);
		}

		/// <summary>
		/// For a function target the procedure object is the target data itself; for a document
		/// target the connection comes from the document, and a DbObjectDocument also supplies the
		/// procedure and may first be saved on the UI thread.
		/// </summary>
		public void InitDebugProcess()
		{
            string executableName = string.Empty;
            MySqlProcedure proc = null;

			switch (programTarget.TargetType)
			{
                case DebugTargetType.Function:
                    proc = (MySqlProcedure)programTarget.TargetData;
                    connectionSupport = (MySqlDataConnectionSupport)proc.ConnectionSupport;
					break;
				case DebugTargetType.Document:
                    connectionSupport = (MySqlDataConnectionSupport)((IConnectable)programTarget.TargetData).ConnectionSupport;
					if (programTarget.TargetData is DbObjectDocument)
					{
                        DbObjectDocument objDocument = (DbObjectDocument)programTarget.TargetData;
                        proc = (MySqlProcedure)objDocument.DbObject;
						if (objDocument.Modified)
						{
							try
							{
								SaveDocumentInvoker saveDocument = new SaveDocumentInvoker(SaveDocument);
								// If the user cancels the save prompt, OperationAbortedException
								// ends the run with a termination report but no engine error.
								MySqlDebugEngine.Invoke(saveDocument, objDocument);
							}
							catch (Exception e)
							{
								terminated = true;
								debugEngine.OnProgramTerminated(this);
								if (!(e is OperationAbortedException))
								{
									debugEngine.OnEngineError(this, e);
								}
								throw;
							}
						}
					}
					document = (IDebugDocument)programTarget.TargetData;
					break;
			}

            executableName = proc.GetExecutableName();
            UnitType unitType = proc.IsFunction ? UnitType.Function : UnitType.Procedure;

			try
			{
                // These checks run before any connection is opened, so a routine that cannot be
                // debugged is rejected without leaving sessions behind.
                if (proc.ObjectType == "Function" && !MySqlDebugEngine.CanDebugFunctions(proc.ConnectionSupport))
				{
					throw new DebugException(MySqlSR.DebugIncorrectServerVersion);
				}
                if (!proc.Debuggable)
                {
                    throw new DebugException(MySqlSR.AvoidDebugDE);
                }
				if (!proc.ContainsDebugInfo)
				{
                    throw new DebugException(MySqlSR.NotCompiledError);
				}
				
				// Establish a connection or not?
				if (!connectionSupport.IsOpen)
				{
					MySqlDebugEngine.Invoke(new ConnectionOpenInvoker(connectionSupport.Open));
				}
			}
			catch (Exception e)
			{
				debugEngine.OnEngineError(this, e);
				debugEngine.OnProgramTerminated(this);
				throw;
			}
			
			// Subscribed only after the checks pass; TerminateSessions removes it again.
			connectionSupport.StateChange += connectionStateChangedHandler;

			try
			{
				// Two separate sessions are used: the target runs the routine, and the session
				// controls it. The id returned by target.Initialize is what the control session
				// attaches to.
				session = new MySqlDebugSession(connectionSupport);
                target = new MySqlTargetSession(connectionSupport, executableName, unitType);
                session.Open();
				target.Open();

				target.ExecutionFinished += new ExecutionFinishedEventHandler(OnDebugFinished);
				target.ExecutionFailed += new ExecutionFinishedEventHandler(OnDebugFailed);

				session.CheckDebugSchema();

				int debugId = target.Initialize();
				session.AttachSession(debugId);
				
				// When Prepare returns false the method stops without reporting a launch, and
				// breakMode stays false.
				if (!target.Prepare())
                {
					return;
                }
			}
			catch (Exception e)
			{
                ProcessError(ErrorType.Engine, e);
                return;
			}

			// SetTimeout multiplies by 1000, giving 100000; Synchronize adds 10 per poll of roughly
			// 10 ms and stops when the count reaches this value, so it waits about 100 seconds.
			session.SetTimeout(100);

			// Break mode is entered before the first Continue() so breakpoints can be bound ahead
			// of execution.
			breakMode = true;
			debugEngine.OnProgramLaunched(this);
		}
		
		/// <summary>
		/// The first call starts execution and waits for the first stop. For StepToCursor it then
		/// immediately continues with that flag so the run goes straight to the target statement.
		/// </summary>
		public void Continue()
		{
			if (statementFlag < 0)
			{
				return;
			}
			
			try
			{
				breakMode = false;
				RuntimeInfo info;
				if (execStart)
				{
					target.Execute();
					execStart = false;
					info = session.Synchronize();
					if (statementFlag == StepToCursor)
					{
						info = session.Continue(statementFlag);
					}
				}
				else
				{
					info = session.Continue(statementFlag);
				}
                // Reason 25 or a termination in the meantime means no break is reported and
                // breakMode stays false.
                if (info.Reason != 25 && !terminated)
                {
					breakMode = true;

					// The stack is reread only when the depth differs from the current frame;
					// otherwise only the statement range of the current frame moves.
					if (currentFrame == null || info.StackDepth != currentFrame.StackDepth)
					{
						RefreshStacks(info.StackDepth);
					}
					((MySqlDocumentContext)currentFrame.DocumentContext).StatementRange = info.ProgramInfo.Range;
					
					// Tell the debug engine we have stopped.
                    BreakReasons reason;
                    string message = string.Empty;
					// Return and Finish both map to Return, and any reason not listed counts as a
					// step.
					switch ((DebugReasons)info.Reason)
					{
						case DebugReasons.Breakpoint:
							reason = BreakReasons.Breakpoint;
							break;
						case DebugReasons.Line:
							reason = BreakReasons.Break;
							break;
						case DebugReasons.Return:
						case DebugReasons.Finish:
							reason = BreakReasons.Return;
							break;
						case DebugReasons.Enter:
							reason = BreakReasons.Call;
							break;
						default:
							reason = BreakReasons.Step;
							break;
					}
					debugEngine.OnProgramBreak(this, reason, message);
					isCausedBreak = false;
				}
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception e)
			{
                ProcessError(ErrorType.Engine, e);
			}
		}

		#endregion
		
		/// <summary>
		/// Termination is reported even when closing the sessions throws.
		/// </summary>
		public void Destroy()
		{
			try
			{
				terminated = true;
				TerminateSessions();
			}
			finally
			{
				debugEngine.OnProgramTerminated(this);
			}
		}

		/// <summary>
		/// Calls outside break mode are ignored. The moniker is split into an object type and a
		/// qualified name; any type other than Procedure, Function or Trigger keeps
		/// UnitType.Unknown. A routine or trigger without debug info throws a DebugException with
		/// an empty message.
		/// </summary>
		public void BindBreakpoint(IBreakpoint breakpoint)
		{
			if (!breakMode)
			{
				return;
			}
			
            BreakpointRequest request = breakpoint.BreakpointRequest;
			UnitType unitType = UnitType.Unknown;
            string[] objInfo = DocumentUtils.SplitMoniker(breakpoint.BreakpointRequest.Document, ((SchemaObjectNameConverter)MySqlNameConverter.Instance).IdentQuote);
            if (objInfo[0].Equals("Procedure"))
            {
                unitType = UnitType.Procedure;
            }
            else if (objInfo[0].Equals("Function"))
            {
                unitType = UnitType.Function;
            }
            else if (objInfo[0].Equals("Trigger"))
            {
                unitType = UnitType.Trigger;
            }
            IDbObject dbObject = connectionSupport.CreateObjectByType(objInfo[1], true, false, objInfo[0]);
            if (dbObject != null)
            {
                if (unitType == UnitType.Function || unitType == UnitType.Procedure)
                {
                    if (!((MySqlProcedure)dbObject).ContainsDebugInfo)
                    {
                        throw new DebugException(string.Empty);
                    }
                }
                else if (unitType == UnitType.Trigger)
                {
                    if (!((MySqlTrigger)dbObject).ContainsDebugInfo)
                    {
                        throw new DebugException(string.Empty);
                    }
                }
            }

			int no = -1;
            try
			{
                string shortName = string.Empty;
                string owner = string.Empty;
                if (objInfo != null)
                {
                    // A one-part name is used as the short name with an empty owner, and a
                    // two-part name reads owner then name; Position.Y is the line and X the
                    // column.
                    string[] names = ((SchemaObjectNameConverter)MySqlNameConverter.Instance).Split(objInfo[1]);
                    shortName = names[0];
                    if (names.Length > 1)
                    {
                        shortName = names[1];
                        owner = names[0];
                    }
                }
                no = session.SetBreakpoint(shortName, owner, NameSpace.None, unitType, request.Position.Y, request.Position.X);
			}
            finally
            {
                ((MySqlBreakpoint)breakpoint).BreakpointNo = no;
			}
		}

		/// <summary>
		/// Outside break mode the server breakpoint and the stored number are both left untouched.
		/// </summary>
		public void UnbindBreakpoint(IBreakpoint breakpoint)
		{
			if (breakMode)
			{
				session.DeleteBreakpoint(((MySqlBreakpoint)breakpoint).BreakpointNo);
				((MySqlBreakpoint)breakpoint).BreakpointNo = -1;
			}
		}

		/// <summary>
		/// frame is the stack depth used to look the watch up; outside break mode the result is an
		/// empty string.
		/// </summary>
		public string EvaluateExpression(string name, int frame)
		{
			if (breakMode)
			{
				return session.GetValue(name, frame);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// The flag is stored in showParameters, which OnDebugFinished checks before showing out
		/// parameters. Only the three exception types below are traced and swallowed; any other
		/// propagates.
		/// </summary>
		private void Terminate(bool withoutRollback)
		{
			showParameters = withoutRollback;
            try
			{
                session.Continue(1100);
			}
            catch (DebugException ex)
            {
                Tracer.WriteException(ex);
            }
            catch (MySqlException ex)
            {
                Tracer.WriteException(ex);
            }
            catch (InvalidOperationException ex)
            {
                Tracer.WriteException(ex);
            }
        }

		public void TerminateSessions()
		{
            // Unsubscribed first so later state changes of the shared connection no longer call
            // Terminate.
            connectionSupport.StateChange -= connectionStateChangedHandler;

            session.Terminate();
            this.target.Terminate();
        }

		private MySqlStackFrame CreateCommonStackFrame(RuntimeInfo info, MySqlDocumentContext document)
		{
			MySqlStackFrame frame = new MySqlStackFrame(document, this, info.StackDepth);
			return frame;
		}
		
		/// <summary>
		/// A linear search that needs name, owner, namespace, unit type and depth to all match; it
		/// returns null when no frame does.
		/// </summary>
		private MySqlStackFrame GetCommonStackFrame(string name, string owner, NameSpace nameSpace, UnitType unitType, int stackDepth)
		{
			foreach (MySqlStackFrame frame in commonStackFrames)
			{
                MySqlDocumentContext context = (MySqlDocumentContext)frame.DocumentContext;
				if (context.UnitName.Equals(name) && context.UnitOwner.Equals(owner) && context.NameSpace.Equals(nameSpace) && context.UnitType.Equals(unitType) && frame.StackDepth == stackDepth)
				{
					return frame;
				}
			}
			return null;
		}

        /// <summary>
        /// A unit with no namespace, name or owner takes the debugged document's moniker as the key
        /// prefix; other units start with their type word. For a procedure on connection Local, the
        /// key reads Procedure:owner.name(Local), with owner and name as formatted by Validate.
        /// </summary>
        private MySqlDocumentContext GetCommonDocument(ProgramInfo programInfo)
        {
            string key = string.Empty;
            if (programInfo.NameSpace == NameSpace.None && programInfo.Name == string.Empty && programInfo.Owner == string.Empty)
            {
                key = document != null ? document.Moniker : string.Empty;
            }
            else
            {
                switch (programInfo.Type)
                {
                    case UnitType.Function:
                        key = "Function";
                        break;
                    case UnitType.Procedure:
                        key = "Procedure";
                        break;
                    case UnitType.Trigger:
                        key = "Trigger";
                        break;
                }
            }
            key += string.Format(":{0}.{1}({2})", ((SchemaObjectNameConverter)MySqlNameConverter.Instance).Validate(programInfo.Owner, MonikerValidateOptions), ((SchemaObjectNameConverter)MySqlNameConverter.Instance).Validate(programInfo.Name, MonikerValidateOptions), connectionSupport.DataConnection.Name);
            MySqlDocumentContext context = new MySqlDocumentContext(programInfo.Name, programInfo.Owner, programInfo.NameSpace, programInfo.Type, key);
            context.StatementRange = programInfo.Range;
            commonDocuments.Add(context);
            return context;
        }

		/// <summary>
		/// Frames are popped outermost first and numbered 1, 2, 3, and so on. The list is then
		/// reversed in place. For three frames, tmp [A,B,C] becomes [C,B,A], so the current frame
		/// is the innermost.
		/// </summary>
		private void RefreshStacks(int startDepth)
		{
			if (breakMode)
			{
				MySqlStackFrame frame = null;
				Stack stackInfo = session.GetCallStack(startDepth);
                frameList.Clear();
				startDepth = 0;
				while (stackInfo.Count > 0)
				{
					startDepth++;
					ProgramInfo info = (ProgramInfo)stackInfo.Pop();
					if ((frame = GetCommonStackFrame(info.Name, info.Owner, info.NameSpace, info.Type, startDepth)) == null)
					{
						frame = new MySqlStackFrame(GetCommonDocument(info), this, startDepth);
						commonStackFrames.Add(frame);
					}
					frameList.Add(frame);
					((MySqlDocumentContext)frame.DocumentContext).StatementRange = info.Range;
				}
                ArrayList tmp = new ArrayList(frameList);
                for (int i = tmp.Count; i > 0; i--)
                {
                    frameList[frameList.Count - i] = tmp[i - 1];
                }
				currentFrame = (MySqlStackFrame)frameList[0];
			}
		}
		
		/// <summary>
		/// Ignored after termination. Non-MySQL errors become interpreter errors only for the
		/// empty-command message and engine errors otherwise. MySQL errors whose message contains
		/// cr_debug_terminated are dropped. Error numbers from 0 to 1570 are reported as
		/// exceptions, and the rest as engine errors.
		/// </summary>
		private void OnDebugFailed(object sender, TargetEventArgs e)
		{
			if (terminated)
			{
				return;
			}
			
			if (e.Exception != null)
			{
				if (!(e.Exception is MySqlException))
				{
					if (e.Exception.Message.Equals(MySqlSR.TargetSession_EmptyCommand))
					{
                        ProcessError(ErrorType.Interpreter, e.Exception);					
						return;
					}
                    ProcessError(ErrorType.Engine, e.Exception);					
						return;
                }
                else
                {
                    MySqlException mye = (MySqlException)e.Exception;
                    if (e.Exception.Message.ToLower().IndexOf("cr_debug_terminated") > 0)
                    {
                        return;
                    }
                    if (mye.Number >= 0 && mye.Number <= 1570)
                    {
                        ProcessError(ErrorType.Exception, e.Exception);
                        return;
                    }
                    ProcessError(ErrorType.Engine, e.Exception);					
				}
			}
		}

		/// <summary>
		/// Skipped once an error has been processed or the run has ended. The order detaches the
		/// control session before the target turns debugging off and commits. Failures in those
		/// steps are only traced, and the sessions are torn down and termination reported either
		/// way.
		/// </summary>
		private void OnDebugFinished(object sender, TargetEventArgs e)
		{
			if (isErrorOccurred || terminated)
			{
				return;
			}

			try
			{
				session.CancelSynchronize();
				session.DetachSession();
				target.DebugOff();
				target.Commit();

				breakMode = false;
				terminated = true;

				if (showParameters && e.ShowParameters)
				{
                    MySqlDebugEngine.Invoke(new ShowParametersInvoker(target.ShowOutParameters));
				}
				
				if (e.DataSet != null)
				{
					ShowData(e.DataSet);
				}
			}
			catch (Exception ex)
			{
                Tracer.WriteException(ex);
			}
			
			TerminateSessions();
			debugEngine.OnProgramTerminated(this);
		}
		
        /// <summary>
        /// isErrorOccurred is set first so a later finish event is ignored. When the run has
        /// already terminated, nothing is reported. Otherwise OnProgramTerminated is always raised
        /// at the end, even for the Exception kind, which also clears isErrorOccurred again.
        /// </summary>
        private void ProcessError(ErrorType errorType, Exception e)
		{
			isErrorOccurred = true;
			if (terminated)
			{
				return;
			}
			try
			{
				switch (errorType)
				{
					case ErrorType.Interpreter:
						terminated = true;
						showParameters = false;
						debugEngine.OnInterpreterError(this, e, document);
						TerminateSessions();
						break;
					case ErrorType.Exception:
						debugEngine.OnException(this, e, null);
                        isErrorOccurred = false;
						break;
					case ErrorType.Engine:
						try
						{
							showParameters = false;
							terminated = true;
							TerminateSessions();
						}
						finally
						{
							debugEngine.OnEngineError(this, e);
						}
						break;
				}
			}
			finally
			{
				debugEngine.OnProgramTerminated(this);
			}
		}

		/// <summary>
		/// When the debugged document cannot show data, a text view of the innermost frame's
		/// document is opened on the UI thread. If that fails too, the data set is not shown.
		/// </summary>
		private void ShowData(DataSet dataSet)
		{
			ConnectedDocument connectedDoc = document as ConnectedDocument;

			if (connectedDoc == null && frameList.Count > 0)
			{
				MySqlStackFrame bottomFrame = (MySqlStackFrame)frameList[0];
				string oldDocument = bottomFrame.DocumentContext.Document;
				CreateDocumentInvoker docInvoker = ServiceManager.Documents.CreateDocument;
				connectedDoc = MySqlDebugEngine.Invoke(docInvoker, oldDocument, bottomFrame.DocumentContext.Provider, ConfigRes.Text, false, null, null) as ConnectedDocument;
			}
			
			if (connectedDoc != null)
			{
				ShowDataEventHandler showData = new ShowDataEventHandler(connectedDoc.ShowData);
                MySqlDebugEngine.Invoke(showData, dataSet);
			}
		}

		/// <summary>
		/// Result 0 saves and recompiles the document before debugging. Result 2 aborts the launch.
		/// Any other answer debugs the routine as currently stored.
		/// </summary>
		private void SaveDocument(IDebugDocument debugDocument)
		{
			string[] buttons = new string[] { SR.SaveButton, GlossaryRes.NoButton, SR.CancelButton };
			int result = ServiceManager.Messages.ShowCustomMessage(null, SR.DebugSaveSuggestion, Application.SafeTopLevelCaptionFormat, buttons, 0, 2, MessageBoxIcon.Information);
			if (result == 0)
			{
				ServiceManager.Documents.SaveDocument(debugDocument, false, null);
				((IDbObjectDocument)debugDocument).Compile(true, false);
				return;
			}
			if (result == 2)
			{
				throw new OperationAbortedException();
			}
		}

		/// <summary>
		/// Losing the shared connection ends the run through Terminate, which does not show out
		/// parameters.
		/// </summary>
		private void ConnectionStateChanged(object sender, EventArgs e)
		{
			if (!connectionSupport.IsOpen)
			{
				Terminate();
			}
		}
		

		#region Delegates
		private delegate IDocument CreateDocumentInvoker(string moniker, Guid provider, string view, bool createNew, IHierarchy hierarchy, INode item);
		private delegate void SaveDocumentInvoker(IDebugDocument document);
		private delegate void ConnectionOpenInvoker();
		#endregion
		
		private enum ErrorType
		{
			Engine,
			Interpreter,
			Exception
		}
	}
	#endregion
}
