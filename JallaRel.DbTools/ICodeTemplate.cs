using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A code template (snippet file).
	/// </summary>
	public interface ICodeTemplate
	{
		/// <summary>True when the file's header was read and is valid.</summary>
		bool IsValid { get; }
	}

	/// <summary>
	/// The code template trees, one per database provider.
	/// </summary>
	public interface ICodeTemplateManager
	{
		IHierarchy this[Guid providerId] { get; }
	}
}
