/*
 * Holds constant user-facing texts. Those with {0} are string.Format patterns; TableEditorUI fills
 * TableAltered with a table's full name. In menu texts, the character after & is the Windows Forms
 * access key.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Messages and command texts used across the program.
	/// </summary>
	internal sealed class StringsRes
	{
		private StringsRes()
		{
		}

		public const string ConfirmFileReplace = "The file {0} already exists. Do you want to replace it?";
		public const string DbObjectDocument_SavingObjectDone = "Object {0} saved.";
		public const string DebugRunCmdText = "&Run";
		public const string DebugRunCmdToolTip = "Run";
		public const string HelpIndexResultsControl_CaptionDefault = "Index Results";
		public const string HelpSearchResultsControl_CaptionDefault = "Search Results";
		public const string HelpViewerNotInstalled = "No help viewer is installed.";
		public const string InsertBreakpointCmdText = "Insert &Breakpoint";
		public const string InsertBreakpointCmdToolTip = "Insert Breakpoint";
		public const string Line = "line";
		public const string TableAltered = "Table {0} altered.";
		public const string TemplateShortcutInDescFormat = "Shortcut: {0}";
	}
}
