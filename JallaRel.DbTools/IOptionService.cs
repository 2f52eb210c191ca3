using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The user preferences: the options of the environment, read and written by name, the option
	/// groups of the modules and the pages of the options dialog.
	/// </summary>
	public interface IOptionService
	{
		/// <summary>
		/// Raised after the options have been changed and saved.
		/// </summary>
		event EventHandler OptionsChanged;

		/// <summary>
		/// Shows the options dialog and saves the options when it is closed with OK.
		/// </summary>
		void EditOptions();

		void RegisterOptionPage(Guid moduleId, string parentId, string id, string displayName,
			string helpKeyword, int position);

		void RegisterOptionGroup(Guid moduleId, string id);

		IOptionGroup GetOptionGroup(string groupId);

		object GetValue(string optionName);

		void SetValue(string optionName, object value);

		object GetValue(string groupId, string optionName);

		void SetValue(string groupId, string optionName, object value);

		void Load();

		void Save();

		void OnOptionsChanged(EventArgs e);
	}
}
