/*
 * Edits and runs a SQL script as a ConnectedDocument with two views: Text for editing and Data for
 * results. The constructor registers both views, always opens the text view, and opens the data
 * view at once only when the ShowDataView option is set. Load reads the file in the system code
 * page, notes whether it began with a byte order mark, rejects text that CanOpenText refuses, and
 * takes the read-only flag from the file. OnSave writes the text back with normalised line ends
 * and, on Save As, moves the parser and executor monikers to the new path. The static SetupUI
 * registers commands whose handlers always act on whichever ConnectedDocument is active, not on a
 * stored instance.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A SQL script document (.sql/.qry file or a new script): the "Text" view edits the script,
	/// Execute runs it (or the selection) on the current connection and the "Data" view shows the
	/// results.
	/// </summary>
	internal class SqlDocument : ConnectedDocument, ISqlDocument
	{
		#region Command names

		public const string CmdExecute = "Execute";
		public const string CmdExecuteSelection = "ExecuteSelection";
		public const string CmdStopExecution = "StopExecution";
		public const string CmdExecutionPlan = "ExecutionPlan";

		#endregion

		/// <summary>
		/// A null or empty view name opens the document in the Text view.
		/// </summary>
		public SqlDocument(IDatabaseProviderObjectFactory factory, string moniker, string view, IHierarchy hierarchy, INode item)
			: base(factory, hierarchy, item, view == null || view.Length == 0 ? ConfigRes.Text : view)
		{
			// For a new script the moniker is the name built by DocumentUtils.GenerateSqlMoniker,
			// as in NewSqlEditor_Execute.
			fileName = moniker;
			Name = Path.GetFileName(moniker);
			views.Add(new DocumentView(ConfigRes.Text, GlossaryRes.Text, ServiceManager.Commands.Contexts[ConfigRes.CodeContext],
				string.Empty, 1300, 1400));
			views.Add(new DocumentView(ConfigRes.Data, GlossaryRes.Data, ServiceManager.Commands.Contexts[ConfigRes.DataContext],
				string.Empty, 1302, 1402));
			OpenTextView();
			// the data view shows from the start when the option asks for it, else with the first results
			if ((bool)ServiceManager.Options.GetValue("ShowDataView"))
			{
				CreateViewControl(views[ConfigRes.Data]);
				views[ConfigRes.Data].Visible = true;
			}
		}

		private void OpenTextView()
		{
			IDocumentView textView = views[ConfigRes.Text];
			// The control is created only once; later calls just show it again.
			if (textView.Control == null)
				CreateViewControl(textView);
			textView.Visible = true;
		}

		#region Properties

		/// <summary>
		/// The script text.
		/// </summary>
		public string Sql
		{
			get { return Text; }
			set { Text = value; }
		}

		public override string Moniker
		{
			get { return fileName; }
		}

		public override int ImageId
		{
			get { return 134; }
		}

		#endregion

		#region Load and save

		/// <summary>
		/// True when the file that was read began with its encoding's preamble; SaveEncoding uses
		/// it to decide whether a UTF-8 save writes a byte order mark.
		/// </summary>
		private bool byteOrderMark;

		private static bool HasPreamble(string fileName, Encoding encoding)
		{
			byte[] preamble = encoding.GetPreamble();
			// A file shorter than the preamble fails the check instead of being compared against
			// unread bytes.
			byte[] start = new byte[preamble.Length];
			using (FileStream stream = File.OpenRead(fileName))
				if (stream.Read(start, 0, start.Length) < start.Length)
					return false;
			for (int i = 0; i < preamble.Length; i++)
				if (start[i] != preamble[i])
					return false;
			return true;
		}

		/// <summary>
		/// The system code page, as files are read; a UTF-8 file keeps (or goes without) its
		/// byte order mark as it was read.
		/// </summary>
		private Encoding SaveEncoding
		{
			get
			{
				Encoding encoding = Encoding.Default;
				// new UTF8Encoding(byteOrderMark) writes a byte order mark only when the loaded
				// file had one; any other code page is used unchanged.
				return encoding.CodePage == Encoding.UTF8.CodePage ? new UTF8Encoding(byteOrderMark) : encoding;
			}
		}

		/// <summary>
		/// Reads the script (system code page, like text documents).
		/// </summary>
		public override bool Load(string fileName)
		{
			try
			{
				string fileText;
				using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
				{
					fileText = reader.ReadToEnd();
					// CurrentEncoding is read after ReadToEnd because StreamReader detects a byte
					// order mark only on its first read. For example, a file that starts with a
					// UTF-8 mark reports UTF-8 with a three-byte preamble, and HasPreamble then
					// confirms the mark.
					byteOrderMark = reader.CurrentEncoding.GetPreamble().Length > 0 && HasPreamble(fileName, reader.CurrentEncoding);
				}
				// Rejected text returns before any field changes, so the document keeps its old
				// file name and contents.
				if (!CanOpenText(fileText))
				{
					ServiceManager.Messages.ShowError(null, SR.SqlDocument_WrongFileFormat);
					return false;
				}
				this.fileName = fileName;
				Name = Path.GetFileName(fileName);
				// loading is raised only around the Text assignment and is always lowered by
				// finally, even if the setter throws.
				loading = true;
				try
				{
					Text = fileText;
				}
				finally
				{
					loading = false;
				}
				isNew = false;
				// Read-only follows the file's attribute and is pushed to the editor when one
				// exists.
				ReadOnly = File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
				if (textEditor != null)
					textEditor.ReadOnly = ReadOnly;
				// Cleared last, after the text has been set, so loading does not leave the
				// document marked as changed.
				Modified = false;
				return true;
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null, e);
				return false;
			}
		}

		public override void OnSave(string fileName)
		{
			// An empty name means saving to the current file.
			if (fileName == null || fileName.Length == 0)
				fileName = this.fileName;
			using (StreamWriter writer = new StreamWriter(fileName, false, SaveEncoding))
				writer.Write(Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
			isNew = false;
			// Save As: the new path is also passed to the syntax parser and the SQL executor, when
			// they exist.
			if (fileName != this.fileName)
			{
				this.fileName = fileName;
				name = Path.GetFileName(fileName);
				SqlSyntaxParser parser = textEditor == null ? null : textEditor.Parser as SqlSyntaxParser;
				if (parser != null)
					parser.DocumentMoniker = fileName;
				if (sqlExecutor != null)
					sqlExecutor.Moniker = fileName;
			}
			Modified = false;
			// Tells the window about the new saved state.
			if (Window != null)
				Window.OnDocumentStateChanged();
		}

		#endregion

		#region Commands

		/// <summary>
		/// Adds the SQL document commands of a provider module: New SQL editor, Execute (the
		/// script or the selection) and Stop.
		/// </summary>
		public static void SetupUI(DatabaseProviderModule module)
		{
			ICommandService commands = ServiceManager.Commands;
			string group = module.Info.CommandGroup;

			// Each command name is ContextPrefix plus the command name, in the module's own group.
			// Execute, Execute Selection and Execution Plan share one status handler, so they are
			// enabled and disabled together.
			ICommand cmd = commands.AddCommand(DatabaseProviderModule.ContextPrefix + CmdExecute, group, ConfigRes.CategoryDatabase,
				SR.ExecuteCmdText, SR.ExecuteCmdToolTip, -1, true, false);
			module.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(Execute_Execute), new CommandHandler(Execute_UpdateStatus));

			cmd = commands.AddCommand(DatabaseProviderModule.ContextPrefix + CmdExecuteSelection, group, ConfigRes.CategoryDatabase,
				SR.ExecuteSelectionCmdText, SR.ExecuteSelectionCmdToolTip, -1, true, false);
			module.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(ExecuteSelection_Execute), new CommandHandler(Execute_UpdateStatus));

			cmd = commands.AddCommand(DatabaseProviderModule.ContextPrefix + CmdStopExecution, group, ConfigRes.CategoryDatabase,
				SR.SqlDocument_StopAttempt, SR.SqlDocument_StopAttempt, -1, true, false);
			module.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(Stop_Execute), new CommandHandler(Stop_UpdateStatus));

			cmd = commands.AddCommand(DatabaseProviderModule.ContextPrefix + CmdExecutionPlan, group, ConfigRes.CategoryDatabase,
				SR.ExecPlanCmdText, SR.ExecPlanCmdToolTip, -1, true, false);
			module.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(Plan_Execute), new CommandHandler(Execute_UpdateStatus));

			// The New SQL Editor command is shared by all modules: only the first module set up
			// adds it and its handler.
			if (commands.FindCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard) == null)
			{
				cmd = commands.AddCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard, ConfigRes.CategoryFile,
					SR.NewSqlEditorCmdText, SR.NewSqlEditorCmdToolTip, -1, true, true);
				module.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(NewSqlEditor_Execute), null);
			}
		}

		private static ConnectedDocument ActiveConnectedDocument
		{
			// Null when there is no document service or the active document is not a
			// ConnectedDocument; the handlers then return and leave status as it was.
			get { return ServiceManager.Documents == null ? null : ServiceManager.Documents.ActiveDocument as ConnectedDocument; }
		}

		private static void Execute_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveConnectedDocument;
			if (document == null)
				return;
			document.ExecuteScript();
			status = CommandStatus.Handled;
		}

		/// <summary>
		/// Runs the selection, or the statement at the caret.
		/// </summary>
		private static void ExecuteSelection_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveConnectedDocument;
			if (document == null)
				return;
			document.ExecuteCurrentStatement();
			status = CommandStatus.Handled;
		}

		private static void Execute_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveConnectedDocument;
			// Enabled only for a connected document that is not already running.
			command.Enabled = document != null && document.ConnectionSupport != null && !document.IsExecuting;
			status = CommandStatus.Handled;
		}

		private static void Plan_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveConnectedDocument;
			if (document == null)
				return;
			document.ShowExecutionPlan();
			status = CommandStatus.Handled;
		}

		private static void Stop_Execute(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveConnectedDocument;
			if (document == null)
				return;
			document.StopExecution();
			status = CommandStatus.Handled;
		}

		private static void Stop_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument document = ActiveConnectedDocument;
			// The opposite of the Execute status: enabled only while a document is running.
			command.Enabled = document != null && document.IsExecuting;
			status = CommandStatus.Handled;
		}

		/// <summary>
		/// Opens a new SQL script for the current connection's provider.
		/// </summary>
		private static void NewSqlEditor_Execute(ICommand command, ref CommandStatus status)
		{
			// Provider choice: the current connection's provider, otherwise the first registered
			// provider, otherwise Guid.Empty.
			Guid provider = Guid.Empty;
			if (ServiceManager.Connections.CurrentConnection != null && ServiceManager.Connections.CurrentConnection.ConnectionSupport != null)
				provider = ServiceManager.Connections.CurrentConnection.ConnectionSupport.Provider;
			else if (ServiceManager.Providers != null && ServiceManager.Providers.Count > 0)
				provider = ServiceManager.Providers[0].Guid;
			IDocument document = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text),
				provider, ConfigRes.Text, true, null, null);
			// A window is created and activated only if a document was made; the command counts as
			// handled either way.
			if (document != null)
			{
				ServiceManager.Windows.CreateDocumentWindow(document);
				document.Window.Activate();
			}
			status = CommandStatus.Handled;
		}

		#endregion
	}
}
