using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// A store of named values that ObjectSerializer reads and writes.
	/// </summary>
	public interface IValueStorage
	{
		/// <summary>
		/// Returns the stored value, or null when there is none under the name.
		/// </summary>
		object GetValue(string name);

		void SetValue(string name, object value);
	}
}
