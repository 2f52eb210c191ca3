/*
 * Acts as the root node of a project tree: a ProjectFolder whose project reference is itself, with
 * an empty base path and a name taken from the project file path. Rename builds a new project file
 * path and moves or copies the project file and its ".user" companion there. It then updates
 * file-change tracking, the node display and the main window caption. The context menu adds
 * project commands and enables connection assignment only when a connection with the project's
 * provider exists. Every menu item is disabled while deploying. The root can never be deleted
 * through the tree.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
    internal class ProjectNode : ProjectFolder
    {
        #region Constructors
        public ProjectNode(string projectPath)
            : base("", null)
        {
            // Self-reference lets AddFileItem and CreateNewFolder pass this root to every
            // descendant.
            this.project = this;
            ProjectPath = projectPath;

            this.objectType = "Project";
            this.CanDeleteNode = false;
            this.iconIndex = 131;
        }
        #endregion

        #region Public properties

        public string ProjectPath
        {
            get { return this.projectPath; }
            set
            {
                // Setting the same path does nothing; otherwise the name becomes the file name
                // without extension, so "dir\Sales.abc" gives "Sales", and an attached hierarchy
                // refreshes the node.
                if (this.projectPath != value)
                {
                    this.projectPath = value;
                    this.name = System.IO.Path.GetFileNameWithoutExtension(this.projectPath);
                    if (ParentHierarchy != null)
                    {
                        ParentHierarchy.UpdateNodeStatus(this);
                    }
                }
            }
        }


        [Browsable(false)]
        public override string Path
        {
            get { return base.Path; }
        }
        #endregion

        #region Rename
        public void Rename(string text, bool copy, bool saving)
        {

            // Input that is blank after trimming is rejected before any file work.
            text = text.Trim();
            if (text == string.Empty)
                throw new Exception(SR.TypeProjectFileName);


            string oldPath = this.projectPath;
            string newName = System.IO.Path.GetFileNameWithoutExtension(text);
            string newFolder;
            // Text that carries a folder or extension differs from its bare name, so its own
            // folder is used; a bare name like "Sales" keeps the current project folder.
            if (newName != text)
                newFolder = System.IO.Path.GetDirectoryName(text);
            else
                newFolder = System.IO.Path.GetDirectoryName(this.projectPath);

            if (((IProject)ParentHierarchy).IsNew)
            {
                // For a new project the folder is replaced by a sibling named after the project,
                // so "C:\p\Old" becomes "C:\p\Sales".
                newFolder = System.IO.Path.GetDirectoryName(newFolder);
                newFolder = System.IO.Path.Combine(newFolder, newName);
            }

            // The extension always comes from the factory, and any extension typed in the text is
            // dropped.
            string ext = (ParentHierarchy as ProjectHierarchy).Factory.Extension;
            string newPath = System.IO.Path.Combine(newFolder, newName + ext);

            // A too-long path throws; an unchanged path returns before anything is touched; the
            // file is moved or copied only if it already exists on disk, so an unsaved project
            // just changes its path.
            if (newPath.Length > Utils.FileUtils.MaxFolderLength)
                throw new DbToolsException(SR.ProjectNameTooLong);
            else if (newPath == oldPath)
                return;
            else if (File.Exists(oldPath))
            {
                if (!Directory.Exists(newFolder))
                    Directory.CreateDirectory(newFolder);

                if (copy)
                {
                    // File.Copy with overwrite fails on a read-only target, so that flag is
                    // cleared first.
                    if (File.Exists(newPath))
                    {
                        FileAttributes attrs = File.GetAttributes(newPath);
                        File.SetAttributes(newPath, attrs & ~FileAttributes.ReadOnly);
                    }
                    File.Copy(oldPath, newPath, true);
                }
                else
                    File.Move(oldPath, newPath);
            }

            // Outside a save, file-change tracking moves from the old path to the new one, and the
            // new path is tracked only if the project is not new.
            if (!saving)
            {
                ServiceManager.FileChange.RemoveFile(oldPath);
                if (!((IProject)ParentHierarchy).IsNew)
                    ServiceManager.FileChange.AddFile(newPath);
            }

            // project .user file
            oldPath = this.projectPath + ".user";
            // The old ".user" path was built from the old projectPath before name and path are
            // updated here.
            this.name = System.IO.Path.GetFileNameWithoutExtension(newPath);
            this.projectPath = newPath;
            newPath = System.IO.Path.Combine(newFolder, newName + ext + ".user");
            if (File.Exists(oldPath))
            {
                // File.Move fails when the destination exists, so an existing ".user" file at the
                // target is deleted first.
                if (File.Exists(newPath))
                    File.Delete(newPath);
                File.Move(oldPath, newPath);
            }

            this.ParentHierarchy.UpdateNodeStatus(this);
            // The main window caption is refreshed after the rename.
            App.Startup.mainForm.UpdateMainFormCaption();
        }

        /// <summary>
        /// A rename from the tree is a plain move outside a save.
        /// </summary>
        protected override void Rename(string text)
        {
            Rename(text, false, false);
        }
        #endregion

        #region Overloaded methods

        /// <summary>
        /// Always false, so the root is never removed through node deletion.
        /// </summary>
        public override bool ConfirmDeleteNode()
        {
            return false;
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            menuItems.Add(new ContextMenuItem(SR.FileCloseProjectCmdText, null, false, new EventHandler(OnFileCloseProject)));
            menuItems.Add(new ContextMenuItem(SR.ProjectExportToScript, new EventHandler(OnExportToScript)));
            menuItems.Add(new ContextMenuItem(string.Format(SR.SaveProject, Utils.FileUtils.GetShortPath(this.Name, 40)), ServiceManager.ImageRepository.GetImage(101), true, new EventHandler(OnSaveProject)));

            base.GetContextMenuItems(menuItems);

            ContextMenuItem menuItem = new ContextMenuItem(SR.AssignConnectionProject, ServiceManager.ImageRepository.GetImage(206), false, new EventHandler(OnSetProjectConnection));
            menuItems.Add(menuItem);
            // Connection assignment starts disabled and is enabled on the first connection whose
            // provider equals the project's provider.
            menuItem.Enabled = false;
            foreach (IDataConnection connection in ServiceManager.Connections)
            {
                if (connection.Provider.Equals((this.ParentHierarchy as ProjectHierarchy).Factory.Provider))
                {
                    menuItem.Enabled = true;
                    break;
                }
            }
            foreach (ContextMenuItem item in menuItems)
            {
                // Runs after the base folder items are added, so every item, including those, is
                // disabled while deploying.
                item.Enabled &= !(this.ParentHierarchy as ProjectHierarchy).IsDeploying;
            }
        }
        #endregion

        #region Event handlers

        private void OnExportToScript(object sender, EventArgs args)
        {
            (this.ParentHierarchy as ProjectHierarchy).ExportToScript();
        }

        private void OnFileCloseProject(object sender, EventArgs args)
        {
            ServiceManager.Commands.InvokeCommand(ConfigRes.CmdFileCloseProject, ConfigRes.GroupStandard);
        }

        private void OnSetProjectConnection(object sender, EventArgs e)
        {
            (ParentHierarchy as ProjectHierarchy).PromptAndSetConnection();
        }


        private void OnSaveProject(object sender, EventArgs args)
        {
            ProjectHierarchy project = this.ParentHierarchy as ProjectHierarchy;
            // Saves the whole project through the project manager with SaveAll.
            ServiceManager.ProjectManager.SaveProject(project, ProjectSaveMode.SaveAll);
        }

        #endregion

		public override bool HasDataObject
		{
			get { return false; }
		}

		#region private fields

        /// <summary>
        /// Full project file path; the Rename steps and the ProjectPath setter keep name in step
        /// with it.
        /// </summary>
        private string projectPath;

		#endregion
    }
}
