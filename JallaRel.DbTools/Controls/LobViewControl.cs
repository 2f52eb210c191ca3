/*
 * Shows one LOB value in one of four stacked, docked views: a plain text box, a rich text box, a
 * scrolling picture panel, or a read-only hex dump. Unless the control is built compact, it also
 * shows a tool bar to pick a format, load, save or clear. BeginEdit takes the ILobData and calls
 * ShowValue, which picks the format, fills one view and makes only that view visible. Typing sets
 * textChanged and Clear sets valueCleared; ApplyChanges writes the text or DBNull back into the
 * LOB and resets both flags. The updating flag mutes the change handlers while the code itself
 * fills the views.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Shows and edits a LOB value: as text, rich text, image or hex dump, with a tool bar to
	/// switch the view, load the value from a file, save it to a file and clear it. Edits are
	/// put into the LOB by ApplyChanges.
	/// </summary>
	public class LobViewControl : UserControl
	{
		#region Fields

		/// <summary>
		/// The tool bar and its items stay null when the control is built compact, so
		/// UpdateButtons, BeginEdit and SelectedFormat check toolBar or cbFormat for null first.
		/// </summary>
		private ToolStrip toolBar;
		private ToolStripComboBox cbFormat;
		private ToolStripButton btLoad;
		private ToolStripButton btSave;
		private ToolStripButton btClear;
		private ToolStripLabel lbSize;
		private TextBox edText;
		private RichTextBox edRichText;
		private PictureBox pbImage;
		private Panel pnImage;
		private TextBox edHex;

		/// <summary>
		/// Null until BeginEdit. While it is null, ApplyChanges does nothing and ShowValue shows an
		/// empty text view.
		/// </summary>
		private ILobData lobData;
		/// <summary>
		/// Starts true, so a new control cannot edit until ReadOnly is set to false.
		/// </summary>
		private bool readOnly = true;
		/// <summary>
		/// Set by Text_Changed when the user edits a text view; ApplyChanges writes text back only
		/// when it is set.
		/// </summary>
		private bool textChanged;
		/// <summary>
		/// Set by Clear. ApplyChanges then stores DBNull unless text was typed after clearing, and
		/// UpdateButtons treats the value as empty with size 0.
		/// </summary>
		private bool valueCleared;
		/// <summary>
		/// True while the code itself sets view text or the combo index, so Text_Changed and
		/// Format_Changed ignore those events.
		/// </summary>
		private bool updating;
		/// <summary>
		/// The format ShowValue actually used, after Auto and failed images are resolved.
		/// ApplyChanges reads the rich text box only when this is LobRichText, and Save uses it
		/// when Auto is chosen.
		/// </summary>
		private LobFormat shownFormat = LobFormat.LobUnknown;

		/// <summary>
		/// Parallel to formatNames: the combo index picks the entry here, so index 0 (Auto) maps to
		/// LobUnknown, which ShowValue resolves by detection. Both arrays must keep the same order
		/// and length.
		/// </summary>
		private static readonly LobFormat[] formats = new LobFormat[]
			{
				LobFormat.LobUnknown, LobFormat.LobAscii, LobFormat.LobRichText, LobFormat.LobBinary,
				LobFormat.LobBmp, LobFormat.LobGif, LobFormat.LobJpg, LobFormat.LobPng
			};
		private static readonly string[] formatNames = new string[]
			{ "Auto", "Text", "Rich text", "Binary", "BMP", "GIF", "JPEG", "PNG" };

		#endregion

		/// <summary>
		/// With compact the tool bar is left out (a view only).
		/// </summary>
		public LobViewControl(bool compact)
		{
			// All four views are created and added at once; ShowView keeps only one of them
			// visible at a time.
			SuspendLayout();

			edText = new TextBox();
			edText.Multiline = true;
			edText.ScrollBars = ScrollBars.Both;
			edText.WordWrap = false;
			edText.AcceptsTab = true;
			edText.AcceptsReturn = true;
			// MaxLength 0 lifts the text box's default length limit so long LOB text fits.
			edText.MaxLength = 0;
			edText.Font = new Font(FontFamily.GenericMonospace, 9f);
			edText.Dock = DockStyle.Fill;
			// Both editable views share Text_Changed, so an edit in either one marks the value as
			// changed.
			edText.TextChanged += new EventHandler(Text_Changed);

			edRichText = new RichTextBox();
			edRichText.Dock = DockStyle.Fill;
			edRichText.TextChanged += new EventHandler(Text_Changed);

			pbImage = new PictureBox();
			// AutoSize makes the picture box as large as the image, and the panel's AutoScroll
			// then adds scroll bars for images larger than the view.
			pbImage.SizeMode = PictureBoxSizeMode.AutoSize;
			pnImage = new Panel();
			pnImage.AutoScroll = true;
			pnImage.Dock = DockStyle.Fill;
			pnImage.BackColor = SystemColors.Window;
			pnImage.Controls.Add(pbImage);

			edHex = new TextBox();
			edHex.Multiline = true;
			// The hex dump is never editable, so it has no TextChanged handler and ApplyChanges
			// never reads from it.
			edHex.ReadOnly = true;
			edHex.ScrollBars = ScrollBars.Both;
			edHex.WordWrap = false;
			edHex.MaxLength = 0;
			edHex.Font = new Font(FontFamily.GenericMonospace, 9f);
			edHex.Dock = DockStyle.Fill;

			Controls.Add(edText);
			Controls.Add(edRichText);
			Controls.Add(pnImage);
			Controls.Add(edHex);

			if (!compact)
			{
				toolBar = new ToolStrip();
				toolBar.GripStyle = ToolStripGripStyle.Hidden;
				toolBar.Dock = DockStyle.Top;
				cbFormat = new ToolStripComboBox();
				cbFormat.DropDownStyle = ComboBoxStyle.DropDownList;
				cbFormat.Items.AddRange(formatNames);
				// Starts on Auto. This runs before the handler is attached, so no Format_Changed
				// fires here.
				cbFormat.SelectedIndex = 0;
				cbFormat.SelectedIndexChanged += new EventHandler(Format_Changed);
				btLoad = new ToolStripButton("Load...", null, new EventHandler(Load_Click));
				btSave = new ToolStripButton("Save...", null, new EventHandler(Save_Click));
				btClear = new ToolStripButton("Clear", null, new EventHandler(Clear_Click));
				lbSize = new ToolStripLabel();
				lbSize.Alignment = ToolStripItemAlignment.Right;
				toolBar.Items.AddRange(new ToolStripItem[] { cbFormat, new ToolStripSeparator(), btLoad, btSave, btClear, lbSize });
				// The tool bar is added after the views, so it sits behind them in z-order and is
				// docked first; the filled views then take the space below it.
				Controls.Add(toolBar);
			}
			// The text view is shown first, so a control without a LOB shows a blank editor.
			ShowView(edText);
			ResumeLayout(false);
			// With no LOB yet, this disables Load, Save and Clear and shows the empty-size text.
			UpdateButtons();
		}

		#region Properties

		/// <summary>
		/// When true the value cannot be changed.
		/// </summary>
		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				// Only the two text views are switched; the hex view is always read-only, and
				// images are never edited in place.
				readOnly = value;
				edText.ReadOnly = value;
				edRichText.ReadOnly = value;
				UpdateButtons();
			}
		}

		/// <summary>
		/// Holds the edits only after ApplyChanges has run.
		/// </summary>
		public ILobData LobData
		{
			get { return lobData; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Shows the LOB and starts editing it.
		/// </summary>
		public void BeginEdit(ILobData data)
		{
			lobData = data;
			// Both flags are reset so nothing pending from the previous LOB is written into this
			// one.
			textChanged = false;
			valueCleared = false;
			if (cbFormat != null)
			{
				// Resetting the combo to Auto under updating keeps Format_Changed from running, so
				// the value is shown only once, below.
				updating = true;
				cbFormat.SelectedIndex = 0;
				updating = false;
			}
			ShowValue();
		}

		/// <summary>
		/// Puts the text edited in the view into the LOB.
		/// </summary>
		public void ApplyChanges()
		{
			// Nothing is written while read-only or with no LOB, and in that case the flags stay
			// as they were.
			if (lobData == null || readOnly)
				return;
			// Clear followed by no typing stores DBNull; if text was typed after Clear, the typed
			// text wins in the next branch.
			if (valueCleared && !textChanged)
			{
				lobData.Value = DBNull.Value;
			}
			else if (textChanged)
			{
				// Rich text is written as its RTF markup; every other format is written from the
				// plain text box.
				string text = shownFormat == LobFormat.LobRichText ? edRichText.Rtf : edText.Text;
				// A binary LOB gets the text's bytes in the default encoding; a text LOB gets the
				// string itself.
				if (lobData.Binary)
					lobData.Value = Encoding.Default.GetBytes(text);
				else
					lobData.Value = text;
			}
			// Resetting the flags means a second call writes nothing unless more edits follow.
			textChanged = false;
			valueCleared = false;
		}

		/// <summary>
		/// Moves the focus to the visible view.
		/// </summary>
		public void UpdateFocus()
		{
			Control view = VisibleView;
			// CanFocus is false for a hidden or disabled view, so in that case nothing is focused.
			if (view != null && view.CanFocus)
				view.Focus();
		}

		#endregion

		#region View

		/// <summary>
		/// ShowView keeps at most one view visible, so the first visible one is the current view;
		/// the result is null when none is visible.
		/// </summary>
		private Control VisibleView
		{
			get
			{
				foreach (Control control in new Control[] { edText, edRichText, pnImage, edHex })
				{
					if (control.Visible)
						return control;
				}
				return null;
			}
		}

		/// <summary>
		/// The view must be one of the four views and not null, because BringToFront is called on
		/// it.
		/// </summary>
		private void ShowView(Control view)
		{
			foreach (Control control in new Control[] { edText, edRichText, pnImage, edHex })
				control.Visible = control == view;
			view.BringToFront();
		}

		private LobFormat SelectedFormat
		{
			// Math.Max turns the -1 index of an empty selection into 0, which reads as Auto. A
			// compact control has no combo and always uses Auto.
			get { return cbFormat == null ? LobFormat.LobUnknown : formats[Math.Max(cbFormat.SelectedIndex, 0)]; }
		}

		/// <summary>
		/// Shows the value in the view of the chosen format (the detected one for Auto).
		/// </summary>
		private void ShowValue()
		{
			// updating stays set for the whole method, so clearing and filling the views does not
			// mark the value changed. The finally block restores it and refreshes the buttons on
			// every exit, including the early returns.
			updating = true;
			try
			{
				edText.Text = string.Empty;
				edRichText.Text = string.Empty;
				edHex.Text = string.Empty;
				// The previous image is disposed and dropped before another one is shown.
				if (pbImage.Image != null)
				{
					pbImage.Image.Dispose();
					pbImage.Image = null;
				}
				if (lobData == null)
				{
					ShowView(edText);
					return;
				}

				// Order of choice: the combo format; if that is Auto (LobUnknown), the LOB's
				// detected format; if that is also LobUnknown, LobBinary for a binary LOB and
				// LobAscii otherwise. For example, Auto on an undetected binary LOB ends in the
				// hex view.
				LobFormat format = SelectedFormat;
				if (format == LobFormat.LobUnknown)
					format = lobData.DetectedFormat;
				if (format == LobFormat.LobUnknown)
					format = lobData.Binary ? LobFormat.LobBinary : LobFormat.LobAscii;
				shownFormat = format;

				object value = lobData.Value;
				// Both null and DBNull count as empty; each view is then shown blank, without
				// asking the LOB for a formatted value.
				bool isNull = value == null || value == DBNull.Value;
				if (format == LobFormat.LobBinary)
				{
					edHex.Text = isNull ? string.Empty : FormatHex(lobData.GetFormattedValue(LobFormat.LobBinary) as byte[]);
					ShowView(edHex);
				}
				else if (LobFormatDetector.IsImage(format))
				{
					try
					{
						// A null value leaves the picture box empty but still shows the image
						// panel.
						pbImage.Image = isNull ? null : lobData.GetFormattedValue(format) as Image;
					}
					catch (Exception)
					{
						// Not a valid picture: the bytes are shown instead.
						edHex.Text = FormatHex(lobData.GetFormattedValue(LobFormat.LobBinary) as byte[]);
						// shownFormat is switched to binary so that ApplyChanges and Save treat
						// the value as the bytes now on screen. The return skips ShowView(pnImage)
						// below, but finally still runs.
						shownFormat = LobFormat.LobBinary;
						ShowView(edHex);
						return;
					}
					ShowView(pnImage);
				}
				else if (format == LobFormat.LobRichText)
				{
					// The RTF markup is read as the LOB's text form (LobAscii) and then handed to
					// the rich text box.
					string rtf = isNull ? string.Empty : lobData.GetFormattedValue(LobFormat.LobAscii) as string;
					try
					{
						// Text that is not valid RTF makes the Rtf setter throw ArgumentException;
						// it is then shown as plain text in the same rich text box.
						edRichText.Rtf = rtf;
					}
					catch (ArgumentException)
					{
						edRichText.Text = rtf;
					}
					ShowView(edRichText);
				}
				else
				{
					// Every other format, including LobAscii, uses the plain text box.
					edText.Text = isNull ? string.Empty : lobData.GetFormattedValue(LobFormat.LobAscii) as string;
					ShowView(edText);
				}
			}
			finally
			{
				updating = false;
				UpdateButtons();
			}
		}

		/// <summary>
		/// Offset, 16 bytes in hex and the same bytes as characters per line.
		/// </summary>
		private static string FormatHex(byte[] data)
		{
			// A null array, for example when the LOB gives no bytes, yields an empty dump.
			if (data == null)
				return string.Empty;
			// The capacity is an estimate of about four characters per byte (three for hex, one
			// for text) plus 16; the builder grows if needed.
			StringBuilder sb = new StringBuilder(data.Length * 4 + 16);
			// Each line holds the offset as 8 hex digits, two spaces, 16 cells of "XX ", a space,
			// then up to 16 characters. For example, 20 bytes give two lines at offsets 00000000
			// and 00000010, and the second line has 4 byte cells plus 12 blank cells.
			for (int offset = 0; offset < data.Length; offset += 16)
			{
				sb.Append(offset.ToString("X8")).Append("  ");
				for (int i = 0; i < 16; i++)
				{
					// Past the end of the data, three spaces per missing byte keep the character
					// column aligned on the last, short line.
					if (offset + i < data.Length)
						sb.Append(data[offset + i].ToString("X2")).Append(' ');
					else
						sb.Append("   ");
				}
				sb.Append(' ');
				for (int i = 0; i < 16 && offset + i < data.Length; i++)
				{
					byte b = data[offset + i];
					// Bytes 32 to 126 are shown as their character and all others as a dot; for
					// example, 0x41 shows "A" and 0x0A shows ".".
					sb.Append(b >= 32 && b < 127 ? (char)b : '.');
				}
				sb.Append("\r\n");
			}
			return sb.ToString();
		}

		private void UpdateButtons()
		{
			// A compact control has no buttons to update.
			if (toolBar == null)
				return;
			// A cleared value counts as empty even though the LOB still holds it until
			// ApplyChanges.
			bool hasValue = lobData != null && lobData.Value != null && lobData.Value != DBNull.Value && !valueCleared;
			btLoad.Enabled = lobData != null && !readOnly;
			// Clear is enabled only when there is something to clear: a stored value or typed
			// text.
			btClear.Enabled = lobData != null && !readOnly && (hasValue || textChanged);
			// Save is disabled while text edits are not yet applied, and when the value is empty
			// or cleared.
			btSave.Enabled = hasValue && !textChanged;
			// The size is read from the LOB, not from the view, so it does not follow typing until
			// ApplyChanges; a size of 0 shows the empty-size text.
			long size = lobData == null || valueCleared ? 0 : lobData.Size;
			lbSize.Text = size == 0 ? SR.LobViewControl_SizeEmpty : string.Format(SR.LobViewControl_SizeFormat, size);
		}

		#endregion

		#region Event handlers

		private void Text_Changed(object sender, EventArgs e)
		{
			// Changes made by the code under updating are ignored, so only user edits mark the
			// value changed.
			if (updating)
				return;
			textChanged = true;
			UpdateButtons();
		}

		private void Format_Changed(object sender, EventArgs e)
		{
			if (updating)
				return;
			// Pending edits are written to the LOB before the view is rebuilt, so switching the
			// format keeps them; ShowValue then reads the value back in the new format.
			ApplyChanges();
			ShowValue();
		}

		private static string GetFilter(LobFormat format)
		{
			// The format's own filter comes first, then the any-file filter. Auto, binary and
			// unlisted formats use the binary filter, and GIF, JPEG and PNG share the image
			// filter.
			switch (format)
			{
				case LobFormat.LobAscii:
					return SR.PlainTextFileFilter + "|" + GlossaryRes.AnyFileFilter;
				case LobFormat.LobRichText:
					return SR.RichTextFileFilter + "|" + GlossaryRes.AnyFileFilter;
				case LobFormat.LobBmp:
					return SR.BitmapFileFilter + "|" + GlossaryRes.AnyFileFilter;
				case LobFormat.LobGif:
				case LobFormat.LobJpg:
				case LobFormat.LobPng:
					return SR.ImageFileFilter + "|" + GlossaryRes.AnyFileFilter;
				default:
					return SR.BinaryFileFilter + "|" + GlossaryRes.AnyFileFilter;
			}
		}

		private void Load_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				// The filter follows the combo choice, not the shown format, so on Auto the binary
				// filter is used. FilterIndex is one-based, so 2 preselects the second entry of
				// the combined filter.
				dialog.Filter = GetFilter(SelectedFormat);
				dialog.FilterIndex = 2;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				try
				{
					// The flags are reset first, because the loaded value replaces any unapplied
					// edits or clearing.
					textChanged = false;
					valueCleared = false;
					// The LOB loads the file in the chosen format. A text LOB then takes the whole
					// file, read as text in the default encoding, as its value.
					lobData.Load(dialog.FileName, SelectedFormat);
					if (!lobData.Binary)
					{
						// A text value takes the file's text.
						using (StreamReader reader = new StreamReader(dialog.FileName, Encoding.Default))
						{
							lobData.Value = reader.ReadToEnd();
						}
					}
				}
				catch (Exception ex)
				{
					// A failed load is reported, and the view is still redrawn from whatever the
					// LOB now holds.
					ServiceManager.Messages.ShowError(this, ex.Message);
				}
				ShowValue();
			}
		}

		private void Save_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				// On Auto the format actually shown is used, so a detected image gets the image
				// filter. FilterIndex 1 preselects the format's own filter.
				LobFormat format = SelectedFormat == LobFormat.LobUnknown ? shownFormat : SelectedFormat;
				dialog.Filter = GetFilter(format);
				dialog.FilterIndex = 1;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				try
				{
					// Errors are shown to the user, and the view and flags are left as they were.
					lobData.Save(dialog.FileName, format);
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this, ex.Message);
				}
			}
		}

		private void Clear_Click(object sender, EventArgs e)
		{
			// All views are emptied under updating so Text_Changed does not fire. The LOB itself
			// becomes DBNull only when ApplyChanges sees valueCleared.
			updating = true;
			edText.Text = string.Empty;
			edRichText.Text = string.Empty;
			edHex.Text = string.Empty;
			pbImage.Image = null;
			updating = false;
			textChanged = false;
			valueCleared = true;
			UpdateButtons();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// The image still shown is disposed along with the control; ShowValue disposes earlier
			// images as it replaces them.
			if (disposing && pbImage.Image != null)
			{
				pbImage.Image.Dispose();
				pbImage.Image = null;
			}
			base.Dispose(disposing);
		}
	}
}
