// Stand-in for the DevExpress card view's display: draws the rows of a CardView as cards
// (a caption and "field: value" lines), on a scrolling Windows Forms control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Card;

namespace DevExpress.XtraGrid
{
	/// <summary>
	/// Draws a CardView's rows as a wrapping grid of fixed-size cards. Each card has a caption bar
	/// and one "caption: value" line per visible column, in VisibleIndex order. A docked vertical
	/// bar scrolls the cards, and UpdateLayout recomputes its range whenever the view or the size
	/// changes. Painting, hit testing and keyboard moves all place cards through CardBounds, so the
	/// column count, font height and card width set the layout. Clicks and arrow keys only change
	/// the view's selection and focused row. No field editor opens on a card, unlike the DevExpress
	/// card view, which edits fields in place.
	/// </summary>
	internal class CardPanel : Control
	{
		CardView view;
		const int Gap = 8;
		readonly VScrollBar vbar;
		int ScrollY { get { return vbar.Value; } }
		int ViewWidth { get { return ClientSize.Width - vbar.Width; } }

		public CardPanel()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			vbar = new VScrollBar();
			vbar.Dock = DockStyle.Right;
			vbar.Scroll += delegate { Invalidate(); };
			Controls.Add(vbar);
			BackColor = SystemColors.ControlDark;
			TabStop = true;
		}

		public CardView View { get { return view; } set { view = value; UpdateLayout(); } }

		List<GridColumn> Columns()
		{
			List<GridColumn> cols = new List<GridColumn>();
			if (view == null) return cols;
			foreach (GridColumn c in view.Columns) if (c.Visible) cols.Add(c);
			cols.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
			return cols;
		}

		int LineHeight { get { return Font.Height + 3; } }
		int CardWidth { get { return Math.Max(120, view != null ? view.CardWidth : 200); } }
		int CardHeight { get { return (Columns().Count + 1) * LineHeight + 6; } }
		int PerRow { get { return Math.Max(1, (ViewWidth - Gap) / (CardWidth + Gap)); } }

		/// <summary>Sets the scroll size for the number of cards.</summary>
		public void UpdateLayout()
		{
			int n = view != null ? view.RowCount : 0;
			int rows = (n + PerRow - 1) / PerRow;
			int total = Gap + rows * (CardHeight + Gap);
			int page = Math.Max(1, ClientSize.Height);
			vbar.Minimum = 0;
			vbar.LargeChange = page;
			vbar.SmallChange = Math.Max(1, CardHeight / 4);
			vbar.Maximum = Math.Max(0, total - 1);
			int maxValue = Math.Max(0, total - page);
			if (vbar.Value > maxValue) vbar.Value = maxValue;
			vbar.Enabled = total > page;
			Invalidate();
		}

		protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateLayout(); }

		Rectangle CardBounds(int index)
		{
			int per = PerRow;
			int x = Gap + (index % per) * (CardWidth + Gap);
			int y = Gap + (index / per) * (CardHeight + Gap) + (-ScrollY);
			return new Rectangle(x, y, CardWidth, CardHeight);
		}

		int HitTest(Point p)
		{
			if (view == null) return -1;
			int per = PerRow;
			int col = (p.X - Gap) / (CardWidth + Gap);
			int row = (p.Y - (-ScrollY) - Gap) / (CardHeight + Gap);
			if (col < 0 || col >= per || row < 0) return -1;
			int i = row * per + col;
			return i < view.RowCount && CardBounds(i).Contains(p) ? i : -1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (view == null) return;
			List<GridColumn> cols = Columns();
			int n = view.RowCount, focused = view.FocusedRowHandle;
			int lineH = LineHeight;
			Font capFont = view.Appearance.FieldCaption.Options.UseFont ? view.Appearance.FieldCaption.Font : Font;
			Font valFont = view.Appearance.FieldValue.Options.UseFont ? view.Appearance.FieldValue.Font : Font;
			int first = Math.Max(0, (-(-ScrollY) / (CardHeight + Gap)) * PerRow);
			for (int i = first; i < n; i++)
			{
				Rectangle r = CardBounds(i);
				if (r.Top > ClientSize.Height) break;
				if (!r.IntersectsWith(e.ClipRectangle)) continue;
				bool sel = view.IsRowSelected(i) || i == focused;
				e.Graphics.FillRectangle(SystemBrushes.Window, r);
				Rectangle cap = new Rectangle(r.X, r.Y, r.Width, lineH + 2);
				e.Graphics.FillRectangle(sel ? SystemBrushes.Highlight : SystemBrushes.Control, cap);
				string caption = string.Format(string.IsNullOrEmpty(view.CardCaptionFormat) ? "Record N {0}" : view.CardCaptionFormat, i + 1);
				TextRenderer.DrawText(e.Graphics, caption, capFont, new Rectangle(cap.X + 4, cap.Y, cap.Width - 8, cap.Height), sel ? SystemColors.HighlightText : SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
				int y = cap.Bottom + 2, capW = r.Width * 2 / 5;
				foreach (GridColumn c in cols)
				{
					string text;
					try { text = c.GetDisplayText(view.GetRowCellValue(i, c)); }
					catch (Exception) { text = ""; }
					TextRenderer.DrawText(e.Graphics, c.Caption + ":", capFont, new Rectangle(r.X + 4, y, capW - 6, lineH), SystemColors.GrayText, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
					TextRenderer.DrawText(e.Graphics, text, valFont, new Rectangle(r.X + capW, y, r.Width - capW - 4, lineH), SystemColors.WindowText, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
					y += lineH;
				}
				e.Graphics.DrawRectangle(i == focused && Focused ? Pens.Black : SystemPens.ControlDarkDark, r);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			int i = HitTest(e.Location);
			if (i < 0 || view == null) return;
			if ((ModifierKeys & Keys.Control) != 0 && view.OptionsSelection.MultiSelect)
			{
				if (view.IsRowSelected(i)) view.UnselectRow(i); else view.SelectRow(i);
			}
			else
			{
				view.ClearSelection();
				view.SelectRow(i);
			}
			view.FocusedRowHandle = i;
			Invalidate();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			Keys k = keyData & Keys.KeyCode;
			return k == Keys.Left || k == Keys.Right || k == Keys.Up || k == Keys.Down || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (view == null || view.RowCount == 0) return;
			int f = Math.Max(0, view.FocusedRowHandle), n = f;
			switch (e.KeyCode)
			{
				case Keys.Left: n = f - 1; break;
				case Keys.Right: n = f + 1; break;
				case Keys.Up: n = f - PerRow; break;
				case Keys.Down: n = f + PerRow; break;
				case Keys.Home: n = 0; break;
				case Keys.End: n = view.RowCount - 1; break;
				default: return;
			}
			n = Math.Max(0, Math.Min(view.RowCount - 1, n));
			view.ClearSelection();
			view.SelectRow(n);
			view.FocusedRowHandle = n;
			Rectangle r = CardBounds(n);
			if (r.Top < 0 || r.Bottom > ClientSize.Height)
				vbar.Value = Math.Max(0, Math.Min(Math.Max(0, vbar.Maximum - vbar.LargeChange + 1), r.Top + ScrollY - Gap));
			Invalidate();
			e.Handled = true;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			int v = vbar.Value - Math.Sign(e.Delta) * vbar.SmallChange * 3;
			vbar.Value = Math.Max(0, Math.Min(Math.Max(0, vbar.Maximum - vbar.LargeChange + 1), v));
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
		protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
	}
}
