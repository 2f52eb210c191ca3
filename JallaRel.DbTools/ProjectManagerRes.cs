namespace JallaRel.DbTools
{
	/// <summary>
	/// Texts of the dialog that names and places a new project.
	/// </summary>
	internal sealed class ProjectManagerRes
	{
		private ProjectManagerRes()
		{
		}

		public const string SaveNewProjectControl_chkCreateDirectoryText = "Create directory for project";
		public const string SaveNewProjectControl_lLocationText = "Location:";
		public const string SaveNewProjectControl_lNameText = "Name:";
		public const string SaveNewProjectForm_Text = "Save New Project";
		public const string SaveNewProjectForm_btCancelText = "Cancel";
		public const string SaveNewProjectForm_btHelpText = "Help";
		public const string SaveNewProjectForm_btOKText = "OK";
	}
}
