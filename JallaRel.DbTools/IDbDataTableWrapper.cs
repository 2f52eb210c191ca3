using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A self-filling data table that fetches its rows page by page from a command.
	/// </summary>
	public interface IDbDataTableWrapper
	{
		IDbCommandWrapper SelectCommand { get; set; }
		bool IsFetchFinished { get; }
		bool QueryRecordCount { get; set; }
		int RecordCount { get; }
		string TableName { get; set; }
		PropertyCollection ExtendedProperties { get; }

		void Prepare();
		void Open(IDataReader reader);
		int Fill();
		int FillPage(int startRecord, int pageSize);
	}
}
