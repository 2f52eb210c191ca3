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
	internal class TextEditor : SyntaxEdit, ITextEditor, IClipboardUser, Debugging.IBreakpointMarkers
	{
		#region Fields

		private IDocument document;
		private ICodeSyntaxParser parser;
		private string helpKeyword = string.Empty;
		private readonly Timer reparseTimer;
		private ListBox completionList;
		private IntelliSense.SnippetsProvider templates;
		private Label parameterInfo;
		private CodeNavigationBarControl navigationBar;
		private readonly EventHandler optionsChanged;

		#endregion

		public TextEditor()
		{
			reparseTimer = new Timer();
			reparseTimer.Interval = 500;
			reparseTimer.Tick += new EventHandler(OnReparseTimer);
			optionsChanged = new EventHandler(OnOptionsChanged);
			ServiceManager.Options.OptionsChanged += optionsChanged;
			ApplyOptions();
		}

		/// <summary>
		/// The Text Editor options: line numbers, the font of plain text and the colours and
		/// styles of the elements the lexer's styles are named after.
		/// </summary>
		private void ApplyOptions()
		{
			OptionService options = ServiceManager.Options as OptionService;
			if (options == null)
				return;
			ShowLineNumbers = options.ShowLineNumbers;
			TextElement plain = (TextElement)options.FontColorsOptions["Plain Text"];
			Font = new Font(plain.FontName, plain.FontSize);
			ForeColor = plain.ForeColor;
			BackColor = plain.BackColor;
			foreach (ILexStyle style in SqlSyntaxScheme.Instance.TokenStyles.Values)
			{
				object element = options.FontColorsOptions[style.Name];
				if (element == null)
					continue;
				style.ForeColor = ((TextElement)element).ForeColor;
				style.FontStyle = ((TextElement)element).ItemFontStyle;
			}
			Recolour();
		}

		private void OnOptionsChanged(object sender, EventArgs e)
		{
			ApplyOptions();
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

		/// <summary>
		/// Lists the code templates of the document's provider at the caret (Insert Template);
		/// the chosen one is inserted.
		/// </summary>
		public void ShowTemplates()
		{
			IConnectable connectable = document as IConnectable;
			if (connectable == null || ReadOnly)
				return;
			ShowTemplates(new IntelliSense.SnippetsProvider(null, connectable.Provider));
		}

		private void ShowTemplates(IntelliSense.SnippetsProvider provider)
		{
			ArrayList names = new ArrayList();
			for (int i = 0; i < provider.Count; i++)
				names.Add(provider.GetText(i));
			ShowList(names);
			templates = names.Count == 0 ? null : provider;
		}

		/// <summary>
		/// Closes the template list with its selection: the provider inserts a template or
		/// reopens on the group chosen.
		/// </summary>
		private void CommitTemplate()
		{
			IntelliSense.SnippetsProvider provider = templates;
			provider.SelIndex = completionList.SelectedIndex;
			HideCompletionList();
			ClosingEventArgs e = new ClosingEventArgs(true, provider);
			provider.OnClosePopup(this, e);
			if (e.Handled && e.Provider is IntelliSense.SnippetsProvider)
				ShowTemplates((IntelliSense.SnippetsProvider)e.Provider);
			else if (!e.Handled && e.Provider is IList && e.Provider.SelIndex >= 0)
				InsertCodeSnippet(((IList)e.Provider)[e.Provider.SelIndex] as ICodeSnippet);
			Focus();
		}

		#endregion

		#region IClipboardUser

		// Cut, Copy and Paste themselves are the text box's own.
		public bool CanCopy
		{
			get { return SelectionLength > 0; }
		}

		public bool CanCut
		{
			get { return !ReadOnly && SelectionLength > 0; }
		}

		bool IClipboardUser.CanPaste
		{
			get { return !ReadOnly && Clipboard.ContainsText(); }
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
			// Tab inserts the tab size in spaces unless the options keep tabs.
			OptionService options = ServiceManager.Options as OptionService;
			if (e.KeyCode == Keys.Tab && e.Modifiers == Keys.None && options != null && !options.KeepTabs)
			{
				SelectedText = new string(' ', Math.Max(1, options.TabSize));
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			if (e.KeyCode == Keys.Escape && parameterInfo != null && parameterInfo.Visible)
			{
				HideParameterInfo();
				e.Handled = true;
				return;
			}
			if (e.Control && e.Shift && e.KeyCode == Keys.Space)
			{
				ShowParameterInfo();
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			if (e.KeyCode == Keys.F1 && e.Modifiers == Keys.None && ShowDynamicHelp(true))
			{
				e.Handled = true;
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
		/// Lists the names that may follow at the caret, as the completion contexts of the parser
		/// (Contexts.xml) say: their keywords and the names declared in the text, then the objects
		/// of the kinds they allow from the completion repository (built-in functions and the
		/// connection's databases, tables, views, routines and columns).
		/// </summary>
		public void ShowCompletionList()
		{
			SqlSyntaxParser sqlParser = parser as SqlSyntaxParser;
			HideCompletionList();
			if (sqlParser == null)
				return;
			Reparse();
			int wordStart = GetWordStart();
			string word = Text.Substring(wordStart, SelectionStart - wordStart);
			ArrayList names = new ArrayList();
			try
			{
				// the contexts see the text up to the word being typed, which is the filter
				IntelliSense.CompletionListMembers members = new IntelliSense.CompletionListMembers();
				IntelliSense.CodeCompletionInfo info;
				string name;
				long types = sqlParser.CodeCompletion(CharIndexToPoint(wordStart),
					new IntelliSense.CodeCompletionArgs(IntelliSense.CodeCompletionType.ListMember, '\0'), members, out info, out name);
				for (int i = 0; i < members.Count; i++)
					AddName(names, members[i].DisplayText, word);
				if (types != 0)
					AddObjects(sqlParser, name, types, word, names);
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
			}
			names.Sort(StringComparer.OrdinalIgnoreCase);
			ShowList(names);
		}

		/// <summary>
		/// Shows names in the list under the caret, the first selected; nothing when empty.
		/// </summary>
		private void ShowList(ArrayList names)
		{
			HideCompletionList();
			if (names.Count == 0)
				return;
			if (completionList == null)
			{
				completionList = new ListBox();
				completionList.Size = new Size(220, 140);
				completionList.DoubleClick += new EventHandler(OnCompletionDoubleClick);
				Controls.Add(completionList);
			}
			completionList.Items.Clear();
			foreach (string item in names)
				completionList.Items.Add(item);
			completionList.SelectedIndex = 0;
			Point caret = GetPositionFromCharIndex(SelectionStart);
			completionList.Location = new Point(Math.Max(0, Math.Min(caret.X, ClientSize.Width - completionList.Width)), caret.Y + Font.Height + 2);
			completionList.Visible = true;
			completionList.BringToFront();
		}

		/// <summary>
		/// Adds the objects of the given kinds: the members of the object called name ("o" of
		/// "o.", a database or table), else those whose names start with word; unqualified names
		/// are those of the connection's database, other databases by name.
		/// </summary>
		private static void AddObjects(SqlSyntaxParser sqlParser, string name, long types, string word, ArrayList names)
		{
			IDbCompletionRepository repository = sqlParser.CompletionRepository as IDbCompletionRepository;
			string database = repository == null || repository.CodeCompletionProvider == null ? null :
				repository.CodeCompletionProvider.CurrentDatabase;
			bool hasDatabase = database != null && database.Length > 0;
			ArrayList queries = new ArrayList();
			if (name.Length > 0)
				queries.Add(new object[] { name, types, false });
			else
			{
				// columns are those of the statement's tables, which the contexts add
				types &= ~(long)(IntelliSense.CodeCompletionType.Column | IntelliSense.CodeCompletionType.Member);
				long objects = (long)(IntelliSense.CodeCompletionType.Table | IntelliSense.CodeCompletionType.View |
					IntelliSense.CodeCompletionType.StoredProcedure | IntelliSense.CodeCompletionType.UserDefinedFunction);
				long databaseKind = (long)IntelliSense.CodeCompletionType.Database;
				if ((types & objects) != 0 && hasDatabase)
				{
					// the search walks down from the database, so its kind is part of the query
					queries.Add(new object[] { database + "." + word + "*", (types & objects) | databaseKind, true });
					types &= ~objects;
				}
				if ((types & databaseKind) != 0)
				{
					queries.Add(new object[] { word + "*", databaseKind, true });
					types &= ~databaseKind;
				}
				if (types != 0)
					queries.Add(new object[] { word + "*", types, true });
			}
			foreach (object[] query in queries)
			{
				IntelliSense.ICodeCompletionCollection found = sqlParser.CompletionRepository.GetCodeCompletions(
					(string)query[0], (long)query[1], (bool)query[2]);
				if (found != null)
					foreach (IntelliSense.ICodeCompletion cc in found)
						if (cc != null)
							AddName(names, cc.DisplayText, word);
			}
		}

		private static void AddName(ArrayList names, string text, string word)
		{
			if (text != null && text.Length > 0 && text.StartsWith(word, StringComparison.OrdinalIgnoreCase) && !names.Contains(text))
				names.Add(text);
		}

		/// <summary>
		/// Index where the word before the caret starts.
		/// </summary>
		private int GetWordStart()
		{
			return GetWordStart(SelectionStart);
		}

		/// <summary>
		/// Index where the word that ends at end starts.
		/// </summary>
		private int GetWordStart(int end)
		{
			string text = Text;
			int start = Math.Min(end, text.Length);
			while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_' || text[start - 1] == '$' || text[start - 1] == '@'))
				start--;
			return start;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			// a list shown for a word goes when the word ends, and lists the names that fit it as it changes
			if (completionList != null && completionList.Visible && !char.IsLetterOrDigit(e.KeyChar) &&
				e.KeyChar != '_' && e.KeyChar != '$' && e.KeyChar != '\b')
				HideCompletionList();
			else if (completionList != null && completionList.Visible && templates == null)
				BeginInvokeShow(new MethodInvoker(ShowCompletionList));
			// as the IntelliSense options say: the call's parameters appear when its bracket is
			// typed (and go when it is closed), the members of a name when its dot is typed
			OptionService options = ServiceManager.Options as OptionService;
			if (e.KeyChar == '(' && (options == null || options.ShowParameterInfo))
				BeginInvokeShow(new MethodInvoker(ShowParameterInfo));
			else if (e.KeyChar == ')' || e.KeyChar == ';')
				HideParameterInfo();
			else if (e.KeyChar == '.' && (options == null || options.AutoListMembers) && IsAfterName())
				BeginInvokeShow(new MethodInvoker(ShowCompletionList));
		}

		/// <summary>
		/// Whether the caret follows a name (not a number).
		/// </summary>
		private bool IsAfterName()
		{
			int end = Math.Min(SelectionStart, TextLength);
			if (end == 0)
				return false;
			char last = Text[end - 1];
			if (last == '`')
				return true;
			int start = GetWordStart(end);
			return start < end && !char.IsDigit(Text[start]);
		}

		private void BeginInvokeShow(MethodInvoker show)
		{
			if (IsHandleCreated)
				BeginInvoke(show);
		}

		/// <summary>
		/// Shows the parameters of the innermost call open at the caret (a built-in function or a
		/// routine of the connection), the calls found by the completion contexts of the parser.
		/// </summary>
		public void ShowParameterInfo()
		{
			SqlSyntaxParser sqlParser = parser as SqlSyntaxParser;
			if (sqlParser == null)
				return;
			Reparse();
			string text = null;
			try
			{
				IntelliSense.CodeCompletionInfo info;
				string name;
				sqlParser.CodeCompletion(Position, new IntelliSense.CodeCompletionArgs(IntelliSense.CodeCompletionType.ParameterInfo, '('),
					new IntelliSense.CompletionListMembers(), out info, out name);
				if (info.Methods != null && info.Methods.Length > 0)
					text = GetParameterText(sqlParser, info.Methods[0].Method);
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
			}
			ShowTip(text);
		}

		/// <summary>
		/// Shows text in the tip under the caret; hides the tip for null.
		/// </summary>
		private void ShowTip(string text)
		{
			if (text == null)
			{
				HideParameterInfo();
				return;
			}
			if (parameterInfo == null)
			{
				parameterInfo = new Label();
				parameterInfo.AutoSize = true;
				parameterInfo.BorderStyle = BorderStyle.FixedSingle;
				parameterInfo.BackColor = SystemColors.Info;
				parameterInfo.ForeColor = SystemColors.InfoText;
				Controls.Add(parameterInfo);
			}
			parameterInfo.Text = text;
			Point caret = GetPositionFromCharIndex(SelectionStart);
			parameterInfo.Location = new Point(Math.Max(0, Math.Min(caret.X, ClientSize.Width - parameterInfo.Width)), caret.Y + Font.Height + 2);
			parameterInfo.Visible = true;
			parameterInfo.BringToFront();
		}

		/// <summary>
		/// "NAME(parameters)" of the function or routine called method: a built-in function or a
		/// function/procedure of the connection; null when none is known.
		/// </summary>
		private static string GetParameterText(SqlSyntaxParser sqlParser, string method)
		{
			long routines = (long)(IntelliSense.CodeCompletionType.Function | IntelliSense.CodeCompletionType.StoredProcedure |
				IntelliSense.CodeCompletionType.UserDefinedFunction);
			IntelliSense.ICodeCompletionCollection found = sqlParser.CompletionRepository.GetCodeCompletions(method, routines, false);
			if (found != null)
				foreach (IntelliSense.ICodeCompletion cc in found)
				{
					CodeCompletion completion = cc as CodeCompletion;
					if (completion != null && string.Compare(completion.Name, SqlSyntaxScheme.GetName(method), true) == 0 &&
						(completion.Parameters != null || (completion.Type & routines) != 0))
						return completion.DisplayText + completion.ParamText;
				}
			// a routine of the connection: its parameters are read from the server
			IDbCompletionRepository repository = sqlParser.CompletionRepository as IDbCompletionRepository;
			IDbCompletionProvider provider = repository == null ? null : repository.CodeCompletionProvider;
			if (provider == null)
				return null;
			string fullName = method.IndexOf('.') < 0 && provider.CurrentDatabase != null ? provider.CurrentDatabase + "." + method : method;
			if (provider.SearchCompletion(fullName, routines) == null)
				return null;
			IntelliSense.ICodeCompletionCollection parameters = provider.GetParameterInfo(fullName);
			StringBuilder result = new StringBuilder(method + "(");
			for (int i = 0; parameters != null && i < parameters.Count; i++)
			{
				CodeCompletion parameter = parameters[i] as CodeCompletion;
				if (i > 0)
					result.Append(", ");
				result.Append(parameter == null ? ((IntelliSense.ICodeCompletion)parameters[i]).DisplayText :
					(parameter.DisplayText + " " + parameter.DataType).Trim());
			}
			return result.Append(")").ToString();
		}

		/// <summary>
		/// Shows what the name at the caret is (Quick Info): the parameters of a function or
		/// routine, else the full name of the database, table or view of the connection it names.
		/// </summary>
		public void ShowQuickInfo()
		{
			SqlSyntaxParser sqlParser = parser as SqlSyntaxParser;
			if (sqlParser == null)
				return;
			string text = Text;
			int end = Math.Min(SelectionStart, text.Length);
			while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_' || text[end] == '$'))
				end++;
			int start = end;
			while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_' || text[start - 1] == '$' || text[start - 1] == '.'))
				start--;
			string name = text.Substring(start, end - start).Trim('.');
			string info = null;
			try
			{
				if (name.Length > 0)
					info = GetParameterText(sqlParser, name) ?? GetObjectText(sqlParser, name);
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
			}
			ShowTip(info);
		}

		private static string GetObjectText(SqlSyntaxParser sqlParser, string name)
		{
			IDbCompletionRepository repository = sqlParser.CompletionRepository as IDbCompletionRepository;
			IDbCompletionProvider provider = repository == null ? null : repository.CodeCompletionProvider;
			if (provider == null)
				return null;
			long kinds = (long)(IntelliSense.CodeCompletionType.Database | IntelliSense.CodeCompletionType.Table |
				IntelliSense.CodeCompletionType.View);
			IntelliSense.ICodeCompletion found = null;
			if (name.IndexOf('.') < 0 && provider.CurrentDatabase != null && provider.CurrentDatabase.Length > 0)
				found = provider.SearchCompletion(provider.CurrentDatabase + "." + name, kinds);
			if (found == null)
				found = provider.SearchCompletion(name, kinds);
			CodeCompletion completion = found as CodeCompletion;
			return completion != null ? completion.FullName : found == null ? null : found.DisplayText;
		}

		/// <summary>
		/// Completes the word at the caret when one name of the list fits it, else shows the list.
		/// </summary>
		public void CompleteWord()
		{
			ShowCompletionList();
			if (completionList != null && completionList.Visible && completionList.Items.Count == 1)
				CommitCompletion();
		}

		private void HideParameterInfo()
		{
			if (parameterInfo != null)
				parameterInfo.Visible = false;
		}

		private void OnCompletionDoubleClick(object sender, EventArgs e)
		{
			CommitCompletion();
		}

		private void CommitCompletion()
		{
			if (completionList == null || completionList.SelectedItem == null)
				return;
			if (templates != null)
			{
				CommitTemplate();
				return;
			}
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
			templates = null;
		}

		#endregion

		#region Dynamic help

		private string dynamicHelpWord;

		/// <summary>
		/// While dynamic help is enabled and its window shown, the word at the caret of the active
		/// document shows its help there.
		/// </summary>
		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);
			IToolWindow window = ServiceManager.Windows.FindToolWindow(Utils.ConfigRes.DynamicHelpWindowId);
			if (window != null && window.Visible && document != null && ServiceManager.Documents.ActiveDocument == document &&
				(bool)ServiceManager.Options.GetValue("DynamicHelpEnabled") && ShowDynamicHelp(false))
				Focus();
		}

		/// <summary>
		/// Shows the connection's help for the word at the caret in the Dynamic Help window: the
		/// word's own topic, else the first of its keyword (again only when the word is new);
		/// false when there is none.
		/// </summary>
		public bool ShowDynamicHelp(bool always)
		{
			IConnectable connectable = document as IConnectable;
			IDataConnectionSupport support = connectable == null ? null : connectable.ConnectionSupport;
			if (support == null || !support.IsOpen)
				return false;
			string word = GetCurrentWord();
			if (word.Length == 0 || (!always && word == dynamicHelpWord))
				return false;
			dynamicHelpWord = word;
			try
			{
				IDatabaseHelpService help = (IDatabaseHelpService)support.Factory.CreateObject("DynamicHelpService");
				help.UpdateHelp(support);
				IList topics = help.GetHelpTopics(word, null);
				if (topics.Count == 0 || ((HelpTopic)topics[0]).TopicId == ulong.MaxValue)
					return false;
				// the topic of the word itself comes before the others of its keyword
				HelpTopic topic = (HelpTopic)topics[0];
				foreach (HelpTopic other in topics)
					if (string.Compare(other.Name, word, true) == 0)
						topic = other;
				help.ShowDatabaseHelpWindow(topic);
				return true;
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
				return false;
			}
		}

		#endregion

		#region IBreakpointMarkers

		/// <summary>
		/// The back colour of an element of the Fonts and Colors options ("Breakpoint",
		/// "CurrentStatement").
		/// </summary>
		private static Color MarkerColor(string element)
		{
			OptionService options = ServiceManager.Options as OptionService;
			object marker = options == null || options.FontColorsOptions == null ? null : options.FontColorsOptions[element];
			return marker is TextElement ? ((TextElement)marker).BackColor : Color.DarkRed;
		}

		public void SetBreakpointLines(int[] lines)
		{
			ClearLineStyles();
			foreach (int line in lines)
				SetLineStyle(line, MarkerColor("Breakpoint"));
		}

		public void SetCurrentStatement(Rectangle range)
		{
			SetRangeStyle(range, MarkerColor("CurrentStatement"));
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				reparseTimer.Dispose();
				ServiceManager.Options.OptionsChanged -= optionsChanged;
			}
			base.Dispose(disposing);
		}
	}
}
