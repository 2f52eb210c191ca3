/*
 * Builds a popup list of code templates for one provider and lets the user open template folders.
 * The constructor gets the provider's template hierarchy from the template manager service, then
 * either copies a list parent or collects the valid templates under a parent node, and sorts the
 * result when it has more than one item. Closing the popup on a snippet hands a one-item
 * CodeSnippets list onward. Closing on any other item replaces the provider with a new
 * SnippetsProvider for that item.
 */
namespace JallaRel.DbTools.IntelliSense
{
    using QWhale.Syntax;
    using System;
    using System.Collections;
    using System.Drawing;
    using JallaRel.DbTools.Utils;

    internal class SnippetsProvider : CodeSnippetMembers, ICodeSnippetsProvider
    {
        private Guid providerId;

        public SnippetsProvider(object parent, Guid provider) : base(parent as ICodeSnippetMember)
        {
            this.providerId = provider;
            base.ShowDescriptions = true;
            base.EditField = SR.CodeTemplates_EditField;
            ICodeTemplateManager manager = (ICodeTemplateManager) ServiceManager.GetService(typeof(ICodeTemplateManager));
            // The manager may return no hierarchy for this provider; in that case no images are
            // set and, unless the parent is a list, the list stays empty.
            IHierarchy templates = manager[this.providerId];
            if (templates != null)
            {
                base.Images = templates.Images;
            }
            // A list parent is copied as it is, without the IsValid filtering that is applied when
            // walking the hierarchy.
            if (parent is IList)
            {
                this.AddRange((IList) parent);
            }
            else if (templates != null)
            {
                this.AddSnippets(parent as INode, templates);
                // The status bar message appears when the parent node has no direct children in
                // the hierarchy.
                if ((templates == null) || (templates.GetChildCount(parent as INode) == 0))
                {
                    ServiceManager.StatusBar.SetText(SR.NoCodeTemplates, SystemColors.HighlightText, SystemColors.Highlight);
                }
            }
            if (base.Count > 1)
            {
                base.Sort(new ObjectToStringComparer());
            }
        }

        ICodeSnippet ICodeSnippetsProvider.FindByShortcut(string shortcut, bool caseSensitive)
        {
            return null;
        }

        /// <summary>
        /// Walks the hierarchy depth-first: template nodes are added only when IsValid, and any
        /// other node is treated as a folder whose descendants are added to this same flat list.
        /// </summary>
        private void AddSnippets(INode parent, IHierarchy templates)
        {
            foreach (INode node in templates.GetChildren(parent))
            {
                if (node.NodeObject is ICodeTemplate)
                {
                    if (((ICodeTemplate) node.NodeObject).IsValid)
                    {
                        base.Add(node.NodeObject);
                    }
                }
                else
                {
                    this.AddSnippets(node, templates);
                }
            }
        }

        public override string GetDescription(int index)
        {
			ICodeSnippetHeader header = this[index] as ICodeSnippetHeader;
            if (header != null)
            {
                string description = header.Description;
                if (!MiscUtils.IsEmpty(header.Shortcut))
                {
                    // When a shortcut is present, it is appended on a new line below the
                    // description.
                    description = description + Environment.NewLine + string.Format(StringsRes.TemplateShortcutInDescFormat, header.Shortcut);
                }
                return description;
            }
            return string.Empty;
        }

        public override string GetName(int index)
        {
            // The name and the displayed text are the same: the header title, or ToString for
            // items that are not headers.
            return this.GetText(index);
        }

        public override string GetText(int index)
        {
			ICodeSnippetHeader header = this[index] as ICodeSnippetHeader;
            if (header != null)
            {
                return header.Title;
            }
            return this[index].ToString();
        }

        public override void OnClosePopup(object sender, ClosingEventArgs e)
        {
            if (e.Accepted)
            {
                // A negative SelIndex means nothing is selected, so an accepted close does
                // nothing.
                if (base.SelIndex < 0)
                {
                    return;
                }
                if (this[base.SelIndex] is ICodeSnippet)
                {
                    // The chosen snippet goes into a fresh one-item CodeSnippets list with index 0
                    // selected, and Handled stays false.
                    e.Provider = new CodeSnippets();
                    ((IList) e.Provider).Add(this[base.SelIndex]);
                    e.Provider.SelIndex = 0;
                    e.Handled = false;
					e.Text= "123";
                }
                else
                {
					ICodeSnippetMember member = this[base.SelIndex];
                    // Any item that is not a snippet becomes the parent of a new provider with the
                    // same provider id, which lists what lies beneath it.
                    e.Provider = new SnippetsProvider(member as INode, this.providerId);
                    e.Handled = true;
                }
            }
        }
    }
}
