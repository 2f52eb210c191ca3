using System;

namespace JallaRel.DbTools.CodeTemplates
{
    /// <summary>
    /// Construction of a template folder node.
    /// </summary>
    internal partial class CodeTemplateCollection
    {
        public CodeTemplateCollection(string folder)
            : base(folder, false)
        {
            objectType = "CodeTemplateCollection";
        }
    }
}
