using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A keyboard context. Its index maps the first key of each shortcut of the active scheme's
	/// table for this context to the entries that start with it.
	/// </summary>
	internal class ShortcutContext : IShortcutContext
	{
		private ShortcutManager owner;
		private string name;
		private string displayName;
		private Hashtable index = new Hashtable();

		public ShortcutContext(ShortcutManager owner, string name, string displayName)
		{
			this.owner = owner;
			this.name = name;
			this.displayName = displayName;
		}

		public string Name
		{
			get { return name; }
		}

		public string DisplayName
		{
			get { return displayName; }
		}

		public void RebuildShortcutIndexes()
		{
			index.Clear();
			IShortcutScheme scheme = owner.ActiveScheme;
			if (scheme == null)
				return;

			foreach (ShortcutTableEntry entry in scheme.ShortcutTables[name])
			{
				ArrayList entries = (ArrayList)index[entry.FirstKey];
				if (entries == null)
				{
					entries = new ArrayList();
					index[entry.FirstKey] = entries;
				}
				entries.Add(entry);
			}
			// The command items show the Global keys in their tips.
			if (this == owner.Contexts[0])
				((App.AppCommandBarsService)ServiceManager.CommandBars).UpdateShortcuts();
		}

		/// <summary>
		/// Returns the command bound to the single key. When the key only starts chords,
		/// isFirstKey is set and null is returned.
		/// </summary>
		public ICommand ProcessFirstKey(Shortcut key, out bool isFirstKey)
		{
			isFirstKey = false;
			ArrayList entries = (ArrayList)index[key];
			if (entries == null)
				return null;

			foreach (ShortcutTableEntry entry in entries)
			{
				if (entry.SecondKey == Shortcut.None)
				{
					ICommand command = entry.Command;
					if (command != null)
						return command;
				}
				else
					isFirstKey = true;
			}
			return null;
		}

		/// <summary>
		/// Returns the command bound to the chord, or null.
		/// </summary>
		public ICommand ProcesSecondKey(Shortcut firstKey, Keys secondKey)
		{
			ArrayList entries = (ArrayList)index[firstKey];
			if (entries == null)
				return null;

			foreach (ShortcutTableEntry entry in entries)
				if (entry.SecondKey != Shortcut.None && (Keys)entry.SecondKey == secondKey)
					return entry.Command;
			return null;
		}

		public override string ToString()
		{
			return displayName;
		}
	}
}
