namespace JallaRel.DbTools
{
	/// <summary>
	/// A view that shows query results.
	/// </summary>
	public interface IDataView
	{
		/// <summary>
		/// Drops the data shown.
		/// </summary>
		void Clear();
	}
}
