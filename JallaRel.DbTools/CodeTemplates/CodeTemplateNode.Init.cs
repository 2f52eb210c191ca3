using System;

namespace JallaRel.DbTools.CodeTemplates
{
    /// <summary>
    /// Construction of a template file node: the node reads its snippet file lazily through
    /// CheckDocument.
    /// </summary>
    internal partial class CodeTemplateNode
    {
        /// <summary>
        /// Image of snippet files in the template tree.
        /// </summary>
        private const int SnippetFileImage = 1200;

        private const string confirmDropText = "Delete the code template \"{0}\"?";

        private int overlayIndex = -1;

        public CodeTemplateNode(string filePath)
            : base(filePath, SnippetFileImage)
        {
            template = new CodeTemplate(filePath);
            objectType = "CodeTemplateNode";
        }

        /// <summary>
        /// The template of the file: the template list of the editor (SnippetsProvider) lists the
        /// node objects that are templates.
        /// </summary>
        public override object NodeObject
        {
            get { return Template; }
            set { base.NodeObject = value; }
        }
    }
}
