/*
 * Lists the stopped program's call stack and keeps it in step with the debugger. On every
 * StateChanged the list is rebuilt from DebuggerModule.Program.CallStack, and the debugger's
 * CurrentFrame is shown in bold. A double click sets CurrentFrame, which makes the debugger show
 * the frame and raise StateChanged, and the list is then refilled with the new bold row.
 */
namespace JallaRel.DbTools.Debugging
{
	using System;
	using System.Windows.Forms;
	using JallaRel.DbTools.Controls;

	/// <summary>
	/// The call stack window: the frames of the stopped program, the innermost first; a double
	/// click shows the frame's statement and makes it the frame watches are evaluated in.
	/// </summary>
	internal class CallStackControl : ToolWindowControl
	{
		private DebuggerModule debugger;
		private ListView lvFrames;

		public CallStackControl(DebuggerModule debugger)
		{
			this.debugger = debugger;
			lvFrames = new ListView();
			lvFrames.Dock = DockStyle.Fill;
			lvFrames.View = View.Details;
			lvFrames.FullRowSelect = true;
			lvFrames.HideSelection = false;
			// MultiSelect is off so a double click always names exactly one frame.
			lvFrames.MultiSelect = false;
			lvFrames.Columns.Add(SR.CallStackCaption, 400, HorizontalAlignment.Left);
			lvFrames.DoubleClick += new EventHandler(lvFrames_DoubleClick);
			Controls.Add(lvFrames);
			debugger.StateChanged += new EventHandler(Debugger_StateChanged);
			FillFrames();
		}

		private void FillFrames()
		{
			lvFrames.BeginUpdate();
			try
			{
				lvFrames.Items.Clear();
				// Outside break mode the list stays empty; the early return still runs EndUpdate
				// in the finally block.
				if (!debugger.InBreakMode || debugger.Program == null)
					return;
				foreach (IStackFrame frame in debugger.Program.CallStack)
				{
					ListViewItem item = new ListViewItem(frame.Name);
					item.Tag = frame;
					// This is a reference comparison with the debugger's current frame; that frame
					// is the one Evaluate uses.
					if (frame == debugger.CurrentFrame)
						item.Font = new System.Drawing.Font(lvFrames.Font, System.Drawing.FontStyle.Bold);
					lvFrames.Items.Add(item);
				}
			}
			finally
			{
				lvFrames.EndUpdate();
			}
		}

		private void Debugger_StateChanged(object sender, EventArgs e)
		{
			FillFrames();
		}

		private void lvFrames_DoubleClick(object sender, EventArgs e)
		{
			if (lvFrames.SelectedItems.Count > 0)
				debugger.CurrentFrame = (IStackFrame)lvFrames.SelectedItems[0].Tag;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				debugger.StateChanged -= new EventHandler(Debugger_StateChanged);
			base.Dispose(disposing);
		}
	}
}
