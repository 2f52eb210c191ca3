using System;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Class used to mimic wait operations when none are supported
	/// </summary>
	internal class WaitService : IWaitService 
	{
		#region Variables ........................................................

		Stack waitStack = new Stack();
		System.Threading.Timer timer;
        EventHandler timerCompletion;
        Cursor waitCursor;

		#endregion

		#region Constructors .....................................................

		public WaitService() 
		{
            timerCompletion += new EventHandler(TimerCompletionHandler);
            timer = new System.Threading.Timer(new TimerCallback(SetCursorDefault), null, Timeout.Infinite, 0);
		}

		#endregion

		#region Implementation of IWaitCursor methods ............................

		public Cursor DefaultWaitCursor
		{
			get
			{
				return Cursors.WaitCursor;
			}
		}

		public void Unload()
		{
			timer.Change(Timeout.Infinite, 0);
			timer.Dispose();
			timer = null;
		}

		public void Start()
		{
			Start(DefaultWaitCursor);
		}

		public void Start(Cursor waitCursor)
		{
			//Tell timer to shut up so it doesn't kick in while we're waiting
			//Or while restoring the cursor from a previous session
			timer.Change(Timeout.Infinite, 0);

			// Each Start saves the cursor to return to on the matching Stop; the outermost saves
			// Default.
			if (waitStack.Count > 0)
			{
				// save on the stack
				waitStack.Push(this.waitCursor);
			}
			else 
			{
				// no need to save
				waitStack.Push(Cursors.Default);
			}
			// Set cursor
			if (Cursor.Current != waitCursor)
				Cursor.Current = waitCursor;
			this.waitCursor = waitCursor;
		}

		public void Stop()
		{
			// Nested Stops restore the saved cursor at once; the outermost keeps the wait cursor
			// and restores Default 100 ms later.
			if (waitStack.Count > 1)
			{
				Cursor stopCursor = (Cursor)waitStack.Pop();
				if (Cursor.Current != stopCursor)
				{
					Cursor.Current = stopCursor;
				}
			}
			else 
			{
				waitStack.Pop();
				Cursor.Current = Cursors.WaitCursor;
				// A Start within those 100 ms stops the timer, so back-to-back operations do not
				// flicker.
				timer.Change(100, 0);
			}
		}

		#endregion

		void TimerCompletionHandler(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Runs on a thread-pool thread, so the cursor change is marshalled to the UI thread via
		/// BeginInvoke.
		/// </summary>
		void SetCursorDefault(object state)
		{
			Control ctrl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
			ctrl.BeginInvoke(this.timerCompletion);
		}
	}
}
