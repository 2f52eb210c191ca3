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
				Reparse();
			}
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
			ArrayList names = new ArrayList();
			try
			{
				IntelliSense.ICodeCompletionCollection found = sqlParser.CompletionRepository.GetCodeCompletions(
					word.Length == 0 ? "*" : word + "*", IntelliSense.CompletionType.AllValidObjects, true);
				if (found != null)
					foreach (IntelliSense.ICodeCompletion cc in found)
						if (cc != null && !names.Contains(cc.DisplayText))
							names.Add(cc.DisplayText);
			}
			catch (Exception ex)
			{
				Utils.Tracer.WriteException(ex);
			}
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
