/*
 * Fixed English words and captions kept as constants: button captions, object kind names in
 * singular and plural, size and letter-case names, search options and a file dialog filter.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Common words: button captions, object kinds, sizes, letter cases.
	/// </summary>
	internal sealed class GlossaryRes
	{
		private GlossaryRes()
		{
		}

		/// <summary>
		/// A description and a pattern separated by a bar, the pair format that file dialogs take
		/// as their Filter.
		/// </summary>
		public const string AnyFileFilter = "All Files (*.*)|*.*";
		public const string CancelButton = "Cancel";
		public const string Caps = "Caps";
		public const string Data = "Data";
		public const string Debug = "Debug";
		public const string Event = "Event";
		public const string Events = "Events";
		public const string Found = "object(s) found";
		public const string Function = "Function";
		public const string Functions = "Functions";
		public const string HelpButton = "Help";
		public const string Large = "Large";
		public const string Largest = "Largest";
		public const string Lower = "Lower";
		public const string MatchCase = "Match case";
		public const string Medium = "Medium";
		public const string Name = "Name";
		public const string NoButton = "No";
		public const string OkButton = "OK";
		public const string Options = "Options";
		public const string Original = "Original";
		public const string Owner = "Owner";
		public const string Procedure = "Procedure";
		public const string Procedures = "Procedures";
		public const string Ready = "Ready";
		public const string SecurityManager = "Security Manager";
		public const string Small = "Small";
		public const string Smallest = "Smallest";
		public const string Table = "Table";
		public const string Tables = "Tables";
		public const string Text = "Text";
		public const string Trigger = "Trigger";
		public const string Triggers = "Triggers";
		public const string Type = "Type";
		public const string Udfs = "UDFs";
		public const string Upper = "Upper";
		public const string Url = "URL";
		public const string View = "View";
		public const string Views = "Views";
		public const string Web = "Web";
		public const string WebBrowser = "Web Browser";
		public const string WholeWord = "Match whole word";
		/// <summary>
		/// YesButton and NoButton are the first two buttons of DocumentService's save-changes
		/// prompt, where result index 0 means save and 1 means close without saving.
		/// </summary>
		public const string YesButton = "Yes";
	}
}
