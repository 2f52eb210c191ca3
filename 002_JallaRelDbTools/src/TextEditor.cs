using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QWhale.Editor;
using QWhale.Syntax;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The editor control of text and SQL documents: a syntax editor whose text is coloured and
	/// parsed by its parser (reparsed shortly after each change), with code snippets and a
	/// completion list (Ctrl+Space) filled from the parser.
	/// </summary>
	internal class TextEditor : SyntaxEdit, ITextEditor
	{
		#region Fields

		private IDocument document;
		private ICodeSyntaxParser parser;
		private string helpKeyword = string.Empty;
		private readonly Timer reparseTimer;
		private ListBox completionList;
		private CodeNavigationBarControl navigationBar;

		#endregion

		public TextEditor()
		{
			reparseTimer = new Timer();
			reparseTimer.Interval = 500;
			reparseTimer.Tick += new EventHandler(OnReparseTimer);
		}

		#region ITextEditor

		public IDocument Document
		{
			get { return document; }
			set { document = value; }
		}

		public ICodeSyntaxParser Parser
		{
			get { return parser; }
			set
			{
				parser = value;
				Lexer = value;
				if (navigationBar != null)
				{
					navigationBar.Dispose();
					navigationBar = null;
				}
				if (value is SqlSyntaxParser)
				{
					navigationBar = new CodeNavigationBarControl(this, new CodeNavigationBar((SqlSyntaxParser)value));
					PlaceNavigationBar();
				}
				Reparse();
			}
		}

		/// <summary>
		/// The code navigation bar shown above the editor (SQL editors only).
		/// </summary>
		public CodeNavigationBarControl NavigationBar
		{
			get { return navigationBar; }
		}

		/// <summary>
		/// The navigation bar sits in the editor's parent, docked above it.
		/// </summary>
		private void PlaceNavigationBar()
		{
			if (navigationBar == null || Parent == null || navigationBar.Parent == Parent)
				return;
			Parent.Controls.Add(navigationBar);
			Parent.Controls.SetChildIndex(navigationBar, Parent.Controls.GetChildIndex(this) + 1);
			navigationBar.Visible = Visible;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			PlaceNavigationBar();
		}

		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}

		public bool IsEmpty
		{
			get { return Text.Length == 0; }
		}

		public Point CaretPosition
		{
			get { return Position; }
			set { Position = value; }
		}

		public Rectangle Selection
		{
			get { return SelectionRect; }
			set { SelectionRect = value; }
		}

		public void Append(string text)
		{
			SelectionStart = Text.Length;
			SelectionLength = 0;
			SelectedText = text;
		}

		public int GetProperty(TextEditorProperty property)
		{
			switch (property)
			{
				case TextEditorProperty.LineCount:
					return LinesCount;
				case TextEditorProperty.CaretLine:
					return Position.Y;
				case TextEditorProperty.CaretColumn:
					return Position.X;
				default:
					return Text.Length;
			}
		}

		/// <summary>
		/// Inserts the code of a snippet at the caret; literals ($id$) take their default values
		/// and $end$/$selected$ marks are dropped.
		/// </summary>
		public void InsertCodeSnippet(ICodeSnippet snippet)
		{
			// template nodes read only the header of their file; the code is read on first use
			CodeTemplates.CodeTemplate template = snippet as CodeTemplates.CodeTemplate;
			if (template != null)
				template.Load(false);
			if (snippet == null || snippet.Code == null || ReadOnly)
				return;
			string delimiter = snippet.Code.Delimiter;
			if (delimiter == null || delimiter.Length == 0)
				delimiter = SyntaxConsts.DefaultSnippetDelimiter;
			string selected = SelectedText;
			StringBuilder code = new StringBuilder(snippet.Code.Code ?? string.Empty);
			if (snippet.Declarations != null)
				for (int i = 0; i < snippet.Declarations.Count; i++)
				{
					ICodeSnippetLiterals literals = snippet.Declarations[i].Literals;
					for (int j = 0; literals != null && j < literals.Count; j++)
					{
						ICodeSnippetLiteral literal = literals[j];
						if (literal.ID != null)
							code.Replace(delimiter + literal.ID + delimiter, literal.Default ?? literal.ID);
					}
				}
			code.Replace(delimiter + "selected" + delimiter, selected);
			code.Replace(delimiter + "end" + delimiter, string.Empty);
			SelectedText = code.ToString().Replace("\r\n", "\n");
		}

		/// <summary>
		/// Replaces the word before the caret by the code template whose shortcut it is (Tab
		/// after a shortcut); false when no template of the document's provider has it.
		/// </summary>
		public bool ExpandTemplate()
		{
			if (ReadOnly || SelectionLength > 0)
				return false;
			int end = SelectionStart;
			int start = end;
			while (start > 0 && (char.IsLetterOrDigit(Text[start - 1]) || Text[start - 1] == '_'))
				start--;
			if (start == end)
				return false;
			IConnectable connectable = document as IConnectable;
			ICodeTemplateManager manager = ServiceManager.GetService(typeof(ICodeTemplateManager)) as ICodeTemplateManager;
			if (connectable == null || manager == null)
				return false;
			IHierarchy templates = manager[connectable.Provider];
			CodeTemplates.CodeTemplateNode found = templates == null ? null : FindTemplate(templates, null, Text.Substring(start, end - start));
			if (found == null || found.Template == null)
				return false;
			Select(start, end - start);
			InsertCodeSnippet(found.Template);
			return true;
		}

		private static CodeTemplates.CodeTemplateNode FindTemplate(IHierarchy templates, INode parent, string shortcut)
		{
			foreach (INode node in templates.GetChildren(parent))
			{
				CodeTemplates.CodeTemplateNode template = node as CodeTemplates.CodeTemplateNode;
				if (template != null && string.Compare(template.Shortcut, shortcut, true) == 0)
					return template;
				if (template == null && node is CodeTemplates.CodeTemplateCollection)
				{
					template = FindTemplate(templates, node, shortcut);
					if (template != null)
						return template;
				}
			}
			return null;
		}

		#endregion

		#region Parsing

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (parser != null)
			{
				reparseTimer.Stop();
				reparseTimer.Start();
			}
		}

		protected override void OnTextSet()
		{
			Reparse();
		}

		private void OnReparseTimer(object sender, EventArgs e)
		{
			reparseTimer.Stop();
			Reparse();
		}

		/// <summary>
		/// Gives the parser the current text and parses it again.
		/// </summary>
		public void Reparse()
		{
			if (parser == null)
				return;
			parser.Strings = new StringList(Text);
			parser.ReparseText();
		}

		#endregion

		#region Completion list

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (completionList != null && completionList.Visible)
			{
				if (e.KeyCode == Keys.Escape)
				{
					HideCompletionList();
					e.Handled = true;
					return;
				}
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
				{
					CommitCompletion();
					e.Handled = true;
					e.SuppressKeyPress = true;
					return;
				}
				if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
				{
					int index = completionList.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
					if (index >= 0 && index < completionList.Items.Count)
						completionList.SelectedIndex = index;
					e.Handled = true;
					return;
				}
			}
			if (e.KeyCode == Keys.Tab && !e.Control && !e.Shift && ExpandTemplate())
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			if (e.Control && e.KeyCode == Keys.Space)
			{
				ShowCompletionList();
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Lists the names that may follow the word at the caret: names declared in the text,
		/// the objects of the connection and keywords.
		/// </summary>
		public void ShowCompletionList()
		{
			SqlSyntaxParser sqlParser = parser as SqlSyntaxParser;
			if (sqlParser == null)
				return;
			Reparse();
			string word = GetCurrentWord();
			bool keywords;
			long types = GetCompletionTypes(SelectionStart - word.Length, out keywords);
			ArrayList names = new ArrayList();
			try
			{
				ArrayList patterns = new ArrayList();
				IDbCompletionRepository repository = sqlParser.CompletionRepository as IDbCompletionRepository;
				string database = repository == null || repository.CodeCompletionProvider == null ? null :
					repository.CodeCompletionProvider.CurrentDatabase;
				long objects = (long)(IntelliSense.CodeCompletionType.Table | IntelliSense.CodeCompletionType.View |
					IntelliSense.CodeCompletionType.StoredProcedure);
				string qualifier = GetQualifier(SelectionStart - word.Length);
				if (qualifier != null)
				{
					// after "name." the members of the table (or alias) or database called so
					long members = IntelliSense.CompletionType.AllValidObjects & ~IntelliSense.CompletionType.Keyword;
					string table = ResolveAlias(qualifier);
					if (database != null && database.Length > 0 && table.IndexOf('.') < 0)
						AddMembers(sqlParser, database + "." + table, members, word, names);
					AddMembers(sqlParser, table, members, word, names);
				}
				else if (!keywords && (types & objects) != 0 && word.IndexOf('.') < 0 && database != null && database.Length > 0)
				{
					// unqualified names are those of the connection's database; other databases by name
					patterns.Add(new object[] { database + "." + word + "*", types | (long)IntelliSense.CodeCompletionType.Database });
					patterns.Add(new object[] { word + "*", (long)IntelliSense.CodeCompletionType.Database });
				}
				else
					patterns.Add(new object[] { word.Length == 0 ? "*" : word + "*", types });
				foreach (object[] pattern in patterns)
				{
					IntelliSense.ICodeCompletionCollection found = sqlParser.CompletionRepository.GetCodeCompletions(
						(string)pattern[0], (long)pattern[1], true);
					if (found != null)
						foreach (IntelliSense.ICodeCompletion cc in found)
							if (cc != null && !names.Contains(cc.DisplayText))
								names.Add(cc.DisplayText);
				}
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
			}
			if (keywords)
				foreach (DictionaryEntry entry in SqlKeywords.Keywords)
				{
					string keyword = (string)entry.Key;
					if (keyword.StartsWith(word, StringComparison.OrdinalIgnoreCase) && !names.Contains(keyword))
						names.Add(keyword);
				}
			if (names.Count == 0)
				return;
			names.Sort(StringComparer.OrdinalIgnoreCase);
			if (completionList == null)
			{
				completionList = new ListBox();
				completionList.Size = new Size(220, 140);
				completionList.DoubleClick += new EventHandler(OnCompletionDoubleClick);
				Controls.Add(completionList);
			}
			completionList.Items.Clear();
			foreach (string name in names)
				completionList.Items.Add(name);
			completionList.SelectedIndex = 0;
			Point caret = GetPositionFromCharIndex(SelectionStart);
			completionList.Location = new Point(caret.X, caret.Y + Font.Height + 2);
			completionList.Visible = true;
			completionList.BringToFront();
		}

		/// <summary>
		/// The kinds of names that fit before position: after FROM, JOIN, INTO, UPDATE or TABLE
		/// the tables and views (and databases), after CALL the procedures, after a dot the
		/// members of the name before it; elsewhere every name and the keywords.
		/// </summary>
		private long GetCompletionTypes(int position, out bool keywords)
		{
			keywords = false;
			string text = Text;
			int end = Math.Min(position, text.Length);
			if (end > 0 && text[end - 1] == '.')
				return IntelliSense.CompletionType.AllValidObjects & ~IntelliSense.CompletionType.Keyword;
			while (end > 0 && char.IsWhiteSpace(text[end - 1]))
				end--;
			int start = end;
			while (start > 0 && (char.IsLetter(text[start - 1]) || text[start - 1] == '_'))
				start--;
			switch (text.Substring(start, end - start).ToUpperInvariant())
			{
				case "FROM":
				case "JOIN":
				case "INTO":
				case "UPDATE":
				case "TABLE":
				case "DESCRIBE":
				case "DESC":
					return (long)(IntelliSense.CodeCompletionType.Table | IntelliSense.CodeCompletionType.View | IntelliSense.CodeCompletionType.Database);
				case "CALL":
					return (long)(IntelliSense.CodeCompletionType.StoredProcedure | IntelliSense.CodeCompletionType.Database);
			}
			keywords = true;
			return IntelliSense.CompletionType.AllValidObjects;
		}

		/// <summary>
		/// Adds the members (columns of a table, tables of a database) of the object called owner
		/// that start with word; they are read from the server on first use.
		/// </summary>
		private static void AddMembers(SqlSyntaxParser sqlParser, string owner, long types, string word, ArrayList names)
		{
			IntelliSense.ICodeCompletionCollection found = sqlParser.CompletionRepository.GetCodeCompletions(owner, types, false);
			if (found == null)
				return;
			foreach (IntelliSense.ICodeCompletion cc in found)
				if (cc != null && cc.DisplayText.StartsWith(word, StringComparison.OrdinalIgnoreCase) && !names.Contains(cc.DisplayText))
					names.Add(cc.DisplayText);
		}

		/// <summary>
		/// The name before the dot that ends at position ("c" of "c.na"), or null.
		/// </summary>
		private string GetQualifier(int position)
		{
			string text = Text;
			int end = Math.Min(position, text.Length);
			if (end < 2 || text[end - 1] != '.')
				return null;
			int start = end - 1;
			while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_' || text[start - 1] == '$' || text[start - 1] == '.'))
				start--;
			string name = text.Substring(start, end - 1 - start).Trim('.');
			return name.Length == 0 ? null : name;
		}

		/// <summary>
		/// The table an alias of the text stands for ("customers" for "FROM customers c"), or the
		/// name itself.
		/// </summary>
		private string ResolveAlias(string name)
		{
			if (name.IndexOf('.') >= 0)
				return name;
			System.Text.RegularExpressions.Regex alias = new System.Text.RegularExpressions.Regex(
				@"([A-Za-z_][\w$]*(?:\.[A-Za-z_][\w$]*)?)\s+(?:AS\s+)?" + System.Text.RegularExpressions.Regex.Escape(name) + @"\b",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			foreach (System.Text.RegularExpressions.Match match in alias.Matches(Text))
			{
				string table = match.Groups[1].Value;
				if (!SqlKeywords.Keywords.ContainsKey(table.ToUpperInvariant()) && string.Compare(table, name, true) != 0)
					return table;
			}
			return name;
		}

		private void OnCompletionDoubleClick(object sender, EventArgs e)
		{
			CommitCompletion();
		}

		private void CommitCompletion()
		{
			if (completionList == null || completionList.SelectedItem == null)
				return;
			string text = (string)completionList.SelectedItem;
			string word = GetCurrentWord();
			int end = SelectionStart;
			while (end < Text.Length && (char.IsLetterOrDigit(Text[end]) || Text[end] == '_' || Text[end] == '$' || Text[end] == '@'))
				end++;
			int start = end - word.Length;
			Select(Math.Max(0, start), word.Length);
			SelectedText = text;
			HideCompletionList();
			Focus();
		}

		private void HideCompletionList()
		{
			if (completionList != null)
				completionList.Visible = false;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				reparseTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
