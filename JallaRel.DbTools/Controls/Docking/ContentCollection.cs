/*
 * A typed list of Content over CollectionBase. Lookups by unique name or ID return the first match
 * or null, and Copy makes a shallow copy.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// An ordered list of layout contents.
	/// </summary>
	public class ContentCollection : CollectionBase
	{
		public Content this[int index]
		{
			get { return (Content)List[index]; }
		}

		/// <summary>
		/// Duplicates are not rejected; the new item's index is returned.
		/// </summary>
		public int Add(Content content)
		{
			return List.Add(content);
		}

		/// <summary>
		/// Inserts the content at the given position.
		/// </summary>
		public void Add(int index, Content content)
		{
			List.Insert(index, content);
		}

		public void Remove(Content content)
		{
			List.Remove(content);
		}

		public bool Contains(Content content)
		{
			return List.Contains(content);
		}

		/// <summary>
		/// The copy holds the same Content objects, so a change to one is seen through both lists.
		/// Only membership and order are separate.
		/// </summary>
		public ContentCollection Copy()
		{
			ContentCollection copy = new ContentCollection();
			foreach (Content content in List)
			{
				copy.Add(content);
			}
			return copy;
		}

		/// <summary>
		/// Linear scan in list order; the first content with an equal name wins.
		/// </summary>
		public Content GetContentFromUniqueName(string uniqueName)
		{
			foreach (Content content in List)
			{
				if (content.UniqueName == uniqueName)
					return content;
			}
			return null;
		}

		public Content GetContentFromID(string id)
		{
			foreach (Content content in List)
			{
				if (content.ID == id)
					return content;
			}
			return null;
		}
	}
}
