namespace JallaRel.DbTools
{
	public enum CommandBarType
	{
		MenuBar,
		ToolBar,
		/// <summary>
		/// A combo box placed on a bar.
		/// </summary>
		ComboBox
	}
}
