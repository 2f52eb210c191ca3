using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A provider command as the product uses it; ParameterCheck lets the provider take
	/// parameters written in the command text.
	/// </summary>
	public interface IDbCommandWrapper : IDbCommand
	{
		bool ParameterCheck { get; set; }
	}
}
