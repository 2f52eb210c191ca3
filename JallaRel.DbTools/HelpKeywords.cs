/*
 * Gives each help-enabled screen of the database tools a fixed keyword string and registers every
 * keyword against a number in a table inherited from CommonHelpKeywords. All keywords except
 * OptionsDatabases are built by putting MySqlPrefix in front of a screen name, and the same field
 * value is used both as the keyword and as the table key. Registration happens only in the static
 * constructor, so the table holds these entries only after something first uses a member declared
 * in HelpKeywords itself.
 */
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Holds only static members and adds entries to the inherited keyword table. Reading that
    /// table through the base class alone does not run this class's static constructor, so the
    /// entries below may not be there yet.
    /// </summary>
    class HelpKeywords : CommonHelpKeywords
    {
        /// <summary>
        /// A compile-time constant, so every static readonly initializer below can use it whatever
        /// the field order. Being protected lets derived classes build keys with the same prefix;
        /// for example BackupOptionsPage becomes "JallaRel.DbTools.MySql.BackupOptionsPage".
        /// </summary>
        protected const string MySqlPrefix = "JallaRel.DbTools.MySql.";
        
        /// <summary>
        /// The static constructor registers each field's value as its table key, so changing the
        /// text of a string here changes the key it is registered under in the same step.
        /// </summary>
        public static readonly string BackupOptionsPage = MySqlPrefix + "BackupOptionsPage";
        public static readonly string ColumnEditor = MySqlPrefix + "ColumnEditor";
        public static readonly string ConnectionEditor = MySqlPrefix + "ConnectionEditor";
        public static readonly string ConnectionEditorGeneral = MySqlPrefix + "ConnectionEditorGeneral";
        public static readonly string ConnectionPrompt = MySqlPrefix + "ConnectionPrompt";
        public static readonly string DatabaseEditor = MySqlPrefix + "DatabaseEditor";
        public static readonly string DynamicHelp = MySqlPrefix + "DynamicHelp";
        /// <summary>
        /// A dotted suffix marks one page of a multi-page editor, giving
        /// "JallaRel.DbTools.MySql.ForeignKeyEditor.General" and "...ForeignKeyEditor.Advanced" as
        /// two separate keys.
        /// </summary>
        public static readonly string ForeignKeyEditorGeneral = MySqlPrefix + "ForeignKeyEditor.General";
        public static readonly string ForeignKeyEditorAdvanced = MySqlPrefix + "ForeignKeyEditor.Advanced";
        public static readonly string IndexEditor = MySqlPrefix + "IndexEditor";
        public static readonly string NewObject = MySqlPrefix + "NewObject";
        public static readonly string StoredProcedureEditor = MySqlPrefix + "StoredProcedureEditor";
        public static readonly string TableEditorGeneral = MySqlPrefix + "TableEditor.General";
        public static readonly string TableEditorConstraints = MySqlPrefix + "TableEditor.Constraints";
        public static readonly string TableEditorIndexes = MySqlPrefix + "TableEditor.Indexes";
        public static readonly string TableEditorOptions = MySqlPrefix + "TableEditor.Options";
        public static readonly string ParametersEditor = MySqlPrefix + "ParametersEditor";
        public static readonly string UdfEditor = MySqlPrefix + "UdfEditor";
        public static readonly string UniqueKeyEditor = MySqlPrefix + "UniqueKeyEditor";
        public static readonly string ViewEditorGeneral = MySqlPrefix + "ViewEditor.General";
        public static readonly string ViewEditorAdvanced = MySqlPrefix + "ViewEditor.Advanced";
        public static readonly string TriggerEditorGeneral = MySqlPrefix + "TriggerEditor.General";
        public static readonly string TriggerEditorEvent = MySqlPrefix + "TriggerEditor.Event";
        public static readonly string EventEditorGeneral = MySqlPrefix + "EventEditor.General";
        public static readonly string EventEditorTiming = MySqlPrefix + "EventEditor.Timing";
        public static readonly string EventEditorInterval = MySqlPrefix + "EventEditor.Interval";
        public static readonly string SessionManager = MySqlPrefix + "SessionManager";

        public static readonly string SecurityManager = MySqlPrefix + "SecurityManager";
        public static readonly string UserGeneralPage = MySqlPrefix + "UserGeneralPage";
        public static readonly string UserSslPage = MySqlPrefix + "UserSslPage";
        public static readonly string UserSystemPrivilegesPage = MySqlPrefix + "UserSystemPrivilegesPage";
        public static readonly string UserObjectPrivilegesPage = MySqlPrefix + "UserObjectPrivilegesPage";

        /// <summary>
        /// Unlike the other view editor keys, this one has no dot before its page name, so its key
        /// ends in "ViewEditorColumns".
        /// </summary>
        public static readonly string ViewEditorColumns = MySqlPrefix + "ViewEditorColumns";

        public static readonly string MaintenanceCheckPage = MySqlPrefix + "MaintenanceCheckPage";
        public static readonly string MaintenanceModePage = MySqlPrefix + "MaintenanceModePage";
        public static readonly string MaintenanceObjectPage = MySqlPrefix + "MaintenanceObjectPage";
        public static readonly string MaintenanceRepairPage = MySqlPrefix + "MaintenanceRepairPage";

        public static readonly string HealthSystemVariables = MySqlPrefix + "HealthSystemVariables";
        public static readonly string HealthStatusVariables = MySqlPrefix + "HealthStatusVariables";

        public static readonly string ServiceMangerTool = MySqlPrefix + "ServiceMangerTool";
        public static readonly string ServiceAddDialog = MySqlPrefix + "ServiceAddDialog";
        public static readonly string ServiceAssociateDialog = MySqlPrefix + "ServiceAssociateDialog";

        /// <summary>
        /// The only keyword here without MySqlPrefix, so its value is exactly "Options.Databases".
        /// The static constructor below adds no entry for it.
        /// </summary>
        public static readonly string OptionsDatabases = "Options.Databases";

        // HelpKeywords for the start page.
        public static readonly string StartPageIntroduction = MySqlPrefix + "StartPageIntroduction";
        /// <summary>
        /// These start-page keys share the same prefix as the editor keys; only the suffix sets
        /// them apart.
        /// </summary>
        public static readonly string StartPageWhatsNew = MySqlPrefix + "StartPageWhatsNew";
        public static readonly string StartPageSqlEditorFeatures = MySqlPrefix + "StartPageSqlEditorFeatures";
        public static readonly string StartPageCreatingAndExecutingSQL = MySqlPrefix + "StartPageCreatingAndExecutingSQL";
        public static readonly string StartPageDebugginScriptsAndProcs = MySqlPrefix + "StartPageDebugginScriptsAndProcs";
        public static readonly string StartPageWorkingWithSchemaObjects = MySqlPrefix + "StartPageWorkingWithSchemaObjects";
        public static readonly string StartPageManagingDatabaseProjects = MySqlPrefix + "StartPageManagingDatabaseProjects";
        public static readonly string StartPagePerformingAdminTasks = MySqlPrefix + "StartPagePerformingAdminTasks";

        public static readonly string FlushDialog = MySqlPrefix + "FlushDialog";

        /// <summary>
        /// C# runs this once, after all the static field initializers above, so each key passed to
        /// Add is already a fully built string and not null.
        /// </summary>
        static HelpKeywords()
        {
            // Each call pairs a keyword string with a number in the shared inherited table, and
            // the pairs are grouped to match the field groups above.
            keywordTable.Add(BackupOptionsPage, 153);
            keywordTable.Add(ColumnEditor, 70);
            keywordTable.Add(ConnectionEditor, 52);
            keywordTable.Add(ConnectionEditorGeneral, 146);
            keywordTable.Add(ConnectionPrompt, 103);
            keywordTable.Add(DatabaseEditor, 114);
            keywordTable.Add(DynamicHelp, 302);
            keywordTable.Add(ForeignKeyEditorGeneral, 118);
            keywordTable.Add(ForeignKeyEditorAdvanced, 119);
            // FindObjects is not declared in this class, so this call registers a keyword
            // inherited from CommonHelpKeywords under this class's numbering.
            keywordTable.Add(FindObjects, 177);
            keywordTable.Add(IndexEditor, 74);
            keywordTable.Add(NewObject, 51);
            keywordTable.Add(ParametersEditor, 66);
            keywordTable.Add(StoredProcedureEditor, 68);
            keywordTable.Add(TableEditorGeneral, 77);
            keywordTable.Add(TableEditorConstraints, 78);
            keywordTable.Add(TableEditorIndexes, 75);
            keywordTable.Add(TableEditorOptions, 81);
            keywordTable.Add(TriggerEditorGeneral, 133);
            keywordTable.Add(TriggerEditorEvent, 182);
            keywordTable.Add(EventEditorGeneral, 274);
            keywordTable.Add(EventEditorTiming, 275);
            keywordTable.Add(EventEditorInterval, 305);
            keywordTable.Add(UdfEditor, 82);
            keywordTable.Add(UniqueKeyEditor, 184);
            keywordTable.Add(ViewEditorGeneral, 125);
            keywordTable.Add(ViewEditorAdvanced, 158);
            keywordTable.Add(SessionManager, 261);

            keywordTable.Add(SecurityManager, 276);
            keywordTable.Add(UserGeneralPage, 277);
            keywordTable.Add(UserSslPage, 278);
            keywordTable.Add(UserSystemPrivilegesPage, 279);
            keywordTable.Add(UserObjectPrivilegesPage, 280);
            // ViewEditorColumns is declared apart from the other view editor fields and is
            // registered here with the security pages, not beside ViewEditorGeneral and
            // ViewEditorAdvanced.
            keywordTable.Add(ViewEditorColumns, 117);

            keywordTable.Add(MaintenanceCheckPage, 300);
            keywordTable.Add(MaintenanceModePage, 298);
            keywordTable.Add(MaintenanceObjectPage, 299);
            keywordTable.Add(MaintenanceRepairPage, 301);

            // Two different keys get the same number 289, so a lookup from either health page
            // gives the same value.
            keywordTable.Add(HealthSystemVariables, 289);
            keywordTable.Add(HealthStatusVariables, 289);

            // The three service keys are registered out of declaration order; each is still its
            // own key with its own number.
            keywordTable.Add(ServiceMangerTool, 290);
            keywordTable.Add(ServiceAddDialog, 292);
            keywordTable.Add(ServiceAssociateDialog, 291);

            keywordTable.Add(StartPageIntroduction, 281);
            keywordTable.Add(StartPageWhatsNew, 3);
            keywordTable.Add(StartPageSqlEditorFeatures, 282);
            keywordTable.Add(StartPageCreatingAndExecutingSQL, 101);
            keywordTable.Add(StartPageDebugginScriptsAndProcs, 283);
            keywordTable.Add(StartPageWorkingWithSchemaObjects, 284);
            keywordTable.Add(StartPageManagingDatabaseProjects, 285);
            keywordTable.Add(StartPagePerformingAdminTasks, 286);

            // FlushDialog is the last entry, added after the start-page group.
            keywordTable.Add(FlushDialog, 297);
        }
    }
}
