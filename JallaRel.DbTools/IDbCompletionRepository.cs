using System;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A completion repository backed by a database connection's completion provider.
	/// </summary>
	public interface IDbCompletionRepository : ICodeCompletionRepository
	{
		IDbCompletionProvider CodeCompletionProvider { get; set; }
	}
}
