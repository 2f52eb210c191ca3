/*
 * Models a folder node in a project tree and adds files to it. Existing files are picked in a
 * multi-select dialog, while new files are created through AddNewFileForm. AddFileItem builds each
 * ProjectFile with the folder's project reference. It then either opens the file in an editor or
 * rebinds an already-open document to the new node, and finally registers the node with the
 * hierarchy. CreateNewFolder also builds ProjectFolders, so the same project reference reaches
 * every level of the tree. Renaming and deleting are blocked while the project is deploying.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
    internal partial class ProjectFolder : FolderItem, IProjectItem
    {
        /// <summary>
        /// Owning root node, handed to every child file and folder; ProjectNode sets it to itself.
        /// </summary>
        protected ProjectNode project;

        public void AddFile(bool isNew)
        {
            // If the folder is missing on disk, it only gets an overlay marker and nothing is
            // added.
            if (!Exists)
            {
                this.OverlayIndex = 215;
                return;
            }
            if (!isNew)
            {
                OpenFileDialog fileDlg = new OpenFileDialog();

                fileDlg.Filter = SR.AnySqlFileFilter + "|" + SR.SqlFileFilter + "|" + SR.QueryFileFilter + "|" + SR.TextFileFilter + "|" + SR.XmlFileFilter + "|" + GlossaryRes.AnyFileFilter;
                // FilterIndex is 1-based, so the dialog starts on the first filter, the any-SQL
                // one.
                fileDlg.FilterIndex = 1;
                fileDlg.Multiselect = true;
                fileDlg.RestoreDirectory = true;

                if (fileDlg.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
                {
                    try
                    {
                        string[] fileNames = fileDlg.FileNames;
                        for (int i = 0; i < fileNames.Length; i++)
                        {
                            string fileName = fileNames[i];
                            // A path the project already holds is skipped with a warning, so
                            // picking three files with one duplicate adds two.
                            if ((this.ParentHierarchy as ProjectHierarchy).GetFileByMoniker(fileName, false) == null)
                            {
                                AddFileItem(fileName);
                            }
                            else
                            {
                                ServiceManager.Messages.ShowWarning(null, string.Format(SR.FileItemAlreadyExists, fileName, project.Name));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception stops the remaining files but keeps those already added,
                        // and the message is shown to the user.
                        ServiceManager.Messages.ShowMessage(null, ex.Message);
                    }
                }
            }
            else
                AddNewFileForm.Execute((this.ParentHierarchy as IProject), this);
        }
        public ProjectFile AddFileItem(string fileName)
        {
            return AddFileItem(fileName, false, false);
        }

        public ProjectFile AddFileItem(string fileName, bool openDocument, bool isNew)
        {

            ProjectFile file = new ProjectFile(fileName, this.project);
            file.ParentNode = this;

            if (openDocument)
            {
                string ext = System.IO.Path.GetExtension(fileName);
                // The extension test is case-sensitive: only exactly ".qry" opens in the design
                // editor, and everything else, including ".QRY", opens as text.
                string editorId = (ext == ".qry") ? ConfigRes.Design : ConfigRes.Text;
                IDocument document = ServiceManager.Documents.CreateDocument(file.Name, (this.ParentHierarchy as ProjectHierarchy).Factory.Provider,
                                        editorId, isNew, ParentHierarchy, file);
                document.Modified = true;
                // A window is created only when the document has none, so the Activate call below
                // always has a window.
                if (document.Window == null)
                {
                    ServiceManager.Windows.CreateDocumentWindow(document);

                }
                document.Window.Activate();
            }
            else
            {
                IDocument document = ServiceManager.Documents.FindDocument(fileName);
                if (document != null)
                {
                    // A file that is already open gets its document rebound to the new node, so
                    // ProjectFile.Exists and Document_Closed recognise it.
                    document.Item = file;
                }
            }

            (ParentHierarchy as HierarchyBase).AddObject(file);
            return file;
        }

        protected override FolderItem CreateNewFolder(string path)
        {
            return new ProjectFolder(path, project);
        }

        [Browsable(false)]
        public IProject Project
        {
            get { return this.ParentHierarchy as IProject; }
        }

        [Browsable(false)]
        public string Type
        {
            get { return "ProjectFolder"; }
        }

        public object GetProperty(string propertyName)
        {
            throw new NotSupportedException();
        }

        [Browsable(false)]
        public override bool CanDeleteNode
        {
            get { return base.CanDeleteNode && !(ParentHierarchy as ProjectHierarchy).IsDeploying; }
        }

        [Browsable(false)]
        public override bool CanEditText
        {
            get { return base.CanEditText && !(ParentHierarchy as ProjectHierarchy).IsDeploying; }
        }

        #region Overloaded methods

        public override bool ConfirmDeleteNode()
        {
            // The yes/no answer alone decides whether the folder is removed.
            return ServiceManager.Messages.AskQuestionFormatted(null, SR.ConfirmRemoveFolderFromProject, this.Name, project.Name);
        }

        private void OnAddExFile(object sender, EventArgs args)
        {
            AddFile(false);
        }

        private void OnAddNewFile(object sender, EventArgs args)
        {
            AddFile(true);
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            base.GetContextMenuItems(menuItems);
            // Adds the two add-file commands after the base folder menu items.
            menuItems.Add(new ContextMenuItem(SR.AddExFile, ServiceManager.ImageRepository.GetImage(100), false, new EventHandler(OnAddExFile)));
            menuItems.Add(new ContextMenuItem(SR.AddNewFile, ServiceManager.ImageRepository.GetImage(135), false, new EventHandler(OnAddNewFile)));
		}
        #endregion
    }
}
