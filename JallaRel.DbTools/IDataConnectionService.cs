using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The list of connections of the Database Explorer; enumerating it gives the
	/// <see cref="IDataConnection"/>s.
	/// </summary>
	public interface IDataConnectionService : IEnumerable
	{
		int Count { get; }
		IDataConnection this[int index] { get; }
		IDataConnection CurrentConnection { get; set; }

		IDataConnection AddConnection(IDataConnectionSupport connectionSupport);
		void AddConnection(IDataConnection connection);
		bool ModifyConnection(IDataConnection connection);
		void RemoveConnection(IDataConnection connection);
		void SaveConnections();

		event EventHandler CurrentConnectionChanged;
		event EventHandler ConnectionsChanged;
	}
}
