// Stand-in for the maker's JallaRel.MySql data provider: the events of connections and data
// tables (server messages, connection errors, row updates).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace JallaRel.MySql
{
	/// <summary>One message (note, warning or error) the server returned for a statement.</summary>
	public partial class MySqlError
	{
		public MySqlError(string level, int code, string message)
		{
			Level = level;
			Code = code;
			Message = message;
		}

		public string Level { get; private set; }
		public int Code { get; private set; }
		public string Message { get; private set; }
	}

	/// <summary>The messages the server returned for a statement (SHOW WARNINGS).</summary>
	public partial class MySqlInfoMessageEventArgs : EventArgs
	{
		private readonly MySqlError[] errors;

		public MySqlInfoMessageEventArgs(MySqlError[] errors)
		{
			this.errors = errors ?? new MySqlError[0];
		}

		public MySqlError[] Errors { get { return errors; } }

		/// <summary>The messages as text, one line each: "Level Code: Message".</summary>
		public string GetMessage()
		{
			StringBuilder sb = new StringBuilder();
			foreach (MySqlError e in errors)
			{
				if (sb.Length > 0)
					sb.Append(Environment.NewLine);
				sb.AppendFormat("{0} {1}: {2}", e.Level, e.Code, e.Message);
			}
			return sb.ToString();
		}
	}

	public delegate void MySqlInfoMessageEventHandler(object sender, MySqlInfoMessageEventArgs e);

	/// <summary>A statement failed on a connection with the given MySQL error number.</summary>
	public partial class MySqlErrorEventArgs : EventArgs
	{
		private readonly int errno;
		private readonly Exception exception;

		public MySqlErrorEventArgs(int errno, Exception exception)
		{
			this.errno = errno;
			this.exception = exception;
		}

		public int Errno { get { return errno; } }
		public Exception Exception { get { return exception; } }
	}

	public delegate void MySqlErrorEventHandler(object sender, MySqlErrorEventArgs e);

	/// <summary>A row is about to be written to the server.</summary>
	public partial class MySqlRowUpdatingEventArgs : RowUpdatingEventArgs
	{
		public MySqlRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}

	public delegate void MySqlRowUpdatingEventHandler(object sender, MySqlRowUpdatingEventArgs e);

	/// <summary>A row has been written to the server.</summary>
	public partial class MySqlRowUpdatedEventArgs : RowUpdatedEventArgs
	{
		public MySqlRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}

	public delegate void MySqlRowUpdatedEventHandler(object sender, MySqlRowUpdatedEventArgs e);
}
