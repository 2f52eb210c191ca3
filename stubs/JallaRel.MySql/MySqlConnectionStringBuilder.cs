// Stand-in for the maker's JallaRel.MySql data provider: the connection string of a MySQL
// connection with the keywords the connection editor and dialogs set (Host, Port, User Id,
// Password, Database, Unicode, Connection Timeout, Pooling, Protocol, SSL and SSH settings,
// Embedded and Server Parameters), and its translation to a MySqlConnector connection string.
using System;
using JallaRel.MySql.Configuration;

namespace JallaRel.MySql
{
	public partial class MySqlConnectionStringBuilder : JallaRel.Common.DbConnectionStringBuilder
	{
		public const int DefaultPort = 3306;

		public MySqlConnectionStringBuilder()
		{
			AddKeyword("Host", typeof(string), string.Empty, "Server", "Data Source", "DataSource", "Address");
			AddKeyword("Port", typeof(int), DefaultPort);
			AddKeyword("User Id", typeof(string), string.Empty, "UserId", "User ID", "Uid", "User", "Username", "User Name");
			AddKeyword("Password", typeof(string), string.Empty, "Pwd");
			AddKeyword("Database", typeof(string), string.Empty, "Initial Catalog");
			AddKeyword("Unicode", typeof(bool), false);
			AddKeyword("Connection Timeout", typeof(int), 15, "Connect Timeout", "ConnectionTimeout");
			AddKeyword("Pooling", typeof(bool), true);
			AddKeyword("Protocol", typeof(MySqlProtocol), MySqlProtocol.Socket);
			AddKeyword("SSL CA Cert", typeof(string), string.Empty);
			AddKeyword("SSL Cert", typeof(string), string.Empty);
			AddKeyword("SSL Key", typeof(string), string.Empty);
			AddKeyword("SSL Cipher List", typeof(string), string.Empty);
			AddKeyword("SSH Host", typeof(string), string.Empty);
			AddKeyword("SSH Port", typeof(int), 22);
			AddKeyword("SSH User", typeof(string), string.Empty);
			AddKeyword("SSH Password", typeof(string), string.Empty);
			AddKeyword("Embedded", typeof(bool), false);
			AddKeyword("Server Parameters", typeof(string), string.Empty);
		}

		public MySqlConnectionStringBuilder(string connectionString) : this()
		{
			ConnectionString = connectionString ?? string.Empty;
		}

		public string Host { get { return Get<string>("Host"); } set { this["Host"] = value; } }
		public int Port { get { return Get<int>("Port"); } set { this["Port"] = value; } }
		public string UserId { get { return Get<string>("User Id"); } set { this["User Id"] = value; } }
		public string Password { get { return Get<string>("Password"); } set { this["Password"] = value; } }
		public string Database { get { return Get<string>("Database"); } set { this["Database"] = value; } }
		public bool Unicode { get { return Get<bool>("Unicode"); } set { this["Unicode"] = value; } }
		public int ConnectionTimeout { get { return Get<int>("Connection Timeout"); } set { this["Connection Timeout"] = value; } }
		public bool Pooling { get { return Get<bool>("Pooling"); } set { this["Pooling"] = value; } }
		public MySqlProtocol Protocol { get { return Get<MySqlProtocol>("Protocol"); } set { this["Protocol"] = value.ToString(); } }
		public string SslCACert { get { return Get<string>("SSL CA Cert"); } set { this["SSL CA Cert"] = value; } }
		public string SslCert { get { return Get<string>("SSL Cert"); } set { this["SSL Cert"] = value; } }
		public string SslKey { get { return Get<string>("SSL Key"); } set { this["SSL Key"] = value; } }
		public string SslCipherList { get { return Get<string>("SSL Cipher List"); } set { this["SSL Cipher List"] = value; } }
		public string SshHost { get { return Get<string>("SSH Host"); } set { this["SSH Host"] = value; } }
		public int SshPort { get { return Get<int>("SSH Port"); } set { this["SSH Port"] = value; } }
		public string SshUser { get { return Get<string>("SSH User"); } set { this["SSH User"] = value; } }
		public string SshPassword { get { return Get<string>("SSH Password"); } set { this["SSH Password"] = value; } }
		public bool Embedded { get { return Get<bool>("Embedded"); } set { this["Embedded"] = value; } }
		public string ServerParameters { get { return Get<string>("Server Parameters"); } set { this["Server Parameters"] = value; } }

		/// <summary>The connection string.</summary>
		public override string ToString()
		{
			return ConnectionString;
		}

		/// <summary>A file name from a setting that may be written as a file:// address.</summary>
		private static string FilePath(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;
			if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return value.Substring(7);
			return value;
		}

		/// <summary>
		/// The MySqlConnector connection string for these settings. An embedded server and an SSH
		/// tunnel cannot be reached through it, so they raise an error.
		/// </summary>
		internal string ToConnectorString()
		{
			if (Embedded)
				throw new MySqlException("The embedded MySQL server is not available on this system.", 2000, "HY000", null);
			if (Protocol == MySqlProtocol.SSH)
				throw new MySqlException("Connections through an SSH tunnel are not available on this system.", 2000, "HY000", null);

			MySqlConnector.MySqlConnectionStringBuilder b = new MySqlConnector.MySqlConnectionStringBuilder();
			b.Server = string.IsNullOrEmpty(Host) ? "localhost" : Host;
			b.Port = (uint)Port;
			b.UserID = UserId;
			b.Password = Password;
			b.Database = Database;
			b.ConnectionTimeout = (uint)Math.Max(0, ConnectionTimeout);
			b.Pooling = Pooling;
			// The program writes user variables (@name) in its own SQL and takes parameters as :name.
			b.AllowUserVariables = true;
			// Commands run inside the connection's transaction whether or not they name it.
			b.IgnoreCommandTransaction = true;
			// Zero dates (0000-00-00) are read as DateTime.MinValue instead of failing the read.
			b.ConvertZeroDateTime = true;
			b.AllowLoadLocalInfile = false;
			if (Unicode)
				b.CharacterSet = "utf8mb4";
			if (Protocol == MySqlProtocol.SSL)
			{
				b.SslMode = MySqlConnector.MySqlSslMode.Required;
				if (!string.IsNullOrEmpty(FilePath(SslCACert)))
				{
					b.SslCa = FilePath(SslCACert);
					b.SslMode = MySqlConnector.MySqlSslMode.VerifyCA;
				}
				if (!string.IsNullOrEmpty(FilePath(SslCert)))
					b.SslCert = FilePath(SslCert);
				if (!string.IsNullOrEmpty(FilePath(SslKey)))
					b.SslKey = FilePath(SslKey);
				if (!string.IsNullOrEmpty(SslCipherList))
					b.TlsCipherSuites = SslCipherList;
			}
			else
			{
				b.SslMode = MySqlConnector.MySqlSslMode.None;
			}
			return b.ConnectionString;
		}
	}
}
