using System;
using System.Collections;
using Microsoft.Win32;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	public sealed partial class DataConnection
	{
		/// <summary>
		/// Reads a connection saved by <see cref="SaveOptions"/>: provider, name, connection
		/// string with the saved password put back, view options, and the provider's own values.
		/// </summary>
		private void LoadOptions(RegistryKey connectionKey)
		{
			_miscOptions = new Hashtable();
			object provider = connectionKey.GetValue("Database");
			if (provider != null)
				_provider = new Guid(provider.ToString());
			_name = connectionKey.GetValue("Name", string.Empty).ToString();
			m_ConnectionString = connectionKey.GetValue("ConnectionString", string.Empty).ToString();
			byte[] password = connectionKey.GetValue(ConfigRes.Password) as byte[];
			if (password != null)
			{
				_savePassword = true;
				string saved;
				m_ConnectionString = InsertPassword(m_ConnectionString, Decrypt(password), out saved);
			}
			_displayConnectionString = RemovePasswordFromConnectionString(m_ConnectionString);
			m_ShowAllObjects = string.Compare(connectionKey.GetValue("ShowAllObjects", "False").ToString(), "True", true) == 0;
			m_GroupObjects = string.Compare(connectionKey.GetValue("GroupObjects", "True").ToString(), "True", true) == 0;
			LoadMiscOptions(connectionKey);
			_miscOptions.Remove(ConfigRes.Password);
		}
	}
}
