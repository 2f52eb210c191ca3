/*
 * Holds compile-time constants, almost all strings, grouped by region: global-variable keys,
 * command groups and categories, command names, menu bars and toolbars, contexts, tool-window ids,
 * option pages, document views, clipboard formats and connection property names. Code compares the
 * string values, not the member names, so renaming a member is harmless but changing a value
 * changes the key that is registered or looked up. C# copies const values into every assembly that
 * uses them at compile time, so after changing a value, those assemblies must be rebuilt to see
 * it.
 */
using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Names and ids the program registers and looks up: global variables, command groups,
	/// categories and commands, command bars, contexts, tool windows, option pages, document views
	/// and clipboard formats.
	/// </summary>
	public sealed class ConfigRes
	{
		/// <summary>
		/// The private constructor and the sealed class mean the constants are reached only through
		/// the type name.
		/// </summary>
		private ConfigRes()
		{
		}

		#region Global variable names (keys of ServiceManager.Globals)
		/// <summary>
		/// In this region each value spells its member name exactly, so a key written here is the
		/// same text that ends up in the globals table.
		/// </summary>
		public const string BarManager = "BarManager";
		public const string ConfigFolder = "ConfigFolder";
		public const string HelpNamespace = "HelpNamespace";
		public const string IdeName = "IdeName";
		public const string IdeType = "IdeType";
		public const string IdeVersion = "IdeVersion";
		public const string MarshalControl = "MarshalControl";
		public const string ProductHomePage = "ProductHomePage";
		public const string ProductKey = "ProductKey";
		public const int IdeTypeStudio = 1;
		#endregion

		#region Command groups
		/// <summary>
		/// Group values carry a "Group" suffix, unlike the bare category words below, so a group
		/// name and a category name never share a value.
		/// </summary>
		public const string GroupDatabase = "DatabaseGroup";
		public const string GroupDebugger = "DebuggerGroup";
		public const string GroupHelp = "HelpGroup";
		public const string GroupStandard = "StandardGroup";
		public const string GroupWebBrowser = "WebBrowserGroup";
		#endregion

		#region Command categories
		/// <summary>
		/// Categories are short words such as "Debug", distinct from the "DebugToolBar",
		/// "DebugMenuBar" and "DebugContext" values further down.
		/// </summary>
		public const string CategoryDatabase = "Database";
		public const string CategoryDebug = "Debug";
		public const string CategoryFile = "File";
		public const string CategoryHelp = "Help";
		public const string CategoryView = "View";
		public const string CategoryWeb = "Web";
		#endregion

		#region Commands
		/// <summary>
		/// Each command value is the member name without its "Cmd" prefix, for example
		/// CmdDebugStepInto gives "DebugStepInto".
		/// </summary>
		public const string CmdAddWatch = "AddWatch";
		public const string CmdBeginTrans = "BeginTrans";
		public const string CmdCommitTrans = "CommitTrans";
		public const string CmdDatabaseDdl = "DatabaseDdl";
		public const string CmdDatabaseSecurity = "DatabaseSecurity";
		public const string CmdDatabaseSessions = "DatabaseSessions";
		public const string CmdDebugBreak = "DebugBreak";
		public const string CmdDebugBreakpoints = "DebugBreakpoints";
		public const string CmdDebugCallStack = "DebugCallStack";
		public const string CmdDebugDeleteBreakpoints = "DebugDeleteBreakpoints";
		public const string CmdDebugRestart = "DebugRestart";
		public const string CmdDebugRun = "DebugRun";
		public const string CmdDebugStepInto = "DebugStepInto";
		public const string CmdDebugStepOut = "DebugStepOut";
		public const string CmdDebugStepOver = "DebugStepOver";
		public const string CmdDebugStop = "DebugStop";
		public const string CmdDebugToggleBreakpoint = "DebugToggleBreakpoint";
		public const string CmdDebugWatches = "DebugWatches";
		public const string CmdEditFind = "EditFind";
		public const string CmdFileCloseProject = "FileCloseProject";
		public const string CmdFileMoveToProject = "FileMoveToProject";
		public const string CmdFilePrint = "FilePrint";
		public const string CmdFontSize = "FontSize";
		public const string CmdHelpAbout = "HelpAbout";
		public const string CmdHelpDymanicHelp = "HelpDymanicHelp";
		public const string CmdHelpFeedback = "HelpFeedback";
		public const string CmdHelpNextTopic = "HelpNextTopic";
		public const string CmdHelpPrevTopic = "HelpPrevTopic";
		public const string CmdHelpShowContents = "HelpShowContents";
		public const string CmdHelpShowIndex = "HelpShowIndex";
		public const string CmdHelpShowIndexResults = "HelpShowIndexResults";
		public const string CmdHelpShowSearch = "HelpShowSearch";
		public const string CmdHelpShowSearchResults = "HelpShowSearchResults";
		public const string CmdHelpSyncContents = "HelpSyncContents";
		public const string CmdHome = "Home";
		public const string CmdInsertBreakpoint = "InsertBreakpoint";
		public const string CmdNavigateBack = "NavigateBack";
		public const string CmdNavigateForward = "NavigateForward";
		public const string CmdNewConnection = "NewConnection";
		public const string CmdNewObject = "NewObject";
		public const string CmdNewSqlEditor = "NewSqlEditor";
		public const string CmdNewWindow = "NewWindow";
		public const string CmdOpenFile = "OpenFile";
		public const string CmdRefreshBrowser = "RefreshBrowser";
		public const string CmdRollbackTrans = "RollbackTrans";
		public const string CmdRunToCursor = "RunToCursor";
		public const string CmdSchemaExport = "SchemaExport";
		public const string CmdSchemaImport = "SchemaImport";
		public const string CmdShowWebBrowser = "ShowWebBrowser";
		public const string CmdStopBrowser = "StopBrowser";
		public const string CmdUrl = "Url";
		public const string CmdViewStartPage = "ViewStartPage";
		public const string CmdWebSearch = "WebSearch";
		public const string CmdWindowCloseDocumentWindow = "WindowCloseDocumentWindow";
		public const string CmdWindowWindows = "WindowWindows";
		#endregion

		#region Menu bars and toolbars
		/// <summary>
		/// The values in this region are the bar names as registered.
		/// </summary>
		public const string DatabaseMenuBar = "DatabaseMenuBar";
		/// <summary>
		/// The member name and the value differ here: Debug gives "DebugToolBar", which matches the
		/// "ToolBar" suffix of the value, not the member name.
		/// </summary>
		public const string Debug = "DebugToolBar";
		public const string DebugMenuBar = "DebugMenuBar";
		public const string DebugWindowsMenuBar = "DebugWindowsMenuBar";
		public const string FileRecentFilesMenuBar = "FileRecentFilesMenuBar";
		public const string FileRecentProjectsMenuBar = "FileRecentProjectsMenuBar";
		public const string HelpMenuBar = "HelpMenuBar";
		public const string MainMenuBar = "MainMenuBar";
		public const string ToolTestBar = "ToolTestBar";
		public const string ToolsMenuBar = "ToolsMenuBar";
		public const string ViewMenuBar = "ViewMenuBar";
		public const string ViewOtherWindowsMenuBar = "ViewOtherWindowsMenuBar";
		public const string ViewToolbarsMenuBar = "ViewToolbarsMenuBar";
		/// <summary>
		/// Like Debug above, Web gives "WebToolBar" rather than its member name.
		/// </summary>
		public const string Web = "WebToolBar";
		public const string WindowMenuBar = "WindowMenuBar";
		#endregion

		#region Command bar contexts
		/// <summary>
		/// Context values end in "Context", so they stay distinct from the document-view values
		/// "Data" and "Text".
		/// </summary>
		public const string CodeContext = "CodeContext";
		public const string CodeObjectContext = "CodeObjectContext";
		public const string DataContext = "DataContext";
		public const string DebugContext = "DebugContext";
		public const string TextContext = "TextContext";
		public const string WebContext = "WebContext";
		public const int DebugContextId = 2;
		#endregion

		#region Tool window ids
		/// <summary>
		/// Tool-window ids are GUID strings in braces because a C# const cannot be of type Guid.
		/// Each value must stay unique among these ids.
		/// </summary>
		public const string BreakpointsWindowId = "{8983ED9A-1B87-5E09-A834-A86108B41349}";
		public const string CallStackWindowId = "{85924376-4C12-5B4F-AF75-7863D34F1ADD}";
		public const string CodeTemplatesWindowId = "{328D3F8F-85A1-544B-BCF0-2D8ED1C7B201}";
		public const string DynamicHelpWindowId = "{79B52B03-4525-5421-B76F-AB48298B876D}";
		public const string FindObjectResultsWindowId = "{8E224673-1373-5E13-97AF-6148B337AD9B}";
		public const string FindObjectWindowId = "{805BDA82-B8E9-5815-82DD-94611B258922}";
		public const string HelpContentsWindowId = "{8E7ACE46-92F3-5E56-A9A6-40EF200FF1F0}";
		public const string HelpIndexResultsWindowId = "{50BB0EF4-CFEF-5191-B932-EB92B5EED307}";
		public const string HelpIndexWindowId = "{235BC01F-C801-5324-B98E-FD8ABC54C14A}";
		public const string HelpSearchResultsWindowId = "{AA29FA00-F96A-5B5B-804F-E36B996C3CF4}";
		public const string HelpSearchWindowId = "{839371F6-3E2C-5541-BFDA-8E92CA74C6C2}";
		public const string ObjectViewWindowId = "{CE501B2B-280E-5739-AECE-C6324810F94A}";
		public const string OutlineWindowId = "{EB10BA34-EF30-588E-8018-DE6F7E030358}";
		public const string OutputWindowId = "{3CE1D4B1-41FA-5AEB-883C-B5EF3A3A26C6}";
		public const string ProjectManagerWindowId = "{A38F173C-DF4E-56F4-ABB1-BEDB9E00B3A4}";
		public const string PropertyBrowserWindowId = "{DA8D85BA-CB40-5F19-8B3E-AB877FF52F3E}";
		public const string StartPageWindowId = "{D22773E1-95F9-5DE4-829D-ABFBE03F84D2}";
		public const string WatchesWindowId = "{5D3718A9-8A77-51E7-AEE5-AE0B38FFF2E1}";
		#endregion

		#region Option pages and groups
		public const string OptionGroupDdlGlobal = "OptionGroupDdlGlobal";
		/// <summary>
		/// The two folder ids break the pattern of the page names: OptionId_DataEditorFolder gives
		/// "DataEditor" and OptionId_EnvironmentFolder gives "Environment".
		/// </summary>
		public const string OptionId_DataEditorFolder = "DataEditor";
		public const string OptionId_EnvironmentFolder = "Environment";
		/// <summary>
		/// Page and group values repeat their member names, for example OptionPageDdlGlobal gives
		/// "OptionPageDdlGlobal".
		/// </summary>
		public const string OptionPageDataEditorFormat = "OptionPageDataEditorFormat";
		public const string OptionPageDdlGlobal = "OptionPageDdlGlobal";
		public const string OptionPageDynamicHelp = "OptionPageDynamicHelp";
		public const string OptionPageOutput = "OptionPageOutput";
		#endregion

		#region Document views
		/// <summary>
		/// These short view names are separate values from the "DataContext" and "TextContext"
		/// contexts above, even though the words overlap.
		/// </summary>
		public const string Data = "Data";
		public const string Design = "Design";
		public const string Text = "Text";
		#endregion

		#region Clipboard formats
		/// <summary>
		/// Clipboard formats are registered by name, and the same name yields the same format. The
		/// namespace prefix keeps these formats apart from formats of other programs.
		/// </summary>
		public const string DataConnectionFormat = "JallaRel.DbTools.DataConnection";
		public const string FileSystemObjectFormat = "JallaRel.DbTools.FileSystemObject";
		public const string ObjectItemFormat = "JallaRel.DbTools.ObjectItem";
		#endregion

		#region Connection and object property names
		/// <summary>
		/// "about:blank" is the standard empty-page address, so a help topic set to it shows a
		/// blank page.
		/// </summary>
		public const string BlankTopic = "about:blank";
		/// <summary>
		/// Some values contain a space, such as "Connection Timeout", and must be matched with that
		/// space.
		/// </summary>
		public const string ConnectionTimeout = "Connection Timeout";
		public const string FindObjectOperationName = "FindObjects";
		public const string Password = "Password";
		public const string Pooling = "Pooling";
		public const string Restore = "Restore";
		public const string SchemaType = "SchemaType";
		public const string SecurityObject = "SecurityObject";
		/// <summary>
		/// A composite format string: string.Format(ConfigRes.SelectAllFrom, "Orders") yields
		/// "SELECT * FROM Orders". The argument is inserted as given, so the caller supplies the
		/// object name already in the form the SQL needs.
		/// </summary>
		public const string SelectAllFrom = "SELECT * FROM {0}";
		public const string Unicode = "Unicode";
		#endregion
	}
}
