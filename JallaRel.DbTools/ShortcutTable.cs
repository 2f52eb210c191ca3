/*
 * ShortcutTable keeps one context's shortcut entries in insertion order. ShortcutTableCollection
 * maps context names to tables, creates a table the first time a name is asked for, and enumerates
 * tables in creation order, so saving keeps a stable layout. Both classes are filled by
 * ShortcutScheme when it reads a keymap and are changed by its Assign and Remove methods.
 */
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class ShortcutTable : IShortcutTable
	{
		private string contextName;
		private ArrayList entries = new ArrayList();

		public ShortcutTable(string contextName)
		{
			this.contextName = contextName;
		}

		public string ContextName
		{
			get { return contextName; }
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		/// <summary>
		/// No duplicate check: the same command and keys can be added more than once.
		/// </summary>
		public ShortcutTableEntry Add(string commandName, string groupName, Shortcut firstKey, Shortcut secondKey)
		{
			ShortcutTableEntry entry = new ShortcutTableEntry(this, commandName, groupName, firstKey, secondKey);
			entries.Add(entry);
			return entry;
		}

		public bool Remove(string commandName, string groupName, Shortcut firstKey, Shortcut secondKey)
		{
			foreach (ShortcutTableEntry entry in entries)
			{
				if (entry.CommandName == commandName && entry.GroupName == groupName
					&& entry.FirstKey == firstKey && entry.SecondKey == secondKey)
				{
					// Returning right after Remove matters, because an ArrayList enumerator throws
					// if the list changes while a foreach is still running.
					entries.Remove(entry);
					return true;
				}
			}
			return false;
		}
	}

	internal class ShortcutTableCollection : IShortcutTableCollection
	{
		/// <summary>
		/// The hashtable gives lookup by name and the list keeps creation order; Clear and GetTable
		/// must keep the two in step.
		/// </summary>
		private Hashtable tables = new Hashtable();
		private ArrayList order = new ArrayList();

		/// <summary>
		/// Gets the table of the context, creating an empty one on first use.
		/// </summary>
		public IShortcutTable this[string contextName]
		{
			// Never returns null: an unknown context gets a new empty table, which is also added
			// to the collection.
			get { return GetTable(contextName); }
		}

		public ShortcutTable GetTable(string contextName)
		{
			// Hashtable returns null for a missing key, which is how a new context is detected.
			ShortcutTable table = (ShortcutTable)tables[contextName];
			if (table == null)
			{
				table = new ShortcutTable(contextName);
				tables[contextName] = table;
				order.Add(table);
			}
			return table;
		}

		public void Clear()
		{
			tables.Clear();
			order.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return order.GetEnumerator();
		}
	}
}
