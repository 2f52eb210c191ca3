namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// An object with columns (table or view).
	/// </summary>
	public interface IDbTable : IDbObject
	{
		DbObjectCollection Columns { get; }
	}
}
