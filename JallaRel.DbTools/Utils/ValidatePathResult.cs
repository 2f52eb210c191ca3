using System;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// The outcome of FileUtils.ValidatePath.
	/// </summary>
	public enum ValidatePathResult
	{
		Ok = 0,
		Succeeded = Ok,
		PathIsEmpty,
		InvalidPath,
		FileNotFound,
		DirectoryNotFound,
		PathIsExisting
	}
}
