/*
 * Creates MySqlProjectHierarchy projects for paths whose extension is ".mydev", and reports that
 * extension, a file dialog filter built from it and the provider Guid it was constructed with.
 * CreateProject checks the extension before building anything, so a wrong path never reaches the
 * hierarchy.
 */
namespace JallaRel.DbTools.Projects.MySql
{
    using JallaRel.DbTools;
    using JallaRel.DbTools.MySql;
    using System;
    using System.IO;

    internal class MySqlProjectFactory : IProjectFactory
    {
        private Guid provider;

        public MySqlProjectFactory(Guid provider)
        {
            this.provider = provider;
        }

        public IProject CreateProject(string projectPath, bool isNew)
        {
            // The comparison ignores case, so "db.MYDEV" is accepted; any other extension, or
            // none, throws InvalidOperationException.
            if (string.Compare(Path.GetExtension(projectPath), this.Extension, true) == 0)
            {
                return new MySqlProjectHierarchy(this, projectPath, isNew);
            }
            throw new InvalidOperationException(SR.InvalidProjectType);
        }

        public string Extension
        {
            get
            {
                return ".mydev";
            }
        }

        public string Filter
        {
            get
            {
                // The extension is passed as format argument {0}.
                return string.Format(MySqlSR.ProjectFileFilter, this.Extension);
            }
        }

        public Guid Provider
        {
            get
            {
                return this.provider;
            }
        }
    }
}
