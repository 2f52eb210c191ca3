// Stand-in for the maker's JallaRel.MySql data provider: the error a MySQL operation raises.
// It carries the server's error number (Number, and ErrorCode, which the program reads as the
// same number) and SQLSTATE, taken from the MySqlConnector error it wraps.
using System;

namespace JallaRel.MySql
{
	[Serializable]
	public partial class MySqlException : JallaRel.Common.DbException
	{
		private readonly int number;
		private readonly string sqlState;

		public MySqlException(string message) : this(message, 0, null, null)
		{
		}

		public MySqlException(string message, int number, string sqlState, Exception innerException)
			: base(message, innerException)
		{
			this.number = number;
			this.sqlState = sqlState;
		}

		/// <summary>The MySQL error number (server errors 1000..1999, client errors 2000..2999).</summary>
		public int Number { get { return number; } }

		/// <summary>The same MySQL error number as <see cref="Number"/>.</summary>
		public override int ErrorCode { get { return number; } }

		/// <summary>The five-character SQLSTATE of the error.</summary>
		public string SqlState { get { return sqlState; } }

		/// <summary>
		/// Turns an error raised by MySqlConnector into this provider's error; other exceptions come
		/// back unchanged.
		/// </summary>
		internal static Exception Wrap(Exception e)
		{
			MySqlConnector.MySqlException me = e as MySqlConnector.MySqlException;
			if (me == null)
			{
				if (e is System.IO.IOException || e is System.Net.Sockets.SocketException)
					return new MySqlException(e.Message, ClientLostConnection, "HY000", e);
				return e;
			}
			int number = me.Number;
			// MySqlConnector reports a host it cannot reach with its own code; the classic client
			// number for it is 2003 (can't connect to server), which is what the program tests for.
			if (me.ErrorCode == MySqlConnector.MySqlErrorCode.UnableToConnectToHost)
				number = ClientConnectionError;
			return new MySqlException(me.Message, number, me.SqlState, me);
		}

		internal const int ClientConnectionError = 2003;
		internal const int ClientLostConnection = 2013;
	}
}
