using System.Collections;

namespace JallaRel.DbTools
{
	internal class ShortcutContextCollection : IShortcutContextCollection
	{
		private ShortcutManager owner;
		private ArrayList contexts = new ArrayList();

		public ShortcutContextCollection(ShortcutManager owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return contexts.Count; }
		}

		public IShortcutContext this[int index]
		{
			get { return (IShortcutContext)contexts[index]; }
		}

		/// <summary>
		/// Gets the context with the name, or null.
		/// </summary>
		public IShortcutContext this[string name]
		{
			get
			{
				foreach (IShortcutContext context in contexts)
					if (context.Name == name)
						return context;
				return null;
			}
		}

		/// <summary>
		/// Adds a context; its index is built from the active scheme right away.
		/// </summary>
		public IShortcutContext Add(string name, string displayName)
		{
			ShortcutContext context = (ShortcutContext)this[name];
			if (context == null)
			{
				context = new ShortcutContext(owner, name, displayName);
				contexts.Add(context);
				context.RebuildShortcutIndexes();
			}
			return context;
		}

		public IEnumerator GetEnumerator()
		{
			return contexts.GetEnumerator();
		}
	}
}
