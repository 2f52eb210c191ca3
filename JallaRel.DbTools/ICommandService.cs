using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Holds the application's commands by group and name, and routes their execution to the
	/// command targets.
	/// </summary>
	public interface ICommandService
	{
		ICommand AddCommand(string name, string group, string category, string text, string toolTip, int imageIndex);

		ICommand AddCommand(string name, string group, string category, string text, string toolTip, int imageIndex,
			bool visible, bool enabled);

		ICommand FindCommand(string name, string group);

		CommandStatus InvokeCommand(ICommand command);

		CommandStatus InvokeCommand(string name, string group);

		void RegisterCommandGroup(string group, Guid moduleId);

		ICommandBarContextCollection Contexts { get; }
	}
}
