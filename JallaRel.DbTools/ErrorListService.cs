/*
 * Stores IError entries under a lock for every read and write, while ErrorAdded, ErrorRemoved and
 * provider callbacks run outside the lock. Bulk removals work on a snapshot array, so removing
 * entries cannot disturb their own iteration.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Keeps the error list; providers are told when their errors are removed.
	/// </summary>
	internal class ErrorListService : IErrorListService
	{
		private readonly ArrayList errors = new ArrayList();

		public event ErrorListEventHandler ErrorAdded;
		public event ErrorListEventHandler ErrorRemoved;

		public int Count
		{
			get { lock (errors) return errors.Count; }
		}

		public IError this[int index]
		{
			get { lock (errors) return (IError)errors[index]; }
		}

		public void AddError(IError error)
		{
			// Null errors are ignored; nothing checks for duplicates, so an error added twice is
			// listed twice.
			if (error == null)
				return;
			lock (errors)
				errors.Add(error);
			if (ErrorAdded != null)
				ErrorAdded(this, new ErrorListEventArgs(error));
		}

		public void RemoveError(IError error)
		{
			lock (errors)
			{
				// An error not in the list is left alone, so its provider and the listeners hear
				// of each removal only once.
				if (!errors.Contains(error))
					return;
				errors.Remove(error);
			}
			if (error.Provider != null)
				error.Provider.OnRemoveError(error);
			if (ErrorRemoved != null)
				ErrorRemoved(this, new ErrorListEventArgs(error));
		}

		public void RemoveErrors(IErrorProvider provider)
		{
			foreach (IError error in Snapshot())
				if (error.Provider == provider)
					RemoveError(error);
		}

		public void RemoveErrors(string moniker)
		{
			// The moniker match ignores case.
			foreach (IError error in Snapshot())
				if (string.Compare(error.Moniker, moniker, true) == 0)
					RemoveError(error);
		}

		public void Clear()
		{
			foreach (IError error in Snapshot())
				RemoveError(error);
		}

		public void NavigateToError(IError error)
		{
			if (error != null && error.Provider != null)
				error.Provider.NavigateToError(error);
		}

		private IError[] Snapshot()
		{
			lock (errors)
				return (IError[])errors.ToArray(typeof(IError));
		}
	}
}
