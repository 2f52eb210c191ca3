// Stand-in for the QWhale code snippet interfaces and lists (QWhale.Syntax): snippet headers,
// code, literals/declarations, members and the popup list provider the SQL editor shows.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Syntax
{
    public enum SnippetType { Expansion, SurroundsWith, Refactoring }

    public interface ICodeSnippetHeader
    {
        string Title { get; set; }
        string Author { get; set; }
        string Description { get; set; }
        string HelpUrl { get; set; }
        string Shortcut { get; set; }
        string Format { get; set; }
        void Assign(ICodeSnippetHeader source);
    }

    public interface ICodeSnippetCode
    {
        string Code { get; set; }
        string Delimiter { get; set; }
        string Kind { get; set; }
        string Language { get; set; }
        void Assign(ICodeSnippetCode source);
    }

    public interface ICodeSnippetLiteral
    {
        string ID { get; set; }
        string Default { get; set; }
        string Type { get; set; }
        string ToolTip { get; set; }
        string Function { get; set; }
        bool Editable { get; set; }
    }

    public interface ICodeSnippetLiterals : IList
    {
        new int Count { get; }
        new ICodeSnippetLiteral this[int index] { get; }
        ICodeSnippetLiteral AddLiteral();
        ICodeSnippetLiteral InsertLiteral(int index);
    }

    public interface ICodeSnippetObjects
    {
        int Count { get; }
    }

    public interface ICodeSnippetDeclaration
    {
        ICodeSnippetLiterals Literals { get; }
        ICodeSnippetObjects Objects { get; }
    }

    public interface ICodeSnippetDeclarations
    {
        int Count { get; }
        ICodeSnippetDeclaration this[int index] { get; }
        ICodeSnippetDeclaration AddDeclaration();
        int Add(ICodeSnippetDeclaration declaration);
        void Clear();
    }

    public interface ICodeSnippetTypes : IEnumerable
    {
        int Count { get; }
    }

    public interface ICodeSnippetImports : IEnumerable { }

    public interface ICodeSnippetReferences : IEnumerable { }

    public interface ICodeSnippets : IList { }

    public interface ICodeSnippetMembers : IList
    {
        ICodeSnippetMember Parent { get; set; }
    }

    public interface ICodeSnippet : IComparable
    {
        ICodeSnippetHeader Header { get; set; }
        ICodeSnippetCode Code { get; set; }
        ICodeSnippets Parent { get; set; }
        ICodeSnippetTypes Types { get; }
        ICodeSnippetDeclarations Declarations { get; }
        ICodeSnippetImports Imports { get; }
        ICodeSnippetReferences References { get; }
    }

    public interface ICodeSnippetMember : IComparable
    {
        string Name { get; set; }
        ICodeSnippetMembers Parent { get; set; }
        ICodeSnippets Snippets { get; }
        ICodeSnippetMembers Members { get; }
        int ImageIndex { get; set; }
        string EditPath { get; }
        ICodeSnippetsProvider SnippetsAndMembers { get; }
    }

    /// <summary>Stand-in: a list shown in the editor's snippet popup.</summary>
    public interface ICodeSnippetsProvider
    {
        int Count { get; }
        int SelIndex { get; set; }
        ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive);
    }

    public partial class CodeSnippetType
    {
        private SnippetType snippetType = SnippetType.Expansion;
        public SnippetType SnippetType { get { return snippetType; } set { snippetType = value; } }
    }

    public partial class CodeSnippetTypes : ArrayList, ICodeSnippetTypes
    {
    }

    public partial class CodeSnippetObjects : ArrayList, ICodeSnippetObjects
    {
    }

    /// <summary>Stand-in: the literals of a declaration.</summary>
    public partial class CodeSnippetLiterals : ArrayList, ICodeSnippetLiterals
    {
        public new ICodeSnippetLiteral this[int index] { get { return (ICodeSnippetLiteral)base[index]; } }

        public ICodeSnippetLiteral AddLiteral()
        {
            ICodeSnippetLiteral literal = new CodeSnippetLiteral();
            base.Add(literal);
            return literal;
        }

        public ICodeSnippetLiteral InsertLiteral(int index)
        {
            ICodeSnippetLiteral literal = new CodeSnippetLiteral();
            base.Insert(index, literal);
            return literal;
        }
    }

    /// <summary>Stand-in: one declaration, a list of literals.</summary>
    public partial class CodeSnippetDeclaration : ICodeSnippetDeclaration
    {
        private readonly CodeSnippetLiterals literals = new CodeSnippetLiterals();
        private readonly CodeSnippetObjects objects = new CodeSnippetObjects();

        public ICodeSnippetLiterals Literals { get { return literals; } }
        public ICodeSnippetObjects Objects { get { return objects; } }
    }

    public partial class CodeSnippetLiteral : ICodeSnippetLiteral
    {
        private string id, def, type, toolTip, function;
        private bool editable = true;
        public string ID { get { return id; } set { id = value; } }
        public string Default { get { return def; } set { def = value; } }
        public string Type { get { return type; } set { type = value; } }
        public string ToolTip { get { return toolTip; } set { toolTip = value; } }
        public string Function { get { return function; } set { function = value; } }
        public bool Editable { get { return editable; } set { editable = value; } }
    }

    public partial class CodeSnippetDeclarations : ICodeSnippetDeclarations
    {
        private readonly ArrayList items = new ArrayList();

        public int Count { get { return items.Count; } }
        public ICodeSnippetDeclaration this[int index] { get { return (ICodeSnippetDeclaration)items[index]; } }

        public ICodeSnippetDeclaration AddDeclaration()
        {
            CodeSnippetDeclaration declaration = new CodeSnippetDeclaration();
            items.Add(declaration);
            return declaration;
        }

        public int Add(ICodeSnippetDeclaration declaration)
        {
            return items.Add(declaration);
        }

        public void Clear()
        {
            items.Clear();
        }
    }

    /// <summary>Stand-in: a plain list of snippets offered by the popup.</summary>
    public partial class CodeSnippets : ArrayList, ICodeSnippets, ICodeSnippetsProvider
    {
        private int selIndex = -1;

        public int SelIndex { get { return selIndex; } set { selIndex = value; } }

        public ICodeSnippet FindByShortcut(string shortcut, bool caseSensitive)
        {
            foreach (object item in this)
            {
                ICodeSnippet snippet = item as ICodeSnippet;
                if (snippet != null && snippet.Header != null &&
                    string.Compare(snippet.Header.Shortcut, shortcut, !caseSensitive) == 0)
                    return snippet;
            }
            return null;
        }
    }

    /// <summary>Stand-in: arguments of the snippet popup closing.</summary>
    public partial class ClosingEventArgs : EventArgs
    {
        private bool accepted;
        private bool handled;
        private ICodeSnippetsProvider provider;
        private string text;

        public ClosingEventArgs(bool accepted, ICodeSnippetsProvider provider)
        {
            this.accepted = accepted;
            this.provider = provider;
        }

        public bool Accepted { get { return accepted; } set { accepted = value; } }
        public bool Handled { get { return handled; } set { handled = value; } }
        public ICodeSnippetsProvider Provider { get { return provider; } set { provider = value; } }
        public string Text { get { return text; } set { text = value; } }
    }

    /// <summary>Stand-in: members (snippets and groups) listed by the snippet popup.</summary>
    public partial class CodeSnippetMembers : ArrayList, ICodeSnippetMembers
    {
        private ICodeSnippetMember parent;
        private bool showDescriptions;
        private string editField;
        private ImageList images;
        private int selIndex = -1;

        public CodeSnippetMembers(ICodeSnippetMember parent)
        {
            this.parent = parent;
        }

        public ICodeSnippetMember Parent { get { return parent; } set { parent = value; } }
        public bool ShowDescriptions { get { return showDescriptions; } set { showDescriptions = value; } }
        public string EditField { get { return editField; } set { editField = value; } }
        public ImageList Images { get { return images; } set { images = value; } }
        public int SelIndex { get { return selIndex; } set { selIndex = value; } }

        public new ICodeSnippetMember this[int index]
        {
            get { return base[index] as ICodeSnippetMember; }
        }

        public virtual string GetDescription(int index) { return string.Empty; }
        public virtual string GetName(int index) { return GetText(index); }
        public virtual string GetText(int index) { return Convert.ToString(base[index]); }
        public virtual void OnClosePopup(object sender, ClosingEventArgs e) { }
    }
}
