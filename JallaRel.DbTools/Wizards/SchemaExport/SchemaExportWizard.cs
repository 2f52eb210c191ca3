/*
 * Runs a multi-page schema export wizard and then the export itself through a Dump object.
 * GetNextPage and GetPrevPage walk a list of page instances, creating each page lazily from the
 * current page's type and the mode flags. Every page saves its state into the wizard before
 * leaving and loads it on arrival. Execute sets the dump's options and mode and attaches progress
 * and error handlers. It then writes to FileName, forwarding progress to the Progress event and
 * letting the user decide on errors. The MySQL subclass supplies the dump, the options page type
 * and the provider; MySqlDataHierarchy resolves the database container.
 */
namespace JallaRel.DbTools.Wizards.SchemaExport
{
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.Data.MySql;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Utils;
	using System.IO;
	using JallaRel.DbTools.App;
	using Microsoft.Win32;
	using MySqlProduct = JallaRel.DbTools.MySql;

	internal abstract class SchemaExportWizard : IWizard
	{	
		public event WizardProgressEventHandler Progress
		{
			add
			{
				lock (this)
				{
					m_progress += value;
				}
			}
			remove
			{
				lock (this)
				{
					m_progress -= value;
				}
			}
		}

		private string m_name = string.Empty;
		private string m_fileName;
		protected string caption = SR.SchemaExportWizardCaption;		
		/// <summary>
		/// Pages in the order they were shown. currentPageIndex -1 means no page yet; the first
		/// GetNextPage moves it to 0.
		/// </summary>
		private ArrayList pageArray = new ArrayList(5);
		private int currentPageIndex = -1;
		/// <summary>
		/// Set by a page (ModePage) when its choices change. RemoveFollowingPages clears it after
		/// dropping the later pages.
		/// </summary>
		private bool recreateFollowingPages = false;
		private string errorMessage = null;
		private bool autoName = true;
		/// <summary>
		/// Once the user accepts an overwrite and the path validates, this becomes false, so the
		/// file is not checked again on later passes.
		/// </summary>
		private bool checkFileName = true;
		private bool dataOnly = false;
		private bool structureOnly = false;
		private bool updateObjectTree = true;
		private bool updateTableTree = true;
		private bool initDataPage = true;
		private bool exportInProgress = false;
		/// <summary>
		/// Kept for the wizard's whole lifetime; Execute does not reset it.
		/// </summary>
		private bool ignoreAll = false;
		private IOptionGroup m_optionGroup;
		private ObjectFilterCollection m_objectsCollection;
		protected bool allowRetry = true;
		private WizardProgressEventHandler m_progress;
		protected Dump dump = null;
		protected string databaseName = string.Empty;
		protected Guid provider = Guid.Empty;
		protected Type optionsPageType = null;
		private bool waitAsyncOperation = false;
		private string lastOutputName = string.Empty;

		protected bool separateOutput = true;

		public SchemaExportWizard()
		{
			m_objectsCollection = new ObjectFilterCollection();
		}

		/// <summary>
		/// Each page is cast to UserControl, so every page added must derive from it.
		/// </summary>
		public void Dispose()
		{
			foreach(IWizardPage page in pageArray)
				((UserControl)page).Dispose();
			pageArray.Clear();
		}

