/*
 * Holds the help keywords shared by every database provider as static strings built from
 * CommonPrefix. It also holds a protected static table mapping each keyword to a help topic id.
 * This class adds no entries to that table itself; only derived classes can write it or create
 * instances. Each keyword is the prefix followed by the field's own name, so BackupDataPage is
 * "JallaRel.DbTools.BackupDataPage". Screens set these as their HelpKeyword, as the output window
 * does with OptionsEnvironmentOutput.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Help keywords of the screens shared by every database provider. Derived classes add their
    /// own keywords and give each keyword its topic id in keywordTable.
    /// </summary>
    public class CommonHelpKeywords
    {
        /// <summary>
        /// Every common keyword begins with this prefix.
        /// </summary>
        protected const string CommonPrefix = "JallaRel.DbTools.";

        /// <summary>
        /// Maps a help keyword to its topic id in the help file.
        /// </summary>
        protected static Hashtable keywordTable = new Hashtable();

        /// <summary>
        /// These are static readonly, not const, so their values are read at run time and other
        /// assemblies pick up a changed keyword without being rebuilt. This group covers the backup
        /// wizard pages.
        /// </summary>
        public static readonly string BackupConnectionPage = CommonPrefix + "BackupConnectionPage";
        public static readonly string BackupDataPage = CommonPrefix + "BackupDataPage";
        public static readonly string BackupFinishPage = CommonPrefix + "BackupFinishPage";
        public static readonly string BackupModePage = CommonPrefix + "BackupModePage";
        public static readonly string BackupObjectPage = CommonPrefix + "BackupObjectPage";
        public static readonly string BackupProgressPage = CommonPrefix + "BackupProgressPage";
        /// <summary>
        /// Keywords of the DDL pages and the duplicate-DDL dialog.
        /// </summary>
        public static readonly string DdlObjectPage = CommonPrefix + "DdlObjectPage";
        public static readonly string DdlOptionsPage = CommonPrefix + "DdlOptionsPage";
        public static readonly string DdlProgressPage = CommonPrefix + "DdlProgressPage";
        public static readonly string DuplicateDdlForm = CommonPrefix + "DuplicateDdlForm";
        /// <summary>
        /// Keywords of the export wizard, one for each page and each output format's options page.
        /// </summary>
        public static readonly string ExportColumnsPage = CommonPrefix + "ExportColumnsPage";
        public static readonly string ExportDataFormatPage = CommonPrefix + "ExportDataFormatPage";
        public static readonly string ExportFileFormatPage = CommonPrefix + "ExportFileFormatPage";
        public static readonly string ExportFinishPage = CommonPrefix + "ExportFinishPage";
        public static readonly string ExportHtmlOptionsPage = CommonPrefix + "ExportHtmlOptionsPage";
        public static readonly string ExportProgressPage = CommonPrefix + "ExportProgressPage";
        public static readonly string ExportRangePage = CommonPrefix + "ExportRangePage";
        public static readonly string ExportTxtOptionsPage = CommonPrefix + "ExportTxtOptionsPage";
        public static readonly string ExportXlsOptionsPage = CommonPrefix + "ExportXlsOptionsPage";
        public static readonly string ExportXmlOptionsPage = CommonPrefix + "ExportXmlOptionsPage";
        /// <summary>
        /// Keywords of single screens: object search, the LOB viewer and the option pages for data
        /// format, help and output.
        /// </summary>
        public static readonly string FindObjects = CommonPrefix + "FindObjects";
        public static readonly string LobViewForm = CommonPrefix + "LobViewForm";
        public static readonly string OptionsDataEditorFormat = CommonPrefix + "OptionsDataEditorFormat";
        public static readonly string OptionsEnvironmentHelp = CommonPrefix + "OptionsEnvironmentHelp";
        public static readonly string OptionsEnvironmentOutput = CommonPrefix + "OptionsEnvironmentOutput";
        /// <summary>
        /// Keywords of the project explorer and the new-project wizard pages.
        /// </summary>
        public static readonly string ProjectExplorer = CommonPrefix + "ProjectExplorer";
        public static readonly string ProjectImportPage = CommonPrefix + "ProjectImportPage";
        public static readonly string ProjectNamePage = CommonPrefix + "ProjectNamePage";
        public static readonly string ProjectObjectsPage = CommonPrefix + "ProjectObjectsPage";
        public static readonly string ProjectOptionsPage = CommonPrefix + "ProjectOptionsPage";
        public static readonly string ProjectProgressPage = CommonPrefix + "ProjectProgressPage";
        public static readonly string Properties = CommonPrefix + "Properties";
        /// <summary>
        /// Keywords of the restore wizard pages, the save-project form and the window list.
        /// </summary>
        public static readonly string RestoreFilePage = CommonPrefix + "RestoreFilePage";
        public static readonly string RestoreFinishPage = CommonPrefix + "RestoreFinishPage";
        public static readonly string RestoreProgressPage = CommonPrefix + "RestoreProgressPage";
        public static readonly string SaveNewProjectForm = CommonPrefix + "SaveNewProjectForm";
        public static readonly string WindowList = CommonPrefix + "WindowList";

        /// <summary>
        /// The protected constructor means the class is only ever a base; keywordTable is static,
        /// so every derived class fills and reads the same single table.
        /// </summary>
        protected CommonHelpKeywords()
        {
        }
    }
}
