using System;
using System.Text;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A command (by group and name) bound to a key or a two-key chord in one shortcut table.
	/// </summary>
	internal class ShortcutTableEntry : IShortcutTableEntry
	{
		private ShortcutTable table;
		private string commandName;
		private string groupName;
		private Shortcut firstKey;
		private Shortcut secondKey;

		public ShortcutTableEntry(ShortcutTable table, string commandName, string groupName, Shortcut firstKey, Shortcut secondKey)
		{
			this.table = table;
			this.commandName = commandName;
			this.groupName = groupName;
			this.firstKey = firstKey;
			this.secondKey = secondKey;
		}

		public string CommandName
		{
			get { return commandName; }
		}

		public string GroupName
		{
			get { return groupName; }
		}

		/// <summary>
		/// The command, or null when no loaded module has added it.
		/// </summary>
		public ICommand Command
		{
			get { return ServiceManager.Commands.FindCommand(commandName, groupName); }
		}

		public Shortcut FirstKey
		{
			get { return firstKey; }
		}

		public Shortcut SecondKey
		{
			get { return secondKey; }
		}

		public IShortcutTable Table
		{
			get { return table; }
		}

		public override string ToString()
		{
			if (secondKey == Shortcut.None)
				return KeyToString(firstKey);
			return KeyToString(firstKey) + ", " + KeyToString(secondKey);
		}

		public static string KeyToString(Shortcut key)
		{
			return KeyToString((Keys)key);
		}

		/// <summary>
		/// Writes a key with its modifiers the way menus show it, e.g. "Ctrl+Shift+F5".
		/// </summary>
		public static string KeyToString(Keys key)
		{
			StringBuilder text = new StringBuilder();
			if ((key & Keys.Control) != 0)
				text.Append("Ctrl+");
			if ((key & Keys.Shift) != 0)
				text.Append("Shift+");
			if ((key & Keys.Alt) != 0)
				text.Append("Alt+");

			Keys code = key & Keys.KeyCode;
			if (code >= Keys.D0 && code <= Keys.D9)
				text.Append((char)('0' + (code - Keys.D0)));
			else if (code != Keys.None)
				text.Append(code.ToString());
			return text.ToString();
		}
	}
}
