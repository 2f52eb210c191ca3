/*
 * Represents a folder node that holds its child files and folders in its own list. The folder is
 * either mirrored on disk or, when isVirtual is set, held only in memory. Children are kept in
 * order: folders before files, each group sorted by name, and GetPosition finds where an item
 * belongs. Adding, renaming and deleting act on the disk for real folders and on the child list in
 * both modes, then report to the parent hierarchy. In virtual mode, name clashes among sibling
 * folders are checked in memory and raise DbToolsException.
 */
namespace JallaRel.DbTools
{
    using JallaRel.DbTools.Utils;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Implements INode directly rather than deriving from Node, and stores its children in
    /// CollectionBase's InnerList. Add, AddRange and the indexer lock List.SyncRoot.
    /// </summary>
    internal class FolderItem : CollectionBase, INode, IFileSystemObject
    {
        private IHierarchy parentHierarchy;
        private INode parentNode;
        private bool isExpanded;
        /// <summary>
        /// Set to 0xd7 when the folder was not found at construction or has vanished (see
        /// AddNewFolder), and to -1 once a real or virtual folder is set up. CanEditText and
        /// HasDataObject both test it.
        /// </summary>
        private int overlayIndex;
        protected int iconIndex;
        private bool hasNodes;
        protected string name;
        private string folderPath;
        private DateTime modificationTime;
        private bool isDeletable;
        private bool isRenamable;
        /// <summary>
        /// A virtual folder never touches the disk: Exists is always true, and nothing is created,
        /// moved or deleted.
        /// </summary>
        private bool isVirtual;
        protected string dataFormat = ConfigRes.FileSystemObjectFormat;
        protected string objectType;

        public FolderItem(string folder, bool isVirtual)
        {
            this.iconIndex = 0;
            this.overlayIndex = 0xd7;
            this.isVirtual = isVirtual;
            // A real path that does not exist leaves folderPath and name null, deletion and
            // renaming disabled, and the overlay at 0xd7.
            if (isVirtual || Directory.Exists(folder))
            {
                // Trailing backslashes are removed so GetFileName returns the last segment. For
                // example, C:\data\ gives the name data.
                folder = folder.TrimEnd(new char[] { '\\' });
                this.folderPath = folder;
                this.name = System.IO.Path.GetFileName(folder);
                if (!isVirtual)
                {
                    // A virtual folder keeps DateTime.MinValue as its time, so Equals between
                    // virtual folders depends only on type and path.
                    this.modificationTime = Directory.GetLastWriteTime(folder);
                }
                this.isDeletable = true;
                this.isRenamable = true;
                this.overlayIndex = -1;
            }
            this.objectType = "FolderItem";
        }

        public int GetPosition(IFileSystemObject item)
        {
            // Folders sort before files, so a folder is placed at the first file unless an earlier
            // folder with a later name claims the slot first.
            bool flag = item is FolderItem;
            for (int i = 0; i < this.Count; i++)
            {
                if (flag && (this[i] is FileItem))
                {
                    return i;
                }
                // Among items of the same type, the first name that sorts after the item's name
                // gives the slot. For example, inserting folder b among folders a and c returns 1.
                // The comparison is culture-sensitive and case-sensitive, and an item compared
                // with itself never matches.
                if ((this[i].GetType() == item.GetType()) && (string.Compare(item.Name, ((IFileSystemObject) this[i]).Name) < 0))
                {
                    return i;
                }
            }
            // No later name was found, so the item belongs at the end.
            return this.Count;
        }

        public int Add(IFileSystemObject item)
        {
            int num;
            // Appends without sorting. Callers that need the ordered slot use GetPosition and
            // Insert instead.
            lock (base.List.SyncRoot)
            {
                num = base.InnerList.Add(item);
            }
            return num;
        }

        public void AddRange(ICollection list)
        {
            lock (base.List.SyncRoot)
            {
                base.InnerList.AddRange(list);
            }
        }

