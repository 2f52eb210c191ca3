namespace JallaRel.DbTools
{
	/// <summary>
	/// A set of command bars that belongs to a kind of window. While the context is active, the
	/// bars of its ToolsBarsLayout are shown.
	/// </summary>
	public interface ICommandBarContext
	{
		string Name { get; }

		int Id { get; set; }

		bool IsActive { get; set; }

		/// <summary>
		/// Every command bar of the context.
		/// </summary>
		ICommandBarCollection CommandBars { get; }

		/// <summary>
		/// The bars of the context that are shown while it is active.
		/// </summary>
		ICommandBarCollection ToolsBarsLayout { get; }
	}

	public interface ICommandBarContextCollection
	{
		int Count { get; }

		ICommandBarContext this[int index] { get; }

		/// <summary>
		/// Gets the context with the name, creating it on first use.
		/// </summary>
		ICommandBarContext this[string name] { get; }
	}
}
