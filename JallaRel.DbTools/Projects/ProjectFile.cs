/*
 * Represents one file inside a project tree and manages how it is opened, shown and removed.
 * ConfirmDeleteNode stores the user's choice in showUserAnswer, and OnDelete reads that value
 * later, so ConfirmDeleteNode must run first. The choice decides whether an open document is
 * closed with or without a save prompt, and whether the file is also deleted from disk. Two flags
 * guard re-entry: excludePerform makes the confirmation silently answer "remove only" while
 * Exclude runs, and deletePerform stops Document_Closed from excluding the node again while
 * OnDelete closes its document. A node backed by an unsaved new document counts as existing, and
 * closing that document drops the node.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools.Projects
{
    internal class ProjectFile : FileItem, IProjectItem
    {
        ProjectNode project;
		/// <summary>
		/// Index of the button chosen in the last ConfirmDeleteNode: 0 Remove, 1 Delete, 2 Cancel,
		/// with -1 treated like Cancel; it is 0 when no dialog was shown.
		/// </summary>
		int showUserAnswer;
        /// <summary>
        /// True only while Exclude runs, so ConfirmDeleteNode answers 0 without asking the user.
        /// </summary>
        bool excludePerform = false;
        /// <summary>
        /// True only while OnDelete runs, so the DocumentClosed notification it triggers is
        /// ignored.
        /// </summary>
        bool deletePerform = false;
		bool deployable;

		public ProjectFile(string filePath, ProjectNode project)
			: base(filePath, 134)
		{
			this.project = project;
			this.objectType = "ProjectFile";
			this.deployable = true;
			// Subscribing to every document close lets this node exclude itself when its own new,
			// never-saved document is closed.
			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Document_Closed);
		}

		public bool Deployable
		{
			get { return deployable; }
			set { deployable = value; }
		}

        [Browsable(false)]
        public override bool Exists
        {
            get
            {
                bool result = base.Exists;
                // With no file on disk, a new unsaved document bound to this node still makes it
                // count as existing, so Open and double-click keep working.
                if (!result)
                {
                    foreach (IDocument doc in ServiceManager.Documents)
                    {
                        if (doc.IsNew && doc.Item == this)
                        {
                            return true;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Removes the node from the project without touching the file on disk; the finally block
        /// clears the flag even if RemoveNode throws.
        /// </summary>
        public void Exclude()
        {
            this.excludePerform = true;
            try
            {
                this.ParentHierarchy.RemoveNode(this);
            }
            finally
            {
                this.excludePerform = false;
            }
        }

        #region Overloaded methods

        private void OnOpen(object sender, EventArgs args)
        {
            OnDoubleClick();
        }

        private void OnExclude(object sender, EventArgs args)
        {
            Exclude();
        }

        private void Document_Closed(object sender, DocumentEventArgs e)
        {
            if (deletePerform)
                return;
            // Only new documents trigger exclusion; closing the editor of a file that exists on
            // disk leaves the node in place.
            if (e.Document.Item == this && e.Document.IsNew)
                Exclude();
        }

        [Browsable(false)]
        public IProject Project
        {
            get { return this.ParentHierarchy as IProject; }
        }

        [Browsable(false)]
        public string Type
        {
            get { return "ProjectFile"; }
        }

        public object GetProperty(string propertyName)
        {
            throw new NotSupportedException();
        }

        [Browsable(false)]
        public override bool CanDeleteNode
        {
            // Nodes cannot be deleted while the owning project is deploying.
            get { return base.CanDeleteNode && !(ParentHierarchy as ProjectHierarchy).IsDeploying; }
        }

        [Browsable(false)]
        public override bool CanEditText
        {
            get { return false; }
        }

        [Browsable(false)]
        public override int IconIndex
        {
            get
            {
                // The icon comes from the parsed completion info for this path; a path with no
                // completion info keeps the base icon.
                CodeCompletion completion = (this.ParentHierarchy as ProjectHierarchy).GetCompletion(this.Path);

                if (completion == null)
                    return base.IconIndex;
                // Each listed completion type maps to a fixed image index; any other type falls
                // back to the base icon.
                switch (completion.Type)
                {
                    case 8L:
                        return 1712;

                    case 32L:
                        return 4;

                    case 128L:
                        return 2;

                    case 256L:
                        return 3;

                    case 512L:
                        return 28;

                    case 1024L:
                    case 70368744177664L:
                        return 11;

                    case 2048L:
                        return 10;

                    case 4096L:
                        return 22;

                    case 8192L:
                        return 21;

                    case 32768L:
                        return 17;

                    case 65536L:
                    case 131072L:
                    case 262144L:
                        return 16;

                    case 2097152L:
                        return 9;

                    case 4194304L:
                        return 32;

                    case 8388608L:
                        return 31;

                    case 16777216L:
                        return 34;

                    case 268435456L:
                        return 35;

                    case 17592186044416L:
                        return 29;

                    case 140737488355328L:
                        return 33;

                    default:
                        return base.IconIndex;
                }
            }
        }

        public override bool ConfirmDeleteNode()
        {
			// The three-button dialog appears only when not excluding and the file exists on disk;
			// otherwise the answer is 0, which means remove from the project only.
			showUserAnswer = (!this.excludePerform && base.Exists) ? ServiceManager.Messages.ShowCustomMessage(null, 
                    string.Format(SR.ConfirmRemoveFileFromProject, Name, this.project.Name),
                    Application.SafeTopLevelCaptionFormat, new string[] { SR.RemoveButton, SR.DeleteButton, SR.CancelButton },
                    0, 2, MessageBoxIcon.Warning) : 0;
			// Remove (0) and Delete (1) allow deletion; Cancel (2) and -1 refuse it.
			return showUserAnswer < 2 && showUserAnswer != -1;
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            ContextMenuItem menuItem = new ContextMenuItem(SR.ExcludeFromProject,
                    new EventHandler(OnExclude));
            // Exclude is shown but disabled during deployment, and Open is offered only when the
            // file exists.
            menuItem.Enabled = !(this.ParentHierarchy as ProjectHierarchy).IsDeploying;
            menuItems.Add(menuItem);
            if (this.Exists)
                menuItems.Add(new ContextMenuItem(SR.Open,
                    new EventHandler(OnOpen)));
        }

        public override void OnDelete()
        {
            deletePerform = true;
            try
            {
                IDocument document = ServiceManager.Documents.FindDocument(Path);
                if (document != null)
                {

                    // With answer 0 the open document closes without saving; with Delete it
                    // prompts instead. A refused close throws OperationAbortedException, which
                    // leaves the node and file untouched.
                    if (!ServiceManager.Documents.CloseDocument(document,
                            this.showUserAnswer == 0 ? SaveChanges.No : SaveChanges.Prompt))
                        throw new OperationAbortedException();
                }
                // Only the Delete choice removes the file from disk; any IO failure is rethrown as
                // DbToolsException before the node is detached.
                if (this.showUserAnswer == 1)
                {
                    try
                    {
                        File.Delete(Path);
                    }
                    catch (Exception ex)
                    {
                        throw new DbToolsException(ex.Message, ex);
                    }
                }

                ((FolderItem)(this.ParentNode)).Remove(this);
                this.ParentNode = null;
            }
            finally
            {
                deletePerform = false;
            }
        }

        public override bool OnDoubleClick()
        {
            if (Exists)
            {
                // Opens the file with the project's provider and binds the document to this node;
                // a failed open returns false without refreshing the node.
                IDocument doc = DocumentUtils.OpenFile(Path, (ParentHierarchy as ProjectHierarchy).Factory.Provider, false, ParentHierarchy, this);
                if (doc == null)
                    return false;
            }
            else
            {
                // A missing file only shows a warning, but the method still refreshes the node
                // status and returns true.
                ServiceManager.Messages.ShowWarning(null, string.Format(SR.InvalidFileItem, Name));
            }
            ParentHierarchy.UpdateNodeStatus(this);
            return true;
        }
        #endregion
    }
}
