// Stand-in for the maker's JallaRel.Common library: the provider-neutral data reader bases
// (DbDataReaderBase.EndOfData, DbDataReader.IsClosed). Built on System.Data.Common.DbDataReader.
namespace JallaRel.Common
{
	/// <summary>Base of the maker's provider readers.</summary>
	public abstract partial class DbDataReaderBase : System.Data.Common.DbDataReader
	{
		/// <summary>
		/// True when the reader has nothing more to give: it is closed, or its current result set
		/// is read to the end and no further result set follows.
		/// </summary>
		public abstract bool EndOfData { get; }
	}

	/// <summary>A provider reader as the program uses it.</summary>
	public abstract partial class DbDataReader : DbDataReaderBase
	{
	}
}
