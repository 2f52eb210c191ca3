// Stand-in for the maker's JallaRel.MySql data provider: facts about the server a connection is
// open to, cached when it opens (version string, numeric version, thread id, host).
using System;

namespace JallaRel.MySql
{
	public partial class ServerInfo
	{
		private readonly MySqlConnection connection;
		private string version;
		private int versionNumber;
		private int threadId;
		private string host;

		internal ServerInfo(MySqlConnection connection)
		{
			this.connection = connection;
		}

		/// <summary>The server's version string, or null before the first open.</summary>
		public string Version { get { return version; } }

		/// <summary>The version as a number: major * 10000 + minor * 100 + patch (10.11.6 gives 101106).</summary>
		public int VersionNumber { get { return versionNumber; } }

		/// <summary>The server's id of the connection.</summary>
		public int ThreadId { get { return threadId; } }

		/// <summary>The host the connection was opened to.</summary>
		public string Host { get { return host; } }

		/// <summary>Forgets everything cached, so the next open reads it again.</summary>
		public void ResetAll()
		{
			version = null;
			versionNumber = 0;
			threadId = 0;
			host = null;
		}

		internal void Fill(MySqlConnector.MySqlConnection conn)
		{
			version = conn.ServerVersion;
			threadId = conn.ServerThread;
			host = conn.DataSource;
			versionNumber = ParseVersion(version);
		}

		internal static int ParseVersion(string v)
		{
			if (string.IsNullOrEmpty(v))
				return 0;
			int[] parts = new int[3];
			int part = 0;
			foreach (char c in v)
			{
				if (char.IsDigit(c))
					parts[part] = parts[part] * 10 + (c - '0');
				else if (c == '.' && part < 2)
					part++;
				else
					break;
			}
			return parts[0] * 10000 + parts[1] * 100 + parts[2];
		}
	}
}
