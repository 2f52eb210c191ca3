using System.Data;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A provider data adapter that can also fill a data set from an open reader.
	/// </summary>
	public interface IDbDataAdapterWrapper : IDbDataAdapter
	{
		void Fill(DataSet dataSet, string srcTable, IDataReader reader);
	}
}
