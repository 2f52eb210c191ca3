using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Implemented by a module that registers option pages or option groups; the option service
	/// asks it to create them by id when they are first needed.
	/// </summary>
	public interface IOptionProvider
	{
		IOptionPage CreateOptionPage(string id);

		IOptionGroup CreateOptionGroup(string id);
	}
}
