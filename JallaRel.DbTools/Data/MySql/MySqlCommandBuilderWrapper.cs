/*
 * Adapts the MySql command builder to IDbCommandBuilderWrapper by implementing each interface
 * member explicitly and forwarding it to the base class, so callers holding the interface get
 * commands generated by the MySql builder.
 */
using System.Data;

using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
	/// <summary>
	/// Command builder for MySql exposed through the common wrapper interface.
	/// </summary>
	public class MySqlCommandBuilderWrapper : MySqlCommandBuilder, IDbCommandBuilderWrapper
	{
		IDbDataAdapterWrapper IDbCommandBuilderWrapper.DataAdapter
		{
			get
			{
				return (IDbDataAdapterWrapper) base.DataAdapter;
			}
			set
			{
				// The cast accepts only a MySqlDataAdapter or a subclass of it; assigning an
				// adapter from any other provider throws InvalidCastException.
				base.DataAdapter = (MySqlDataAdapter) value;
			}
		}

		IDbCommand IDbCommandBuilderWrapper.GetInsertCommand()
		{
			return base.GetInsertCommand();
		}

		IDbCommand IDbCommandBuilderWrapper.GetUpdateCommand()
		{
			return base.GetUpdateCommand();
		}

		IDbCommand IDbCommandBuilderWrapper.GetDeleteCommand()
		{
			return base.GetDeleteCommand();
		}

		void IDbCommandBuilderWrapper.RefreshSchema()
		{
			base.RefreshSchema();
		}
	}
}
