// Stand-in for DevExpress.XtraPrinting: printing and print preview of a grid's default view
// through System.Drawing.Printing and the Windows Forms PrintPreviewDialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraPrinting
{
	/// <summary>Paint helper used while printing.</summary>
	public partial class XPrintPaint : DevExpress.Utils.Paint.XPaint { }

	/// <summary>Converts screen pixels (96 per inch) to document units (300 per inch).</summary>
	public static partial class GraphicsUnitConverter
	{
		const float Factor = 300f / 96f;
		public static RectangleF PixelToDoc(RectangleF r) { return new RectangleF(r.X * Factor, r.Y * Factor, r.Width * Factor, r.Height * Factor); }
		public static SizeF PixelToDoc(SizeF s) { return new SizeF(s.Width * Factor, s.Height * Factor); }
		public static float PixelToDoc(float v) { return v * Factor; }
		public static RectangleF DocToPixel(RectangleF r) { return new RectangleF(r.X / Factor, r.Y / Factor, r.Width / Factor, r.Height / Factor); }
	}

	/// <summary>Prints or previews a control (a grid prints its default view).</summary>
	public static partial class PrintHelper
	{
		/// <summary>
		/// The look-and-feel argument is ignored in this stub and the call falls through to the
		/// one-argument overload, unlike DevExpress, which applies the look and feel to its preview
		/// window.
		/// </summary>
		public static void ShowPreview(Control control, UserLookAndFeel lookAndFeel) { ShowPreview(control); }

		/// <summary>
		/// The preview here is the standard Windows Forms PrintPreviewDialog at a fixed 800 by 600
		/// size, not the DevExpress print preview form with its toolbars and export commands.
		/// </summary>
		public static void ShowPreview(Control control)
		{
			using (PrintDocument doc = CreateDocument(control))
			using (PrintPreviewDialog dlg = new PrintPreviewDialog())
			{
				dlg.Document = doc;
				dlg.Width = 800;
				dlg.Height = 600;
				Form owner = control != null ? control.FindForm() : null;
				dlg.ShowDialog(owner);
			}
		}

		public static void Print(Control control)
		{
			using (PrintDocument doc = CreateDocument(control))
			using (PrintDialog dlg = new PrintDialog())
			{
				dlg.Document = doc;
				dlg.UseEXDialog = true;
				if (dlg.ShowDialog(control != null ? control.FindForm() : null) == DialogResult.OK) doc.Print();
			}
		}

		static PrintDocument CreateDocument(Control control)
		{
			GridControl grid = control as GridControl;
			if (grid != null && grid.DefaultView is ColumnView) return new ViewPrintDocument((ColumnView)grid.DefaultView);
			PrintDocument doc = new PrintDocument();
			doc.PrintPage += delegate (object s, PrintPageEventArgs e)
			{
				if (control != null && control.Width > 0 && control.Height > 0)
					using (Bitmap bmp = new Bitmap(control.Width, control.Height))
					{
						control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
						e.Graphics.DrawImage(bmp, e.MarginBounds.Location);
					}
				e.HasMorePages = false;
			};
			return doc;
		}
	}

	/// <summary>Prints the rows of a view as a table (grid view) or as cards (card view).</summary>
	internal class ViewPrintDocument : PrintDocument
	{
		readonly ColumnView view;
		readonly List<GridColumn> cols = new List<GridColumn>();
		int nextRow;

		public ViewPrintDocument(ColumnView view)
		{
			this.view = view;
			foreach (GridColumn c in view.Columns) if (c.Visible) cols.Add(c);
			cols.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
			DocumentName = string.IsNullOrEmpty(view.ViewCaption) ? "Data" : view.ViewCaption;
		}

		protected override void OnBeginPrint(PrintEventArgs e) { nextRow = 0; base.OnBeginPrint(e); }

		string Text(int row, GridColumn c)
		{
			object v = view.GetRowCellValue(row, c);
			return c.GetDisplayText(v);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			if (view is CardView) PrintCards(e, (CardView)view);
			else PrintTable(e, view as GridView);
		}

		/// <summary>
		/// This stub draws only a header, the rows and grey grid lines, using the view's row font
		/// and a Gainsboro header; DevExpress prints a grid through its printing system, which also
		/// uses the view's print appearances and can print group rows and footers.
		/// </summary>
		void PrintTable(PrintPageEventArgs e, GridView gv)
		{
			Graphics g = e.Graphics;
			Rectangle m = e.MarginBounds;
			Font font = gv != null && gv.Appearance.Row.Options.UseFont ? gv.Appearance.Row.Font : Control.DefaultFont;
			Font headFont = new Font(font, FontStyle.Bold);
			bool horz = gv == null || gv.OptionsPrint.PrintHorzLines, vert = gv == null || gv.OptionsPrint.PrintVertLines;
			bool header = gv == null || gv.OptionsPrint.PrintHeader;
			int total = 0;
			foreach (GridColumn c in cols) total += Math.Max(20, c.Width);
			float scale = total > m.Width || (gv != null && gv.OptionsPrint.AutoWidth) ? m.Width / (float)Math.Max(1, total) : 1f;
			int rowH = (int)Math.Ceiling(font.GetHeight(g)) + 4;
			int y = m.Top;
			StringFormat sf = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center };
			using (Pen pen = new Pen(Color.Gray))
			{
				if (header)
				{
					int x = m.Left;
					foreach (GridColumn c in cols)
					{
						int w = (int)(Math.Max(20, c.Width) * scale);
						Rectangle r = new Rectangle(x, y, w, rowH);
						g.FillRectangle(Brushes.Gainsboro, r);
						g.DrawRectangle(pen, r);
						g.DrawString(c.Caption, headFont, Brushes.Black, new RectangleF(r.X + 2, r.Y, r.Width - 4, r.Height), sf);
						x += w;
					}
					y += rowH;
				}
				int rows = view.RowCount;
				while (nextRow < rows && y + rowH <= m.Bottom)
				{
					int x = m.Left;
					foreach (GridColumn c in cols)
					{
						int w = (int)(Math.Max(20, c.Width) * scale);
						Rectangle r = new Rectangle(x, y, w, rowH);
						g.DrawString(Text(nextRow, c), font, Brushes.Black, new RectangleF(r.X + 2, r.Y, r.Width - 4, r.Height), sf);
						if (vert) { g.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom); g.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom); }
						if (horz) g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Bottom);
						x += w;
					}
					y += rowH;
					nextRow++;
				}
				e.HasMorePages = nextRow < rows;
			}
			headFont.Dispose();
		}

		void PrintCards(PrintPageEventArgs e, CardView cv)
		{
			Graphics g = e.Graphics;
			Rectangle m = e.MarginBounds;
			Font font = cv.Appearance.FieldValue.Options.UseFont ? cv.Appearance.FieldValue.Font : Control.DefaultFont;
			Font capFont = cv.Appearance.FieldCaption.Options.UseFont ? cv.Appearance.FieldCaption.Font : new Font(font, FontStyle.Bold);
			int lineH = (int)Math.Ceiling(font.GetHeight(g)) + 2;
			int cardW = Math.Max(150, Math.Min(m.Width, cv.CardWidth));
			int capW = cardW * 2 / 5;
			int x = m.Left, y = m.Top, colBottom = m.Top;
			int rows = view.RowCount;
			while (nextRow < rows)
			{
				List<GridColumn> shown = new List<GridColumn>();
				foreach (GridColumn c in cols)
					if (cv.OptionsPrint.PrintEmptyFields || Text(nextRow, c).Length > 0) shown.Add(c);
				int h = (shown.Count + (cv.OptionsPrint.PrintCardCaption ? 1 : 0)) * lineH + 6;
				if (y + h > m.Bottom)
				{
					x += cardW + 10;
					y = m.Top;
					if (x + cardW > m.Right) break;
				}
				Rectangle card = new Rectangle(x, y, cardW, h);
				g.DrawRectangle(Pens.Gray, card);
				int ly = y + 3;
				if (cv.OptionsPrint.PrintCardCaption)
				{
					string cap = string.Format(string.IsNullOrEmpty(cv.CardCaptionFormat) ? "Record N {0}" : cv.CardCaptionFormat, nextRow + 1);
					g.FillRectangle(Brushes.Gainsboro, x + 1, ly - 2, cardW - 1, lineH);
					g.DrawString(cap, capFont, Brushes.Black, x + 4, ly - 1);
					ly += lineH;
				}
				foreach (GridColumn c in shown)
				{
					g.DrawString(c.Caption + ":", capFont, Brushes.Black, new RectangleF(x + 4, ly, capW - 6, lineH));
					g.DrawString(Text(nextRow, c), font, Brushes.Black, new RectangleF(x + capW, ly, cardW - capW - 4, lineH));
					ly += lineH;
				}
				y += h + 8;
				colBottom = Math.Max(colBottom, y);
				nextRow++;
			}
			e.HasMorePages = nextRow < rows;
		}
	}
}

namespace DevExpress.XtraPrinting.Preview
{
	/// <summary>Registry key under which the preview window keeps its layout.</summary>
	public partial class PrintPreviewFormExBase
	{
		public static string fLayoutKey = "";
	}

	public partial class PrintBarManagerConfigurator
	{
		public static string LayoutVersionKey = "";
	}
}
