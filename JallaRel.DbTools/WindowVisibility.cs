namespace JallaRel.DbTools
{
	/// <summary>
	/// How a tool window is restored from the layout. Default (also Tabbed, the tool windows'
	/// initial value) keeps the stored state; Visible (also Expanded) and the hidden values
	/// override it.
	/// </summary>
	public enum WindowVisibility
	{
		Default,
		Tabbed = Default,
		Visible,
		Expanded = Visible,
		Hidden,
		AlwaysHidden,
		WindowClosed,
		HideOnNewSession
	}
}
