// Stand-in for the Internet Explorer WebBrowser ActiveX control, which this machine lacks: a plain
// control that takes the navigation calls, shows the address (and, for a local file, the file's
// text), keeps the back/forward history, and raises the events the program listens to.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools.Win32;

namespace JallaRel.DbTools.WebBrowser
{
	public class AxWebBrowser : UserControl, ISupportInitialize
	{
		#region Fields

		// Every live browser, so a find request for an address can reach the browser showing it.
		private static ArrayList browsers = new ArrayList();
		private static float[] zoomSizes = new float[] { 7f, 8.25f, 9.75f, 12f, 15f };

		private Label addressLabel;
		private RichTextBox view;
		private ArrayList history = new ArrayList();
		private int historyIndex = -1;
		private string locationURL = string.Empty;
		private string locationName = string.Empty;
		private bool busy = false;
		private bool registerAsDropTarget = true;
		private int zoom = 2;
		private AxHost.State ocxState;
		private BrowserDocument document;

		#endregion

		public AxWebBrowser()
		{
			addressLabel = new Label();
			addressLabel.Dock = DockStyle.Top;
			addressLabel.AutoEllipsis = true;
			addressLabel.Height = 20;
			addressLabel.TextAlign = ContentAlignment.MiddleLeft;
			addressLabel.BackColor = SystemColors.Info;
			addressLabel.ForeColor = SystemColors.InfoText;

			view = new RichTextBox();
			view.Dock = DockStyle.Fill;
			view.ReadOnly = true;
			view.DetectUrls = true;
			view.BorderStyle = BorderStyle.None;
			view.BackColor = SystemColors.Window;
			view.WordWrap = true;
			view.LinkClicked += new LinkClickedEventHandler(view_LinkClicked);
			view.SelectionChanged += new EventHandler(view_SelectionChanged);

			Controls.Add(view);
			Controls.Add(addressLabel);

			document = new BrowserDocument(this);
			ApplyZoom();
			browsers.Add(this);
		}

		#region Events

		public event DWebBrowserEvents_CommandStateChangeEventHandler CommandStateChange_Event;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete_Event;
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2_Event;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange_Event;

		#endregion

		#region Properties

		/// <summary>
		/// Whether files dropped on the browser are opened in it.
		/// </summary>
		public bool RegisterAsDropTarget
		{
			get { return registerAsDropTarget; }
			set
			{
				registerAsDropTarget = value;
				view.AllowDrop = value;
			}
		}

