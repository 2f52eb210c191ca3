namespace JallaRel.DbTools
{
	/// <summary>
	/// The window layout in use: the normal one, or the one shown while debugging.
	/// </summary>
	public enum WindowsLayout
	{
		None,
		Default,
		Debug
	}
}
