using System;
using System.Collections;
using System.IO;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.CodeTemplates
{
    /// <summary>
    /// The tree of code templates of one provider: the folders and .snippet files below the
    /// provider's template folder. Templates with a shortcut are kept by shortcut.
    /// </summary>
    internal class CodeTemplateHierarchy : HierarchyBase
    {
        private string rootFolder;
        private CodeTemplateCollection rootTemplateCollection;
        private Hashtable nodesDictionary = new Hashtable();
        private Hashtable shortcuts = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public CodeTemplateHierarchy(string rootFolder)
        {
            if (!Directory.Exists(rootFolder))
                Directory.CreateDirectory(rootFolder);
            this.rootFolder = System.IO.Path.GetFullPath(rootFolder);
            Images = ServiceManager.ImageRepository.Images;
        }

        /// <summary>
        /// The folder node of the root template folder.
        /// </summary>
        public CodeTemplateCollection RootTemplateCollection
        {
            get
            {
                if (rootTemplateCollection == null)
                {
                    rootTemplateCollection = new CodeTemplateCollection(rootFolder);
                    rootTemplateCollection.ParentHierarchy = this;
                }
                return rootTemplateCollection;
            }
        }

        public string RootFolder
        {
            get { return rootFolder; }
        }

        protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
        {
            CodeTemplateCollection folder = nodeObject as CodeTemplateCollection;
            // a template file has no children; only the root has no node object
            if (folder == null && nodeObject != null)
                return new ArrayList();
            if (folder == null)
                folder = RootTemplateCollection;
            folder.CreateChildren(null);
            ArrayList result = new ArrayList();
            foreach (object child in folder)
            {
                INode node = child as INode;
                if (node != null)
                {
                    node.ParentHierarchy = this;
                    AddToNodesDictionary(node);
                }
                result.Add(child);
            }
            return result;
        }

        /// <summary>
        /// Two tree objects stand for the same file or folder.
        /// </summary>
        public bool IsEqual(object first, object second)
        {
            if (first == null || second == null || first.GetType() != second.GetType())
                return false;
            IFileSystemObject a = first as IFileSystemObject;
            IFileSystemObject b = second as IFileSystemObject;
            if (a != null && b != null)
                return string.Compare(a.Path, b.Path, true) == 0;
            return first.Equals(second);
        }

        public void AddToNodesDictionary(INode node)
        {
            IFileSystemObject item = node as IFileSystemObject;
            if (item != null && item.Path != null)
                nodesDictionary[item.Path.ToLower()] = node;
            node.ParentHierarchy = this;
        }

        public void DeleteFromNodesDictionary(INode node)
        {
            IFileSystemObject item = node as IFileSystemObject;
            if (item != null && item.Path != null)
                nodesDictionary.Remove(item.Path.ToLower());
        }

        /// <summary>
        /// The node of a template file or folder by its full path.
        /// </summary>
        public INode FindNode(string path)
        {
            return path == null ? null : nodesDictionary[path.ToLower()] as INode;
        }

        public void AddShortcut(CodeTemplate template)
        {
            if (template != null && !MiscUtils.IsEmpty(template.Shortcut))
                shortcuts[template.Shortcut] = template;
        }

        public CodeTemplate FindByShortcut(string shortcut)
        {
            return shortcut == null ? null : shortcuts[shortcut] as CodeTemplate;
        }

        /// <summary>
        /// A path below the root folder made relative to it; other paths stay as they are.
        /// </summary>
        public string ToRelativePath(string path)
        {
            if (path == null)
                return string.Empty;
            string full = System.IO.Path.GetFullPath(path);
            if (full.StartsWith(rootFolder, StringComparison.OrdinalIgnoreCase))
                return full.Substring(rootFolder.Length).TrimStart('\\', '/');
            return path;
        }
    }
}
