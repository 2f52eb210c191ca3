using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// What FileUtils.ValidatePath checks.
	/// </summary>
	[Flags]
	public enum ValidatePathOptions
	{
		None = 0,
		/// <summary>The path must not be empty.</summary>
		PathMandatory = 1,
		/// <summary>The file must exist.</summary>
		FileExists = 2,
		/// <summary>The folder of the file must exist.</summary>
		Directory = 4,
		/// <summary>An existing file is replaced only when the user agrees.</summary>
		PathMustNotExist = 8
	}
}
