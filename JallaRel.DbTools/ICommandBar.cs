namespace JallaRel.DbTools
{
	/// <summary>
	/// A menu or toolbar. Controls added with a position are kept in position order; a change of
	/// the hundreds-of-five group (510 -> 1010) starts a new group of controls.
	/// </summary>
	public interface ICommandBar
	{
		string Name { get; }

		CommandBarType Type { get; }

		bool Visible { get; set; }

		Visibility Visibility { get; set; }

		ICommandBarControl AddControl(ICommand command, bool beginGroup);

		ICommandBarControl AddControl(ICommand command, CommandBarControlType controlType, int position);
	}
}
