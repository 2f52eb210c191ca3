using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A named set of options that a module keeps under HKCU\[ProductKey]Options\[Id].
	/// </summary>
	public interface IOptionGroup : ICloneable
	{
		Guid ModuleId { get; }

		string Id { get; }

		string DisplayName { get; }

		object GetValue(string optionName);

		void SetValue(string optionName, object value);

		/// <summary>
		/// Copies the option values of this group to another group of the same type.
		/// </summary>
		void CopyTo(IOptionGroup optionGroup);

		void Load();

		void Save();
	}
}
