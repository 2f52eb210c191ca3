// Stand-in for the QWhale syntax editor control (QWhale.Editor.SyntaxEdit), built on a plain
// Windows Forms RichTextBox: text, lines, caret as (column, line), selection, undo/redo and
// colouring of the text by the styles of an ILexer.
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QWhale.Syntax;

namespace QWhale.Editor
{
    public partial class SyntaxEdit : RichTextBox
    {
        private ILexer lexer;
        private bool colouring;
        private bool settingText;
        private readonly Stack undoStack = new Stack();
        private readonly Stack redoStack = new Stack();
        private string lastText = string.Empty;
        private readonly Timer colourTimer;
        private bool modified;
        private Color defaultForeColor = SystemColors.WindowText;
        private readonly Hashtable lineStyles = new Hashtable();
        private Rectangle rangeStyle = Rectangle.Empty;
        private Color rangeBackColor;
        private readonly object document;

        /// <summary>Colouring of very large texts is skipped to keep the editor responsive.</summary>
        public const int MaxColouredLength = 200000;

        /// <summary>Hash codes of the fonts the editor gives its text.</summary>
        private static readonly Hashtable editorFonts = new Hashtable();

        static SyntaxEdit()
        {
            // Mono's text box measures the lines of a font from the line start once one line in that
            // font (any text box's) measured otherwise as a whole than character by character, as a
            // tab inside a line does; there it counts every tab twice, and the words behind a tab's
            // first word stand a tab width too far right. The editor's fonts are kept out of that.
            FieldInfo kerning = typeof(TextBoxBase).Assembly.GetType("System.Windows.Forms.Line").GetField("kerning_fonts", BindingFlags.NonPublic | BindingFlags.Static);
            kerning.SetValue(null, new KerningFonts((Hashtable)kerning.GetValue(null)));
            // It measures a letter alone with GenericTypographic's flags set anew, without its
            // FitBlackBox: the ink of a letter past its step (an underscore, a bold W) was counted,
            // and the run after it drawn that much too far right. And Pango draws a run with the
            // font's ligatures and kerning (fi as one letter) where the text box steps letter by
            // letter: they are turned off, as Windows draws the text.
            Type renderer = typeof(TextBoxBase).Assembly.GetType("System.Windows.Forms.TextBoxTextRenderer");
            ((StringFormat)renderer.GetField("sf_nonprinting", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).FormatFlags |= StringFormatFlags.FitBlackBox;
            ((Hashtable)renderer.GetField("measure_cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            FcConfigParseAndLoadFromMemory(FcConfigGetCurrent(), "<fontconfig><match target=\"font\"><edit name=\"fontfeatures\" mode=\"append\"><string>liga off</string><string>kern off</string></edit></match></fontconfig>", true);
            IntPtr fonts;
            GdipNewInstalledFontCollection(out fonts);
            pango_fc_font_map_config_changed(Marshal.ReadIntPtr(fonts, 2 * IntPtr.Size)); // the fonts' Pango font map, made anew
        }

        [DllImport("libfontconfig.so.1")]
        private static extern IntPtr FcConfigGetCurrent();

        [DllImport("libfontconfig.so.1")]
        private static extern bool FcConfigParseAndLoadFromMemory(IntPtr config, string buffer, bool complain);

        [DllImport("gdiplus")]
        private static extern int GdipNewInstalledFontCollection(out IntPtr collection);

        [DllImport("libpangoft2-1.0.so.0")]
        private static extern void pango_fc_font_map_config_changed(IntPtr fontMap);

        private sealed class KerningFonts : Hashtable
        {
            public KerningFonts(Hashtable fonts) : base(fonts)
            {
            }

            public override bool ContainsKey(object key)
            {
                return !editorFonts.ContainsKey(key) && base.ContainsKey(key);
            }

            public override void Add(object key, object value)
            {
                this[key] = value;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            editorFonts[Font.GetHashCode()] = true;
            base.OnFontChanged(e);
        }

        private Font EditorFont(FontStyle style)
        {
            Font font = new Font(Font, style);
            editorFonts[font.GetHashCode()] = true;
            return font;
        }

        public SyntaxEdit()
        {
            AcceptsTab = true;
            WordWrap = false;
            DetectUrls = false;
            HideSelection = false;
            ScrollBars = RichTextBoxScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10f);
            colourTimer = new Timer();
            colourTimer.Interval = 300;
            colourTimer.Tick += new EventHandler(OnColourTimer);
            document = typeof(TextBoxBase).GetField("document", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            document.GetType().GetEvent("CaretMoved", BindingFlags.NonPublic | BindingFlags.Instance).GetAddMethod(true).Invoke(document, new object[] { new EventHandler(OnDocumentCaretMoved) });
        }

        /// <summary>The lexer whose tokens and styles colour the text.</summary>
        public ILexer Lexer
        {
            get { return lexer; }
            set
            {
                lexer = value;
                Recolour();
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                settingText = true;
                try
                {
                    // CR LF is one line end, kept as the LF that Enter puts
                    base.Text = (value ?? string.Empty).Replace("\r\n", "\n");
                    lastText = base.Text;
                    undoStack.Clear();
                    redoStack.Clear();
                }
                finally
                {
                    settingText = false;
                }
                OnTextSet();
                Recolour();
            }
        }

        /// <summary>Called after the whole text was replaced from code.</summary>
        protected virtual void OnTextSet()
        {
        }

        public new bool Modified
        {
            get { return modified; }
            set { modified = value; }
        }

        public int LinesCount
        {
            get { return Math.Max(1, base.Lines.Length); }
        }

        public string GetLine(int index)
        {
            string[] lines = base.Lines;
            return index >= 0 && index < lines.Length ? lines[index] : string.Empty;
        }

        /// <summary>Caret as (column, line).</summary>
        public Point Position
        {
            get { return CharIndexToPoint(SelectionStart); }
            set
            {
                SelectionLength = 0;
                SelectionStart = PointToCharIndex(value);
                ScrollToCaret();
            }
        }

        /// <summary>Character index of a (column, line) point; past the end clamps to the end.</summary>
        public int PointToCharIndex(Point point)
        {
            if (point.Y < 0)
                return 0;
            string text = base.Text;
            int line = 0, index = 0;
            while (line < point.Y)
            {
                int next = text.IndexOf('\n', index);
                if (next < 0)
                    return text.Length;
                index = next + 1;
                line++;
            }
            int end = text.IndexOf('\n', index);
            if (end < 0)
                end = text.Length;
            return Math.Min(index + Math.Max(0, point.X), end);
        }

        public Point CharIndexToPoint(int index)
        {
            string text = base.Text;
            index = Math.Max(0, Math.Min(index, text.Length));
            int line = 0, lineStart = 0;
            for (int i = 0; i < index; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                    lineStart = i + 1;
                }
            }
            return new Point(index - lineStart, line);
        }

        /// <summary>Selection as a rectangle: Location = start (column, line), Width/Height = extent in columns/lines.</summary>
        public Rectangle SelectionRect
        {
            get
            {
                Point start = CharIndexToPoint(SelectionStart);
                Point end = CharIndexToPoint(SelectionStart + SelectionLength);
                return new Rectangle(start.X, start.Y, end.X - start.X, end.Y - start.Y);
            }
            set
            {
                int start = PointToCharIndex(value.Location);
                int end = PointToCharIndex(new Point(value.Right, value.Bottom));
                SelectionStart = Math.Min(start, end);
                SelectionLength = Math.Abs(end - start);
            }
        }

        /// <summary>The word around the caret.</summary>
        public string GetCurrentWord()
        {
            string text = base.Text;
            int pos = Math.Min(SelectionStart, text.Length);
            int start = pos, end = pos;
            while (start > 0 && IsWordChar(text[start - 1]))
                start--;
            while (end < text.Length && IsWordChar(text[end]))
                end++;
            return text.Substring(start, end - start);
        }

        private static bool IsWordChar(char ch)
        {
            return char.IsLetterOrDigit(ch) || ch == '_' || ch == '$' || ch == '@';
        }

        /// <summary>Replaces the text between two (column, line) points.</summary>
        public void ReplaceText(Point start, Point end, string text)
        {
            int s = PointToCharIndex(start);
            int e = PointToCharIndex(end);
            SelectionStart = Math.Min(s, e);
            SelectionLength = Math.Abs(e - s);
            SelectedText = (text ?? string.Empty).Replace("\r\n", "\n");
        }

        public new bool CanUndo { get { return undoStack.Count > 0; } }
        public new bool CanRedo { get { return redoStack.Count > 0; } }

        public new void Undo()
        {
            if (undoStack.Count == 0)
                return;
            object[] state = (object[])undoStack.Pop();
            redoStack.Push(new object[] { base.Text, state[2], state[1] });
            RestoreState(state);
        }

        public new void Redo()
        {
            if (redoStack.Count == 0)
                return;
            object[] state = (object[])redoStack.Pop();
            undoStack.Push(new object[] { base.Text, state[2], state[1] });
            RestoreState(state);
        }

        /// <summary>
        /// Pastes the clipboard's text. The text box pastes rather the RTF it puts on the clipboard with
        /// a copied selection, and that RTF ends in a line end the selection had not: pasted, it stayed
        /// in the text without being shown.
        /// </summary>
        public new void Paste()
        {
            Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
        }

        /// <summary>
        /// Ctrl+Z and Ctrl+Y undo and redo on the editor's own stacks, as Undo and Redo do, not the
        /// text box's; Ctrl+V and Shift+Insert paste as Paste does. Page Up and Page Down move the caret
        /// up or down as many lines as the view shows, as Up and Down move it one line, and put the
        /// selection at the caret or, with Shift, extend it there: the text box moved the caret only as
        /// far as it could scroll (in a short text not at all) and kept the selection.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.Z))
                Undo();
            else if (keyData == (Keys.Control | Keys.Y))
                Redo();
            else if ((keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert)) && !ReadOnly)
                Paste();
            else if ((keyData & ~Keys.Shift) == Keys.PageUp || (keyData & ~Keys.Shift) == Keys.PageDown)
            {
                MethodInfo moveCaret = document.GetType().GetMethod("MoveCaret", BindingFlags.NonPublic | BindingFlags.Instance);
                object[] lineStep = { Enum.Parse(moveCaret.GetParameters()[0].ParameterType, (keyData & ~Keys.Shift) == Keys.PageUp ? "LineUp" : "LineDown") };
                for (int line = ClientSize.Height / Font.Height; line > 0; line--)
                    moveCaret.Invoke(document, lineStep);
                document.GetType().GetMethod("SetSelectionToCaret", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(document, new object[] { (keyData & Keys.Shift) == 0 });
                typeof(TextBoxBase).GetMethod("CaretMoved", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { this, null });
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
            return true;
        }

        /// <summary>
        /// Gives the text back as it was before or after a change (a state: that text, the caret just
        /// after what changed in it, the caret just after it in the other text): the caret where undone
        /// text was, after redone text.
        /// </summary>
        private void RestoreState(object[] state)
        {
            settingText = true;
            try
            {
                base.Text = (string)state[0];
                lastText = base.Text;
                SelectionStart = (int)state[1];
            }
            finally
            {
                settingText = false;
            }
            modified = true;
            base.OnTextChanged(EventArgs.Empty);
            Recolour();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (colouring)
                return;
            if (!settingText)
            {
                if (base.Text != lastText)
                {
                    // the caret stands just after the change; in the text before, the change ended
                    // as far from the text's end
                    undoStack.Push(new object[] { lastText, SelectionStart - base.Text.Length + lastText.Length, SelectionStart });
                    redoStack.Clear();
                    lastText = base.Text;
                    modified = true;
                }
                colourTimer.Stop();
                colourTimer.Start();
            }
            base.OnTextChanged(e);
        }

        private void OnColourTimer(object sender, EventArgs e)
        {
            colourTimer.Stop();
            Recolour();
        }

        /// <summary>Lines (zero based) shown with a back colour; an empty colour removes the line's.</summary>
        public void SetLineStyle(int line, Color backColor)
        {
            if (backColor.IsEmpty)
                lineStyles.Remove(line);
            else
                lineStyles[line] = backColor;
            Recolour();
        }

        public void ClearLineStyles()
        {
            lineStyles.Clear();
            Recolour();
        }

        /// <summary>A range (as SelectionRect) shown with a back colour; an empty range removes it.</summary>
        public void SetRangeStyle(Rectangle range, Color backColor)
        {
            rangeStyle = range;
            rangeBackColor = backColor;
            Recolour();
        }

        /// <summary>Colours every token of the text with its lexer style, then the line and range styles.</summary>
        public void Recolour()
        {
            // formats given before the window exists are given again over all lines when it is
            // made (see below); OnHandleCreated colours then
            if (lexer == null || colouring || !IsHandleCreated)
                return;
            string text = base.Text;
            if (text.Length > MaxColouredLength)
                return;
            colouring = true;
            int selStart = SelectionStart, selLength = SelectionLength;
            try
            {
                SelectAll();
                SelectionBackColor = BackColor;
                int state = 0;
                int offset = 0;
                int lineIndex = 0;
                ArrayList tokens = new ArrayList();
                foreach (string line in text.Split('\n'))
                {
                    string plain = line.TrimEnd('\r');
                    // colour and font line by line, without the line ends: a format over a line end
                    // leaves the text box an empty format behind it, where a click right of the line
                    // puts the caret
                    Select(offset, plain.Length);
                    SelectionColor = defaultForeColor;
                    SelectionFont = Font;
                    tokens.Clear();
                    state = lexer.ParseText(state, plain, tokens);
                    foreach (LexToken token in tokens)
                    {
                        ILexStyle style = lexer.GetStyle(token.Token);
                        if (style == null || style.ForeColor.IsEmpty || token.Length <= 0)
                            continue;
                        Select(offset + token.Start, token.Length);
                        SelectionColor = style.ForeColor;
                        if (style.FontStyle != FontStyle.Regular)
                            SelectionFont = EditorFont(style.FontStyle);
                    }
                    if (lineStyles[lineIndex] != null)
                    {
                        // the back colour, and the text in that colour and bold where the text box
                        // paints no back colours (Mono)
                        Select(offset, plain.Length);
                        SelectionBackColor = (Color)lineStyles[lineIndex];
                        SelectionColor = (Color)lineStyles[lineIndex];
                        SelectionFont = EditorFont(FontStyle.Bold);
                    }
                    if (!rangeStyle.IsEmpty && lineIndex >= rangeStyle.Top && lineIndex <= rangeStyle.Bottom)
                    {
                        // the current statement line by line too, without the line ends (see above)
                        int start = lineIndex == rangeStyle.Top ? Math.Min(rangeStyle.Left, plain.Length) : 0;
                        int end = lineIndex == rangeStyle.Bottom ? Math.Min(rangeStyle.Right, plain.Length) : plain.Length;
                        Select(offset + start, Math.Max(0, end - start));
                        SelectionBackColor = rangeBackColor;
                        SelectionFont = EditorFont(FontStyle.Bold | FontStyle.Underline);
                    }
                    offset += line.Length + 1;
                    lineIndex++;
                }
            }
            finally
            {
                Select(selStart, selLength);
                colouring = false;
            }
        }

        /// <summary>
        /// A caret put exactly at the right end of a line whose line end the colouring left in a format
        /// of its own (its formats end before the line ends, see Recolour), by a click or by Up, Down,
        /// Page Up or Down, the text box puts behind that line end, where typing failed or went into
        /// the next line: it goes back to the end of the line, before the text box selects up to it.
        /// </summary>
        private void OnDocumentCaretMoved(object document, EventArgs e)
        {
            object caret = document.GetType().GetField("caret", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(document);
            object line = caret.GetType().GetField("line", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caret);
            int end = (int)line.GetType().GetMethod("TextLengthWithoutEnding", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(line, null);
            if ((int)caret.GetType().GetField("pos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caret) > end)
                document.GetType().GetMethod("PositionCaret", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { line.GetType(), typeof(int) }, null).Invoke(document, new object[] { line, end });
        }

        /// <summary>Selecting ranges to colour them is no caret move: no event then.</summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!colouring)
                base.OnSelectionChanged(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // formatting applied before the window existed may be lost
            Recolour();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                colourTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
