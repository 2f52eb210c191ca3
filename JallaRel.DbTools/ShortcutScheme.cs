/*
 * Holds one keymap's shortcut tables and loads them lazily the first time ShortcutTables is read.
 * A load takes the user's XML file under the configuration folder when it exists and reset is
 * false, and otherwise takes the embedded resource. Assign and Remove change only the tables in
 * memory, so Save must be called to keep those changes. DeleteFile removes the user file, so the
 * next Load falls back to the built-in map. GetConflicts searches every table for entries whose
 * keys overlap a proposed shortcut. Keys are written as Keys enum names, and ParseKey turns those
 * names back into Shortcut values.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A keymap. The built-in keymap is the embedded resource ResourceName; the user's changes are
	/// saved as ShortcutSchemes\&lt;Name&gt;.xml in the configuration folder, which is preferred
	/// when it exists. The file holds KeyMapping / ShortcutTable (ContextName) / Shortcut (Group,
	/// Name, FirstKey, SecondKey) elements, the keys written as Keys names.
	/// </summary>
	internal class ShortcutScheme : IShortcutScheme
	{
		private ShortcutManager owner;
		private string name;
		private string displayName;
		private string resourceName;
		private ShortcutTableCollection tables = new ShortcutTableCollection();
		/// <summary>
		/// False until Load runs; Unload clears it again, so the next read of ShortcutTables
		/// reloads from disk or the resource.
		/// </summary>
		private bool loaded;

		public ShortcutScheme(ShortcutManager owner, string name, string displayName)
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

		/// <summary>
		/// Name of the embedded resource holding the built-in keymap.
		/// </summary>
		public string ResourceName
		{
			get { return resourceName; }
			set { resourceName = value; }
		}

		public IShortcutTableCollection ShortcutTables
		{
			get
			{
				// Lazy load: every public member that goes through this property works on loaded
				// tables.
				if (!loaded)
					Load(false);
				return tables;
			}
		}

		private string FileName
		{
			get
			{
				// For example, a scheme named "Default" maps to <config
				// folder>\ShortcutSchemes\Default.xml; the folder comes from
				// ServiceManager.Globals.
				return Path.Combine(Path.Combine((string)ServiceManager.Globals[ConfigRes.ConfigFolder],
					"ShortcutSchemes"), name + ".xml");
			}
		}

		public void Load(bool reset)
		{
			tables.Clear();
			// Set before reading, so a read that throws leaves whatever tables were already read,
			// and ShortcutTables does not try again until Unload.
			loaded = true;

			// reset true skips the user's file and restores the built-in keymap.
			if (!reset && File.Exists(FileName))
			{
				using (FileStream stream = File.OpenRead(FileName))
					Read(stream);
				return;
			}

			// With no resource name, or no resource of that name in the assembly, the tables stay
			// empty.
			Stream resource = resourceName != null ?
				typeof(ShortcutScheme).Assembly.GetManifestResourceStream(resourceName) : null;
			if (resource != null)
			{
				using (resource)
					Read(resource);
			}
		}

		public void Unload()
		{
			tables.Clear();
			loaded = false;
		}

		public void Save()
		{
			string fileName = FileName;
			// Creates the ShortcutSchemes folder on first save; this does nothing if the folder
			// already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));

			XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
			try
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement(ShortcutManager.XmlTagKeyMapping);
				writer.WriteAttributeString(ShortcutManager.XmlAttributeVersion, ShortcutManager.Version);
				writer.WriteAttributeString(ShortcutManager.XmlAttributeName, name);
				writer.WriteAttributeString(ShortcutManager.XmlAttributeDisplayName, displayName);
				// Going through ShortcutTables loads the scheme first, so saving a scheme that was
				// never loaded writes its stored contents rather than an empty map.
				foreach (ShortcutTable table in ShortcutTables)
				{
					writer.WriteStartElement(ShortcutManager.XmlTagShortcutTable);
					writer.WriteAttributeString(ShortcutManager.XmlAttributeContextName, table.ContextName);
					foreach (ShortcutTableEntry entry in table)
					{
						writer.WriteStartElement(ShortcutManager.XmlTagShortcut);
						writer.WriteAttributeString(ShortcutManager.XmlAttributeGroup, entry.GroupName);
						writer.WriteAttributeString(ShortcutManager.XmlAttributeName, entry.CommandName);
						writer.WriteAttributeString(ShortcutManager.XmlAttributeFirstKey, ((Keys)entry.FirstKey).ToString());
						// A chord's second key is written only when it is set; Read maps a missing
						// attribute back to Shortcut.None.
						if (entry.SecondKey != Shortcut.None)
							writer.WriteAttributeString(ShortcutManager.XmlAttributeSecondKey, ((Keys)entry.SecondKey).ToString());
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			finally
			{
				writer.Close();
			}
		}

		public void DeleteFile()
		{
			if (File.Exists(FileName))
				File.Delete(FileName);
		}

		private void Read(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.Load(stream);
			// Tables are found through GetTable, so two elements with the same context name merge
			// into one table.
			foreach (XmlNode tableNode in document.DocumentElement.SelectNodes(ShortcutManager.XmlTagShortcutTable))
			{
				ShortcutTable table = tables.GetTable(tableNode.Attributes[ShortcutManager.XmlAttributeContextName].Value);
				foreach (XmlNode node in tableNode.SelectNodes(ShortcutManager.XmlTagShortcut))
				{
					XmlAttribute secondKey = node.Attributes[ShortcutManager.XmlAttributeSecondKey];
					table.Add(node.Attributes[ShortcutManager.XmlAttributeName].Value,
						node.Attributes[ShortcutManager.XmlAttributeGroup].Value,
						ParseKey(node.Attributes[ShortcutManager.XmlAttributeFirstKey].Value),
						secondKey != null ? ParseKey(secondKey.Value) : Shortcut.None);
				}
			}
		}

		private static Shortcut ParseKey(string text)
		{
			// The Shortcut value goes through Keys so that the names written by Save, including
			// comma-separated modifier combinations, parse back; an unknown name makes Enum.Parse
			// throw, and that exception leaves Load.
			return (Shortcut)(Keys)Enum.Parse(typeof(Keys), text);
		}

		/// <summary>
		/// The table is created if the context is new, and no duplicate check is made, so assigning
		/// the same shortcut twice stores two entries.
		/// </summary>
		public void AssignCommandShortcut(string commandName, string groupName, string contextName, Shortcut firstKey, Shortcut secondKey)
		{
			((ShortcutTableCollection)ShortcutTables).GetTable(contextName).Add(commandName, groupName, firstKey, secondKey);
		}

		/// <summary>
		/// Only the first entry matching all four values is removed; a miss is silent.
		/// </summary>
		public void RemoveCommandShortcut(string commandName, string groupName, string contextName, Shortcut firstKey, Shortcut secondKey)
		{
			((ShortcutTableCollection)ShortcutTables).GetTable(contextName).Remove(commandName, groupName, firstKey, secondKey);
		}

		public IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey)
		{
			// Example: with a single key Ctrl+K and a chord Ctrl+K Ctrl+C assigned, (Ctrl+K, None)
			// returns both entries, and (Ctrl+K, Ctrl+D) returns only the single key.
			ArrayList conflicts = new ArrayList();
			foreach (ShortcutTable table in ShortcutTables)
			{
				foreach (ShortcutTableEntry entry in table)
				{
					// Only entries that have a command and share the first key can clash.
					if (entry.Command == null || entry.FirstKey != firstKey)
						continue;
					// A single key conflicts with every chord that starts with it, and a chord with
					// the single key that is its first key.
					if (secondKey == Shortcut.None || entry.SecondKey == Shortcut.None || entry.SecondKey == secondKey)
						conflicts.Add(entry);
				}
			}
			return (IShortcutTableEntry[])conflicts.ToArray(typeof(IShortcutTableEntry));
		}

		/// <summary>
		/// Returns the display name, so a list control showing schemes shows that name.
		/// </summary>
		public override string ToString()
		{
			return displayName;
		}
	}
}