        /// <summary>
        /// Creates the first free NewFolderN child, hands it to the hierarchy, and opens it for
        /// name editing when a window is attached.
        /// </summary>
        public void AddNewFolder()
        {
            if (this.Exists)
            {
                int num = 1;
                string path = "";
                while (true)
                {
                    path = this.Path;
                    // An empty root path produces plain NewFolder1 with no leading backslash.
                    if (path != "")
                    {
                        path = path + @"\";
                    }
                    path = path + "NewFolder" + num.ToString();
                    bool flag = false;
                    // A virtual folder searches its own children by case-insensitive full path,
                    // while a real folder asks the disk. The counter climbs until a name is free,
                    // so with NewFolder1 and NewFolder2 taken the result is NewFolder3.
                    flag = this.isVirtual ? this.IsPathUsed(path) : Directory.Exists(path);
                    if (!flag)
                    {
                        break;
                    }
                    num++;
                }
                try
                {
                    if (!this.isVirtual)
                    {
                        Directory.CreateDirectory(path);
                    }
                    else if (path.Length > FileUtils.MaxFolderLength)
                    {
                        // Only virtual paths are checked against FileUtils.MaxFolderLength here.
                        // For a real folder, CreateDirectory reports its own failures.
                        throw new DbToolsException(SR.FolderNameTooLong);
                    }
                    FolderItem newNode = this.CreateNewFolder(path);
                    // The new node is linked to this folder before it goes to the hierarchy's
                    // AddObject. The node returned by AddObject is the one put into text editing.
                    newNode.IsExpanded = true;
                    newNode.ParentNode = this;
                    INode node2 = ((HierarchyBase) this.parentHierarchy).AddObject(newNode);
                    if (this.parentHierarchy.HierarchyWindow != null)
                    {
                        // The new node enters rename mode only when a hierarchy window exists.
                        this.parentHierarchy.HierarchyWindow.EditNodeText(node2);
                    }
                    this.ParentHierarchy.UpdateNodeStatus(this);
                }
                catch (Exception exception)
                {
                    // Errors are shown to the user rather than thrown. A real directory may
                    // already have been created before a later step failed.
                    ServiceManager.Messages.ShowError(null, exception.Message);
                }
            }
            else
            {
                // The folder is gone from disk, so it is marked 0xd7, which also turns off
                // CanEditText and HasDataObject.
                this.overlayIndex = 0xd7;
            }
        }

        /// <summary>
        /// Rebuilds the Path of every descendant from its parent's path and its own name, recursing
        /// into subfolders. The isVirtual flag of the folder it was first called on applies
        /// throughout, and in virtual mode only folders are rewritten while files keep their old
        /// Path.
        /// </summary>
        public void ChangePath(FolderItem folderItem)
        {
            string str = folderItem.Path;
            if (str != "")
            {
                str = str + @"\";
            }
            foreach (IFileSystemObject obj2 in folderItem)
            {
                if (!this.isVirtual || (obj2 is FolderItem))
                {
                    obj2.Path = str + obj2.Name;
                    if (obj2 is FolderItem)
                    {
                        this.ChangePath(obj2 as FolderItem);
                    }
                }
            }
        }

        public void CopyTo(FolderItem newFolder)
        {
            newFolder.folderPath = this.folderPath;
            newFolder.name = this.name;
            newFolder.parentHierarchy = this.parentHierarchy;
            newFolder.parentNode = this.parentNode;
            newFolder.overlayIndex = this.overlayIndex;
        }

        public override bool Equals(object obj)
        {
            // Same rule as FileItem: items are equal when they have the same runtime type, the
            // same path and the same write time.
            return ((this == obj) || ((((obj != null) && (base.GetType() == obj.GetType())) && (this.Path == ((FolderItem) obj).Path)) && (DateTime.Compare(this.modificationTime, ((FolderItem) obj).modificationTime) == 0)));
        }

