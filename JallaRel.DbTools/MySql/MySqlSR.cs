/*
 * Exposes localized text as static string properties. Each property is a one-line lookup of a
 * fixed key through a single shared ResourceManager. The static constructor sets the lookup
 * culture before any member runs. The ResourceManager property builds the manager on first use and
 * reuses it afterwards. Every string property reads the culture field at the moment it is called,
 * so a change made through Culture affects all later lookups. Strings already handed out keep
 * their old language. No text is cached in this class; caching of loaded resource sets is left to
 * ResourceManager itself.
 */
using System.ComponentModel;
using System.Globalization;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// This class provides access to localized resources.
	/// </summary>
	internal class MySqlSR
	{
		/// <summary>
		/// Stays null until the ResourceManager getter first runs. After that it keeps the same
		/// manager, because nothing in this class clears it. Code here should reach it only through
		/// the ResourceManager property, since a direct read before first use sees null.
		/// </summary>
		static System.Resources.ResourceManager res_mng;
		/// <summary>
		/// This culture is passed to every GetString call, and it may be null. With a null culture,
		/// GetString uses the calling thread's CurrentUICulture. The text then follows whichever
		/// thread asks for it rather than one fixed language.
		/// </summary>
		static CultureInfo res_culture;
		
		/// <summary>
		/// A static constructor runs once, before the first access to any static member. So
		/// res_culture is already set when the first string property or the Culture getter is used.
		/// If the read inside throws, type initialization fails, and every later use of this class
		/// throws TypeInitializationException.
		/// </summary>
		static MySqlSR()
		{
			// The culture reference is read only once, here. If ServiceManager.CultureInfo later
			// yields a different culture, lookups in this class keep using this one until Culture
			// is assigned.
			res_culture = ServiceManager.CultureInfo;
		}

		/// <summary>
		/// Gets a ResourceManager instance used in this class.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			// Because the manager is created lazily, the embedded resources are not located until
			// a string is first requested. A wrong base name therefore shows up on that first
			// lookup, not when the class is first touched.
			get 
			{
				// ReferenceEquals is a plain reference test with no operator overload involved. It
				// is true on the first call, and stays true only until a manager has been stored.
				if (object.ReferenceEquals(res_mng, null))
				{
					// With typeof(MySqlSR), the base name becomes the type's full name,
					// JallaRel.DbTools.MySql.MySqlSR. The neutral .resources file and any satellite
					// assemblies must be embedded under that name. Renaming or moving the class
					// without renaming the resources makes lookups throw
					// MissingManifestResourceException.
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager(typeof(MySqlSR));
					// The field is assigned only after the constructor returns, so it never holds
					// a partly built manager. If construction threw, the field would stay null and
					// the next access would try again.
					res_mng = temp;
				}
				// The same instance is returned on every later call. This lets ResourceManager
				// reuse the resource sets it has already loaded for each culture instead of
				// reading them again.
				return res_mng;
			}
		}

		/// <summary>
		/// Gets or sets the culture used when a text is retrieved.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			// Returns the field as it is, which may be null. A null value here means lookups
			// follow the calling thread's UI culture, as described on res_culture.
			get { return res_culture; }
			// The change takes effect on the next lookup by any property, for every caller,
			// because the field is static and shared. Text already retrieved is not refreshed;
			// anything showing it must read the properties again to switch language. Assigning
			// null makes lookups follow the current thread's UI culture.
			set { res_culture = value; }
		}	
	
		/// <summary>
		/// Each property below has this shape: it passes its fixed key and res_culture to
		/// GetString. Lookup falls back from the requested culture to its parent and then to the
		/// neutral resources. For example, with de-DE it tries de-DE, then de, then the neutral
		/// set. A key found nowhere returns null rather than throwing, so a typo in a quoted key
		/// appears only as a null string at the caller.
		/// </summary>
		internal static string AvoidDebugDE
		{
			get { return ResourceManager.GetString("AvoidDebugDE", res_culture); }
		}
		
		/// <summary>
		/// Keys are matched case-sensitively, because this manager keeps the default IgnoreCase
		/// value of false. An entry named "browsedatafolder" in a resource file would not be found
		/// by this getter.
		/// </summary>
		internal static string BrowseDataFolder
		{
			get { return ResourceManager.GetString("BrowseDataFolder", res_culture); }
		}
		
		internal static string BrowseInstallationFolder
		{
			get { return ResourceManager.GetString("BrowseInstallationFolder", res_culture); }
		}
		
		internal static string CannotBreak
		{
			// The property name and the quoted key are separate spellings. Renaming the property
			// leaves lookups working, but any edit to the quoted text must be matched by the entry
			// name in the neutral resources. A satellite file that lacks the entry falls back to
			// the neutral text for that key alone.
			get { return ResourceManager.GetString("CannotBreak", res_culture); }
		}
		
		internal static string CannotLoadService
		{
			get { return ResourceManager.GetString("CannotLoadService", res_culture); }
		}
		
		internal static string CompileDebugError
		{
			get { return ResourceManager.GetString("CompileDebugError", res_culture); }
		}
		
		/// <summary>
		/// Caption and Description getters come in pairs that share a prefix, but each one is
		/// looked up on its own. If the resources hold only one of the two entries, one getter can
		/// return text while the other returns null.
		/// </summary>
		internal static string ConnectionPage_Caption
		{
			get { return ResourceManager.GetString("ConnectionPage_Caption", res_culture); }
		}
		
		internal static string ConnectionPage_Description
		{
			get { return ResourceManager.GetString("ConnectionPage_Description", res_culture); }
		}
		
		internal static string ConnectionWasLost
		{
			get { return ResourceManager.GetString("ConnectionWasLost", res_culture); }
		}
		
		internal static string Database
		{
			get { return ResourceManager.GetString("Database", res_culture); }
		}
		
		internal static string DatabaseCreateCaption
		{
			get { return ResourceManager.GetString("DatabaseCreateCaption", res_culture); }
		}
		
		internal static string DatabaseDoesNotExist
		{
			get { return ResourceManager.GetString("DatabaseDoesNotExist", res_culture); }
		}
		
		internal static string DatabaseEdit
		{
			get { return ResourceManager.GetString("DatabaseEdit", res_culture); }
		}
		
		internal static string DatabaseEditCaption
		{
			get { return ResourceManager.GetString("DatabaseEditCaption", res_culture); }
		}
		
		internal static string Databases
		{
			get { return ResourceManager.GetString("Databases", res_culture); }
		}
		
		internal static string DataPage_Caption
		{
			get { return ResourceManager.GetString("DataPage_Caption", res_culture); }
		}
		
		internal static string DataPage_Description
		{
			get { return ResourceManager.GetString("DataPage_Description", res_culture); }
		}
		
		/// <summary>
		/// Every call performs a fresh lookup, including the walk through fallback cultures.
		/// Callers that need the same text many times pay that lookup each time, since no result is
		/// kept here.
		/// </summary>
		internal static string DebugEngineUpdate
		{
			get { return ResourceManager.GetString("DebugEngineUpdate", res_culture); }
		}
		
		internal static string DebuggerBusy
		{
			get { return ResourceManager.GetString("DebuggerBusy", res_culture); }
		}
		
		internal static string DebugIncorrectServerVersion
		{
			get { return ResourceManager.GetString("DebugIncorrectServerVersion", res_culture); }
		}
		
		internal static string DebugSchemaMissing
		{
			get { return ResourceManager.GetString("DebugSchemaMissing", res_culture); }
		}
		
		internal static string DebugTimeout
		{
			get { return ResourceManager.GetString("DebugTimeout", res_culture); }
		}
		
		/// <summary>
		/// The CmdText and CmdTooltip getters use separate keys. A translation that supplies only
		/// one of them yields one localized string and one neutral string for the same command.
		/// </summary>
		internal static string DeployDebugEngine
		{
			get { return ResourceManager.GetString("DeployDebugEngine", res_culture); }
		}
		
		internal static string DeployDebugEngineCmdText
		{
			get { return ResourceManager.GetString("DeployDebugEngineCmdText", res_culture); }
		}
		
		internal static string DeployDebugEngineCmdTooltip
		{
			get { return ResourceManager.GetString("DeployDebugEngineCmdTooltip", res_culture); }
		}
		
		internal static string DeployDebugEngineRestrict
		{
			get { return ResourceManager.GetString("DeployDebugEngineRestrict", res_culture); }
		}
		
		internal static string DeployDebugSuccess
		{
			get { return ResourceManager.GetString("DeployDebugSuccess", res_culture); }
		}
		
		internal static string DirectoryNotExist
		{
			get { return ResourceManager.GetString("DirectoryNotExist", res_culture); }
		}
		
		internal static string Document_Reload
		{
			get { return ResourceManager.GetString("Document_Reload", res_culture); }
		}
		
		internal static string DoneMessage
		{
			get { return ResourceManager.GetString("DoneMessage", res_culture); }
		}
		
		/// <summary>
		/// GetString returns the stored text unchanged. Nothing in this class formats, trims or
		/// combines the strings it returns.
		/// </summary>
		internal static string EngineNotSupportsFK
		{
			get { return ResourceManager.GetString("EngineNotSupportsFK", res_culture); }
		}
		
		internal static string Event_Disable
		{
			get { return ResourceManager.GetString("Event_Disable", res_culture); }
		}
		
		internal static string Event_Edit
		{
			get { return ResourceManager.GetString("Event_Edit", res_culture); }
		}
		
		internal static string Event_Enable
		{
			get { return ResourceManager.GetString("Event_Enable", res_culture); }
		}
		
		internal static string EventAltered
		{
			get { return ResourceManager.GetString("EventAltered", res_culture); }
		}
		
		internal static string EventCreated
		{
			get { return ResourceManager.GetString("EventCreated", res_culture); }
		}
		
		internal static string EventDropped
		{
			get { return ResourceManager.GetString("EventDropped", res_culture); }
		}
		
		internal static string FileNotExist
		{
			get { return ResourceManager.GetString("FileNotExist", res_culture); }
		}
		
		internal static string FinishPage_Caption
		{
			get { return ResourceManager.GetString("FinishPage_Caption", res_culture); }
		}
		
		internal static string FinishPage_Description
		{
			get { return ResourceManager.GetString("FinishPage_Description", res_culture); }
		}
		
		internal static string FlushCmdText
		{
			get { return ResourceManager.GetString("FlushCmdText", res_culture); }
		}
		
		internal static string FlushCmdTooltip
		{
			get { return ResourceManager.GetString("FlushCmdTooltip", res_culture); }
		}
		
		internal static string FulltextIndexColumnError
		{
			get { return ResourceManager.GetString("FulltextIndexColumnError", res_culture); }
		}
		
		internal static string ImportError
		{
			get { return ResourceManager.GetString("ImportError", res_culture); }
		}
		
		internal static string InvalidPathFormat
		{
			get { return ResourceManager.GetString("InvalidPathFormat", res_culture); }
		}
		
		internal static string MaintenanceCmdText
		{
			get { return ResourceManager.GetString("MaintenanceCmdText", res_culture); }
		}
		
		internal static string MaintenanceCmdTooltip
		{
			get { return ResourceManager.GetString("MaintenanceCmdTooltip", res_culture); }
		}
		
		internal static string MaintenanceCompleted
		{
			get { return ResourceManager.GetString("MaintenanceCompleted", res_culture); }
		}
		
		/// <summary>
		/// These MaintenanceModePage keys are entries separate from the MaintenanceWizard keys that
		/// follow. Translating one set leaves the other on its fallback text.
		/// </summary>
		internal static string MaintenanceModePage_AnalyzeDescription
		{
			get { return ResourceManager.GetString("MaintenanceModePage_AnalyzeDescription", res_culture); }
		}
		
		internal static string MaintenanceModePage_CheckDescription
		{
			get { return ResourceManager.GetString("MaintenanceModePage_CheckDescription", res_culture); }
		}
		
		internal static string MaintenanceModePage_OptimizeDescription
		{
			get { return ResourceManager.GetString("MaintenanceModePage_OptimizeDescription", res_culture); }
		}
		
		internal static string MaintenanceModePage_RepairDescription
		{
			get { return ResourceManager.GetString("MaintenanceModePage_RepairDescription", res_culture); }
		}
		
		internal static string MaintenanceWizard_CheckPage_Caption
		{
			get { return ResourceManager.GetString("MaintenanceWizard_CheckPage_Caption", res_culture); }
		}
		
		internal static string MaintenanceWizard_CheckPage_Description
		{
			get { return ResourceManager.GetString("MaintenanceWizard_CheckPage_Description", res_culture); }
		}
		
		internal static string MaintenanceWizard_ErrorOccured
		{
			get { return ResourceManager.GetString("MaintenanceWizard_ErrorOccured", res_culture); }
		}
		
		internal static string MaintenanceWizard_ExecuteText
		{
			get { return ResourceManager.GetString("MaintenanceWizard_ExecuteText", res_culture); }
		}
		
		internal static string MaintenanceWizard_ModePage_Caption
		{
			get { return ResourceManager.GetString("MaintenanceWizard_ModePage_Caption", res_culture); }
		}
		
		internal static string MaintenanceWizard_ModePage_Description
		{
			get { return ResourceManager.GetString("MaintenanceWizard_ModePage_Description", res_culture); }
		}
		
		internal static string MaintenanceWizard_Name
		{
			get { return ResourceManager.GetString("MaintenanceWizard_Name", res_culture); }
		}
		
		internal static string MaintenanceWizard_NextText
		{
			get { return ResourceManager.GetString("MaintenanceWizard_NextText", res_culture); }
		}
		
		internal static string MaintenanceWizard_ObjectPage_Caption
		{
			get { return ResourceManager.GetString("MaintenanceWizard_ObjectPage_Caption", res_culture); }
		}
		
		internal static string MaintenanceWizard_ObjectPage_Description
		{
			get { return ResourceManager.GetString("MaintenanceWizard_ObjectPage_Description", res_culture); }
		}
		
		internal static string MaintenanceWizard_RepairPage_Caption
		{
			get { return ResourceManager.GetString("MaintenanceWizard_RepairPage_Caption", res_culture); }
		}
		
		internal static string MaintenanceWizard_RepairPage_Description
		{
			get { return ResourceManager.GetString("MaintenanceWizard_RepairPage_Description", res_culture); }
		}
		
		internal static string MaintenanceWizard_TryAgain
		{
			get { return ResourceManager.GetString("MaintenanceWizard_TryAgain", res_culture); }
		}
		
		internal static string ModePage_Caption
		{
			get { return ResourceManager.GetString("ModePage_Caption", res_culture); }
		}
		
		internal static string ModePage_Description
		{
			get { return ResourceManager.GetString("ModePage_Description", res_culture); }
		}
		
		internal static string ModifyNotSupported
		{
			get { return ResourceManager.GetString("ModifyNotSupported", res_culture); }
		}
		
		/// <summary>
		/// Month names come from the resource files under res_culture, not from
		/// CultureInfo.DateTimeFormat. They therefore change only when the resource entries or
		/// res_culture change, not with the thread's formatting culture, unless res_culture is
		/// null. The getters are in alphabetical order of key, not calendar order.
		/// </summary>
		internal static string MonthApril
		{
			get { return ResourceManager.GetString("MonthApril", res_culture); }
		}
		
		internal static string MonthAugust
		{
			get { return ResourceManager.GetString("MonthAugust", res_culture); }
		}
		
		internal static string MonthDecember
		{
			get { return ResourceManager.GetString("MonthDecember", res_culture); }
		}
		
		internal static string MonthFebruary
		{
			get { return ResourceManager.GetString("MonthFebruary", res_culture); }
		}
		
		internal static string MonthJanuary
		{
			get { return ResourceManager.GetString("MonthJanuary", res_culture); }
		}
		
		internal static string MonthJuly
		{
			get { return ResourceManager.GetString("MonthJuly", res_culture); }
		}
		
		internal static string MonthJune
		{
			get { return ResourceManager.GetString("MonthJune", res_culture); }
		}
		
		internal static string MonthMarch
		{
			get { return ResourceManager.GetString("MonthMarch", res_culture); }
		}
		
		internal static string MonthMay
		{
			get { return ResourceManager.GetString("MonthMay", res_culture); }
		}
		
		internal static string MonthNovember
		{
			get { return ResourceManager.GetString("MonthNovember", res_culture); }
		}
		
		internal static string MonthOctober
		{
			get { return ResourceManager.GetString("MonthOctober", res_culture); }
		}
		
		internal static string MonthSeptember
		{
			get { return ResourceManager.GetString("MonthSeptember", res_culture); }
		}
		
		/// <summary>
		/// An underscore has no special meaning to ResourceManager. The whole quoted string,
		/// including its prefix, is matched as one key.
		/// </summary>
		internal static string MySqlDataConnectionEditor_DirectoryNotFound
		{
			get { return ResourceManager.GetString("MySqlDataConnectionEditor_DirectoryNotFound", res_culture); }
		}
		
		internal static string MySqlDbObject_CompileDebugMenu
		{
			get { return ResourceManager.GetString("MySqlDbObject_CompileDebugMenu", res_culture); }
		}
		
		internal static string MySqlDE
		{
			get { return ResourceManager.GetString("MySqlDE", res_culture); }
		}
		
		internal static string MySqlIndex_UnableDelete
		{
			get { return ResourceManager.GetString("MySqlIndex_UnableDelete", res_culture); }
		}
		
		internal static string MySqlServiceManagerCaption
		{
			get { return ResourceManager.GetString("MySqlServiceManagerCaption", res_culture); }
		}
		
		internal static string NewDatabaseCmdText
		{
			get { return ResourceManager.GetString("NewDatabaseCmdText", res_culture); }
		}
		
		internal static string NewDatabaseCmdTooltip
		{
			get { return ResourceManager.GetString("NewDatabaseCmdTooltip", res_culture); }
		}
		
		internal static string NewEventCmdText
		{
			get { return ResourceManager.GetString("NewEventCmdText", res_culture); }
		}
		
		internal static string NewEventCmdTooltip
		{
			get { return ResourceManager.GetString("NewEventCmdTooltip", res_culture); }
		}
		
		internal static string NewEventShort
		{
			get { return ResourceManager.GetString("NewEventShort", res_culture); }
		}
		
		internal static string NewMySqlObjectForm_Udf
		{
			get { return ResourceManager.GetString("NewMySqlObjectForm_Udf", res_culture); }
		}
		
		internal static string NewMySqlObjectForm_UnknownDatabase
		{
			get { return ResourceManager.GetString("NewMySqlObjectForm_UnknownDatabase", res_culture); }
		}
		
		internal static string NewUdf
		{
			get { return ResourceManager.GetString("NewUdf", res_culture); }
		}
		
		internal static string NewUdfShort
		{
			get { return ResourceManager.GetString("NewUdfShort", res_culture); }
		}
		
		internal static string NoFunctionName
		{
			get { return ResourceManager.GetString("NoFunctionName", res_culture); }
		}
		
		internal static string NoLibraryName
		{
			get { return ResourceManager.GetString("NoLibraryName", res_culture); }
		}
		
		internal static string NoProcedureName
		{
			get { return ResourceManager.GetString("NoProcedureName", res_culture); }
		}
		
		internal static string NotCompiledError
		{
			get { return ResourceManager.GetString("NotCompiledError", res_culture); }
		}

		
		/// <summary>
		/// Like the other page captions, this key stands on its own. Its text can differ from the
		/// MaintenanceWizard_ObjectPage_Caption entry, because the two are looked up under
		/// different names.
		/// </summary>
		internal static string ObjectPage_Caption
		{
			get { return ResourceManager.GetString("ObjectPage_Caption", res_culture); }
		}
		
		internal static string ObjectPage_Description
		{
			get { return ResourceManager.GetString("ObjectPage_Description", res_culture); }
		}
		
		internal static string OptionPage_Caption
		{
			get { return ResourceManager.GetString("OptionPage_Caption", res_culture); }
		}
		
		internal static string OptionPage_Description
		{
			get { return ResourceManager.GetString("OptionPage_Description", res_culture); }
		}
		
		internal static string ProjectFileFilter
		{
			get { return ResourceManager.GetString("ProjectFileFilter", res_culture); }
		}
		
		internal static string RestoreFailed
		{
			get { return ResourceManager.GetString("RestoreFailed", res_culture); }
		}
		
		internal static string ServerHealthCaption
		{
			get { return ResourceManager.GetString("ServerHealthCaption", res_culture); }
		}
		
		internal static string ServerHealthCmdText
		{
			get { return ResourceManager.GetString("ServerHealthCmdText", res_culture); }
		}
		
		internal static string ServerHealthCmdTooltip
		{
			get { return ResourceManager.GetString("ServerHealthCmdTooltip", res_culture); }
		}
		
		internal static string ServerHealthMenu
		{
			get { return ResourceManager.GetString("ServerHealthMenu", res_culture); }
		}
		
		internal static string ServiceActionFailed
		{
			get { return ResourceManager.GetString("ServiceActionFailed", res_culture); }
		}
		
		internal static string ServiceActionSucceeded
		{
			get { return ResourceManager.GetString("ServiceActionSucceeded", res_culture); }
		}
		
		internal static string ServiceAddMenu
		{
			get { return ResourceManager.GetString("ServiceAddMenu", res_culture); }
		}
		
		internal static string ServiceAlreadyInState
		{
			get { return ResourceManager.GetString("ServiceAlreadyInState", res_culture); }
		}
		
		internal static string ServiceAssociatedConnectionsMenu
		{
			get { return ResourceManager.GetString("ServiceAssociatedConnectionsMenu", res_culture); }
		}
		
		internal static string ServiceAttempting
		{
			get { return ResourceManager.GetString("ServiceAttempting", res_culture); }
		}
		
		/// <summary>
		/// The suffixes of these status keys match the member names of
		/// System.ServiceProcess.ServiceControllerStatus, except Unknown, which is not a member of
		/// that enum.
		/// </summary>
		internal static string ServiceControllerStatusContinuePending
		{
			get { return ResourceManager.GetString("ServiceControllerStatusContinuePending", res_culture); }
		}
		
		internal static string ServiceControllerStatusPaused
		{
			get { return ResourceManager.GetString("ServiceControllerStatusPaused", res_culture); }
		}
		
		internal static string ServiceControllerStatusPausePending
		{
			get { return ResourceManager.GetString("ServiceControllerStatusPausePending", res_culture); }
		}
		
		internal static string ServiceControllerStatusRunning
		{
			get { return ResourceManager.GetString("ServiceControllerStatusRunning", res_culture); }
		}
		
		internal static string ServiceControllerStatusStartPending
		{
			get { return ResourceManager.GetString("ServiceControllerStatusStartPending", res_culture); }
		}
		
		internal static string ServiceControllerStatusStopped
		{
			get { return ResourceManager.GetString("ServiceControllerStatusStopped", res_culture); }
		}
		
		internal static string ServiceControllerStatusStopPending
		{
			get { return ResourceManager.GetString("ServiceControllerStatusStopPending", res_culture); }
		}
		
		/// <summary>
		/// This is the only status key with no counterpart among the ServiceControllerStatus
		/// members.
		/// </summary>
		internal static string ServiceControllerStatusUnknown
		{
			get { return ResourceManager.GetString("ServiceControllerStatusUnknown", res_culture); }
		}
		
		internal static string ServiceHostText
		{
			get { return ResourceManager.GetString("ServiceHostText", res_culture); }
		}
		
		internal static string ServiceManagerCmdText
		{
			get { return ResourceManager.GetString("ServiceManagerCmdText", res_culture); }
		}
		
		internal static string ServiceManagerCmdTooltip
		{
			get { return ResourceManager.GetString("ServiceManagerCmdTooltip", res_culture); }
		}
		
		internal static string ServicePropertiesMenu
		{
			get { return ResourceManager.GetString("ServicePropertiesMenu", res_culture); }
		}
		
		internal static string ServiceRemoveMenu
		{
			get { return ResourceManager.GetString("ServiceRemoveMenu", res_culture); }
		}
		
		internal static string ServiceRestart
		{
			get { return ResourceManager.GetString("ServiceRestart", res_culture); }
		}
		
		internal static string ServiceServicesText
		{
			get { return ResourceManager.GetString("ServiceServicesText", res_culture); }
		}
		
		internal static string ServiceStart
		{
			get { return ResourceManager.GetString("ServiceStart", res_culture); }
		}
		
		internal static string ServiceStop
		{
			get { return ResourceManager.GetString("ServiceStop", res_culture); }
		}
		
		internal static string ServiceText
		{
			get { return ResourceManager.GetString("ServiceText", res_culture); }
		}
		
		/// <summary>
		/// The eight SessionManager getters are independent. None reuses another's result, so
		/// reading all of them makes eight separate GetString calls under the same culture.
		/// </summary>
		internal static string SessionManagerCommand
		{
			get { return ResourceManager.GetString("SessionManagerCommand", res_culture); }
		}
		
		internal static string SessionManagerDatabase
		{
			get { return ResourceManager.GetString("SessionManagerDatabase", res_culture); }
		}
		
		internal static string SessionManagerHost
		{
			get { return ResourceManager.GetString("SessionManagerHost", res_culture); }
		}
		
		internal static string SessionManagerId
		{
			get { return ResourceManager.GetString("SessionManagerId", res_culture); }
		}
		
		internal static string SessionManagerKillQuery
		{
			get { return ResourceManager.GetString("SessionManagerKillQuery", res_culture); }
		}
		
		internal static string SessionManagerState
		{
			get { return ResourceManager.GetString("SessionManagerState", res_culture); }
		}
		
		internal static string SessionManagerTime
		{
			get { return ResourceManager.GetString("SessionManagerTime", res_culture); }
		}
		
		internal static string SessionManagerUser
		{
			get { return ResourceManager.GetString("SessionManagerUser", res_culture); }
		}
		
		internal static string SetCustomInterval
		{
			get { return ResourceManager.GetString("SetCustomInterval", res_culture); }
		}
		
		internal static string SetDailyPattern
		{
			get { return ResourceManager.GetString("SetDailyPattern", res_culture); }
		}
		
		internal static string SetMonthlyPattern
		{
			get { return ResourceManager.GetString("SetMonthlyPattern", res_culture); }
		}
		
		internal static string SetStartTime
		{
			get { return ResourceManager.GetString("SetStartTime", res_culture); }
		}
		
		internal static string SetWeeklyPattern
		{
			get { return ResourceManager.GetString("SetWeeklyPattern", res_culture); }
		}
		
		internal static string SetYearlyPattern
		{
			get { return ResourceManager.GetString("SetYearlyPattern", res_culture); }
		}
		
		internal static string TableFlush
		{
			get { return ResourceManager.GetString("TableFlush", res_culture); }
		}
		
		internal static string TableFlushed
		{
			get { return ResourceManager.GetString("TableFlushed", res_culture); }
		}
		
		internal static string TargetSession_EmptyCommand
		{
			get { return ResourceManager.GetString("TargetSession_EmptyCommand", res_culture); }
		}
		
		internal static string TimeIncorrect
		{
			get { return ResourceManager.GetString("TimeIncorrect", res_culture); }
		}
		
		internal static string Udf_Edit
		{
			get { return ResourceManager.GetString("Udf_Edit", res_culture); }
		}
		
		internal static string UndefinedValue
		{
			get { return ResourceManager.GetString("UndefinedValue", res_culture); }
		}
		
		internal static string UserAbort
		{
			get { return ResourceManager.GetString("UserAbort", res_culture); }
		}
		
		internal static string ValuesEmpty
		{
			get { return ResourceManager.GetString("ValuesEmpty", res_culture); }
		}
		
		/// <summary>
		/// The thirteen VariableGroup getters depend on exact key spellings such as Innodb and
		/// MyIsam. With case-sensitive lookup, an entry spelled differently in a resource file
		/// returns null here.
		/// </summary>
		internal static string VariableGroupCommands
		{
			get { return ResourceManager.GetString("VariableGroupCommands", res_culture); }
		}
		
		internal static string VariableGroupGeneral
		{
			get { return ResourceManager.GetString("VariableGroupGeneral", res_culture); }
		}
		
		internal static string VariableGroupHandler
		{
			get { return ResourceManager.GetString("VariableGroupHandler", res_culture); }
		}
		
		internal static string VariableGroupInnodb
		{
			get { return ResourceManager.GetString("VariableGroupInnodb", res_culture); }
		}
		
		internal static string VariableGroupLog
		{
			get { return ResourceManager.GetString("VariableGroupLog", res_culture); }
		}
		
		internal static string VariableGroupMemory
		{
			get { return ResourceManager.GetString("VariableGroupMemory", res_culture); }
		}
		
		internal static string VariableGroupMiscellaneous
		{
			get { return ResourceManager.GetString("VariableGroupMiscellaneous", res_culture); }
		}
		
		internal static string VariableGroupMyIsam
		{
			get { return ResourceManager.GetString("VariableGroupMyIsam", res_culture); }
		}
		
		internal static string VariableGroupNetwork
		{
			get { return ResourceManager.GetString("VariableGroupNetwork", res_culture); }
		}
		
		internal static string VariableGroupPerformance
		{
			get { return ResourceManager.GetString("VariableGroupPerformance", res_culture); }
		}
		
		internal static string VariableGroupSql
		{
			get { return ResourceManager.GetString("VariableGroupSql", res_culture); }
		}
		
		internal static string VariableGroupSsl
		{
			get { return ResourceManager.GetString("VariableGroupSsl", res_culture); }
		}
		
		internal static string VariableGroupThreads
		{
			get { return ResourceManager.GetString("VariableGroupThreads", res_culture); }
		}
		
		internal static string VariablesExportWizard_NameText
		{
			get { return ResourceManager.GetString("VariablesExportWizard_NameText", res_culture); }
		}
		
		/// <summary>
		/// This is the last property. A new string needs both an entry in the neutral resource file
		/// and a getter with the same quoted key. A getter alone still compiles but returns null
		/// when it runs.
		/// </summary>
		internal static string ViewSqlIsEmpty
		{
			get { return ResourceManager.GetString("ViewSqlIsEmpty", res_culture); }
		}
	}
}
