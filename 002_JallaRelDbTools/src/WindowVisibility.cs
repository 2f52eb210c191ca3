namespace JallaRel.DbTools
{
	/// <summary>
	/// How a tool window starts: Default keeps the stored layout; the others override it.
	/// </summary>
	public enum WindowVisibility
	{
		Default,
		Visible,
		Hidden,
		Expanded,
		Tabbed,
		AlwaysHidden,
		WindowClosed,
		HideOnNewSession
	}
}
