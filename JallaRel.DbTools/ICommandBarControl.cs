namespace JallaRel.DbTools
{
	/// <summary>
	/// One appearance of a command on a command bar.
	/// </summary>
	public interface ICommandBarControl
	{
		string Caption { get; set; }

		bool Enabled { get; set; }
	}

	/// <summary>
	/// A command shown as a combo box; executing the command reads Text.
	/// </summary>
	public interface ICommandBarComboBox
	{
		int Width { get; set; }

		bool CaptionVisible { get; set; }

		string Text { get; set; }

		void AddItem(object item);
	}
}
