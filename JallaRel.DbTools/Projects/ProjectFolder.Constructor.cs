namespace JallaRel.DbTools.Projects
{
    internal partial class ProjectFolder
    {
        /// <summary>
        /// A folder of a project; project folders are virtual: path is the folder's place in the
        /// project tree ("" for the project node), not a directory on disk.
        /// </summary>
        public ProjectFolder(string path, ProjectNode project)
            : base(path, true)
        {
            this.project = project;
            this.objectType = "ProjectFolder";
            this.iconIndex = 128;
        }
    }
}
