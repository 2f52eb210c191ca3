/*
 * Stores the execute and update-status handlers one command target registered, keyed by command
 * name and group, and hands them back as a pair.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The handlers one command target registered, keyed by group and command name.
	/// </summary>
	internal class CommandHandlerTable
	{
		private Hashtable handlers = new Hashtable();

		private static string Key(string commandName, string groupName)
		{
			// Group "Edit" and command "Copy" give the key "Edit\nCopy"; the newline keeps pairs
			// such as ("a","bc") and ("ab","c") apart as long as names contain no newline.
			return groupName + "\n" + commandName;
		}

		public void Register(string commandName, string groupName,
			CommandHandler executeHandler, CommandHandler updateStatusHandler)
		{
			// Registering the same command and group again replaces the earlier pair; either
			// handler may be null.
			handlers[Key(commandName, groupName)] = new CommandHandler[] { executeHandler, updateStatusHandler };
		}

		public bool Get(string commandName, string groupName,
			out CommandHandler executeHandler, out CommandHandler updateStatusHandler)
		{
			CommandHandler[] pair = (CommandHandler[])handlers[Key(commandName, groupName)];
			executeHandler = pair != null ? pair[0] : null;
			updateStatusHandler = pair != null ? pair[1] : null;
			// False, with both out values null, when nothing was registered; a registered pair of
			// null handlers still returns true.
			return pair != null;
		}
	}
}
