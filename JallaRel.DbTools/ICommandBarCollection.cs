/*
 * Indexed collection of command bars with add, remove and lookup, by bar object or by name.
 */
namespace JallaRel.DbTools
{
	public interface ICommandBarCollection
	{
		int Count { get; }

		ICommandBar this[int index] { get; }

		int Add(ICommandBar commandBar);

		void Remove(ICommandBar commandBar);

		bool Contains(ICommandBar commandBar);

		int IndexOf(ICommandBar commandBar);

		int IndexOf(string name);
	}
}
