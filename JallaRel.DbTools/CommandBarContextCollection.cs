/*
 * Holds contexts in the order they were added. The name indexer returns the first context with
 * that name and otherwise creates and adds a new one, so it never returns null.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandBarContextCollection : CollectionBase, ICommandBarContextCollection
	{
		public ICommandBarContext this[int index]
		{
			get { return (ICommandBarContext)List[index]; }
		}

		public ICommandBarContext this[string name]
		{
			get
			{
				foreach (ICommandBarContext context in List)
					if (context.Name == name)
						return context;

				// Reading this[name] with an unknown name therefore grows the collection; a
				// mistyped name creates a new, empty context.
				ICommandBarContext newContext = new CommandBarContext(name);
				List.Add(newContext);
				return newContext;
			}
		}
	}
}
