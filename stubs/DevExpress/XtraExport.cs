// Stand-in for DevExpress.XtraExport and DevExpress.XtraGrid.Export: export providers that write
// real HTML, XML, text and Excel (SpreadsheetML) files, and the export link that feeds them the
// rows of a grid view.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraExport;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraExport
{
	/// <summary>A table to write: captions, styles and the rows as display texts and values.</summary>
	public partial class ExportTable
	{
		public string Title;
		public readonly List<string> Captions = new List<string>();
		public readonly List<Type> Types = new List<Type>();
		/// <summary>Each column's display format string ("" when it has none).</summary>
		public readonly List<string> Formats = new List<string>();
		public readonly List<HorzAlignment> Alignments = new List<HorzAlignment>();
		public readonly List<string[]> Texts = new List<string[]>();
		public readonly List<object[]> Values = new List<object[]>();
		public AppearanceObject HeaderStyle, RowStyle, LineStyle;
		public bool ShowHeader = true, HorzLines = true, VertLines = true;
	}

	/// <summary>Writes exported data to a file.</summary>
	public interface IExportProvider : IDisposable
	{
		string FileName { get; }
		void Write(ExportTable table, Action<int> progress);
	}

	public abstract partial class ExportCustomProvider : IExportProvider
	{
		protected ExportCustomProvider(string fileName) { FileName = fileName; }
		public string FileName { get; private set; }
		public abstract void Write(ExportTable table, Action<int> progress);
		public virtual void Dispose() { } // Write opens and closes its file itself

		protected static void Report(Action<int> progress, int row, int count)
		{
			if (progress != null && count > 0 && (row % 100 == 0 || row == count - 1)) progress((row + 1) * 100 / count);
		}
		protected static string HtmlColor(Color c) { return string.Format("#{0:X2}{1:X2}{2:X2}", c.R, c.G, c.B); }
	}

	/// <summary>An HTML page with one table.</summary>
	public partial class ExportHtmlProvider : ExportCustomProvider
	{
		public ExportHtmlProvider(string fileName) : base(fileName) { }
		public string Title { get; set; }
		public Encoding Encoding { get; set; }

		static string Enc(string s) { return System.Net.WebUtility.HtmlEncode(s ?? "").Replace("\n", "<br>"); }
		static string Style(AppearanceObject a)
		{
			if (a == null) return "";
			StringBuilder sb = new StringBuilder();
			if (!a.BackColor.IsEmpty) sb.Append("background-color:").Append(HtmlColor(a.BackColor)).Append(';');
			if (!a.ForeColor.IsEmpty) sb.Append("color:").Append(HtmlColor(a.ForeColor)).Append(';');
			if (a.Options.UseFont)
			{
				sb.Append("font-family:'").Append(a.Font.Name).Append("';font-size:").Append(a.Font.SizeInPoints.ToString(CultureInfo.InvariantCulture)).Append("pt;");
				if (a.Font.Bold) sb.Append("font-weight:bold;");
				if (a.Font.Italic) sb.Append("font-style:italic;");
			}
			return sb.ToString();
		}

		public override void Write(ExportTable t, Action<int> progress)
		{
			Encoding enc = Encoding ?? new UTF8Encoding(false);
			using (StreamWriter w = new StreamWriter(FileName, false, enc))
			{
				string lineColor = t.LineStyle != null && !t.LineStyle.BackColor.IsEmpty ? HtmlColor(t.LineStyle.BackColor) : "#C0C0C0";
				w.WriteLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\">");
				w.WriteLine("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset={0}\">", enc.WebName);
				w.WriteLine("<title>{0}</title>", Enc(Title ?? t.Title ?? Path.GetFileNameWithoutExtension(FileName)));
				w.WriteLine("<style type=\"text/css\">table{{border-collapse:collapse}} td,th{{padding:2px 4px;{0}{1}}} th{{{2}}} td{{{3}}}</style>",
					t.HorzLines ? "border-top:1px solid " + lineColor + ";border-bottom:1px solid " + lineColor + ";" : "",
					t.VertLines ? "border-left:1px solid " + lineColor + ";border-right:1px solid " + lineColor + ";" : "",
					Style(t.HeaderStyle), Style(t.RowStyle));
				w.WriteLine("</head><body><table>");
				if (t.ShowHeader)
				{
					w.Write("<tr>");
					foreach (string c in t.Captions) w.Write("<th>{0}</th>", Enc(c));
					w.WriteLine("</tr>");
				}
				for (int r = 0; r < t.Texts.Count; r++)
				{
					w.Write("<tr>");
					for (int c = 0; c < t.Texts[r].Length; c++)
					{
						string align = t.Alignments[c] == HorzAlignment.Far ? " align=\"right\"" : t.Alignments[c] == HorzAlignment.Center ? " align=\"center\"" : "";
						string text = t.Texts[r][c];
						w.Write("<td{0}>{1}</td>", align, string.IsNullOrEmpty(text) ? "&nbsp;" : Enc(text));
					}
					w.WriteLine("</tr>");
					Report(progress, r, t.Texts.Count);
				}
				w.WriteLine("</table></body></html>");
			}
		}
	}

	/// <summary>An XML document: one element per row, one child element per column.</summary>
	public partial class ExportXmlProvider : ExportCustomProvider
	{
		public ExportXmlProvider(string fileName) : base(fileName) { }

		static string ElementName(string caption, int index)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in caption ?? "") sb.Append(char.IsLetterOrDigit(ch) || ch == '_' || ch == '-' || ch == '.' ? ch : '_');
			string s = sb.ToString();
			if (s.Length == 0 || !(char.IsLetter(s[0]) || s[0] == '_')) s = "Column" + index + (s.Length > 0 ? "_" + s : "");
			return s;
		}

		public override void Write(ExportTable t, Action<int> progress)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding(false);
			string[] names = new string[t.Captions.Count];
			for (int i = 0; i < names.Length; i++) names[i] = ElementName(t.Captions[i], i);
			using (XmlWriter w = XmlWriter.Create(FileName, settings))
			{
				w.WriteStartDocument();
				w.WriteStartElement("Data");
				w.WriteStartElement("Columns");
				for (int i = 0; i < names.Length; i++)
				{
					w.WriteStartElement("Column");
					w.WriteAttributeString("Name", names[i]);
					w.WriteAttributeString("Caption", t.Captions[i]);
					w.WriteAttributeString("Type", t.Types[i] != null ? t.Types[i].Name : "String");
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteStartElement("Rows");
				for (int r = 0; r < t.Texts.Count; r++)
				{
					w.WriteStartElement("Row");
					for (int c = 0; c < names.Length; c++)
					{
						object v = t.Values[r][c];
						w.WriteStartElement(names[c]);
						if (v == null || v is DBNull) w.WriteAttributeString("IsNull", "true");
						else w.WriteString(t.Texts[r][c]);
						w.WriteEndElement();
					}
					w.WriteEndElement();
					Report(progress, r, t.Texts.Count);
				}
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndDocument();
			}
		}
	}

	/// <summary>A text file: values separated (and optionally quoted or padded to column width).</summary>
	public partial class ExportTxtProvider : ExportCustomProvider
	{
		public ExportTxtProvider(string fileName) : base(fileName) { Separator = "\t"; BeginString = EndString = ""; }
		public string Separator { get; set; }
		public string BeginString { get; set; }
		public string EndString { get; set; }
		public bool QuoteData { get; set; }
		public bool AlignColumnWidth { get; set; }
		public Encoding Encoding { get; set; }

		string Cell(string s)
		{
			s = s ?? "";
			if (QuoteData) s = "\"" + s.Replace("\"", "\"\"") + "\"";
			return s;
		}

		public override void Write(ExportTable t, Action<int> progress)
		{
			int n = t.Captions.Count;
			int[] widths = new int[n];
			if (AlignColumnWidth)
			{
				for (int c = 0; c < n; c++) widths[c] = Cell(t.Captions[c]).Length;
				foreach (string[] row in t.Texts)
					for (int c = 0; c < n; c++) widths[c] = Math.Max(widths[c], Cell(row[c]).Length);
			}
			using (StreamWriter w = new StreamWriter(FileName, false, Encoding ?? new UTF8Encoding(false)))
			{
				Action<string[], bool> line = (cells, header) =>
				{
					StringBuilder sb = new StringBuilder(BeginString ?? "");
					for (int c = 0; c < n; c++)
					{
						if (c > 0) sb.Append(Separator ?? "");
						string s = Cell(cells[c]);
						if (AlignColumnWidth)
							s = !header && t.Alignments[c] == HorzAlignment.Far ? s.PadLeft(widths[c]) : s.PadRight(widths[c]);
						sb.Append(s);
					}
					sb.Append(EndString ?? "");
					w.WriteLine(sb.ToString());
				};
				if (t.ShowHeader) line(t.Captions.ToArray(), true);
				for (int r = 0; r < t.Texts.Count; r++)
				{
					line(t.Texts[r], false);
					Report(progress, r, t.Texts.Count);
				}
			}
		}
	}

	/// <summary>An Excel workbook in the XML spreadsheet format, which Excel opens as .xls.</summary>
	public partial class ExportXlsProvider : ExportCustomProvider
	{
		public ExportXlsProvider(string fileName) : base(fileName) { }

		static bool IsNumber(object v)
		{
			return v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is float || v is double || v is decimal;
		}

		/// <summary>The style of the column's dates: its own when the column has a display format.</summary>
		static string DateStyle(ExportTable t, int c)
		{
			return t.Formats[c].Length > 0 && t.Types[c] == typeof(DateTime) ? "Date" + c : "Date";
		}

		/// <summary>
		/// This stub writes an XML spreadsheet document, which is text, unlike the DevExpress
		/// provider, which writes a binary Excel file. Typed cells here carry numbers, dates and
		/// booleans as values, and other cells carry the grid's display text.
		/// </summary>
		public override void Write(ExportTable t, Action<int> progress)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding(false);
			const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
			using (XmlWriter w = XmlWriter.Create(FileName, settings))
			{
				w.WriteStartDocument();
				w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
				w.WriteStartElement("Workbook", ss);
				w.WriteAttributeString("xmlns", "ss", null, ss);
				w.WriteStartElement("Styles", ss);
				w.WriteStartElement("Style", ss);
				w.WriteAttributeString("ID", ss, "Header");
				w.WriteStartElement("Font", ss);
				w.WriteAttributeString("Bold", ss, "1");
				w.WriteEndElement();
				w.WriteEndElement();
				Action<string, string> dateStyle = (id, format) =>
				{
					w.WriteStartElement("Style", ss);
					w.WriteAttributeString("ID", ss, id);
					w.WriteStartElement("NumberFormat", ss);
					w.WriteAttributeString("Format", ss, format);
					w.WriteEndElement();
					w.WriteEndElement();
				};
				dateStyle("Date", "General Date");
				for (int c = 0; c < t.Captions.Count; c++)
					if (DateStyle(t, c) != "Date")
						dateStyle(DateStyle(t, c), t.Formats[c]);
				w.WriteEndElement();
				w.WriteStartElement("Worksheet", ss);
				string sheet = Path.GetFileNameWithoutExtension(FileName);
				if (sheet.Length > 31) sheet = sheet.Substring(0, 31);
				w.WriteAttributeString("Name", ss, sheet.Length > 0 ? sheet : "Sheet1");
				w.WriteStartElement("Table", ss);
				if (t.ShowHeader)
				{
					w.WriteStartElement("Row", ss);
					foreach (string c in t.Captions)
					{
						w.WriteStartElement("Cell", ss);
						w.WriteAttributeString("StyleID", ss, "Header");
						w.WriteStartElement("Data", ss);
						w.WriteAttributeString("Type", ss, "String");
						w.WriteString(c);
						w.WriteEndElement();
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
				for (int r = 0; r < t.Texts.Count; r++)
				{
					w.WriteStartElement("Row", ss);
					for (int c = 0; c < t.Captions.Count; c++)
					{
						object v = t.Values[r][c];
						w.WriteStartElement("Cell", ss);
						if (v != null && !(v is DBNull))
						{
							if (v is DateTime) w.WriteAttributeString("StyleID", ss, DateStyle(t, c));
							w.WriteStartElement("Data", ss);
							if (IsNumber(v))
							{
								w.WriteAttributeString("Type", ss, "Number");
								w.WriteString(Convert.ToString(v, CultureInfo.InvariantCulture));
							}
							else if (v is DateTime)
							{
								w.WriteAttributeString("Type", ss, "DateTime");
								w.WriteString(((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
							}
							else if (v is bool)
							{
								w.WriteAttributeString("Type", ss, "Boolean");
								w.WriteString((bool)v ? "1" : "0");
							}
							else
							{
								w.WriteAttributeString("Type", ss, "String");
								w.WriteString(t.Texts[r][c]);
							}
							w.WriteEndElement();
						}
						w.WriteEndElement();
					}
					w.WriteEndElement();
					Report(progress, r, t.Texts.Count);
				}
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndDocument();
			}
		}
	}
}

namespace DevExpress.XtraGrid.Export
{
	public enum ExportPhase { Caching, Exporting }

	public partial class ProgressEventArgs : EventArgs
	{
		public ProgressEventArgs(ExportPhase phase, int position) { Phase = phase; Position = position; }
		public ExportPhase Phase { get; private set; }
		/// <summary>Percent done (0..100).</summary>
		public int Position { get; private set; }
	}
	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

	/// <summary>Exports the rows of a view through a provider.</summary>
	public partial class BaseExportLink
	{
		readonly ColumnView view;
		public BaseExportLink(ColumnView view, IExportProvider provider) { this.view = view; Provider = provider; ExportAll = true; }
		public IExportProvider Provider { get; private set; }
		public ColumnView View { get { return view; } }
		/// <summary>False exports only the selected rows.</summary>
		public bool ExportAll { get; set; }
		public event ProgressEventHandler Progress;

		void OnProgress(ExportPhase phase, int pos) { if (Progress != null) Progress(this, new ProgressEventArgs(phase, pos)); }

		/// <summary>Collects the rows (caching) and writes them (exporting); returns false when there is no provider.</summary>
		public bool ExportTo(bool closeProvider)
		{
			if (Provider == null) return false;
			ExportTable t = new ExportTable();
			t.Title = view.ViewCaption;
			List<GridColumn> cols = new List<GridColumn>();
			foreach (GridColumn c in view.Columns) if (c.Visible) cols.Add(c);
			cols.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
			foreach (GridColumn c in cols)
			{
				t.Captions.Add(c.Caption);
				t.Types.Add(c.ColumnType);
				t.Formats.Add(c.DisplayFormat.FormatString);
				HorzAlignment al = c.AppearanceCell.TextOptions.HAlignment;
				if (al == HorzAlignment.Default && c.ColumnType != null && c.ColumnType.IsPrimitive && c.ColumnType != typeof(bool) && c.ColumnType != typeof(char)) al = HorzAlignment.Far;
				if (al == HorzAlignment.Default && c.ColumnType == typeof(decimal)) al = HorzAlignment.Far;
				t.Alignments.Add(al);
			}
			DevExpress.XtraGrid.Views.Grid.GridView gv = view as DevExpress.XtraGrid.Views.Grid.GridView;
			if (gv != null)
			{
				t.HeaderStyle = gv.Appearance.HeaderPanel;
				t.RowStyle = gv.Appearance.Row;
				t.LineStyle = gv.Appearance.HorzLine;
				t.ShowHeader = gv.OptionsPrint.PrintHeader;
				t.HorzLines = gv.OptionsPrint.PrintHorzLines;
				t.VertLines = gv.OptionsPrint.PrintVertLines;
			}
			DevExpress.XtraGrid.Views.Card.CardView cv = view as DevExpress.XtraGrid.Views.Card.CardView;
			if (cv != null)
			{
				t.HeaderStyle = cv.Appearance.FieldCaption;
				t.RowStyle = cv.Appearance.FieldValue;
			}
			int[] rows;
			if (ExportAll)
			{
				rows = new int[view.RowCount];
				for (int i = 0; i < rows.Length; i++) rows[i] = i;
			}
			else
				rows = view.GetSelectedRows();
			OnProgress(ExportPhase.Caching, 0);
			for (int i = 0; i < rows.Length; i++)
			{
				object[] vals = new object[cols.Count];
				string[] texts = new string[cols.Count];
				for (int c = 0; c < cols.Count; c++)
				{
					vals[c] = view.GetRowCellValue(rows[i], cols[c]);
					texts[c] = vals[c] == null || vals[c] is DBNull ? "" : cols[c].GetDisplayText(vals[c]);
				}
				t.Values.Add(vals);
				t.Texts.Add(texts);
				if (i % 100 == 0) OnProgress(ExportPhase.Caching, i * 100 / Math.Max(1, rows.Length));
			}
			OnProgress(ExportPhase.Caching, 100);
			OnProgress(ExportPhase.Exporting, 0);
			Provider.Write(t, p => OnProgress(ExportPhase.Exporting, p));
			OnProgress(ExportPhase.Exporting, 100);
			if (closeProvider) Provider.Dispose();
			return true;
		}
	}
}
