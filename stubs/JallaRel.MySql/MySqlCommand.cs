// Stand-in for the maker's JallaRel.MySql data provider: a SQL statement or stored routine call
// on a MySqlConnection, run through MySqlConnector. With ParameterCheck on, the command finds the
// ":name" placeholders in its text and creates a parameter for each. TableDirect reads a whole
// table. Output parameters of routines are copied back after the call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace JallaRel.MySql
{
	public partial class MySqlCommand : JallaRel.Common.DbCommand, ICloneable
	{
		private string commandText = string.Empty;
		private CommandType commandType = CommandType.Text;
		private int commandTimeout = 30;
		private MySqlConnection connection;
		private readonly MySqlParameterCollection parameters = new MySqlParameterCollection();
		private bool parameterCheck;
		private bool designTimeVisible = true;
		private UpdateRowSource updatedRowSource = UpdateRowSource.Both;
		private DbTransaction transaction;

		public MySqlCommand()
		{
		}

		public MySqlCommand(string commandText) : this(commandText, null)
		{
		}

		public MySqlCommand(string commandText, MySqlConnection connection)
		{
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText
		{
			get { return commandText; }
			set
			{
				commandText = value ?? string.Empty;
				if (parameterCheck)
					CreatePlaceholderParameters();
			}
		}

		public override CommandType CommandType
		{
			get { return commandType; }
			set { commandType = value; }
		}

		/// <summary>Seconds a statement may run; 0 for no limit.</summary>
		public override int CommandTimeout
		{
			get { return commandTimeout; }
			set { commandTimeout = Math.Max(0, value); }
		}

		/// <summary>True to take parameters written as ":name" in the command text.</summary>
		public bool ParameterCheck
		{
			get { return parameterCheck; }
			set
			{
				parameterCheck = value;
				if (value)
					CreatePlaceholderParameters();
			}
		}

		public new MySqlConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (MySqlConnection)value; }
		}

		public new MySqlParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction
		{
			get { return transaction; }
			set { transaction = value; }
		}

		[Browsable(false)]
		public override bool DesignTimeVisible
		{
			get { return designTimeVisible; }
			set { designTimeVisible = value; }
		}

		public override UpdateRowSource UpdatedRowSource
		{
			get { return updatedRowSource; }
			set { updatedRowSource = value; }
		}

		protected override DbParameter CreateDbParameter()
		{
			return new MySqlParameter();
		}

		public new MySqlParameter CreateParameter()
		{
			return new MySqlParameter();
		}

		/// <summary>
		/// Stops the running statement from a second connection (KILL QUERY), since this command's
		/// own connection is busy.
		/// </summary>
		public override void Cancel()
		{
			if (connection == null || connection.State != ConnectionState.Open)
				return;
			using (MySqlConnection killer = connection.Clone())
			{
				killer.Open();
				killer.Kill(connection);
			}
		}

		public override void Prepare()
		{
			// Statements are sent as text at execution; there is nothing to prepare beforehand.
		}

		public override int ExecuteNonQuery()
		{
			MySqlConnector.MySqlCommand cmd = Build();
			connection.CurrentCommand = this;
			try
			{
				int result = cmd.ExecuteNonQuery();
				CopyOutput(cmd);
				return result;
			}
			catch (Exception e)
			{
				throw connection.Failed(e);
			}
			finally
			{
				connection.CurrentCommand = null;
				cmd.Dispose();
			}
		}

		public override object ExecuteScalar()
		{
			MySqlConnector.MySqlCommand cmd = Build();
			connection.CurrentCommand = this;
			try
			{
				object result = cmd.ExecuteScalar();
				CopyOutput(cmd);
				return result;
			}
			catch (Exception e)
			{
				throw connection.Failed(e);
			}
			finally
			{
				connection.CurrentCommand = null;
				cmd.Dispose();
			}
		}

		public new MySqlDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public new MySqlDataReader ExecuteReader(CommandBehavior behavior)
		{
			MySqlConnector.MySqlCommand cmd = Build();
			connection.CurrentCommand = this;
			infoMessagesBefore = connection.InfoMessagesRaised;
			try
			{
				return new MySqlDataReader(this, cmd, cmd.ExecuteReader(behavior), behavior);
			}
			catch (Exception e)
			{
				connection.CurrentCommand = null;
				cmd.Dispose();
				throw connection.Failed(e);
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ExecuteReader(behavior);
		}

		public MySqlCommand Clone()
		{
			MySqlCommand c = new MySqlCommand();
			c.commandText = commandText;
			c.commandType = commandType;
			c.commandTimeout = commandTimeout;
			c.connection = connection;
			c.parameterCheck = parameterCheck;
			c.updatedRowSource = updatedRowSource;
			foreach (MySqlParameter p in parameters)
				c.parameters.Add(p.Clone());
			return c;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>Called by a reader of this command when it closes.</summary>
		internal void ReaderClosed(MySqlConnector.MySqlCommand cmd)
		{
			if (connection != null && connection.CurrentCommand == this)
				connection.CurrentCommand = null;
			CopyOutput(cmd);
			cmd.Dispose();
			if (connection != null && connection.HasInfoMessageHandlers)
			{
				try
				{
					connection.ReportQueryWarnings(this, infoMessagesBefore);
				}
				catch (Exception)
				{
					// The query itself is done; a connection that cannot list its warnings has none to show.
				}
			}
		}

		private int infoMessagesBefore;

		/// <summary>The MySqlConnector command for this command on the open connection.</summary>
		private MySqlConnector.MySqlCommand Build()
		{
			if (connection == null)
				throw new InvalidOperationException("The command has no connection.");
			if (string.IsNullOrEmpty(commandText))
				throw new InvalidOperationException("The command text is empty.");
			MySqlConnector.MySqlConnection conn = connection.Inner;
			MySqlConnector.MySqlCommand cmd = new MySqlConnector.MySqlCommand();
			cmd.Connection = conn;
			cmd.Transaction = connection.Transaction;
			cmd.CommandTimeout = commandTimeout;
			switch (commandType)
			{
				case CommandType.StoredProcedure:
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.CommandText = commandText;
					break;
				case CommandType.TableDirect:
					cmd.CommandText = "SELECT * FROM " + commandText;
					break;
				default:
					cmd.CommandText = parameters.Count > 0 ? NamedPlaceholders(commandText) : commandText;
					break;
			}
			foreach (MySqlParameter p in parameters)
				cmd.Parameters.Add(p.ToConnector());
			return cmd;
		}

		private void CopyOutput(MySqlConnector.MySqlCommand cmd)
		{
			// The MySqlConnector parameters were made from these, one for one and in order.
			for (int i = 0; i < parameters.Count && i < cmd.Parameters.Count; i++)
			{
				MySqlParameter p = parameters[i];
				if (p.Direction == ParameterDirection.Input)
					continue;
				object value = cmd.Parameters[i].Value;
				// Output values travel through user variables, which the server types loosely (an
				// INT comes back as BIGINT); they are given in the parameter's own type.
				if (value != null && !(value is DBNull) && p.TypeSet)
				{
					try
					{
						value = MySqlUtils.ConvertValue(value, p.MySqlType);
					}
					catch (Exception)
					{
						// A value that does not fit the declared type is given as the server sent it.
					}
				}
				p.Value = value;
			}
		}

		/// <summary>Adds a parameter for each ":name" placeholder of the text that has none yet.</summary>
		private void CreatePlaceholderParameters()
		{
			foreach (string name in FindPlaceholders(commandText))
				if (parameters.IndexOf(name) < 0)
					parameters.Add(new MySqlParameter(name, DBNull.Value));
		}

		/// <summary>The text with each ":name" placeholder of a known parameter written as "@name".</summary>
		private string NamedPlaceholders(string sql)
		{
			StringBuilder sb = new StringBuilder(sql.Length);
			int last = 0;
			foreach (KeyValuePair<int, string> ph in Placeholders(sql))
			{
				if (parameters.IndexOf(ph.Value) < 0)
					continue;
				sb.Append(sql, last, ph.Key - last);
				sb.Append('@').Append(ph.Value);
				last = ph.Key + 1 + ph.Value.Length;
			}
			sb.Append(sql, last, sql.Length - last);
			return sb.ToString();
		}

		private static IEnumerable<string> FindPlaceholders(string sql)
		{
			foreach (KeyValuePair<int, string> ph in Placeholders(sql))
				yield return ph.Value;
		}

		/// <summary>
		/// The ":name" placeholders of a statement (position of the colon, name), skipping quoted
		/// text, quoted names, comments and ":=" assignments.
		/// </summary>
		private static IEnumerable<KeyValuePair<int, string>> Placeholders(string sql)
		{
			int i = 0;
			int n = sql.Length;
			while (i < n)
			{
				char c = sql[i];
				if (c == '\'' || c == '"' || c == '`')
				{
					i++;
					while (i < n && sql[i] != c)
					{
						if (sql[i] == '\\' && c != '`')
							i++;
						i++;
					}
					i++;
				}
				else if (c == '#' || (c == '-' && i + 1 < n && sql[i + 1] == '-'))
				{
					while (i < n && sql[i] != '\n')
						i++;
				}
				else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
				{
					int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? n : end + 2;
				}
				else if (c == ':' && i + 1 < n && IsNameStart(sql[i + 1]) && (i == 0 || !IsNamePart(sql[i - 1]) && sql[i - 1] != ':'))
				{
					int start = i + 1;
					int j = start;
					while (j < n && IsNamePart(sql[j]))
						j++;
					yield return new KeyValuePair<int, string>(i, sql.Substring(start, j - start));
					i = j;
				}
				else
				{
					i++;
				}
			}
		}

		private static bool IsNameStart(char c)
		{
			return char.IsLetter(c) || c == '_';
		}

		private static bool IsNamePart(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '$';
		}
	}
}
