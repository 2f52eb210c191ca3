/*
 * Holds the MySQL provider's fixed values as compile-time constants. They cover product and help
 * identifiers, tool window ids, string keys for server capability and metadata lookups, and
 * object-kind prefixes. They also cover command names, menu positions and deployment script file
 * names. In the shown code, MySqlCommands reads the menu positions and ServiceManagerId. Because
 * the values are const, each one is substituted into the code that references it at compile time.
 */
namespace JallaRel.DbTools.MySql
{
  /// <summary>
  /// All members are constants and are reached through the type name; internal limits them to this
  /// assembly.
  /// </summary>
  internal class MySqlConfigRes
  {
    public const string ProductName = "MyDeveloper Studio";
    public const string ProductFeedbackName = "MyDeveloper Studio";

    public const string ProductFullName = "JallaRel MyDeveloper Studio";

    public const string HelpNamespace = "JallaRel.MyDeveloper";

    /// <summary>
    /// ProductKey and ConfigFolder end with a backslash, so a sub-path can be appended directly.
    /// </summary>
    public const string ProductKey = @"Software\JallaRel\MyDeveloper\";
    public const string ConfigFolder = @"JallaRel\MyDeveloper\";
    public const string ProductHomePageName = @"www.studio-vendor.example/mysqldev";
    public const string ProductHomePage = @"http://www.studio-vendor.example/mysqldev";

    public const string ProductOrderName = "www.studio-vendor.example/mysqldev/ordering.html";
    public const string ProductOrder = "http://www.studio-vendor.example/mysqldev/ordering.html";
    public const string ProductEmailName = @"mysqldev@studio-vendor.example";
    public const string ProductEmail = @"mailto:mysqldev@studio-vendor.example";
    public const string ProductForum = "http://studio-vendor.example/forums/viewforum.php?f=23";
    public const string ProductFeedback = "http://studio-vendor.example/mysqldev/feedback/?pn={0}&pv={1}&s=2";

    public const string DataFolderName = "JallaRel\\MyDeveloper Studio";

    /// <summary>
    /// These four braced GUID-format strings are tool window ids. DatabaseServices_Click passes
    /// ServiceManagerId to FindToolWindow to find the service manager window.
    /// </summary>
    public const string SecurityManagerId = "{74861448-8EBF-4f36-964E-9D5C287B437F}";
    public const string HealthId = "{C80845AF-380C-490c-B53A-ADEDE5A6CEBD}";
    public const string ServiceManagerId = "{60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55}";
    public const string SessionManagerId = "{8C83D246-9831-48ea-8E08-4DEC47EB33F5}";

    public const string Databases = "Databases";

    public const string ReturnValue = "(Result)";

    /// <summary>
    /// These are capability key names, and each string is identical to its constant's name.
    /// </summary>
    public const string SupportsStoredProcs = "SupportsStoredProcs";
    public const string SupportsTriggers = "SupportsTriggers";
    public const string SupportsEvents = "SupportsEvents";
    public const string SupportsInformationSchema = "SupportsInformationSchema";
    public const string SupportsDefaultCollationColumn = "SupportsDefaultCollationColumn";
    public const string SupportsRenameDatabase = "SupportsRenameDatabase";
    public const string SupportsViewDefiner = "SupportsViewDefiner";
    public const string SupportsViewDefinerClause = "SupportsViewDefinerClause";
    public const string SupportsProcedureDefinerClause = "SupportsProcedureDefinerClause";
    public const string SupportsColumnComments = "SupportsColumnComments";

    public const string DefaultTableStorage = "DefaultTableStorage";
    public const string LowerCaseTableNames = "LowerCaseTableNames";
    public const string CharsetByCollation = "CharsetByCollation";

    public const string SystemPrivileges = "SystemPrivileges";
    public const string DatabasePrivileges = "DatabasePrivileges";

    public const string ResolveCharsetName = "ResolveCharsetName";
    
    public const string Charsets = "Charsets";
    public const string Collations = "Collations";
    public const string DefaultCharset = "DefaultCharset";

    public const string StorageEngines = "StorageEngines";

    /// <summary>
    /// Lower-case kind words, one for each kind of schema object, including databases, events and
    /// UDFs.
    /// </summary>
    public const string TablePrefix = "table";
    public const string ViewPrefix = "view";
    public const string ProcedurePrefix = "procedure";
    public const string FunctionPrefix = "function";
    public const string TriggerPrefix = "trigger";
    public const string UdfPrefix = "udf";
    public const string DatabasePrefix = "database";
    public const string EventPrefix = "event";

    public const string PageOptions = "Options";

    /// <summary>
    /// Unlike the tool window ids above, this GUID-format string has no surrounding braces.
    /// </summary>
    public const string MySqlDebugEngine = "AA5E492F-FF34-4f23-80DC-672C0180A5E6";
    public const string CmdDebugDeployEngine = "DeployEngine";

    /// <summary>
    /// These names equal the literals that MySqlCommands.SetupUI passes to AddCommand and
    /// RegisterCommandHandlers; for example, "Variables" names the server health command.
    /// </summary>
    public const string CmdDatabaseMaintenance = "Maintenance";
    public const string CmdDatabaseFlush = "Flush";
    public const string CmdDatabaseHealth = "Variables";
    public const string CmdDatabaseServices = "Services";
    public const string CmdNewDatabase = "NewDatabase";

    /// <summary>
    /// Passed as the position argument of AddControl in SetupUI: NewDatabase 530, health 1530,
    /// services 1540, maintenance 2530 and flush 2540. Neighbours differ by ten or by a thousand.
    /// </summary>
    public const int DatabaseMaintenancePosition = 2530;
    public const int DatabaseFlushPosition = 2540;
    public const int DatabaseHealthPosition = 1530;
    public const int DatabaseServicesPosition = 1540;
    public const int NewDatabasePosition = 530;

    /// <summary>
    /// INFORMATION_SCHEMA is MySQL's built-in metadata schema. CURRENT_USER is the keyword MySQL
    /// accepts in a DEFINER clause to mean the user running the statement.
    /// </summary>
    public const string InformationSchemaName = "INFORMATION_SCHEMA";
    public const string DefinerCurrentUser = "CURRENT_USER";

    /// <summary>
    /// Fixed file names for the pre- and post-deployment SQL scripts.
    /// </summary>
    public const string PreDeploymentScriptFileName = "PreDeployment.sql";
    public const string PostDeploymentScriptFileName = "PostDeployment.sql";

    /// <summary>
    /// Option group and page identifiers, followed by the privilege group keys for database, table,
    /// column and routine privileges.
    /// </summary>
    public const string OptionGroupMySql = "MySqlOptions";
    public const string OptionPageDatabaseProvider = "MySqlDatabaseProvider";

    public const string GroupDatabasePrivileges = "GroupDatabasePrivileges";

    public const string GroupTablePrivileges = "GroupTablePrivileges";
    public const string GroupColumnPrivileges = "GroupColumnPrivileges";

    public const string GroupRoutinePrivileges = "GroupRoutinePrivileges";
  }
}
