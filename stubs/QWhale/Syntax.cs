// Stand-in for the QWhale syntax library (QWhale.Syntax / QWhale.Common / QWhale.Parsing):
// syntax tree nodes, attributes, lexer styles and the parser interface the SQL editor uses.
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace QWhale.Common
{
    public interface IRange
    {
        Point StartPoint { get; set; }
        Point EndPoint { get; set; }
    }

    public partial class Range : IRange
    {
        private Point startPoint;
        private Point endPoint;
        public Range() { }
        public Range(Point start, Point end) { startPoint = start; endPoint = end; }
        public Point StartPoint { get { return startPoint; } set { startPoint = value; } }
        public Point EndPoint { get { return endPoint; } set { endPoint = value; } }
    }

}

namespace QWhale.Parsing
{
    /// <summary>Stand-in: parse tokens shared by the SQL lexers.</summary>
    public static partial class SqlToken
    {
        public const int Eof = -1;
        public const int None = 0;
        public const int Identifier = 1;
        public const int Number = 2;
        public const int String = 3;
        public const int Region = 4;
        public const int Comment = 5;
        public const int Label = 6;
        public const int Parameter = 7;
        public const int Operator = 11;
        public const int All = 102;
    }

    /// <summary>Stand-in: punctuation tokens (codes of the keyword table's delimiters).</summary>
    public static partial class ScriptToken
    {
        public const int OpenParen = 100;
        public const int CloseParen = 101;
        public const int Comma = 103;
        public const int Dot = 104;
    }
}

namespace QWhale.Syntax
{
    using QWhale.Common;

    /// <summary>Stand-in: a list of text lines (the parser's source).</summary>
    public interface IStringList
    {
        int Count { get; }
        string this[int index] { get; }
        string Text { get; }
    }

    /// <summary>Stand-in: text lines read from a reader or set as one text.</summary>
    public partial class StringList : IStringList
    {
        private readonly ArrayList lines = new ArrayList();

        public StringList() { lines.Add(string.Empty); }

        public StringList(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
                lines.Add(line);
            if (lines.Count == 0)
                lines.Add(string.Empty);
        }

        public StringList(string text) : this(new StringReader(text ?? string.Empty)) { }

        public int Count { get { return lines.Count; } }

        public string this[int index] { get { return (string)lines[index]; } }

        /// <summary>The lines joined with CR LF, the line break positions are measured with.</summary>
        public string Text
        {
            get
            {
                string[] all = (string[])lines.ToArray(typeof(string));
                return string.Join("\r\n", all);
            }
        }
    }

    /// <summary>Stand-in: a colour style for one lexer token class.</summary>
    public interface ILexStyle
    {
        string Name { get; set; }
        Color ForeColor { get; set; }
        Color BackColor { get; set; }
        FontStyle FontStyle { get; set; }
        bool PlainText { get; set; }
    }

    public partial class LexStyle : ILexStyle
    {
        private string name = string.Empty;
        private Color foreColor = Color.Empty;
        private Color backColor = Color.Empty;
        private FontStyle fontStyle = FontStyle.Regular;
        private bool plainText;

