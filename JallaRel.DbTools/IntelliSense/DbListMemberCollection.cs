/*
 * Holds the completion items of one type in an ArrayList whose add and insert overrides reject
 * anything that is not an ICodeCompletion and lock SyncRoot around the change. Those overrides
 * also mark the list unsorted; Sort sets the flag again, and the ICodeCompletion lookup sorts
 * lazily before binary searching with the comparer chosen at construction. hasParent decides
 * whether FindChildItem filters items by owner name or returns the list itself, and an optional
 * GetSubItems delegate lets CompletionProvider load a parent's members on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

using ObjectList = System.Collections.ArrayList;

namespace JallaRel.DbTools.IntelliSense
{
	internal class DbListMemberCollection : ObjectList, ICodeCompletionCollection
	{
		private IComparer comparer;
		private GetSubItemsDelegate getSubItems;
		private bool hasParent;
		private bool sortable;
		private bool sorted;

		/// <summary>
		/// sortByObject picks the comparer: DbListMemberComparer compares completion objects, while
		/// ObjectToStringComparer sends completion lookups to the DisplayText prefix search.
		/// </summary>
		public DbListMemberCollection(bool sortByObject, bool hasParent)
		{
			getSubItems = null;
			sortable = true;
			sorted = false;
			this.hasParent = hasParent;

			if (sortByObject)
				comparer = new DbListMemberComparer();
			else
				comparer = new ObjectToStringComparer();
		}

		public DbListMemberCollection()
			: this(true, true)
		{
		}

		/// <summary>
		/// Lists built this way carry a loader that CompletionProvider calls to fill a parent's
		/// Members on first access.
		/// </summary>
		public DbListMemberCollection(GetSubItemsDelegate getSubItems)
			: this()
		{
			this.getSubItems = getSubItems;
		}

		public new ICodeCompletion this[int index]
		{
			get 
			{
				lock (base.SyncRoot) 
					return base[index] as ICodeCompletion;
			}
		}

		public bool HasParent
		{
			get { return hasParent; }
			set { hasParent = value; }
		}

		#region ICodeCompletionCollection Members

		public GetSubItemsDelegate GetSubItems
		{ get { return getSubItems; } }

		public IComparer Comparer
		{
			get 
			{
				return comparer; 
			}

			set 
			{
				comparer = value;
			}
		}

		public bool Sortable
		{
			get { return sortable; }
			set { sortable = value; }
		}

		public bool Sorted
		{
			get { return sorted; }
			set { sorted = value; }
		}

		/// <summary>
		/// Each add path clears sorted, so the next completion lookup sorts again before searching.
		/// </summary>
		public void Add(ICodeCompletion completion)
		{
			lock (base.SyncRoot)
            {
                sorted = false;
                base.Add(completion);
			}
		}

        public void AddRange(ICodeCompletionCollection completions)
		{
			lock (base.SyncRoot)
            {
                sorted = false;
                base.AddRange((ICollection)completions);
			}
		}
		
		/// <summary>
		/// Removing keeps the existing order, so sorted is left unchanged.
		/// </summary>
		public void Remove(ICodeCompletion completion)
		{
			lock (base.SyncRoot)
				base.Remove(completion);
		}

		#endregion ICodeCompletionCollection members

		#region ObjectList members

		public override int Add(object value)
		{
			if (!(value is ICodeCompletion))
				throw new ArgumentException("Argument \"value\" must implement \"ICodeCompletion\" interface");
			
			lock (base.SyncRoot)
            {
                sorted = false;
                return base.Add(value);
			}
		}

		public override void AddRange(ICollection c)
		{
			if (!(c is ICodeCompletionCollection))
				throw new ArgumentException("Argument \"c\" must implement \"ICodeCompletionCollection\" interface");

			lock (base.SyncRoot)
			{
                sorted = false;
                base.AddRange(c);
			}
		}

		public override void Insert(int index, object value)
		{
			if (!(value is ICodeCompletion))
				throw new ArgumentException("Argument \"value\" must implement \"ICodeCompletion\" interface");

			lock (base.SyncRoot)
			{
                sorted = false;
                base.Insert(index, value);
			}
		}

		public override void Remove(object obj)
		{
			if (!(obj is ICodeCompletion))
				throw new ArgumentException("Argument \"obj\" must implement \"ICodeCompletion\" interface");
			
			lock (base.SyncRoot)
				base.Remove(obj);
		}

		public override void RemoveAt(int index)
		{
			lock (base.SyncRoot)
				base.RemoveAt(index);
		}

		/// <summary>
		/// Adds each item of collection whose type shares no bit with types, or that this list does
		/// not already contain, then sorts; items of those types already present are skipped.
		/// </summary>
		public void Merge(DbListMemberCollection collection, long types)
		{
			lock (base.SyncRoot)
			{
				DbListMemberCollection tableCollection = new DbListMemberCollection();
				foreach (CodeCompletion cmp in collection)
					if ((types & cmp.Type) == 0 || this.IndexOf(cmp) < 0)
						tableCollection.Add(cmp);
				this.AddRange(tableCollection);
				this.Sort();
			}
		}

		public override void Sort()
		{
			lock (base.SyncRoot)
			{
				// SortMode is on only while sorting and is switched off again for the comparisons
				// made by lookups.
				if (this.comparer is IStringComparer)
					(this.comparer as IStringComparer).SortMode = true;

				base.Sort(comparer);

				if (this.comparer is IStringComparer)
					(this.comparer as IStringComparer).SortMode = false;

				sorted = true;
			}
		}

		/// <summary>
		/// Completions and strings go to the private lookups below; any other value falls back to
		/// the linear ArrayList search.
		/// </summary>
		public override int IndexOf(object value)
		{
			lock (base.SyncRoot)
			{
				if (value is ICodeCompletion)
					return this.IndexOf(value as ICodeCompletion);
				if (value is String)
					return this.IndexOf(value as String);
				return base.IndexOf(value);
			}
		}

		/// <summary>
		/// Builds a probe completion so matching follows this list's comparer, including the lazy
		/// sort.
		/// </summary>
		public int IndexOf(string itemName, string itemParent, long type)
		{
			return IndexOf((object)new CodeCompletion(itemParent, itemName, type,
				null));
		}

		/// <summary>
		/// Linear scan from fromIndex treating itemName as a case-insensitive regex; itemParent,
		/// when given, must equal the item's Parent exactly. Gives -1 when fromIndex is past the
		/// end or nothing matches.
		/// </summary>
		public int IndexOf(string itemName, string itemParent, int fromIndex)
		{
			lock (base.SyncRoot)
			{
				if (fromIndex < this.Count)
				{
					for (int i = fromIndex; i < base.Count; i++)
						if (Regex.Match((base[i] as CodeCompletion).Name, itemName, RegexOptions.IgnoreCase).Success) 
							if (itemParent == null || (base[i] as CodeCompletion).Parent == itemParent)
								return i;
				}
			}
			return -1;
		}

		public DbListMemberCollection FindChildItem(CodeCompletion parent)
		{
			return FindChildItem(parent.Name);
		}

		public DbListMemberCollection FindChildItem(string parent)
		{
			// Lists without parent tracking return themselves rather than a copy, so changes to
			// the result change this list.
			if (!hasParent)
				return this;

			DbListMemberCollection childItems = new DbListMemberCollection();
			// An empty parent name yields an empty list; the comparison ignores case unless the
			// name starts with the scheme's identifier quote, so a quoted name must match Parent
			// exactly.
			int len = parent.Length;
			if (len > 0)
			{
				bool ignoreCase = (parent[0] != ((SqlSyntaxScheme)SqlSyntaxScheme.Instance).IdentifierQuote);
				foreach (CodeCompletion cmp in this)
					if (String.Compare(cmp.Parent, parent, ignoreCase) == 0)
						childItems.Add(cmp);
			}
			return childItems;

		}

		#endregion ObjectList members

		/// <summary>
		/// Prefix search by DisplayText, comparing up to pattern.Length characters with case: a
		/// binary search, then a walk back to the first item that starts with the pattern.
		/// </summary>
		private int IndexOf(string pattern)
		{
			if (base.Count == 0 || pattern == null)
				return -1;

			int index = base.BinarySearch(pattern, comparer);
			int searchLen = pattern.Length;

			// directly found... try to find the first element in case of array
			// objects
			if (index > 0)
			{
				// A hit may land inside a run of items sharing the prefix, so step back to the
				// first of them.
				for (; index > 0 && String.Compare((base[index - 1] as CodeCompletion).DisplayText, 0, pattern, 0, searchLen) == 0; index--) ;
				return index;
			}

			// A miss gives the complement of the insertion point, e.g. -4 for point 3; Math.Abs
			// makes it 4, so the walk starts at element 3. If element 3 matches and element 2 does
			// not, 3 is returned; if element 3 does not match, -4 is. A direct hit at 0 also lands
			// here and returns 0.
			int tmpIndex = Math.Abs(index);
			int fIndex = tmpIndex;
			for (; tmpIndex > 0 && tmpIndex <= base.Count && String.Compare((base[tmpIndex - 1] as CodeCompletion).DisplayText, 0, pattern, 0, searchLen) == 0; tmpIndex--) ;
			return fIndex != tmpIndex ? tmpIndex : -fIndex;
		}

		private int IndexOf(ICodeCompletion pattern)
		{
			try
			{
				if (base.Count == 0 || pattern == null)
					return -1;

				// Sorts lazily before searching; a list marked not sortable and not sorted is
				// scanned linearly instead.
				if (!sorted && sortable)
					Sort();

				// The comparer is tuned to this probe and reset in finally, even on early returns
				// or exceptions.
				if (this.comparer is IStringComparer)
					(this.comparer as IStringComparer).SetCompareOptions(pattern);

				if (sorted)
				{
					// String-based comparers use the DisplayText prefix search instead of
					// comparing objects.
					if (this.Comparer is ObjectToStringComparer)
						return IndexOf(((ICodeCompletion)pattern as CodeCompletion).DisplayText);
					int index = base.BinarySearch(pattern, comparer);
					if (index > 0)
					{
						for (; index > 0 && comparer.Compare(base[index - 1], pattern) == 0; index--) ;
						return index;
					}

					int tmpIndex = Math.Abs(index);
					int fIndex = tmpIndex;
					// Same walk back as the string search, but an item matches when the comparer
					// calls it equal to the probe.
					for (; tmpIndex > 0 && tmpIndex < base.Count && comparer.Compare(base[tmpIndex - 1], pattern) == 0; tmpIndex--) ;
					return fIndex != tmpIndex ? tmpIndex : -fIndex;
				}
				else
					for (int i = 0; i < Count; i++)
						if (comparer.Compare(pattern, this[i]) == 0)
							return i;
				return -1;
			}
			finally
			{
				if (this.comparer is IStringComparer)
					(this.comparer as IStringComparer).ResetCompareOptions();
			}
		}

	}
}
