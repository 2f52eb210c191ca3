namespace JallaRel.DbTools.Projects
{
	public enum ProjectSaveMode
	{
		/// <summary>
		/// Saves the project file only.
		/// </summary>
		Save,
		/// <summary>
		/// Saves the project file and the modified documents of its files.
		/// </summary>
		SaveAll,
		/// <summary>
		/// Asks for a new name and location first.
		/// </summary>
		SaveAs
	}
}
