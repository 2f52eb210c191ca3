using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A provider command builder that derives the change commands of its data adapter.
	/// </summary>
	public interface IDbCommandBuilderWrapper
	{
		IDbDataAdapterWrapper DataAdapter { get; set; }
		IDbCommand GetInsertCommand();
		IDbCommand GetUpdateCommand();
		IDbCommand GetDeleteCommand();
		void RefreshSchema();
	}
}
