using System;
using System.Collections;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Keeps values in a hash table, keyed by name.
	/// </summary>
	public class HashTableStorage : IValueStorage
	{
		private Hashtable table;

		public HashTableStorage(Hashtable table)
		{
			this.table = table != null ? table : new Hashtable();
		}

		public object GetValue(string name)
		{
			return table[name];
		}

		public void SetValue(string name, object value)
		{
			table[name] = value;
		}
	}
}
