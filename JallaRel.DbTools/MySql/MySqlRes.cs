#pragma warning disable 1591

namespace JallaRel.DbTools.MySql
{
	using System;


	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	internal class MySqlRes
	{
		/// <summary>
		/// Created lazily by the ResourceManager getter and then reused for every lookup in this
		/// class.
		/// </summary>
		private static System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Passed explicitly to every GetString call, so lookups follow this value rather than the
		/// thread's CurrentUICulture. If it is null, ResourceManager falls back to
		/// CurrentUICulture.
		/// </summary>
		private static System.Globalization.CultureInfo resourceCulture;

		static MySqlRes()
		{
			// The culture is read once, when the type is first used, and every getter below passes
			// this field to GetString. A later change to ServiceManager.CultureInfo does not reach
			// these strings unless Culture is set again.
			resourceCulture = ServiceManager.CultureInfo;
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The check and the assignment are not locked. Two threads arriving together may
				// each build a manager, and the last assignment is kept. Both instances read the
				// same resources.
				if (object.ReferenceEquals(resourceMan, null))
				{
					// The manager finds its .resources by the full name of this type,
					// "JallaRel.DbTools.MySql.MySqlRes", in this type's assembly and in its
					// satellite assemblies. Renaming the class or its namespace without renaming
					// the embedded resource makes every lookup fail with
					// MissingManifestResourceException.
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager(typeof(MySqlRes));
					resourceMan = temp;
				}

				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			// Setting this switches every later lookup to the new culture. Text already assigned
			// to controls keeps the old language until it is read again from these properties.
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		/// Disconnect - Returns string with Cancel button at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_btCancelText
		{
			get
			{
				// Each key string must match its entry in the .resx exactly, and it is
				// case-sensitive by default. For a key that is missing in every culture, GetString
				// returns null rather than throwing. A key that is missing only in the chosen
				// culture is taken from the parent culture and, finally, from the neutral
				// resources.
				return ResourceManager.GetString("MySqlConnectForm_btCancelText", resourceCulture);
			}
		}

		/// <summary>
		/// Connect - Returns string with Connect button at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_btConnectText
		{
			get
			{
				// Same lookup pattern as above: the key equals the property name, and the culture
				// is the class-wide one.
				return ResourceManager.GetString("MySqlConnectForm_btConnectText", resourceCulture);
			}
		}

		/// <summary>
		/// Database Name - Returns string with Database label at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_lbDatabaseText
		{
			get
			{
				return ResourceManager.GetString("MySqlConnectForm_lbDatabaseText", resourceCulture);
			}
		}

		/// <summary>
		/// Host Name - Returns string with Host label at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_lbHostText
		{
			get
			{
				return ResourceManager.GetString("MySqlConnectForm_lbHostText", resourceCulture);
			}
		}

		/// <summary>
		/// User Password - Returns string with Password label at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_lbPasswordText
		{
			get
			{
				return ResourceManager.GetString("MySqlConnectForm_lbPasswordText", resourceCulture);
			}
		}

		/// <summary>
		/// Port Number - Returns string with Port label at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_lbPortText
		{
			get
			{
				return ResourceManager.GetString("MySqlConnectForm_lbPortText", resourceCulture);
			}
		}

		/// <summary>
		/// User Name - Returns string with User label at MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_lbUserText
		{
			get
			{
				return ResourceManager.GetString("MySqlConnectForm_lbUserText", resourceCulture);
			}
		}

		/// <summary>
		/// Connect MySql Database - Returns string with Text property of MySqlConnectForm.
		/// </summary>
		internal static string MySqlConnectForm_Text
		{
			get
			{
				return ResourceManager.GetString("MySqlConnectForm_Text", resourceCulture);
			}
		}

		/// <summary>
		/// Use SSH - Returns string with UseSSH button at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_btUseSSHText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_btUseSSHText", resourceCulture);
			}
		}

