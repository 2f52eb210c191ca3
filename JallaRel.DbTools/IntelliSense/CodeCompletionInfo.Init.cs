using System;
using System.Drawing;

namespace JallaRel.DbTools.IntelliSense
{
    /// <summary>
    /// Construction of the completion information at a caret position.
    /// </summary>
    internal partial class CodeCompletionInfo
    {
        /// <summary>
        /// Information about the text around position (column, line) of the parser's text.
        /// </summary>
        public CodeCompletionInfo(SqlSyntaxParser parser, Point position)
        {
            _parser = parser;
            _tokenPos = position;
            _lastPos = new Point(-1, -1);
            _currName = null;
            _filter = string.Empty;
        }
    }
}
