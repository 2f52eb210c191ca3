using System;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// A member of a completion list.
	/// </summary>
	public interface IListMember
	{
		string Name { get; }
	}

	/// <summary>
	/// The list the editor shows for "list members".
	/// </summary>
	public interface IListMembers
	{
		int Count { get; }
		void Add(ICodeCompletion member);
	}
}
