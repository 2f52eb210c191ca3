// Stand-in for the maker's JallaRel.Common library: the provider-neutral connection bases that the
// program casts its provider connections to (DbConnectionBase for ServerVersion/State, DbConnection
// for ConnectionString/Open/Close/StateChange). Built on System.Data.Common.
using System.Data;

namespace JallaRel.Common
{
	/// <summary>Base of the maker's provider connections.</summary>
	public abstract partial class DbConnectionBase : System.Data.Common.DbConnection
	{
		/// <summary>Raises StateChange when the state moves from <paramref name="from"/> to <paramref name="to"/>.</summary>
		protected void RaiseStateChange(ConnectionState from, ConnectionState to)
		{
			if (from != to)
				OnStateChange(new StateChangeEventArgs(from, to));
		}
	}

	/// <summary>A provider connection as the program uses it.</summary>
	public abstract partial class DbConnection : DbConnectionBase
	{
	}
}
