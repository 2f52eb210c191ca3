/*
 * Represents a folder of code snippets as a tree node that mirrors a directory on disk, with
 * subfolders and "*.snippet" files as its children. CreateChildren rescans the directory and sorts
 * the entries, folders first and then snippets. When the hierarchy has no window it replaces the
 * children outright. Otherwise it merges the scan into the existing list, keeping matched nodes,
 * inserting new ones in order, dropping vanished ones and updating the hierarchy's node
 * dictionary, and then recurses into every child folder. LoadFromXmlDoc and SaveToXmlDoc read and
 * write a cached XML copy of the same tree, with paths stored relative to the hierarchy's root
 * folder. CheckIsValidFolder marks a missing folder with the invalid overlay and decides whether
 * drag data and context menu items are offered.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using QWhale.Syntax;
using System.IO;
using JallaRel.DbTools.Utils;
using System.Xml;

namespace JallaRel.DbTools.CodeTemplates
{
    /// <summary>
    /// Node Collection
    /// </summary>
    internal partial class CodeTemplateCollection : FolderItem, ICodeSnippetMember
    {
        /// <summary>
        /// Backing store for ICodeSnippetMember.Parent; EditPath climbs the tree through it two
        /// levels at a time (Parent.Parent).
        /// </summary>
        private ICodeSnippetMembers parent;
        /// <summary>
        /// Written to the tracer by CheckIsValidFolder whenever the folder is found missing.
        /// </summary>
        private const string FolderNotExistMessage = "Corresponding folder doesn't exist or you don't have enough permition";

        /// <summary>
        /// Creates the data object.
        /// </summary>
        /// <returns></returns>
        public override IDataObject CreateDataObject()
        {
            // Drag data is offered only while the folder exists; the check also refreshes the
            // node's overlay icon as a side effect.
            if (!CheckIsValidFolder()) return null;
            return new DataObject(dataFormat, this);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <param name="menuItems">The menu items.</param>
        public override void GetContextMenuItems(IList menuItems)
        {
            // A missing folder gets no context menu items at all; the check also switches its icon
            // to the invalid overlay.
            if (CheckIsValidFolder())
                base.GetContextMenuItems(menuItems);
        }

        /// <summary>
        /// Creates the children.
        /// </summary>
        /// <param name="list">The list.</param>
        public override void CreateChildren(IList list)
        {
            // Only a null list triggers the rescan; a non-null list leaves the node untouched.
            if (list == null)
            {
                ArrayList arrAll = new ArrayList();
                ArrayList arrTemplateCollection = new ArrayList();
                // Snapshot of the current children: entries that match the fresh scan are removed
                // from it, so whatever remains afterwards belongs to folders or files that
                // disappeared from disk.
                arrTemplateCollection.AddRange(this);

                ObjectToStringComparer comparer = new ObjectToStringComparer();

                // Collection's children
                ArrayList arr_CodeTemplateCollection = new ArrayList();
                // Directory.GetDirectories throws if the folder is gone, so this rescan assumes
                // the path still exists.
                foreach (string dir in Directory.GetDirectories(this.Path))
                {
                    CodeTemplateCollection codeTemplateCollection = new CodeTemplateCollection(dir);
                    codeTemplateCollection.ParentNode = this;
                    codeTemplateCollection.ParentHierarchy = this.ParentHierarchy;
                    arr_CodeTemplateCollection.Add(codeTemplateCollection);
                }

                // Template nodes
                ArrayList arr_CodeTemplateNode = new ArrayList();
                foreach (string file in Directory.GetFiles(this.Path, "*.snippet"))
                {
                    CodeTemplateNode codeTemplateNode = new CodeTemplateNode(file);
                    codeTemplateNode.ParentNode = this;
                    codeTemplateNode.ParentHierarchy = this.ParentHierarchy;
                    arr_CodeTemplateNode.Add(codeTemplateNode);
                    // Loading with true also registers the snippet's shortcut with the hierarchy,
                    // so every scanned file is parsed here.
                    codeTemplateNode.LoadTemplate(true);
                }

                // Folders and snippets are sorted separately by ToString (Name for folders, Title
                // for snippets) and folders go first; e.g. dirs "b","a" and snippets titled
                // "Z","Y" give a, b, Y, Z.
                if (arr_CodeTemplateCollection.Count != 0)
                {
                    arr_CodeTemplateCollection.Sort(comparer);
                    arrAll.AddRange(arr_CodeTemplateCollection);
                    arr_CodeTemplateCollection.Clear();
                }

                if (arr_CodeTemplateNode.Count != 0)
                {
                    arr_CodeTemplateNode.Sort(comparer);
                    arrAll.AddRange(arr_CodeTemplateNode);
                    arr_CodeTemplateNode.Clear();
                }

                CodeTemplateHierarchy codeTemplateHierarchy = (CodeTemplateHierarchy)this.ParentHierarchy;
                // Without a window there is nothing displayed to preserve, so the children are
                // simply replaced and the node dictionary is not touched.
                if (codeTemplateHierarchy.HierarchyWindow == null)
                {
                    Clear();
                    this.AddRange(arrAll);
                }
                else
                {
                    for (int i = 0; i < arrAll.Count; i++)
                    {
                        object o = arrAll[i];
                        bool isFind = false;
                        for (int j = 0; j < arrTemplateCollection.Count; j++)
                        {
                            object o1 = arrTemplateCollection[j];

                            // When the hierarchy treats a fresh entry and an existing child as
                            // equal, the existing child is kept and the fresh object is discarded.
                            if (codeTemplateHierarchy.IsEqual(o, o1))
                            {
                                // Removing the match from the snapshot keeps it from being deleted
                                // below and from matching a second fresh entry.
                                arrTemplateCollection.RemoveAt(j--);
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            //Insert ordered
                            int index = InnerList.Count;
                            // Finds the ordered slot: a snippet skips past all folders, a folder
                            // goes before the first snippet, otherwise before the first greater
                            // item. With [dirA, dirC, snipX], dirB lands at 1 and a snippet titled
                            // "W" at 2; with no such item it is appended.
                            for (int j = 0; j < InnerList.Count; j++)
                            {
                                object o1 = InnerList[j];
                                if (o1 is CodeTemplateCollection && o is CodeTemplateNode) 
                                    continue;
                                if ((o1 is CodeTemplateNode && o is CodeTemplateCollection) || comparer.Compare(o, o1) < 0)
                                {
                                    index = j;
                                    break;
                                }
                            }
                            this.InnerList.Insert(index, o);
                            // New nodes join the hierarchy's dictionary; vanished ones leave it in
                            // the loop below, keeping it in step with InnerList.
                            codeTemplateHierarchy.AddToNodesDictionary((INode)o);
                        }
                    }

                    //remove old item
                    for (int i = 0; i < arrTemplateCollection.Count; i++)
                    {
                        INode node = (INode)arrTemplateCollection[i];
                        this.InnerList.Remove(node);
                        codeTemplateHierarchy.DeleteFromNodesDictionary(node);
                    }
                }

                // Recurses into every child folder, kept or new, so the whole subtree reflects the
                // disk.
                for (int i = 0; i < this.InnerList.Count; i++)
                {
                    CodeTemplateCollection codeTemplateCollection = this.InnerList[i] as CodeTemplateCollection;
                    if (codeTemplateCollection != null)
                    {
                        codeTemplateCollection.CreateChildren(null);
                    }
                }
                this.HasNodes = (this.InnerList.Count > 0) ? true : false;
            }
        }

        /// <summary>
        /// Creates the new folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        protected override FolderItem CreateNewFolder(string path)
        {
            return new CodeTemplateCollection(path);
        }

        /// <summary>
        /// Sets the overlay to none when the folder exists and to the invalid marker otherwise, and
        /// notifies the hierarchy in both cases so the icon is redrawn.
        /// </summary>
        internal bool CheckIsValidFolder()
        {
            if (this.Exists)
            {
                this.OverlayIndex = -1;
                this.ParentHierarchy.UpdateNodeStatus(this);
                return true;
            }
            else
            {
                this.OverlayIndex = (int)IconsOverlayIndex.InvalidNode;
                this.ParentHierarchy.UpdateNodeStatus(this);
                Tracer.WriteInfoLine(FolderNotExistMessage);
                return false;
            }
        }

        /// <summary>
        /// Expects the next Read to land on DirPath, then reads nested SnippetSubDir and
        /// CodeSnippet elements until an end element; any other node type or element name throws.
        /// </summary>
        internal void LoadFromXmlDoc(XmlTextReader reader)
        {
            reader.Read(); //"DirPath";
            if (reader.Name != "DirPath") throw new Exception("Invalid XML file data");
            // The cached path is relative to the hierarchy's root folder (the root's is empty).
            // Trailing separators are trimmed before GetFullPath so GetFileName returns the folder
            // name rather than an empty string.
            this.Path = System.IO.Path.GetFullPath(System.IO.Path.Combine(((CodeTemplateHierarchy)ParentHierarchy).RootFolder, reader.ReadString()).TrimEnd(new char[2] { '\\', '/' }));
            this.Name = System.IO.Path.GetFileName(this.Path);
            this.CanEditText = true;
            this.CanDeleteNode = true;
            this.OverlayIndex = -1;
            reader.ReadString();

            ArrayList arrCodeTemplateCollection = new ArrayList();
            ArrayList arrCodeTemplateNode = new ArrayList();

            while (reader.Read())
            {
                // An end element here is the closing tag of this folder's own element, which ends
                // its child list.
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;

                if (reader.NodeType != XmlNodeType.Element)
                    throw new Exception("Invalid XML file data");

                if (reader.Name == "SnippetSubDir")
                {
                    // The child starts with an empty path; its own LoadFromXmlDoc fills Path and
                    // Name from the cache and recurses further.
                    CodeTemplateCollection codeTemplateCollection = new CodeTemplateCollection(string.Empty);
                    codeTemplateCollection.ParentNode = this;
                    codeTemplateCollection.ParentHierarchy = this.ParentHierarchy;
                    codeTemplateCollection.LoadFromXmlDoc(reader);
                    arrCodeTemplateCollection.Add(codeTemplateCollection);
                }
                else if (reader.Name == "CodeSnippet")
                {
                    CodeTemplateNode codeTemplateNode = new CodeTemplateNode(string.Empty);
                    codeTemplateNode.ParentNode = this;
                    codeTemplateNode.ParentHierarchy = this.ParentHierarchy;
                    codeTemplateNode.LoadFromXmlDoc(reader);
                    arrCodeTemplateNode.Add(codeTemplateNode);

                    // The snippet loader stops inside its element; this Read steps past its
                    // closing so the EndElement check above only sees this folder's own end.
                    reader.Read();
                }
                else
                    throw new Exception("Invalid XML file data");

            }

            if (arrCodeTemplateCollection.Count != 0)
            {
                ObjectToStringComparer comparer = new ObjectToStringComparer();
                arrCodeTemplateCollection.Sort(comparer);

                // Children are added sorted, folders before snippets, matching the order
                // CreateChildren produces.
                this.AddRange(arrCodeTemplateCollection);
                arrCodeTemplateCollection.Clear();
            }

            if (arrCodeTemplateNode.Count != 0)
            {
                ObjectToStringComparer comparer = new ObjectToStringComparer();
                arrCodeTemplateNode.Sort(comparer);

                this.AddRange(arrCodeTemplateNode);
                arrCodeTemplateNode.Clear();
            }
            this.HasNodes = (this.InnerList.Count > 0) ? true : false;
        }

        /// <summary>
        /// An empty subfolder is not written at all; the root is always written, as SnippetDir
        /// rather than SnippetSubDir, so the cache always has a top element.
        /// </summary>
        internal void SaveToXmlDoc(XmlTextWriter writer)
        {
            bool isRootDir = ((CodeTemplateHierarchy)ParentHierarchy).RootTemplateCollection == this;
            if (this.InnerList.Count == 0 && !isRootDir) return;

            writer.WriteStartElement(isRootDir == true ? "SnippetDir" : "SnippetSubDir");

            writer.WriteStartElement("DirPath");
            // Stored relative to the root folder so LoadFromXmlDoc can recombine it with
            // RootFolder.
            writer.WriteString(((CodeTemplateHierarchy)ParentHierarchy).ToRelativePath(Path));
            writer.WriteFullEndElement();

            // Children are written in their current list order, folders and snippets alike.
            foreach (object o in this.InnerList)
            {
                if (o is CodeTemplateCollection)
                {
                    ((CodeTemplateCollection)o).SaveToXmlDoc(writer);
                }
                else if (o is CodeTemplateNode)
                {
                    ((CodeTemplateNode)o).SaveToXmlDoc(writer);
                }
            }

            writer.WriteFullEndElement();
        }

        #region ICodeSnippetMember Members

        [System.ComponentModel.Browsable(false)]
        public int ImageIndex
        {
            get
            {
                // Translates the node's IconIndex through the image repository; the setter
                // discards any assigned value.
                return ServiceManager.ImageRepository.GetImageIndex(this.IconIndex);
            }
            set
            {
            }
        }

        [System.ComponentModel.Browsable(false)]
        public ICodeSnippetMembers Members
        {
            get { return null; }
        }

        [System.ComponentModel.Browsable(false)]
        public ICodeSnippets Snippets
        {
            get { return null; }
        }

        [System.ComponentModel.Browsable(false)]
        ICodeSnippetMembers ICodeSnippetMember.Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        string ICodeSnippetMember.EditPath
        {
            get
            {
                string editPath = string.Empty;
                // Each step moves to the parent member's own parent and prepends its name. E.g.
                // this folder "Loops" whose Parent.Parent is "Sql" with no further parent yields
                // "Sql" + separator + "Loops" + separator.
                for (ICodeSnippetMember o = this; o != null; o = o.Parent == null ? null : o.Parent.Parent)
                {
                    editPath = editPath == string.Empty ? o.Name : o.Name + SyntaxConsts.DefaultSnippetPathSeparator + editPath;
                }
                if (editPath != string.Empty) editPath += SyntaxConsts.DefaultSnippetPathSeparator;
                return editPath;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public ICodeSnippetsProvider SnippetsAndMembers
        {
            get { return null; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Returns 0 only for this very instance and 1 for any other object.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj != this)
            {
                return 1;
            }
            return 0;
        }

        #endregion
    }
}
