/*
 * Abstract base for a database provider module. A derived class builds its objects through
 * CreateObject by string type ("ProductInfo", "DdlWizard", "AboutForm") and calls FillModuleInfo
 * from its constructor. Attach runs Initialize, and SetupUI registers this module's commands under
 * names prefixed by the static ContextPrefix and adds them to the Database and Help menus. Command
 * handlers work on the current connection. The status handler enables the connection-dependent
 * commands only when that connection belongs to this module, matched by the module type's GUID.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    public abstract class DatabaseProviderModule : CommandTargetHelper, 
        IDatabaseProviderObjectFactory, IModule, ICommandTarget, IModuleServiceProvider, IOptionProvider
    {
        protected ModuleInfo info = new ModuleInfo();
        /// <summary>
        /// Static, so one prefix is shared by every module instance. It is prepended to command
        /// names and to the command group.
        /// </summary>
        public static string ContextPrefix = String.Empty;

        public abstract object CreateObject(string objectType);

        #region IModule Implementation

        /// <summary>
        /// Comes from the runtime type, so each derived module has its own id; it is stored in
        /// info.Id and compared with a connection's Provider in QueryCmdConnected_UpdateStatus.
        /// </summary>
        public Guid Guid { get { return this.GetType().GUID; } }

        // Called from the derived classes' contructor
        protected void FillModuleInfo(string moduleName, string description)
        {
            info.Description = description;
            info.Name = moduleName;
            info.Id = Guid;
            // Must run before SetupUI, because every command registered there uses
            // info.CommandGroup.
            info.CommandGroup = ContextPrefix + ConfigRes.GroupDatabase;
        }

        protected virtual void Initialize()
        {
            // CreateObject("ProductInfo") must return a ProductInfo, or the cast throws
            // InvalidCastException.
            TrialForm.FeedBackLink = ((ProductInfo)CreateObject("ProductInfo")).Feedback;
        }

        public virtual void SetupUI()
        {
            SqlDocument.SetupUI(this);

            // New Object Command
            ICommand cmd;
            ICommandService commands = ServiceManager.Commands;
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdNewObject,
                info.CommandGroup, ConfigRes.CategoryFile, SR.NewObjectCmdText,
                SR.NewObjectCmdToolTip, 202, true, false);
            // The status handler gates this command on a valid connection of this provider.
            // Commands registered with a null status handler, such as Security, Sessions, Feedback
            // and About, get no status handler from this module.
            RegisterCommandHandlers(cmd.Name, cmd.Group, 
                new CommandHandler(New_Execute), new CommandHandler(QueryCmdConnected_UpdateStatus));

            // Security Manager
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdDatabaseSecurity,
                info.CommandGroup, ConfigRes.CategoryDatabase, SR.ToolsSecurityManagerCmdText,
                SR.ToolsSecurityManagerCmdTooltip, 305, true, true);
            RegisterCommandHandlers(cmd.Name, cmd.Group,
                new CommandHandler(SecurityManager_Execute), null);

            // Session Manager
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdDatabaseSessions,
                info.CommandGroup, ConfigRes.CategoryDatabase, SR.ToolsSessionManagerCmdText,
                SR.ToolsSessionManagerCmdTooltip, 2000, true, true);
            RegisterCommandHandlers(cmd.Name, cmd.Group,
                new CommandHandler(SessionManager_Execute), null);

            // Schema Export
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdSchemaExport,
                info.CommandGroup, ConfigRes.CategoryDatabase, SR.SchemaExportMenuText,
                SR.DatabaseSchemaExportCmdTooltip, 307, true, false);
            RegisterCommandHandlers(cmd.Name, cmd.Group,
                new CommandHandler(SchemaExport_Execute), new CommandHandler(QueryCmdConnected_UpdateStatus));

            // Schema Import
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdSchemaImport ,
                info.CommandGroup, ConfigRes.CategoryDatabase, SR.SchemaImportMenuText,
                SR.DatabaseSchemaImportCmdTooltip, 306, true, false);
            RegisterCommandHandlers(cmd.Name, cmd.Group,
                new CommandHandler(SchemaImport_Execute), new CommandHandler(QueryCmdConnected_UpdateStatus));

            // DDL Wizard Command
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdDatabaseDdl,
                info.CommandGroup, ConfigRes.CategoryDatabase, SR.DatabaseDdlCmdText,
                SR.DatabaseDdlCmdTooltip, -1, true, false);
            RegisterCommandHandlers(cmd.Name, cmd.Group,
                new CommandHandler(DdlWizard_Execute), new CommandHandler(QueryCmdConnected_UpdateStatus));

            // Help->FeedbackCommand
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdHelpFeedback,
                info.CommandGroup, ConfigRes.CategoryHelp, SR.HelpFeedBackPageCmdText,
                SR.HelpFeedBackPageCmdTooltip, -1, true, true);
            RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(FeedbackPage_Execute), null);

            // Help->AboutCommand
            cmd = commands.AddCommand(ContextPrefix + ConfigRes.CmdHelpAbout,
                info.CommandGroup, ConfigRes.CategoryHelp, SR.HelpAboutCmdText,
                SR.HelpAboutCmdTooltip, -1, true, true);
            RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(AboutPage_Execute), null);

            // Add commands to menus

            ICommandBar helpMenu = ServiceManager.CommandBars[ConfigRes.HelpMenuBar];
            ICommandBar dbMenu = ServiceManager.CommandBars[ConfigRes.DatabaseMenuBar];

            // Database Menu
            AddMenuButton(dbMenu, ConfigRes.CmdNewConnection, ConfigRes.GroupStandard, 510);
            // The standard-group commands (new connection, transactions) are looked up in
            // ConfigRes.GroupStandard, and GetCommand falls back to their unprefixed names when
            // the prefixed lookup finds nothing.
            AddMenuButton(dbMenu, ConfigRes.CmdNewObject, info.CommandGroup, 520);
            AddMenuButton(dbMenu, ConfigRes.CmdBeginTrans, ConfigRes.GroupStandard, 1010);
            AddMenuButton(dbMenu, ConfigRes.CmdCommitTrans, ConfigRes.GroupStandard, 1020);
            AddMenuButton(dbMenu, ConfigRes.CmdRollbackTrans, ConfigRes.GroupStandard, 1030);
            AddMenuButton(dbMenu, ConfigRes.CmdDatabaseSecurity, info.CommandGroup, 1510);
            AddMenuButton(dbMenu, ConfigRes.CmdDatabaseSessions, info.CommandGroup, 1520);
            AddMenuButton(dbMenu, ConfigRes.CmdSchemaExport, info.CommandGroup, 2510);
            AddMenuButton(dbMenu, ConfigRes.CmdSchemaImport, info.CommandGroup, 2520);
            AddMenuButton(dbMenu, ConfigRes.CmdDatabaseDdl, info.CommandGroup, 3010);
            

            // Help menu
            AddMenuButton(helpMenu, ConfigRes.CmdHelpFeedback, info.CommandGroup, 2020);
            AddMenuButton(helpMenu, ConfigRes.CmdHelpAbout, info.CommandGroup, 2030);
        }

        /// <summary>
        /// With ContextPrefix "X", the method looks up "X"+cmdName first and then plain cmdName in
        /// the same group. If neither exists, it throws ArgumentException, so a missing command
        /// fails here rather than adding a null button.
        /// </summary>
        protected ICommand GetCommand(string cmdName, string groupName)
        {
            ICommand command = ServiceManager.Commands.FindCommand(ContextPrefix + cmdName, groupName);
            if (command == null)
                command = ServiceManager.Commands.FindCommand(cmdName, groupName);
            if (command == null)
                throw new ArgumentException("invalid command/group");

            return command;
        }

        protected void AddMenuButton(ICommandBar menu, string cmdName, string groupName, int position)
        {
            menu.AddControl(GetCommand(cmdName, groupName), CommandBarControlType.Button, position);
		}

		/// <summary>
		/// These overloads mark the start of a menu group instead of giving a numeric position. The
		/// first one always uses this module's command group.
		/// </summary>
		private void AddMenuButton(ICommandBar menu, string cmdName, bool beginGroup)
		{
            menu.AddControl(GetCommand(cmdName, info.CommandGroup), beginGroup);
		}

		private void AddMenuButton(ICommandBar menu, string cmdName, string cmdGroup, bool beginGroup)
		{
            menu.AddControl(GetCommand(cmdName, cmdGroup), beginGroup);
		}

        /// <summary>
        /// A renewal is considered only when it is allowed and the window's control was already
        /// created but is hidden. If the window already uses the current connection support,
        /// nothing changes. Without a renewal, the window connects on activation. With one, the
        /// window is activated without connecting and then takes the current support when its
        /// provider is empty or matches the current one; otherwise its support is cleared. For
        /// example, a hidden window of provider A, with a current connection of provider B, ends
        /// with null support.
        /// </summary>
        protected void ShowToolWindow(string id, bool allowRenewConnection)
        {
            IToolWindow wnd = (IToolWindow)ServiceManager.Windows.FindToolWindow(id);

            bool renewConnection = allowRenewConnection &&
                wnd.IsControlCreated && !wnd.Visible;

            IConnectable conn = (IConnectable)wnd.HostedControl;
            // Null when there is no current connection. A null here still equals a window whose
            // support is also null.
            IDataConnectionSupport connSupport = ServiceManager.Connections.CurrentConnection != null ?
                ServiceManager.Connections.CurrentConnection.ConnectionSupport : null;

            if (renewConnection && connSupport == conn.ConnectionSupport)
                renewConnection = false;

            if (!renewConnection)
            {
                conn.ConnectOnActivate = true;
                wnd.Activate();
            }
            else // renewConnection == true
            {
                conn.ConnectOnActivate = false;
                wnd.Activate();
                if (conn.Provider == Guid.Empty || (connSupport != null && conn.Provider == connSupport.Provider))
                    conn.ConnectionSupport = connSupport;
                else
                    conn.ConnectionSupport = null;
            }
        }

        private void QueryCmdConnected_UpdateStatus(ICommand cmd, ref CommandStatus status)
        {
            IDataConnection conn = ServiceManager.Connections.CurrentConnection;
            // Example: a valid current connection whose Provider is another module's GUID leaves
            // the command disabled.
            cmd.Enabled = conn != null && conn.IsValid && conn.Provider == this.Guid;
        }

        private void New_Execute(ICommand cmd, ref CommandStatus status)
        {
            // The enabled state comes from QueryCmdConnected_UpdateStatus, which requires a valid
            // current connection of this provider.
            ServiceManager.Connections.CurrentConnection.ConnectionSupport.CreateDatabaseObject();
        }

        private void DdlWizard_Execute(ICommand cmd, ref CommandStatus status)
        {
            try
            {
                IDataConnection conn = ServiceManager.Connections.CurrentConnection;
                JallaRel.DbTools.Wizards.Ddl.DdlWizard wiz = CreateObject("DdlWizard") as JallaRel.DbTools.Wizards.Ddl.DdlWizard;
                wiz.ConnectionSupport = conn.ConnectionSupport;

                // The connection is treated as a hierarchy node to reach the selection in its
                // hierarchy window.
                INode[] selectedNodes = ((INode)conn).ParentHierarchy.HierarchyWindow.SelectedNodes;
                if (selectedNodes.Length > 0)
                {
                    bool isConnection = selectedNodes[0] is IDataConnection;
                    bool isSchemaNode = selectedNodes[0] is IDbObjectNode
                        && ((IDbObject)selectedNodes[0].NodeObject).ObjectType == "Schema";

                    // The wizard starts on the selection only if that is neither the connection
                    // nor a schema. A selected table node becomes the initial node, while a
                    // selected connection starts the wizard without one.
                    if (!isConnection && !isSchemaNode)
                        wiz.SetInitialNode(selectedNodes[0]);
                }
                Wizards.WizardForm.Execute(wiz);
            }
            catch (Exception ex)
            {
                // Any failure here, including a null wizard from the "as" cast, is shown as an
                // error dialog instead of propagating.
                ServiceManager.Messages.ShowError(null, ex);
            }
        }

        private void SchemaExport_Execute(ICommand command, ref CommandStatus status)
        {
            ((DataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).ExportSchema();
        }

        private void SchemaImport_Execute(ICommand command, ref CommandStatus status)
        {
            ((DataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).ImportSchema();
        }

        private void SecurityManager_Execute(ICommand command, ref CommandStatus status)
        {
            // Renewal is off, so the security window is always activated with ConnectOnActivate
            // set.
            ShowToolWindow(DbSecurityNode.SecurityManagerId, false);
        }

        private void SessionManager_Execute(ICommand command, ref CommandStatus status)
        {
			// Sessions allow renewal, so a hidden session window can switch to the current
			// connection.
			ShowToolWindow("{8C83D246-9831-48ea-8E08-4DEC47EB33F5}", true);
        }

        private void FeedbackPage_Execute(ICommand command, ref CommandStatus status)
        {
            MiscUtils.OpenLinkNewWindow(((ProductInfo)CreateObject("ProductInfo")).Feedback);
        }
        
        private void AboutPage_Execute(ICommand command, ref CommandStatus status)
        {
			Form form = (Form)CreateObject("AboutForm");
            form.ShowDialog(ServiceManager.MainWindow);
        }

#endregion

#region IModuleServiceProvider Members

        public ModuleInfo Info { get { return info; } }

        /// <summary>
        /// By default a module supplies no tool windows; derived modules override this for their
        /// ids.
        /// </summary>
        public virtual IToolWindowControl CreateToolWindowControl(string id) 
        {  
            return null;
        }

        public void Attach()
        {
            Initialize();
        }

        public void Detach() { }

        public virtual void PublishServices() { }

        /// <summary>
        /// By default no services are offered. The Type overload forwards the type's GUID here, so
        /// overriding this one method covers both lookups.
        /// </summary>
        public virtual object GetService(Guid serviceId)
        {
            return null;
        }

        public object GetService(Type serviceType)
        {
            return GetService(serviceType.GUID);
        }

#endregion IModuleServiceProvider

#region IOptionProvider Members

		public virtual IOptionPage CreateOptionPage(string id)
		{
			// Only the dynamic help page is known; any other id throws NotImplementedException
			// naming the id.
			if (id == ConfigRes.OptionPageDynamicHelp)
				return new EnvHelpOptions();
            throw new NotImplementedException(string.Format("Unknown option page \"{0}\".", id));
		}

		public virtual IOptionGroup CreateOptionGroup(string id)
		{
            // Every id throws in the base, so a derived module that offers groups must override
            // this.
            throw new NotImplementedException(string.Format("Unknown option group \"{0}\".", id));
		}

#endregion
	}
}
