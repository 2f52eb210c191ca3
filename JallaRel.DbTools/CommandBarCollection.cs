/*
 * An ordered list of command bars that never holds the same bar twice. It raises Changed after
 * every insert, removal or clear, through CollectionBase's completion hooks.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandBarCollection : CollectionBase, ICommandBarCollection
	{
		public event EventHandler Changed;

		public ICommandBar this[int index]
		{
			get { return (ICommandBar)List[index]; }
		}

		public int Add(ICommandBar commandBar)
		{
			// Adding a bar that is already present returns its existing index and does not raise
			// Changed.
			int index = List.IndexOf(commandBar);
			if (index < 0)
				index = List.Add(commandBar);
			return index;
		}

		public void Remove(ICommandBar commandBar)
		{
			if (List.Contains(commandBar))
				List.Remove(commandBar);
		}

		public bool Contains(ICommandBar commandBar)
		{
			return List.Contains(commandBar);
		}

		public int IndexOf(ICommandBar commandBar)
		{
			return List.IndexOf(commandBar);
		}

		/// <summary>
		/// Linear search by Name that returns the first match, or -1 when no bar has that name.
		/// </summary>
		public int IndexOf(string name)
		{
			for (int i = 0; i < List.Count; i++)
				if (((ICommandBar)List[i]).Name == name)
					return i;
			return -1;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged();
		}

		/// <summary>
		/// CollectionBase.Clear calls only OnClearComplete, not OnRemoveComplete for each item, so
		/// clearing needs its own override to raise Changed.
		/// </summary>
		protected override void OnClearComplete()
		{
			OnChanged();
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}
