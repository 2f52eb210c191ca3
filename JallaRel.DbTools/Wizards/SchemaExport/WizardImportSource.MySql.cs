/*
 * Runs a wizard that restores a database schema from a dump file into a chosen connection. Its
 * pages are a connection page, a progress page and a finish page, each created when the user first
 * moves forward to it. GetNextPage saves the current page's state and validates it before moving
 * on: the file must exist, the connection must open and the transaction must be confirmed. Execute
 * then runs dump.Restore with progress and error handlers attached, writes to the "General" output
 * pane and refreshes the matching connection's hierarchy. The MySQL subclass supplies the dump
 * object and the provider id.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Microsoft.Win32;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	#region SchemaImportWizard

	internal abstract class SchemaImportWizard : IWizard
	{
		#region Fields

		private string fileName;
		private string databaseName;
		private string name = string.Empty;
        private WizardProgressEventHandler handlerProgress;

		protected string caption = SR.SchemaImportWizardCaption;
		private ArrayList pages = new ArrayList(3);
		/// <summary>
		/// -1 means no page is shown yet. The first GetNextPage(null) raises it to 0, which equals
		/// the empty list's Count, so a ConnectionPage is created.
		/// </summary>
		private int pageIndex = -1;
		protected string errorMessage = null;
		/// <summary>
		/// Raised once per error reported by the dump and once per confirmed abort. OutputInit
		/// prints it in the final report.
		/// </summary>
		private int errorCount = 0;
		private bool executed = false;
		/// <summary>
		/// After an IgnoreAll answer, dump_Error ignores later non-fatal errors without asking the
		/// user.
		/// </summary>
		protected bool ignoreAll = false;
		protected Guid provider = Guid.Empty;
		/// <summary>
		/// Stays null in this class. A derived constructor must assign it before any member that
		/// reads dump.ConnectionSupport is used.
		/// </summary>
		protected Dump dump = null;
		private string currentObject = string.Empty;

		/// <summary>
		/// Passed to AskQuestion to allow or refuse a retry answer for a failed statement.
		/// </summary>
		protected bool allowRetry = true;

		public event WizardProgressEventHandler Progress
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
            { 
                this.handlerProgress += value; 
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
            { 
                this.handlerProgress -= value; 
            }
		}
		#endregion

		#region Constructor & destructor

		public SchemaImportWizard()
		{
			// Starts from the folder stored in the registry, or the Personal folder if no value is
			// stored.
			fileName = GetLastFileName();
		}

		public void Dispose()
		{
			// Every page is cast to IDisposable, so each page type added to the list must
			// implement it.
			foreach (IWizardPage page in pages)
			{
				((IDisposable)page).Dispose();
			}
			pages.Clear();
		}

		#endregion

		#region Properties

		public string Caption
		{
			get { return caption; }
		}

		public string Name
		{
			get { return name; }
		}

		public int ErrorCount
		{
			get { return errorCount; }
		}

		public string DatabaseName
		{
			get { return databaseName; }
			set { databaseName = value; }
		}

		public string ConnectionName
		{
			get { return dump.ConnectionSupport.DataConnection.Name; }
			set
			{
				// The connection is switched only when the name differs. If no connection has that
				// name, the dump keeps its previous connection.
				if (value != dump.ConnectionSupport.DataConnection.Name)
				{
					// пройдемся по коллекции соединений
					foreach (IDataConnection connection in ServiceManager.Connections)
					{
						if (connection.Name == value)
						{
							// устанавливаем необходимое соединение
							dump.ConnectionSupport = connection.ConnectionSupport;
							break;
						}
					}
				}
			}
		}

		public string ConnectionDatabase
		{
			get 
			{ 
				// Returns an empty string when the dump has no connection yet.
				if (dump.ConnectionSupport != null)
				{
					return dump.ConnectionSupport.Database; 
				}
                return string.Empty;
			}
		}

		public Guid Provider
		{
			get { return provider; }
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public string ExportErrorMessage
		{
			get { return errorMessage; }
		}

		public bool NeedShowWizard
		{
			get { return true; }
		}

		public virtual bool AllowDatabaseSelection
		{
			get { return true; }
		}
		#endregion

		#region Methods

		public void SetDbObject(DbObject dbObject)
		{
			// A null object, or a subclass that disallows selection, falls back to the current
			// connection and its database. Otherwise the object's Name is used as the database
			// name.
			if ((dbObject == null) || (AllowDatabaseSelection == false))
			{
				dump.ConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				DatabaseName = dump.ConnectionSupport.Database;
				return;
			}
			DatabaseName = dbObject.Name;
			dump.ConnectionSupport = dbObject.ConnectionSupport;
		}

		public string[] GetDatabases(IDataConnection connection)
		{
			if (connection != null)
			{
				return connection.ConnectionSupport.GetDatabaseNames(false);
			}
			return new string[0];			
		}

		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			// сохраняем состояние операции
			if (currentPage != null)
			{
				// State is saved before validation so that ValidateStep checks the file name and
				// connection the user just entered.
				currentPage.SaveState(this);
				if (ValidateStep(currentPage) == false)
				{
					// pageIndex has not been raised yet, so returning null keeps the user on the
					// same page.
					if (currentPage is ConnectionPage)
					{
						((ConnectionPage)currentPage).CanContinue = false;
					}						
					return null;
				}
			}

			IWizardPage page = null;
			
			// имя новой страницы
			if ((++pageIndex) == pages.Count)
			{
				if (currentPage == null)
				{
					page = new ConnectionPage();
				}
				else if (currentPage is ConnectionPage)
				{
					page = new RestoreProgressPage();
				}
				else if (currentPage is RestoreProgressPage)
				{
					page = new BackupFinishPage();
				}

				// проверяем создалась ли страница
				if (page != null)
				{					
					pages.Add(page);
				}
				else
				{
					// No page follows the finish page, so the increment is undone and null is
					// returned.
					pageIndex--;
				}
			}
			else if (pageIndex < pages.Count)
			{
				page = (IWizardPage)pages[pageIndex];
			}
			else
			{
				throw new IndexOutOfRangeException();
			}

			// устанавливаем состояние контола
			if (page != null)
			{
				page.LoadState(this);
			}

			return page;
		}

		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
			}

			IWizardPage page = null;

			// имя новой страницы
			if ((pageIndex > 0) && (pageIndex < pages.Count))
			{
				page = (IWizardPage)pages[--pageIndex];
			}
			else if (pageIndex != 0)
			{
				throw new IndexOutOfRangeException();
			}			

			// устанавливаем состояние контола
			if (page != null)
			{
				page.LoadState(this);
			}
			return page;
		}

		public UISequenceState GetUISequenceState(IWizardPage currentPage)	
		{
			UISequenceStep step = UISequenceStep.Interior;
			string nextButtonText = SR.BackupWizard_NextText;

			if (currentPage is ConnectionPage)
			{
				// The connection page is the first step and needs input. Its Next button starts
				// the restore.
				step = UISequenceStep.First | UISequenceStep.BeforeExecute | UISequenceStep.RequiredInput;
				nextButtonText = SR.RestoreWizard_StartText;
			}
			else if (currentPage is RestoreProgressPage)
			{
				step = UISequenceStep.Interior | UISequenceStep.Progress | UISequenceStep.CanAbort;
			}
			else if (currentPage is BackupFinishPage)
			{
				step = UISequenceStep.Finish;
				nextButtonText = SR.BackupWizard_FinishText;
			}
			UISequenceState state;
			state.Step = step;
			state.NextButtonText = nextButtonText;

			return state;
		}

		public void Execute()
		{
			errorMessage = null;
			// Set before the document check, so any Abort from here on asks for confirmation and
			// calls dump.Abort.
			executed = true;

			// save document if it is opened
			foreach (IDocument document in ServiceManager.Documents)
			{
				if ((document is SqlDocument) && (document.FileName == FileName))
				{
					// An unmodified open document is saved without asking. A modified one is saved
					// only if the user agrees; otherwise the restore is skipped and errorMessage
					// explains why.
					if ((document.Modified == false) || (ServiceManager.Messages.AskQuestion(null, String.Format(SR.BackupWizard_SaveAndProceed, FileName))))
					{
						ServiceManager.Documents.SaveDocument(document, false, null);
					}
					else
					{
						errorMessage = SR.SqlDocument_ExecutionStopped;	
						return;
					}
					break;
				}
			}

			// Clears earlier errors for this file so the list holds only this run's errors.
			ServiceManager.ErrorList.RemoveErrors(FileName);

			try
			{
				// activate output window
				OutputInit(true);

				dump.Database = databaseName;

				// подписываемся на событие получения информации о текущем обрабатываемом объекте
				dump.Progress += new DumpProgressEventHandler(dump_Progress);
				dump.Error += new DumpErrorEventHandler(dump_Error);
				
				dump.Restore(FileName);

				dump.Error -= new DumpErrorEventHandler(dump_Error);
				dump.Progress -= new DumpProgressEventHandler(dump_Progress);

				//creating nodes
				foreach (IDataConnection connection in ServiceManager.Connections)
				{
					// The hierarchy of the connection with the dump's connection name is refreshed
					// so the restored objects appear.
					if (connection.Name == dump.ConnectionSupport.DataConnection.Name)
					{
						connection.ParentHierarchy.StartRefresh(connection);
						break;
					}
				}
			}
			catch (OperationAbortedException oe)
			{
				// An abort is only traced, because Abort has already set errorMessage to
				// SR.UserAbort.
				Tracer.WriteException(oe);
			}
			catch (IOException e)
			{
				errorMessage = e.Message;
			}
			catch (DbToolsException e)
			{
				errorMessage = e.Message;
			}
			finally
			{
				// Runs even after a failure, so the output always ends with a done line.
				OutputInit(false);
			}
		}

		public void Abort()
		{
			// Before Execute has run, abort happens without a question. During a run it needs the
			// user's consent; if the user declines, nothing changes.
			if (executed == false || ServiceManager.Messages.AskQuestionFormatted(null, String.Format(SR.AbortQuestion, SR.Restoring)))
			{
				errorCount++;
				errorMessage = SR.UserAbort;

				if (executed)
				{
					dump.Abort();
				}
			}
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}

		public void OpenSourceFileOnError(ConnectedDocument doc)
		{
			try
			{
				if (doc != null)
				{
					for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
					{
						doc.CreateErrorMarker(ServiceManager.ErrorList[i]);
					}
					doc.Window.Activate();
				}
				else
				{
					// Open file
					DocumentUtils.OpenFile(FileName, Provider, false, null, null);
				}
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null, e);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Saves the specified directory to the registry.
		/// </summary>
		/// <param name="directory">path to directory.</param>
		private void SetLastDirectory(string directory)
		{
			//save to registry
			string path = ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\";
			// CreateSubKey creates the key path under the current user if it is missing, and
			// writes the same value that GetLastFileName reads.
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path);
			if (key != null)
			{
				key.SetValue("DbImportFolder", directory);
				key.Close();
			}
		}

		/// <summary>
		/// Gets the last place where files were opened.
		/// </summary>
		/// <returns></returns>
		private string GetLastFileName()
		{
			//create initial value
            string lastFileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			//get last used folder
			string path = ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\";
			// OpenSubKey returns null when the key is absent, so the Personal folder default is
			// kept.
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
			if (key != null)
			{
				lastFileName = Convert.ToString(key.GetValue("DbImportFolder", lastFileName));
				key.Close();
			}

			return lastFileName;
		}


		/// <summary>
		/// Performs validation on the given page.
		/// </summary>
		/// <param name="page">Validated page</param>
		/// <returns></returns>
		private bool ValidateStep(IWizardPage page)
		{
			//first page
			if (page is ConnectionPage)
			{
				try
				{
					// check path
					if (FileUtils.ValidatePath(ref fileName, null, ValidatePathOptions.FileExists) != ValidatePathResult.Ok)
					{
						ServiceManager.Messages.ShowWarning(null, ErrorsRes.FileNotExists);
						return false;
					}

					//save default path
					SetLastDirectory(Path.GetDirectoryName(fileName));
				}
				catch (ArgumentException e)
				{
					ServiceManager.HandleException(this, new DbToolsException(e.Message, e));
					return false;
				}
				


				// open connection
				try
				{
					// The connection is opened during validation so a failure keeps the user on
					// the connection page instead of failing during Execute.
					dump.ConnectionSupport.Open();
				}
				catch (DbToolsException e)
				{
					ServiceManager.HandleException(this, e);
					return false;
				}

				// Запрос подтверждения на запуск транзакции
				if (SchemaExportWizard.CheckTransaction(dump.ConnectionSupport) == false)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Inits output.
		/// </summary>
		/// <param name="start">if set to <c>true</c> [start].</param>
		private void OutputInit(bool start)
		{
			// activate output window
			if (start)
			{
				ServiceManager.Output.Window.Activate();
				ServiceManager.Output.GetPane("General").ToScroll = true;
				ServiceManager.Output.OutputString("General", String.Format(SR.RestoringOutput, dump.ConnectionSupport.DataConnection.Name));
				ServiceManager.Output.OutputString("General", String.Format(SR.RestoringFile, FileName));
			}
			else
			{
				// After an abort the abort message is printed. The error-count report appears only
				// when errorMessage is null or empty, and the done line is always printed.
				if ((errorMessage != null))
				{
					if (errorMessage == SR.UserAbort)
					{
						ServiceManager.Output.OutputString("General", String.Format(SR.AbortMessage));
					}
				}
				if ((errorMessage == null) || (errorMessage == string.Empty))
				{
					ServiceManager.Output.OutputString("General", String.Format(SR.ReportMessage, errorCount));
				}
				ServiceManager.Output.OutputString("General", SR.DoneMessage, false);
			}
		}

		/// <summary>
		/// Handles the Progress event of the dump control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="JallaRel.DbTools.Data.DumpProgressEventArgs"/> instance containing the event data.</param>
		private void dump_Progress(object sender, DumpProgressEventArgs e)
		{
			// The message names the target database, not the object being processed.
			string message = string.Format(SR.RestoreProgressPage_lbOperations, DatabaseName);

			// An output line is written only when the object changes and is not the database
			// itself, so repeated progress for one object prints once. The progress event is
			// raised on every call.
			if (currentObject != e.ObjectName)
			{
				currentObject = e.ObjectName;
				if (e.ObjectName != DatabaseName)
                {
	                ServiceManager.Output.OutputString("General", message);
                }
			}

			handlerProgress(this, new WizardProgressEventArgs(e.GlobalProgress, message));
			// Restore runs on the calling thread, so DoEvents lets the wizard repaint and handle
			// the Abort button between steps.
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Handles the Error event of the dump.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event data holding the exception and the dialog result.</param>
		private void dump_Error(object sender, DumpErrorEventArgs e)
		{
			errorCount++;
			ServiceManager.Output.OutputString("General", e.Exception.Message, true);
			// A fatal error stops the whole restore at once, without asking the user.
			if (dump.ConnectionSupport.IsFatalError(e.Exception))
			{
				errorMessage = e.Exception.Message;
				ServiceManager.Messages.ShowError(null, e.Exception.Message);
				e.DialogResult = DdlErrorDialogResult.Abort;
				return;
			}

			// An IgnoreAll result already set on the event also becomes sticky for later errors.
			ignoreAll = ignoreAll || (e.DialogResult == DdlErrorDialogResult.IgnoreAll);
			if (ignoreAll)
			{
				e.DialogResult = DdlErrorDialogResult.IgnoreAll;
				return;
			}

			// For other errors the user chooses the result, and AskQuestion may also update
			// errorMessage and ignoreAll.
			e.DialogResult = SchemaExportWizard.AskQuestion(
				e.Exception.Message, 
				ref errorMessage,
				ref ignoreAll,
				allowRetry);
		}
		#endregion
	}

	#endregion

	#region MySqlSchemaImportWizard

	internal class MySqlSchemaImportWizard : SchemaImportWizard
	{
		#region Lyfecycle

		public MySqlSchemaImportWizard()
		{
			// The provider id is used by OpenSourceFileOnError to open the dump file with the
			// MySQL editor.
			provider = typeof(MySqlProviderModule).GUID;
            dump = new MySqlDump();
			// AskQuestion is called with retry disallowed for errors raised by this dump.
			allowRetry = false;
		}

		#endregion

		public override bool AllowDatabaseSelection
		{
			get
			{
				return true;
			}
		}
	} 

	#endregion
}
