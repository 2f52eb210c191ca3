/*
 * Exposes a MySql data adapter through IDbDataAdapterWrapper and the ADO.NET IDataAdapter and
 * IDbDataAdapter interfaces, forwarding every explicitly implemented member to the MySql base
 * class. The command getters return the base commands typed as IDbCommand, while the setters cast
 * to MySqlCommand, so the adapter takes only MySql commands.
 */
using System.Data;

using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
	/// <summary>
	/// Data adapter for MySql exposed through the common wrapper interface.
	/// </summary>
	internal class MySqlDataAdapterWrapper : MySqlDataAdapter, IDbDataAdapterWrapper
	{
		public MySqlDataAdapterWrapper()
		{
		}

		public MySqlDataAdapterWrapper(string selectCommandText, MySqlConnection selectConnection)
		{
			// The select command is built as the wrapper type, not a plain MySqlCommand, and is
			// bound to the given connection.
			base.SelectCommand = new MySqlCommandWrapper(selectCommandText, selectConnection);
		}

		MissingMappingAction IDataAdapter.MissingMappingAction
		{
			get
			{
				return base.MissingMappingAction;
			}
			set
			{
				base.MissingMappingAction = value;
			}
		}

		MissingSchemaAction IDataAdapter.MissingSchemaAction
		{
			get
			{
				return base.MissingSchemaAction;
			}
			set
			{
				base.MissingSchemaAction = value;
			}
		}

		ITableMappingCollection IDataAdapter.TableMappings
		{
			get
			{
				return base.TableMappings;
			}
		}

		IDbCommand IDbDataAdapter.DeleteCommand
		{
			get
			{
				return base.DeleteCommand;
			}
			set
			{
				// Assigning a command from another provider throws InvalidCastException here, and
				// the same cast rule holds for the insert, select and update setters.
				base.DeleteCommand = (MySqlCommand) value;
			}
		}

		IDbCommand IDbDataAdapter.InsertCommand
		{
			get
			{
				return base.InsertCommand;
			}
			set
			{
				base.InsertCommand = (MySqlCommand) value;
			}
		}

		IDbCommand IDbDataAdapter.SelectCommand
		{
			get
			{
				return base.SelectCommand;
			}
			set
			{
				base.SelectCommand = (MySqlCommand) value;
			}
		}

		IDbCommand IDbDataAdapter.UpdateCommand
		{
			get
			{
				return base.UpdateCommand;
			}
			set
			{
				base.UpdateCommand = (MySqlCommand) value;
			}
		}

		int IDataAdapter.Fill(DataSet dataSet)
		{
			return base.Fill(dataSet);
		}

		DataTable[] IDataAdapter.FillSchema(DataSet dataSet, System.Data.SchemaType schemaType)
		{
			return base.FillSchema(dataSet, schemaType);
		}

		IDataParameter[] IDataAdapter.GetFillParameters()
		{
			return base.GetFillParameters();
		}

		int IDataAdapter.Update(DataSet dataSet)
		{
			return base.Update(dataSet);
		}

		/// <summary>
		/// Fills the data set table from an already opened reader.
		/// </summary>
		public void Fill(DataSet dataSet, string srcTable, IDataReader reader)
		{
			// Rows come from a reader the caller has already opened rather than from
			// SelectCommand; the base call gets 0 as the start record and 0 as the record limit.
			base.Fill(dataSet, srcTable, reader, 0, 0);
		}
	}
}
