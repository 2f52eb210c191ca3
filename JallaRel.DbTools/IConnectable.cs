using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A document or tool window bound to a connection that the user may change.
	/// </summary>
	public interface IConnectable
	{
		IDataConnectionSupport ConnectionSupport { get; set; }
		bool ConnectOnActivate { get; set; }
		bool AllowChangeConnection { get; }
		Guid Provider { get; }
		void OnConnectionChanging(bool deleting);
		void OnClosing();
	}
}
