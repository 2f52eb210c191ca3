using System;
using System.ComponentModel;
using System.Threading;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Runs DoWork on a background thread. While it runs it is listed by the async operation
	/// service. Afterwards Completed (success) or Failed (exception) is raised, then Done;
	/// here on the worker thread, in AsyncUIOperation on the UI thread.
	/// </summary>
	internal abstract class AsyncOperation : IAsyncOperation
	{
		protected string name;
		private volatile bool cancelRequested;
		private volatile bool running;
		private ManualResetEvent doneEvent = new ManualResetEvent(true);
		private string statusText;

		protected AsyncOperation(string name)
		{
			this.name = name;
		}

		public event AsyncOperationEventHandler Completed;
		public event AsyncExceptionEventHandler Failed;
		public event AsyncOperationEventHandler Done;

		public string Name
		{
			get { return name; }
		}

		public bool CancelRequested
		{
			get { return cancelRequested; }
		}

		public bool IsDone
		{
			get { return !running; }
		}

		public void Cancel()
		{
			cancelRequested = true;
		}

		public void WaitUntilDone()
		{
			doneEvent.WaitOne();
		}

		public void CancelAndWait()
		{
			Cancel();
			WaitUntilDone();
		}

		/// <summary>
		/// What the status bar shows while the operation runs.
		/// </summary>
		public string StatusText
		{
			get { return statusText; }
			set
			{
				statusText = value;
				AsyncOperationService service = ServiceManager.IsServiceLoaded(typeof(IAsyncOperationService)) ?
					ServiceManager.AsyncOperationService as AsyncOperationService : null;
				if (service != null)
					service.UpdateStatusThreadSafe();
				else if (value != null && ServiceManager.IsServiceLoaded(typeof(IStatusBarService)))
					ServiceManager.StatusBar.SetText(value);
			}
		}

		/// <summary>
		/// Starts the work on a new background thread.
		/// </summary>
		public void Start()
		{
			cancelRequested = false;
			running = true;
			doneEvent.Reset();
			AsyncOperationService service = ServiceManager.IsServiceLoaded(typeof(IAsyncOperationService)) ?
				ServiceManager.AsyncOperationService as AsyncOperationService : null;
			if (service != null)
				service.Add(this);

			Thread thread = new Thread(new ThreadStart(Run));
			thread.IsBackground = true;
			thread.CurrentCulture = ServiceManager.CultureInfo;
			thread.CurrentUICulture = ServiceManager.CultureInfo;
			thread.Name = name;
			thread.Start();
		}

		protected abstract void DoWork();

		private void Run()
		{
			Exception error = null;
			try
			{
				DoWork();
			}
			catch (Exception e)
			{
				error = e;
				Tracer.WriteException(e);
			}
			finally
			{
				running = false;
				AsyncOperationService service = ServiceManager.IsServiceLoaded(typeof(IAsyncOperationService)) ?
					ServiceManager.AsyncOperationService as AsyncOperationService : null;
				if (service != null)
					service.Remove(this);
			}
			// Waiters are released before the events run, so a UI thread waiting for the
			// operation cannot block the events it marshals to that thread.
			doneEvent.Set();
			try
			{
				RaiseEvents(error);
			}
			catch (Exception e)
			{
				// A failing handler must not end the process from this worker thread.
				Tracer.WriteException(e);
			}
		}

		protected virtual void RaiseEvents(Exception error)
		{
			OnFinished(error);
		}

		/// <summary>
		/// Raises Completed or Failed, then Done.
		/// </summary>
		protected void OnFinished(Exception error)
		{
			if (error == null)
			{
				if (Completed != null)
					Completed(this, new AsyncOperationEventArgs(this));
			}
			else if (Failed != null)
				Failed(this, new AsyncExceptionEventArgs(this, error));

			if (Done != null)
				Done(this, new AsyncOperationEventArgs(this));
		}
	}

	/// <summary>
	/// An async operation whose events are raised on the UI thread, after the operation is done.
	/// </summary>
	internal abstract class AsyncUIOperation : AsyncOperation
	{
		protected AsyncUIOperation() : base(null)
		{
		}

		protected override void RaiseEvents(Exception error)
		{
			ISynchronizeInvoke target = ServiceManager.IsServiceLoaded(typeof(IAsyncOperationService)) ?
				ServiceManager.AsyncOperationService.Target : null;
			if (target != null && target.InvokeRequired)
			{
				try
				{
					target.BeginInvoke(new FinishedDelegate(OnFinished), new object[] { error });
					return;
				}
				catch (InvalidOperationException e)
				{
					// The marshal window is gone (shutdown); the events run here.
					Tracer.WriteException(e);
				}
			}
			OnFinished(error);
		}

		private delegate void FinishedDelegate(Exception error);
	}
}
