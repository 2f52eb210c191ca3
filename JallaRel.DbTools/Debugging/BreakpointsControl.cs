/*
 * Shows the debugger's breakpoint requests as a two-column list and keeps it in step with the
 * debugger. It rebuilds the whole list on every StateChanged. The Delete key removes breakpoints
 * only through DebuggerModule.RemoveBreakpoint, which raises StateChanged, and that is how the
 * list refreshes. Dispose drops the subscription taken in the constructor.
 */
namespace JallaRel.DbTools.Debugging
{
	using System;
	using System.Windows.Forms;
	using JallaRel.DbTools.Controls;

	/// <summary>
	/// The breakpoints window: the breakpoints of all documents (document and line); Delete
	/// removes the selected ones, a double click opens the document at the line.
	/// </summary>
	internal class BreakpointsControl : ToolWindowControl
	{
		private DebuggerModule debugger;
		private ListView lvBreakpoints;

		public BreakpointsControl(DebuggerModule debugger)
		{
			this.debugger = debugger;
			lvBreakpoints = new ListView();
			lvBreakpoints.Dock = DockStyle.Fill;
			lvBreakpoints.View = View.Details;
			lvBreakpoints.FullRowSelect = true;
			lvBreakpoints.HideSelection = false;
			lvBreakpoints.Columns.Add(SR.BreakpointsCaption, 320, HorizontalAlignment.Left);
			lvBreakpoints.Columns.Add(StringsRes.Line, 60, HorizontalAlignment.Right);
			lvBreakpoints.KeyDown += new KeyEventHandler(lvBreakpoints_KeyDown);
			lvBreakpoints.DoubleClick += new EventHandler(lvBreakpoints_DoubleClick);
			Controls.Add(lvBreakpoints);
			// The subscription is removed in Dispose; until then the debugger holds a reference to
			// this control.
			debugger.StateChanged += new EventHandler(Debugger_StateChanged);
			FillBreakpoints();
		}

		private void FillBreakpoints()
		{
			// BeginUpdate and EndUpdate sit in try/finally so the list repaints once and is never
			// left frozen if enumeration throws.
			lvBreakpoints.BeginUpdate();
			try
			{
				lvBreakpoints.Items.Clear();
				foreach (BreakpointRequest request in debugger.BreakpointRequests)
				{
					ListViewItem item = new ListViewItem(request.Document);
					item.SubItems.Add((request.Position.Y + 1).ToString());
					// The request is kept in Tag so Delete and double click get it back without
					// looking it up again.
					item.Tag = request;
					lvBreakpoints.Items.Add(item);
				}
			}
			finally
			{
				lvBreakpoints.EndUpdate();
			}
		}

		private void Debugger_StateChanged(object sender, EventArgs e)
		{
			FillBreakpoints();
		}

		private void lvBreakpoints_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the Delete key acts here; every other key keeps the ListView's default
			// handling.
			if (e.KeyCode != Keys.Delete)
				return;
			foreach (ListViewItem item in lvBreakpoints.SelectedItems)
				debugger.RemoveBreakpoint((BreakpointRequest)item.Tag);
		}

		private void lvBreakpoints_DoubleClick(object sender, EventArgs e)
		{
			if (lvBreakpoints.SelectedItems.Count == 0)
				return;
			// With several rows selected, only the first is opened.
			BreakpointRequest request = (BreakpointRequest)lvBreakpoints.SelectedItems[0].Tag;
			IDocument document = ServiceManager.Documents.FindDocument(request.Document);
			// Only an already open document with a window is shown; nothing is opened here.
			if (document == null || document.Window == null)
				return;
			document.Window.Activate();
			ConnectedDocument connected = document as ConnectedDocument;
			// The caret moves to column 0 of the breakpoint's line, and only when the document has
			// a text editor.
			if (connected != null && connected.TextEditor != null)
				connected.TextEditor.CaretPosition = new System.Drawing.Point(0, request.Position.Y);
		}

		protected override void Dispose(bool disposing)
		{
			// A delegate built from the same method and target compares equal, so this removes the
			// handler added in the constructor.
			if (disposing)
				debugger.StateChanged -= new EventHandler(Debugger_StateChanged);
			base.Dispose(disposing);
		}
	}
}
