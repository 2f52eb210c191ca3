/*
 * Exposes the program's localized texts as static string properties. Each property passes its own
 * literal key, together with the culture held in resourceCulture, to one shared ResourceManager
 * for the embedded resources of SR. The static constructor first copies ServiceManager.CultureInfo
 * into resourceCulture. The ResourceManager property builds the manager on first use and returns
 * the same instance afterwards. Every property re-runs its lookup on each read and stores nothing,
 * so setting Culture changes the text returned by later reads.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace JallaRel.DbTools
{
    /// <summary> 
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class SR
    {
        /// <summary>
        /// Stays null until the first read of the ResourceManager property. That getter is the only
        /// code that assigns it, and nothing resets it afterwards.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// A single static value shared by every thread. It is passed as the culture argument to
        /// every GetString call below. When it is null, each lookup uses the CurrentUICulture of
        /// the calling thread.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Because SR declares an explicit static constructor, the runtime runs this exactly once,
        /// immediately before the first access to any static member of SR. If reading
        /// ServiceManager.CultureInfo throws, the runtime raises TypeInitializationException, and
        /// every later use of SR in the same application domain fails with that exception.
        /// </summary>
        static SR()
        {
            // Copies the value once. Later changes to ServiceManager.CultureInfo do not reach SR
            // unless something assigns the Culture property again.
            resourceCulture = ServiceManager.CultureInfo;
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            // Builds the manager lazily, so no resource work happens until the first string is
            // read. No lock is taken. If two threads make the first call together, each may build
            // a manager, and the field keeps whichever assignment runs last.
            get
            {
                // The lowercase keyword object always means System.Object. Inside SR, the simple
                // name Object would bind to the string property Object declared further down, so
                // Object.ReferenceEquals written here would not compile.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name comes from the full name of SR, which is JallaRel.DbTools.SR,
                    // and the resources are looked up in SR's assembly. The embedded .resources
                    // file must carry exactly that name. If it does not, the first GetString
                    // throws MissingManifestResourceException.
                    ResourceManager temp = new ResourceManager(typeof(SR));
                    // This is the only write to resourceMan. From then on the null check above is
                    // false and no further manager is created.
                    resourceMan = temp;
                }

                // After the first call, every caller receives this one cached instance.
                // ResourceManager keeps its own per-culture cache of loaded resource sets, so
                // repeated lookups for the same culture reuse data that is already loaded.
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            // Returns the culture copied by the static constructor, or whatever was last assigned
            // through the setter, including null.
            get => resourceCulture;

            // Performs no validation and accepts null. It changes the culture used by all later
            // lookups on every thread, but leaves each thread's own CurrentUICulture untouched.
            // Strings that callers read before the change keep their old language.
            set => resourceCulture = value;
        }

        /// <summary>
        /// Each getter calls GetString with its key on every read; nothing is cached in SR.
        /// GetString falls back through parent cultures. With resourceCulture set to fr-CA, it
        /// tries the fr-CA resources, then fr, then the neutral resources in the main assembly. It
        /// returns the first value it finds for the key.
        /// </summary>
        internal static string AbortButton => ResourceManager.GetString("AbortButton", resourceCulture);

        /// <summary>
        /// GetString returns null, not an exception, when the key is absent from every resource set
        /// along the fallback chain. Only when no resources can be found at all, even the neutral
        /// set, does it throw MissingManifestResourceException.
        /// </summary>
        internal static string AbortMessage => ResourceManager.GetString("AbortMessage", resourceCulture);

        /// <summary>
        /// When the entry stored under a key is not a string, for example an embedded image,
        /// GetString throws InvalidOperationException instead of converting the value.
        /// </summary>
        internal static string AbortQuestion => ResourceManager.GetString("AbortQuestion", resourceCulture);

        /// <summary>
        /// Keys are matched case-sensitively, because the manager's IgnoreCase flag keeps its
        /// default of false. The literal "About" will not find an entry stored as "about".
        /// </summary>
        internal static string About => ResourceManager.GetString("About", resourceCulture);

        internal static string AddButton => ResourceManager.GetString("AddButton", resourceCulture);

        internal static string AddConnectionCaption => ResourceManager.GetString("AddConnectionCaption", resourceCulture);

        internal static string AddExFile => ResourceManager.GetString("AddExFile", resourceCulture);

        internal static string AddFolder => ResourceManager.GetString("AddFolder", resourceCulture);

        internal static string AddLinkToProject => ResourceManager.GetString("AddLinkToProject", resourceCulture);

        internal static string AddNewFile => ResourceManager.GetString("AddNewFile", resourceCulture);

        internal static string AddNewFileForm_TextProject => ResourceManager.GetString("AddNewFileForm_TextProject", resourceCulture);

        internal static string AddToOutputCmdText => ResourceManager.GetString("AddToOutputCmdText", resourceCulture);

        /// <summary>
        /// A Text key and its ToolTip key are looked up separately. If one is missing, only that
        /// property returns null; its partner is unaffected.
        /// </summary>
        internal static string AddToOutputCmdToolTip => ResourceManager.GetString("AddToOutputCmdToolTip", resourceCulture);

        internal static string AddWatchCmdText => ResourceManager.GetString("AddWatchCmdText", resourceCulture);

        internal static string AddWatchCmdToolTip => ResourceManager.GetString("AddWatchCmdToolTip", resourceCulture);

        /// <summary>
        /// The underscore is simply part of the key string. ResourceManager has no notion of
        /// grouping, so the part before the underscore has no effect on how the entry is found.
        /// </summary>
        internal static string AdoNetProviderSupport_NoObjectName => ResourceManager.GetString("AdoNetProviderSupport_NoObjectName", resourceCulture);

        internal static string AdoNetProviderSupport_UnknownObject => ResourceManager.GetString("AdoNetProviderSupport_UnknownObject", resourceCulture);

        internal static string AdoNetProviderSupport_UnknownType => ResourceManager.GetString("AdoNetProviderSupport_UnknownType", resourceCulture);

        internal static string AlreadyRegistered => ResourceManager.GetString("AlreadyRegistered", resourceCulture);

        internal static string AnySqlFileFilter => ResourceManager.GetString("AnySqlFileFilter", resourceCulture);

        internal static string AppEnvWebBrowserOptionsName => ResourceManager.GetString("AppEnvWebBrowserOptionsName", resourceCulture);

        /// <summary>
        /// The first read in a given culture loads that culture's resource set, plus any parent
        /// sets it falls back to. Reads after that come from the manager's cache.
        /// </summary>
        internal static string ApplicationStarted => ResourceManager.GetString("ApplicationStarted", resourceCulture);

        internal static string ApplyChangesCmdText => ResourceManager.GetString("ApplyChangesCmdText", resourceCulture);

        internal static string ApplyChangesCmdToolTip => ResourceManager.GetString("ApplyChangesCmdToolTip", resourceCulture);

        internal static string AppOptionsForm_ResetToolbars => ResourceManager.GetString("AppOptionsForm_ResetToolbars", resourceCulture);

        internal static string AppOptionsForm_ResetWindows => ResourceManager.GetString("AppOptionsForm_ResetWindows", resourceCulture);

        internal static string AppWindowService_AutoHide => ResourceManager.GetString("AppWindowService_AutoHide", resourceCulture);

        internal static string AppWindowService_Dockable => ResourceManager.GetString("AppWindowService_Dockable", resourceCulture);

        internal static string AppWindowService_Hide => ResourceManager.GetString("AppWindowService_Hide", resourceCulture);

        internal static string AppWindowService_Tabbed => ResourceManager.GetString("AppWindowService_Tabbed", resourceCulture);

        internal static string AskAssignConnectionToProject => ResourceManager.GetString("AskAssignConnectionToProject", resourceCulture);

        internal static string AskCloseOnDelete => ResourceManager.GetString("AskCloseOnDelete", resourceCulture);

        internal static string AskFileOverwrite => ResourceManager.GetString("AskFileOverwrite", resourceCulture);

        internal static string AskFolderDelete => ResourceManager.GetString("AskFolderDelete", resourceCulture);

        internal static string AskReloadSql => ResourceManager.GetString("AskReloadSql", resourceCulture);

        internal static string AskRowsDelete => ResourceManager.GetString("AskRowsDelete", resourceCulture);

        internal static string AskSaveProjectBeforeExport => ResourceManager.GetString("AskSaveProjectBeforeExport", resourceCulture);

        internal static string AskToReload => ResourceManager.GetString("AskToReload", resourceCulture);

        internal static string AskToReloadAndDiscardChanges => ResourceManager.GetString("AskToReloadAndDiscardChanges", resourceCulture);

        internal static string AssignConnectionProject => ResourceManager.GetString("AssignConnectionProject", resourceCulture);

        internal static string AssignConnectionToProject => ResourceManager.GetString("AssignConnectionToProject", resourceCulture);

        internal static string AutoSearchModeCmdText => ResourceManager.GetString("AutoSearchModeCmdText", resourceCulture);

        internal static string AutoSearchModeCmdToolTip => ResourceManager.GetString("AutoSearchModeCmdToolTip", resourceCulture);

        internal static string AvoidSaveDuringDeploy => ResourceManager.GetString("AvoidSaveDuringDeploy", resourceCulture);

        internal static string BackupFinishPage_BackupFailMsg => ResourceManager.GetString("BackupFinishPage_BackupFailMsg", resourceCulture);

        internal static string BackupFinishPage_BackupSuccessMsg => ResourceManager.GetString("BackupFinishPage_BackupSuccessMsg", resourceCulture);

        internal static string Backuping => ResourceManager.GetString("Backuping", resourceCulture);

        internal static string BackupProgressPage_Caption => ResourceManager.GetString("BackupProgressPage_Caption", resourceCulture);

        internal static string BackupProgressPage_lbCurrentOperation => ResourceManager.GetString("BackupProgressPage_lbCurrentOperation", resourceCulture);

        internal static string BackupProgressPage_lbOperations => ResourceManager.GetString("BackupProgressPage_lbOperations", resourceCulture);

        internal static string BackupWizard_FinishText => ResourceManager.GetString("BackupWizard_FinishText", resourceCulture);

        internal static string BackupWizard_NextText => ResourceManager.GetString("BackupWizard_NextText", resourceCulture);

        internal static string BackupWizard_SaveAndProceed => ResourceManager.GetString("BackupWizard_SaveAndProceed", resourceCulture);

        internal static string BackupWizard_StartText => ResourceManager.GetString("BackupWizard_StartText", resourceCulture);

        /// <summary>
        /// BeginTrans and BeginTransCmdText are unrelated keys. A shared prefix does not link their
        /// values; each entry must exist on its own.
        /// </summary>
        internal static string BeginTrans => ResourceManager.GetString("BeginTrans", resourceCulture);

        internal static string BeginTransCmdText => ResourceManager.GetString("BeginTransCmdText", resourceCulture);

        internal static string BeginTransCmdToolTip => ResourceManager.GetString("BeginTransCmdToolTip", resourceCulture);

        internal static string BinaryFileFilter => ResourceManager.GetString("BinaryFileFilter", resourceCulture);

        internal static string BitmapFileFilter => ResourceManager.GetString("BitmapFileFilter", resourceCulture);

        internal static string BreakpointsCaption => ResourceManager.GetString("BreakpointsCaption", resourceCulture);

        internal static string BuildingCompletions => ResourceManager.GetString("BuildingCompletions", resourceCulture);

        internal static string Bytes => ResourceManager.GetString("Bytes", resourceCulture);

        internal static string CachedUpdatesModeCmdText => ResourceManager.GetString("CachedUpdatesModeCmdText", resourceCulture);

        internal static string CachedUpdatesModeCmdToolTip => ResourceManager.GetString("CachedUpdatesModeCmdToolTip", resourceCulture);

        internal static string CallStackCaption => ResourceManager.GetString("CallStackCaption", resourceCulture);

        internal static string CancelButton => ResourceManager.GetString("CancelButton", resourceCulture);

        internal static string CancelChangesCmdText => ResourceManager.GetString("CancelChangesCmdText", resourceCulture);

        internal static string CancelChangesCmdToolTip => ResourceManager.GetString("CancelChangesCmdToolTip", resourceCulture);

        internal static string CannotChangeConnection => ResourceManager.GetString("CannotChangeConnection", resourceCulture);

        internal static string CannotCloseDocument => ResourceManager.GetString("CannotCloseDocument", resourceCulture);

        internal static string CannotDeleteConnection => ResourceManager.GetString("CannotDeleteConnection", resourceCulture);

        internal static string CannotGenerateExecutionPlan => ResourceManager.GetString("CannotGenerateExecutionPlan", resourceCulture);

        internal static string CannotSaveReadOnlyFile => ResourceManager.GetString("CannotSaveReadOnlyFile", resourceCulture);

        internal static string CaptionReadOnly => ResourceManager.GetString("CaptionReadOnly", resourceCulture);

        internal static string CaretPosition => ResourceManager.GetString("CaretPosition", resourceCulture);

        /// <summary>
        /// These four case keys are independent entries, and each can be translated or left out per
        /// culture on its own.
        /// </summary>
        internal static string Case_Lower => ResourceManager.GetString("Case_Lower", resourceCulture);

        internal static string Case_Original => ResourceManager.GetString("Case_Original", resourceCulture);

        internal static string Case_Pascal => ResourceManager.GetString("Case_Pascal", resourceCulture);

        internal static string Case_Upper => ResourceManager.GetString("Case_Upper", resourceCulture);

        internal static string Character => ResourceManager.GetString("Character", resourceCulture);

        internal static string CheckConstraint => ResourceManager.GetString("CheckConstraint", resourceCulture);

        internal static string ClearCmdText => ResourceManager.GetString("ClearCmdText", resourceCulture);

        internal static string ClearCmdToolTip => ResourceManager.GetString("ClearCmdToolTip", resourceCulture);

        internal static string ClobImage => ResourceManager.GetString("ClobImage", resourceCulture);

        internal static string CloseButton => ResourceManager.GetString("CloseButton", resourceCulture);

        internal static string CloseCmdText => ResourceManager.GetString("CloseCmdText", resourceCulture);

        internal static string Code => ResourceManager.GetString("Code", resourceCulture);

        internal static string CodeTemplates_Draging_Not_Exists => ResourceManager.GetString("CodeTemplates_Draging_Not_Exists", resourceCulture);

        internal static string CodeTemplates_EditField => ResourceManager.GetString("CodeTemplates_EditField", resourceCulture);

        internal static string CodeTemplates_Target_Folder_Not_Exists => ResourceManager.GetString("CodeTemplates_Target_Folder_Not_Exists", resourceCulture);

        internal static string CodeTemplates_Target_Invalid => ResourceManager.GetString("CodeTemplates_Target_Invalid", resourceCulture);

        internal static string CodeTemplates_TemplateDelete => ResourceManager.GetString("CodeTemplates_TemplateDelete", resourceCulture);

        internal static string CodeTemplatesCaption => ResourceManager.GetString("CodeTemplatesCaption", resourceCulture);

        internal static string ColumnEmpty => ResourceManager.GetString("ColumnEmpty", resourceCulture);

        internal static string CommandBarPrefix => ResourceManager.GetString("CommandBarPrefix", resourceCulture);

        internal static string CommentDefinition => ResourceManager.GetString("CommentDefinition", resourceCulture);

        internal static string CommentDefinitionPattern => ResourceManager.GetString("CommentDefinitionPattern", resourceCulture);

        internal static string CommentDropping => ResourceManager.GetString("CommentDropping", resourceCulture);

        internal static string CommentScriptGeneral => ResourceManager.GetString("CommentScriptGeneral", resourceCulture);

        internal static string CommentTableData => ResourceManager.GetString("CommentTableData", resourceCulture);

        internal static string CommitTrans => ResourceManager.GetString("CommitTrans", resourceCulture);

        internal static string CommitTransCmdText => ResourceManager.GetString("CommitTransCmdText", resourceCulture);

        internal static string CommitTransCmdToolTip => ResourceManager.GetString("CommitTransCmdToolTip", resourceCulture);

        internal static string CommonPackageLoadFailed => ResourceManager.GetString("CommonPackageLoadFailed", resourceCulture);

        internal static string CompilationFailedMsg => ResourceManager.GetString("CompilationFailedMsg", resourceCulture);

        internal static string CompileDebugCmdText => ResourceManager.GetString("CompileDebugCmdText", resourceCulture);

        internal static string CompileDebugCmdToolTip => ResourceManager.GetString("CompileDebugCmdToolTip", resourceCulture);

        internal static string CompletionDescription_Alias => ResourceManager.GetString("CompletionDescription_Alias", resourceCulture);

        internal static string CompletionDescription_Body => ResourceManager.GetString("CompletionDescription_Body", resourceCulture);

        internal static string CompletionDescription_Method => ResourceManager.GetString("CompletionDescription_Method", resourceCulture);

        internal static string CompletionDescription_UnsignedAlias => ResourceManager.GetString("CompletionDescription_UnsignedAlias", resourceCulture);

        internal static string ConfirmApplyChanges => ResourceManager.GetString("ConfirmApplyChanges", resourceCulture);

        internal static string ConfirmDiscardChanges => ResourceManager.GetString("ConfirmDiscardChanges", resourceCulture);

        internal static string ConfirmDropColumn => ResourceManager.GetString("ConfirmDropColumn", resourceCulture);

        internal static string ConfirmDropConstraint => ResourceManager.GetString("ConfirmDropConstraint", resourceCulture);

        internal static string ConfirmDropDatabase => ResourceManager.GetString("ConfirmDropDatabase", resourceCulture);

        internal static string ConfirmDropDatabaseOpenObject => ResourceManager.GetString("ConfirmDropDatabaseOpenObject", resourceCulture);

        internal static string ConfirmDropFunction => ResourceManager.GetString("ConfirmDropFunction", resourceCulture);

        internal static string ConfirmDropIndex => ResourceManager.GetString("ConfirmDropIndex", resourceCulture);

        internal static string ConfirmDropKey => ResourceManager.GetString("ConfirmDropKey", resourceCulture);

        internal static string ConfirmDropProcedure => ResourceManager.GetString("ConfirmDropProcedure", resourceCulture);

        internal static string ConfirmDropTable => ResourceManager.GetString("ConfirmDropTable", resourceCulture);

        internal static string ConfirmDropUser => ResourceManager.GetString("ConfirmDropUser", resourceCulture);

        internal static string ConfirmDropView => ResourceManager.GetString("ConfirmDropView", resourceCulture);

        internal static string ConfirmFilesReplace => ResourceManager.GetString("ConfirmFilesReplace", resourceCulture);

        internal static string ConfirmRefreshData => ResourceManager.GetString("ConfirmRefreshData", resourceCulture);

        internal static string ConfirmRemoveConnectionLink => ResourceManager.GetString("ConfirmRemoveConnectionLink", resourceCulture);

        internal static string ConfirmRemoveFileFromProject => ResourceManager.GetString("ConfirmRemoveFileFromProject", resourceCulture);

        internal static string ConfirmRemoveFolderFromProject => ResourceManager.GetString("ConfirmRemoveFolderFromProject", resourceCulture);

        internal static string ConfirmRemoveObjectItem => ResourceManager.GetString("ConfirmRemoveObjectItem", resourceCulture);

        internal static string ConflictingFileModifications => ResourceManager.GetString("ConflictingFileModifications", resourceCulture);

        internal static string ConflictingModificationsDetected => ResourceManager.GetString("ConflictingModificationsDetected", resourceCulture);

        internal static string Connected => ResourceManager.GetString("Connected", resourceCulture);

        internal static string Connection => ResourceManager.GetString("Connection", resourceCulture);

        internal static string ConnectionAdded => ResourceManager.GetString("ConnectionAdded", resourceCulture);

        internal static string ConnectionEditorForm_EmptyConnectionString => ResourceManager.GetString("ConnectionEditorForm_EmptyConnectionString", resourceCulture);

        internal static string ConnectionModified => ResourceManager.GetString("ConnectionModified", resourceCulture);

        internal static string ConnectionModifiedRename => ResourceManager.GetString("ConnectionModifiedRename", resourceCulture);

        internal static string ConnectionNameExists => ResourceManager.GetString("ConnectionNameExists", resourceCulture);

        internal static string ConnectionPage_Caption => ResourceManager.GetString("ConnectionPage_Caption", resourceCulture);

        internal static string ConnectionPage_Description => ResourceManager.GetString("ConnectionPage_Description", resourceCulture);

        internal static string ConnectionRemoved => ResourceManager.GetString("ConnectionRemoved", resourceCulture);

        internal static string ContextCodeTemplates => ResourceManager.GetString("ContextCodeTemplates", resourceCulture);

        internal static string ContextDatabaseExplorer => ResourceManager.GetString("ContextDatabaseExplorer", resourceCulture);

        internal static string ContextDataView => ResourceManager.GetString("ContextDataView", resourceCulture);

        internal static string ContextDataWindow => ResourceManager.GetString("ContextDataWindow", resourceCulture);

        internal static string ContextDebugger => ResourceManager.GetString("ContextDebugger", resourceCulture);

        internal static string ContextHelp => ResourceManager.GetString("ContextHelp", resourceCulture);

        internal static string ContextObjectView => ResourceManager.GetString("ContextObjectView", resourceCulture);

        internal static string ContextProjectManager => ResourceManager.GetString("ContextProjectManager", resourceCulture);

        internal static string ContextTextEditor => ResourceManager.GetString("ContextTextEditor", resourceCulture);

        internal static string ContextWebBrowser => ResourceManager.GetString("ContextWebBrowser", resourceCulture);

        /// <summary>
        /// C# identifiers are case-sensitive, so a property named Continue does not clash with the
        /// continue keyword.
        /// </summary>
        internal static string Continue => ResourceManager.GetString("Continue", resourceCulture);

        internal static string CopyCmdText => ResourceManager.GetString("CopyCmdText", resourceCulture);

        internal static string CopyCmdToolTip => ResourceManager.GetString("CopyCmdToolTip", resourceCulture);

        internal static string Copyright => ResourceManager.GetString("Copyright", resourceCulture);

        internal static string CreateButton => ResourceManager.GetString("CreateButton", resourceCulture);

        internal static string CreateNewProfile => ResourceManager.GetString("CreateNewProfile", resourceCulture);

        internal static string CreateNewRole => ResourceManager.GetString("CreateNewRole", resourceCulture);

        internal static string CreateNewUser => ResourceManager.GetString("CreateNewUser", resourceCulture);

        internal static string CutCmdText => ResourceManager.GetString("CutCmdText", resourceCulture);

        internal static string CutCmdToolTip => ResourceManager.GetString("CutCmdToolTip", resourceCulture);

        internal static string DatabaseBackupFinished => ResourceManager.GetString("DatabaseBackupFinished", resourceCulture);

        internal static string DatabaseBackupStarted => ResourceManager.GetString("DatabaseBackupStarted", resourceCulture);

        internal static string DatabaseBar_DisplayName => ResourceManager.GetString("DatabaseBar_DisplayName", resourceCulture);

        internal static string DatabaseCmdText => ResourceManager.GetString("DatabaseCmdText", resourceCulture);

        internal static string DatabaseCreated => ResourceManager.GetString("DatabaseCreated", resourceCulture);

        internal static string DatabaseDdlCmdText => ResourceManager.GetString("DatabaseDdlCmdText", resourceCulture);

        /// <summary>
        /// Because lookups are case-sensitive, the key "DatabaseDdlCmdTooltip" and a key spelled
        /// with ToolTip are different entries. The literal has to match the resource file character
        /// for character.
        /// </summary>
        internal static string DatabaseDdlCmdTooltip => ResourceManager.GetString("DatabaseDdlCmdTooltip", resourceCulture);

        internal static string DatabaseDropped => ResourceManager.GetString("DatabaseDropped", resourceCulture);

        internal static string DatabaseFindCmdText => ResourceManager.GetString("DatabaseFindCmdText", resourceCulture);

        internal static string DatabaseFindCmdTooltip => ResourceManager.GetString("DatabaseFindCmdTooltip", resourceCulture);

        internal static string DatabaseGrantsCmdText => ResourceManager.GetString("DatabaseGrantsCmdText", resourceCulture);

        internal static string DatabaseGrantsCmdTooltip => ResourceManager.GetString("DatabaseGrantsCmdTooltip", resourceCulture);

        internal static string DatabaseIsEmpty => ResourceManager.GetString("DatabaseIsEmpty", resourceCulture);

        internal static string DatabaseNotSupport => ResourceManager.GetString("DatabaseNotSupport", resourceCulture);

        internal static string DatabaseProviderObjectFactory_NotSupported => ResourceManager.GetString("DatabaseProviderObjectFactory_NotSupported", resourceCulture);

        internal static string DatabaseSchemaExportCmdTooltip => ResourceManager.GetString("DatabaseSchemaExportCmdTooltip", resourceCulture);

        internal static string DatabaseSchemaImportCmdTooltip => ResourceManager.GetString("DatabaseSchemaImportCmdTooltip", resourceCulture);

        internal static string DatabaseUsersCmdText => ResourceManager.GetString("DatabaseUsersCmdText", resourceCulture);

        internal static string DatabaseUsersCmdTooltip => ResourceManager.GetString("DatabaseUsersCmdTooltip", resourceCulture);

        internal static string DataConnection_Close => ResourceManager.GetString("DataConnection_Close", resourceCulture);

        internal static string DataConnection_ConfirmRemove => ResourceManager.GetString("DataConnection_ConfirmRemove", resourceCulture);

        internal static string DataConnection_ConfirmRemoveNote => ResourceManager.GetString("DataConnection_ConfirmRemoveNote", resourceCulture);

        internal static string DataConnection_Modify => ResourceManager.GetString("DataConnection_Modify", resourceCulture);

        internal static string DataConnection_Open => ResourceManager.GetString("DataConnection_Open", resourceCulture);

        internal static string DataConnectionEditor_ConnectionNull => ResourceManager.GetString("DataConnectionEditor_ConnectionNull", resourceCulture);

        internal static string DataConnectionSupport_CommitOnClose => ResourceManager.GetString("DataConnectionSupport_CommitOnClose", resourceCulture);

        internal static string DataEditorColorsOptions_EvenRows => ResourceManager.GetString("DataEditorColorsOptions_EvenRows", resourceCulture);

        internal static string DataEditorColorsOptions_FocusedCell => ResourceManager.GetString("DataEditorColorsOptions_FocusedCell", resourceCulture);

        internal static string DataEditorColorsOptions_FocusedRow => ResourceManager.GetString("DataEditorColorsOptions_FocusedRow", resourceCulture);

        internal static string DataEditorColorsOptions_InactiveSelectedRow => ResourceManager.GetString("DataEditorColorsOptions_InactiveSelectedRow", resourceCulture);

        internal static string DataEditorColorsOptions_OddRows => ResourceManager.GetString("DataEditorColorsOptions_OddRows", resourceCulture);

        internal static string DataEditorColorsOptions_SelectedRow => ResourceManager.GetString("DataEditorColorsOptions_SelectedRow", resourceCulture);

        internal static string DataFormatsPage_Caption => ResourceManager.GetString("DataFormatsPage_Caption", resourceCulture);

        internal static string DataFormatsPage_ColumnTitle => ResourceManager.GetString("DataFormatsPage_ColumnTitle", resourceCulture);

        internal static string DataFormatsPage_Description => ResourceManager.GetString("DataFormatsPage_Description", resourceCulture);

        internal static string DataFormatsPage_TypeTitle => ResourceManager.GetString("DataFormatsPage_TypeTitle", resourceCulture);

        internal static string DataMask => ResourceManager.GetString("DataMask", resourceCulture);

        internal static string DataMenu => ResourceManager.GetString("DataMenu", resourceCulture);

        internal static string DataModified => ResourceManager.GetString("DataModified", resourceCulture);

        internal static string DataPage_Caption => ResourceManager.GetString("DataPage_Caption", resourceCulture);

        internal static string DataPage_Description => ResourceManager.GetString("DataPage_Description", resourceCulture);

        internal static string DataViewCaption => ResourceManager.GetString("DataViewCaption", resourceCulture);

        internal static string DataViewControl_CannotGenerateCommand => ResourceManager.GetString("DataViewControl_CannotGenerateCommand", resourceCulture);

        internal static string DataViewControl_CannotNavigate => ResourceManager.GetString("DataViewControl_CannotNavigate", resourceCulture);

        internal static string DataViewControl_InvalidPageLength => ResourceManager.GetString("DataViewControl_InvalidPageLength", resourceCulture);

        internal static string DataViewControl_SaveCachedChanges => ResourceManager.GetString("DataViewControl_SaveCachedChanges", resourceCulture);

        internal static string DataWindow => ResourceManager.GetString("DataWindow", resourceCulture);

        internal static string DateExportFileFilter => ResourceManager.GetString("DateExportFileFilter", resourceCulture);

        internal static string DbCheckConstraint_Edit => ResourceManager.GetString("DbCheckConstraint_Edit", resourceCulture);

        internal static string DbColumn_EditColumn => ResourceManager.GetString("DbColumn_EditColumn", resourceCulture);

        internal static string DbColumn_ViewColumn => ResourceManager.GetString("DbColumn_ViewColumn", resourceCulture);

        internal static string DbCreationFailure => ResourceManager.GetString("DbCreationFailure", resourceCulture);

        internal static string DbForeignKey_Edit => ResourceManager.GetString("DbForeignKey_Edit", resourceCulture);

        internal static string DbIndex_Edit => ResourceManager.GetString("DbIndex_Edit", resourceCulture);

        internal static string DbObject_CannotRename => ResourceManager.GetString("DbObject_CannotRename", resourceCulture);

        internal static string DbObject_Compile => ResourceManager.GetString("DbObject_Compile", resourceCulture);

        internal static string DbObject_CompileDebug => ResourceManager.GetString("DbObject_CompileDebug", resourceCulture);

        internal static string DbObject_CompileDebugMenu => ResourceManager.GetString("DbObject_CompileDebugMenu", resourceCulture);

        internal static string DbObject_CompileDebugSuccessful => ResourceManager.GetString("DbObject_CompileDebugSuccessful", resourceCulture);

        internal static string DbObject_CompileErrors => ResourceManager.GetString("DbObject_CompileErrors", resourceCulture);

        internal static string DbObject_CompileMenu => ResourceManager.GetString("DbObject_CompileMenu", resourceCulture);

        internal static string DbObject_CompileSuccessful => ResourceManager.GetString("DbObject_CompileSuccessful", resourceCulture);

        internal static string DbObject_CompileWarnings => ResourceManager.GetString("DbObject_CompileWarnings", resourceCulture);

        internal static string DbObject_ConfirmDrop => ResourceManager.GetString("DbObject_ConfirmDrop", resourceCulture);

        internal static string DbObject_Debug => ResourceManager.GetString("DbObject_Debug", resourceCulture);

        internal static string DbObject_MenuDebug => ResourceManager.GetString("DbObject_MenuDebug", resourceCulture);

        internal static string DbPrimaryKey_Edit => ResourceManager.GetString("DbPrimaryKey_Edit", resourceCulture);

        internal static string DbPrivilegeEditorForm_chkDatabasesViewToolTip => ResourceManager.GetString("DbPrivilegeEditorForm_chkDatabasesViewToolTip", resourceCulture);

        internal static string DbTable_ConfirmTruncate => ResourceManager.GetString("DbTable_ConfirmTruncate", resourceCulture);

        internal static string DbTable_Edit => ResourceManager.GetString("DbTable_Edit", resourceCulture);

        internal static string DbTable_RetrieveData => ResourceManager.GetString("DbTable_RetrieveData", resourceCulture);

        internal static string DbTable_Truncate => ResourceManager.GetString("DbTable_Truncate", resourceCulture);

        internal static string DbTable_TruncateSuccess => ResourceManager.GetString("DbTable_TruncateSuccess", resourceCulture);

        internal static string DbTigger_Drop => ResourceManager.GetString("DbTigger_Drop", resourceCulture);

        internal static string DbTrigger_Edit => ResourceManager.GetString("DbTrigger_Edit", resourceCulture);

        internal static string DbUniqueKey_Edit => ResourceManager.GetString("DbUniqueKey_Edit", resourceCulture);

        internal static string DbUserEditor_DropUser => ResourceManager.GetString("DbUserEditor_DropUser", resourceCulture);

        internal static string DbView_Edit => ResourceManager.GetString("DbView_Edit", resourceCulture);

        internal static string DdlDocumentPage_Caption => ResourceManager.GetString("DdlDocumentPage_Caption", resourceCulture);

        internal static string DdlDocumentPage_Description => ResourceManager.GetString("DdlDocumentPage_Description", resourceCulture);

        internal static string DdlObjectPage_Caption => ResourceManager.GetString("DdlObjectPage_Caption", resourceCulture);

        internal static string DdlObjectPage_Description => ResourceManager.GetString("DdlObjectPage_Description", resourceCulture);

        internal static string DdlOption_AppendDdlToActiveDocument => ResourceManager.GetString("DdlOption_AppendDdlToActiveDocument", resourceCulture);

        internal static string DdlOption_DisableConstraints => ResourceManager.GetString("DdlOption_DisableConstraints", resourceCulture);

        internal static string DdlOption_ExcludeColumnDefaultValues => ResourceManager.GetString("DdlOption_ExcludeColumnDefaultValues", resourceCulture);

        internal static string DdlOption_GenerateComments => ResourceManager.GetString("DdlOption_GenerateComments", resourceCulture);

        internal static string DdlOption_IncludeCascadeConstraints => ResourceManager.GetString("DdlOption_IncludeCascadeConstraints", resourceCulture);

        internal static string DdlOption_IncludeComments => ResourceManager.GetString("DdlOption_IncludeComments", resourceCulture);

        internal static string DdlOption_IncludeConstraints => ResourceManager.GetString("DdlOption_IncludeConstraints", resourceCulture);

        internal static string DdlOption_IncludeDrop => ResourceManager.GetString("DdlOption_IncludeDrop", resourceCulture);

        internal static string DdlOption_IncludeEncryptedPassword => ResourceManager.GetString("DdlOption_IncludeEncryptedPassword", resourceCulture);

        internal static string DdlOption_IncludeEncryption => ResourceManager.GetString("DdlOption_IncludeEncryption", resourceCulture);

        internal static string DdlOption_IncludeGrants => ResourceManager.GetString("DdlOption_IncludeGrants", resourceCulture);

        internal static string DdlOption_IncludeIndexes => ResourceManager.GetString("DdlOption_IncludeIndexes", resourceCulture);

        internal static string DdlOption_IncludeObjectGrants => ResourceManager.GetString("DdlOption_IncludeObjectGrants", resourceCulture);

        internal static string DdlOption_IncludePrimaryKey => ResourceManager.GetString("DdlOption_IncludePrimaryKey", resourceCulture);

        internal static string DdlOption_IncludePurge => ResourceManager.GetString("DdlOption_IncludePurge", resourceCulture);

        internal static string DdlOption_IncludeTriggers => ResourceManager.GetString("DdlOption_IncludeTriggers", resourceCulture);

        internal static string DdlOption_ShowDdlOptions => ResourceManager.GetString("DdlOption_ShowDdlOptions", resourceCulture);

        internal static string DdlOption_UseCreateOrReplace => ResourceManager.GetString("DdlOption_UseCreateOrReplace", resourceCulture);

        internal static string DdlOption_UseSchemaNamePrefix => ResourceManager.GetString("DdlOption_UseSchemaNamePrefix", resourceCulture);

        internal static string DdlOptionPage_Display => ResourceManager.GetString("DdlOptionPage_Display", resourceCulture);

        internal static string DdlOptionsCategory_Data => ResourceManager.GetString("DdlOptionsCategory_Data", resourceCulture);

        internal static string DdlOptionsCategory_General => ResourceManager.GetString("DdlOptionsCategory_General", resourceCulture);

        internal static string DdlOptionsCategory_Global => ResourceManager.GetString("DdlOptionsCategory_Global", resourceCulture);

        internal static string DdlOptionsCategory_Partitions => ResourceManager.GetString("DdlOptionsCategory_Partitions", resourceCulture);

        internal static string DdlOptionsCategory_Tables => ResourceManager.GetString("DdlOptionsCategory_Tables", resourceCulture);

        internal static string DdlOptionsCategory_Users => ResourceManager.GetString("DdlOptionsCategory_Users", resourceCulture);

        internal static string DdlOptionsPage_Caption => ResourceManager.GetString("DdlOptionsPage_Caption", resourceCulture);

        internal static string DdlOptionsPage_CaptionForSchemaExport => ResourceManager.GetString("DdlOptionsPage_CaptionForSchemaExport", resourceCulture);

        internal static string DdlOptionsPage_Description => ResourceManager.GetString("DdlOptionsPage_Description", resourceCulture);

        internal static string DdlOptionsPage_DescriptionForSchemaExport => ResourceManager.GetString("DdlOptionsPage_DescriptionForSchemaExport", resourceCulture);

        internal static string DdlProgressPage_Caption => ResourceManager.GetString("DdlProgressPage_Caption", resourceCulture);

        internal static string DdlProgressPage_Description => ResourceManager.GetString("DdlProgressPage_Description", resourceCulture);

        internal static string DdlWizard => ResourceManager.GetString("DdlWizard", resourceCulture);

        internal static string DdlWizard_FinishText => ResourceManager.GetString("DdlWizard_FinishText", resourceCulture);

        internal static string DdlWizard_NameText => ResourceManager.GetString("DdlWizard_NameText", resourceCulture);

        internal static string DdlWizard_NextText => ResourceManager.GetString("DdlWizard_NextText", resourceCulture);

        internal static string DdlWizard_ProgressPageCaption => ResourceManager.GetString("DdlWizard_ProgressPageCaption", resourceCulture);

        internal static string DdlWizard_ProgressPageDescription => ResourceManager.GetString("DdlWizard_ProgressPageDescription", resourceCulture);

        internal static string DdlWizard_StartText => ResourceManager.GetString("DdlWizard_StartText", resourceCulture);

        internal static string DebugBar_DisplayName => ResourceManager.GetString("DebugBar_DisplayName", resourceCulture);

        internal static string DebugBreakCmdText => ResourceManager.GetString("DebugBreakCmdText", resourceCulture);

        internal static string DebugBreakCmdToolTip => ResourceManager.GetString("DebugBreakCmdToolTip", resourceCulture);

        internal static string DebugBreakpointsCmdText => ResourceManager.GetString("DebugBreakpointsCmdText", resourceCulture);

        internal static string DebugBreakpointsCmdToolTip => ResourceManager.GetString("DebugBreakpointsCmdToolTip", resourceCulture);

        internal static string DebugCallStackCmdText => ResourceManager.GetString("DebugCallStackCmdText", resourceCulture);

        internal static string DebugCallStackCmdToolTip => ResourceManager.GetString("DebugCallStackCmdToolTip", resourceCulture);

        internal static string DebugCmdText => ResourceManager.GetString("DebugCmdText", resourceCulture);

        internal static string DebugCmdToolTip => ResourceManager.GetString("DebugCmdToolTip", resourceCulture);

        internal static string DebugDeleteBreakpointsCmdText => ResourceManager.GetString("DebugDeleteBreakpointsCmdText", resourceCulture);

        internal static string DebugDeleteBreakpointsCmdTooltip => ResourceManager.GetString("DebugDeleteBreakpointsCmdTooltip", resourceCulture);

        internal static string DebugEvaluateError => ResourceManager.GetString("DebugEvaluateError", resourceCulture);

        internal static string DebugRestartCmd => ResourceManager.GetString("DebugRestartCmd", resourceCulture);

        internal static string DebugRestartCmdToolTip => ResourceManager.GetString("DebugRestartCmdToolTip", resourceCulture);

        internal static string DebugSaveSuggestion => ResourceManager.GetString("DebugSaveSuggestion", resourceCulture);

        internal static string DebugStepIntoCmdText => ResourceManager.GetString("DebugStepIntoCmdText", resourceCulture);

        internal static string DebugStepIntoCmdToolTip => ResourceManager.GetString("DebugStepIntoCmdToolTip", resourceCulture);

        internal static string DebugStepOutCmdText => ResourceManager.GetString("DebugStepOutCmdText", resourceCulture);

        internal static string DebugStepOutCmdToolTip => ResourceManager.GetString("DebugStepOutCmdToolTip", resourceCulture);

        internal static string DebugStepOverCmdText => ResourceManager.GetString("DebugStepOverCmdText", resourceCulture);

        internal static string DebugStepOverCmdToolTip => ResourceManager.GetString("DebugStepOverCmdToolTip", resourceCulture);

        internal static string DebugStopCmdText => ResourceManager.GetString("DebugStopCmdText", resourceCulture);

        internal static string DebugStopCmdToolTip => ResourceManager.GetString("DebugStopCmdToolTip", resourceCulture);

        internal static string DebugToggleBreakpointCmdText => ResourceManager.GetString("DebugToggleBreakpointCmdText", resourceCulture);

        internal static string DebugToggleBreakpointCmdToolTip => ResourceManager.GetString("DebugToggleBreakpointCmdToolTip", resourceCulture);

        internal static string DebugWatchesCmdText => ResourceManager.GetString("DebugWatchesCmdText", resourceCulture);

        internal static string DebugWatchesCmdToolTip => ResourceManager.GetString("DebugWatchesCmdToolTip", resourceCulture);

        internal static string DebugWindowsBar_DisplayName => ResourceManager.GetString("DebugWindowsBar_DisplayName", resourceCulture);

        internal static string DefaultPlanItemDescription => ResourceManager.GetString("DefaultPlanItemDescription", resourceCulture);

        internal static string DeleteButton => ResourceManager.GetString("DeleteButton", resourceCulture);

        internal static string DeleteColumnCmdText => ResourceManager.GetString("DeleteColumnCmdText", resourceCulture);

        internal static string DeleteColumnCmdToolTip => ResourceManager.GetString("DeleteColumnCmdToolTip", resourceCulture);

        internal static string DeleteCommandFailed => ResourceManager.GetString("DeleteCommandFailed", resourceCulture);

        internal static string DeleteCommandFailedNoKeyInfo => ResourceManager.GetString("DeleteCommandFailedNoKeyInfo", resourceCulture);

        internal static string DeleteConstraintCmdText => ResourceManager.GetString("DeleteConstraintCmdText", resourceCulture);

        internal static string DeleteConstraintCmdToolTip => ResourceManager.GetString("DeleteConstraintCmdToolTip", resourceCulture);

        internal static string DeleteIndexCmdText => ResourceManager.GetString("DeleteIndexCmdText", resourceCulture);

        internal static string DeleteIndexCmdToolTip => ResourceManager.GetString("DeleteIndexCmdToolTip", resourceCulture);

        internal static string DeleteToolBar => ResourceManager.GetString("DeleteToolBar", resourceCulture);

        internal static string DelRowCmdText => ResourceManager.GetString("DelRowCmdText", resourceCulture);

        internal static string DelRowCmdToolTip => ResourceManager.GetString("DelRowCmdToolTip", resourceCulture);

        internal static string DeployAlreadyStarted_Restart => ResourceManager.GetString("DeployAlreadyStarted_Restart", resourceCulture);

        internal static string DeployCurrentOutput => ResourceManager.GetString("DeployCurrentOutput", resourceCulture);

        internal static string DeployReportOutput => ResourceManager.GetString("DeployReportOutput", resourceCulture);

        internal static string DeployStartedOutput => ResourceManager.GetString("DeployStartedOutput", resourceCulture);

        internal static string DeployWarning => ResourceManager.GetString("DeployWarning", resourceCulture);

        internal static string DescriptionCmdText => ResourceManager.GetString("DescriptionCmdText", resourceCulture);

        internal static string DescriptionCmdToolTip => ResourceManager.GetString("DescriptionCmdToolTip", resourceCulture);

        internal static string Design => ResourceManager.GetString("Design", resourceCulture);

        internal static string DesignSqlCmdText => ResourceManager.GetString("DesignSqlCmdText", resourceCulture);

        internal static string DesignSqlCmdToolTip => ResourceManager.GetString("DesignSqlCmdToolTip", resourceCulture);

        internal static string DestinationInvalidPath => ResourceManager.GetString("DestinationInvalidPath", resourceCulture);

        internal static string DirectoryNotExist => ResourceManager.GetString("DirectoryNotExist", resourceCulture);

        internal static string DisableBreakpointCmdText => ResourceManager.GetString("DisableBreakpointCmdText", resourceCulture);

        internal static string DisableBreakpointCmdToolTip => ResourceManager.GetString("DisableBreakpointCmdToolTip", resourceCulture);

        internal static string DiscardButton => ResourceManager.GetString("DiscardButton", resourceCulture);

        internal static string Disconnected => ResourceManager.GetString("Disconnected", resourceCulture);

        internal static string Document_LoadNotSupported => ResourceManager.GetString("Document_LoadNotSupported", resourceCulture);

        internal static string Document_ReadOnly => ResourceManager.GetString("Document_ReadOnly", resourceCulture);

        internal static string Document_SaveasOverwrite => ResourceManager.GetString("Document_SaveasOverwrite", resourceCulture);

        internal static string DocumentManager_CloseMenuText => ResourceManager.GetString("DocumentManager_CloseMenuText", resourceCulture);

        /// <summary>
        /// A misspelled property name fails at compile time. A misspelled key literal still
        /// compiles and only shows up at run time, when the property returns null.
        /// </summary>
        internal static string DocumentManager_MoveNextMenuText => ResourceManager.GetString("DocumentManager_MoveNextMenuText", resourceCulture);

        internal static string DocumentManager_MovePreviousMenuText => ResourceManager.GetString("DocumentManager_MovePreviousMenuText", resourceCulture);

        internal static string DocumentManager_NewHorizontalMenuText => ResourceManager.GetString("DocumentManager_NewHorizontalMenuText", resourceCulture);

        internal static string DocumentManager_NewVerticalMenuText => ResourceManager.GetString("DocumentManager_NewVerticalMenuText", resourceCulture);

        internal static string DocumentManager_ProminentMenuText => ResourceManager.GetString("DocumentManager_ProminentMenuText", resourceCulture);

        internal static string DocumentManager_RebalanceMenuText => ResourceManager.GetString("DocumentManager_RebalanceMenuText", resourceCulture);

        internal static string DocumentNameUsed => ResourceManager.GetString("DocumentNameUsed", resourceCulture);

        internal static string DocumentsService_Connection => ResourceManager.GetString("DocumentsService_Connection", resourceCulture);

        internal static string DocumentsService_DocumentConnection => ResourceManager.GetString("DocumentsService_DocumentConnection", resourceCulture);

        internal static string DocumentsService_NoChangeConnection => ResourceManager.GetString("DocumentsService_NoChangeConnection", resourceCulture);

        internal static string DoneMessage => ResourceManager.GetString("DoneMessage", resourceCulture);

        internal static string Duplicate => ResourceManager.GetString("Duplicate", resourceCulture);

        internal static string DuplicateQuickly => ResourceManager.GetString("DuplicateQuickly", resourceCulture);

        internal static string DynamicHelpCmdText => ResourceManager.GetString("DynamicHelpCmdText", resourceCulture);

        internal static string DynamicHelpCmdToolTip => ResourceManager.GetString("DynamicHelpCmdToolTip", resourceCulture);

        internal static string DynamicHelpWindowCaption => ResourceManager.GetString("DynamicHelpWindowCaption", resourceCulture);

        internal static string EditAdvancedBar_DisplayName => ResourceManager.GetString("EditAdvancedBar_DisplayName", resourceCulture);

        internal static string EditBar_DisplayName => ResourceManager.GetString("EditBar_DisplayName", resourceCulture);

        internal static string EditBookmarksBar_DisplayName => ResourceManager.GetString("EditBookmarksBar_DisplayName", resourceCulture);

        internal static string EditButton => ResourceManager.GetString("EditButton", resourceCulture);

        internal static string EditClearBookmarksCmdText => ResourceManager.GetString("EditClearBookmarksCmdText", resourceCulture);

        internal static string EditClearBookmarksCmdToolTip => ResourceManager.GetString("EditClearBookmarksCmdToolTip", resourceCulture);

        internal static string EditCodeCompletionBar_DisplayName => ResourceManager.GetString("EditCodeCompletionBar_DisplayName", resourceCulture);

        internal static string EditColumnCmdText => ResourceManager.GetString("EditColumnCmdText", resourceCulture);

        internal static string EditCommentCodeCmdText => ResourceManager.GetString("EditCommentCodeCmdText", resourceCulture);

        internal static string EditCommentCodeCmdToolTip => ResourceManager.GetString("EditCommentCodeCmdToolTip", resourceCulture);

        internal static string EditCompleteWordCmdText => ResourceManager.GetString("EditCompleteWordCmdText", resourceCulture);

        internal static string EditCompleteWordCmdToolTip => ResourceManager.GetString("EditCompleteWordCmdToolTip", resourceCulture);

        internal static string EditConstraintCmdText => ResourceManager.GetString("EditConstraintCmdText", resourceCulture);

        internal static string EditDecreaseIndentCmdText => ResourceManager.GetString("EditDecreaseIndentCmdText", resourceCulture);

        internal static string EditDecreaseIndentCmdToolTip => ResourceManager.GetString("EditDecreaseIndentCmdToolTip", resourceCulture);

        internal static string EditDeleteCmdText => ResourceManager.GetString("EditDeleteCmdText", resourceCulture);

        internal static string EditDeleteCmdToolTip => ResourceManager.GetString("EditDeleteCmdToolTip", resourceCulture);

        internal static string EditFindCmdText => ResourceManager.GetString("EditFindCmdText", resourceCulture);

        internal static string EditFindCmdTooltip => ResourceManager.GetString("EditFindCmdTooltip", resourceCulture);

        internal static string EditFindInFilesCmdText => ResourceManager.GetString("EditFindInFilesCmdText", resourceCulture);

        internal static string EditFindInFilesCmdTooltip => ResourceManager.GetString("EditFindInFilesCmdTooltip", resourceCulture);

        internal static string EditFindNextCmdText => ResourceManager.GetString("EditFindNextCmdText", resourceCulture);

        internal static string EditFindNextCmdToolTip => ResourceManager.GetString("EditFindNextCmdToolTip", resourceCulture);

        internal static string EditFindPreviousCmdText => ResourceManager.GetString("EditFindPreviousCmdText", resourceCulture);

        internal static string EditFindPreviousCmdToolTip => ResourceManager.GetString("EditFindPreviousCmdToolTip", resourceCulture);

        internal static string EditFindReplaceBar_DisplayName => ResourceManager.GetString("EditFindReplaceBar_DisplayName", resourceCulture);

        internal static string EditFindReplaceCmdText => ResourceManager.GetString("EditFindReplaceCmdText", resourceCulture);

        internal static string EditFindReplaceCmdTooltip => ResourceManager.GetString("EditFindReplaceCmdTooltip", resourceCulture);

        internal static string EditGotoCmdText => ResourceManager.GetString("EditGotoCmdText", resourceCulture);

        internal static string EditGotoCmdTooltip => ResourceManager.GetString("EditGotoCmdTooltip", resourceCulture);

        internal static string EditIncreaseIndentCmdText => ResourceManager.GetString("EditIncreaseIndentCmdText", resourceCulture);

        internal static string EditIncreaseIndentCmdToolTip => ResourceManager.GetString("EditIncreaseIndentCmdToolTip", resourceCulture);

        internal static string EditIncSearchCmdText => ResourceManager.GetString("EditIncSearchCmdText", resourceCulture);

        internal static string EditIncSearchCmdTooltip => ResourceManager.GetString("EditIncSearchCmdTooltip", resourceCulture);

        internal static string EditIncSearchFromBeginCmdText => ResourceManager.GetString("EditIncSearchFromBeginCmdText", resourceCulture);

        internal static string EditIncSearchFromBeginCmdTooltip => ResourceManager.GetString("EditIncSearchFromBeginCmdTooltip", resourceCulture);

        internal static string EditIndexCmdText => ResourceManager.GetString("EditIndexCmdText", resourceCulture);

        internal static string EditInsertTemplateCmdText => ResourceManager.GetString("EditInsertTemplateCmdText", resourceCulture);

        internal static string EditInsertTemplateCmdTooltip => ResourceManager.GetString("EditInsertTemplateCmdTooltip", resourceCulture);

        internal static string EditListMembersCmdText => ResourceManager.GetString("EditListMembersCmdText", resourceCulture);

        internal static string EditListMembersCmdToolTip => ResourceManager.GetString("EditListMembersCmdToolTip", resourceCulture);

        internal static string EditMakeLowerCmdText => ResourceManager.GetString("EditMakeLowerCmdText", resourceCulture);

        internal static string EditMakeLowerCmdTooltip => ResourceManager.GetString("EditMakeLowerCmdTooltip", resourceCulture);

        internal static string EditMakeUpperCmdText => ResourceManager.GetString("EditMakeUpperCmdText", resourceCulture);

        internal static string EditMakeUpperCmdTooltip => ResourceManager.GetString("EditMakeUpperCmdTooltip", resourceCulture);

        internal static string EditNextBookmarkCmdText => ResourceManager.GetString("EditNextBookmarkCmdText", resourceCulture);

        internal static string EditNextBookmarkCmdToolTip => ResourceManager.GetString("EditNextBookmarkCmdToolTip", resourceCulture);

        internal static string EditOutliningBar_DisplayName => ResourceManager.GetString("EditOutliningBar_DisplayName", resourceCulture);

        internal static string EditParameterInfoCmdText => ResourceManager.GetString("EditParameterInfoCmdText", resourceCulture);

        internal static string EditParameterInfoCmdToolTip => ResourceManager.GetString("EditParameterInfoCmdToolTip", resourceCulture);

        internal static string EditPrevBookmarkCmdText => ResourceManager.GetString("EditPrevBookmarkCmdText", resourceCulture);

        internal static string EditPrevBookmarkCmdToolTip => ResourceManager.GetString("EditPrevBookmarkCmdToolTip", resourceCulture);

        internal static string EditQuickInfoCmdText => ResourceManager.GetString("EditQuickInfoCmdText", resourceCulture);

        internal static string EditQuickInfoCmdToolTip => ResourceManager.GetString("EditQuickInfoCmdToolTip", resourceCulture);

        internal static string EditReplaceInFilesCmdText => ResourceManager.GetString("EditReplaceInFilesCmdText", resourceCulture);

        internal static string EditReplaceInFilesCmdTooltip => ResourceManager.GetString("EditReplaceInFilesCmdTooltip", resourceCulture);

        internal static string EditReverseIncSearchCmdText => ResourceManager.GetString("EditReverseIncSearchCmdText", resourceCulture);

        internal static string EditReverseIncSearchCmdTooltip => ResourceManager.GetString("EditReverseIncSearchCmdTooltip", resourceCulture);

        internal static string EditSearchBar_DisplayName => ResourceManager.GetString("EditSearchBar_DisplayName", resourceCulture);

        internal static string EditStartOutliningCmdText => ResourceManager.GetString("EditStartOutliningCmdText", resourceCulture);

        internal static string EditStartOutliningCmdTooltip => ResourceManager.GetString("EditStartOutliningCmdTooltip", resourceCulture);

        internal static string EditStopOutliningCmdText => ResourceManager.GetString("EditStopOutliningCmdText", resourceCulture);

        internal static string EditStopOutliningCmdTooltip => ResourceManager.GetString("EditStopOutliningCmdTooltip", resourceCulture);

        internal static string EditToggleAllOutliningCmdText => ResourceManager.GetString("EditToggleAllOutliningCmdText", resourceCulture);

        internal static string EditToggleAllOutliningCmdTooltip => ResourceManager.GetString("EditToggleAllOutliningCmdTooltip", resourceCulture);

        internal static string EditToggleBookmarkCmdText => ResourceManager.GetString("EditToggleBookmarkCmdText", resourceCulture);

        internal static string EditToggleBookmarkCmdToolTip => ResourceManager.GetString("EditToggleBookmarkCmdToolTip", resourceCulture);

        internal static string EditToggleExpansionCmdText => ResourceManager.GetString("EditToggleExpansionCmdText", resourceCulture);

        internal static string EditToggleExpansionCmdTooltip => ResourceManager.GetString("EditToggleExpansionCmdTooltip", resourceCulture);

        internal static string EditUncommentCodeCmdText => ResourceManager.GetString("EditUncommentCodeCmdText", resourceCulture);

        internal static string EditUncommentCodeCmdToolTip => ResourceManager.GetString("EditUncommentCodeCmdToolTip", resourceCulture);

        internal static string EditViewSpacesCmdText => ResourceManager.GetString("EditViewSpacesCmdText", resourceCulture);

        internal static string EditViewSpacesCmdTooltip => ResourceManager.GetString("EditViewSpacesCmdTooltip", resourceCulture);

        internal static string EditWordWrapCmdText => ResourceManager.GetString("EditWordWrapCmdText", resourceCulture);

        internal static string EditWordWrapCmdTooltip => ResourceManager.GetString("EditWordWrapCmdTooltip", resourceCulture);

        /// <summary>
        /// The key starts with a lowercase letter. Under the case-sensitive lookup, "EMailLabel"
        /// would not find this entry.
        /// </summary>
        internal static string eMailLabel => ResourceManager.GetString("eMailLabel", resourceCulture);

        /// <summary>
        /// SR.Empty is a resource lookup, not string.Empty. It yields whatever text is stored under
        /// "Empty" for the culture, or null when the key is missing.
        /// </summary>
        internal static string Empty => ResourceManager.GetString("Empty", resourceCulture);

        internal static string EmptyCellCmdText => ResourceManager.GetString("EmptyCellCmdText", resourceCulture);

        internal static string EmptyCellCmdToolTip => ResourceManager.GetString("EmptyCellCmdToolTip", resourceCulture);

        internal static string EmptyOutline => ResourceManager.GetString("EmptyOutline", resourceCulture);

        internal static string EmptyViewOutline => ResourceManager.GetString("EmptyViewOutline", resourceCulture);

        internal static string EnableBreakpointCmdText => ResourceManager.GetString("EnableBreakpointCmdText", resourceCulture);

        internal static string EnableBreakpointCmdToolTip => ResourceManager.GetString("EnableBreakpointCmdToolTip", resourceCulture);

        internal static string EnterDatabaseName => ResourceManager.GetString("EnterDatabaseName", resourceCulture);

        internal static string EnterTableName => ResourceManager.GetString("EnterTableName", resourceCulture);

        internal static string Error => ResourceManager.GetString("Error", resourceCulture);

        internal static string ErrorGeneratingDDL => ResourceManager.GetString("ErrorGeneratingDDL", resourceCulture);

        internal static string ErrorGeneratingDDLDescribe => ResourceManager.GetString("ErrorGeneratingDDLDescribe", resourceCulture);

        internal static string ErrorListCaption => ResourceManager.GetString("ErrorListCaption", resourceCulture);

        internal static string ErrorNavigationFailed => ResourceManager.GetString("ErrorNavigationFailed", resourceCulture);

        internal static string ErrorNavigationFailedExists => ResourceManager.GetString("ErrorNavigationFailedExists", resourceCulture);

        internal static string ErrorWithPosition => ResourceManager.GetString("ErrorWithPosition", resourceCulture);

        internal static string ExcelOptionsPage_Caption => ResourceManager.GetString("ExcelOptionsPage_Caption", resourceCulture);

        internal static string ExcelOptionsPage_Description => ResourceManager.GetString("ExcelOptionsPage_Description", resourceCulture);

        /// <summary>
        /// Inside SR, the simple name Exception binds to this string property and hides
        /// System.Exception. Code added to SR that constructs or catches that type has to write
        /// System.Exception.
        /// </summary>
        internal static string Exception => ResourceManager.GetString("Exception", resourceCulture);

        internal static string ExcludeFromProject => ResourceManager.GetString("ExcludeFromProject", resourceCulture);

        internal static string ExecPlanCmdText => ResourceManager.GetString("ExecPlanCmdText", resourceCulture);

        internal static string ExecPlanCmdToolTip => ResourceManager.GetString("ExecPlanCmdToolTip", resourceCulture);

        internal static string ExecuteCmdText => ResourceManager.GetString("ExecuteCmdText", resourceCulture);

        internal static string ExecuteCmdToolTip => ResourceManager.GetString("ExecuteCmdToolTip", resourceCulture);

        internal static string ExecuteCurrentCmdText => ResourceManager.GetString("ExecuteCurrentCmdText", resourceCulture);

        internal static string ExecuteCurrentCmdToolTip => ResourceManager.GetString("ExecuteCurrentCmdToolTip", resourceCulture);

        internal static string ExecuteSaveSuggestion => ResourceManager.GetString("ExecuteSaveSuggestion", resourceCulture);

        internal static string ExecuteSelectionCmdText => ResourceManager.GetString("ExecuteSelectionCmdText", resourceCulture);

        internal static string ExecuteSelectionCmdToolTip => ResourceManager.GetString("ExecuteSelectionCmdToolTip", resourceCulture);

        internal static string ExecutionPlanItem => ResourceManager.GetString("ExecutionPlanItem", resourceCulture);

        internal static string ExecutionPlanWrongStatement => ResourceManager.GetString("ExecutionPlanWrongStatement", resourceCulture);

        internal static string ExitCmdText => ResourceManager.GetString("ExitCmdText", resourceCulture);

        internal static string ExitCmdTooltip => ResourceManager.GetString("ExitCmdTooltip", resourceCulture);

        internal static string ExpImpText => ResourceManager.GetString("ExpImpText", resourceCulture);

        internal static string ExplorerCaption => ResourceManager.GetString("ExplorerCaption", resourceCulture);

        internal static string ExportColumnsPage_Caption => ResourceManager.GetString("ExportColumnsPage_Caption", resourceCulture);

        internal static string ExportColumnsPage_Description => ResourceManager.GetString("ExportColumnsPage_Description", resourceCulture);

        internal static string ExportDataCmdText => ResourceManager.GetString("ExportDataCmdText", resourceCulture);

        internal static string ExportDataCmdToolTip => ResourceManager.GetString("ExportDataCmdToolTip", resourceCulture);

        internal static string ExportFinishPage_Caption => ResourceManager.GetString("ExportFinishPage_Caption", resourceCulture);

        internal static string ExportFinishPage_Description => ResourceManager.GetString("ExportFinishPage_Description", resourceCulture);

        internal static string ExportFinishPage_ExportFailMsg => ResourceManager.GetString("ExportFinishPage_ExportFailMsg", resourceCulture);

        internal static string ExportFinishPage_ExportSuccessMsg => ResourceManager.GetString("ExportFinishPage_ExportSuccessMsg", resourceCulture);

        internal static string Exporting => ResourceManager.GetString("Exporting", resourceCulture);

        internal static string ExportRangePage_Caption => ResourceManager.GetString("ExportRangePage_Caption", resourceCulture);

        internal static string ExportRangePage_Description => ResourceManager.GetString("ExportRangePage_Description", resourceCulture);

        internal static string ExportToProjectFile => ResourceManager.GetString("ExportToProjectFile", resourceCulture);

        internal static string ExportWizard_ConfirmAbortQuery => ResourceManager.GetString("ExportWizard_ConfirmAbortQuery", resourceCulture);

        internal static string ExportWizard_DataBackupingMsg => ResourceManager.GetString("ExportWizard_DataBackupingMsg", resourceCulture);

        internal static string ExportWizard_DataCachedMsg => ResourceManager.GetString("ExportWizard_DataCachedMsg", resourceCulture);

        internal static string ExportWizard_DataCachingMsg => ResourceManager.GetString("ExportWizard_DataCachingMsg", resourceCulture);

        internal static string ExportWizard_DataExportedMsg => ResourceManager.GetString("ExportWizard_DataExportedMsg", resourceCulture);

        internal static string ExportWizard_DataExportingMsg => ResourceManager.GetString("ExportWizard_DataExportingMsg", resourceCulture);

        internal static string ExportWizard_DestFileOpenErrorTitle => ResourceManager.GetString("ExportWizard_DestFileOpenErrorTitle", resourceCulture);

        internal static string ExportWizard_DirNotExistMsg => ResourceManager.GetString("ExportWizard_DirNotExistMsg", resourceCulture);

        internal static string ExportWizard_ExportAbortedMsg => ResourceManager.GetString("ExportWizard_ExportAbortedMsg", resourceCulture);

        internal static string ExportWizard_FileMsgCaption => ResourceManager.GetString("ExportWizard_FileMsgCaption", resourceCulture);

        internal static string ExportWizard_FileNotSpecified => ResourceManager.GetString("ExportWizard_FileNotSpecified", resourceCulture);

        internal static string ExportWizard_FinishText => ResourceManager.GetString("ExportWizard_FinishText", resourceCulture);

        internal static string ExportWizard_FirstElement => ResourceManager.GetString("ExportWizard_FirstElement", resourceCulture);

        internal static string ExportWizard_LoadTemplateFailed => ResourceManager.GetString("ExportWizard_LoadTemplateFailed", resourceCulture);

        internal static string ExportWizard_NameText => ResourceManager.GetString("ExportWizard_NameText", resourceCulture);

        internal static string ExportWizard_NextText => ResourceManager.GetString("ExportWizard_NextText", resourceCulture);

        internal static string ExportWizard_ProgressPageCaption => ResourceManager.GetString("ExportWizard_ProgressPageCaption", resourceCulture);

        internal static string ExportWizard_ProgressPageDescription => ResourceManager.GetString("ExportWizard_ProgressPageDescription", resourceCulture);

        internal static string ExportWizard_StartText => ResourceManager.GetString("ExportWizard_StartText", resourceCulture);

        internal static string ExportWizard_TemplateNotExists => ResourceManager.GetString("ExportWizard_TemplateNotExists", resourceCulture);

        internal static string ExportWizard_TemplateNotLoaded => ResourceManager.GetString("ExportWizard_TemplateNotLoaded", resourceCulture);

        internal static string ExternalModification => ResourceManager.GetString("ExternalModification", resourceCulture);

        internal static string FatalError_AccessProgramData => ResourceManager.GetString("FatalError_AccessProgramData", resourceCulture);

        internal static string FetchResult => ResourceManager.GetString("FetchResult", resourceCulture);

        internal static string FileAlreadyExists => ResourceManager.GetString("FileAlreadyExists", resourceCulture);

        internal static string FileBar_DisplayName => ResourceManager.GetString("FileBar_DisplayName", resourceCulture);

        internal static string FileBlankProjectCmdText => ResourceManager.GetString("FileBlankProjectCmdText", resourceCulture);

        internal static string FileBlankProjectCmdTooltip => ResourceManager.GetString("FileBlankProjectCmdTooltip", resourceCulture);

        internal static string FileCloseCmdText => ResourceManager.GetString("FileCloseCmdText", resourceCulture);

        internal static string FileCloseCmdTooltip => ResourceManager.GetString("FileCloseCmdTooltip", resourceCulture);

        internal static string FileCloseProjectCmdText => ResourceManager.GetString("FileCloseProjectCmdText", resourceCulture);

        internal static string FileCloseProjectCmdTooltip => ResourceManager.GetString("FileCloseProjectCmdTooltip", resourceCulture);

        internal static string FileFormatPage_Caption => ResourceManager.GetString("FileFormatPage_Caption", resourceCulture);

        internal static string FileFormatPage_Description => ResourceManager.GetString("FileFormatPage_Description", resourceCulture);

        internal static string FileInUse => ResourceManager.GetString("FileInUse", resourceCulture);

        internal static string FileItemAlreadyExists => ResourceManager.GetString("FileItemAlreadyExists", resourceCulture);

        internal static string FileNewBar_DisplayName => ResourceManager.GetString("FileNewBar_DisplayName", resourceCulture);

        internal static string FilePrintCmdText => ResourceManager.GetString("FilePrintCmdText", resourceCulture);

        internal static string FilePrintCmdTooltip => ResourceManager.GetString("FilePrintCmdTooltip", resourceCulture);

        internal static string FileProjectNewCmdText => ResourceManager.GetString("FileProjectNewCmdText", resourceCulture);

        internal static string FileProjectNewCmdTooltip => ResourceManager.GetString("FileProjectNewCmdTooltip", resourceCulture);

        internal static string FileProjectOpenCmdText => ResourceManager.GetString("FileProjectOpenCmdText", resourceCulture);

        internal static string FileProjectOpenCmdTooltip => ResourceManager.GetString("FileProjectOpenCmdTooltip", resourceCulture);

        internal static string FileRecentFilesBar_DisplayName => ResourceManager.GetString("FileRecentFilesBar_DisplayName", resourceCulture);

        internal static string FileRecentProjectsBar_DisplayName => ResourceManager.GetString("FileRecentProjectsBar_DisplayName", resourceCulture);

        internal static string FileSaveAsCmdText => ResourceManager.GetString("FileSaveAsCmdText", resourceCulture);

        internal static string FileSaveAsCmdTooltip => ResourceManager.GetString("FileSaveAsCmdTooltip", resourceCulture);

        internal static string FindCmdText => ResourceManager.GetString("FindCmdText", resourceCulture);

        internal static string FindCmdToolTip => ResourceManager.GetString("FindCmdToolTip", resourceCulture);

        internal static string FindInDbExplorer => ResourceManager.GetString("FindInDbExplorer", resourceCulture);

        internal static string FindInFilesCmdText => ResourceManager.GetString("FindInFilesCmdText", resourceCulture);

        internal static string FindInFilesCmdToolTip => ResourceManager.GetString("FindInFilesCmdToolTip", resourceCulture);

        internal static string FindInSecurityManager => ResourceManager.GetString("FindInSecurityManager", resourceCulture);

        internal static string FindObject => ResourceManager.GetString("FindObject", resourceCulture);

        internal static string FindObjectCaption => ResourceManager.GetString("FindObjectCaption", resourceCulture);

        internal static string FindObjectForm_CannotFindObject => ResourceManager.GetString("FindObjectForm_CannotFindObject", resourceCulture);

        internal static string FindObjectForm_Invalid_DataMask => ResourceManager.GetString("FindObjectForm_Invalid_DataMask", resourceCulture);

        internal static string FindObjectForm_No_Database => ResourceManager.GetString("FindObjectForm_No_Database", resourceCulture);

        internal static string FindObjectForm_No_ObjectTypes => ResourceManager.GetString("FindObjectForm_No_ObjectTypes", resourceCulture);

        internal static string FindObjectForm_ObjectType_Data => ResourceManager.GetString("FindObjectForm_ObjectType_Data", resourceCulture);

        internal static string FindObjectForm_ObjectType_Name => ResourceManager.GetString("FindObjectForm_ObjectType_Name", resourceCulture);

        internal static string FindObjectForm_ObjectType_Source => ResourceManager.GetString("FindObjectForm_ObjectType_Source", resourceCulture);

        internal static string FindObjectForm_SearchCanceled => ResourceManager.GetString("FindObjectForm_SearchCanceled", resourceCulture);

        internal static string FindObjectForm_SearchStated => ResourceManager.GetString("FindObjectForm_SearchStated", resourceCulture);

        internal static string FindObjectForm_SearchStatusData => ResourceManager.GetString("FindObjectForm_SearchStatusData", resourceCulture);

        internal static string FindObjectForm_SearchStatusName => ResourceManager.GetString("FindObjectForm_SearchStatusName", resourceCulture);

        internal static string FindObjectForm_SearchStatusSource => ResourceManager.GetString("FindObjectForm_SearchStatusSource", resourceCulture);

        internal static string FindObjectForm_StartSearch => ResourceManager.GetString("FindObjectForm_StartSearch", resourceCulture);

        internal static string FindObjectForm_StopSearch => ResourceManager.GetString("FindObjectForm_StopSearch", resourceCulture);

        internal static string FindObjectResultsCaption => ResourceManager.GetString("FindObjectResultsCaption", resourceCulture);

        internal static string FindObjectResultsCaption_Find => ResourceManager.GetString("FindObjectResultsCaption_Find", resourceCulture);

        internal static string FindObjectResultsCaption_FindFull => ResourceManager.GetString("FindObjectResultsCaption_FindFull", resourceCulture);

        internal static string FindObjects => ResourceManager.GetString("FindObjects", resourceCulture);

        internal static string FindOptions => ResourceManager.GetString("FindOptions", resourceCulture);

        internal static string FindReplaceCaption => ResourceManager.GetString("FindReplaceCaption", resourceCulture);

        internal static string FindResultsCaption => ResourceManager.GetString("FindResultsCaption", resourceCulture);

        internal static string FinishPage_Caption => ResourceManager.GetString("FinishPage_Caption", resourceCulture);

        internal static string FinishPage_Description => ResourceManager.GetString("FinishPage_Description", resourceCulture);

        internal static string FirstPageCmdText => ResourceManager.GetString("FirstPageCmdText", resourceCulture);

        internal static string FirstPageCmdToolTip => ResourceManager.GetString("FirstPageCmdToolTip", resourceCulture);

        internal static string FirstStepCmdText => ResourceManager.GetString("FirstStepCmdText", resourceCulture);

        internal static string FirstStepCmdToolTip => ResourceManager.GetString("FirstStepCmdToolTip", resourceCulture);

        internal static string FolderAlreadyExists => ResourceManager.GetString("FolderAlreadyExists", resourceCulture);

        internal static string FolderAlreadyExistsInRoot => ResourceManager.GetString("FolderAlreadyExistsInRoot", resourceCulture);

        internal static string FolderNameTooLong => ResourceManager.GetString("FolderNameTooLong", resourceCulture);

        internal static string FontSizeCmdText => ResourceManager.GetString("FontSizeCmdText", resourceCulture);

        internal static string FontSizeCmdToolTip => ResourceManager.GetString("FontSizeCmdToolTip", resourceCulture);

        internal static string ForCluster => ResourceManager.GetString("ForCluster", resourceCulture);

        internal static string ForDbLink => ResourceManager.GetString("ForDbLink", resourceCulture);

        internal static string ForFunction => ResourceManager.GetString("ForFunction", resourceCulture);

        internal static string ForMaterializedView => ResourceManager.GetString("ForMaterializedView", resourceCulture);

        internal static string ForMaterializedViewLog => ResourceManager.GetString("ForMaterializedViewLog", resourceCulture);

        internal static string ForPackage => ResourceManager.GetString("ForPackage", resourceCulture);

        internal static string ForProcedure => ResourceManager.GetString("ForProcedure", resourceCulture);

        internal static string ForProfile => ResourceManager.GetString("ForProfile", resourceCulture);

        internal static string ForRole => ResourceManager.GetString("ForRole", resourceCulture);

        internal static string ForSequence => ResourceManager.GetString("ForSequence", resourceCulture);

        internal static string ForSynonym => ResourceManager.GetString("ForSynonym", resourceCulture);

        internal static string ForTable => ResourceManager.GetString("ForTable", resourceCulture);

        internal static string ForTrigger => ResourceManager.GetString("ForTrigger", resourceCulture);

        internal static string ForType => ResourceManager.GetString("ForType", resourceCulture);

        internal static string ForUser => ResourceManager.GetString("ForUser", resourceCulture);

        internal static string ForView => ResourceManager.GetString("ForView", resourceCulture);

        internal static string FreezeView => ResourceManager.GetString("FreezeView", resourceCulture);

        internal static string FullDateTimeLongTime => ResourceManager.GetString("FullDateTimeLongTime", resourceCulture);

        internal static string FullDatetimeShortTime => ResourceManager.GetString("FullDatetimeShortTime", resourceCulture);

        internal static string FunctionDropped => ResourceManager.GetString("FunctionDropped", resourceCulture);

        internal static string GeneralDateTimeLongTime => ResourceManager.GetString("GeneralDateTimeLongTime", resourceCulture);

        internal static string GeneralDateTimeShortTime => ResourceManager.GetString("GeneralDateTimeShortTime", resourceCulture);

        /// <summary>
        /// The lowercase global:: alias qualifier is a separate token, so this property named
        /// Global does not interfere with it.
        /// </summary>
        internal static string Global => ResourceManager.GetString("Global", resourceCulture);

        internal static string GotoButton => ResourceManager.GetString("GotoButton", resourceCulture);

        internal static string GotoCmdText => ResourceManager.GetString("GotoCmdText", resourceCulture);

        internal static string GotoCmdToolTip => ResourceManager.GetString("GotoCmdToolTip", resourceCulture);

        internal static string GotoDefinitionCmdText => ResourceManager.GetString("GotoDefinitionCmdText", resourceCulture);

        internal static string GotoDefinitionCmdToolTip => ResourceManager.GetString("GotoDefinitionCmdToolTip", resourceCulture);

        internal static string GrantAll => ResourceManager.GetString("GrantAll", resourceCulture);

        internal static string GroupByCmdText => ResourceManager.GetString("GroupByCmdText", resourceCulture);

        internal static string GroupByCmdToolTip => ResourceManager.GetString("GroupByCmdToolTip", resourceCulture);

        internal static string GroupObjects => ResourceManager.GetString("GroupObjects", resourceCulture);

        internal static string HelpAboutCmdText => ResourceManager.GetString("HelpAboutCmdText", resourceCulture);

        internal static string HelpAboutCmdTooltip => ResourceManager.GetString("HelpAboutCmdTooltip", resourceCulture);

        internal static string HelpBar_DisplayName => ResourceManager.GetString("HelpBar_DisplayName", resourceCulture);

        internal static string HelpCmdText => ResourceManager.GetString("HelpCmdText", resourceCulture);

        internal static string HelpCmdTooltip => ResourceManager.GetString("HelpCmdTooltip", resourceCulture);

        internal static string HelpContentsControl_Caption => ResourceManager.GetString("HelpContentsControl_Caption", resourceCulture);

        internal static string HelpFeedBackPageCmdText => ResourceManager.GetString("HelpFeedBackPageCmdText", resourceCulture);

        internal static string HelpFeedBackPageCmdTooltip => ResourceManager.GetString("HelpFeedBackPageCmdTooltip", resourceCulture);

        internal static string HelpIndexControl_Caption => ResourceManager.GetString("HelpIndexControl_Caption", resourceCulture);

        internal static string HelpIndexResultsControl_Caption => ResourceManager.GetString("HelpIndexResultsControl_Caption", resourceCulture);

        internal static string HelpSearchControl_Caption => ResourceManager.GetString("HelpSearchControl_Caption", resourceCulture);

        internal static string HelpSearchResultsControl_Caption => ResourceManager.GetString("HelpSearchResultsControl_Caption", resourceCulture);

        internal static string HideCmdText => ResourceManager.GetString("HideCmdText", resourceCulture);

        internal static string HistoryCmdText => ResourceManager.GetString("HistoryCmdText", resourceCulture);

        internal static string HistoryCmdToolTip => ResourceManager.GetString("HistoryCmdToolTip", resourceCulture);

        internal static string HomeCmdText => ResourceManager.GetString("HomeCmdText", resourceCulture);

        internal static string HomeCmdToolTip => ResourceManager.GetString("HomeCmdToolTip", resourceCulture);

        internal static string HomePageLocationMustBeSpecified => ResourceManager.GetString("HomePageLocationMustBeSpecified", resourceCulture);

        internal static string HtmlFileFilter => ResourceManager.GetString("HtmlFileFilter", resourceCulture);

        internal static string HtmlOptionsPage_Caption => ResourceManager.GetString("HtmlOptionsPage_Caption", resourceCulture);

        internal static string HtmlOptionsPage_Description => ResourceManager.GetString("HtmlOptionsPage_Description", resourceCulture);

        internal static string IdeDataConnectionService_NoProviders => ResourceManager.GetString("IdeDataConnectionService_NoProviders", resourceCulture);

        internal static string IgnoreAllErrors => ResourceManager.GetString("IgnoreAllErrors", resourceCulture);

        internal static string IgnoreButton => ResourceManager.GetString("IgnoreButton", resourceCulture);

        internal static string ImageFileFilter => ResourceManager.GetString("ImageFileFilter", resourceCulture);

        internal static string ImportError => ResourceManager.GetString("ImportError", resourceCulture);

        internal static string InsertBlock => ResourceManager.GetString("InsertBlock", resourceCulture);

        internal static string InsertColumnCmdText => ResourceManager.GetString("InsertColumnCmdText", resourceCulture);

        internal static string InsertCommandFailed => ResourceManager.GetString("InsertCommandFailed", resourceCulture);

        internal static string InsertIntoDocument => ResourceManager.GetString("InsertIntoDocument", resourceCulture);

        internal static string InsertSnippetCmdText => ResourceManager.GetString("InsertSnippetCmdText", resourceCulture);

        internal static string InsertSnippetCmdToolTip => ResourceManager.GetString("InsertSnippetCmdToolTip", resourceCulture);

        internal static string InsertSqlCmdText => ResourceManager.GetString("InsertSqlCmdText", resourceCulture);

        internal static string InsertSqlCmdToolTip => ResourceManager.GetString("InsertSqlCmdToolTip", resourceCulture);

        internal static string InsufficientPrivileges => ResourceManager.GetString("InsufficientPrivileges", resourceCulture);

        internal static string InvalidConnectionLink => ResourceManager.GetString("InvalidConnectionLink", resourceCulture);

        internal static string InvalidDdl => ResourceManager.GetString("InvalidDdl", resourceCulture);

        internal static string InvalidFileItem => ResourceManager.GetString("InvalidFileItem", resourceCulture);

        internal static string InvalidFolderName => ResourceManager.GetString("InvalidFolderName", resourceCulture);

        internal static string InvalidLargeValue => ResourceManager.GetString("InvalidLargeValue", resourceCulture);

        internal static string InvalidMruCount => ResourceManager.GetString("InvalidMruCount", resourceCulture);

        internal static string InvalidObjectLink => ResourceManager.GetString("InvalidObjectLink", resourceCulture);

        internal static string InvalidPageSize => ResourceManager.GetString("InvalidPageSize", resourceCulture);

        internal static string InvalidParameterOrValue => ResourceManager.GetString("InvalidParameterOrValue", resourceCulture);

        internal static string InvalidPathFormat => ResourceManager.GetString("InvalidPathFormat", resourceCulture);

        internal static string InvalidProjectFile => ResourceManager.GetString("InvalidProjectFile", resourceCulture);

        internal static string InvalidProjectName => ResourceManager.GetString("InvalidProjectName", resourceCulture);

        internal static string InvalidProjectType => ResourceManager.GetString("InvalidProjectType", resourceCulture);

        internal static string InvalidRecentProject => ResourceManager.GetString("InvalidRecentProject", resourceCulture);

        internal static string InvalidTabSize => ResourceManager.GetString("InvalidTabSize", resourceCulture);

        internal static string InvalidUndoLimit => ResourceManager.GetString("InvalidUndoLimit", resourceCulture);

        internal static string LargeIcons => ResourceManager.GetString("LargeIcons", resourceCulture);

        internal static string LastPageCmdText => ResourceManager.GetString("LastPageCmdText", resourceCulture);

        internal static string LastPageCmdToolTip => ResourceManager.GetString("LastPageCmdToolTip", resourceCulture);

        internal static string LeftJoinCmdText => ResourceManager.GetString("LeftJoinCmdText", resourceCulture);

        internal static string LeftJoinCmdToolTip => ResourceManager.GetString("LeftJoinCmdToolTip", resourceCulture);

        internal static string LobViewCaption => ResourceManager.GetString("LobViewCaption", resourceCulture);

        internal static string LobViewControl_SizeEmpty => ResourceManager.GetString("LobViewControl_SizeEmpty", resourceCulture);

        internal static string LobViewControl_SizeFormat => ResourceManager.GetString("LobViewControl_SizeFormat", resourceCulture);

        internal static string LongDate => ResourceManager.GetString("LongDate", resourceCulture);

        internal static string LongObject => ResourceManager.GetString("LongObject", resourceCulture);

        internal static string LongTime => ResourceManager.GetString("LongTime", resourceCulture);

        internal static string LookIn => ResourceManager.GetString("LookIn", resourceCulture);

        internal static string MainMenuBar_DisplayName => ResourceManager.GetString("MainMenuBar_DisplayName", resourceCulture);

        internal static string MatchingObjects => ResourceManager.GetString("MatchingObjects", resourceCulture);

        internal static string MenuStoredCode => ResourceManager.GetString("MenuStoredCode", resourceCulture);

        internal static string MethodNotSupported => ResourceManager.GetString("MethodNotSupported", resourceCulture);

        internal static string MiscellaneousFiles => ResourceManager.GetString("MiscellaneousFiles", resourceCulture);

        internal static string ModePage_Caption => ResourceManager.GetString("ModePage_Caption", resourceCulture);

        internal static string ModePage_Description => ResourceManager.GetString("ModePage_Description", resourceCulture);

        internal static string MounthDay => ResourceManager.GetString("MounthDay", resourceCulture);

        internal static string MoveDownColumnCmdText => ResourceManager.GetString("MoveDownColumnCmdText", resourceCulture);

        internal static string MoveToProject => ResourceManager.GetString("MoveToProject", resourceCulture);

        internal static string MoveUpColumnCmdText => ResourceManager.GetString("MoveUpColumnCmdText", resourceCulture);

        internal static string MsExcelFileFilter => ResourceManager.GetString("MsExcelFileFilter", resourceCulture);

        internal static string NavigateBackCmdText => ResourceManager.GetString("NavigateBackCmdText", resourceCulture);

        internal static string NavigateBackCmdToolTip => ResourceManager.GetString("NavigateBackCmdToolTip", resourceCulture);

        internal static string NavigateForwardCmdText => ResourceManager.GetString("NavigateForwardCmdText", resourceCulture);

        internal static string NavigateForwardCmdToolTip => ResourceManager.GetString("NavigateForwardCmdToolTip", resourceCulture);

        internal static string NewColumnCmdText => ResourceManager.GetString("NewColumnCmdText", resourceCulture);

        internal static string NewColumnCmdToolTip => ResourceManager.GetString("NewColumnCmdToolTip", resourceCulture);

        internal static string NewColumnShort => ResourceManager.GetString("NewColumnShort", resourceCulture);

        internal static string NewConnectionCmdText => ResourceManager.GetString("NewConnectionCmdText", resourceCulture);

        internal static string NewConnectionCmdToolTip => ResourceManager.GetString("NewConnectionCmdToolTip", resourceCulture);

        internal static string NewFileCmdText => ResourceManager.GetString("NewFileCmdText", resourceCulture);

        /// <summary>
        /// The trailing digit is part of the key. "NewFileCmdText" and "NewFileCmdText2" are
        /// separate entries whose values are unrelated.
        /// </summary>
        internal static string NewFileCmdText2 => ResourceManager.GetString("NewFileCmdText2", resourceCulture);

        internal static string NewFileCmdToolTip => ResourceManager.GetString("NewFileCmdToolTip", resourceCulture);

        internal static string NewFileForm_Text => ResourceManager.GetString("NewFileForm_Text", resourceCulture);

        internal static string NewForeignKeyCmdText => ResourceManager.GetString("NewForeignKeyCmdText", resourceCulture);

        internal static string NewForeignKeyCmdToolTip => ResourceManager.GetString("NewForeignKeyCmdToolTip", resourceCulture);

        internal static string NewForeignKeyShort => ResourceManager.GetString("NewForeignKeyShort", resourceCulture);

        internal static string NewFunction => ResourceManager.GetString("NewFunction", resourceCulture);

        internal static string NewFunctionShort => ResourceManager.GetString("NewFunctionShort", resourceCulture);

        internal static string NewIndexCmdText => ResourceManager.GetString("NewIndexCmdText", resourceCulture);

        internal static string NewIndexCmdToolTip => ResourceManager.GetString("NewIndexCmdToolTip", resourceCulture);

        internal static string NewIndexShort => ResourceManager.GetString("NewIndexShort", resourceCulture);

        internal static string NewMenu => ResourceManager.GetString("NewMenu", resourceCulture);

        internal static string NewObject => ResourceManager.GetString("NewObject", resourceCulture);

        internal static string NewObjectCmdText => ResourceManager.GetString("NewObjectCmdText", resourceCulture);

        internal static string NewObjectCmdToolTip => ResourceManager.GetString("NewObjectCmdToolTip", resourceCulture);

        internal static string NewPrimaryKeyCmdText => ResourceManager.GetString("NewPrimaryKeyCmdText", resourceCulture);

        internal static string NewPrimaryKeyCmdToolTip => ResourceManager.GetString("NewPrimaryKeyCmdToolTip", resourceCulture);

        internal static string NewPrimaryKeyShort => ResourceManager.GetString("NewPrimaryKeyShort", resourceCulture);

        internal static string NewProcedure => ResourceManager.GetString("NewProcedure", resourceCulture);

        internal static string NewProcedureShort => ResourceManager.GetString("NewProcedureShort", resourceCulture);

        internal static string NewProfile => ResourceManager.GetString("NewProfile", resourceCulture);

        internal static string NewProjectWizardRequiresConnection => ResourceManager.GetString("NewProjectWizardRequiresConnection", resourceCulture);

        internal static string NewQueryBuilderCmdText => ResourceManager.GetString("NewQueryBuilderCmdText", resourceCulture);

        internal static string NewQueryBuilderCmdText2 => ResourceManager.GetString("NewQueryBuilderCmdText2", resourceCulture);

        internal static string NewQueryBuilderCmdToolTip => ResourceManager.GetString("NewQueryBuilderCmdToolTip", resourceCulture);

        internal static string NewRole => ResourceManager.GetString("NewRole", resourceCulture);

        internal static string NewRowCmdText => ResourceManager.GetString("NewRowCmdText", resourceCulture);

        internal static string NewRowCmdToolTip => ResourceManager.GetString("NewRowCmdToolTip", resourceCulture);

        internal static string NewSqlEditorCmdText => ResourceManager.GetString("NewSqlEditorCmdText", resourceCulture);

        internal static string NewSqlEditorCmdText2 => ResourceManager.GetString("NewSqlEditorCmdText2", resourceCulture);

        internal static string NewSqlEditorCmdToolTip => ResourceManager.GetString("NewSqlEditorCmdToolTip", resourceCulture);

        internal static string NewTable => ResourceManager.GetString("NewTable", resourceCulture);

        internal static string NewTableShort => ResourceManager.GetString("NewTableShort", resourceCulture);

        internal static string NewTextFileCmdText => ResourceManager.GetString("NewTextFileCmdText", resourceCulture);

        internal static string NewTextFileCmdToolTip => ResourceManager.GetString("NewTextFileCmdToolTip", resourceCulture);

        internal static string NewTrigger => ResourceManager.GetString("NewTrigger", resourceCulture);

        internal static string NewTriggerShort => ResourceManager.GetString("NewTriggerShort", resourceCulture);

        internal static string NewUser => ResourceManager.GetString("NewUser", resourceCulture);

        internal static string NewView => ResourceManager.GetString("NewView", resourceCulture);

        internal static string NewViewShort => ResourceManager.GetString("NewViewShort", resourceCulture);

        internal static string NewWindowCmdText => ResourceManager.GetString("NewWindowCmdText", resourceCulture);

        internal static string NewWindowCmdToolTip => ResourceManager.GetString("NewWindowCmdToolTip", resourceCulture);

        internal static string NewXmlFileCmdText => ResourceManager.GetString("NewXmlFileCmdText", resourceCulture);

        internal static string NewXmlFileCmdToolTip => ResourceManager.GetString("NewXmlFileCmdToolTip", resourceCulture);

        /// <summary>
        /// Each read is a fresh GetString call. Code that reads one of these properties many times
        /// in a loop repeats the lookup on every pass, so reading the value once into a local
        /// avoids the repeated work.
        /// </summary>
        internal static string NextCmdText => ResourceManager.GetString("NextCmdText", resourceCulture);

        internal static string NextCmdToolTip => ResourceManager.GetString("NextCmdToolTip", resourceCulture);

        internal static string NextPageCmdText => ResourceManager.GetString("NextPageCmdText", resourceCulture);

        internal static string NextPageCmdToolTip => ResourceManager.GetString("NextPageCmdToolTip", resourceCulture);

        internal static string NextStepCmdText => ResourceManager.GetString("NextStepCmdText", resourceCulture);

        internal static string NextStepCmdToolTip => ResourceManager.GetString("NextStepCmdToolTip", resourceCulture);

        internal static string NextTopicCmdText => ResourceManager.GetString("NextTopicCmdText", resourceCulture);

        internal static string NextTopicCmdToolTip => ResourceManager.GetString("NextTopicCmdToolTip", resourceCulture);

        internal static string NoCodeTemplates => ResourceManager.GetString("NoCodeTemplates", resourceCulture);

        internal static string NoConnection => ResourceManager.GetString("NoConnection", resourceCulture);

        internal static string NoObjectError => ResourceManager.GetString("NoObjectError", resourceCulture);

        internal static string NoObjectsToSearch => ResourceManager.GetString("NoObjectsToSearch", resourceCulture);

        internal static string NoSuitableConnection => ResourceManager.GetString("NoSuitableConnection", resourceCulture);

        internal static string NothingToDebug => ResourceManager.GetString("NothingToDebug", resourceCulture);

        internal static string NothingToExecute => ResourceManager.GetString("NothingToExecute", resourceCulture);

        internal static string NotifySuccess => ResourceManager.GetString("NotifySuccess", resourceCulture);

        internal static string NoToAllButton => ResourceManager.GetString("NoToAllButton", resourceCulture);

        /// <summary>
        /// This property hides System.Object for simple-name lookup inside SR. That is why the null
        /// check in ResourceManager uses the object keyword.
        /// </summary>
        internal static string Object => ResourceManager.GetString("Object", resourceCulture);

        internal static string ObjectDropped => ResourceManager.GetString("ObjectDropped", resourceCulture);

        internal static string ObjectDuplicatedTo => ResourceManager.GetString("ObjectDuplicatedTo", resourceCulture);

        internal static string ObjectExists => ResourceManager.GetString("ObjectExists", resourceCulture);

        internal static string ObjectModification => ResourceManager.GetString("ObjectModification", resourceCulture);

        internal static string ObjectModified => ResourceManager.GetString("ObjectModified", resourceCulture);

        internal static string ObjectNameIsNotSpecified => ResourceManager.GetString("ObjectNameIsNotSpecified", resourceCulture);

        internal static string ObjectPage_Caption => ResourceManager.GetString("ObjectPage_Caption", resourceCulture);

        internal static string ObjectPage_Description => ResourceManager.GetString("ObjectPage_Description", resourceCulture);

        internal static string ObjectRenamed => ResourceManager.GetString("ObjectRenamed", resourceCulture);

        internal static string ObjectTextModified => ResourceManager.GetString("ObjectTextModified", resourceCulture);

        internal static string ObjectView_ClearSearchItemText => ResourceManager.GetString("ObjectView_ClearSearchItemText", resourceCulture);

        internal static string ObjectView_GoToDeclaration => ResourceManager.GetString("ObjectView_GoToDeclaration", resourceCulture);

        internal static string ObjectView_GoToDefinition => ResourceManager.GetString("ObjectView_GoToDefinition", resourceCulture);

        internal static string ObjectView_GroupByObjectType_MenuItemText => ResourceManager.GetString("ObjectView_GroupByObjectType_MenuItemText", resourceCulture);

        internal static string ObjectView_SortAlphabetically_MenuItemText => ResourceManager.GetString("ObjectView_SortAlphabetically_MenuItemText", resourceCulture);

        internal static string ObjectView_SortByObjectType_MenuItemText => ResourceManager.GetString("ObjectView_SortByObjectType_MenuItemText", resourceCulture);

        internal static string ObjectView_StartSearchItemText => ResourceManager.GetString("ObjectView_StartSearchItemText", resourceCulture);

        internal static string ObjectViewWindow => ResourceManager.GetString("ObjectViewWindow", resourceCulture);

        internal static string ObserverCmdText => ResourceManager.GetString("ObserverCmdText", resourceCulture);

        internal static string ObserverCmdToolTip => ResourceManager.GetString("ObserverCmdToolTip", resourceCulture);

        internal static string OkButton => ResourceManager.GetString("OkButton", resourceCulture);

        internal static string Open => ResourceManager.GetString("Open", resourceCulture);

        internal static string OpenAfterExport => ResourceManager.GetString("OpenAfterExport", resourceCulture);

        internal static string OpenFileCmdText => ResourceManager.GetString("OpenFileCmdText", resourceCulture);

        internal static string OpenFileCmdToolTip => ResourceManager.GetString("OpenFileCmdToolTip", resourceCulture);

        internal static string OperationNotSupportedForCurrentProvider => ResourceManager.GetString("OperationNotSupportedForCurrentProvider", resourceCulture);

        internal static string OperationsConflict => ResourceManager.GetString("OperationsConflict", resourceCulture);

        internal static string OptionsForm_CodeFormatting => ResourceManager.GetString("OptionsForm_CodeFormatting", resourceCulture);

        internal static string OptionsForm_Colors => ResourceManager.GetString("OptionsForm_Colors", resourceCulture);

        internal static string OptionsForm_Completion => ResourceManager.GetString("OptionsForm_Completion", resourceCulture);

        internal static string OptionsForm_DataEditor => ResourceManager.GetString("OptionsForm_DataEditor", resourceCulture);

        internal static string OptionsForm_DbExplorer => ResourceManager.GetString("OptionsForm_DbExplorer", resourceCulture);

        internal static string OptionsForm_Debugging => ResourceManager.GetString("OptionsForm_Debugging", resourceCulture);

        internal static string OptionsForm_Environment => ResourceManager.GetString("OptionsForm_Environment", resourceCulture);

        internal static string OptionsForm_FontAndColors => ResourceManager.GetString("OptionsForm_FontAndColors", resourceCulture);

        internal static string OptionsForm_Formatting => ResourceManager.GetString("OptionsForm_Formatting", resourceCulture);

        internal static string OptionsForm_General => ResourceManager.GetString("OptionsForm_General", resourceCulture);

        internal static string OptionsForm_GenerateDdl => ResourceManager.GetString("OptionsForm_GenerateDdl", resourceCulture);

        internal static string OptionsForm_Help => ResourceManager.GetString("OptionsForm_Help", resourceCulture);

        internal static string OptionsForm_Keyboard => ResourceManager.GetString("OptionsForm_Keyboard", resourceCulture);

        internal static string OptionsForm_Print => ResourceManager.GetString("OptionsForm_Print", resourceCulture);

        internal static string OptionsForm_ProjectsGeneral => ResourceManager.GetString("OptionsForm_ProjectsGeneral", resourceCulture);

        internal static string OptionsForm_Tabs => ResourceManager.GetString("OptionsForm_Tabs", resourceCulture);

        internal static string OptionsForm_TextEditor => ResourceManager.GetString("OptionsForm_TextEditor", resourceCulture);

        internal static string OptionsProfile_DdlWizard => ResourceManager.GetString("OptionsProfile_DdlWizard", resourceCulture);

        internal static string OptionsProfile_ExportWizard => ResourceManager.GetString("OptionsProfile_ExportWizard", resourceCulture);

        internal static string OptionsProfile_ProjectWizard => ResourceManager.GetString("OptionsProfile_ProjectWizard", resourceCulture);

        internal static string OrderLabel => ResourceManager.GetString("OrderLabel", resourceCulture);

        internal static string OutlineWarning => ResourceManager.GetString("OutlineWarning", resourceCulture);

        internal static string OutlineWindow => ResourceManager.GetString("OutlineWindow", resourceCulture);

        internal static string OutOfDateMessage => ResourceManager.GetString("OutOfDateMessage", resourceCulture);

        internal static string OutputCaption => ResourceManager.GetString("OutputCaption", resourceCulture);

        internal static string OutputControlPaneDebug => ResourceManager.GetString("OutputControlPaneDebug", resourceCulture);

        internal static string OutputControlPaneGeneral => ResourceManager.GetString("OutputControlPaneGeneral", resourceCulture);

        internal static string OutputControlPaneSQLLog => ResourceManager.GetString("OutputControlPaneSQLLog", resourceCulture);

        internal static string OutputControlPaneTextResult => ResourceManager.GetString("OutputControlPaneTextResult", resourceCulture);

        internal static string OutputPaneMenuItemFormat => ResourceManager.GetString("OutputPaneMenuItemFormat", resourceCulture);

        internal static string OutputPaneNamePrefix => ResourceManager.GetString("OutputPaneNamePrefix", resourceCulture);

        internal static string OutsideEditorFileModification => ResourceManager.GetString("OutsideEditorFileModification", resourceCulture);

        internal static string OutsideFileModification => ResourceManager.GetString("OutsideFileModification", resourceCulture);

        internal static string OutsideFileModificationFormat => ResourceManager.GetString("OutsideFileModificationFormat", resourceCulture);

        internal static string OutsideObjectModification => ResourceManager.GetString("OutsideObjectModification", resourceCulture);

        internal static string OverwriteButton => ResourceManager.GetString("OverwriteButton", resourceCulture);

        internal static string PageLength => ResourceManager.GetString("PageLength", resourceCulture);

        internal static string PageLengthCmdText => ResourceManager.GetString("PageLengthCmdText", resourceCulture);

        internal static string PageLengthCmdToolTip => ResourceManager.GetString("PageLengthCmdToolTip", resourceCulture);

        internal static string PaginalModeCmdText => ResourceManager.GetString("PaginalModeCmdText", resourceCulture);

        internal static string PaginalModeCmdToolTip => ResourceManager.GetString("PaginalModeCmdToolTip", resourceCulture);

        internal static string ParameterExists => ResourceManager.GetString("ParameterExists", resourceCulture);

        internal static string ParameterQuickInfo => ResourceManager.GetString("ParameterQuickInfo", resourceCulture);

        internal static string ParametersCmdText => ResourceManager.GetString("ParametersCmdText", resourceCulture);

        internal static string ParametersCmdToolTip => ResourceManager.GetString("ParametersCmdToolTip", resourceCulture);

        internal static string PasteCmdText => ResourceManager.GetString("PasteCmdText", resourceCulture);

        internal static string PasteCmdToolTip => ResourceManager.GetString("PasteCmdToolTip", resourceCulture);

        internal static string PatternError => ResourceManager.GetString("PatternError", resourceCulture);

        internal static string PickConnection => ResourceManager.GetString("PickConnection", resourceCulture);

        internal static string PlainTextFileFilter => ResourceManager.GetString("PlainTextFileFilter", resourceCulture);

        internal static string Plan => ResourceManager.GetString("Plan", resourceCulture);

        internal static string PlanMenu => ResourceManager.GetString("PlanMenu", resourceCulture);

        internal static string Points => ResourceManager.GetString("Points", resourceCulture);

        internal static string PrevCmdText => ResourceManager.GetString("PrevCmdText", resourceCulture);

        internal static string PrevCmdToolTip => ResourceManager.GetString("PrevCmdToolTip", resourceCulture);

        internal static string PreviousStepCmdText => ResourceManager.GetString("PreviousStepCmdText", resourceCulture);

        internal static string PreviousStepCmdToolTip => ResourceManager.GetString("PreviousStepCmdToolTip", resourceCulture);

        internal static string PrevPageCmdText => ResourceManager.GetString("PrevPageCmdText", resourceCulture);

        internal static string PrevPageCmdToolTip => ResourceManager.GetString("PrevPageCmdToolTip", resourceCulture);

        internal static string PrevTopicCmdText => ResourceManager.GetString("PrevTopicCmdText", resourceCulture);

        internal static string PrevTopicCmdToolTip => ResourceManager.GetString("PrevTopicCmdToolTip", resourceCulture);

        internal static string PrintCmdText => ResourceManager.GetString("PrintCmdText", resourceCulture);

        internal static string PrintCmdToolTip => ResourceManager.GetString("PrintCmdToolTip", resourceCulture);

        internal static string PrintWarning => ResourceManager.GetString("PrintWarning", resourceCulture);

        internal static string Privileges => ResourceManager.GetString("Privileges", resourceCulture);

        internal static string ProcedureCalled => ResourceManager.GetString("ProcedureCalled", resourceCulture);

        internal static string ProcedureDropped => ResourceManager.GetString("ProcedureDropped", resourceCulture);

        internal static string ProcedureExecute => ResourceManager.GetString("ProcedureExecute", resourceCulture);

        internal static string ProgressPage_Description => ResourceManager.GetString("ProgressPage_Description", resourceCulture);

        internal static string Project_Deploy => ResourceManager.GetString("Project_Deploy", resourceCulture);

        internal static string Project_DeployOrder => ResourceManager.GetString("Project_DeployOrder", resourceCulture);

        internal static string ProjectAddConnectionCmdText => ResourceManager.GetString("ProjectAddConnectionCmdText", resourceCulture);

        internal static string ProjectAddConnectionCmdTooltip => ResourceManager.GetString("ProjectAddConnectionCmdTooltip", resourceCulture);

        internal static string ProjectAddExFileCmdText => ResourceManager.GetString("ProjectAddExFileCmdText", resourceCulture);

        internal static string ProjectAddExFileCmdTooltip => ResourceManager.GetString("ProjectAddExFileCmdTooltip", resourceCulture);

        internal static string ProjectAddFolderCmdText => ResourceManager.GetString("ProjectAddFolderCmdText", resourceCulture);

        internal static string ProjectAddFolderCmdTooltip => ResourceManager.GetString("ProjectAddFolderCmdTooltip", resourceCulture);

        internal static string ProjectAddNewFileCmdText => ResourceManager.GetString("ProjectAddNewFileCmdText", resourceCulture);

        internal static string ProjectAddNewFileCmdTooltip => ResourceManager.GetString("ProjectAddNewFileCmdTooltip", resourceCulture);

        internal static string ProjectBar_DisplayName => ResourceManager.GetString("ProjectBar_DisplayName", resourceCulture);

        internal static string ProjectCancelDeployCmdText => ResourceManager.GetString("ProjectCancelDeployCmdText", resourceCulture);

        internal static string ProjectCancelDeployCmdTooltip => ResourceManager.GetString("ProjectCancelDeployCmdTooltip", resourceCulture);

        internal static string ProjectCreatedAt => ResourceManager.GetString("ProjectCreatedAt", resourceCulture);

        internal static string ProjectDeployCmdText => ResourceManager.GetString("ProjectDeployCmdText", resourceCulture);

        internal static string ProjectDeployCmdTooltip => ResourceManager.GetString("ProjectDeployCmdTooltip", resourceCulture);

        internal static string ProjectDeployOrderCmdText => ResourceManager.GetString("ProjectDeployOrderCmdText", resourceCulture);

        internal static string ProjectDeployOrderCmdTooltip => ResourceManager.GetString("ProjectDeployOrderCmdTooltip", resourceCulture);

        internal static string ProjectExcludeCmdText => ResourceManager.GetString("ProjectExcludeCmdText", resourceCulture);

        internal static string ProjectExcludeCmdTooltip => ResourceManager.GetString("ProjectExcludeCmdTooltip", resourceCulture);

        internal static string ProjectExportToScript => ResourceManager.GetString("ProjectExportToScript", resourceCulture);

        internal static string ProjectExportToScriptCmdText => ResourceManager.GetString("ProjectExportToScriptCmdText", resourceCulture);

        internal static string ProjectExportToScriptCmdTooltip => ResourceManager.GetString("ProjectExportToScriptCmdTooltip", resourceCulture);

        internal static string ProjectFileConflictChange => ResourceManager.GetString("ProjectFileConflictChange", resourceCulture);

        internal static string ProjectFileReload => ResourceManager.GetString("ProjectFileReload", resourceCulture);

        internal static string ProjectManagerCaption => ResourceManager.GetString("ProjectManagerCaption", resourceCulture);

        internal static string ProjectNameIsEmpty => ResourceManager.GetString("ProjectNameIsEmpty", resourceCulture);

        internal static string ProjectNameTooLong => ResourceManager.GetString("ProjectNameTooLong", resourceCulture);

        internal static string ProjectWizard_Caption => ResourceManager.GetString("ProjectWizard_Caption", resourceCulture);

        internal static string ProjectWizard_Create => ResourceManager.GetString("ProjectWizard_Create", resourceCulture);

        internal static string ProjectWizard_ImportPage_Caption => ResourceManager.GetString("ProjectWizard_ImportPage_Caption", resourceCulture);

        internal static string ProjectWizard_ImportPage_Description => ResourceManager.GetString("ProjectWizard_ImportPage_Description", resourceCulture);

        internal static string ProjectWizard_Name => ResourceManager.GetString("ProjectWizard_Name", resourceCulture);

        internal static string ProjectWizard_NamePage_Caption => ResourceManager.GetString("ProjectWizard_NamePage_Caption", resourceCulture);

        internal static string ProjectWizard_NamePage_Description => ResourceManager.GetString("ProjectWizard_NamePage_Description", resourceCulture);

        internal static string ProjectWizard_ObjectPage_Caption => ResourceManager.GetString("ProjectWizard_ObjectPage_Caption", resourceCulture);

        internal static string ProjectWizard_ObjectPage_Description => ResourceManager.GetString("ProjectWizard_ObjectPage_Description", resourceCulture);

        internal static string ProjectWizard_OptionsPage_Caption => ResourceManager.GetString("ProjectWizard_OptionsPage_Caption", resourceCulture);

        internal static string ProjectWizard_OptionsPage_Description => ResourceManager.GetString("ProjectWizard_OptionsPage_Description", resourceCulture);

        internal static string ProjectWizard_ProgressPage_Caption => ResourceManager.GetString("ProjectWizard_ProgressPage_Caption", resourceCulture);

        internal static string ProjectWizard_ProgressPage_Description => ResourceManager.GetString("ProjectWizard_ProgressPage_Description", resourceCulture);

        internal static string PropertiesCmdText => ResourceManager.GetString("PropertiesCmdText", resourceCulture);

        internal static string PropertiesCmdToolTip => ResourceManager.GetString("PropertiesCmdToolTip", resourceCulture);

        internal static string PropertyBrowserCaption => ResourceManager.GetString("PropertyBrowserCaption", resourceCulture);

        internal static string QueryFileFilter => ResourceManager.GetString("QueryFileFilter", resourceCulture);

        internal static string QueryMenu => ResourceManager.GetString("QueryMenu", resourceCulture);

        internal static string QueryOrExpressionAliasHint => ResourceManager.GetString("QueryOrExpressionAliasHint", resourceCulture);

        internal static string RedoCmdText => ResourceManager.GetString("RedoCmdText", resourceCulture);

        internal static string RedoCmdToolTip => ResourceManager.GetString("RedoCmdToolTip", resourceCulture);

        internal static string RefreshBrowserCmdText => ResourceManager.GetString("RefreshBrowserCmdText", resourceCulture);

        internal static string RefreshBrowserCmdToolTip => ResourceManager.GetString("RefreshBrowserCmdToolTip", resourceCulture);

        internal static string RefreshCmdText => ResourceManager.GetString("RefreshCmdText", resourceCulture);

        internal static string RefreshCmdToolTip => ResourceManager.GetString("RefreshCmdToolTip", resourceCulture);

        internal static string RefreshDataCmdText => ResourceManager.GetString("RefreshDataCmdText", resourceCulture);

        internal static string RefreshDataCmdToolTip => ResourceManager.GetString("RefreshDataCmdToolTip", resourceCulture);

        internal static string RefreshPlanCmdText => ResourceManager.GetString("RefreshPlanCmdText", resourceCulture);

        internal static string RefreshPlanCmdToolTip => ResourceManager.GetString("RefreshPlanCmdToolTip", resourceCulture);

        internal static string ReloadQuestion => ResourceManager.GetString("ReloadQuestion", resourceCulture);

        internal static string RemoveButton => ResourceManager.GetString("RemoveButton", resourceCulture);

        internal static string RemoveRelationCmdText => ResourceManager.GetString("RemoveRelationCmdText", resourceCulture);

        internal static string RemoveRelationCmdToolTip => ResourceManager.GetString("RemoveRelationCmdToolTip", resourceCulture);

        internal static string RemoveTableCmdText => ResourceManager.GetString("RemoveTableCmdText", resourceCulture);

        internal static string RemoveTableCmdToolTip => ResourceManager.GetString("RemoveTableCmdToolTip", resourceCulture);

        /// <summary>
        /// Renaming a property through refactoring leaves the key literal unchanged. The lookup
        /// keeps working, but the property name and the key no longer match.
        /// </summary>
        internal static string RenameCmdText => ResourceManager.GetString("RenameCmdText", resourceCulture);

        internal static string RenameCmdToolTip => ResourceManager.GetString("RenameCmdToolTip", resourceCulture);

        internal static string RenameDenied => ResourceManager.GetString("RenameDenied", resourceCulture);

        internal static string RenameObject => ResourceManager.GetString("RenameObject", resourceCulture);

        internal static string ReplaceCmdText => ResourceManager.GetString("ReplaceCmdText", resourceCulture);

        internal static string ReplaceCmdToolTip => ResourceManager.GetString("ReplaceCmdToolTip", resourceCulture);

        internal static string ReplaceInFilesCmdText => ResourceManager.GetString("ReplaceInFilesCmdText", resourceCulture);

        internal static string ReplaceInFilesCmdToolTip => ResourceManager.GetString("ReplaceInFilesCmdToolTip", resourceCulture);

        internal static string ReportMessage => ResourceManager.GetString("ReportMessage", resourceCulture);

        internal static string RestoreCheck_Caption => ResourceManager.GetString("RestoreCheck_Caption", resourceCulture);

        internal static string RestoreFinishPage_CheckOpenScript => ResourceManager.GetString("RestoreFinishPage_CheckOpenScript", resourceCulture);

        internal static string RestoreFinishPage_RestoreFailMsg => ResourceManager.GetString("RestoreFinishPage_RestoreFailMsg", resourceCulture);

        internal static string RestoreFinishPage_RestoreSuccessMsg => ResourceManager.GetString("RestoreFinishPage_RestoreSuccessMsg", resourceCulture);

        internal static string RestoreProgressPage_Caption => ResourceManager.GetString("RestoreProgressPage_Caption", resourceCulture);

        internal static string RestoreProgressPage_lbOperations => ResourceManager.GetString("RestoreProgressPage_lbOperations", resourceCulture);

        internal static string RestoreWizard_StartText => ResourceManager.GetString("RestoreWizard_StartText", resourceCulture);

        internal static string Restoring => ResourceManager.GetString("Restoring", resourceCulture);

        internal static string RestoringFile => ResourceManager.GetString("RestoringFile", resourceCulture);

        internal static string RestoringFilePage_Caption => ResourceManager.GetString("RestoringFilePage_Caption", resourceCulture);

        internal static string RestoringFilePage_Description => ResourceManager.GetString("RestoringFilePage_Description", resourceCulture);

        internal static string RestoringOutput => ResourceManager.GetString("RestoringOutput", resourceCulture);

        internal static string RetryButton => ResourceManager.GetString("RetryButton", resourceCulture);

        internal static string Revoke => ResourceManager.GetString("Revoke", resourceCulture);

        internal static string RevokeAll => ResourceManager.GetString("RevokeAll", resourceCulture);

        /// <summary>
        /// The key "RFC1123" is matched exactly, digits included, like every other key here.
        /// </summary>
        internal static string RFC1123 => ResourceManager.GetString("RFC1123", resourceCulture);

        internal static string RichTextFileFilter => ResourceManager.GetString("RichTextFileFilter", resourceCulture);

        internal static string RightJoinCmdText => ResourceManager.GetString("RightJoinCmdText", resourceCulture);

        internal static string RightJoinCmdToolTip => ResourceManager.GetString("RightJoinCmdToolTip", resourceCulture);

        internal static string RollbackTrans => ResourceManager.GetString("RollbackTrans", resourceCulture);

        internal static string RollbackTransCmdText => ResourceManager.GetString("RollbackTransCmdText", resourceCulture);

        internal static string RollbackTransCmdToolTip => ResourceManager.GetString("RollbackTransCmdToolTip", resourceCulture);

        internal static string RunToCursorCmdText => ResourceManager.GetString("RunToCursorCmdText", resourceCulture);

        internal static string RunToCursorCmdToolTip => ResourceManager.GetString("RunToCursorCmdToolTip", resourceCulture);

        internal static string SaveAllCmdText => ResourceManager.GetString("SaveAllCmdText", resourceCulture);

        internal static string SaveAllCmdToolTip => ResourceManager.GetString("SaveAllCmdToolTip", resourceCulture);

        internal static string SaveAsButton => ResourceManager.GetString("SaveAsButton", resourceCulture);

        internal static string SaveAsCmdText => ResourceManager.GetString("SaveAsCmdText", resourceCulture);

        internal static string SaveButton => ResourceManager.GetString("SaveButton", resourceCulture);

        internal static string SaveExportFileCaption => ResourceManager.GetString("SaveExportFileCaption", resourceCulture);

        internal static string SaveFileCmdText => ResourceManager.GetString("SaveFileCmdText", resourceCulture);

        internal static string SaveFileCmdToolTip => ResourceManager.GetString("SaveFileCmdToolTip", resourceCulture);

        internal static string SaveModifiedObjects => ResourceManager.GetString("SaveModifiedObjects", resourceCulture);

        internal static string SaveProject => ResourceManager.GetString("SaveProject", resourceCulture);

        internal static string SaveReadOnlyFile => ResourceManager.GetString("SaveReadOnlyFile", resourceCulture);

        internal static string SchemaExportMenuText => ResourceManager.GetString("SchemaExportMenuText", resourceCulture);

        internal static string SchemaExportWizardCaption => ResourceManager.GetString("SchemaExportWizardCaption", resourceCulture);

        internal static string SchemaImportMenuText => ResourceManager.GetString("SchemaImportMenuText", resourceCulture);

        internal static string SchemaImportWizardCaption => ResourceManager.GetString("SchemaImportWizardCaption", resourceCulture);

        internal static string SearchPageLocationMustBeSpecified => ResourceManager.GetString("SearchPageLocationMustBeSpecified", resourceCulture);

        internal static string SecurityMenu => ResourceManager.GetString("SecurityMenu", resourceCulture);

        internal static string SelectAllCmdText => ResourceManager.GetString("SelectAllCmdText", resourceCulture);

        internal static string SelectAllCmdToolTip => ResourceManager.GetString("SelectAllCmdToolTip", resourceCulture);

        internal static string SelectedItem => ResourceManager.GetString("SelectedItem", resourceCulture);

        internal static string SelectProjectDeafultLocation => ResourceManager.GetString("SelectProjectDeafultLocation", resourceCulture);

        internal static string SelectProjectLocation => ResourceManager.GetString("SelectProjectLocation", resourceCulture);

        internal static string SendingAbortMessage => ResourceManager.GetString("SendingAbortMessage", resourceCulture);

        internal static string SendingErrorMessage => ResourceManager.GetString("SendingErrorMessage", resourceCulture);

        internal static string SessionManager => ResourceManager.GetString("SessionManager", resourceCulture);

        internal static string SessionManagerKillSession => ResourceManager.GetString("SessionManagerKillSession", resourceCulture);

        internal static string SessionManagerKillUser => ResourceManager.GetString("SessionManagerKillUser", resourceCulture);

        internal static string ShortcutInvalidKeyCombination => ResourceManager.GetString("ShortcutInvalidKeyCombination", resourceCulture);

        internal static string ShortcutResetQuestion => ResourceManager.GetString("ShortcutResetQuestion", resourceCulture);

        internal static string ShortcutWaitingForSecondKey => ResourceManager.GetString("ShortcutWaitingForSecondKey", resourceCulture);

        internal static string ShortDate => ResourceManager.GetString("ShortDate", resourceCulture);

        internal static string ShortTime => ResourceManager.GetString("ShortTime", resourceCulture);

        internal static string ShowAllViews => ResourceManager.GetString("ShowAllViews", resourceCulture);

        internal static string ShowContentsCmdText => ResourceManager.GetString("ShowContentsCmdText", resourceCulture);

        internal static string ShowContentsCmdToolTip => ResourceManager.GetString("ShowContentsCmdToolTip", resourceCulture);

        internal static string ShowIndexCmdText => ResourceManager.GetString("ShowIndexCmdText", resourceCulture);

        internal static string ShowIndexCmdToolTip => ResourceManager.GetString("ShowIndexCmdToolTip", resourceCulture);

        internal static string ShowIndexResultsCmdText => ResourceManager.GetString("ShowIndexResultsCmdText", resourceCulture);

        internal static string ShowIndexResultsCmdToolTip => ResourceManager.GetString("ShowIndexResultsCmdToolTip", resourceCulture);

        internal static string ShowSearchCmdText => ResourceManager.GetString("ShowSearchCmdText", resourceCulture);

        internal static string ShowSearchCmdToolTip => ResourceManager.GetString("ShowSearchCmdToolTip", resourceCulture);

        internal static string ShowSearchResultsCmdText => ResourceManager.GetString("ShowSearchResultsCmdText", resourceCulture);

        internal static string ShowSearchResultsCmdToolTip => ResourceManager.GetString("ShowSearchResultsCmdToolTip", resourceCulture);

        internal static string ShowTabbedEditorCmdText => ResourceManager.GetString("ShowTabbedEditorCmdText", resourceCulture);

        internal static string ShowTabbedEditorCmdToolTip => ResourceManager.GetString("ShowTabbedEditorCmdToolTip", resourceCulture);

        internal static string ShowWebBrowserCmdText => ResourceManager.GetString("ShowWebBrowserCmdText", resourceCulture);

        internal static string ShowWebBrowserCmdToolTip => ResourceManager.GetString("ShowWebBrowserCmdToolTip", resourceCulture);

        internal static string SmallIcons => ResourceManager.GetString("SmallIcons", resourceCulture);

        internal static string SortableDateTime => ResourceManager.GetString("SortableDateTime", resourceCulture);

        internal static string SourceTextMask => ResourceManager.GetString("SourceTextMask", resourceCulture);

        internal static string SqlDocument_AskLoadLongStrings => ResourceManager.GetString("SqlDocument_AskLoadLongStrings", resourceCulture);

        internal static string SqlDocument_CloseExecuting => ResourceManager.GetString("SqlDocument_CloseExecuting", resourceCulture);

        internal static string SqlDocument_Done => ResourceManager.GetString("SqlDocument_Done", resourceCulture);

        internal static string SqlDocument_Executing => ResourceManager.GetString("SqlDocument_Executing", resourceCulture);

        internal static string SqlDocument_ExecutionStarted => ResourceManager.GetString("SqlDocument_ExecutionStarted", resourceCulture);

        internal static string SqlDocument_ExecutionStopped => ResourceManager.GetString("SqlDocument_ExecutionStopped", resourceCulture);

        internal static string SqlDocument_Refreshed => ResourceManager.GetString("SqlDocument_Refreshed", resourceCulture);

        internal static string SqlDocument_ScriptFailed => ResourceManager.GetString("SqlDocument_ScriptFailed", resourceCulture);

        internal static string SqlDocument_ScriptSucceded => ResourceManager.GetString("SqlDocument_ScriptSucceded", resourceCulture);

        internal static string SqlDocument_StopAttempt => ResourceManager.GetString("SqlDocument_StopAttempt", resourceCulture);

        internal static string SqlDocument_UnableToStop => ResourceManager.GetString("SqlDocument_UnableToStop", resourceCulture);

        internal static string SqlDocument_UnsupportedProvider => ResourceManager.GetString("SqlDocument_UnsupportedProvider", resourceCulture);

        internal static string SqlDocument_WrongFileFormat => ResourceManager.GetString("SqlDocument_WrongFileFormat", resourceCulture);

        internal static string SqlExecutor_CanContinue => ResourceManager.GetString("SqlExecutor_CanContinue", resourceCulture);

        internal static string SqlExecutor_SFExecuteSucceeded => ResourceManager.GetString("SqlExecutor_SFExecuteSucceeded", resourceCulture);

        internal static string SqlExecutor_SPExecuteFailed => ResourceManager.GetString("SqlExecutor_SPExecuteFailed", resourceCulture);

        internal static string SqlExecutor_SPExecuteSucceeded => ResourceManager.GetString("SqlExecutor_SPExecuteSucceeded", resourceCulture);

        internal static string SqlFileFilter => ResourceManager.GetString("SqlFileFilter", resourceCulture);

        internal static string SqlMenu => ResourceManager.GetString("SqlMenu", resourceCulture);

        internal static string Standard => ResourceManager.GetString("Standard", resourceCulture);

        internal static string StartPageControl_Caption => ResourceManager.GetString("StartPageControl_Caption", resourceCulture);

        /// <summary>
        /// Declaration order has no effect on results. Every lookup goes by its key string alone.
        /// </summary>
        internal static string StartPageResource_JallaRel => ResourceManager.GetString("StartPageResource_JallaRel", resourceCulture);

        internal static string StartPageResource_Forum => ResourceManager.GetString("StartPageResource_Forum", resourceCulture);

        internal static string StartPageResource_ProductHome => ResourceManager.GetString("StartPageResource_ProductHome", resourceCulture);

        internal static string StartPageResource_Support => ResourceManager.GetString("StartPageResource_Support", resourceCulture);

        internal static string StartUp_CreateSql => ResourceManager.GetString("StartUp_CreateSql", resourceCulture);

        internal static string StartUp_LoadLastProject => ResourceManager.GetString("StartUp_LoadLastProject", resourceCulture);

        internal static string StartUp_ShowEmpty => ResourceManager.GetString("StartUp_ShowEmpty", resourceCulture);

        internal static string StartUp_ShowStartPage => ResourceManager.GetString("StartUp_ShowStartPage", resourceCulture);

        internal static string StatementExecutedSuccessfully => ResourceManager.GetString("StatementExecutedSuccessfully", resourceCulture);

        internal static string StatementInfo_DatabaseCreated => ResourceManager.GetString("StatementInfo_DatabaseCreated", resourceCulture);

        internal static string StatementInfo_DatabaseDropped => ResourceManager.GetString("StatementInfo_DatabaseDropped", resourceCulture);

        internal static string StatementInfo_DeleteSucceeded => ResourceManager.GetString("StatementInfo_DeleteSucceeded", resourceCulture);

        internal static string StatementInfo_DmlSucceded => ResourceManager.GetString("StatementInfo_DmlSucceded", resourceCulture);

        internal static string StatementInfo_ExecuteFailed => ResourceManager.GetString("StatementInfo_ExecuteFailed", resourceCulture);

        internal static string StatementInfo_ExecuteTime => ResourceManager.GetString("StatementInfo_ExecuteTime", resourceCulture);

        internal static string StatementInfo_FunctionAltered => ResourceManager.GetString("StatementInfo_FunctionAltered", resourceCulture);

        internal static string StatementInfo_FunctionCreated => ResourceManager.GetString("StatementInfo_FunctionCreated", resourceCulture);

        internal static string StatementInfo_FunctionDropped => ResourceManager.GetString("StatementInfo_FunctionDropped", resourceCulture);

        internal static string StatementInfo_GrantSucceeded => ResourceManager.GetString("StatementInfo_GrantSucceeded", resourceCulture);

        internal static string StatementInfo_IndexCreated => ResourceManager.GetString("StatementInfo_IndexCreated", resourceCulture);

        internal static string StatementInfo_InsertSucceeded => ResourceManager.GetString("StatementInfo_InsertSucceeded", resourceCulture);

        internal static string StatementInfo_ObjectAltered => ResourceManager.GetString("StatementInfo_ObjectAltered", resourceCulture);

        internal static string StatementInfo_ObjectCreated => ResourceManager.GetString("StatementInfo_ObjectCreated", resourceCulture);

        internal static string StatementInfo_PackageBodyCreated => ResourceManager.GetString("StatementInfo_PackageBodyCreated", resourceCulture);

        internal static string StatementInfo_PackageBodyDropped => ResourceManager.GetString("StatementInfo_PackageBodyDropped", resourceCulture);

        internal static string StatementInfo_PackageCreated => ResourceManager.GetString("StatementInfo_PackageCreated", resourceCulture);

        internal static string StatementInfo_PackageDropped => ResourceManager.GetString("StatementInfo_PackageDropped", resourceCulture);

        internal static string StatementInfo_ProcedureAltered => ResourceManager.GetString("StatementInfo_ProcedureAltered", resourceCulture);

        internal static string StatementInfo_ProcedureCreated => ResourceManager.GetString("StatementInfo_ProcedureCreated", resourceCulture);

        internal static string StatementInfo_ProcedureDropped => ResourceManager.GetString("StatementInfo_ProcedureDropped", resourceCulture);

        internal static string StatementInfo_QueryOpened => ResourceManager.GetString("StatementInfo_QueryOpened", resourceCulture);

        internal static string StatementInfo_QuerySucceded => ResourceManager.GetString("StatementInfo_QuerySucceded", resourceCulture);

        internal static string StatementInfo_QueryTime => ResourceManager.GetString("StatementInfo_QueryTime", resourceCulture);

        internal static string StatementInfo_RecordsSelected => ResourceManager.GetString("StatementInfo_RecordsSelected", resourceCulture);

        internal static string StatementInfo_RevokeSucceeded => ResourceManager.GetString("StatementInfo_RevokeSucceeded", resourceCulture);

        /// <summary>
        /// StatementInfo_Row and StatementInfo_Rows are two separate keys, each resolved on its
        /// own.
        /// </summary>
        internal static string StatementInfo_Row => ResourceManager.GetString("StatementInfo_Row", resourceCulture);

        internal static string StatementInfo_Rows => ResourceManager.GetString("StatementInfo_Rows", resourceCulture);

        internal static string StatementInfo_StatementSucceded => ResourceManager.GetString("StatementInfo_StatementSucceded", resourceCulture);

        internal static string StatementInfo_TableAltered => ResourceManager.GetString("StatementInfo_TableAltered", resourceCulture);

        internal static string StatementInfo_TableCreated => ResourceManager.GetString("StatementInfo_TableCreated", resourceCulture);

        internal static string StatementInfo_TableDropped => ResourceManager.GetString("StatementInfo_TableDropped", resourceCulture);

        internal static string StatementInfo_TriggerCreated => ResourceManager.GetString("StatementInfo_TriggerCreated", resourceCulture);

        internal static string StatementInfo_TriggerDropped => ResourceManager.GetString("StatementInfo_TriggerDropped", resourceCulture);

        internal static string StatementInfo_TypeBodyCreated => ResourceManager.GetString("StatementInfo_TypeBodyCreated", resourceCulture);

        internal static string StatementInfo_TypeBodyDropped => ResourceManager.GetString("StatementInfo_TypeBodyDropped", resourceCulture);

        internal static string StatementInfo_TypeCreated => ResourceManager.GetString("StatementInfo_TypeCreated", resourceCulture);

        internal static string StatementInfo_TypeDropped => ResourceManager.GetString("StatementInfo_TypeDropped", resourceCulture);

        internal static string StatementInfo_UnknownTime => ResourceManager.GetString("StatementInfo_UnknownTime", resourceCulture);

        internal static string StatementInfo_UpdateSucceeded => ResourceManager.GetString("StatementInfo_UpdateSucceeded", resourceCulture);

        internal static string StatementInfo_UserBreak => ResourceManager.GetString("StatementInfo_UserBreak", resourceCulture);

        internal static string StatementInfo_ViewAltered => ResourceManager.GetString("StatementInfo_ViewAltered", resourceCulture);

        internal static string StatementInfo_ViewCreated => ResourceManager.GetString("StatementInfo_ViewCreated", resourceCulture);

        internal static string StatementInfo_ViewDropped => ResourceManager.GetString("StatementInfo_ViewDropped", resourceCulture);

        internal static string Stop => ResourceManager.GetString("Stop", resourceCulture);

        internal static string StopBrowserCmdText => ResourceManager.GetString("StopBrowserCmdText", resourceCulture);

        internal static string StopBrowserCmdToolTip => ResourceManager.GetString("StopBrowserCmdToolTip", resourceCulture);

        internal static string StopExecutionCmdText => ResourceManager.GetString("StopExecutionCmdText", resourceCulture);

        internal static string StopExecutionCmdToolTip => ResourceManager.GetString("StopExecutionCmdToolTip", resourceCulture);

        internal static string StopRefreshCmdText => ResourceManager.GetString("StopRefreshCmdText", resourceCulture);

        internal static string StopRefreshCmdToolTip => ResourceManager.GetString("StopRefreshCmdToolTip", resourceCulture);

        internal static string StopRefreshDataCmdText => ResourceManager.GetString("StopRefreshDataCmdText", resourceCulture);

        internal static string StopRefreshDataCmdToolTip => ResourceManager.GetString("StopRefreshDataCmdToolTip", resourceCulture);

        internal static string StoredCode => ResourceManager.GetString("StoredCode", resourceCulture);

        internal static string SuccessfullyConnected => ResourceManager.GetString("SuccessfullyConnected", resourceCulture);

        internal static string SurroundWithCmdText => ResourceManager.GetString("SurroundWithCmdText", resourceCulture);

        internal static string SurroundWithCmdToolTip => ResourceManager.GetString("SurroundWithCmdToolTip", resourceCulture);

        internal static string SwitchToCardViewCmdText => ResourceManager.GetString("SwitchToCardViewCmdText", resourceCulture);

        internal static string SwitchToCardViewCmdToolTip => ResourceManager.GetString("SwitchToCardViewCmdToolTip", resourceCulture);

        internal static string SwitchToGridViewCmdText => ResourceManager.GetString("SwitchToGridViewCmdText", resourceCulture);

        internal static string SwitchToGridViewCmdToolTip => ResourceManager.GetString("SwitchToGridViewCmdToolTip", resourceCulture);

        internal static string SyncContentsCmdText => ResourceManager.GetString("SyncContentsCmdText", resourceCulture);

        internal static string SyncContentsCmdToolTip => ResourceManager.GetString("SyncContentsCmdToolTip", resourceCulture);

        internal static string SyncDocOutlineCmdText => ResourceManager.GetString("SyncDocOutlineCmdText", resourceCulture);

        internal static string SyncDocOutlineCmdToolTip => ResourceManager.GetString("SyncDocOutlineCmdToolTip", resourceCulture);

        internal static string TableAlreadyExists => ResourceManager.GetString("TableAlreadyExists", resourceCulture);

        internal static string TableControl_SelectAllCmdText => ResourceManager.GetString("TableControl_SelectAllCmdText", resourceCulture);

        internal static string TableControl_SelectAllCmdToolTip => ResourceManager.GetString("TableControl_SelectAllCmdToolTip", resourceCulture);

        internal static string TableDropped => ResourceManager.GetString("TableDropped", resourceCulture);

        internal static string TerminateDebugForSave => ResourceManager.GetString("TerminateDebugForSave", resourceCulture);

        internal static string TextEditorOption_Breakpoint => ResourceManager.GetString("TextEditorOption_Breakpoint", resourceCulture);

        internal static string TextEditorOption_BreakpointDisabled => ResourceManager.GetString("TextEditorOption_BreakpointDisabled", resourceCulture);

        internal static string TextEditorOption_BreakpointError => ResourceManager.GetString("TextEditorOption_BreakpointError", resourceCulture);

        internal static string TextEditorOption_BuiltinDataType => ResourceManager.GetString("TextEditorOption_BuiltinDataType", resourceCulture);

        internal static string TextEditorOption_BuiltinFunction => ResourceManager.GetString("TextEditorOption_BuiltinFunction", resourceCulture);

        internal static string TextEditorOption_CallReturn => ResourceManager.GetString("TextEditorOption_CallReturn", resourceCulture);

        internal static string TextEditorOption_Comment => ResourceManager.GetString("TextEditorOption_Comment", resourceCulture);

        internal static string TextEditorOption_CurrentStatement => ResourceManager.GetString("TextEditorOption_CurrentStatement", resourceCulture);

        internal static string TextEditorOption_Identifier => ResourceManager.GetString("TextEditorOption_Identifier", resourceCulture);

        internal static string TextEditorOption_Keyword => ResourceManager.GetString("TextEditorOption_Keyword", resourceCulture);

        internal static string TextEditorOption_Number => ResourceManager.GetString("TextEditorOption_Number", resourceCulture);

        internal static string TextEditorOption_PlainText => ResourceManager.GetString("TextEditorOption_PlainText", resourceCulture);

        internal static string TextEditorOption_ProgramBlockLabel => ResourceManager.GetString("TextEditorOption_ProgramBlockLabel", resourceCulture);

        internal static string TextEditorOption_Region => ResourceManager.GetString("TextEditorOption_Region", resourceCulture);

        internal static string TextEditorOption_SelectedLine => ResourceManager.GetString("TextEditorOption_SelectedLine", resourceCulture);

        internal static string TextEditorOption_SelectMarker => ResourceManager.GetString("TextEditorOption_SelectMarker", resourceCulture);

        internal static string TextEditorOption_Separator => ResourceManager.GetString("TextEditorOption_Separator", resourceCulture);

        internal static string TextEditorOption_String => ResourceManager.GetString("TextEditorOption_String", resourceCulture);

        internal static string TextEditorOption_Whitespace => ResourceManager.GetString("TextEditorOption_Whitespace", resourceCulture);

        internal static string TextEditorOption_XmlComments => ResourceManager.GetString("TextEditorOption_XmlComments", resourceCulture);

        internal static string TextEditorOption_XmlIdents => ResourceManager.GetString("TextEditorOption_XmlIdents", resourceCulture);

        internal static string TextEditorOption_XmlNumbers => ResourceManager.GetString("TextEditorOption_XmlNumbers", resourceCulture);

        internal static string TextEditorOption_XmlReswords => ResourceManager.GetString("TextEditorOption_XmlReswords", resourceCulture);

        internal static string TextEditorOption_XmlSpecialReswords => ResourceManager.GetString("TextEditorOption_XmlSpecialReswords", resourceCulture);

        internal static string TextEditorOption_XmlStrings => ResourceManager.GetString("TextEditorOption_XmlStrings", resourceCulture);

        internal static string TextEditorOption_XmlTagnames => ResourceManager.GetString("TextEditorOption_XmlTagnames", resourceCulture);

        internal static string TextFile => ResourceManager.GetString("TextFile", resourceCulture);

        internal static string TextFileFilter => ResourceManager.GetString("TextFileFilter", resourceCulture);

        internal static string TextOptionsPage_Caption => ResourceManager.GetString("TextOptionsPage_Caption", resourceCulture);

        internal static string TextOptionsPage_Description => ResourceManager.GetString("TextOptionsPage_Description", resourceCulture);

        internal static string TextViewCmdText => ResourceManager.GetString("TextViewCmdText", resourceCulture);

        internal static string TextViewCmdToolTip => ResourceManager.GetString("TextViewCmdToolTip", resourceCulture);

        internal static string ToolsBar_DisplayName => ResourceManager.GetString("ToolsBar_DisplayName", resourceCulture);

        internal static string ToolsResetToolbarsCmdText => ResourceManager.GetString("ToolsResetToolbarsCmdText", resourceCulture);

        internal static string ToolsResetToolbarsCmdTooltip => ResourceManager.GetString("ToolsResetToolbarsCmdTooltip", resourceCulture);

        internal static string ToolsSecurityManagerCmdText => ResourceManager.GetString("ToolsSecurityManagerCmdText", resourceCulture);

        internal static string ToolsSecurityManagerCmdTooltip => ResourceManager.GetString("ToolsSecurityManagerCmdTooltip", resourceCulture);

        internal static string ToolsSessionManagerCmdText => ResourceManager.GetString("ToolsSessionManagerCmdText", resourceCulture);

        internal static string ToolsSessionManagerCmdTooltip => ResourceManager.GetString("ToolsSessionManagerCmdTooltip", resourceCulture);

        internal static string TotalFound => ResourceManager.GetString("TotalFound", resourceCulture);

        internal static string TrialVersion => ResourceManager.GetString("TrialVersion", resourceCulture);

        internal static string TriggerDropped => ResourceManager.GetString("TriggerDropped", resourceCulture);

        internal static string TypeProjectFileName => ResourceManager.GetString("TypeProjectFileName", resourceCulture);

        internal static string UndoCmdText => ResourceManager.GetString("UndoCmdText", resourceCulture);

        internal static string UndoCmdToolTip => ResourceManager.GetString("UndoCmdToolTip", resourceCulture);

        internal static string UnfreezeView => ResourceManager.GetString("UnfreezeView", resourceCulture);

        internal static string UniversalSortableDateTime => ResourceManager.GetString("UniversalSortableDateTime", resourceCulture);

        internal static string UnknownDebugEngine => ResourceManager.GetString("UnknownDebugEngine", resourceCulture);

        internal static string UnknownProvider => ResourceManager.GetString("UnknownProvider", resourceCulture);

        internal static string UnknownProviderName => ResourceManager.GetString("UnknownProviderName", resourceCulture);

        internal static string UnknownStoredProc => ResourceManager.GetString("UnknownStoredProc", resourceCulture);

        internal static string UnknownTable => ResourceManager.GetString("UnknownTable", resourceCulture);

        internal static string UnSelectAllCmdText => ResourceManager.GetString("UnSelectAllCmdText", resourceCulture);

        internal static string UnSelectAllCmdToolTip => ResourceManager.GetString("UnSelectAllCmdToolTip", resourceCulture);

        internal static string UpdateBlock => ResourceManager.GetString("UpdateBlock", resourceCulture);

        internal static string UpdateCommandFailed => ResourceManager.GetString("UpdateCommandFailed", resourceCulture);

        internal static string UserAbort => ResourceManager.GetString("UserAbort", resourceCulture);

        internal static string UserDropped => ResourceManager.GetString("UserDropped", resourceCulture);

        internal static string UserModification => ResourceManager.GetString("UserModification", resourceCulture);

        /// <summary>
        /// Inside SR this string property hides System.Version, so any use of that type within SR
        /// has to be fully qualified.
        /// </summary>
        internal static string Version => ResourceManager.GetString("Version", resourceCulture);

        internal static string ViewBar_DisplayName => ResourceManager.GetString("ViewBar_DisplayName", resourceCulture);

        internal static string ViewCodeTemplatesCmdText => ResourceManager.GetString("ViewCodeTemplatesCmdText", resourceCulture);

        internal static string ViewCodeTemplatesCmdToolTip => ResourceManager.GetString("ViewCodeTemplatesCmdToolTip", resourceCulture);

        internal static string ViewCustomizeCmdText => ResourceManager.GetString("ViewCustomizeCmdText", resourceCulture);

        internal static string ViewCustomizeCmdTooltip => ResourceManager.GetString("ViewCustomizeCmdTooltip", resourceCulture);

        internal static string ViewDataWindowCmdText => ResourceManager.GetString("ViewDataWindowCmdText", resourceCulture);

        internal static string ViewDataWindowCmdToolTip => ResourceManager.GetString("ViewDataWindowCmdToolTip", resourceCulture);

        internal static string ViewDocOutlineCmdText => ResourceManager.GetString("ViewDocOutlineCmdText", resourceCulture);

        internal static string ViewDocOutlineCmdToolTip => ResourceManager.GetString("ViewDocOutlineCmdToolTip", resourceCulture);

        internal static string ViewDropped => ResourceManager.GetString("ViewDropped", resourceCulture);

        internal static string ViewErrorListCmdText => ResourceManager.GetString("ViewErrorListCmdText", resourceCulture);

        internal static string ViewErrorListCmdToolTip => ResourceManager.GetString("ViewErrorListCmdToolTip", resourceCulture);

        internal static string ViewExplorerCmdText => ResourceManager.GetString("ViewExplorerCmdText", resourceCulture);

        internal static string ViewExplorerCmdToolTip => ResourceManager.GetString("ViewExplorerCmdToolTip", resourceCulture);

        /// <summary>
        /// ViewFindObjectsResultsCmdText and ViewFindObjResultsCmdText are distinct keys. Their
        /// similar names do not make them share a value.
        /// </summary>
        internal static string ViewFindObjectsResultsCmdText => ResourceManager.GetString("ViewFindObjectsResultsCmdText", resourceCulture);

        internal static string ViewFindObjectsResultsCmdTooltip => ResourceManager.GetString("ViewFindObjectsResultsCmdTooltip", resourceCulture);

        internal static string ViewFindObjResultsCmdText => ResourceManager.GetString("ViewFindObjResultsCmdText", resourceCulture);

        internal static string ViewFindObjResultsCmdToolTip => ResourceManager.GetString("ViewFindObjResultsCmdToolTip", resourceCulture);

        internal static string ViewFindTextResultsCmdText => ResourceManager.GetString("ViewFindTextResultsCmdText", resourceCulture);

        internal static string ViewFindTextResultsCmdTooltip => ResourceManager.GetString("ViewFindTextResultsCmdTooltip", resourceCulture);

        internal static string ViewLobViewerCmdText => ResourceManager.GetString("ViewLobViewerCmdText", resourceCulture);

        internal static string ViewLobViewerCmdToolTip => ResourceManager.GetString("ViewLobViewerCmdToolTip", resourceCulture);

        internal static string ViewObjectViewCmdText => ResourceManager.GetString("ViewObjectViewCmdText", resourceCulture);

        internal static string ViewObjectViewCmdToolTip => ResourceManager.GetString("ViewObjectViewCmdToolTip", resourceCulture);

        internal static string ViewOptionsCmdText => ResourceManager.GetString("ViewOptionsCmdText", resourceCulture);

        internal static string ViewOptionsCmdToolTip => ResourceManager.GetString("ViewOptionsCmdToolTip", resourceCulture);

        internal static string ViewOtherWindowsBar_DisplayName => ResourceManager.GetString("ViewOtherWindowsBar_DisplayName", resourceCulture);

        internal static string ViewOutputCmdText => ResourceManager.GetString("ViewOutputCmdText", resourceCulture);

        internal static string ViewOutputCmdTooltip => ResourceManager.GetString("ViewOutputCmdTooltip", resourceCulture);

        internal static string ViewOutputParameters => ResourceManager.GetString("ViewOutputParameters", resourceCulture);

        internal static string ViewProjectManagerCmdText => ResourceManager.GetString("ViewProjectManagerCmdText", resourceCulture);

        internal static string ViewProjectManagerCmdToolTip => ResourceManager.GetString("ViewProjectManagerCmdToolTip", resourceCulture);

        internal static string ViewPropertiesCmdText => ResourceManager.GetString("ViewPropertiesCmdText", resourceCulture);

        internal static string ViewPropertiesCmdTooltip => ResourceManager.GetString("ViewPropertiesCmdTooltip", resourceCulture);

        internal static string ViewStartPageCmdText => ResourceManager.GetString("ViewStartPageCmdText", resourceCulture);

        internal static string ViewStartPageCmdToolTip => ResourceManager.GetString("ViewStartPageCmdToolTip", resourceCulture);

        internal static string ViewToolbarsBar_DisplayName => ResourceManager.GetString("ViewToolbarsBar_DisplayName", resourceCulture);

        internal static string Warning => ResourceManager.GetString("Warning", resourceCulture);

        internal static string WatchesCaption => ResourceManager.GetString("WatchesCaption", resourceCulture);

        internal static string WebLabel => ResourceManager.GetString("WebLabel", resourceCulture);

        internal static string WebSearchCmdText => ResourceManager.GetString("WebSearchCmdText", resourceCulture);

        internal static string WebSearchCmdToolTip => ResourceManager.GetString("WebSearchCmdToolTip", resourceCulture);

        internal static string WindowAutoHideAllCmdText => ResourceManager.GetString("WindowAutoHideAllCmdText", resourceCulture);

        internal static string WindowAutoHideAllCmdTooltip => ResourceManager.GetString("WindowAutoHideAllCmdTooltip", resourceCulture);

        internal static string WindowAutoHideCmdText => ResourceManager.GetString("WindowAutoHideCmdText", resourceCulture);

        internal static string WindowAutoHideCmdTooltip => ResourceManager.GetString("WindowAutoHideCmdTooltip", resourceCulture);

        internal static string WindowBar_DisplayName => ResourceManager.GetString("WindowBar_DisplayName", resourceCulture);

        internal static string WindowCloseAllCmdText => ResourceManager.GetString("WindowCloseAllCmdText", resourceCulture);

        internal static string WindowCloseAllCmdTooltip => ResourceManager.GetString("WindowCloseAllCmdTooltip", resourceCulture);

        internal static string WindowDockableCmdText => ResourceManager.GetString("WindowDockableCmdText", resourceCulture);

        internal static string WindowDockableCmdTooltip => ResourceManager.GetString("WindowDockableCmdTooltip", resourceCulture);

        internal static string WindowHideCmdText => ResourceManager.GetString("WindowHideCmdText", resourceCulture);

        internal static string WindowHideCmdTooltip => ResourceManager.GetString("WindowHideCmdTooltip", resourceCulture);

        internal static string WindowNewHorizontalGroupCmdText => ResourceManager.GetString("WindowNewHorizontalGroupCmdText", resourceCulture);

        internal static string WindowNewHorizontalGroupCmdTooltip => ResourceManager.GetString("WindowNewHorizontalGroupCmdTooltip", resourceCulture);

        internal static string WindowNewVerticalGroupCmdText => ResourceManager.GetString("WindowNewVerticalGroupCmdText", resourceCulture);

        internal static string WindowNewVerticalGroupCmdTooltip => ResourceManager.GetString("WindowNewVerticalGroupCmdTooltip", resourceCulture);

        internal static string WindowNextGroupCmdText => ResourceManager.GetString("WindowNextGroupCmdText", resourceCulture);

        internal static string WindowNextGroupCmdTooltip => ResourceManager.GetString("WindowNextGroupCmdTooltip", resourceCulture);

        internal static string WindowPreviousGroupCmdText => ResourceManager.GetString("WindowPreviousGroupCmdText", resourceCulture);

        internal static string WindowPreviousGroupCmdTooltip => ResourceManager.GetString("WindowPreviousGroupCmdTooltip", resourceCulture);

        internal static string WindowResetLayoutCmdText => ResourceManager.GetString("WindowResetLayoutCmdText", resourceCulture);

        internal static string WindowResetLayoutCmdTooltip => ResourceManager.GetString("WindowResetLayoutCmdTooltip", resourceCulture);

        internal static string WindowTabbedCmdText => ResourceManager.GetString("WindowTabbedCmdText", resourceCulture);

        internal static string WindowTabbedCmdTooltip => ResourceManager.GetString("WindowTabbedCmdTooltip", resourceCulture);

        internal static string WindowWindowsCmdText => ResourceManager.GetString("WindowWindowsCmdText", resourceCulture);

        internal static string WindowWindowsCmdTooltip => ResourceManager.GetString("WindowWindowsCmdTooltip", resourceCulture);

        internal static string XmlFile => ResourceManager.GetString("XmlFile", resourceCulture);

        internal static string XmlFileFilter => ResourceManager.GetString("XmlFileFilter", resourceCulture);

        internal static string XmlOptionsPage_Caption => ResourceManager.GetString("XmlOptionsPage_Caption", resourceCulture);

        internal static string XmlOptionsPage_Description => ResourceManager.GetString("XmlOptionsPage_Description", resourceCulture);

        internal static string YearMounth => ResourceManager.GetString("YearMounth", resourceCulture);

        /// <summary>
        /// To add a new entry, declare a property and also add a resource whose name equals its key
        /// exactly in the neutral resources. Otherwise the property returns null in every culture.
        /// </summary>
        internal static string YesToAllButton => ResourceManager.GetString("YesToAllButton", resourceCulture);
    }
}
