namespace JallaRel.DbTools
{
	/// <summary>
	/// What to do with modified documents that are being closed: ask the user (Prompt and its
	/// synonyms), save them (Yes), drop the changes (No, Discard), or keep them open (Cancel).
	/// </summary>
	public enum SaveChanges
	{
		Prompt,
		PromptUser = Prompt,
		PromptToSave = Prompt,
		Yes,
		No,
		Discard = No,
		Cancel
	}
}
