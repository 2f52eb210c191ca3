namespace JallaRel.DbTools
{
	/// <summary>
	/// When a toolbar is shown. Default follows the command bar contexts; Always and Never
	/// override them. Stored as an int in the layout file.
	/// </summary>
	public enum Visibility
	{
		Default,
		Always,
		Never
	}
}
