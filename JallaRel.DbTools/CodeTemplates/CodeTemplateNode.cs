/*
 * Represents one ".snippet" file as a leaf in the snippet tree and wraps a CodeTemplate loaded
 * from it. Title, Shortcut and Description come from the template once it has loaded validly, and
 * otherwise from values cached in XML by LoadFromXmlDoc. CheckDocument loads the template lazily,
 * marks the node invalid when the file is missing or unreadable, and decides whether insertion,
 * drag data and the context menu item are available. InsertCode puts the template into the active
 * editable text editor, or into a new SQL document for the selected provider. Rename rewrites the
 * Title element inside the file itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Utils;
using QWhale.Syntax;
using JallaRel.DbTools;

namespace JallaRel.DbTools.CodeTemplates
{

    /// <summary>
    /// File Item of node 
    /// </summary>
    internal partial class CodeTemplateNode : FileItem
    {
        /// <summary>
        /// Parsed snippet; the displayed properties read from it whenever it reports IsValid.
        /// </summary>
        private CodeTemplate template;
        /// <summary>
        /// Fallback values read from the XML cache, used while the template is not valid.
        /// </summary>
        private string branchTitle;
        private string shortcut;
        private string description;

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <value>The template</value>
        [System.ComponentModel.Browsable(false)]
        public CodeTemplate Template
        {
            get
            {
                // Every read of Template runs CheckDocument, which may load the file and redraws
                // the node's status.
                CheckDocument();

                return template;
            }
        }

        /// <summary>
        /// Gets the copy text.
        /// </summary>
        /// <value>The copy text.</value>
        [System.ComponentModel.Browsable(false)]
        public override string EditText
        {
            // The in-place edit text is the title, so renaming in the tree changes the snippet's
            // Title element rather than the file name.
            get { return Title; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        [System.ComponentModel.Browsable(true)]
        public string Description
        {
            get
            {
                // Falls back to the cached description until the template loads validly.
                if (template != null && template.IsValid) return template.Description;
                return description;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        [System.ComponentModel.Browsable(true)]
        public string Title
        {
            get
            {
                if (template != null && template.IsValid) return template.Title;
                return branchTitle;
            }
        }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        [System.ComponentModel.Browsable(true)]
        public override string Path
        {
            get
            {
                return base.Path;
            }
            set
            {
                base.Path = value;
                // Keeps the template's path in step so later loads read the renamed or moved file.
                if (template != null)
                {
                    template.Path = value;
                }
            }
        }

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        /// <value>The shortcut.</value>
        [System.ComponentModel.Browsable(true)]
        public string Shortcut
        {
            get
            {
                if (template != null && template.IsValid) return template.Shortcut;
                return shortcut;
            }
        }

        /// <summary>
        /// The flag is passed to the template's Load and also decides whether the shortcut is
        /// registered with the hierarchy.
        /// </summary>
        internal void LoadTemplate(bool loadSubNode)
        {
            template.Load(loadSubNode);
            CheckDocument();
            if (loadSubNode)
            {
                AddShortcut();
            }
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="newFileItem">The new file item (CodeTemplateNode).</param>
        public override void CopyTo(FileItem newFileItem)
        {
            base.CopyTo(newFileItem);

            // The target must be a CodeTemplateNode; any other FileItem makes this cast throw.
            CodeTemplateNode newNode = (CodeTemplateNode)newFileItem;

            // Each newNode.Template access runs CheckDocument on the target node.
            newNode.Template.Author = template.Author;
            newNode.Template.Code = template.Code;
            newNode.Template.Description = template.Description;
            newNode.Template.Format = template.Format;
            newNode.Template.HelpUrl = template.HelpUrl;
            newNode.Template.Shortcut = template.Shortcut;
            newNode.Template.CodeTypes = template.CodeTypes;
            newNode.Template.Title = template.Title;
            // Only the first declaration is copied, and only when it has literals; otherwise the
            // target's declarations are emptied. E.g. a source whose single declaration has zero
            // literals leaves the target with none.
            if (template.Declarations.Count == 0 || ((CodeSnippetDeclaration)template.Declarations[0]).Literals.Count == 0)
            {
                if (newNode.Template.Declarations.Count != 0)
                {
                    newNode.Template.Declarations.Clear();
                }
            }
            else
            {
                if (newNode.Template.Declarations.Count == 0)
                {
                    newNode.Template.Declarations.AddDeclaration();
                }
                newNode.Template.Declarations.Clear();
                newNode.Template.Declarations.Add(template.Declarations[0]);
            }
        }

        /// <summary>
        /// Renames the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        protected override void Rename(string text)
        {
            XmlTextWriter writer = null;
            try
            {
                // A read-only snippet file is made writable first so the save below can overwrite
                // it.
                if (this.Exists && ((FileAttributes.ReadOnly & File.GetAttributes(this.Path)) != (FileAttributes)0))
                {
                    File.SetAttributes(this.Path, FileAttributes.Normal);
                }
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(this.Path);
                // Only the first Title element is changed; a file without one gives null here and
                // throws before anything is written.
                xmlDoc.GetElementsByTagName("Title")[0].InnerText = text;
                writer = new XmlTextWriter(this.Path, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                xmlDoc.WriteTo(writer);
                writer.Flush();
                // The in-memory title changes only after the file has been written without error.
                template.Title = text;
            }
            finally
            {
                // The writer is closed even when loading or writing throws, releasing the file
                // handle.
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        /// <summary>
        /// Chooses the target editor, creates a new SQL document when needed, inserts the snippet
        /// there and brings that window forward.
        /// </summary>
        private void InsertCode()
        {
            if (!CheckDocument()) return;

            IDocument document = ServiceManager.Documents.ActiveDocument;

            ITextEditor text = null;
            bool createNewSql = true;

            CodeTemplatesControl control = (CodeTemplatesControl)ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId).HostedControl;
            IDatabaseProvider provider = control.CurrentProvider;
            if (document != null && document.Window != null && document.Window.ActiveView != null)
            {
                text = ServiceManager.Documents.ActiveDocument.Window.ActiveView.Control as ITextEditor;
                // A new document is needed when the active view is not a text editor or is
                // read-only.
                createNewSql = text == null || text.ReadOnly;
                if ((ServiceManager.Documents.ActiveDocument is IConnectable) && control.CurrentProvider != null)
                {
                    // A connectable document bound to a different provider than the tool window's
                    // current one also forces a new document.
                    createNewSql = control.CurrentProvider.Guid != (ServiceManager.Documents.ActiveDocument as IConnectable).Provider || createNewSql;
                }
            }
            if (createNewSql && provider != null)
            {
                // The new document is bound to the selected provider's Guid and gets a window if
                // creation did not supply one.
                document = ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, ConfigRes.Text), provider.Guid, ConfigRes.Text, true, null, null);
                if (document != null && document.Window == null)
                {
                    ServiceManager.Windows.CreateDocumentWindow(document);
                }
            }

            if (document != null)
            {
                if (createNewSql)
                {
                    text = document.Window.ActiveView.Control as ITextEditor;
                }
            }

            if (text != null)
            {
                // The Template getter re-runs CheckDocument just before insertion.
                text.InsertCodeSnippet(Template);
            }

            if (document != null)
            {
                // Activates whichever document received the snippet, new or existing.
                document.Window.Activate();
            }
        }

        private void insertCodeItem_Click(object sender, EventArgs e)
        {
            InsertCode();
        }

        /// <summary>
        /// Loads the template lazily when the file exists but the template isn't valid yet; returns
        /// true only for an existing file with a valid template, and notifies the hierarchy either
        /// way.
        /// </summary>
        internal bool CheckDocument()
        {
            bool isExist = this.Exists;
            if (isExist && !template.IsValid)
            {
                template.Load(true);
            }
            if (isExist && template.IsValid)
            {
                this.overlayIndex = -1;
                ParentHierarchy.UpdateNodeStatus(this);
                return true;
            }
            else
            {
                this.overlayIndex = (int)IconsOverlayIndex.InvalidNode;
                ParentHierarchy.UpdateNodeStatus(this);
                return false;
            }
        }

        /// <summary>
        /// Drag data is offered only for a valid snippet.
        /// </summary>
        public override IDataObject CreateDataObject()
        {
            if (!CheckDocument()) return null;
            return base.CreateDataObject();
        }


        /// <summary>
        /// Reads FilePath, Title, an optional Shortcut and Description in that order; a name out of
        /// sequence throws. The values go both into the fallback fields and onto the template.
        /// </summary>
        internal void LoadFromXmlDoc(XmlTextReader reader)
        {
            reader.Read(); //"FilePath"
            if (reader.Name != "FilePath") throw new Exception("Invalid XML file data");
            // Paths in the cache are stored relative to the hierarchy's root folder and are
            // expanded to full paths here.
            Path = System.IO.Path.GetFullPath(System.IO.Path.Combine(((CodeTemplateHierarchy)ParentHierarchy).RootFolder, reader.ReadString()));
            Name = System.IO.Path.GetFileName(Path);
            reader.Read(); //"Title";
            if (reader.Name != "Title") throw new Exception("Invalid XML file data");
            branchTitle = reader.ReadString();
            reader.Read(); //"Shortcut";
            // Shortcut may be absent because SaveToXmlDoc omits it when empty; the next node read
            // is then Description.
            if (reader.Name == "Shortcut")
            {
                shortcut = reader.ReadString();
                reader.Read(); //"Description";
            }
            if (reader.Name != "Description") throw new Exception("Invalid XML file data");
            description = reader.ReadString();
            template.Title = branchTitle;
            template.Shortcut = shortcut;
            template.Description = description;
            // Registers the cached shortcut with the hierarchy, if any, without loading the file.
            AddShortcut();
        }

        /// <summary>
        /// Writes elements in exactly the order LoadFromXmlDoc expects, using the current Title,
        /// Shortcut and Description.
        /// </summary>
        internal void SaveToXmlDoc(XmlTextWriter writer)
        {
            writer.WriteStartElement("CodeSnippet");

            writer.WriteStartElement("FilePath");
            writer.WriteString(((CodeTemplateHierarchy)ParentHierarchy).ToRelativePath(this.Path));
            writer.WriteEndElement();

            writer.WriteStartElement("Title");
            writer.WriteString(this.Title);
            writer.WriteEndElement();

            if (!MiscUtils.IsEmpty(Shortcut))
            {
                writer.WriteStartElement("Shortcut");
                writer.WriteString(this.Shortcut);
                writer.WriteEndElement();
            }

            writer.WriteStartElement("Description");
            writer.WriteString(this.Description);
            writer.WriteEndElement();


            writer.WriteEndElement();
        }

        private void AddShortcut()
        {
            // Only non-empty shortcuts are registered, so snippets without one add nothing to the
            // hierarchy.
            if (!MiscUtils.IsEmpty(Shortcut))
            {
                ((CodeTemplateHierarchy)ParentHierarchy).AddShortcut(template);
            }
        }

        /// <summary>
        /// Supports drag-and-drop.
        /// </summary>
        /// <value><c>true</c> if this instance can support drag; otherwise, <c>false</c>.</value>
        public override bool CanEditText
        {
            get
            {
                // Invalid nodes cannot be edited, which blocks renaming a missing or unreadable
                // snippet.
                return this.OverlayIndex != (int)IconsOverlayIndex.InvalidNode && base.CanEditText;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        [System.ComponentModel.Browsable(false)]
        public override string ToolTip
        {
            get { return Description; }
        }

        /// <summary>
        /// Gets the index of the overlay.
        /// </summary>
        /// <value>The index of the overlay.</value>
        public override int OverlayIndex
        {
            get { return overlayIndex; }
        }

        /// <summary>
        /// Confirms the delete node.
        /// </summary>
        /// <returns></returns>
        public override bool ConfirmDeleteNode()
        {
            // The confirmation text is formatted with the snippet's title.
            return ServiceManager.Messages.AskQuestion(null, String.Format(confirmDropText, Title));
        }

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <param name="menuItems">The menu items.</param>
        public override void GetContextMenuItems(System.Collections.IList menuItems)
        {
            // The insert command appears only for a valid snippet.
            if (CheckDocument())
                menuItems.Add(new ContextMenuItem(SR.InsertIntoDocument, ServiceManager.ImageRepository.GetImage((int)ImageEnum.SqlText), false, new EventHandler(this.insertCodeItem_Click)));
        }

        /// <summary>
        /// When overridden in a descendant class, fires when the control is double clicked.
        /// </summary>
        /// <returns></returns>
        public override bool OnDoubleClick()
        {
            // Double-clicking inserts the snippet and reports the click as handled.
            InsertCode();
            return true;
        }

    }
}
