using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using mySql = JallaRel.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Debugging.MySql;
using JallaRel.DbTools.Parser;
using JallaRel.DbTools.Parser.MySql;
using JallaRel.DbTools.Projects.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.Ddl;
using JallaRel.DbTools.Wizards.ProjectWizard;
using JallaRel.DbTools.Wizards.SchemaExport;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The fixed GUID attribute gives this module type a stable identity.
	/// </summary>
	[Guid("59F90733-4D68-4fdf-82A7-F0FCBF5460AA")]
	public class MySqlProviderModule : DatabaseProviderModule
	{
		#region Static Fields And Constant
		/// <summary>
		/// Holds the single shared module. It stays null until Instance is first read.
		/// </summary>
		private static MySqlProviderModule instance = null;
		#endregion

		#region Static Properties
		public static MySqlProviderModule Instance
		{
			get
			{
				// Creates the module on first access, and every later read returns that same
				// object. Because the constructor is private, this is the only way to get an
				// instance.
				if (instance == null)
					instance = new MySqlProviderModule();

				return instance;
			}
		}
		#endregion

		private MySqlProviderModule()
		{
			// Records the module's display name and description through the base class before any
			// initialization runs.
			FillModuleInfo("MySQL", "MySQL database provider");
		}

		#region Methods And Functions
		protected override void Initialize()
		{
			// Sets the trial form's title and order link, and the folder used by trial utilities,
			// before base.Initialize is called.
			TrialForm.ProductTitle = "MyDeveloper Studio";
            TrialForm.OrderLink = "http://www.devstudio.example/mysqldev/ordering.html";
            // Builds the trial folder as a subfolder of the machine-wide common application data
            // directory, not a per-user one.
            TrialUtils.ProductTrialPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "JallaRel\\MyDeveloper Studio");

			base.Initialize();

			// Register query file factory
			ServiceManager.Documents.RegisterDocumentFactory(new MySqlDocumentFactory(Guid, "sql"));
			// Registers one MySQL document factory per extension: "sql", "qry", and a third with
			// string.Empty. All three are tied to this module's Guid.
			ServiceManager.Documents.RegisterDocumentFactory(new MySqlDocumentFactory(Guid, "qry"));
			ServiceManager.Documents.RegisterDocumentFactory(new MySqlDocumentFactory(Guid, string.Empty));

			// The project factory is registered only when a project manager exists; otherwise
			// projects are skipped without error.
			if (ServiceManager.ProjectManager != null)
				ServiceManager.ProjectManager.RegisterProjectFactory(new MySqlProjectFactory(Guid));
		}

		public override void SetupUI()
		{
			base.SetupUI();
			
			// create MySQL service manager images
			ServiceManager.ImageRepository.AddImageStrip(GetType().Assembly.FullName, "Images.ServiceManager.bmp",
				MySqlImages.ServiceManagerStrip, Color.Fuchsia);

			// create and initialize MySQL commands
			MySqlCommands.SetupUI(this, Info.CommandGroup);

			// Binds the database health command to OnToggleVariables, which opens the server
			// health tool window.
			RegisterCommandHandlers(MySqlConfigRes.CmdDatabaseHealth, Info.CommandGroup, new CommandHandler(OnToggleVariables), null);
			ICommand cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdHelpDymanicHelp, Info.CommandGroup, ConfigRes.CategoryHelp, SR.DynamicHelpCmdText, SR.DynamicHelpCmdToolTip, 
			   810, true, true);
			// The dynamic help command added just above is routed to OnToggleDynamicHelp and
			// placed as a button on the Help menu bar.
			RegisterCommandHandlers(ConfigRes.CmdHelpDymanicHelp, Info.CommandGroup, new CommandHandler(OnToggleDynamicHelp), null);
			ICommandBar helpMenuBar = ServiceManager.CommandBars[ConfigRes.HelpMenuBar];
			helpMenuBar.AddControl(cmd, CommandBarControlType.Button, 540);
			
			NewMySqlObjectCommand.SetupUI();

			// register tool windows
			string toolWindowPrefix = DatabaseProviderModule.ContextPrefix;
			// Appends a separating space only when the context prefix is non-empty, so captions
			// never begin with a stray space.
			if (!MiscUtils.IsEmpty(toolWindowPrefix))
				toolWindowPrefix += " ";

			// Each tool window id passed here must match a branch in CreateToolWindowControl,
			// which builds the control for that id later. Changing one without the other leaves
			// the window without a MySQL control.
			ServiceManager.Windows.CreateToolWindow(
				Info.Id, 
				toolWindowPrefix + SR.SessionManager, 
				ServiceManager.ImageRepository.GetImage(ImageIndices.SessionManager),
				"{8C83D246-9831-48ea-8E08-4DEC47EB33F5}");

			ServiceManager.Windows.CreateToolWindow(
				Info.Id, 
				toolWindowPrefix + GlossaryRes.SecurityManager, 
				ServiceManager.ImageRepository.GetImage(ImageIndices.SecurityManager),
				"{74861448-8EBF-4f36-964E-9D5C287B437F}");

			ServiceManager.Windows.CreateToolWindow(
				Info.Id, 
				MySqlSR.ServerHealthCaption, 
				ServiceManager.ImageRepository.GetImage(MySqlImages.ServerVariables),
				"{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}");

			ServiceManager.Windows.CreateToolWindow(
				Info.Id, 
				MySqlSR.MySqlServiceManagerCaption, 
				ServiceManager.ImageRepository.GetImage(MySqlImages.Service),
				"{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}");

            // The dynamic help window uses the shared ConfigRes id rather than a literal, and
            // CreateToolWindowControl and OnToggleDynamicHelp look it up by that same id.
            ServiceManager.Windows.CreateToolWindow(
                Info.Id,
                SR.DynamicHelpWindowCaption,
                ServiceManager.ImageRepository.GetImage(ImageIndices.DynamicHelp),
                ConfigRes.DynamicHelpWindowId);

			// register options related things
			ServiceManager.Options.RegisterOptionPage(Info.Id, ConfigRes.OptionId_EnvironmentFolder, ConfigRes.OptionPageDynamicHelp,
				SR.OptionsForm_Help, CommonHelpKeywords.OptionsEnvironmentHelp, 1);
			// Registers the "MySqlOptions" group name that CreateOptionGroup recognises to build
			// the MySQL option group.
			ServiceManager.Options.RegisterOptionGroup(Info.Id, "MySqlOptions");
		}
		
		/// <summary>
		/// Returns a provider object chosen by a string key. Some keys hand back shared instances
		/// (name converter, object editor factory, find provider, dynamic help service); the rest
		/// create a new object on every call. Any key not listed falls through to a
		/// NotSupportedException.
		/// </summary>
		public override object CreateObject(string objectType)
		{
			switch (objectType)
			{
                case "SchemaObjectNameConverter":
                    return CreateSchemaObjectNameConverter();
				case "DataConnectionSupport":
					return CreateDataConnectionSupport();
				case "ConnectionString":
					return CreateConnectionString();
				case "DataConnectionEditor":
					return new MySqlDataConnectionEditor();
				case "DataConnectionPromptDialog":
					return CreateDialog();
                case "SyntaxParser":
					return new MySqlSyntaxParser();
				case "SelectParser":
					return CreateParser();
				case "SqlGenerator":
					return CreateGenerator();
				case "ExecutionPlan":
					return new MySqlExecutionPlan();
				case "SqlExecutor":
					return new MySqlExecutor();
				case "ParametersEditor":
					// The parameters control is given its help keyword before being returned.
					MySqlParametersControl mySqlParameters = new MySqlParametersControl();
					mySqlParameters.HelpKeyword = HelpKeywords.ParametersEditor;
					return mySqlParameters;
				case "ObjectEditorFactory":
					return MySqlObjectEditorFactory.Instance;
					
				// Both keys fill in the same product details. "AboutForm" wraps them in a new
				// form, while "ProductInfo" returns the data object itself.
				case "ProductInfo":
				case "AboutForm":
					ProductInfo productInfo = new ProductInfo();
					productInfo.ProductName     = "MyDeveloper Studio";
					productInfo.WebAddressName  = "www.devstudio.example/mysqldev";
					productInfo.WebAddress      = "http://www.devstudio.example/mysqldev";
					productInfo.EmailName       = "mysqldev@devstudio.example";
					productInfo.Email           = "mailto:mysqldev@devstudio.example";

                    productInfo.Forum = "http://devstudio.example/forums/viewforum.php?f=23";
                    productInfo.OrderName = "www.devstudio.example/mysqldev/ordering.html";
                    productInfo.Order = "http://www.devstudio.example/mysqldev/ordering.html";

					// The version comes from this module's own assembly, so the feedback link
					// reports the assembly's build version.
					Version version = GetType().Assembly.GetName().Version;
                    // Spaces in the product name are replaced with %20 so it fits in a query
                    // string; for example "A B" becomes "A%20B". The version is inserted through
                    // its string form.
                    productInfo.Feedback = string.Format("http://devstudio.example/mysqldev/feedback/?pn={0}&pv={1}&s=2",
						"MyDeveloper Studio".Replace(" ", "%20"), version);
					productInfo.Beta  = false;
					// The product is marked as a trial release and not as a beta.
					productInfo.Trial = true;
					if (objectType == "AboutForm")
						return new AboutForm(productInfo);
					else
						return productInfo;
					
				case "DdlGenerator":
					return new MySqlDdlGenerator();
				case "ProjectWizard":
					return new MySqlProjectWizard();
				case "SchemaExportWizard":
					return new MySqlSchemaExportWizard();
				case "SchemaImportWizard":
					return new MySqlSchemaImportWizard();
				case "DdlWizard":
                    // The DDL wizard is built on the global DDL option group.
                    return new DdlWizard(ConfigRes.OptionGroupDdlGlobal, true);
				case "ObjectFindProvider":
					return MySqlObjectFindProvider.Instance;
                case "DynamicHelpService":
                    return MySqlDynamicHelpService.Instance;
			}
			
			// Puts the unrecognised key into the exception message.
			throw new NotSupportedException(String.Format(SR.DatabaseProviderObjectFactory_NotSupported, objectType));
		}

		/// <summary>
		/// Maps the tool window ids registered in SetupUI to new MySQL controls. Any other id is
		/// passed to the base class.
		/// </summary>
		public override IToolWindowControl CreateToolWindowControl(string id)
		{
            if (id == "{74861448-8EBF-4f36-964E-9D5C287B437F}")
                return new MySqlSecurityManager();
            if (id == "{8C83D246-9831-48ea-8E08-4DEC47EB33F5}")
                return new MySqlSessionManager();
            if (id == "{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}")
                return new MySqlHealthControl();
            if (id == "{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}")
                return new MySqlServiceManagerControl();
            if (id == ConfigRes.DynamicHelpWindowId)
                return new DatabaseHelpControl();

			return base.CreateToolWindowControl(id);
		}

		public override void PublishServices()
		{
			// The MySQL debug engine is registered, and its commands are set up, only when a
			// debugger service is already present. This step runs before the base publishes its
			// own services.
			if (ServiceManager.IsServiceRegistered(typeof(IDebuggerService)))
			{
				// extend service table
				ServiceManager.RegisterService(typeof(MySqlDebugEngine), Guid);

				// register debug engine commands
				MySqlDebugEngine.SetupUI(this, Info.CommandGroup);

			}

			base.PublishServices();
		}

		public override object GetService(Guid serviceId)
		{
			// Matches on the engine type's GUID and returns a new engine on every request. Other
			// ids are handled by the base.
			if (serviceId == typeof(MySqlDebugEngine).GUID)
				return new MySqlDebugEngine();
			return base.GetService(serviceId);
		}
		#endregion
		
		#region Factory Methods
        private object CreateSchemaObjectNameConverter()
        {
            // Returns the converter's shared instance rather than a new one.
            return MySqlNameConverter.Instance;
        }

        private object CreateDataConnectionSupport()
        {
            // The connection support object receives this module.
            return new MySqlDataConnectionSupport(this);
        }

        private object CreateConnectionString()
        {
            // Uses the connection string builder from the JallaRel.MySql namespace through the
            // mySql alias.
            return new mySql.MySqlConnectionStringBuilder();
        }

        private object CreateGenerator()
        {
            return new MySqlGenerator();
        }

        private object CreateParser()
        {
            return new MySqlParser();
        }

        private object CreateDialog()
        {
            return new MySqlConnectForm();
        }
		#endregion

		#region Command Handles
		private void OnToggleVariables(ICommand command, ref CommandStatus status)
		{
            // Ignores the command and status arguments and always shows the health window by its
            // id.
            ShowToolWindow("{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}", true);
		}

		private void OnToggleDynamicHelp(ICommand command, ref CommandStatus status)
		{
            // Activates the dynamic help window only if it is found. If no window is found, the
            // command does nothing.
            IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.DynamicHelpWindowId);
            if (toolWindow != null)
                toolWindow.Activate();
        }

        #endregion

        #region Options

        public override IOptionPage CreateOptionPage(string id)
        {
            // No MySQL-specific option pages are built here; every id goes to the base.
            return base.CreateOptionPage(id);
        }

        public override IOptionGroup CreateOptionGroup(string id)
        {
            // The id must match the name registered in SetupUI. The group is built with the
            // module's id and name.
            if (id == "MySqlOptions")
                return new MySqlOptionGroup(Info.Id, "MySqlOptions", Info.Name);

            return base.CreateOptionGroup(id);
        }

        #endregion
    }
}
