// Stand-in for the maker's JallaRel.MySql data provider (configuration part): how a connection
// reaches the server.
namespace JallaRel.MySql.Configuration
{
	public enum MySqlProtocol
	{
		/// <summary>A plain TCP/IP connection.</summary>
		Socket,
		/// <summary>A TCP/IP connection secured with SSL.</summary>
		SSL,
		/// <summary>A connection through an SSH tunnel.</summary>
		SSH,
	}
}
