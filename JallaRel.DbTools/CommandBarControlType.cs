namespace JallaRel.DbTools
{
	/// <summary>
	/// How a command is shown on a bar: Command shows image and text as the bar decides, Button
	/// and Menu show a plain item, Edit shows a combo box (ICommandBarComboBox).
	/// </summary>
	public enum CommandBarControlType
	{
		Command,
		Button,
		Menu,
		Edit
	}
}
