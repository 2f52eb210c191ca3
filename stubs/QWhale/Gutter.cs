// Stand-in for the QWhale syntax editor's gutter (line numbers): a narrow control placed beside
// the editor in its parent that paints the numbers of the lines the editor shows.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Editor
{
    public partial class SyntaxEdit
    {
        private LineNumbersGutter gutter;
        private Control gutterParent;

        /// <summary>Shows the line numbers in a gutter at the editor's left.</summary>
        public bool ShowLineNumbers
        {
            get { return gutter != null; }
            set
            {
                if (value == ShowLineNumbers)
                    return;
                if (value)
                {
                    gutter = new LineNumbersGutter(this);
                    PlaceGutter();
                }
                else
                {
                    gutter.Dispose();
                    gutter = null;
                }
            }
        }

        /// <summary>
        /// The gutter stays next after the editor in its parent's controls, also when a control docked
        /// above the editor is put there later, so that it docks beside the editor and not beside that
        /// control too.
        /// </summary>
        private void PlaceGutter()
        {
            if (gutter == null || Parent == null)
                return;
            if (gutter.Parent != Parent)
                Parent.Controls.Add(gutter);
            int index = Parent.Controls.GetChildIndex(this) + 1;
            if (Parent.Controls.GetChildIndex(gutter) != index)
                Parent.Controls.SetChildIndex(gutter, index);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (gutterParent != null)
                gutterParent.Layout -= OnGutterParentLayout;
            gutterParent = Parent;
            if (gutterParent != null)
                gutterParent.Layout += OnGutterParentLayout;
            PlaceGutter();
        }

        private void OnGutterParentLayout(object sender, LayoutEventArgs e)
        {
            PlaceGutter();
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            if (gutter != null)
                gutter.Invalidate();
        }

        private sealed class LineNumbersGutter : Control
        {
            private readonly SyntaxEdit editor;

            public LineNumbersGutter(SyntaxEdit editor)
            {
                this.editor = editor;
                Dock = DockStyle.Left;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
                editor.TextChanged += Repaint;
                editor.FontChanged += Repaint;
                editor.Resize += Repaint;
                editor.SelectionChanged += Repaint;
                Repaint(null, EventArgs.Empty);
            }

            private void Repaint(object sender, EventArgs e)
            {
                Font = editor.Font;
                BackColor = SystemColors.Control;
                Width = TextRenderer.MeasureText(new string('0', Math.Max(3, editor.LinesCount.ToString().Length) + 1), editor.Font).Width;
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                int first = editor.GetLineFromCharIndex(editor.GetCharIndexFromPosition(new Point(1, 1)));
                int top = editor.IsHandleCreated && editor.TextLength > 0 ? editor.GetPositionFromCharIndex(editor.GetFirstCharIndexFromLine(first)).Y : 1;
                int height = Math.Max(1, editor.Font.Height);
                for (int line = first, y = top; line < editor.LinesCount && y < Height; line++, y += height)
                    TextRenderer.DrawText(e.Graphics, (line + 1).ToString(), Font, new Rectangle(0, y, Width - 4, height), SystemColors.GrayText, TextFormatFlags.Right);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    editor.TextChanged -= Repaint;
                    editor.FontChanged -= Repaint;
                    editor.Resize -= Repaint;
                    editor.SelectionChanged -= Repaint;
                }
                base.Dispose(disposing);
            }
        }
    }
}
