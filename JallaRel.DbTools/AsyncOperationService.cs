using System;
using System.Collections;
using System.ComponentModel;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Lists the running async operations and shows their status texts on the status bar.
	/// </summary>
	internal class AsyncOperationService : IAsyncOperationService
	{
		private ArrayList operations = ArrayList.Synchronized(new ArrayList());
		private ISynchronizeInvoke target;

		public AsyncOperationService()
		{
			target = (ISynchronizeInvoke)ServiceManager.Globals[ConfigRes.MarshalControl];
		}

		public ISynchronizeInvoke Target
		{
			get { return target; }
		}

		public IList Operations
		{
			get { return operations; }
		}

		public bool IsRunning(string name)
		{
			lock (operations.SyncRoot)
			{
				foreach (IAsyncOperation operation in operations)
					if (operation.Name == name)
						return true;
			}
			return false;
		}

		public IAsyncOperation this[string name]
		{
			get
			{
				lock (operations.SyncRoot)
				{
					foreach (IAsyncOperation operation in operations)
						if (operation.Name == name)
							return operation;
				}
				return null;
			}
		}

		internal void Add(IAsyncOperation operation)
		{
			operations.Add(operation);
			UpdateStatusThreadSafe();
		}

		internal void Remove(IAsyncOperation operation)
		{
			operations.Remove(operation);
			UpdateStatusThreadSafe();
		}

		internal void UpdateStatusThreadSafe()
		{
			if (target != null && target.InvokeRequired)
			{
				try
				{
					target.BeginInvoke(new MethodInvoker(UpdateStatus), null);
				}
				catch (InvalidOperationException e)
				{
					// The marshal window is gone (shutdown).
					Tracer.WriteException(e);
				}
			}
			else
				UpdateStatus();
		}

		private delegate void MethodInvoker();

		/// <summary>
		/// Shows the running operations on the status bar, or Ready when none runs.
		/// </summary>
		public void UpdateStatus()
		{
			if (!ServiceManager.IsServiceLoaded(typeof(IStatusBarService)))
				return;
			ArrayList names = new ArrayList();
			lock (operations.SyncRoot)
			{
				foreach (IAsyncOperation operation in operations)
				{
					AsyncOperation async = operation as AsyncOperation;
					string text = async != null ? async.StatusText : null;
					if (text != null && text.Length > 0 && !names.Contains(text))
						names.Add(text);
				}
			}
			// Operations without a status text leave the status bar as it is.
			if (operations.Count == 0)
				ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
			else if (names.Count > 0)
				ServiceManager.StatusBar.SetText(String.Join(", ", (string[])names.ToArray(typeof(string))));
		}
	}
}
