/*
 * Keeps document views in insertion order; lookup by name returns the first view whose Name
 * matches, or null.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal class DocumentViewCollection : CollectionBase, IDocumentViewCollection
	{
		public IDocumentView this[int index]
		{
			get { return (IDocumentView)this.List[index]; }
		}

		public IDocumentView this[string name]
		{
			get
			{
				foreach (IDocumentView view in this.List)
					if (view.Name == name) return view;
				return null;
			}
		}

		public int Add(IDocumentView view)
		{
			return List.Add(view);
		}
	}
}
