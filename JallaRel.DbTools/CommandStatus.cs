namespace JallaRel.DbTools
{
	/// <summary>
	/// Result of running a command handler. A handler leaves Handled to stop the search, or sets
	/// NotHandled to let the next command target run the command.
	/// </summary>
	public enum CommandStatus
	{
		NotHandled,
		Handled
	}

	/// <summary>
	/// Executes a command, or updates its state (Enabled, Visible, Checked...).
	/// </summary>
	public delegate void CommandHandler(ICommand command, ref CommandStatus status);
}