		public bool AutoName
		{
			get
			{
				return autoName;
			}
			set
			{
				autoName = value;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
		}

		public bool ChangeSequence
		{
			get
			{
				return recreateFollowingPages;
			}
			set
			{
				recreateFollowingPages = value;
			}
		}

		public bool CheckFileName
		{
			get
			{
				return checkFileName;
			}
			set
			{
				checkFileName = value;
			}
		}

		/// <summary>
		/// Switches the dump's connection only when a connection with that name exists; an unknown
		/// name leaves the current connection in place.
		/// </summary>
		public string ConnectionName
		{
			get
			{
				return dump.ConnectionSupport.DataConnection.Name;
			}
			set
			{
				if ( value != dump.ConnectionSupport.DataConnection.Name )
				{
					foreach ( IDataConnection connection in ServiceManager.Connections )
						if ( connection.Name == value ) 
						{
							dump.ConnectionSupport = connection.ConnectionSupport;
							break;
						}
				}
			}
		}

		public string DatabaseName
		{
			get
			{
				return databaseName;
			}
			set
			{
				// Sets the database on the dump as well, so dump must already be assigned by the
				// subclass constructor.
				dump.Database = value;
				databaseName = value;
			}
		}

		public bool DataOnly
		{
			get
			{
				return dataOnly;
			}
			set
			{
				dataOnly = value;
			}
		}

		public bool InitDataPage
		{
			get
			{
				return initDataPage;
			}
			set
			{
				initDataPage = value;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public ObjectFilterCollection ObjectsCollection
		{
			get
			{
				return m_objectsCollection;
			}
		}

		public bool StructureOnly
		{
			get
			{
				return structureOnly;
			}
			set
			{
				structureOnly = value;
			}
		}

		public bool UpdateObjectTree
		{
			get
			{
				return updateObjectTree;
			}
			set
			{
				updateObjectTree = value;
			}
		}

		public bool UpdateTableTree
		{
			get
			{
				return updateTableTree;
			}
			set
			{
				updateTableTree = value;
			}
		}

		public bool WaitAsyncOperation
		{
			get
			{
				return waitAsyncOperation;
			}
			set
			{
				waitAsyncOperation = value;
			}
		}

		public string ConnectionDatabase
		{
			get
			{
				if ( dump.ConnectionSupport != null )
					return (((DataConnectionSupport)dump.ConnectionSupport).Database);
				else
					return string.Empty;
			}
		}

		public abstract DataHierarchy CreateDataHierarchy(IDataConnectionSupport connectionSupport,
			string databaseName);

		public Guid Provider
		{
			get
			{
				return provider;
			}
		}

		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		public string ExportErrorMessage
		{
			get
			{
				return errorMessage;
			}
		}

		public bool NeedShowWizard
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Fetched lazily by OptionGroupName on first read; the base class returns an empty name.
		/// </summary>
		public IOptionGroup OptionGroup
		{
			get
			{
				if (m_optionGroup == null)
					m_optionGroup = (OptionGroup)ServiceManager.Options.GetOptionGroup(OptionGroupName);
				
				return m_optionGroup;
			}
			set
			{
				m_optionGroup = value;
			}
		}

		/// <summary>
		/// Kept on the dump rather than in a field, so it also needs dump to be assigned.
		/// </summary>
		public bool ExportAll
		{
			get
			{
				return (dump.ExportAll);
			}
			set
			{
				dump.ExportAll = value;
			}
		}

		public virtual string OptionGroupName
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// With a null object, the current connection and its database are used. The connection is
		/// assigned first because DatabaseName is read from it. Otherwise the object's name is
		/// taken as the database name.
		/// </summary>
		public virtual void SetDbObject(DbObject dbObject)
		{
			if (dbObject == null)
			{
				dump.ConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				DatabaseName = dump.ConnectionSupport.Database;
				return;
			}
			DatabaseName = dbObject.Name;
			dump.ConnectionSupport = dbObject.ConnectionSupport;
		}

		/// <summary>
		/// Saves the current page's state and validates it. If validation fails it returns null and
		/// leaves the index unchanged, so the user stays on that page.
		/// </summary>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				if (!ValidateCurrentPage(currentPage))
					return null;

				if (recreateFollowingPages)
					RemoveFollowingPages(currentPage);
			}

			IWizardPage nextPage = null;
			// Reaching the end of the list means the next page does not exist yet, so it is
			// created from the current page. For example, with DataOnly set and ExportAll off, the
			// order is Connection, Mode, Data, options page, Progress, Finish.
			if (++currentPageIndex == pageArray.Count)
			{
				if (currentPage == null)
					nextPage = new ConnectionPage();
				else if (currentPage is ConnectionPage)
					nextPage = new ModePage();
				else if (currentPage is ModePage)
				{
					if (ExportAll)
						nextPage = (IWizardPage)Activator.CreateInstance(optionsPageType);
					else
					{
						if (StructureOnly)
							nextPage = new ObjectPage();
						else if (DataOnly)
							nextPage = new DataPage();
						else
							nextPage = new ObjectPage();
					}
				}
				else if (currentPage is ObjectPage)
				{
					if (!StructureOnly)
						nextPage = new DataPage();
					else
						nextPage = (IWizardPage)Activator.CreateInstance(optionsPageType);
				}
				else if (currentPage is DataPage)
					nextPage = (IWizardPage)Activator.CreateInstance(optionsPageType);
				else if (currentPage.GetType() == optionsPageType)
					nextPage = new BackupProgressPage();
				else if (currentPage is BackupProgressPage)
					nextPage = new BackupFinishPage();
				// No page follows (for example after BackupFinishPage), so the increment is undone
				// and the index stays on the current page.
				if (nextPage != null)
					pageArray.Add(nextPage);
				else
					currentPageIndex--;
			}
			else if (currentPageIndex < pageArray.Count)
				nextPage = (IWizardPage)pageArray[currentPageIndex];
			else
				throw (new IndexOutOfRangeException());

			if (nextPage != null)
				nextPage.LoadState(this);
			return nextPage;
		}

		/// <summary>
		/// Dropping later pages first means a changed mode rebuilds the forward path. At index 0 it
		/// returns null without throwing; any other out-of-range index throws.
		/// </summary>
		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
				currentPage.SaveState(this);
			IWizardPage prevPage = null;
			if (recreateFollowingPages && (currentPage != null))
				RemoveFollowingPages(currentPage);
			if ((currentPageIndex > 0) && (currentPageIndex < pageArray.Count))
				prevPage = (IWizardPage)(pageArray[--currentPageIndex]);
			else if (currentPageIndex != 0)
				throw (new IndexOutOfRangeException());
			if (prevPage != null)
				prevPage.LoadState(this);
			return prevPage;
		}