        public string Name { get { return name; } set { name = value; } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; } }
        public Color BackColor { get { return backColor; } set { backColor = value; } }
        public FontStyle FontStyle { get { return fontStyle; } set { fontStyle = value; } }
        public bool PlainText { get { return plainText; } set { plainText = value; } }
    }

    /// <summary>Stand-in: a lexer that splits one line of text into coloured tokens.</summary>
    public interface ILexer
    {
        /// <summary>Lexes one line starting in state; adds a LexToken per token to tokens and returns the state at the line end.</summary>
        int ParseText(int state, string text, IList tokens);
        /// <summary>The style of a token, or null for plain text.</summary>
        ILexStyle GetStyle(int token);
    }

    /// <summary>Stand-in: one token of a lexed line.</summary>
    public struct LexToken
    {
        public int Start;
        public int Length;
        public int Token;
        public LexToken(int start, int length, int token) { Start = start; Length = length; Token = token; }
    }

    [Flags]
    public enum SyntaxNodeOptions
    {
        None = 0,
        Outline = 8,
    }

    [Flags]
    public enum SyntaxOptions
    {
        None = 0,
        Outline = 1,
        CodeCompletion = 2,
        SmartIndent = 4,
        Default = Outline | CodeCompletion | SmartIndent,
    }

    public static partial class SyntaxConsts
    {
        public const string OutlineText = "OutlineText";
        public const string DefaultSnippetDelimiter = "$";
        public const string DefaultSnippetPathSeparator = "\\";
    }

    public interface ISyntaxAttribute
    {
        Point Position { get; }
        string Name { get; }
        object Value { get; }
    }

    public partial class SyntaxAttribute : ISyntaxAttribute
    {
        private Point position;
        private string name;
        private object value;
        public SyntaxAttribute(Point position, string name, object value)
        {
            this.position = position;
            this.name = name;
            this.value = value;
        }
        public Point Position { get { return position; } }
        public string Name { get { return name; } }
        public object Value { get { return value; } }
    }

    public interface ISyntaxNodes : IEnumerable
    {
        int Count { get; }
        ISyntaxNode this[int index] { get; }
    }

    public partial class SyntaxNodes : ArrayList, ISyntaxNodes
    {
        ISyntaxNode ISyntaxNodes.this[int index] { get { return (ISyntaxNode)base[index]; } }
        public new ISyntaxNode this[int index] { get { return (ISyntaxNode)base[index]; } }
    }

    public interface ISyntaxNode
    {
        string Name { get; set; }
        int NodeType { get; set; }
        ISyntaxNode Parent { get; set; }
        IRange Range { get; }
        Point Position { get; set; }
        int ChildCount { get; }
        ISyntaxNodes ChildList { get; }
        ISyntaxNodes Childs { get; }
        IList AttributeList { get; }
        SyntaxNodeOptions Options { get; set; }
        void AddAttribute(ISyntaxAttribute attribute);
        void AddChild(ISyntaxNode node);
    }

    /// <summary>Stand-in: a syntax tree node with children, attributes and a text range.</summary>
    public partial class SyntaxNode : ISyntaxNode
    {
        private string name;
        private int nodeType;
        private ISyntaxNode parent;
        private readonly Range range = new Range();
        private Point position;
        private SyntaxNodes childList;
        private ArrayList attributes;
        private SyntaxNodeOptions options;
        private static readonly SyntaxNodes noChilds = new SyntaxNodes();

        public virtual string Name { get { return name; } set { name = value; } }
        public int NodeType { get { return nodeType; } set { nodeType = value; } }
        public ISyntaxNode Parent { get { return parent; } set { parent = value; } }
        public IRange Range { get { return range; } }
        public Point Position { get { return position; } set { position = value; } }
        public int ChildCount { get { return childList == null ? 0 : childList.Count; } }
        /// <summary>The child list, or null when the node has no children.</summary>
        public ISyntaxNodes ChildList { get { return childList; } }
        /// <summary>The children; never null.</summary>
        public ISyntaxNodes Childs { get { return childList ?? noChilds; } }
        public IList AttributeList
        {
            get
            {
                if (attributes == null)
                    attributes = new ArrayList();
                return attributes;
            }
        }
        public SyntaxNodeOptions Options { get { return options; } set { options = value; } }

        public void AddAttribute(ISyntaxAttribute attribute)
        {
            AttributeList.Add(attribute);
        }

        public void AddChild(ISyntaxNode node)
        {
            if (childList == null)
                childList = new SyntaxNodes();
            childList.Add(node);
            node.Parent = this;
        }

        public void ClearChilds()
        {
            childList = null;
        }

        public ISyntaxAttribute FindAttribute(string attributeName)
        {
            if (attributes != null)
                foreach (ISyntaxAttribute attr in attributes)
                    if (attr.Name == attributeName)
                        return attr;
            return null;
        }
    }

    public interface ISyntaxTree
    {
        ISyntaxNode Root { get; }
        int Count { get; }
    }

    /// <summary>Stand-in: a syntax tree (root node and node count).</summary>
    public partial class SyntaxTree : ISyntaxTree
    {
        private ISyntaxNode root;

        public SyntaxTree(ISyntaxNode root) { this.root = root; }

        public ISyntaxNode Root { get { return root; } set { root = value; } }

        /// <summary>All nodes below and including the root.</summary>
        public int Count { get { return CountNodes(root); } }

        private static int CountNodes(ISyntaxNode node)
        {
            if (node == null)
                return 0;
            int result = 1;
            if (node.ChildList != null)
                foreach (ISyntaxNode child in node.ChildList)
                    result += CountNodes(child);
            return result;
        }
    }

    /// <summary>Stand-in: a parser that keeps a syntax tree of its text.</summary>
    public interface ISyntaxParser : ILexer
    {
        ISyntaxTree SyntaxTree { get; }
        IStringList Strings { get; set; }
        void ReparseText();
    }
}
