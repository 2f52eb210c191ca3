namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	using System;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using System.Collections;

	using JallaRel.DbTools;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Projects;

	/// <summary>
	/// Create project wizard class
	/// </summary>
	internal class ProjectWizard: IWizard
	{
		#region fields
		/// <summary>
		/// rempresents state
		/// </summary>
		public event WizardProgressEventHandler Progress;
		/// <summary>
		/// pages collection
		/// </summary>
		private ArrayList pageList = new ArrayList();
		/// <summary>
		/// cursor ptr in <see cref="pageList"/>
		/// </summary>
		private int cursoredPage = -1;

		/// <summary>
		/// name validation failed flag
		/// </summary>
		private bool nameValidationFailed = false;
		/// <summary>
		/// generated project
		/// </summary>
		private IProject project;
		/// <summary>
		/// create folder for object types 
		/// </summary>
		private bool createFoldersForObjectTypes;
		/// <summary>
		/// object directories names
		/// </summary>
		protected Hashtable objectDirectories = null;
		/// <summary>
		/// project folders by object type
		/// </summary>
		private Hashtable subDirectories;
		/// <summary>
		/// when source page state has changed
		/// </summary>
		private bool scriptGenerationParamsChanged = false;
		/// <summary>
		/// script generator
		/// </summary>
		private IDdlGenerator generator;
		/// <summary>
		/// update tree when project changed
		/// </summary>
		private bool updateObjectTree = false;
		/// <summary>
		/// wait for async operation flag
		/// </summary>
		private bool waitAsyncOperation = false;
		/// <summary>
		/// clear database before deployment flag
		/// </summary>
		private bool clearDatabaseBeforeDeployment = false;
		/// <summary>
		/// true if an import project
		/// </summary>
		private bool import = false;
		/// <summary>
		/// single script generation flag
		/// </summary>
		private bool importIntoSingleScript = false;
		/// <summary>
		/// true if the DDL options page is hidden
		/// </summary>
		protected bool hideOptionsPage = false;
		/// <summary>
		/// create folders on disk
		/// </summary>
		private bool createFoldersOnDisk = false;
		/// <summary>
		/// wizard-generated database name
		/// </summary>
		private string databaseName = string.Empty;
		/// <summary>
		/// used file names (filter)
		/// </summary>
		protected ArrayList usedFileNames = new ArrayList();
		/// <summary>
		/// quote identifiers flag
		/// </summary>
		private bool quoteIdentifier = false;
		/// <summary>
		/// objects filter
		/// </summary>
		private ObjectFilterCollection objectsCollection = null;
		/// <summary>
		/// successfully executed flag
		/// </summary>
		private bool success = false;
		/// <summary>
		/// import database name
		/// </summary>
		private string importDatabase;
		/// <summary>
		/// objects count
		/// </summary>
		protected int objectsCount = 0;
		/// <summary>
		/// abort flag
		/// </summary>
		private bool aborted = false;
		/// <summary>
		/// provider guid
		/// </summary>
		private Guid provider;
		/// <summary>
		/// import Connection
		/// </summary>
		protected IDataConnection importConnection;
		/// <summary>
		/// case used in identifiers
		/// </summary>
		private string identifierCase = null;
		/// <summary>
		/// option group name
		/// </summary>
		protected string optionGroupName;
		/// <summary>
		/// option group instance
		/// </summary>
		private IOptionGroup optionGroup;
		#endregion fields

		/// <summary>
		/// Constructor
		/// </summary>
		protected ProjectWizard(Guid providerId)
		{
			// The project is created when the wizard is built, so Project and ProjectConnection
			// can be used from the first page on.
			this.provider = providerId;
			project = ServiceManager.ProjectManager.CreateProject(providerId);
			objectsCollection = new ObjectFilterCollection();
		}

		/// <summary>
		/// Releases the resources
		/// </summary>
		public void Dispose()
		{
			// Every cached page is cast to Control, so each page object must be a Windows Forms
			// control.
			foreach (IWizardPage page in pageList)
			{
				((Control)page).Dispose();
			}
			pageList.Clear();
		}

		#region IWizard implementation
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.IWizard.Caption"></seealso>
		/// </summary>
		public string Caption
		{
			get { return SR.ProjectWizard_Caption; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.IWizard.Name"></seealso>
		/// </summary>
		public string Name
		{
			get { return SR.ProjectWizard_Name; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.IWizard.NeedShowWizard"></seealso>
		/// </summary>
		public bool NeedShowWizard
		{
			get { return true; }
		}
		#endregion IWizard implementation

		#region IProjectWizard properties
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.UpdateObjectTree"/>
		/// </summary>
		public bool UpdateObjectTree
		{
			set { updateObjectTree = value; }
			get	{	return updateObjectTree; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.WaitAsyncOperation"/>
		/// </summary>
		public bool WaitAsyncOperation
		{
			set { waitAsyncOperation = value; }
			get	{	return waitAsyncOperation;}
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ObjectsCollection"/>
		/// </summary>
		public ObjectFilterCollection ObjectsCollection
		{
			get { return objectsCollection; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.NameValidationFailed"/>
		/// </summary>
		public bool NameValidationFailed
		{
			set { nameValidationFailed = value; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.Import"/>
		/// </summary>
		public bool Import
		{
			set
			{
				// Changing the import mode marks the cached later pages as stale; applyChanges
				// then drops them on the next move.
				scriptGenerationParamsChanged = this.import != value;
				// Once set, the tree-update flag stays on; flipping Import back does not clear it.
				UpdateObjectTree = updateObjectTree || scriptGenerationParamsChanged;
				this.import = value;
			}
			get { return import; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.Project"/>
		/// </summary>
		public IProject Project
		{
			get
			{
				return project;
			}
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ProjectConnection"/>
		/// </summary>
		public IDataConnection ProjectConnection
		{
			set { project.Connection = value; }
			get { return project.Connection; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ProjectDatabase"/>
		/// </summary>
		public string ProjectDatabase
		{
			set { databaseName = value; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.CreateFoldersForObjectTypes"/>
		/// </summary>
		public bool CreateFoldersForObjectTypes
		{
			set { createFoldersForObjectTypes = value; }
			get { return createFoldersForObjectTypes; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ClearDatabaseBeforeDeployment"/>
		/// </summary>
		public bool ClearDatabaseBeforeDeployment
		{
			set { this.clearDatabaseBeforeDeployment = value; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ImportIntoSingleScript"/>
		/// </summary>
		public bool ImportIntoSingleScript
		{
			set { importIntoSingleScript = value; }
			get { return importIntoSingleScript; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.CreateFoldersOnDisk"/>
		/// </summary>
		public bool CreateFoldersOnDisk
		{
			set { createFoldersOnDisk = value; }
			get { return createFoldersOnDisk; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.QuoteIdentifier"/>
		/// </summary>
		public bool QuoteIdentifier
		{
			set { quoteIdentifier = value; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ImportConnection"/>
		/// </summary>
		public IDataConnection ImportConnection
		{
			set { importConnection = value; }
			get { return importConnection; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.ImportDatabase"/>
		/// </summary>
		public string ImportDatabase
		{
			get { return importDatabase; }
			set { importDatabase = value; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.IdentifierCase"/>
		/// </summary>
		public string IdentifierCase
		{
			set { identifierCase = value; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.Succeeded"/>
		/// </summary>
		public bool Succeeded
		{
			get { return success; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.Provider"/>
		/// </summary>
		public Guid Provider
		{
			get { return provider; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.OptionGroupName"/>
		/// </summary>
		public string OptionGroupName
		{
			get { return optionGroupName; }
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.OptionGroup"/>
		/// </summary>
		public IOptionGroup OptionGroup
		{
			get
			{
				if (optionGroup == null && !MiscUtils.IsEmpty(OptionGroupName))
				{
					// Loaded on first access and then cached; it stays null while no group name is
					// set.
					optionGroup = (OptionGroup)(object)ServiceManager.Options.GetOptionGroup(OptionGroupName);
				}
				return optionGroup;
			}
			set { optionGroup = value; }
		 }
		#endregion properties

		#region methods
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.GetNextPage"/>
		/// </summary>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			// save data
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				// If the name page failed validation, the wizard stays on that page by returning
				// null.
				if (! this.skipPageStrategy(currentPage))
				{
					return null;
				}
				applyChanges(currentPage);
			}
			// create new page
			IWizardPage page = null;
			// cursoredPage equal to pageList.Count means the user moved past every cached page, so
			// a new page is built from the current page's type.
			cursoredPage++;
			if (cursoredPage == pageList.Count)
			{
				if (currentPage == null)
				{
					page = new ProjectNamePage();
				}
				else if (currentPage is ProjectNamePage)
				{
					// Import path: Name, Import, Object, then DdlOptions or Options, then
					// Progress. Create path: Name, Options, then finish.
					if (import)
					{
						// import project
						page = new ProjectImportPage();
					}
					else
					{
						// create project
						page = new ProjectOptionsPage();
					}
				}
				else if (currentPage is ProjectOptionsPage)
				{
					if (import)
					{
						// import project
						page = new ProjectProgressPage();
					}
					else
					{
						// create project
						page = null;
					}
				}
				else if (currentPage is ProjectImportPage)
				{
					page = new ProjectObjectPage();
				}
				else if (currentPage is ProjectObjectPage)
				{
					// hideOptionsPage goes straight to ProjectOptionsPage and skips the DDL
					// options page.
					if (hideOptionsPage)
					{
						page = new ProjectOptionsPage();
					}
					else
					{
						page = new JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage();
					}
				}
				else if (currentPage is JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage)
				{
					page = new ProjectOptionsPage();
				}
				if (page != null)
				{
					pageList.Add(page);
				}
				else
					cursoredPage--;
			}
			else if (cursoredPage < pageList.Count)
			{
				page = (IWizardPage)pageList[cursoredPage];
			}
			else
			{
				throw new System.IndexOutOfRangeException();
			}
			// show properties
			if (page != null)
			{
				page.LoadState(this);
			}
			return page;
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.GetPrevPage"/>
		/// </summary>
		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			// currentPage was initialized
			if (currentPage != null)
			{
				// save data
				currentPage.SaveState(this);
				applyChanges(currentPage);
			}
			// return cached page or null
			IWizardPage page = null;
			// Moving back from the first page (cursor 0) returns null; any other index out of
			// range throws.
			if (cursoredPage > 0 && cursoredPage < pageList.Count)
			{
				page = (IWizardPage)pageList[--cursoredPage];
			}
			else if (cursoredPage != 0)
			{
				throw new System.IndexOutOfRangeException();
			}
			// show properties
			if (page != null)
			{
				page.LoadState(this);
			}
			return page;
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.GetUISequenceState"/>
		/// </summary>
		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceStep uiStep = UISequenceStep.Interior;
			string nextButtonText = WizardsRes.WizardForm_btNextText;
			if (currentPage is ProjectNamePage)
			{
				uiStep |= UISequenceStep.First;
			}
			else if (currentPage is ProjectOptionsPage)
			{
				// Assigned rather than or-ed, so the options page is never Interior; the next
				// button shows Create here.
				uiStep = UISequenceStep.BeforeExecute | UISequenceStep.Final;
				nextButtonText = SR.ProjectWizard_Create;
			}
			else if (currentPage is ProjectProgressPage)
			{
				uiStep = UISequenceStep.Progress | UISequenceStep.CanAbort | UISequenceStep.Finish;
			}
			UISequenceState state;
			state.NextButtonText = nextButtonText;
			state.Step = uiStep;
			return state;
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.Execute"/>
		/// </summary>
		public void Execute()
		{
			// InitObjectTypes has to fill objectDirectories; the base version leaves it null, and
			// Count then throws.
			this.InitObjectTypes();
			this.subDirectories = new Hashtable(objectDirectories.Count);
			ProjectNode parentNode = (ProjectNode)project.GetChild(null, 0);
			if (createFoldersForObjectTypes)
			{
				foreach (DictionaryEntry objectType in objectDirectories)
				{
					ProjectFolder subPath = new ProjectFolder((string)objectType.Value, parentNode);
					subPath.ParentNode = parentNode;
					subPath.ParentHierarchy = project;
					parentNode.Add(subPath);
					// Each folder is stored by object type key, so Generate can put each script
					// under its type's folder.
					this.subDirectories[(string)objectType.Key] = subPath;
				}
			}
			string projectDir = Path.GetDirectoryName(project.ProjectPath);
			if (!Directory.Exists(projectDir))
			{
				// The directory has to exist before scripts or project item files are written to
				// it.
				Directory.CreateDirectory(projectDir);
			}
			if (import)
			{
				// The count is only used as the starting capacity of the deploy order list.
				objectsCount = objectsCollection.AllObjectsCount;
				PrepareAndGenerate();
			}
			// An aborted import still keeps created folders and any files already written, but the
			// project is not saved and Succeeded stays false.
			if (!aborted)
			{
				ServiceManager.ProjectManager.SaveProject(project, ProjectSaveMode.Save);
				success = true;
			}
		}																	 
		/// <summary>
		/// prepare and generate ddl
		/// </summary>
		protected virtual void PrepareAndGenerate()
		{
			if (this.importIntoSingleScript)
			{
				// Single-script mode passes no deploy order; Generate returns before it would add
				// files to a list.
				Generate(null);
				return;
			}
			ArrayList deployOrder = new ArrayList(objectsCount);
			Generate(deployOrder);
			((ProjectHierarchy)project).DeployOrder = deployOrder;
		}

		/// <summary>
		/// Writes DDL script to single file
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="ddlScript">script</param>
		protected virtual void WriteSingleFile(string fileName, string ddlScript)
		{
			StreamWriter writer = null;
			try
			{
				writer = new StreamWriter(fileName, false, Encoding.Default);
				writer.Write(ddlScript);
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}
		}
		/// <summary>
		/// Returns schema type
		/// </summary>
		/// <returns>schema type</returns>
		protected virtual SchemaType GetSchemaType()
		{
			// Collection schemas are generated as Relational; every other schema type is passed on
			// unchanged.
			if (importConnection.ConnectionSupport.SchemaType == SchemaType.Collection)
				return SchemaType.Relational;
			return importConnection.ConnectionSupport.SchemaType;
		}
		/// <summary>
		/// Generates script
		/// </summary>
		/// <param name="deployOrder">deploy order object</param>
		protected void Generate(ArrayList deployOrder)
		{
			generator = (IDdlGenerator)importConnection.ConnectionSupport.Factory.CreateObject("DdlGenerator");
			generator.AnalyseDependencies = true;
			generator.ConnectionSupport  = importConnection.ConnectionSupport;
			generator.ObjectProcessed += new ObjectProcessedEventHandler(this.WizardProgress);  
			generator.Options = this.OptionGroup;
			generator.SchemaType = GetSchemaType();
			foreach (DictionaryEntry objectType in objectDirectories)
			{
				ObjectFilter objectFilter = objectsCollection[(string)objectType.Key];
				// Object types with no filter entry or no selected names are not passed to the
				// generator.
				if (objectFilter != null && objectFilter.ObjectNames.Length > 0)
				{
					generator.AddObjectInfo(importDatabase, (string)objectType.Key, objectFilter.ObjectNames);
				}
			}
			IDdlCollection generatedDdls = generator.GenerateDDL();
			// Null from the generator, or an abort during generation, ends without writing any
			// files.
			if (generatedDdls == null || aborted) return;

			ProjectNode parentNode = (ProjectNode)project.GetChild(null, 0);
			if (importIntoSingleScript)
			{
				// An empty database name gives "script.sql"; with "shop" the file is "shop.sql" in
				// the project folder.
				string scriptPath = (databaseName != string.Empty ? databaseName : "script") + ".sql";
				scriptPath = Path.Combine(Path.GetDirectoryName(project.ProjectPath), scriptPath);
				this.WriteSingleFile(scriptPath, generatedDdls.Script);
				parentNode.AddFileItem(scriptPath);
				return;
			}
			string projectDir = Path.GetDirectoryName(project.ProjectPath);
			if (createFoldersOnDisk)
			{
				foreach (DictionaryEntry objectType in objectDirectories)
				{
					string objectPath = Path.Combine(projectDir, (string)objectType.Value);
					if (!Directory.Exists(objectPath))
					{
						Directory.CreateDirectory(objectPath);
					}
				}
			}
			StreamWriter writer = null;
			for (int i = 0; i < generatedDdls.Count; ++i)
			{
				string database, objectType, objectName;
				generatedDdls.GetObjectInfo(i, out database, out objectType, out objectName);
				// Generated objects whose type has no entry in objectDirectories are not written
				// and are not added to the deploy order.
				if (objectDirectories[objectType] != null)
				{
					string objectDir = projectDir;
					if (createFoldersOnDisk)
					{
						objectDir = Path.Combine(objectDir, (string)objectDirectories[objectType]);
					}
					string fileName = GetFileName(objectDir, database, objectName, objectType);
					try
					{
						writer = new StreamWriter(fileName, false, Encoding.Default);
						writer.Write(generatedDdls[i]);
					}
					finally
					{
						if (writer != null)
						{
							writer.Close();
						}
					}
					ProjectFile file = null;
					if (createFoldersForObjectTypes)
					{
						file = ((ProjectFolder)subDirectories[objectType]).AddFileItem(fileName);
					}
					else
					{
						file = parentNode.AddFileItem(fileName);
					}
					// Files are added in the order the generator returned them, which with
					// AnalyseDependencies on is the order they are deployed in.
					deployOrder.Add(file);
				}
			}
		}
		/// <summary>
		/// Returns script filename
		/// </summary>
		/// <param name="dir">script directory</param>
		/// <param name="owner">object owner</param>
		/// <param name="objectName">object name</param>
		/// <param name="objectType">object type</param>
		/// <returns>file name</returns>
		private string GetFileName(string dir, string owner, string objectName, string objectType)
		{
			string prefix;
			// When no option group is set, the schema prefix is used by default.
			if (this.OptionGroup == null || (bool)this.OptionGroup.GetValue("UseSchemaNamePrefix"))
			{
				prefix = FileUtils.ValidateDocumentName(owner) + ".";
			}
			else
			{
				prefix = string.Empty;
			}
			objectName = FileUtils.ValidateDocumentName(objectName);
			objectType = FileUtils.ValidateDocumentName(objectType.Replace(" ", string.Empty));
			string result = prefix + objectName + "." + objectType;
			// Lower-cased so names that differ only in case map to one file on Windows; for owner
			// "dbo", object "Orders", type "Stored Procedure" this gives
			// "dbo.orders.storedprocedure".
			result = Path.Combine(dir, result.ToLower());
			string filename = result;
			int index = 0;
			while (true)
			{
				// Duplicate names get a number: a second "dbo.orders.table" becomes
				// "dbo.orders.table_1.sql", a third "_2".
				string usedName = filename.ToLower() + ".sql";
				if (!usedFileNames.Contains(usedName))
				{
					usedFileNames.Add(usedName);
					break;
				}
				index++;
				filename = result + "_" + index.ToString();
			}
			return filename + ".sql";
		}

		/// <summary>
		/// Breaks work execution
		/// </summary>
		public void Abort()
		{
			// The flag is set first so Execute and Generate skip saving and writing even if the
			// generator returns normally after Abort.
			aborted = true;
			// abort executing
			if (generator != null)
			{
				generator.Abort();
			}
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.LoadTemplate"/>
		/// </summary>
		public void LoadTemplate(string fileName)
		{
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.SaveTemplate"/>
		/// </summary>
		public void SaveTemplate(string fileName)
		{
		}
		/// <summary>
		/// <seealso cref="JallaRel.DbTools.Wizards.ProjectWizard.IProjectWizard.GetDatabases"/>
		/// </summary>
		public virtual string[] GetDatabases(IDataConnection connection)
		{
			return new string[0];
		}
		/// <summary>
		/// inherited classes have to override this method
		/// and is called to init object directories before generating script
		/// <seealso cref="objectDirectories"/>
		/// </summary>
		protected virtual void InitObjectTypes()
		{
		}
		/// <summary>
		/// calls progress event handler 
		/// </summary>
		protected void OnProgress()
		{
			if (Progress != null)
			{
				Progress(this, null);
			}
		}
		#endregion methods

		#region private pages, steps
		/// <summary>
		/// checks nameValidationFailed and skips page 
		/// </summary>
		/// <param name="page">page</param>
		/// <returns>true if page isn't a project name on validation failed otherwise</returns>
		private bool skipPageStrategy(IWizardPage page)
		{
			// Returns false only for the name page after a failed name check, which keeps the
			// wizard from moving on.
			return !(page is ProjectNamePage) || !nameValidationFailed;
		}
		/// <summary>
		/// clears invalid pages depending on user choice
		/// </summary>
		/// <param name="page">page</param>
		private void applyChanges(IWizardPage page)
		{
			if (scriptGenerationParamsChanged)
			{
				int cache = pageList.IndexOf(page);
				if (cache + 1 < pageList.Count)
				{
					// Every cached page after the one being left is dropped, so the next step
					// builds them again for the new choice.
					pageList.RemoveRange(cache + 1, pageList.Count - cache - 1);
				}
				scriptGenerationParamsChanged = false;
			}
		}
		#endregion

		#region callbacks
		/// <summary>
		/// progress callback
		/// </summary>
		/// <param name="ownerName">owner name (by default current dataSet)</param>
		/// <param name="objectName">name of object being processed (can be null)</param>
		/// <param name="groupName">group name (Database)</param>
		/// <param name="subGroupName">subGroup name (Schema, Table)</param>
		/// <param name="globalPos">global operation pos</param>
		/// <param name="localPos">local operation pos (if globalPos assumes range) </param>
		/// <param name="IndexTo">end index</param>
		private void WizardProgress(string ownerName, string objectName, string groupName, string subGroupName, int globalPos, int localPos, int IndexTo)
		{
			if (Progress != null)
			{
				Progress(this, new WizardProgressEventArgs(globalPos, ownerName + "." + objectName));
			}
		}
		#endregion
	}
}