		/// <summary>
		/// Use SSL - Returns string with UseSSL button at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_btUseSSLText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_btUseSSLText", resourceCulture);
			}
		}

		/// <summary>
		/// Embedded - Returns string with Embedded checkbox at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_chkEmbeddedText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_chkEmbeddedText", resourceCulture);
			}
		}

		/// <summary>
		/// Save - Returns string with SavePassword checkbox at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_chkSavePasswordText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_chkSavePasswordText", resourceCulture);
			}
		}

		/// <summary>
		/// Show all - Returns string with ShowAllDatabases checkbox at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_chkShowAllDatabasesText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_chkShowAllDatabasesText", resourceCulture);
			}
		}

		/// <summary>
		/// Unicode - Returns string with Unicode checkbox at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_chkUnicodeText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_chkUnicodeText", resourceCulture);
			}
		}

		/// <summary>
		/// Use cfg file - Returns string with UseIniFile checkbox at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_chkUseIniFileText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_chkUseIniFileText", resourceCulture);
			}
		}

		/// <summary>
		/// Use Secure Connection - Returns string with UseSecure checkbox at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_chkUseSecureText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_chkUseSecureText", resourceCulture);
			}
		}

		/// <summary>
		/// Authentication code: - Returns string with Authority label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbAuthorityText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbAuthorityText", resourceCulture);
			}
		}

		/// <summary>
		/// Installed in folder: - Returns string with BaseDir label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbBaseDirText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbBaseDirText", resourceCulture);
			}
		}

		/// <summary>
		/// Connection String - Returns string with Caption label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbCaptionText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbCaptionText", resourceCulture);
			}
		}

		/// <summary>
		/// Cipher: - Returns string with Cipher label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbCipherText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbCipherText", resourceCulture);
			}
		}

		/// <summary>
		/// Client Certificate: - Returns string with ClientCert label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbClientCertText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbClientCertText", resourceCulture);
			}
		}

		/// <summary>
		/// Connection name: - Returns string with ConnectionName label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbConnectionNameText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbConnectionNameText", resourceCulture);
			}
		}

		/// <summary>
		/// Timeout (seconds) - Returns string with ConnectSeconds label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbConnectSecondsText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbConnectSecondsText", resourceCulture);
			}
		}

		/// <summary>
		/// Connect timeout: - Returns string with ConnectTimeout label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbConnectTimeoutText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbConnectTimeoutText", resourceCulture);
			}
		}

		/// <summary>
		/// Database name: - Returns string with Database label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbDatabaseText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbDatabaseText", resourceCulture);
			}
		}

		/// <summary>
		/// Installed in folder: - Returns string with DataDir label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbDataDirText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbDataDirText", resourceCulture);
			}
		}

		/// <summary>
		/// Seconds - Returns string with ExecSeconds label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbExecSecondsText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbExecSecondsText", resourceCulture);
			}
		}

		/// <summary>
		/// Command Timeout: - Returns string with ExecTimeout label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbExecTimeoutText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbExecTimeoutText", resourceCulture);
			}
		}

		/// <summary>
		/// SSH Host: - Returns string with HostSSH label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbHostSSHText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbHostSSHText", resourceCulture);
			}
		}

		/// <summary>
		/// Server name/IP: - Returns string with Host label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbHostText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbHostText", resourceCulture);
			}
		}

		/// <summary>
		/// Key: - Returns string with Key label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbKeyText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbKeyText", resourceCulture);
			}
		}

		/// <summary>
		/// SSH Password: - Returns string with PasswordSSH label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbPasswordSSHText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbPasswordSSHText", resourceCulture);
			}
		}

		/// <summary>
		/// Password: - Returns string with Password label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbPasswordText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbPasswordText", resourceCulture);
			}
		}

		/// <summary>
		/// SSH Port: - Returns string with PortSSH label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbPortSSHText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbPortSSHText", resourceCulture);
			}
		}

		/// <summary>
		/// Port: - Returns string with Port label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbPortText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbPortText", resourceCulture);
			}
		}

		/// <summary>
		/// SSH User: - Returns string with UserSSH label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbUserSSHText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbUserSSHText", resourceCulture);
			}
		}

		/// <summary>
		/// User name: - Returns string with User label at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_lbUserText
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_lbUserText", resourceCulture);
			}
		}

		/// <summary>
		/// Advanced - Returns string with Title of tpAdvanced at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpAdvancedTitle
		{
			get
			{
				// Title and tooltip use separate keys, so a translation can change one without the
				// other, even where the default texts are equal.
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpAdvancedTitle", resourceCulture);
			}
		}

		/// <summary>
		/// Advanced - Returns string with ToolTip of tpAdvanced at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpAdvancedToolTip
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpAdvancedToolTip", resourceCulture);
			}
		}

		/// <summary>
		/// SSH configuration - Returns string with Title of tpConfSSH at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpConfSSHTitle
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSHTitle", resourceCulture);
			}
		}

		/// <summary>
		/// SSH configuration - Returns string with ToolTip of tpConfSSH at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpConfSSHToolTip
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSHToolTip", resourceCulture);
			}
		}

		/// <summary>
		/// SSL configuration - Returns string with Title of tpConfSSL at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpConfSSLTitle
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSLTitle", resourceCulture);
			}
		}

		/// <summary>
		/// SSL configuration - Returns string with ToolTip of tpConfSSL at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpConfSSLToolTip
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpConfSSLToolTip", resourceCulture);
			}
		}

		/// <summary>
		/// General - Returns string with Title of tpGeneral at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpGeneralTitle
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpGeneralTitle", resourceCulture);
			}
		}

		/// <summary>
		/// General - Returns string with ToolTip of tpGeneral at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpGeneralToolTip
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpGeneralToolTip", resourceCulture);
			}
		}

		/// <summary>
		/// Secure - Returns string with Title of tpSecure at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpSecureTitle
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpSecureTitle", resourceCulture);
			}
		}

		/// <summary>
		/// Secure - Returns string with ToolTip of tpSecure at MySqlDataConnectionEditor.
		/// </summary>
		internal static string MySqlDataConnectionEditor_tpSecureToolTip
		{
			get
			{
				return ResourceManager.GetString("MySqlDataConnectionEditor_tpSecureToolTip", resourceCulture);
			}
		}

		/// <summary>
		/// Cancel - Returns string with Cancel button at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_btCancelText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_btCancelText", resourceCulture);
			}
		}

		/// <summary>
		/// Ok - Returns string with Ok button at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_btOkText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_btOkText", resourceCulture);
			}
		}

		/// <summary>
		/// Master Status & Binary Logs - Returns string with chkDes checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkDesText
		{
			get
			{
				// The key keeps the control name "chkDes" while the text describes master status
				// and binary logs. Renaming the key means renaming the .resx entry and every
				// translation along with it.
				return ResourceManager.GetString("MySqlFlushDialog_chkDesText", resourceCulture);
			}
		}

		/// <summary>
		/// Host cache - Returns string with chkHosts checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkHostsText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkHostsText", resourceCulture);
			}
		}

		/// <summary>
		/// All server logs [see online help] - Returns string with chkLogs checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkLogsText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkLogsText", resourceCulture);
			}
		}

		/// <summary>
		/// Do not write to binary log - Returns string with chkNoBinaryLog checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkNoBinaryLogText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkNoBinaryLogText", resourceCulture);
			}
		}

		/// <summary>
		/// Privileges - Returns string with chkPrivileges checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkPrivilegesText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkPrivilegesText", resourceCulture);
			}
		}

		/// <summary>
		/// Query cache - Returns string with chkQueryCache checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkQueryCacheText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkQueryCacheText", resourceCulture);
			}
		}

		/// <summary>
		/// Session Status - Returns string with chkStatus checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkStatusText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkStatusText", resourceCulture);
			}
		}

		/// <summary>
		/// All tables - Returns string with chkTables checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkTablesText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkTablesText", resourceCulture);
			}
		}

		/// <summary>
		/// All tables with read lock - Returns string with chkTablesWithRead checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkTablesWithReadText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkTablesWithReadText", resourceCulture);
			}
		}

		/// <summary>
		/// User resources - Returns string with chkUserResources checkbox at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_chkUserResourcesText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_chkUserResourcesText", resourceCulture);
			}
		}

		/// <summary>
		/// Objects to Flush - Returns string with lbObjectsToFlush label at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_lbObjectsToFlushText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_lbObjectsToFlushText", resourceCulture);
			}
		}

		/// <summary>
		/// Unlock tables - Returns string with lbUnlock label at MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_lbUnlockText
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_lbUnlockText", resourceCulture);
			}
		}

		/// <summary>
		/// Flush - Returns string with Text property of MySqlFlushDialog.
		/// </summary>
		internal static string MySqlFlushDialog_Text
		{
			get
			{
				return ResourceManager.GetString("MySqlFlushDialog_Text", resourceCulture);
			}
		}

		/// <summary>
		/// Export - Returns string with Export at MySqlHealthControl.
		/// </summary>
		internal static string MySqlHealthControl_btExportHint
		{
			get
			{
				// Keys ending in "Hint" hold toolbar hint texts, kept apart from the "Caption" and
				// "Text" keys used for visible labels.
				return ResourceManager.GetString("MySqlHealthControl_btExportHint", resourceCulture);
			}
		}

		/// <summary>
		/// Group by Category - Returns string with GroupByCategory at MySqlHealthControl.
		/// </summary>
		internal static string MySqlHealthControl_btGroupByCategoryHint
		{
			get
			{
				return ResourceManager.GetString("MySqlHealthControl_btGroupByCategoryHint", resourceCulture);
			}
		}

		/// <summary>
		/// Refresh - Returns string with Refresh at MySqlHealthControl.
		/// </summary>
		internal static string MySqlHealthControl_btRefreshHint
		{
			get
			{
				return ResourceManager.GetString("MySqlHealthControl_btRefreshHint", resourceCulture);
			}
		}

		/// <summary>
		/// Caption of btStatus - Returns string with Caption of btStatus at MySqlHealthControl.
		/// </summary>
		internal static string MySqlHealthControl_btStatusCaption
		{
			get
			{
				// The caption and hint of one button are separate entries, so each needs its own
				// translation.
				return ResourceManager.GetString("MySqlHealthControl_btStatusCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Caption of btSystem - Returns string with Caption of btSystem at MySqlHealthControl.
		/// </summary>
		internal static string MySqlHealthControl_btSystemCaption
		{
			get
			{
				return ResourceManager.GetString("MySqlHealthControl_btSystemCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Health ToolBar - Returns string with ToolBar Text property of MySqlHealthControl.
		/// </summary>
		internal static string MySqlHealthControl_toolBarText
		{
			get
			{
				return ResourceManager.GetString("MySqlHealthControl_toolBarText", resourceCulture);
			}
		}

		/// <summary>
		/// Cancel - Returns string with Cancel button at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_btCancelText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_btCancelText", resourceCulture);
			}
		}

		/// <summary>
		/// Get Services - Returns string with GetServices button at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_btGetServicesText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_btGetServicesText", resourceCulture);
			}
		}

		/// <summary>
		/// Help - Returns string with Help button at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_btHelpText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_btHelpText", resourceCulture);
			}
		}

		/// <summary>
		/// Ok - Returns string with Ok button at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_btOkText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_btOkText", resourceCulture);
			}
		}

		/// <summary>
		/// Show only local - Returns string with ShowAll checkbox at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_chkShowAllText
		{
			get
			{
				// The key says "ShowAll" while the text is about showing only local services. The
				// property name follows the key, not the text.
				return ResourceManager.GetString("MySqlServiceConnectionDialog_chkShowAllText", resourceCulture);
			}
		}

		/// <summary>
		/// Host: - Returns string with Host label at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_lbHostText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_lbHostText", resourceCulture);
			}
		}

		/// <summary>
		/// Services: - Returns string with Services label at MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_lbServicesText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_lbServicesText", resourceCulture);
			}
		}

		/// <summary>
		/// MySqlService Connection String - Returns string with Text property of MySqlServiceConnectionDialog.
		/// </summary>
		internal static string MySqlServiceConnectionDialog_Text
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceConnectionDialog_Text", resourceCulture);
			}
		}

		/// <summary>
		/// Add - Returns string with Add at MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_btAddHint
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_btAddHint", resourceCulture);
			}
		}

		/// <summary>
		/// Associations - Returns string with Associations at MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_btAssociationsHint
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_btAssociationsHint", resourceCulture);
			}
		}

		/// <summary>
		/// Refresh - Returns string with Refresh at MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_btRefreshHint
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_btRefreshHint", resourceCulture);
			}
		}

		/// <summary>
		/// Restart - Returns string with Restart at MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_btRestartHint
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_btRestartHint", resourceCulture);
			}
		}

		/// <summary>
		/// Start - Returns string with Start at MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_btStartHint
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_btStartHint", resourceCulture);
			}
		}

		/// <summary>
		/// Stop - Returns string with Stop at MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_btStopHint
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_btStopHint", resourceCulture);
			}
		}

		/// <summary>
		/// MySql Service ToolBar - Returns string with ToolBar Text property of MySqlServiceManagerControl.
		/// </summary>
		internal static string MySqlServiceManagerControl_toolBarText
		{
			get
			{
				return ResourceManager.GetString("MySqlServiceManagerControl_toolBarText", resourceCulture);
			}
		}

		/// <summary>
		/// Caption of btKillQuery - Returns string with Caption of btKillQuery at MySqlSessionManager.
		/// </summary>
		internal static string MySqlSessionManager_btKillQueryCaption
		{
			get
			{
				// The toolbar button and the menu item for the same action use separate keys, so
				// their texts can be translated differently.
				return ResourceManager.GetString("MySqlSessionManager_btKillQueryCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Cancels current session's query - Returns string with Hint of btKillQuery at MySqlSessionManager.
		/// </summary>
		internal static string MySqlSessionManager_btKillQueryHint
		{
			get
			{
				return ResourceManager.GetString("MySqlSessionManager_btKillQueryHint", resourceCulture);
			}
		}

		/// <summary>
		/// Caption of miKillQuery - Returns string with Caption of miKillQuery at MySqlSessionManager.
		/// </summary>
		internal static string MySqlSessionManager_miKillQueryCaption
		{
			get
			{
				return ResourceManager.GetString("MySqlSessionManager_miKillQueryCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Cancels current session's query - Returns string with Hint of miKillQuery at MySqlSessionManager.
		/// </summary>
		internal static string MySqlSessionManager_miKillQueryHint
		{
			get
			{
				return ResourceManager.GetString("MySqlSessionManager_miKillQueryHint", resourceCulture);
			}
		}

		/// <summary>
		/// Add grant option - Returns string with chkGrantOption checkbox at MySqlUserEditorForm.
		/// </summary>
		internal static string MySqlUserEditorForm_chkGrantOptionText
		{
			get
			{
				// The user editor reads only these four keys from this class.
				return ResourceManager.GetString("MySqlUserEditorForm_chkGrantOptionText", resourceCulture);
			}
		}

		/// <summary>
		/// Host: - Returns string with Host label at MySqlUserEditorForm.
		/// </summary>
		internal static string MySqlUserEditorForm_lbHostText
		{
			get
			{
				return ResourceManager.GetString("MySqlUserEditorForm_lbHostText", resourceCulture);
			}
		}

		/// <summary>
		/// Max connections per hour: - Returns string with lbMaxConnections label at MySqlUserEditorForm.
		/// </summary>
		internal static string MySqlUserEditorForm_lbMaxConnectionsText
		{
			get
			{
				return ResourceManager.GetString("MySqlUserEditorForm_lbMaxConnectionsText", resourceCulture);
			}
		}

		/// <summary>
		/// Max queries per hour: - Returns string with lbMaxQueries label at MySqlUserEditorForm.
		/// </summary>
		internal static string MySqlUserEditorForm_lbMaxQueriesText
		{
			get
			{
				return ResourceManager.GetString("MySqlUserEditorForm_lbMaxQueriesText", resourceCulture);
			}
		}

		/// <summary>
		/// Max updates per hour: - Returns string with lbMaxUpdates label at MySqlUserEditorForm.
		/// </summary>
		internal static string MySqlUserEditorForm_lbMaxUpdatesText
		{
			get
			{
				return ResourceManager.GetString("MySqlUserEditorForm_lbMaxUpdatesText", resourceCulture);
			}
		}

		/// <summary>
		/// Description - Returns string with Caption of gcDescription at MySqlVariablesControl.
		/// </summary>
		internal static string MySqlVariablesControl_gcDescriptionCaption
		{
			get
			{
				// Grid column captions use the "gc" prefix and the "Caption" suffix. Each column
				// needs its own entry in every translation.
				return ResourceManager.GetString("MySqlVariablesControl_gcDescriptionCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Editable - Returns string with Caption of gcIsEditable at MySqlVariablesControl.
		/// </summary>
		internal static string MySqlVariablesControl_gcIsEditableCaption
		{
			get
			{
				return ResourceManager.GetString("MySqlVariablesControl_gcIsEditableCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Name - Returns string with Caption of gcName at MySqlVariablesControl.
		/// </summary>
		internal static string MySqlVariablesControl_gcNameCaption
		{
			get
			{
				return ResourceManager.GetString("MySqlVariablesControl_gcNameCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Type - Returns string with Caption of gcType at MySqlVariablesControl.
		/// </summary>
		internal static string MySqlVariablesControl_gcTypeCaption
		{
			get
			{
				return ResourceManager.GetString("MySqlVariablesControl_gcTypeCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Value - Returns string with Caption of gcValue at MySqlVariablesControl.
		/// </summary>
		internal static string MySqlVariablesControl_gcValueCaption
		{
			get
			{
				return ResourceManager.GetString("MySqlVariablesControl_gcValueCaption", resourceCulture);
			}
		}

		/// <summary>
		/// Database information - Returns string with chkDatabaseInfo checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkDatabaseInfoText
		{
			get
			{
				// Export option labels for OptionPage. The key prefix is the page name, not a
				// MySql form name, so a search by form prefix will not find these keys.
				return ResourceManager.GetString("OptionPage_chkDatabaseInfoText", resourceCulture);
			}
		}

		/// <summary>
		/// Order data by primary key - Returns string with chkDataOrder checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkDataOrderText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkDataOrderText", resourceCulture);
			}
		}

		/// <summary>
		/// Disable keys - Returns string with chkDisableKeys checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkDisableKeysText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkDisableKeysText", resourceCulture);
			}
		}

		/// <summary>
		/// Generate header - Returns string with chkGenerateHeader checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkGenerateHeaderText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkGenerateHeaderText", resourceCulture);
			}
		}

		/// <summary>
		/// Include Users - Returns string with chkIncludeUsers checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkIncludeUsersText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkIncludeUsersText", resourceCulture);
			}
		}

		/// <summary>
		/// Lock tables - Returns string with chkLockTable checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkLockTableText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkLockTableText", resourceCulture);
			}
		}

		/// <summary>
		/// Add DROP and CREATE statements - Returns string with chkRecreate checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkRecreateText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkRecreateText", resourceCulture);
			}
		}

		/// <summary>
		/// Single transaction - Returns string with chkSingleTransaction checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkSingleTransactionText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkSingleTransactionText", resourceCulture);
			}
		}

		/// <summary>
		/// Use delayed inserts queries - Returns string with chkUseDelayedIns checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkUseDelayedInsText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkUseDelayedInsText", resourceCulture);
			}
		}

		/// <summary>
		/// Use extended insert syntax - Returns string with chkUseExtSyntax checkbox at OptionPage.
		/// </summary>
		internal static string OptionPage_chkUseExtSyntaxText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_chkUseExtSyntaxText", resourceCulture);
			}
		}

		/// <summary>
		/// Data - Returns string with gbData GroupBox at OptionPage.
		/// </summary>
		internal static string OptionPage_gbDataText
		{
			get
			{
				// GroupBox captions end in "Text", the same suffix as checkbox and label texts.
				return ResourceManager.GetString("OptionPage_gbDataText", resourceCulture);
			}
		}

		/// <summary>
		/// General - Returns string with gbGeneral GroupBox at OptionPage.
		/// </summary>
		internal static string OptionPage_gbGeneralText
		{
			get
			{
				return ResourceManager.GetString("OptionPage_gbGeneralText", resourceCulture);
			}
		}
	}
}

#pragma warning restore 1591
