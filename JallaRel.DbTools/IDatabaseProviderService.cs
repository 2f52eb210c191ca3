using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The list of database providers, reachable by position or by provider id.
	/// </summary>
	public interface IDatabaseProviderService
	{
		int Count { get; }

		IDatabaseProvider this[int index] { get; }

		IDatabaseProvider this[Guid providerId] { get; }
	}
}