        /// <summary>
        /// Hook for subclasses to fill a list with children. Here it does nothing.
        /// </summary>
        public virtual void CreateChildren(IList list)
        {
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void Remove(object item)
        {
            // ArrayList.Remove uses Equals, so it removes the first child with the same type, path
            // and time, or does nothing if none matches.
            base.InnerList.Remove(item);
        }

        public void Insert(int index, IFileSystemObject item)
        {
            // A null item is silently ignored.
            if (item != null)
            {
                // In a virtual folder, the new name is compared case-insensitively with the names
                // of existing child folders only. Real folders skip this check.
                if (this.isVirtual && this.IsNodeNameUsed(item.Name))
                {
                    string message;
                    // The root has an empty path, so it uses its own message without one.
                    if (this.Path == "")
                    {
                        message = string.Format(SR.FolderAlreadyExistsInRoot, item.Name);
                    }
                    else
                    {
                        message = string.Format(SR.FolderAlreadyExists, item.Name, this.Path);
                    }
                    throw new DbToolsException(message);
                }
                base.InnerList.Insert(index, item);
            }
        }

        public bool OnDoubleClick()
        {
            return false;
        }

        private void OnAddFolder(object sender, EventArgs e)
        {
            this.AddNewFolder();
        }

        protected virtual FolderItem CreateNewFolder(string path)
        {
            return new FolderItem(path, this.isVirtual);
        }

        /// <summary>
        /// Renames this folder in place, rewrites its descendants' paths and moves it to its new
        /// sorted slot under the parent.
        /// </summary>
        protected virtual void Rename(string text)
        {
            if (this.isVirtual)
            {
                FileUtils.IsDirectoryNameValid(text, true, SR.InvalidFolderName);
            }
            // Keeps everything up to the last backslash, so renaming C:\a\old to new gives
            // C:\a\new. A path with no backslash becomes just the new name.
            int length = this.folderPath.LastIndexOf('\\');
            string path = "";
            if (length > -1)
            {
                path = this.folderPath.Substring(0, length) + @"\";
            }
            path = path + text;
            // The length limit applies to both real and virtual folders and is checked before
            // anything is changed.
            if (path.Length > FileUtils.MaxFolderLength)
            {
                throw new DbToolsException(SR.FolderNameTooLong);
            }
            // The parent must be a FolderItem; it is used for sibling lookup and reordering.
            FolderItem parentNode = (FolderItem) this.ParentNode;
            if (!this.isVirtual)
            {
                try
                {
                    // A failed disk move leaves the name, path and tree untouched and is rethrown
                    // as DbToolsException.
                    Directory.Move(this.Path, path);
                }
                catch (Exception exception)
                {
                    throw new DbToolsException(exception.Message, exception);
                }
            }
            else if (parentNode.IsPathUsed(path))
            {
                string message;
                if (parentNode.Path == "")
                {
                    message = string.Format(SR.FolderAlreadyExistsInRoot, text);
                }
                else
                {
                    message = string.Format(SR.FolderAlreadyExists, text, parentNode.Path);
                }
                throw new DbToolsException(message);
            }
            // The node is taken out before its name changes, so the new GetPosition only compares
            // it with its siblings.
            int oldPosition = parentNode.GetPosition(this);
            parentNode.Remove(this);
            this.name = text;
            this.folderPath = path;
            // Children get paths under the new folder path.
            this.ChangePath(this);
            int newPosition = parentNode.GetPosition(this);
            parentNode.Insert(newPosition, this);
            // Both positions are looked up while the node is in the list, so each is one past the
            // node's own index. Example: in [a, c, e], renaming c to f gives oldPosition 2; after
            // removal newPosition is 2, insertion gives [a, e, f], and position is 3. Since 2
            // differs from 3, OnNodeMoved is called with e as the previous sibling; at the top the
            // previous sibling is null.
            int position = parentNode.GetPosition(this);
            if (oldPosition != position)
            {
                INode previousNode = null;
                if (newPosition != 0)
                {
                    previousNode = (INode) parentNode[newPosition - 1];
                }
                ((HierarchyBase) this.parentHierarchy).OnNodeMoved(this.parentNode, previousNode, this);
            }
            // The hierarchy is notified whether or not the node moved.
            this.parentHierarchy.UpdateNodeStatus(this);
        }

        private bool IsPathUsed(string path)
        {
            foreach (IFileSystemObject obj2 in this)
            {
                // The full path is matched without regard to case.
                if (string.Compare(obj2.Path, path, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsNodeNameUsed(string nodeText)
        {
            foreach (IFileSystemObject obj2 in this)
            {
                if ((obj2 is FolderItem) && (string.Compare(obj2.Name, nodeText, true) == 0))
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool ConfirmDeleteNode()
        {
            // Puts the folder name into the question and returns the user's answer.
            return ServiceManager.Messages.AskQuestion(null, string.Format(SR.AskFolderDelete, this.Name));
        }

        public virtual IDataObject CreateDataObject()
        {
            // Same drag data as FileItem: the folder under dataFormat, plus its path as Unicode
            // text.
            IDataObject dataObject = new DataObject(this.dataFormat, this);
            dataObject.SetData(DataFormats.UnicodeText, this.Path);
            return dataObject;
        }

        public object GetBrowseObject()
        {
            return BrowseComponentBuilder.GetBrowseComponent(this.objectType, this, this.Name);
        }

        public virtual void GetContextMenuItems(IList menuItems)
        {
            // The only menu entry adds a subfolder through OnAddFolder.
            menuItems.Add(new ContextMenuItem(SR.AddFolder, ServiceManager.ImageRepository.GetImage(128), false, new EventHandler(this.OnAddFolder)));
        }

        public IHierarchy GetNestedHierarchy()
        {
            return null;
        }

        public void OnDelete()
        {
            // A real folder is emptied and removed from disk first, and a failure there leaves the
            // node in its parent. A virtual folder is only unlinked.
            if (!this.isVirtual)
            {
                this.DeleteSubFolders(this.Path);
            }
            ((FolderItem) this.ParentNode).Remove(this);
        }

        /// <summary>
        /// Works depth-first: files are deleted (read-only ones reset first) and subfolders
        /// recursed into before the folder itself is removed. Directory.Delete without recursion
        /// needs an empty folder.
        /// </summary>
        private void DeleteSubFolders(string folder)
        {
            try
            {
                string[] fileSystemEntries = Directory.GetFileSystemEntries(folder);
                foreach (string str in fileSystemEntries)
                {
                    if (Directory.Exists(str))
                    {
                        this.DeleteSubFolders(str);
                    }
                    else
                    {
                        if ((File.GetAttributes(str) & FileAttributes.ReadOnly) != 0)
                        {
                            File.SetAttributes(str, FileAttributes.Normal);
                        }
                        File.Delete(str);
                    }
                }
                Directory.Delete(folder);
            }
            catch (Exception exception)
            {
                throw new DbToolsException(exception.Message, exception);
            }
        }

        [Browsable(false)]
        public virtual bool CanDeleteNode
        {
            get
            {
                return this.isDeletable;
            }
            set
            {
                this.isDeletable = value;
            }
        }

        [Browsable(false)]
        public virtual bool CanEditText
        {
            get
            {
                // Renaming requires that the folder was found (overlay not 0xd7), still exists and
                // is marked renamable.
                return(((this.overlayIndex != 0xd7) && this.Exists) && this.isRenamable);
            }
            set
            {
                this.isRenamable = value;
            }
        }

        [Browsable(false)]
        public string EditText
        {
            get
            {
                return this.name;
            }
            set
            {
                // Trailing white space is trimmed, and a blank or unchanged name causes no rename.
                string name = value.TrimEnd(new char[0]);
                if ((name != string.Empty) && (this.name != name))
                {
                    this.Rename(name);
                }
            }
        }

        [Browsable(false)]
        public virtual bool HasDataObject
        {
            get
            {
                return (this.overlayIndex != 0xd7);
            }
        }

        [Browsable(false)]
        public bool HasNestedHierarchy
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public bool IsAlwaysLeaf
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public bool HasReferences
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                this.isExpanded = value;
            }
        }

        [Browsable(false)]
        public IHierarchy ParentHierarchy
        {
            get
            {
                return this.parentHierarchy;
            }
            set
            {
                this.parentHierarchy = value;
            }
        }

        [Browsable(false)]
        public INode ParentNode
        {
            get
            {
                return this.parentNode;
            }
            set
            {
                this.parentNode = value;
            }
        }

        [Browsable(false)]
        public object NodeObject
        {
            get
            {
                return this;
            }
        }

        [Browsable(false)]
        public string Text
        {
            get
            {
                return this.name;
            }
        }

        [Browsable(false)]
        public string ToolTip
        {
            get
            {
                return this.Text;
            }
        }

        [Browsable(false)]
        public int IconIndex
        {
            get
            {
                return this.iconIndex;
            }
        }

        [Browsable(false)]
        public int OverlayIndex
        {
            get
            {
                return this.overlayIndex;
            }
            set
            {
                this.overlayIndex = value;
            }
        }

        public virtual string Path
        {
            get
            {
                return this.folderPath;
            }
            set
            {
                this.folderPath = value;
            }
        }

        [Browsable(false)]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [Browsable(false)]
        IFileSystemObject IFileSystemObject.Parent
        {
            get
            {
                return (IFileSystemObject) this.ParentNode;
            }
            set
            {
                this.ParentNode = (INode) value;
            }
        }

        [Browsable(false)]
        public DateTime ModificationTime
        {
            get
            {
                return this.modificationTime;
            }
            set
            {
                this.modificationTime = value;
            }
        }

        [Browsable(false)]
        public bool Exists
        {
            get
            {
                // A virtual folder always counts as existing, whatever its path.
                return (this.isVirtual || Directory.Exists(this.Path));
            }
        }

        [Browsable(false)]
        public new int Count
        {
            get
            {
                return base.Count;
            }
        }

        [Browsable(false)]
        public bool HasNodes
        {
            get
            {
                return this.hasNodes;
            }
            set
            {
                this.hasNodes = value;
            }
        }

        /// <summary>
        /// Read-only indexer that reads under the same lock as Add and AddRange.
        /// </summary>
        [Browsable(false)]
        public object this[int index]
        {
            get
            {
                object obj2;
                lock (base.List.SyncRoot)
                {
                    obj2 = base.InnerList[index];
                }
                return obj2;
            }
        }
    }
}
