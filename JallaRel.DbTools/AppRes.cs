/*
 * Holds constant UI texts for the application shell: the general and web browser option pages, the
 * toolbar customisation dialog, the status bar, the window list, the property browser and the
 * start page panels. The class only holds constants. Its private constructor means it is never
 * instantiated. Callers read the texts directly as AppRes members.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Texts of the application shell: options pages, toolbar customisation, window list, start page.
	/// </summary>
	internal sealed class AppRes
	{
		/// <summary>
		/// The private constructor stops instances from being made; every member is a const and is
		/// read through the class name.
		/// </summary>
		private AppRes()
		{
		}

		/// <summary>
		/// These are const fields, so each value is compiled into every place that reads it;
		/// changing a text needs the readers rebuilt, not only this class.
		/// </summary>
		public const string AppEnvGeneralOptions_chkShowStatusBarText = "Show status bar";
		public const string AppEnvGeneralOptions_chkSplashText = "Show splash screen at startup";
		/// <summary>
		/// lbDisplayRecentText and lbDisplayWindowsText share the text "Display" but are separate
		/// constants, so either one can change without touching the other.
		/// </summary>
		public const string AppEnvGeneralOptions_lbDisplayRecentText = "Display";
		public const string AppEnvGeneralOptions_lbDisplayWindowsText = "Display";
		public const string AppEnvGeneralOptions_lbMenuItemsText = "items in Window menu";
		public const string AppEnvGeneralOptions_lbRecentlyUsedText = "items in most recently used lists";
		public const string AppEnvGeneralOptions_lbSettingsText = "Settings";
		public const string AppEnvGeneralOptions_lbStartText = "At startup:";
		/// <summary>
		/// The web browser options texts; the two "Use default" checkbox texts are again separate
		/// constants with equal values.
		/// </summary>
		public const string AppEnvWebBrowserOptions_chkDefaultHomePageText = "Use default";
		public const string AppEnvWebBrowserOptions_chkDefaultSearchPageText = "Use default";
		public const string AppEnvWebBrowserOptions_lbHomePageText = "Home page:";
		public const string AppEnvWebBrowserOptions_lbSearchPageText = "Search page:";
		public const string AppEnvWebBrowserOptions_lbSettingsText = "Settings";
		/// <summary>
		/// An "&amp;" in a Windows Forms text marks the next letter as the access key:
		/// "&amp;Delete" shows "Delete" with D underlined and answers to Alt+D; "&amp;&amp;" would
		/// show a literal ampersand.
		/// </summary>
		public const string BarCustomizationForm_btCloseText = "Close";
		public const string BarCustomizationForm_btDeleteBarText = "&Delete";
		public const string BarCustomizationForm_btNBDlgCancelText = "Cancel";
		public const string BarCustomizationForm_btNBDlgOkText = "OK";
		public const string BarCustomizationForm_btNewBarText = "&New...";
		public const string BarCustomizationForm_btOptions_ResetText = "&Reset my usage data";
		public const string BarCustomizationForm_btRenameBarText = "R&ename...";
		public const string BarCustomizationForm_btResetBarText = "&Reset...";
		/// <summary>
		/// Texts of the options tab of the customisation dialog; the ones ending in
		/// PropertiesCaption and Text are used alike as plain strings.
		/// </summary>
		public const string BarCustomizationForm_cbOptionsShowFullMenusPropertiesCaption = "Always show full menus";
		public const string BarCustomizationForm_cbOptions_ShowShortcutInTipsPropertiesCaption = "Show shortcut keys in ScreenTips";
		public const string BarCustomizationForm_cbOptions_largeIconsPropertiesCaption = "Large icons";
		public const string BarCustomizationForm_cbOptions_showFullMenusAfterDelayPropertiesCaption = "Show full menus after a short delay";
		public const string BarCustomizationForm_cbOptions_showTipsPropertiesCaption = "Show ScreenTips on toolbars";
		public const string BarCustomizationForm_lbCategoriesCaptionText = "Categories:";
		public const string BarCustomizationForm_lbCommandsCaptionText = "Commands:";
		public const string BarCustomizationForm_lbDescCaptionText = "Description";
		public const string BarCustomizationForm_lbNBDlgCaptionText = "Toolbar name:";
		public const string BarCustomizationForm_lbOptions_MenuAnimationText = "Menu animations:";
		public const string BarCustomizationForm_lbOptions_OtherText = "Other";
		public const string BarCustomizationForm_lbOptions_PCaptionText = "Personalized Menus and Toolbars";
		public const string BarCustomizationForm_lbToolbarCaptionText = "Toolbars:";
		public const string BarCustomizationForm_tpCommandsText = "Commands";
		public const string BarCustomizationForm_tpOptionsText = "Options";
		public const string BarCustomizationForm_tpToolbarsText = "Toolbars";
		/// <summary>
		/// The initial status bar text.
		/// </summary>
		public const string MainFormBase_statusBarText = "Ready";
		/// <summary>
		/// Texts of the window list dialog, including the column headers Name and Path.
		/// </summary>
		public const string OpenWindowListForm_Text = "Windows";
		public const string OpenWindowListForm_btActivateText = "&Activate";
		public const string OpenWindowListForm_btCloseText = "Close";
		public const string OpenWindowListForm_btCloseWindowText = "C&lose Window(s)";
		public const string OpenWindowListForm_btHelpText = "Help";
		public const string OpenWindowListForm_btSaveText = "&Save";
		public const string OpenWindowListForm_clNameText = "Name";
		public const string OpenWindowListForm_clPathText = "Path";
		public const string PropertyBrowserControl_propertyGridText = "Properties";
		/// <summary>
		/// Captions of the four start page panels.
		/// </summary>
		public const string StartPageControl_documentationContentText = "Documentation";
		public const string StartPageControl_projectsContentText = "Recent Projects";
		public const string StartPageControl_resourcesContentText = "Resources";
		public const string StartPageControl_workspaceContentText = "Workspace";
		/// <summary>
		/// Link texts of the workspace panel; WorkspaceControl_lbStartText has the same value as
		/// AppEnvGeneralOptions_lbStartText.
		/// </summary>
		public const string WorkspaceControl_lbBackupDbText = "Backup Database";
		public const string WorkspaceControl_lbConnectionText = "New Connection";
		public const string WorkspaceControl_lbManageSecurityText = "Manage Security";
		public const string WorkspaceControl_lbOpenSqlWindowText = "New SQL Editor";
		public const string WorkspaceControl_lbStartText = "At startup:";
	}
}