		/// <summary>
		/// The options page keeps Interior and adds BeforeExecute, and its Next button reads as
		/// Start. WaitAsyncOperation adds Hold to whatever step was chosen.
		/// </summary>
		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceStep step = UISequenceStep.Interior;
			string nextButtonText = SR.BackupWizard_NextText;
			if (currentPage is ConnectionPage)
				step = UISequenceStep.First;
			else if (currentPage.GetType() == optionsPageType)
			{
				step |= UISequenceStep.BeforeExecute;
				nextButtonText = SR.BackupWizard_StartText;
			}
			else if (currentPage is BackupProgressPage)
				step = UISequenceStep.Progress | UISequenceStep.CanAbort;
			else if (currentPage is BackupFinishPage)
			{
				step = UISequenceStep.Finish;
				nextButtonText = SR.BackupWizard_FinishText;
			}
			if (WaitAsyncOperation)
				step |= UISequenceStep.Hold;

			UISequenceState state;
			state.Step = step;
			state.NextButtonText = nextButtonText;
			return state;
		}

		public virtual string[] GetDatabases(IDataConnection connection)
		{
			return new string[0];
		}

		/// <summary>
		/// An abort exception is logged and swallowed. The finished message is written by the
		/// finally block whether the backup completed or threw.
		/// </summary>
		public void Execute()
		{
			errorMessage = null;
			exportInProgress = true;
			try
			{
				try
				{
					ServiceManager.Output.Window.Activate();
					((Pane)ServiceManager.Output.GetPane("General")).ToScroll = true;
					ServiceManager.Output.OutputString("General",
						String.Format(SR.DatabaseBackupStarted, DatabaseName), true);
					dump.Options = OptionGroup;
					// If both flags were set, dataOnly would take precedence.
					if (dataOnly)
						dump.Mode = DumpMode.Data;
					else if (structureOnly)
						dump.Mode = DumpMode.Metadata;
					else
						dump.Mode = DumpMode.All;
					FileUtils.ClearReadOnlyAttribute(FileName);					
					dump.Progress += new DumpProgressEventHandler(Export_Progress);
					dump.Error += new DumpErrorEventHandler(Dump_Error);
					dump.Backup(FileName, m_objectsCollection);
					dump.Error -= new DumpErrorEventHandler(Dump_Error);
					dump.Progress -= new DumpProgressEventHandler(Export_Progress);
				}
				catch (OperationAbortedException abortException)
				{
					Tracer.WriteException(abortException);
				}
			}
			finally
			{
				ServiceManager.Output.OutputString("General",
					String.Format(SR.DatabaseBackupFinished, DatabaseName), false);
			}
		}

