// Stand-in for the maker's JallaRel.MySql data provider: fills data sets from MySqlCommands and
// writes changed rows back, raising MySqlRowUpdating/MySqlRowUpdated for each row.
using System.Data;
using System.Data.Common;

namespace JallaRel.MySql
{
	public partial class MySqlDataAdapter : DbDataAdapter, IDbDataAdapter
	{
		public MySqlDataAdapter()
		{
		}

		public MySqlDataAdapter(MySqlCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public MySqlDataAdapter(string selectCommandText, MySqlConnection connection)
		{
			SelectCommand = new MySqlCommand(selectCommandText, connection);
		}

		/// <summary>Fills from an open reader, which is read out and closed, so that its connection is free for the next command.</summary>
		protected override int Fill(DataSet dataSet, string srcTable, IDataReader dataReader, int startRecord, int maxRecords)
		{
			try
			{
				return base.Fill(dataSet, srcTable, dataReader, startRecord, maxRecords);
			}
			finally
			{
				dataReader.Close();
			}
		}

		public event MySqlRowUpdatingEventHandler RowUpdating;
		public event MySqlRowUpdatedEventHandler RowUpdated;

		// The commands are kept here, as a provider's adapter keeps them: the base class reads them
		// through IDbDataAdapter, which a derived adapter may implement again on these properties.
		private MySqlCommand selectCommand, insertCommand, updateCommand, deleteCommand;

		public new MySqlCommand SelectCommand
		{
			get { return selectCommand; }
			set { selectCommand = value; }
		}

		public new MySqlCommand InsertCommand
		{
			get { return insertCommand; }
			set { insertCommand = value; }
		}

		public new MySqlCommand UpdateCommand
		{
			get { return updateCommand; }
			set { updateCommand = value; }
		}

		public new MySqlCommand DeleteCommand
		{
			get { return deleteCommand; }
			set { deleteCommand = value; }
		}

		IDbCommand IDbDataAdapter.SelectCommand
		{
			get { return selectCommand; }
			set { selectCommand = (MySqlCommand)value; }
		}

		IDbCommand IDbDataAdapter.InsertCommand
		{
			get { return insertCommand; }
			set { insertCommand = (MySqlCommand)value; }
		}

		IDbCommand IDbDataAdapter.UpdateCommand
		{
			get { return updateCommand; }
			set { updateCommand = (MySqlCommand)value; }
		}

		IDbCommand IDbDataAdapter.DeleteCommand
		{
			get { return deleteCommand; }
			set { deleteCommand = (MySqlCommand)value; }
		}

		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new MySqlRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new MySqlRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value)
		{
			MySqlRowUpdatingEventHandler handler = RowUpdating;
			if (handler != null)
				handler(this, (MySqlRowUpdatingEventArgs)value);
		}

		protected override void OnRowUpdated(RowUpdatedEventArgs value)
		{
			MySqlRowUpdatedEventHandler handler = RowUpdated;
			if (handler != null)
				handler(this, (MySqlRowUpdatedEventArgs)value);
		}
	}
}
