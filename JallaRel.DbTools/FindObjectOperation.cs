using System;
using System.Data;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A find-object search running in the background: it runs the provider's search and can
	/// be cancelled, which also cancels the running query.
	/// </summary>
	internal class FindObjectOperation : AsyncOperation
	{
		private DbObjectFindProvider provider;
		private string searchMode;
		private IDbCommand command;
		private Exception error;

		public FindObjectOperation(DbObjectFindProvider provider, string searchMode) : base(ConfigRes.FindObjectOperationName)
		{
			this.provider = provider;
			this.searchMode = searchMode;
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return provider.ConnectionSupport; }
		}

		/// <summary>
		/// One of SR.FindObjectForm_ObjectType_Name, _Source or _Data.
		/// </summary>
		public string SearchMode
		{
			get { return searchMode; }
		}

		/// <summary>
		/// The command the search's queries run on, so that a cancel can stop them.
		/// </summary>
		public IDbCommand Command
		{
			get { return command; }
			set { command = value; }
		}

		public Exception Error
		{
			get { return error; }
		}

		/// <summary>
		/// Asks the search to stop and cancels the query it is running.
		/// </summary>
		public new void Cancel()
		{
			base.Cancel();
			IDbCommand running = command;
			if (running != null)
			{
				try
				{
					running.Cancel();
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}
			}
		}

		/// <summary>
		/// Shows the object being looked at on the status bar.
		/// </summary>
		public void StatusBarText(string owner, string name, bool found)
		{
			provider.OnStatus(owner, name, found);
		}

		protected override void DoWork()
		{
			try
			{
				provider.RunSearch(this);
			}
			catch (Exception e)
			{
				if (!CancelRequested)
					error = e;
			}
			finally
			{
				provider.OnSearchFinished(this);
			}
		}
	}
}
