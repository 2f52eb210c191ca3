/*
 * Represents one file as a tree node that wraps itself. It keeps the file's path, name and last
 * write time, and carries rename and delete requests through to the disk. The constructor reads
 * the write time only when the file exists. Exists is checked against the disk on each call, so
 * OverlayIndex, HasDataObject and CanEditText follow the current disk state. Rename and delete
 * rethrow any IO failure as DbToolsException. A successful delete then unlinks the item from its
 * parent FolderItem, and a rename reports the change to the parent hierarchy.
 */
namespace JallaRel.DbTools
{
    using JallaRel.DbTools.Utils;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    internal class FileItem : Node, IFileSystemObject
    {
        /// <summary>
        /// Last write time read at construction or set later. Equals compares it, so two items with
        /// the same path but different times are not equal.
        /// </summary>
        private DateTime modificationTime;
        private string filePath;
        private string fileName;
        /// <summary>
        /// Clipboard format name under which CreateDataObject stores the item itself.
        /// </summary>
        protected string dataFormat = ConfigRes.FileSystemObjectFormat;
        /// <summary>
        /// Key passed to BrowseComponentBuilder to pick the browse component. The base constructor
        /// sets "FileItem" last, so a derived constructor can overwrite it afterwards.
        /// </summary>
        protected string objectType;

        public FileItem(string filePath, int iconIndex) : base(null)
        {
            // The node wraps itself, so Node's NodeObject, Text and CompareTo all go through this
            // item's ToString, which returns the file name.
            base.NodeObject = this;
            base.iconIndex = iconIndex;
            this.filePath = filePath;
            this.fileName = System.IO.Path.GetFileName(filePath);
            // For a missing file the write time stays at DateTime.MinValue.
            if (this.Exists)
            {
                this.modificationTime = File.GetLastWriteTime(filePath);
            }
            this.objectType = "FileItem";
        }

        public override bool Equals(object obj)
        {
            // Items are equal only when they have the same runtime type, the same path (ordinal,
            // case-sensitive string equality) and exactly the same write time.
            return ((this == obj) || ((((obj != null) && (base.GetType() == obj.GetType())) && (this.Path == ((FileItem) obj).Path)) && (DateTime.Compare(this.modificationTime, ((FileItem) obj).modificationTime) == 0)));
        }

        /// <summary>
        /// Copies path, name, time, overlay and both parent links into another instance. Icon,
        /// dataFormat and objectType keep the target's own values.
        /// </summary>
        public virtual void CopyTo(FileItem newFileItem)
        {
            newFileItem.modificationTime = this.modificationTime;
            newFileItem.filePath = this.filePath;
            newFileItem.fileName = this.fileName;
            newFileItem.overlayIndex = this.overlayIndex;
            newFileItem.ParentHierarchy = base.ParentHierarchy;
            newFileItem.ParentNode = base.ParentNode;
        }

        public override IDataObject CreateDataObject()
        {
            // Drag data carries the item itself under dataFormat, plus its path as Unicode text
            // for targets that accept only text.
            IDataObject dataObject = new DataObject(this.dataFormat, this);
            dataObject.SetData(DataFormats.UnicodeText, this.Path);
            return dataObject;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override object GetBrowseObject()
        {
            return BrowseComponentBuilder.GetBrowseComponent(this.objectType, this, this.Name);
        }

        public override void OnDelete()
        {
            try
            {
                // A read-only attribute would make File.Delete fail, so it is reset first. The
                // Exists check keeps GetAttributes from being called on a missing file.
                if (this.Exists && ((File.GetAttributes(this.filePath) & FileAttributes.ReadOnly) != 0))
                {
                    File.SetAttributes(this.filePath, FileAttributes.Normal);
                }
                File.Delete(this.filePath);
            }
            catch (Exception exception)
            {
                // Any IO error is rethrown with the original as inner exception. When that
                // happens, the item is not removed from its parent.
                throw new DbToolsException(exception.Message, exception);
            }
            ((FolderItem) base.ParentNode).Remove(this);
        }

        protected virtual void Rename(string text)
        {
            // Only the last path segment is replaced. Renaming C:\a\b.txt to c.txt gives
            // C:\a\c.txt.
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.filePath), text);
            if (this.filePath != path)
            {
                // If the file no longer exists, no move is attempted, but the stored path and name
                // are still changed below.
                if (this.CanEditText)
                {
                    try
                    {
                        File.Move(this.filePath, path);
                    }
                    catch (Exception exception)
                    {
                        throw new DbToolsException(exception.Message, exception);
                    }
                }
                this.filePath = path;
                this.fileName = System.IO.Path.GetFileName(this.filePath);
                // Reports the changed node to the parent hierarchy. The hierarchy must be set, or
                // this throws after the file has already moved.
                base.ParentHierarchy.UpdateNodeStatus(this);
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        [Browsable(false)]
        public override bool CanDeleteNode
        {
            get
            {
                return true;
            }
        }

        [Browsable(false)]
        public override bool CanEditText
        {
            get
            {
                return this.Exists;
            }
        }

        [Browsable(false)]
        public override string EditText
        {
            get
            {
                return this.fileName;
            }
            set
            {
                // TrimEnd with an empty array trims trailing white space, so "a.txt  " becomes
                // "a.txt". A blank or unchanged name causes no rename.
                string fileName = value.TrimEnd(new char[0]);
                if ((fileName != string.Empty) && (this.fileName != fileName))
                {
                    this.Rename(fileName);
                }
            }
        }

        [Browsable(false)]
        public override bool HasDataObject
        {
            get
            {
                // OverlayIndex returns 0xd7 for a missing file, so a file that is gone offers no
                // drag data.
                return (this.OverlayIndex != 0xd7);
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
        public override int OverlayIndex
        {
            get
            {
                if (!this.Exists)
                {
                    // A missing file reports 0xd7 whatever overlayIndex holds, and this also
                    // disables HasDataObject.
                    return 0xd7;
                }
                return this.overlayIndex;
            }
        }

        public virtual string Path
        {
            get
            {
                return this.filePath;
            }
            set
            {
                this.filePath = value;
            }
        }

        [Browsable(false)]
        public string Name
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        [Browsable(false)]
        IFileSystemObject IFileSystemObject.Parent
        {
            get
            {
                return (IFileSystemObject) base.ParentNode;
            }
            set
            {
                base.ParentNode = (INode) value;
            }
        }

        [Browsable(false)]
        public virtual bool Exists
        {
            get
            {
                // Queries the disk on every call, so repeated use of CanEditText or OverlayIndex
                // repeats the check.
                return File.Exists(this.Path);
            }
        }
    }
}
