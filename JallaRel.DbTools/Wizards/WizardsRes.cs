/*
 * Holds the fixed English texts of the wizard window and its pages as compile-time string
 * constants, one per caption, label, button, check box or tab. In each name, the part before the
 * underscore names a page, control or form, and the part after it names one of its controls and
 * the property the text fills. The class has no state and no methods, and nothing is loaded at run
 * time. A text therefore changes only by editing its constant and rebuilding.
 */
namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// Texts of the wizard dialog and its pages.
	/// </summary>
	internal sealed class WizardsRes
	{
		/// <summary>
		/// The private constructor keeps any other code from creating an instance. Together with
		/// sealed, this leaves the class as a plain holder of constants, each read through the type
		/// name.
		/// </summary>
		private WizardsRes()
		{
		}

		/// <summary>
		/// Being const, each value is copied into the code that reads it when that code compiles.
		/// The members are sorted by name, with uppercase before lowercase, so their order carries
		/// no meaning and a new entry can go anywhere.
		/// </summary>
		public const string BackupFinishPage_chkOpenText = "Open the script file when the wizard closes";
		/// <summary>
		/// Several buttons share the "..." text: btBrowse here, plus btFont, btTempFile and
		/// btDestFile below. Each has its own constant, so changing one leaves the others as they
		/// are.
		/// </summary>
		public const string ConnectionPage_btBrowseText = "...";
		public const string ConnectionPage_lbConnectionText = "Connection:";
		public const string ConnectionPage_lbDatabaseText = "Database:";
		public const string ConnectionPage_lbFileNameText = "File name:";
		public const string DataFormatsPage_lbBoolText = "Boolean:";
		public const string DataFormatsPage_lbCurrencyText = "Currency:";
		public const string DataFormatsPage_lbDateText = "Date:";
		public const string DataFormatsPage_lbDateTimeText = "Date and time:";
		public const string DataFormatsPage_lbFloatText = "Float:";
		public const string DataFormatsPage_lbIntegerText = "Integer:";
		public const string DataFormatsPage_lbTimeText = "Time:";
		/// <summary>
		/// Column and Type are column captions, and Columns and Formats are tab titles, as the
		/// Caption and Title suffixes give them. The lb entries above them are field labels ending
		/// in a colon.
		/// </summary>
		public const string DataFormatsPage_nameColumnCaption = "Column";
		public const string DataFormatsPage_tpColumnsTitle = "Columns";
		public const string DataFormatsPage_tpFormatsTitle = "Formats";
		public const string DataFormatsPage_typeColumnCaption = "Type";
		public const string DdlObjectPage_chkShowAllText = "Show objects of all schemas";
		public const string DdlOptionsPage_chkSaveAsDefaultText = "Save as default options";
		public const string DdlProgressPage_lbStatusText = "Status:";
		public const string ExportColumnsPage_btSelectText = "Select all";
		public const string ExportColumnsPage_btUnselectText = "Unselect all";
		public const string ExportColumnsPage_lbColumnsText = "Columns to export:";
		public const string ExportFinishPage_chkOpenText = "Open the exported file when the wizard closes";
		public const string ExportOptionsControl_btCenterText = "Center";
		public const string ExportOptionsControl_btFontText = "...";
		public const string ExportOptionsControl_btLeftText = "Left";
		public const string ExportOptionsControl_btRightText = "Right";
		public const string ExportOptionsControl_gbAlignText = "Alignment";
		public const string ExportOptionsControl_lbBkColorText = "Background color:";
		public const string ExportOptionsControl_lbFontSampleText = "Sample text";
		public const string ExportOptionsControl_lbFontText = "Font:";
		public const string ExportOptionsControl_lbStyleNameText = "Style:";
		public const string ExportOptionsControl_lbTextColorText = "Text color:";
		public const string ExportRangePage_btAllText = "All rows";
		public const string ExportRangePage_btRangeText = "Range of rows";
		public const string ExportRangePage_btSelectedText = "Selected rows";
		public const string ExportRangePage_btTempFileText = "...";
		public const string ExportRangePage_lbCountText = "Count:";
		/// <summary>
		/// The constant is named for a start, but its text speaks of rows skipped. The text is what
		/// the user reads.
		/// </summary>
		public const string ExportRangePage_lbStartText = "Skip rows:";
		/// <summary>
		/// The template texts come in a pair: the range page offers to save the settings to a
		/// template file, and the file format page (further down) offers to load them from one.
		/// </summary>
		public const string ExportRangePage_lbTemplateText = "Save the settings to a template file:";
		public const string FileFormatPage_btDestFileText = "...";
		public const string FileFormatPage_btExcelText = "MS Excel";
		public const string FileFormatPage_btHtmlText = "HTML";
		public const string FileFormatPage_btTempFileText = "...";
		public const string FileFormatPage_btTextText = "Text";
		public const string FileFormatPage_btXmlText = "XML";
		public const string FileFormatPage_lbPathText = "Export to file:";
		public const string FileFormatPage_lbTemplateText = "Load the settings from a template file:";
		public const string ModePage_btDataText = "Data only";
		public const string ModePage_btStructureAndDataText = "Structure and data";
		public const string ModePage_btStructureText = "Structure only";
		public const string ModePage_chkAllObjectsText = "All objects";
		public const string ModePage_lbChooseText = "Choose what to export:";
		public const string ProgressControl_lbOperationsText = "Operations:";
		public const string ProgressPage_lbStatusText = "Status:";
		/// <summary>
		/// The name ends in TextText because the text belongs to a control itself named
		/// lbStatusText. It is the status shown before any work is reported, beside the Status:
		/// label above it.
		/// </summary>
		public const string ProgressPage_lbStatusTextText = "Preparing...";
		public const string ProjectImportPage_chkCreateText = "Create folders on disk for the object types";
		public const string ProjectImportPage_chkImportText = "Import all objects into a single script";
		public const string ProjectImportPage_lbConnectionText = "Connection:";
		public const string ProjectImportPage_lbDatabaseText = "Database:";
		public const string ProjectImportPage_lbDescriptionText = "Choose the connection and the database to import the objects from.";
		public const string ProjectImportPage_lbOptionsDescriptionText = "Choose how the scripts of the objects are written.";
		public const string ProjectNamePage_chkImportText = "Import objects from a database";
		public const string ProjectNamePage_lbImportText = "The scripts of the chosen database objects are added to the new project.";
		public const string ProjectOptionsPage_chkCreateFoldersText = "Create a folder for each object type";
		public const string ProjectOptionsPage_lbConnectionText = "Project connection:";
		public const string ProjectOptionsPage_lbCreateFoldersText = "The scripts of the objects of each type are put into a folder of their own.";
		public const string ProjectProgressPage_lbStatusText = "Status:";
		/// <summary>
		/// The two group captions and the six radio texts after them are interleaved only by name
		/// order. The constants do not record which group a radio button sits in.
		/// </summary>
		public const string TableMaintenanceCheckPage_gbCheckModesText = "Check mode";
		public const string TableMaintenanceCheckPage_gbTablesToCheckText = "Tables to check";
		public const string TableMaintenanceCheckPage_rbAllText = "All tables";
		public const string TableMaintenanceCheckPage_rbChangedText = "Tables changed since the last check";
		public const string TableMaintenanceCheckPage_rbExtendedText = "Extended";
		public const string TableMaintenanceCheckPage_rbFastText = "Tables not closed properly";
		public const string TableMaintenanceCheckPage_rbMediumText = "Medium";
		public const string TableMaintenanceCheckPage_rbQuickText = "Quick";
		public const string TableMaintenanceModePage_chkNoBinaryText = "Do not write to the binary log";
		public const string TableMaintenanceModePage_rbAnalyzeText = "Analyze tables";
		public const string TableMaintenanceModePage_rbCheckText = "Check tables";
		public const string TableMaintenanceModePage_rbOptimizeText = "Optimize tables";
		public const string TableMaintenanceModePage_rbRepairText = "Repair tables";
		public const string TableMaintenanceObjectPage_chkShowAllText = "Show tables of all databases";
		/// <summary>
		/// Each repair option has a short check box text (chk) and a longer explanation (lb) under
		/// the same suffix: Extended, Quick or UseFrm. Renaming or rewording an option means
		/// editing both constants together.
		/// </summary>
		public const string TableMaintenanceRepairPage_chkExtendedText = "Extended";
		public const string TableMaintenanceRepairPage_chkQuickText = "Quick";
		public const string TableMaintenanceRepairPage_chkUseFrmText = "Use .frm file";
		public const string TableMaintenanceRepairPage_lbExtendedText = "Creates the index row by row instead of creating one index at a time with sorting.";
		public const string TableMaintenanceRepairPage_lbQuickText = "Tries to repair only the index tree.";
		public const string TableMaintenanceRepairPage_lbUseFrmText = "Recreates the index file from the table definition in the .frm file.";
		/// <summary>
		/// The Other: button text ends in a colon like a field label, unlike Tab and Space beside
		/// it.
		/// </summary>
		public const string TextOptionsPage_btOtherText = "Other:";
		public const string TextOptionsPage_btTabText = "Tab";
		public const string TextOptionsPage_btWhitespaceText = "Space";
		public const string TextOptionsPage_chkAlignColumnsText = "Align column widths";
		public const string TextOptionsPage_chkQuoteText = "Quote values";
		public const string TextOptionsPage_gbSeparatorsText = "Separator";
		public const string TextOptionsPage_lbEndText = "End of line:";
		public const string TextOptionsPage_lbStartText = "Start of line:";
		/// <summary>
		/// These texts frame the wizard: the window title, the navigation buttons whose arrows are
		/// part of their text, and the Step and Description labels. WizardForm_Text sorts first
		/// because uppercase letters sort before lowercase ones.
		/// </summary>
		public const string WizardForm_Text = "Wizard";
		public const string WizardForm_btBackText = "< Back";
		public const string WizardForm_btCancelText = "Cancel";
		public const string WizardForm_btHelpText = "Help";
		public const string WizardForm_btNextText = "Next >";
		public const string WizardForm_lbDescriptionText = "Description";
		public const string WizardForm_lbStepText = "Step";
	}
}
