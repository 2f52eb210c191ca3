using System;
using Microsoft.Win32;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Keeps values as named values of a registry key.
	/// </summary>
	public class RegistryStorage : IValueStorage
	{
		private RegistryKey key;

		/// <summary>
		/// Creates a storage with no key yet; it holds nothing and keeps nothing.
		/// </summary>
		public RegistryStorage()
		{
		}

		public RegistryStorage(RegistryKey key)
		{
			this.key = key;
		}

		public RegistryKey Key
		{
			get { return key; }
			set { key = value; }
		}

		public object GetValue(string name)
		{
			if (key == null)
				return null;
			return key.GetValue(name);
		}

		public void SetValue(string name, object value)
		{
			if (key == null)
				return;
			if (value == null)
				key.DeleteValue(name, false);
			else
				key.SetValue(name, value);
		}
	}
}
