// Stand-in for the maker's JallaRel.MySql data provider: builds the INSERT, UPDATE and DELETE
// commands of a MySqlDataAdapter from its select command, and reads a stored routine's
// parameters from the server (DeriveParameters).
using System;
using System.Data;
using System.Data.Common;

namespace JallaRel.MySql
{
	public partial class MySqlCommandBuilder : DbCommandBuilder
	{
		public MySqlCommandBuilder()
		{
			QuotePrefix = "`";
			QuoteSuffix = "`";
		}

		public MySqlCommandBuilder(MySqlDataAdapter adapter) : this()
		{
			DataAdapter = adapter;
		}

		/// <summary>True to write table and column names in backquotes.</summary>
		public bool Quoted
		{
			get { return QuotePrefix == "`"; }
			set
			{
				QuotePrefix = value ? "`" : string.Empty;
				QuoteSuffix = value ? "`" : string.Empty;
			}
		}

		public new MySqlDataAdapter DataAdapter
		{
			get { return (MySqlDataAdapter)base.DataAdapter; }
			set { base.DataAdapter = value; }
		}

		public new MySqlCommand GetInsertCommand()
		{
			return (MySqlCommand)base.GetInsertCommand();
		}

		public new MySqlCommand GetUpdateCommand()
		{
			return (MySqlCommand)base.GetUpdateCommand();
		}

		public new MySqlCommand GetDeleteCommand()
		{
			return (MySqlCommand)base.GetDeleteCommand();
		}

		/// <summary>
		/// Fills the command's parameters with those of the stored routine it names, read from
		/// the server; for a function the return value comes first.
		/// </summary>
		public static void DeriveParameters(MySqlCommand command)
		{
			if (command.CommandType != CommandType.StoredProcedure)
				throw new InvalidOperationException("DeriveParameters needs a stored routine command.");
			MySqlConnection connection = command.Connection;
			using (MySqlConnector.MySqlCommand cmd = new MySqlConnector.MySqlCommand(command.CommandText, connection.Inner))
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Transaction = connection.Transaction;
				try
				{
					MySqlConnector.MySqlCommandBuilder.DeriveParameters(cmd);
				}
				catch (Exception e)
				{
					throw connection.Failed(e);
				}
				command.Parameters.Clear();
				foreach (MySqlConnector.MySqlParameter p in cmd.Parameters)
				{
					string name = MySqlParameter.BareName(p.ParameterName);
					if (name.Length == 0 && p.Direction == ParameterDirection.ReturnValue)
						name = "RETURN_VALUE";
					MySqlParameter param = new MySqlParameter(name, MySqlTypes.FromConnector(p.MySqlDbType));
					param.Direction = p.Direction;
					param.Size = p.Size;
					if (p.Direction == ParameterDirection.ReturnValue)
						command.Parameters.Insert(0, param);
					else
						command.Parameters.Add(param);
				}
			}
		}

		/// <summary>The same as <see cref="DeriveParameters"/>.</summary>
		public static void a(MySqlCommand command)
		{
			DeriveParameters(command);
		}

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
			MySqlParameter p = (MySqlParameter)parameter;
			object providerType = row["ProviderType"];
			if (providerType != null && !(providerType is DBNull))
				p.MySqlType = (MySqlType)Convert.ToInt32(providerType);
		}

		protected override string GetParameterName(int parameterOrdinal)
		{
			return "@p" + parameterOrdinal.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		protected override string GetParameterName(string parameterName)
		{
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal)
		{
			return GetParameterName(parameterOrdinal);
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
			MySqlDataAdapter a = (MySqlDataAdapter)adapter;
			if (a == base.DataAdapter)
				a.RowUpdating -= OnRowUpdating;
			else
				a.RowUpdating += OnRowUpdating;
		}

		private void OnRowUpdating(object sender, MySqlRowUpdatingEventArgs e)
		{
			RowUpdatingHandler(e);
		}

		public override string QuoteIdentifier(string unquotedIdentifier)
		{
			if (string.IsNullOrEmpty(QuotePrefix))
				return unquotedIdentifier;
			return "`" + unquotedIdentifier.Replace("`", "``") + "`";
		}

		public override string UnquoteIdentifier(string quotedIdentifier)
		{
			if (quotedIdentifier != null && quotedIdentifier.Length >= 2 && quotedIdentifier[0] == '`' && quotedIdentifier[quotedIdentifier.Length - 1] == '`')
				return quotedIdentifier.Substring(1, quotedIdentifier.Length - 2).Replace("``", "`");
			return quotedIdentifier;
		}
	}
}
