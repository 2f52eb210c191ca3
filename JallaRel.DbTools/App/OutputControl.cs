/*
 * Shows the output service's panes as a drop-down, sorted by each pane's Index, above a read-only
 * monospace text box that holds the active pane's text. Choosing a pane in the drop-down sets the
 * service's ActivePane. UpdatePane then reloads the whole text box from that pane. TextFlushed
 * appends only the new text, and only for the active pane. The fillingPanes flag stops refills and
 * selections made by this code from being sent back to the service. If ServiceManager.Output is
 * not an OutputService, no events are subscribed and the control stays empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// The Output window: a pane selector above the text of the active pane. Text flushed to the
	/// active pane is appended; switching panes reloads the text.
	/// </summary>
	internal class OutputControl : ToolWindowControl, IClipboardUser
	{
		private ComboBox cbPanes;
		private TextBox tbText;
		private OutputService service;
		/// <summary>
		/// True while this code itself changes the combo box items or selection;
		/// cbPanes_SelectedIndexChanged ignores changes made then, so they are not written back as
		/// ActivePane.
		/// </summary>
		private bool fillingPanes;

		public OutputControl()
		{
			cbPanes = new ComboBox();
			cbPanes.Dock = DockStyle.Top;
			cbPanes.DropDownStyle = ComboBoxStyle.DropDownList;
			cbPanes.SelectedIndexChanged += new EventHandler(cbPanes_SelectedIndexChanged);

			tbText = new TextBox();
			tbText.Dock = DockStyle.Fill;
			tbText.Multiline = true;
			tbText.ReadOnly = true;
			tbText.WordWrap = false;
			tbText.ScrollBars = ScrollBars.Both;
			tbText.BackColor = SystemColors.Window;
			tbText.Font = new Font(FontFamily.GenericMonospace, 9f);

			// The Fill text box is added before the Top combo box so that the combo box takes the
			// top edge and the text box fills the rest; in the reverse order the text box would
			// lie under the combo box.
			Controls.Add(tbText);
			Controls.Add(cbPanes);
			HelpKeyword = CommonHelpKeywords.OptionsEnvironmentOutput;

			service = ServiceManager.Output as OutputService;
			if (service != null)
			{
				service.UpdatePane += new EventHandler(service_UpdatePane);
				service.TextFlushed += new OutputEventHandler(service_TextFlushed);
				FillPanes();
				ShowActivePane();
			}
		}

		private void FillPanes()
		{
			fillingPanes = true;
			try
			{
				cbPanes.Items.Clear();
				// A Hashtable keeps no order, so the panes are copied out and sorted by Index to
				// give the list a stable order.
				Pane[] panes = new Pane[service.PaneHash.Count];
				service.PaneHash.Values.CopyTo(panes, 0);
				Array.Sort(panes, delegate(Pane a, Pane b) { return a.Index.CompareTo(b.Index); });
				cbPanes.Items.AddRange(panes);
			}
			finally
			{
				fillingPanes = false;
			}
		}

		private void ShowActivePane()
		{
			// Nothing changes when the active pane name does not resolve to a pane.
			Pane pane = service.GetPane(service.ActivePane);
			if (pane == null)
				return;

			// A count that differs from the service's means panes were added or removed since the
			// last fill, so the list is rebuilt before the pane is selected.
			if (cbPanes.Items.Count != service.PaneHash.Count)
				FillPanes();
			fillingPanes = true;
			try
			{
				cbPanes.SelectedItem = pane;
			}
			finally
			{
				fillingPanes = false;
			}
			// Line endings are normalised in two steps: every CRLF becomes LF, then every LF
			// becomes CRLF, so both "a\nb" and "a\r\nb" end as "a\r\nb"; a multiline TextBox
			// breaks lines only at CRLF.
			tbText.Text = pane.Text.ToString().Replace("\r\n", "\n").Replace("\n", "\r\n");
			ScrollToEnd();
		}

		private void ScrollToEnd()
		{
			tbText.SelectionStart = tbText.TextLength;
			tbText.ScrollToCaret();
		}

		private void cbPanes_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!fillingPanes && cbPanes.SelectedItem != null)
				service.ActivePane = ((Pane)cbPanes.SelectedItem).Name;
		}

		private void service_UpdatePane(object sender, EventArgs e)
		{
			ShowActivePane();
		}

		private void service_TextFlushed(object sender, OutputEventArgs e)
		{
			// Text flushed to another pane is not shown here; it appears when that pane becomes
			// active, because ShowActivePane reloads the pane's whole Text.
			if (e.Pane != service.ActivePane)
				return;
			if (e.Text.Length > 0)
				tbText.AppendText(e.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"));
			if (e.Line >= 0)
				ScrollToEnd();
		}

		#region IClipboardUser
		public bool CanCopy
		{
			get { return tbText.SelectionLength > 0; }
		}

		public bool CanCut
		{
			get { return false; }
		}

		public bool CanPaste
		{
			get { return false; }
		}

		public void Copy()
		{
			tbText.Copy();
		}

		public void Cut()
		{
			// The output text is read-only.
		}

		public void Paste()
		{
			// The output text is read-only.
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing stops the service from calling into a disposed control; removing a new
			// delegate works because delegates with the same target and method compare equal.
			if (disposing && service != null)
			{
				service.UpdatePane -= new EventHandler(service_UpdatePane);
				service.TextFlushed -= new OutputEventHandler(service_TextFlushed);
			}
			base.Dispose(disposing);
		}
	}
}
