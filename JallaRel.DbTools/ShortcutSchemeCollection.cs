/*
 * Holds the shortcut schemes in the order they were added and finds one by a linear,
 * case-sensitive search on Name. Add never duplicates a name: it returns the existing scheme and
 * ignores the new display name.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal class ShortcutSchemeCollection : IShortcutSchemeCollection
	{
		private ShortcutManager owner;
		private ArrayList schemes = new ArrayList();

		public ShortcutSchemeCollection(ShortcutManager owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return schemes.Count; }
		}

		public IShortcutScheme this[int index]
		{
			get { return (IShortcutScheme)schemes[index]; }
		}

		/// <summary>
		/// Gets the scheme with the name, or null.
		/// </summary>
		public IShortcutScheme this[string name]
		{
			get
			{
				foreach (IShortcutScheme scheme in schemes)
					if (scheme.Name == name)
						return scheme;
				// An unknown name gives null rather than an exception.
				return null;
			}
		}

		public IShortcutScheme Add(string name, string displayName)
		{
			IShortcutScheme scheme = this[name];
			if (scheme == null)
			{
				scheme = new ShortcutScheme(owner, name, displayName);
				schemes.Add(scheme);
			}
			return scheme;
		}

		public IEnumerator GetEnumerator()
		{
			return schemes.GetEnumerator();
		}
	}
}
