namespace JallaRel.DbTools
{
	/// <summary>
	/// The application's menus and toolbars by name.
	/// </summary>
	public interface ICommandBarService
	{
		/// <summary>
		/// Gets the bar with the name, or null.
		/// </summary>
		ICommandBar this[string name] { get; }

		/// <summary>
		/// Adds a toolbar.
		/// </summary>
		ICommandBar Add(CommandBarType type, string name, string caption);

		/// <summary>
		/// Adds a sub-menu to the bar named parentName, at the position.
		/// </summary>
		ICommandBar Add(CommandBarType type, string parentName, string name, string caption, int position);

		IShortcutManager ShortcutManager { get; }
	}
}
