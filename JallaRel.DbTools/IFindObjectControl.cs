using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The Find Object tool window as the explorer nodes start it.
	/// </summary>
	public interface IFindObjectControl
	{
		IDataConnectionSupport ConnectionSupport { get; set; }
		string InitialDatabase { get; set; }
		bool ConnectOnActivate { get; set; }
	}
}
