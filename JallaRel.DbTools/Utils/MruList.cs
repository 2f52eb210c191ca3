using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// A most-recently-used list (files, projects, hosts): the newest item first, at most
	/// MaxCount items, kept in the registry as the values [ItemName]1..[ItemName]N of a subkey
	/// whose default value holds DefaultValue.
	/// </summary>
	public class MruList
	{
		public delegate void MruListChangedEventHandler(object sender, EventArgs e);

		#region Fields

		private List<string> itemList = new List<string>();
		private int maxCount = 10;
		private bool ignoreCase = false;
		private string itemName = "Item";
		private string defaultValue = string.Empty;

		#endregion

		public event MruListChangedEventHandler MruListChanged;

		public MruList()
		{
		}

		#region Properties

		/// <summary>
		/// The items, newest first.
		/// </summary>
		public List<string> ItemList
		{
			get { return itemList; }
		}

		public int MaxCount
		{
			get { return maxCount; }
			set
			{
				maxCount = value < 0 ? 0 : value;
				Trim();
			}
		}

		/// <summary>
		/// Whether items that differ only in case are the same item (file paths).
		/// </summary>
		public bool IgnoreCase
		{
			get { return ignoreCase; }
			set { ignoreCase = value; }
		}

		/// <summary>
		/// The prefix of the registry value names of the items.
		/// </summary>
		public string ItemName
		{
			get { return itemName; }
			set { itemName = value; }
		}

		/// <summary>
		/// A value kept with the list (e.g. the index of the default project).
		/// </summary>
		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value == null ? string.Empty : value; }
		}

		#endregion

		#region Methods

		public int IndexOf(string item)
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				if (string.Compare(itemList[i], item, ignoreCase) == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Puts the item at the top of the list (moving it there if it is already in the list).
		/// </summary>
		public void AddItem(string item)
		{
			if (item == null || item.Length == 0)
				return;
			int index = IndexOf(item);
			if (index >= 0)
				itemList.RemoveAt(index);
			itemList.Insert(0, item);
			Trim();
			OnMruListChanged();
		}

		public void RemoveItem(string item)
		{
			int index = IndexOf(item);
			if (index < 0)
				return;
			itemList.RemoveAt(index);
			OnMruListChanged();
		}

		/// <summary>
		/// Reads the list from the subkey entryName of key; the list is empty when the subkey
		/// does not exist.
		/// </summary>
		public void LoadFromRegistry(RegistryKey key, string entryName)
		{
			itemList.Clear();
			if (key == null)
				return;
			RegistryKey listKey = key.OpenSubKey(entryName);
			if (listKey == null)
				return;
			try
			{
				for (int i = 1; itemList.Count < maxCount; i++)
				{
					string item = listKey.GetValue(itemName + i.ToString()) as string;
					if (item == null)
						break;
					if (item.Length > 0 && IndexOf(item) < 0)
						itemList.Add(item);
				}
				object value = listKey.GetValue(string.Empty);
				defaultValue = value == null ? string.Empty : value.ToString();
			}
			finally
			{
				listKey.Close();
			}
		}

		/// <summary>
		/// Replaces the subkey entryName of key with the list. The key may be open read-only;
		/// the subkey is then written through a writable handle of the same key.
		/// </summary>
		public void SaveToRegistry(RegistryKey key, string entryName)
		{
			if (key == null)
				return;
			string path = key.Name;
			string root = Registry.CurrentUser.Name + "\\";
			RegistryKey parent = path.StartsWith(root, StringComparison.OrdinalIgnoreCase) ?
				Registry.CurrentUser.CreateSubKey(path.Substring(root.Length)) : key;
			try
			{
				parent.DeleteSubKeyTree(entryName, false);
				RegistryKey listKey = parent.CreateSubKey(entryName);
				try
				{
					for (int i = 0; i < itemList.Count && i < maxCount; i++)
						listKey.SetValue(itemName + (i + 1).ToString(), itemList[i]);
					listKey.SetValue(string.Empty, defaultValue);
				}
				finally
				{
					listKey.Close();
				}
			}
			finally
			{
				if (parent != key)
					parent.Close();
			}
		}

		private void Trim()
		{
			if (itemList.Count > maxCount)
				itemList.RemoveRange(maxCount, itemList.Count - maxCount);
		}

		protected virtual void OnMruListChanged()
		{
			if (MruListChanged != null)
				MruListChanged(this, EventArgs.Empty);
		}

		#endregion
	}
}
