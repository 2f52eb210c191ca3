namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The look of the application's windows, menus and toolbars (WindowService.Style).
	/// </summary>
	public enum VisualStyle
	{
		Standard,
		NativeXP,
		VS6,
		VS2005,
		IDE,
		IDE2005,
		Office2003,
		Office2007
	}
}
