using System;
using System.Collections;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// The members a completion context gives for the list shown by the editor (keywords and
	/// names declared in the text), each display text once.
	/// </summary>
	internal class CompletionListMembers : IListMembers
	{
		private readonly ArrayList members = new ArrayList();
		private readonly Hashtable names = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public int Count
		{
			get { return members.Count; }
		}

		public ICodeCompletion this[int index]
		{
			get { return (ICodeCompletion)members[index]; }
		}

		public void Add(ICodeCompletion member)
		{
			if (member == null || member.DisplayText == null || names.Contains(member.DisplayText))
				return;
			names[member.DisplayText] = member;
			members.Add(member);
		}

		public bool Contains(string displayText)
		{
			return displayText != null && names.Contains(displayText);
		}
	}
}