		/// <summary>
		/// The saved state of the ActiveX control; the stand-in has none of its own and keeps it.
		/// </summary>
		[Browsable(false)]
		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState = value; }
		}

		public bool Busy
		{
			get { return busy; }
		}

		public string LocationURL
		{
			get { return locationURL; }
		}

		public string LocationName
		{
			get { return locationName; }
		}

		/// <summary>
		/// The document shown; it runs the find command (IOleCommandTarget).
		/// </summary>
		public object Document
		{
			get { return document; }
		}

		/// <summary>
		/// The browser object itself, handed to a new-window request so the page opens in it.
		/// </summary>
		public object Application
		{
			get { return this; }
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		#endregion

		#region Navigation

		public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			string url = URL == null ? string.Empty : URL.ToString();

			// A new address cuts off the forward history.
			if (historyIndex < history.Count - 1)
				history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
			history.Add(url);
			historyIndex = history.Count - 1;

			Load(url);
		}

		public void GoBack()
		{
			if (historyIndex > 0)
			{
				historyIndex--;
				Load((string)history[historyIndex]);
			}
		}

		public void GoForward()
		{
			if (historyIndex < history.Count - 1)
			{
				historyIndex++;
				Load((string)history[historyIndex]);
			}
		}

		public new void Refresh()
		{
			if (historyIndex >= 0)
				Load((string)history[historyIndex]);
		}

		public void Stop()
		{
			// Loading finishes within Navigate2, so there is never a load in progress to stop.
			busy = false;
		}

		private void Load(string url)
		{
			busy = true;
			RaiseStatusText(url);

			locationURL = url;
			string path = LocalPath(url);
			string text;
			if (path != null && File.Exists(path))
			{
				locationName = Path.GetFileName(path);
				try
				{
					text = File.ReadAllText(path);
				}
				catch (Exception ex)
				{
					text = ex.Message;
				}
			}
			else if (path != null && Directory.Exists(path))
			{
				locationName = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, '/', '\\'));
				text = string.Join(Environment.NewLine, Directory.GetFileSystemEntries(path));
			}
			else
			{
				// Pages from the web are not rendered here; the address is shown instead.
				locationName = url;
				text = url;
			}

			addressLabel.Text = url;
			view.Text = text;
			view.SelectionStart = 0;
			ApplyZoom();

			busy = false;
			RaiseCommandStateChange((int)CSC.CSC_NAVIGATEBACK, historyIndex > 0);
			RaiseCommandStateChange((int)CSC.CSC_NAVIGATEFORWARD, historyIndex < history.Count - 1);
			RaiseStatusText(string.Empty);

			object completedUrl = url;
			DWebBrowserEvents2_DocumentCompleteEventHandler handler = DocumentComplete_Event;
			if (handler != null)
				handler(this, ref completedUrl);
		}

		/// <summary>
		/// The file system path of a file: address or plain path, or null for other addresses.
		/// </summary>
		private static string LocalPath(string url)
		{
			if (url == null || url.Length == 0)
				return null;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				if (uri.IsFile)
					return uri.LocalPath;
				return null;
			}
			return Path.IsPathRooted(url) ? url : null;
		}

		#endregion

		#region Commands

		public OLECMDF QueryStatusWB(OLECMDID cmdID)
		{
			switch (cmdID)
			{
				case OLECMDID.OLECMDID_COPY:
					return view.SelectionLength > 0
						? OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED
						: OLECMDF.OLECMDF_SUPPORTED;
				case OLECMDID.OLECMDID_PRINT:
				case OLECMDID.OLECMDID_ZOOM:
					return OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED;
				default:
					return (OLECMDF)0;
			}
		}

		public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			switch (cmdID)
			{
				case OLECMDID.OLECMDID_COPY:
					if (view.SelectionLength > 0)
						view.Copy();
					break;
				case OLECMDID.OLECMDID_PRINT:
					Print(cmdexecopt != OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER);
					break;
				case OLECMDID.OLECMDID_ZOOM:
					// With a size 0..4 given the text size changes; the current size is returned.
					if (pvaIn is int)
					{
						zoom = Math.Max(0, Math.Min(zoomSizes.Length - 1, (int)pvaIn));
						ApplyZoom();
					}
					pvaOut = zoom;
					break;
			}
		}

		private void ApplyZoom()
		{
			view.Font = new Font(FontFamily.GenericSansSerif, zoomSizes[zoom]);
		}

		private void Print(bool prompt)
		{
			PrintDocument printDocument = new PrintDocument();
			printDocument.DocumentName = locationName;
			string[] lines = view.Text.Split('\n');
			int next = 0;
			printDocument.PrintPage += delegate(object sender, PrintPageEventArgs e)
			{
				float y = e.MarginBounds.Top;
				float lineHeight = view.Font.GetHeight(e.Graphics);
				while (next < lines.Length && y + lineHeight <= e.MarginBounds.Bottom)
				{
					e.Graphics.DrawString(lines[next].TrimEnd('\r'), view.Font, Brushes.Black, e.MarginBounds.Left, y);
					y += lineHeight;
					next++;
				}
				e.HasMorePages = next < lines.Length;
			};
			if (prompt)
			{
				using (PrintDialog dialog = new PrintDialog())
				{
					dialog.Document = printDocument;
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return;
				}
			}
			printDocument.Print();
		}

		/// <summary>
		/// Selects the next place after the selection where the text occurs; false when there is none.
		/// </summary>
		internal bool FindNext(string text)
		{
			if (text == null || text.Length == 0)
				return false;
			int start = view.SelectionStart + view.SelectionLength;
			int found = view.Find(text, Math.Min(start, view.TextLength), RichTextBoxFinds.None);
			if (found < 0 && start > 0)
				found = view.Find(text, 0, RichTextBoxFinds.None);
			if (found >= 0)
			{
				view.Select(found, text.Length);
				view.ScrollToCaret();
			}
			return found >= 0;
		}

		/// <summary>
		/// Marks every occurrence of each keyword with a highlight colour (red on yellow).
		/// </summary>
		internal void Highlight(string[] keywords)
		{
			int keepStart = view.SelectionStart;
			// The text is only formatted, not changed; the box takes formatting while writable.
			view.ReadOnly = false;
			foreach (string keyword in keywords)
			{
				if (keyword == null || keyword.Length == 0)
					continue;
				int index = 0;
				while (index < view.TextLength)
				{
					int found = view.Find(keyword, index, RichTextBoxFinds.None);
					if (found < 0)
						break;
					view.Select(found, keyword.Length);
					view.SelectionBackColor = Color.Yellow;
					view.SelectionColor = Color.Red;
					index = found + keyword.Length;
				}
			}
			view.Select(keepStart, 0);
			view.ReadOnly = true;
		}

		internal static AxWebBrowser FindBrowser(string url)
		{
			for (int i = browsers.Count - 1; i >= 0; i--)
			{
				AxWebBrowser browser = (AxWebBrowser)browsers[i];
				if (browser.LocationURL == url)
					return browser;
			}
			return null;
		}

		#endregion

		#region Event raising

		private void RaiseCommandStateChange(int command, bool enable)
		{
			DWebBrowserEvents_CommandStateChangeEventHandler handler = CommandStateChange_Event;
			if (handler != null)
				handler(command, enable);
		}

		private void RaiseStatusText(string text)
		{
			DWebBrowserEvents2_StatusTextChangeEventHandler handler = StatusTextChange_Event;
			if (handler != null)
				handler(text);
		}

		private void view_SelectionChanged(object sender, EventArgs e)
		{
			// The copy command's state follows the selection.
			RaiseCommandStateChange((int)CSC.CSC_UPDATECOMMANDS, true);
		}

		/// <summary>
		/// A link opens here; with Shift held it asks for a new window, and opens in the browser
		/// the handler hands back (or here when none is given).
		/// </summary>
		private void view_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			object flags = null, target = null, postData = null, headers = null;
			object url = e.LinkText;
			if ((Control.ModifierKeys & Keys.Shift) != 0)
			{
				object newBrowser = null;
				bool cancel = false;
				DWebBrowserEvents2_NewWindow2EventHandler handler = NewWindow2_Event;
				if (handler != null)
					handler(ref newBrowser, ref cancel);
				if (cancel)
					return;
				AxWebBrowser other = newBrowser as AxWebBrowser;
				if (other != null)
				{
					other.Navigate2(ref url, ref flags, ref target, ref postData, ref headers);
					return;
				}
			}
			Navigate2(ref url, ref flags, ref target, ref postData, ref headers);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				browsers.Remove(this);
			base.Dispose(disposing);
		}

		#endregion

		#region BrowserDocument

		/// <summary>
		/// The shown document as a command target: the find command asks for a word and selects
		/// its next occurrence.
		/// </summary>
		private class BrowserDocument : IOleCommandTarget
		{
			private AxWebBrowser owner;
			private string lastWord = string.Empty;

			public BrowserDocument(AxWebBrowser owner)
			{
				this.owner = owner;
			}

			public void Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, ref object pvaIn, ref object pvaOut)
			{
				if (pguidCmdGroup != GuidList.GuidHighlightWord || nCmdID != 1)
					return;

				string word = pvaIn as string;
				if (word == null)
				{
					word = AskWord();
					if (word == null)
						return;
				}
				lastWord = word;
				pvaOut = owner.FindNext(word);
			}

			private string AskWord()
			{
				using (Form form = new Form())
				{
					TextBox box = new TextBox();
					Button ok = new Button();
					Button cancel = new Button();
					form.Text = "Find";
					form.FormBorderStyle = FormBorderStyle.FixedDialog;
					form.StartPosition = FormStartPosition.CenterParent;
					form.MinimizeBox = false;
					form.MaximizeBox = false;
					form.ShowInTaskbar = false;
					form.ClientSize = new Size(300, 64);
					box.SetBounds(8, 8, 284, 20);
					box.Text = lastWord;
					ok.Text = "OK";
					ok.DialogResult = DialogResult.OK;
					ok.SetBounds(136, 34, 75, 23);
					cancel.Text = "Cancel";
					cancel.DialogResult = DialogResult.Cancel;
					cancel.SetBounds(217, 34, 75, 23);
					form.Controls.AddRange(new Control[] { box, ok, cancel });
					form.AcceptButton = ok;
					form.CancelButton = cancel;
					if (form.ShowDialog(owner) != DialogResult.OK)
						return null;
					return box.Text;
				}
			}
		}

		#endregion
	}
}
