/*
 * Adds a toolbar for stored code and its three commands: Compile, Compile Debug and Execute.
 * SetupUI attaches the bar to whichever of the code and code-object contexts exist. It adds each
 * command in GroupStoredCode and registers its handlers on the target. Both compile commands run
 * through Compile(bool), while Execute starts the active connected document's execution. Whether
 * the commands are enabled depends on IsStoredCode and, for the debug build, on the debugger
 * state.
 */
using System;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The tool bar of stored code (routine and trigger documents, code context): compile,
	/// compile with debug information and execute. The commands act on the active object
	/// document.
	/// </summary>
	internal sealed class StoredCodeCommandBar
	{
		public const string GroupStoredCode = "StoredCodeGroup";
		public const string StoredCodeBar = "StoredCodeBar";
		public const string CmdCompile = "Compile";
		public const string CmdCompileDebug = "CompileDebug";
		public const string CmdExecute = "ExecuteStoredCode";

		private StoredCodeCommandBar()
		{
		}

		public static void SetupUI(ICommandTarget target)
		{
			ICommandService commands = ServiceManager.Commands;
			ICommandBar bar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, StoredCodeBar, GlossaryRes.Procedure);
			// A context that is not registered is skipped, so the bar appears only in the contexts
			// that exist.
			foreach (string contextName in new string[] { ConfigRes.CodeContext, ConfigRes.CodeObjectContext })
			{
				ICommandBarContext context = commands.Contexts[contextName];
				if (context != null)
				{
					context.CommandBars.Add(bar);
					context.ToolsBarsLayout.Add(bar);
				}
			}

			ICommand cmd = commands.AddCommand(CmdCompile, GroupStoredCode, ConfigRes.CategoryDatabase, "Compile", "Compiles the object", -1, true, false);
			bar.AddControl(cmd, false);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(Compile_Execute), new CommandHandler(Compile_Status));

			cmd = commands.AddCommand(CmdCompileDebug, GroupStoredCode, ConfigRes.CategoryDatabase, SR.CompileDebugCmdText, SR.CompileDebugCmdToolTip, -1, true, false);
			bar.AddControl(cmd, false);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(CompileDebug_Execute), new CommandHandler(CompileDebug_Status));

			cmd = commands.AddCommand(CmdExecute, GroupStoredCode, ConfigRes.CategoryDatabase, SR.ExecuteCmdText, SR.ExecuteCmdToolTip, -1, true, false);
			bar.AddControl(cmd, true);
			// Execute uses Compile_Status, so it is enabled only for stored code, even though
			// Execute_Execute itself accepts any ConnectedDocument.
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(Execute_Execute), new CommandHandler(Compile_Status));
		}

		private static IDbObjectDocument ActiveObjectDocument
		{
			get { return ServiceManager.Documents.ActiveDocument as IDbObjectDocument; }
		}

		private static bool IsStoredCode(IDbObjectDocument document)
		{
			// A null document, or a document without a DbObject, is never stored code. The type
			// test is an exact, case-sensitive match against three names.
			if (document == null || document.DbObject == null)
				return false;
			string type = document.DbObject.ObjectType;
			return type == "Procedure" || type == "Function" || type == "Trigger";
		}

		/// <summary>
		/// Swallowing OperationAbortedException means an abort ends silently, while any other
		/// failure is shown to the user.
		/// </summary>
		private static void Compile(bool debug)
		{
			IDbObjectDocument document = ActiveObjectDocument;
			if (!IsStoredCode(document))
				return;
			try
			{
				document.Compile(debug, true);
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private static void Compile_Execute(ICommand command, ref CommandStatus status)
		{
			Compile(false);
		}

		private static void CompileDebug_Execute(ICommand command, ref CommandStatus status)
		{
			Compile(true);
		}

		/// <summary>
		/// Runs the routine (or shows the object's data) as the document's own execution does.
		/// </summary>
		private static void Execute_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ServiceManager.Documents.ActiveDocument as ConnectedDocument;
			if (document == null)
				return;
			try
			{
				document.StartExecution();
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private static void Compile_Status(ICommand command, ref CommandStatus status)
		{
			command.Enabled = IsStoredCode(ActiveObjectDocument);
		}

		/// <summary>
		/// Debug information needs a document whose object can be debugged and no running debug
		/// session.
		/// </summary>
		private static void CompileDebug_Status(ICommand command, ref CommandStatus status)
		{
			IDbObjectDocument document = ActiveObjectDocument;
			// The service check short-circuits, so ServiceManager.Debugger is read only when the
			// debugger service is loaded.
			bool debugging = ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) && ServiceManager.Debugger.HasDebugSession;
			// A document that is not a ConnectedDocument passes the debuggable test, so it needs
			// only to be stored code while no session runs.
			command.Enabled = IsStoredCode(document) && !debugging &&
				(!(document is ConnectedDocument) || ((ConnectedDocument)document).Debuggable);
		}
	}
}
