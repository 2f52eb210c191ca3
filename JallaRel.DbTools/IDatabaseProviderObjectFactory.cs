using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Builds the objects of one database provider by name ("DataConnectionSupport",
	/// "SqlExecutor", ...).
	/// </summary>
	public interface IDatabaseProviderObjectFactory
	{
		Guid Guid { get; }

		object CreateObject(string objectType);
	}
}
