/*
 * Runs a single debug session and keeps the breakpoints and watches across sessions. Launch
 * subscribes to the engine's events, sets starting and asks the engine to launch the target
 * suspended. ProgramLaunched binds every stored breakpoint and releases the program with the
 * chosen first step. ProgramBreak enters break mode, picks the innermost frame and marks its
 * statement. ProgramTerminated and Stop both end in EndSession, which unsubscribes and resets the
 * state. Every change raises StateChanged, on which the tool windows refill and the command status
 * handlers read the new state.
 */
namespace JallaRel.DbTools.Debugging
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// The debugger (module of DebuggerUI): runs one debug session at a time through the debug
	/// engine of the document's provider, keeps the breakpoints of all documents, carries out
	/// the Debug commands and fills the call stack, breakpoints and watches windows.
	/// </summary>
	public class DebuggerModule : CommandTargetHelper, IDebuggerService, IBreakpointService, IModule, IModuleServiceProvider
	{
		#region Fields

		private ModuleInfo info;
		private IDebugEngine engine;
		private IDebugProgram program;
		private DebugTarget target;
		/// <summary>
		/// The step the suspended program is released with once the engine reports the launch;
		/// Restart reuses it.
		/// </summary>
		private StepKind launchStep = StepKind.StepInto;
		/// <summary>
		/// Set only between ProgramBreak and the next Continue or EndSession.
		/// </summary>
		private bool inBreak;
		/// <summary>
		/// Covers the gap after Launch while program is still null, so HasDebugSession is already
		/// true then.
		/// </summary>
		private bool starting;
		private IStackFrame currentFrame;
		/// <summary>
		/// BreakpointEntry objects, at most one per document and line, because AddBreakpoint skips
		/// a line that already has one.
		/// </summary>
		private ArrayList breakpoints = new ArrayList();
		/// <summary>
		/// The temporary request added by Run To Cursor; the next break or EndSession removes it.
		/// </summary>
		private BreakpointRequest cursorBreakpoint;
		/// <summary>
		/// Trimmed expression strings without duplicates, as long as they are added through
		/// AddWatch.
		/// </summary>
		private ArrayList watches = new ArrayList();

		/// <summary>
		/// Handlers are created once so that Launch adds, and EndSession removes, the same delegate
		/// instances.
		/// </summary>
		private DebugProgramEventHandler programBreakHandler;
		private DebugProgramEventHandler programLaunchedHandler;
		private DebugProgramEventHandler programTerminatedHandler;
		private DebugErrorEventHandler errorHandler;

		#endregion

		public DebuggerModule()
		{
			info = DebuggerUI.ModuleInfo;
			programBreakHandler = new DebugProgramEventHandler(Engine_ProgramBreak);
			programLaunchedHandler = new DebugProgramEventHandler(Engine_ProgramLaunched);
			programTerminatedHandler = new DebugProgramEventHandler(Engine_ProgramTerminated);
			errorHandler = new DebugErrorEventHandler(Engine_Error);
		}

		/// <summary>
		/// Raised when the session, the stop or the breakpoints changed; the debugger windows
		/// refresh on it.
		/// </summary>
		public event EventHandler StateChanged;

		#region Properties

		public bool HasDebugSession
		{
			// && binds tighter than ||, so this reads (program != null && !program.Terminated) ||
			// starting. During a launch, program is null and starting is true, so the result is
			// true.
			get { return program != null && !program.Terminated || starting; }
		}

		public bool InBreakMode
		{
			// The inBreak flag alone is not enough, because a terminated program no longer counts
			// as being in break mode.
			get { return HasDebugSession && inBreak; }
		}

		public IBreakpointService Breakpoints
		{
			get { return this; }
		}

		public IDebugProgram Program
		{
			get { return program; }
		}

		public IStackFrame CurrentFrame
		{
			get { return currentFrame; }
			set
			{
				currentFrame = value;
				// Shows the chosen frame's statement, then lets the subscribed windows refresh.
				ShowFrame(currentFrame);
				OnStateChanged();
			}
		}

		/// <summary>
		/// The breakpoint requests (BreakpointRequest) set in documents.
		/// </summary>
		public IList BreakpointRequests
		{
			get
			{
				// A new list is built on every call, so callers may remove breakpoints while they
				// iterate it, as DeleteAllBreakpoints does.
				ArrayList list = new ArrayList();
				foreach (BreakpointEntry entry in breakpoints)
					list.Add(entry.Request);
				return list;
			}
		}

		/// <summary>
		/// The watched expressions (string).
		/// </summary>
		public IList Watches
		{
			// Returns the internal list itself, not a copy.
			get { return watches; }
		}

		#endregion

		#region IDebuggerService

		public bool IsDocumentDebugging(string moniker)
		{
			if (!HasDebugSession || moniker == null)
				return false;
			// The document the session was launched for always counts as debugging.
			if (target != null && target.TargetData is IDocument && ((IDocument)target.TargetData).Moniker == moniker)
				return true;
			if (program != null)
			{
				// Otherwise a frame matches on its exact moniker or on the moniker with the
				// connection removed, e.g. the frame "Procedure:`db`.`p`(c1)" matches the document
				// "Procedure:`db`.`p`".
				foreach (IStackFrame frame in program.CallStack)
				{
					if (frame.DocumentContext != null && (frame.DocumentContext.Document == moniker ||
						StripConnection(frame.DocumentContext.Document) == moniker))
						return true;
				}
			}
			return false;
		}

		public bool TerminateDebugSession(bool ask)
		{
			// With no session there is nothing to stop, so the call counts as success.
			if (!HasDebugSession)
				return true;
			// If the user answers no, the session keeps running and false is returned.
			if (ask && !ServiceManager.Messages.AskQuestion(null, "Stop debugging?"))
				return false;
			Stop();
			return true;
		}

		#endregion

		#region Session

		/// <summary>
		/// Starts debugging the target with the engine; the program stops at the first statement
		/// (StepInto) or at the first breakpoint (StepCursor).
		/// </summary>
		public void Launch(IDebugEngine engine, DebugTarget target, StepKind firstStep)
		{
			// Only one session at a time; this exception reaches the user through Run.
			if (HasDebugSession)
				throw new DebugException("A debug session is already running.");
			this.engine = engine;
			this.target = target;
			this.launchStep = firstStep;
			// Clears break state left over from an earlier session.
			this.inBreak = false;
			this.currentFrame = null;
			// The handlers are attached before LaunchSuspended so that events raised during the
			// launch are not missed.
			engine.ProgramBreak += programBreakHandler;
			engine.ProgramLaunched += programLaunchedHandler;
			engine.ProgramTerminated += programTerminatedHandler;
			engine.EngineError += errorHandler;
			engine.InterpreterError += errorHandler;
			engine.UnhandledException += errorHandler;
			// starting is set before StateChanged so the windows and the command status already
			// see a session while program is still null.
			starting = true;
			ServiceManager.Output.OutputString("Debug", "Debugging started.", true);
			OnStateChanged();
			// The program starts suspended; Engine_ProgramLaunched binds the breakpoints and then
			// releases it.
			engine.LaunchSuspended(target);
		}

		/// <summary>
		/// The debug engine of the provider: the registered service implementing IDebugEngine
		/// found in the provider module's assembly.
		/// </summary>
		private static IDebugEngine FindEngine(Guid provider)
		{
			IModule module = ServiceManager.Modules[provider];
			// If the provider has no loaded module, this assembly's types are searched instead.
			Type[] types = module != null ? module.GetType().Assembly.GetTypes() : typeof(DebuggerModule).Assembly.GetTypes();
			foreach (Type type in types)
			{
				// The first non-abstract registered type implementing IDebugEngine wins, in the
				// order GetTypes returns them.
				if (!type.IsAbstract && typeof(IDebugEngine).IsAssignableFrom(type) && ServiceManager.IsServiceRegistered(type))
				{
					IDebugEngine found = ServiceManager.GetService(type) as IDebugEngine;
					if (found != null)
						return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Starts debugging the active document (a routine document that can be debugged).
		/// </summary>
		private void LaunchActiveDocument(StepKind firstStep)
		{
			ConnectedDocument document = ServiceManager.Documents.ActiveDocument as ConnectedDocument;
			// Does nothing when the active document cannot be debugged; the Run and Step Into
			// status handlers disable those commands in that case.
			if (document == null || !document.CanLaunchDebug)
				return;
			IDebugEngine found = FindEngine(document.Provider);
			// The exception is shown to the user by Run.
			if (found == null)
				throw new DebugException("The provider of the document has no debug engine.");
			Launch(found, new DebugTarget(DebugTargetType.Document, document), firstStep);
		}

		private void Continue(StepKind stepKind)
		{
			// Does nothing unless the program is stopped.
			if (!InBreakMode)
				return;
			// Break state and the statement mark are cleared before resuming, so the windows show
			// the program as running.
			inBreak = false;
			SetStatementMark(currentFrame, Rectangle.Empty);
			OnStateChanged();
			// The step kind is given to the program first, and only then does the engine release
			// it; Engine_ProgramLaunched uses the same two calls.
			program.Continue(stepKind);
			engine.ContinueFromSynchronizePoint();
		}

		/// <summary>
		/// The program of the session; before the launch is reported it is only known to the engine.
		/// </summary>
		private IDebugProgram SessionProgram
		{
			// Before ProgramLaunched arrives only the engine knows the program; this lets Stop
			// destroy a program that is still starting.
			get { return program != null ? program : (engine != null ? engine.Program : null); }
		}

		private void Stop()
		{
			IDebugProgram running = SessionProgram;
			if (running != null && !running.Terminated)
			{
				// A failure to destroy the program is only traced, so EndSession always runs and
				// the module returns to idle.
				try
				{
					engine.DestroyProgram(running);
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
			EndSession();
		}

		private void EndSession()
		{
			// The mark is cleared while currentFrame is still set, because SetStatementMark needs
			// the frame to find its document.
			SetStatementMark(currentFrame, Rectangle.Empty);
			if (engine != null)
			{
				engine.ProgramBreak -= programBreakHandler;
				engine.ProgramLaunched -= programLaunchedHandler;
				engine.ProgramTerminated -= programTerminatedHandler;
				engine.EngineError -= errorHandler;
				engine.InterpreterError -= errorHandler;
				engine.UnhandledException -= errorHandler;
			}
			// Removes the Run To Cursor breakpoint so it does not outlive the session as an
			// ordinary breakpoint.
			if (cursorBreakpoint != null)
				RemoveBreakpoint(cursorBreakpoint);
			cursorBreakpoint = null;
			program = null;
			starting = false;
			inBreak = false;
			currentFrame = null;
			OnStateChanged();
		}

		#endregion

		#region Engine events

		private void Engine_ProgramLaunched(object sender, DebugProgramEventArgs e)
		{
			if (program != null && program != e.Program)
			{
				// The engine reports the end of a run with the launch reason as well.
				if (e.Program.Terminated)
					Engine_ProgramTerminated(sender, e);
				return;
			}
			// A run that has already ended before it was seen ends the session without binding
			// anything.
			if (program == null && e.Program.Terminated)
			{
				EndSession();
				return;
			}
			program = e.Program;
			starting = false;
			// Binding needs a program, so breakpoints set before the launch are bound here.
			foreach (BreakpointEntry entry in breakpoints)
				BindBreakpoint(entry);
			program.Continue(launchStep);
			engine.ContinueFromSynchronizePoint();
			OnStateChanged();
		}

		/// <summary>
		/// A stop can come before any launch event, so program and starting are set here as well.
		/// </summary>
		private void Engine_ProgramBreak(object sender, DebugProgramEventArgs e)
		{
			program = e.Program;
			starting = false;
			inBreak = true;
			// Any stop, wherever it happens, removes the Run To Cursor breakpoint.
			if (cursorBreakpoint != null)
			{
				RemoveBreakpoint(cursorBreakpoint);
				cursorBreakpoint = null;
			}
			// CallStack[0] is the innermost frame; with an empty stack the frame is null, and
			// ShowFrame and Evaluate then do nothing.
			currentFrame = program.CallStack.Count > 0 ? (IStackFrame)program.CallStack[0] : null;
			if (e.Message != null && e.Message.Length > 0)
				ServiceManager.Output.OutputString("Debug", e.Message, true);
			ShowFrame(currentFrame);
			OnStateChanged();
		}

		private void Engine_ProgramTerminated(object sender, DebugProgramEventArgs e)
		{
			// the run a restart stopped reports its end when the new run has begun
			IDebugProgram current = SessionProgram;
			// When no program is known yet, any termination ends the session.
			if (current != null && e.Program != current)
				return;
			ServiceManager.Output.OutputString("Debug", "Debugging finished.", true);
			EndSession();
		}

		private void Engine_Error(object sender, DebugErrorEventArgs e)
		{
			// Errors are reported only; the session state is left unchanged.
			if (e.Exception == null)
				return;
			ServiceManager.Output.OutputString("Debug", e.Exception.Message, true);
			ServiceManager.Messages.ShowError(null, e.Exception);
		}

		#endregion

		#region Frames

		/// <summary>
		/// Opens the document of the frame and marks (selects) its statement.
		/// </summary>
		private void ShowFrame(IStackFrame frame)
		{
			// A frame without a document context has nothing to show.
			if (frame == null || frame.DocumentContext == null)
				return;
			try
			{
				IDocumentContext context = frame.DocumentContext;
				// Lookup order: an open document by exact or stripped moniker, then the database
				// object on the frame's connection, then a new text document named by the frame's
				// moniker.
				IDocument document = FindFrameDocument(context.Document);
				if (document == null)
					document = OpenFrameObject(context.Document);
				if (document == null)
					document = ServiceManager.Documents.CreateDocument(context.Document, context.Provider, ConfigRes.Text, false, null, null);
				if (document == null)
					return;
				// A window is created when needed, because Activate needs one.
				if (document.Window == null)
					ServiceManager.Windows.CreateDocumentWindow(document);
				document.Window.Activate();
				ConnectedDocument connected = document as ConnectedDocument;
				if (connected != null && connected.TextEditor != null)
				{
					// X and Y give the caret's column and line; the same rectangle becomes the
					// selection and the statement mark.
					Rectangle range = context.StatementRange;
					connected.TextEditor.CaretPosition = new Point(range.X, range.Y);
					connected.TextEditor.Selection = range;
					SetStatementMark(frame, range);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// A frame's moniker names the object and its connection: "Procedure:`db`.`p`(connection)";
		/// the object's document is named without the connection part.
		/// </summary>
		private static string StripConnection(string moniker)
		{
			// File-based monikers, and monikers that do not end in ")", come back unchanged.
			if (moniker == null || DocumentUtils.IsDocumentFileBased(moniker) || !moniker.EndsWith(")"))
				return moniker;
			int open = moniker.LastIndexOf('(');
			// Cuts at the last "(": "Procedure:`db`.`p`(c1)" becomes "Procedure:`db`.`p`". A "("
			// at index 0 leaves the moniker unchanged.
			return open > 0 ? moniker.Substring(0, open) : moniker;
		}

		private static string ConnectionOf(string moniker)
		{
			if (moniker == null || !moniker.EndsWith(")"))
				return null;
			int open = moniker.LastIndexOf('(');
			// Takes the text between the last "(" and the final ")": for "X(conn)", open is 1 and
			// the result is Substring(2, 4), which is "conn".
			return open > 0 ? moniker.Substring(open + 1, moniker.Length - open - 2) : null;
		}

		private static IDocument FindFrameDocument(string moniker)
		{
			IDocument document = ServiceManager.Documents.FindDocument(moniker);
			if (document == null)
				document = ServiceManager.Documents.FindDocument(StripConnection(moniker));
			return document;
		}

		/// <summary>
		/// Opens the text of the routine a frame stands in, found on the frame's connection.
		/// </summary>
		private static IDocument OpenFrameObject(string moniker)
		{
			// File-based monikers are not looked up on a connection.
			string[] parts = DocumentUtils.IsDocumentFileBased(moniker) ? null : DocumentUtils.SplitMoniker(StripConnection(moniker), '`');
			string connectionName = ConnectionOf(moniker);
			if (parts == null || connectionName == null)
				return null;
			foreach (IDataConnection connection in ServiceManager.Connections)
			{
				// The connection is matched on its exact name as written inside the parentheses.
				if (connection.Name != connectionName || connection.ConnectionSupport == null)
					continue;
				IDbObject dbObject = connection.ConnectionSupport.DescribeDatabaseObject(parts[1], false, parts[0]);
				// Only the first matching connection is tried; a null result makes ShowFrame fall
				// back to a new text document.
				return dbObject == null ? null : DocumentUtils.ShowDocument((IDbObjectNode)null, dbObject);
			}
			return null;
		}

		/// <summary>
		/// Rectangle.Empty clears the mark, which is how Continue and EndSession use it; the mark
		/// is set only in editors that implement IBreakpointMarkers.
		/// </summary>
		private static void SetStatementMark(IStackFrame frame, Rectangle range)
		{
			if (frame == null || frame.DocumentContext == null)
				return;
			ConnectedDocument document = FindFrameDocument(frame.DocumentContext.Document) as ConnectedDocument;
			if (document != null && document.TextEditor is IBreakpointMarkers)
				((IBreakpointMarkers)document.TextEditor).SetCurrentStatement(range);
		}

		/// <summary>
		/// The value of the expression in the current frame, or the error text.
		/// </summary>
		public string Evaluate(string expression)
		{
			// Returns an empty string outside break mode or when no frame is selected.
			if (!InBreakMode || currentFrame == null)
				return string.Empty;
			string value;
			// The frame writes the value or the error text into the out parameter.
			currentFrame.EvaluateExpression(expression, out value);
			return value;
		}

		public void AddWatch(string expression)
		{
			// Blank expressions are ignored; trimming makes " x " and "x" the same watch.
			if (expression == null || expression.Trim().Length == 0)
				return;
			expression = expression.Trim();
			if (!watches.Contains(expression))
				watches.Add(expression);
			// StateChanged is raised even when the expression was already watched.
			OnStateChanged();
		}

		public void RemoveWatch(string expression)
		{
			// Matches the exact string; if it is absent, nothing is removed, but StateChanged is
			// still raised.
			watches.Remove(expression);
			OnStateChanged();
		}

		#endregion

		#region Breakpoints

		/// <summary>
		/// Pairs a request with the engine breakpoint made from it; Breakpoint stays null until
		/// BindBreakpoint succeeds.
		/// </summary>
		private class BreakpointEntry
		{
			public BreakpointRequest Request;
			public IBreakpoint Breakpoint;

			public BreakpointEntry(BreakpointRequest request)
			{
				Request = request;
			}
		}

		private BreakpointEntry FindEntry(string document, int line)
		{
			foreach (BreakpointEntry entry in breakpoints)
			{
				// Only the document and line are compared, so requests at (5,3) and (0,3) count as
				// the same breakpoint.
				if (entry.Request.Document == document && entry.Request.Position.Y == line)
					return entry;
			}
			return null;
		}

		private void BindBreakpoint(BreakpointEntry entry)
		{
			// With no running program this does nothing; the entry is bound in
			// Engine_ProgramLaunched.
			if (engine == null || program == null)
				return;
			try
			{
				entry.Breakpoint = engine.CreateBreakpoint(entry.Request);
				engine.BindBreakpoint(entry.Breakpoint);
			}
			catch (Exception ex)
			{
				// Failures only go to the Debug output; the entry stays in the list.
				ServiceManager.Output.OutputString("Debug", ex.Message, true);
			}
		}

		/// <summary>
		/// Sets a breakpoint at the line of the document, or removes the one there.
		/// </summary>
		public void ToggleBreakpoint(string document, Point position)
		{
			// Lookup is by line, so a click anywhere on a line that has a breakpoint removes it.
			BreakpointEntry entry = FindEntry(document, position.Y);
			if (entry != null)
				RemoveBreakpoint(entry.Request);
			else
				AddBreakpoint(new BreakpointRequest(document, position));
		}

		public void AddBreakpoint(BreakpointRequest request)
		{
			// A second request for the same line is ignored.
			if (FindEntry(request.Document, request.Position.Y) != null)
				return;
			BreakpointEntry entry = new BreakpointEntry(request);
			breakpoints.Add(entry);
			// It is bound at once only in break mode; otherwise it is bound at the next launch.
			if (InBreakMode)
				BindBreakpoint(entry);
			UpdateMarkers(request.Document);
			OnStateChanged();
		}

		public void RemoveBreakpoint(BreakpointRequest request)
		{
			// Found by document and line, so any request naming that line removes it.
			BreakpointEntry entry = FindEntry(request.Document, request.Position.Y);
			if (entry == null)
				return;
			// The entry is removed even when unbinding fails.
			breakpoints.Remove(entry);
			if (entry.Breakpoint != null && engine != null)
			{
				try
				{
					engine.UnbindBreakpoint(entry.Breakpoint);
				}
				catch (Exception ex)
				{
					ServiceManager.Output.OutputString("Debug", ex.Message, true);
				}
			}
			UpdateMarkers(request.Document);
			OnStateChanged();
		}

		public void DeleteAllBreakpoints()
		{
			// BreakpointRequests returns a copy, so removing entries inside this loop is allowed.
			foreach (BreakpointRequest request in BreakpointRequests)
				RemoveBreakpoint(request);
		}

		private void UpdateMarkers(string moniker)
		{
			ConnectedDocument document = ServiceManager.Documents.FindDocument(moniker) as ConnectedDocument;
			if (document != null && document.TextEditor != null)
				CreateMarkers(document.TextEditor, document);
		}

		/// <summary>
		/// Shows the breakpoint lines of the document in its editor.
		/// </summary>
		public void CreateMarkers(ITextEditor textEditor, IDocument document)
		{
			// Editors without IBreakpointMarkers get no markers.
			IBreakpointMarkers markers = textEditor as IBreakpointMarkers;
			if (markers == null || document == null)
				return;
			ArrayList lines = new ArrayList();
			foreach (BreakpointEntry entry in breakpoints)
			{
				if (entry.Request.Document == document.Moniker)
					lines.Add(entry.Request.Position.Y);
			}
			// The whole set of the document's zero-based lines is passed on every call.
			markers.SetBreakpointLines((int[])lines.ToArray(typeof(int)));
		}

		#endregion

		#region IModule

		public ModuleInfo Info
		{
			get { return info; }
		}

		public void SetupUI()
		{
			// DebuggerUI.SetupUI adds the debug commands, bars and windows at startup.
		}

		public void Attach()
		{
			// Each command is paired with an execute handler and a status handler. Step Into
			// shares Run's status because it can also start a session.
			string group = ConfigRes.GroupDebugger;
			RegisterCommandHandlers(ConfigRes.CmdDebugRun, group, new CommandHandler(Run_Execute), new CommandHandler(Run_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugStepInto, group, new CommandHandler(StepInto_Execute), new CommandHandler(Run_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugStepOver, group, new CommandHandler(StepOver_Execute), new CommandHandler(Break_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugStepOut, group, new CommandHandler(StepOut_Execute), new CommandHandler(Break_Status));
			RegisterCommandHandlers(ConfigRes.CmdRunToCursor, group, new CommandHandler(RunToCursor_Execute), new CommandHandler(RunToCursor_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugBreak, group, new CommandHandler(Break_Execute), new CommandHandler(CauseBreak_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugStop, group, new CommandHandler(Stop_Execute), new CommandHandler(Session_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugRestart, group, new CommandHandler(Restart_Execute), new CommandHandler(Session_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugToggleBreakpoint, group, new CommandHandler(ToggleBreakpoint_Execute), new CommandHandler(Editor_Status));
			RegisterCommandHandlers(ConfigRes.CmdInsertBreakpoint, group, new CommandHandler(InsertBreakpoint_Execute), new CommandHandler(Editor_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugDeleteBreakpoints, group, new CommandHandler(DeleteBreakpoints_Execute), new CommandHandler(HasBreakpoints_Status));
			RegisterCommandHandlers(ConfigRes.CmdAddWatch, group, new CommandHandler(AddWatch_Execute), new CommandHandler(Editor_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugCallStack, group, new CommandHandler(ShowWindow_Execute), new CommandHandler(Window_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugBreakpoints, group, new CommandHandler(ShowWindow_Execute), new CommandHandler(Window_Status));
			RegisterCommandHandlers(ConfigRes.CmdDebugWatches, group, new CommandHandler(ShowWindow_Execute), new CommandHandler(Window_Status));
		}

		public void Detach()
		{
			// Ends a running session without asking.
			if (HasDebugSession)
				Stop();
		}

		public IToolWindowControl CreateToolWindowControl(string id)
		{
			// Each call creates a new control; an unknown id gives null.
			if (id == ConfigRes.CallStackWindowId)
				return new CallStackControl(this);
			if (id == ConfigRes.BreakpointsWindowId)
				return new BreakpointsControl(this);
			if (id == ConfigRes.WatchesWindowId)
				return new WatchesControl(this);
			return null;
		}

		#endregion

		#region IModuleServiceProvider

		public void PublishServices()
		{
			// Registers this module only when no IDebuggerService is loaded, so an existing one is
			// kept.
			if (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
				ServiceManager.AddService(typeof(IDebuggerService), this);
		}

		public object GetService(Guid serviceId)
		{
			// Services are matched by the type's GUID; only IDebuggerService is provided.
			return serviceId == typeof(IDebuggerService).GUID ? this : null;
		}

		public object GetService(Type serviceType)
		{
			return GetService(serviceType.GUID);
		}

		#endregion

		#region Command handlers

		private delegate void DebugAction();

		/// <summary>
		/// OperationAbortedException is swallowed silently; any other exception is shown as an
		/// error, so no command handler throws.
		/// </summary>
		private static void Run(DebugAction action)
		{
			try
			{
				action();
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private static ConnectedDocument ActiveEditorDocument
		{
			get
			{
				ConnectedDocument document = ServiceManager.Documents.ActiveDocument as ConnectedDocument;
				// Null unless the active document is a ConnectedDocument with a text editor.
				return document != null && document.TextEditor != null ? document : null;
			}
		}

		private void Run_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate
			{
				// In break mode this runs on (StepCursor); with no session it launches; while a
				// program runs unstopped it does nothing.
				if (InBreakMode)
					Continue(StepKind.StepCursor);
				else if (!HasDebugSession)
					LaunchActiveDocument(StepKind.StepCursor);
			});
			status = CommandStatus.Handled;
		}

		private void StepInto_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate
			{
				if (InBreakMode)
					Continue(StepKind.StepInto);
				else if (!HasDebugSession)
					LaunchActiveDocument(StepKind.StepInto);
			});
			status = CommandStatus.Handled;
		}

		private void StepOver_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate { Continue(StepKind.StepOver); });
			status = CommandStatus.Handled;
		}

		private void StepOut_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate { Continue(StepKind.StepReturn); });
			status = CommandStatus.Handled;
		}

		/// <summary>
		/// Runs to the caret line: a breakpoint there that is removed at the next stop.
		/// </summary>
		private void RunToCursor_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate
			{
				ConnectedDocument document = ActiveEditorDocument;
				if (document == null)
					return;
				Point caret = document.TextEditor.CaretPosition;
				// A temporary breakpoint is added only if the caret line has none, so an existing
				// user breakpoint is never removed at the next stop.
				if (FindEntry(document.Moniker, caret.Y) == null)
				{
					cursorBreakpoint = new BreakpointRequest(document.Moniker, caret);
					AddBreakpoint(cursorBreakpoint);
				}
				if (InBreakMode)
					Continue(StepKind.StepCursor);
				else if (!HasDebugSession)
					LaunchActiveDocument(StepKind.StepCursor);
			});
			status = CommandStatus.Handled;
		}

		private void Break_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate
			{
				// Breaks only a running program that is not stopped and that supports it; the same
				// checks drive CauseBreak_Status.
				if (program != null && !inBreak && program.CanBreak)
					program.CauseBreak();
			});
			status = CommandStatus.Handled;
		}

		private void Stop_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate { Stop(); });
			status = CommandStatus.Handled;
		}

		private void Restart_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate
			{
				// The engine, target and first step are captured, then the session is stopped and
				// launched again with them. Before any launch, engine and target are null and only
				// Stop runs.
				IDebugEngine lastEngine = engine;
				DebugTarget lastTarget = target;
				StepKind lastStep = launchStep;
				Stop();
				if (lastEngine != null && lastTarget != null)
					Launch(lastEngine, lastTarget, lastStep);
			});
			status = CommandStatus.Handled;
		}

		private void ToggleBreakpoint_Execute(ICommand command, ref CommandStatus status)
		{
			// The document is read outside Run, so an exception there is not caught by Run.
			ConnectedDocument document = ActiveEditorDocument;
			if (document != null)
				Run(delegate { ToggleBreakpoint(document.Moniker, document.TextEditor.CaretPosition); });
			status = CommandStatus.Handled;
		}

		private void InsertBreakpoint_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveEditorDocument;
			if (document != null)
				Run(delegate { AddBreakpoint(new BreakpointRequest(document.Moniker, document.TextEditor.CaretPosition)); });
			status = CommandStatus.Handled;
		}

		private void DeleteBreakpoints_Execute(ICommand command, ref CommandStatus status)
		{
			Run(delegate { DeleteAllBreakpoints(); });
			status = CommandStatus.Handled;
		}

		private void AddWatch_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveEditorDocument;
			// With no editor document it returns without marking the command Handled.
			if (document == null)
				return;
			// The selection is used when it is not blank; otherwise the word at the caret.
			string expression = document.TextEditor.SelectedText;
			if (expression == null || expression.Trim().Length == 0)
				expression = document.TextEditor.GetCurrentWord();
			AddWatch(expression);
			IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.WatchesWindowId);
			if (window != null)
				window.Activate();
			status = CommandStatus.Handled;
		}

		private void ShowWindow_Execute(ICommand command, ref CommandStatus status)
		{
			// The command name picks the window; any name other than the first two opens the
			// watches window.
			string id = command.Name == ConfigRes.CmdDebugCallStack ? ConfigRes.CallStackWindowId :
				command.Name == ConfigRes.CmdDebugBreakpoints ? ConfigRes.BreakpointsWindowId : ConfigRes.WatchesWindowId;
			IToolWindow window = ServiceManager.Windows.FindToolWindow(id);
			if (window != null)
				window.Activate();
			status = CommandStatus.Handled;
		}

		private void Run_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			ConnectedDocument document = ServiceManager.Documents.ActiveDocument as ConnectedDocument;
			// Enabled in break mode, or when idle with a debuggable active document.
			command.Enabled = InBreakMode || (!HasDebugSession && document != null && document.CanLaunchDebug);
		}

		private void RunToCursor_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			ConnectedDocument document = ActiveEditorDocument;
			// An editor document is required even in break mode, because the caret gives the
			// target line.
			command.Enabled = document != null && (InBreakMode || (!HasDebugSession && document.CanLaunchDebug));
		}

		private void Break_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			command.Enabled = InBreakMode;
		}

		private void CauseBreak_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			// Mirrors the checks in Break_Execute.
			command.Enabled = HasDebugSession && !inBreak && program != null && program.CanBreak;
		}

		private void Session_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			command.Enabled = HasDebugSession;
		}

		private void Window_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = command.Enabled = true;
		}

		private void Editor_Status(ICommand command, ref CommandStatus status)
		{
			command.Visible = true;
			command.Enabled = ActiveEditorDocument != null;
		}

		private void HasBreakpoints_Status(ICommand command, ref CommandStatus status)
		{
			command.Enabled = breakpoints.Count > 0;
		}

		#endregion

		private void OnStateChanged()
		{
			// Subscribers run synchronously in this call; with none, nothing happens.
			if (StateChanged != null)
				StateChanged(this, EventArgs.Empty);
		}
	}
}
