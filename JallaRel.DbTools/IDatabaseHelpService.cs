using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The database server's help: topics for a keyword and their text in the dynamic help
	/// window.
	/// </summary>
	public interface IDatabaseHelpService
	{
		/// <summary>Loads the help from the server when it is newer than the cache.</summary>
		void UpdateHelp(IDataConnectionSupport connectionSupport);
		/// <summary>The HelpTopic items matching a keyword.</summary>
		IList GetHelpTopics(string keyword, string context);
		string GetShortDescription(HelpTopic topic);
		void ShowDatabaseHelpWindow(HelpTopic topic);
	}
}
