/*
 * Collects text written to named output panes and shows it in a tool window. Every public write,
 * clear and pane switch is marshalled onto the thread of a shared marshal control through
 * BeginInvoke, so OutputManagement runs there. Text for the active pane is gathered in
 * lastTextOutput and moved into the pane by a one-shot 300 ms timer, so a burst of writes ends in
 * one TextFlushed event. Text for other panes goes straight into their own buffer. Switching panes
 * stops the timer and flushes first, so buffered text lands in the pane it was written for. Error
 * lines are mapped to IError objects per pane and dropped again when the error list removes them.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Threading;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.App
{
	//IMPORTANT:
	//When the timer is stopped it's not so stopped, if fact it's just a request to stop
	//asynchronously. If the timer event has started before the stop request is set a new execution
	//of the event will happen before actually timer is stopped.
	//To assure the OutputControl isn't show with the data of the currentPane and the nextpane
	//(not synchronized), I've used a bufferized variation of the the same text syncronized with
	//the active pane.
	internal class OutputService : IOutputService
	{
		private IToolWindow outputWindow;
		private System.Timers.Timer timer;
		/// <summary>
		/// Pending text of the active pane only; emptied by every flush that gets past the window
		/// check.
		/// </summary>
		private StringBuilder lastTextOutput = new StringBuilder();
		private ErrorListEventHandler errorAddedHandler;
		/// <summary>
		/// Pane name to Pane; the order of AddPane calls gives each pane its index.
		/// </summary>
		private Hashtable paneHash;
		/// <summary>
		/// Pane the buffered text belongs to; null until the first read of ActivePane loads it.
		/// </summary>
		private Pane currentPane;

		private ISynchronizeInvoke invoker;
		private OutputActionDelegate outputDelegate;

		private EventHandler UpdatePane_;
		private OutputEventHandler TextFlushed_;
		
		public OutputService()
		{
			paneHash = new Hashtable(4);
			timer = new System.Timers.Timer();		
			((ISupportInitialize)(this.timer)).BeginInit();
			// One-shot: each Start yields one Elapsed, and OutputText restarts the timer only when
			// it is not running, so writes within the interval share one flush.
			this.timer.AutoReset = false;			
			this.timer.Interval = 300;
			this.timer.Elapsed += new System.Timers.ElapsedEventHandler(TimerElapsed);
			((ISupportInitialize)(this.timer)).EndInit();
			
			// Elapsed is raised on the marshal control's thread, so FlushOutputText runs on the
			// same thread as OutputManagement.
			this.timer.SynchronizingObject = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
			
			outputWindow = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateControl), 
				SR.OutputCaption, ServiceManager.ImageRepository.GetImage(112), ConfigRes.OutputWindowId);
			
			// The same control decides whether callers must be marshalled; the public methods
			// below queue OutputManagement with BeginInvoke and return without waiting for it.
			invoker = (ISynchronizeInvoke)ServiceManager.Globals[ConfigRes.MarshalControl];
			outputDelegate = new OutputActionDelegate(OutputManagement);
		}

		public string ActivePane
		{
			get
			{
				// Lazy: the first read restores the last used pane from the registry.
				if (currentPane == null)
					DefineActivePane();

				return currentPane.Name;
			}
			set
			{
				if (invoker.InvokeRequired)
				{
					invoker.BeginInvoke(outputDelegate, new object[] {OutputAction.SetActivePane, value, null});
				}
				else
				{
					OutputManagement(OutputAction.SetActivePane, value, null);
				}
			}
		}

		public Hashtable PaneHash
		{
			get{return paneHash;}
		}

		public IWindow Window
		{
			get{return outputWindow;}
		}
		
		public void AddPane(string name, string caption, int iconIndex, bool showTime)
		{
			// The index is the pane count before adding, so the first pane gets 0; a name already
			// present makes Hashtable.Add throw.
			paneHash.Add(name, new Pane(name, caption, iconIndex, paneHash.Count, showTime));
		}
		
		public Pane GetPane(string name)
		{
			return (Pane)paneHash[name];
		}

		public void OutputString(string paneName, string text)
		{
			OutputString(paneName, text, false);
		}
		
		public void OutputString(string paneName, string text,
			bool activatePane)
		{			
			if (invoker.InvokeRequired)
			{
				// Text and flag travel packed in one object array that OutputManagement unpacks by
				// position.
				invoker.BeginInvoke(outputDelegate,
					new object[] {OutputAction.OutputText, paneName, new object[]{text, activatePane}});
			}
			else
			{				
				OutputManagement(OutputAction.OutputText, paneName, new object[]{text, activatePane});
			}
		}
		
		public void OutputErrorString(string paneName, string text, IError error)
		{			
			if (invoker.InvokeRequired)
			{
				invoker.BeginInvoke(outputDelegate,
					new object[] {OutputAction.OutputError, paneName, new object[]{text, error}});
			}
			else
			{				
				OutputManagement(OutputAction.OutputError, paneName, new object[]{text, error});
			}
		}

		public void Clear(string paneName)
		{
			if (invoker.InvokeRequired)
			{
				invoker.BeginInvoke(outputDelegate,
					new object[] {OutputAction.Clear, paneName, null});
			}
			else
			{				
				OutputManagement(OutputAction.Clear, paneName, null);
			}
		}
		
		public void Unload()
		{
			// With no window, OutputManagement and FlushOutputText return early, so later writes
			// and flushes do nothing.
			outputWindow = null;
			timer.Stop();
		}
		
		private void DefineActivePane()
		{
			RegistryKey key = null;
			string activePane = "General";

			try
			{			
				// Reads the default value of the Output tool window key under the product key; a
				// missing key or value leaves "General".
				key = Registry.CurrentUser.OpenSubKey(
					ServiceManager.Globals[ConfigRes.ProductKey] + "Tool Windows\\Output");
				if (key != null)
					activePane = (string)key.GetValue(string.Empty, "General");
					
				currentPane = (Pane)paneHash[activePane];				
			}
			finally
			{
				//the recorded pane have been deleted
				if (currentPane == null)
					currentPane = (Pane)paneHash["General"];
					
				if (key != null)
					key.Close();
			}
		}

		private void OutputManagement(OutputAction action, string paneName, object[] parameters)
		{
			// Queued calls that arrive after Unload are ignored here.
			if (outputWindow == null) 
				return;

			switch (action)
			{
				case OutputAction.OutputError:
					OutputStringError(paneName,(string)parameters[0], (IError)parameters[1]);					
					break;
				case OutputAction.OutputText:
					OutputStringText(paneName,(string)parameters[0], (bool)parameters[1]);
					break;
				case OutputAction.SetActivePane:
					if (!paneHash.Contains(paneName)) 
					{
						Tracer.WriteInfoLine("Unregistered pane activation");
						return;
					}
					SetActivePane(paneName, false);
					break;
				// Only Clear reaches this branch.
				default:
					ClearPane(paneName);
					break;
			}
		}

		private void ClearPane(string paneName)
		{
			// The pane name must be registered.
			Pane pane = paneHash[paneName] as Pane;
			pane.Text.Length = 0;
			pane.LinesCount = 0;

			pane.errors.Clear();
			pane.IsGroup = false;
			FirePaneUpdated();
		}

		private void OutputStringError(string paneName, string text, IError error)			
		{
			// OutputText returns the zero-based index of the text's last line, or -1 for an
			// unknown pane, in which case the null check below ends the call.
			int errorLine = OutputText(paneName, text);
			Pane pane = (Pane)paneHash[paneName];
			if (pane == null)
				return;
			
			pane.errors.Add(errorLine, error);
			
			int numLines = error.Description.Length;			
			for (int ii = 0; ii < numLines; ii++)
			{
				ii = error.Description.IndexOf("\n", ii);
				
				if (ii < 0) 
					break;
				
				pane.errors.Add(--errorLine, error);
			}
			
			// Subscribes once, on the first error, so that removing an error from the error list
			// also removes its line mappings here.
			if (errorAddedHandler == null)
			{
				errorAddedHandler = new ErrorListEventHandler(ErrorRemoved);
				ServiceManager.ErrorList.ErrorRemoved += errorAddedHandler;
			}
		}

		private void OutputStringText(string paneName, string text, 
			bool activatePane)
		{
			//PRECONDITION: Call it on the right thread only
			if (activatePane)
			{
				SetActivePane(paneName, false);				
			}			

			OutputText(paneName, text);		
		}
		
		private void SetActivePane(string name, bool activatePane)
		{
			// Reading ActivePane may first load the pane from the registry; choosing the pane that
			// is already active does nothing.
			if (outputWindow == null || ActivePane == name) 
				return;
			
			//If the timer event has started before the stop request is set a new execution
			//of the event will happen before actually timer is stopped.
			if (timer.Enabled) timer.Stop();			
			// Flushing before the switch writes the pending text into the old pane; flushing after
			// it would put that text into the new one.
			FlushOutputText();
					
			currentPane = (Pane)paneHash[name];
				
			FirePaneUpdated();
		}

		#region Utilities FlushOutputText

		//PRECONDITION: Must be called from the main thread!!
		private void FlushOutputText()
		{
			// Without a created control the buffer is kept for a later flush.
			if (outputWindow == null || 
				!outputWindow.IsControlCreated) 
				return;

			if (lastTextOutput.Length != 0)
			{
				string s = lastTextOutput.ToString();
				
				// An empty pane never starts with blank lines.
				if (currentPane.Text.Length == 0)
					s = s.TrimStart('\r','\n');
					
				currentPane.Text.Append(s);

				int linesCount = 0;

				//define number of lines on current pane
				for (int ll = 0; ll < currentPane.Text.Length; ll++)
					if (currentPane.Text[ll] =='\n')
						linesCount++;

				// Line is the total line count when the pane should scroll to its end, otherwise
				// -1.
				FireTextFlushed(currentPane.Name, s, currentPane.ToScroll ? linesCount : -1);

				// While a group is open the scroll flag is not turned on.
				if (!currentPane.IsGroup)
					currentPane.ToScroll = true;

				// Recounted over the whole pane text, this replaces the running count OutputText
				// kept.
				currentPane.LinesCount = linesCount;
			}
			else
			{
				// Even with nothing buffered, listeners still get the pane's line count, as after
				// a pane switch.
				FireTextFlushed(currentPane.Name, string.Empty, currentPane.LinesCount);
			}
			
			lastTextOutput.Length = 0;			
		}

		private bool startGroup(string text)
		{
			// After leading whitespace, a group starts with six dashes and a space and ends with
			// seven dashes, so the two markers never match the same text.
			return text.TrimStart().IndexOf("------ ") == 0;
		}
		
		private bool endGroup(string text)
		{
			return text.TrimStart().IndexOf("-------") == 0;
		}

		/// <summary>
		/// Rewrites source into target line by line with Environment.NewLine after each line and
		/// trailing whitespace removed; StringReader breaks on \r, \n and \r\n, so "a  \nb" becomes
		/// "a" and "b", each followed by Environment.NewLine.
		/// </summary>
		private void CorrectEOL(StringBuilder source, StringBuilder target)
		{
			string s = source.ToString();

			if (s.IndexOf(Environment.NewLine) == -1) s += Environment.NewLine;
			if (s != string.Empty)
			{
				System.IO.StringReader reader = new System.IO.StringReader(s);
				string line = null;

				while (((line = reader.ReadLine()) != null))
					target.Append(line.TrimEnd(new char[0]) + Environment.NewLine);
			}
		}	
		
		//POSTCONDITION: It returns the line where the text is
		private int OutputText(string paneName, string text)
		{
			Pane pane = (Pane)GetPane(paneName);
			if (pane == null) 
			{
				Tracer.WriteInfoLine("Unregistered pane activation");
				return -1;
			}
			
			// Timestamps need both the global option and the pane's own setting.
			bool showTime = (bool) ServiceManager.Options.GetValue("ShowEventTime") && pane.ShowTime;

			// One leading line break is dropped when the pane is still empty and untimed, or when
			// a timed entry opens outside a group, since the time header already ends with a line
			// break.
			if (text.IndexOf(Environment.NewLine) == 0)
			{							
				//only empty lines
				if ((pane.LinesCount == 0 && !showTime) ||
					(showTime && !pane.IsGroup)) 
				{
					text = text.Remove(0, Environment.NewLine.Length);
				}	
			}			
		
			StringBuilder sb = new StringBuilder();

			if (showTime)
			{
				// Inside a group no new time header is written; the group closes when this text
				// starts with seven dashes.
				if (pane.IsGroup)
				{	
					pane.IsGroup = !this.endGroup(text);						
				}
				else
				{
					// A blank line separates the header from earlier text, unless this is a
					// background pane that is still empty.
					if (currentPane == pane || pane.Text.Length != 0)
					{
						sb.Append(Environment.NewLine);
						pane.LinesCount++;
					}
					
					sb.Append("- " + DateTime.Now.ToLongTimeString() + " -");
					pane.LinesCount++;
					sb.Append(Environment.NewLine);
					
					pane.IsGroup = this.startGroup(text);						
				}	
			}
			else
			{
				if (!pane.IsGroup)	
				{
					pane.IsGroup = this.startGroup(text);
				}
				else
				{
					pane.IsGroup = !this.endGroup(text);
				}					
			}

			// Counts each \n inside the text, and the line break appended below adds one more; a
			// pane at 3 lines given untimed "a\nb" reaches 5, and the method returns 4.
			int cursor = -1; 
			while (true)
			{
				cursor = text.IndexOf("\n", ++cursor);				
				if (cursor <= -1) 
					break;
				pane.LinesCount++;					
			}						
			
			sb.Append(text);
			pane.LinesCount++;
			sb.Append(Environment.NewLine);

			// Text for the visible pane waits in the shared buffer for the timer; any other pane
			// gets it directly in its own text.
			if (this.ActivePane == pane.Name && 
				outputWindow != null && outputWindow.IsControlCreated)
			{
				CorrectEOL(sb, this.lastTextOutput);
			
				if (!timer.Enabled) 
					timer.Start();
			}
			else
			{
				CorrectEOL(sb, pane.Text);
				
				// Marks the pane's stored caret position as unset.
				pane.CarriagePosition = new Point(-1, -1);
			}

			return (pane.LinesCount - 1);
		}

		#endregion
		
		private Control CreateControl()
		{
			return new OutputControl();
		}

		private void ErrorRemoved(object sender, ErrorListEventArgs e)
		{
			Pane pane;
			ArrayList list;

			// Matching lines are gathered first and removed afterwards, because a Hashtable cannot
			// be changed while its keys are being enumerated.
			foreach (string name in paneHash.Keys)
			{
				list = new ArrayList();
				pane = (Pane)paneHash[name];
				foreach (int line in pane.errors.Keys)
				{
					if (pane.errors[line] == e.Error) list.Add(line);
				}
				foreach (int line in list)
				{
					pane.errors.Remove(line);
				}
			}
		}
		
		private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			FlushOutputText();
		}

		#region Events & Others

		public event EventHandler UpdatePane
		{
			// Synchronized locks the instance, so handlers can be added or removed from any
			// thread.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				UpdatePane_ += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				UpdatePane_ -= value;
			}
		}
		
		public event OutputEventHandler TextFlushed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				TextFlushed_ += value;
			}
			
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				TextFlushed_ -= value;
			}
		}
		
		private void FirePaneUpdated()
		{
			if (UpdatePane_ != null)
			{
				UpdatePane_(this, EventArgs.Empty);
			}
		}
		
		private void FireTextFlushed(string paneName, string text, int line)
		{				
			if (TextFlushed_ != null)
			{
				TextFlushed_(this, new OutputEventArgs(paneName, text, line));
			}
		}

		#endregion

	}

	/// <summary>
	/// Data of a TextFlushed event: the pane name, the newly flushed text (empty when nothing was
	/// pending) and the pane's line count, or -1 when the view should not scroll.
	/// </summary>
	public class OutputEventArgs: EventArgs
	{
		private string pane;
		private string text;
		private int line;

		public OutputEventArgs(string pane, string text, int line)
		{
			this.pane = pane;
			this.text = text;
			this.line = line;
		}

		public string Pane
		{
			get { return pane; }
		}

		public string Text
		{
			get { return text; }
		}

		public int Line
		{
			get { return line; }
		}
	}
}