		/// <summary>
		/// Confirmation is asked only while an export is running. Before that, it just records the
		/// user-abort message.
		/// </summary>
		public void Abort()
		{
			if (!exportInProgress || ServiceManager.Messages.AskQuestionFormatted(null,
				String.Format(SR.AbortQuestion, SR.Backuping), new object[0]))
			{
				errorMessage = SR.UserAbort;
				if (exportInProgress)
					dump.Abort();
			}
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}

		/// <summary>
		/// If a SqlDocument with the same file name is already open, it is activated and added to
		/// the recent files; otherwise the file is opened. Exceptions are passed to
		/// HandleException.
		/// </summary>
		public void OpenResultFile()
		{
			try
			{
				IDocument doc = null;
				foreach (IDocument d in ServiceManager.Documents)
					if (d is SqlDocument && d.FileName == FileName)
					{
						doc = d;
						break;
					}
				if (doc == null)
					DocumentUtils.OpenFile(FileName, Provider, false, null, null);
				else
				{
					((IWindow)doc.Window).Activate();
					Startup.mainForm.RecentFiles.AddItem(doc.FileName);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		/// <summary>
		/// Returns true when no transaction is open. Otherwise button 0 commits, button 1 rolls
		/// back and Cancel returns false.
		/// </summary>
		public static bool CheckTransaction(IDataConnectionSupport connectionSupport)
		{
			if (connectionSupport.InTransaction)
			{
				int result = ServiceManager.Messages.ShowCustomMessage(null,
					string.Format(SR.DataConnectionSupport_CommitOnClose,
					connectionSupport.DataConnection.Name),
					Application.SafeTopLevelCaptionFormat,
					new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton},
					0, 2, MessageBoxIcon.Question);
				if (result == 0)
					connectionSupport.Commit();
				else if (result == 1)
					connectionSupport.Rollback();
				else
					return false;
			}

			return true;
		}

		/// <summary>
		/// Button indices depend on allowRetry. With retry, index 2 is Retry and 3 is Ignore All.
		/// Without it, index 2 is Ignore All, which is why button 2 maps to IgnoreAll when
		/// !allowRetry.
		/// </summary>
		public static DdlErrorDialogResult AskQuestion(string exception,
			ref string errorMessage, ref bool ignoreAll, bool allowRetry)
		{
			string[] btnStrings;
			int button;
			if (allowRetry)
				btnStrings = new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton,
					SR.RetryButton, SR.IgnoreAllErrors};
			else
				btnStrings = new string[] {GlossaryRes.YesButton, GlossaryRes.NoButton,
					SR.IgnoreAllErrors};
			button = ServiceManager.Messages.ShowCustomMessage(null, string.Format(SR.ImportError, exception), ServiceManager.Messages.DefaultCaption, btnStrings, 0, 1, MessageBoxIcon.Exclamation);
			if (button == 0)
				return DdlErrorDialogResult.Ignore;
			else if (button == 1)
			{
				errorMessage = exception;
				return DdlErrorDialogResult.Abort;
			}
			else if ((button == 3) || (!allowRetry))
			{
				ignoreAll = true;
				return DdlErrorDialogResult.IgnoreAll;
			}
			else
				return DdlErrorDialogResult.Retry;
		}

		/// <summary>
		/// The operation key gets the table name appended for the "Table Data" group, so each table
		/// counts as a new operation. An output line is written only when the key changes, and an
		/// empty ObjectName counts as continuing. For example, two events for the same table write
		/// one line.
		/// </summary>
		private void Export_Progress(object sender, DumpProgressEventArgs e)
		{
			string objectOperation = GetOutput(e);
			string operations = string.Empty;
			string currentOperation = objectOperation;
			if (e.GroupName == "Table Data")
				currentOperation += e.ObjectName;
			bool exportContinues = lastOutputName == currentOperation ||
				MiscUtils.IsEmpty(e.ObjectName);
			if (!exportContinues)
				lastOutputName = currentOperation;
			if (e.GroupName != "Table Data")
			{
				// we shouldn't output database name
				if (!exportContinues && (e.ObjectName != DatabaseName) &&
					!MiscUtils.IsEmpty(e.GroupName))
					ServiceManager.Output.OutputString("General",
						objectOperation);
				if (separateOutput)
				{
					objectOperation = string.Format(SR.Exporting, e.ObjectName);
				}
			}
			else
			{
				if (!exportContinues)
					ServiceManager.Output.OutputString("General",
						string.Format(SR.BackupProgressPage_lbCurrentOperation,
						e.ObjectName));
				objectOperation = string.Format(SR.BackupProgressPage_lbOperations,
					DatabaseName);
				operations = string.Format(SR.BackupProgressPage_lbCurrentOperation,
					e.ObjectName);
			}
			m_progress(this, new SchemaExportWizardProgressEventArgs(e, objectOperation, operations));
			// Keeps the UI responsive while the backup runs synchronously on this thread.
			Application.DoEvents();
		}

		/// <summary>
		/// Removes every page after the current one. With 6 pages and the current page at index 2,
		/// it removes 6-2-1=3 pages (indices 3..5).
		/// </summary>
		private void RemoveFollowingPages(IWizardPage currentPage)
		{
			int currentIndex = pageArray.IndexOf(currentPage);
			pageArray.RemoveRange(currentIndex + 1, pageArray.Count - currentIndex - 1);
			recreateFollowingPages = false;
		}

		/// <summary>
		/// Only the connection page is validated. The file name is trimmed and an overwrite is
		/// confirmed, then the directory is validated and the folder saved. Finally the connection
		/// is opened and any open transaction is settled.
		/// </summary>
		private bool ValidateCurrentPage(IWizardPage currentPage)
		{
			if ((currentPage is ConnectionPage))
			{
				try
				{
					m_fileName = m_fileName.Trim();
					if (checkFileName && File.Exists(m_fileName))
					{
						// The flag becomes false when the user agrees to replace the file;
						// refusing keeps it true and blocks the step.
						checkFileName = !ServiceManager.Messages.AskQuestionFormatted(null,
							StringsRes.ConfirmFileReplace, new object[] {m_fileName});
						if (checkFileName)
							return false;
					}
					if (checkFileName)
						checkFileName = FileUtils.ValidatePath(ref m_fileName, null,
							ValidatePathOptions.Directory) != ValidatePathResult.Ok;
					if (checkFileName)
						return false;
					SetDirToRegistry(Path.GetDirectoryName(m_fileName));
				}
				catch (ArgumentException ae)
				{
					ServiceManager.HandleException(this, new DbToolsException(ae.Message, ae));
					return false;
				}
				try
				{
					dump.ConnectionSupport.Open();
				}
				catch (DbToolsException ex)
				{
					ServiceManager.HandleException(this, ex);
					return false;
				}
				if (!CheckTransaction(dump.ConnectionSupport))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Stores the last export folder under the product key's Folders subkey in
		/// HKEY_CURRENT_USER. GetDirFromRegistry reads it back and falls back to the Personal
		/// folder.
		/// </summary>
		private void SetDirToRegistry(string path)
		{
			string keyString = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyString);
			if (key != null)
			{
				key.SetValue("DbExportFolder", path);
				key.Close();
			}
		}

		public string GetDirFromRegistry()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string keyString = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyString);
			if (key != null)
			{
				path = Convert.ToString(key.GetValue("DbExportFolder", path));
				key.Close();
			}
			return path;
		}

