namespace JallaRel.DbTools
{
	/// <summary>
	/// An object that handles commands. The update handler may be null.
	/// </summary>
	public interface ICommandTarget
	{
		void RegisterCommandHandlers(string commandName, string groupName,
			CommandHandler executeHandler, CommandHandler updateStatusHandler);

		/// <summary>
		/// Returns false when this target has no handlers for the command.
		/// </summary>
		bool GetCommandHandlers(string commandName, string groupName,
			out CommandHandler executeHandler, out CommandHandler updateStatusHandler);
	}
}
