using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A SQL script document.
	/// </summary>
	public interface ISqlDocument : IDocument
	{
		/// <summary>The script text.</summary>
		string Sql { get; set; }
	}
}