		/// <summary>
		/// Every error is echoed to the output pane. Fatal errors abort at once with a message.
		/// Otherwise, once ignoreAll is set (by an earlier answer or by the event's own result), it
		/// returns without asking.
		/// </summary>
		private void Dump_Error(object sender, DumpErrorEventArgs e)
		{
			ServiceManager.Output.OutputString("General", e.Exception.Message, true);
			if (dump.ConnectionSupport.IsFatalError(e.Exception))
			{
				errorMessage = e.Exception.Message;
				ServiceManager.Messages.ShowError(null, e.Exception.Message);
				e.DialogResult = DdlErrorDialogResult.Abort;
				return;
			}
			ignoreAll = ignoreAll || (e.DialogResult == DdlErrorDialogResult.IgnoreAll);
			if (ignoreAll)
				return;
			e.DialogResult = AskQuestion(e.Exception.Message, ref errorMessage,
				ref ignoreAll, allowRetry);
		}

		protected abstract string GetOutput(DumpProgressEventArgs e);
	}

	// ***
	// MySql provider
	// ***

	#region MySqlSchemaExportWizard

	internal class MySqlSchemaExportWizard : SchemaExportWizard
	{
		/// <summary>
		/// dump must be created here because the base class's properties use it; the MySqlDump
		/// flags are then set on that instance.
		/// </summary>
		public MySqlSchemaExportWizard()
		{
			provider = typeof(MySqlProduct::MySqlProviderModule).GUID;
			optionsPageType = typeof(OptionPage);
			separateOutput = false;
			allowRetry = false;
			dump = new MySqlDump();
			MySqlDump.IncludeDatabase = true;
			MySqlDump.IncludeDrop = false;
			MySqlDump.IncludeLock = true;
			MySqlDump.GenerateHeader = true;
		}

		public MySqlDump MySqlDump
		{
			get
			{
				return (MySqlDump)dump;
			}
		}

		/// <summary>
		/// A null connection gets the base result, an empty array.
		/// </summary>
		public override string[] GetDatabases(IDataConnection connection)
		{
			if ( connection != null )
				return ((MySqlProduct::MySqlDataConnectionSupport)connection.ConnectionSupport).
					GetDatabaseNames(false);
			else 
				return base.GetDatabases(connection);
		}

		public override DataHierarchy CreateDataHierarchy(IDataConnectionSupport connectionSupport,
			string databaseName)
		{
			return new MySqlDataHierarchy(connectionSupport, databaseName);
		}
		
		protected override string GetOutput(DumpProgressEventArgs e)
		{
			return String.Format(SR.Exporting, e.ObjectName);
		}
	}

	#endregion

	#region MySqlDataHierarchy

	internal class MySqlDataHierarchy : DataHierarchy
	{
		public MySqlDataHierarchy(IDataConnectionSupport connectionSupport, string databaseName) :
			base(connectionSupport, databaseName)
		{
			// The schema type is marked Other when the requested database is not the connection's
			// current one.
			if (((MySqlProduct::MySqlDataConnectionSupport)connectionSupport).Database != databaseName)
				schemaType = SchemaType.Other;
		}

		protected override IContainerObject GetDatabase()
		{
			return ((MySqlProduct::MySqlDataConnectionSupport)connectionSupport).
				GetDatabase(databaseName);
		}
	}

	#endregion
}
