using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A database provider known to the application.
	/// </summary>
	public interface IDatabaseProvider
	{
		Guid Guid { get; }

		string DisplayName { get; }

		IDatabaseProviderObjectFactory Factory { get; }

		object CreateObject(string objectType);
	}
}
