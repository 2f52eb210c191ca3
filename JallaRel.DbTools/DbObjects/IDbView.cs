namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// A view; Status is "INVALID" when it cannot be used.
	/// </summary>
	public interface IDbView : IDbTable
	{
		string Status { get; }
	}
}
