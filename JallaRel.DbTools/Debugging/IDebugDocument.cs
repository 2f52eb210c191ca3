namespace JallaRel.DbTools.Debugging
{
	/// <summary>
	/// A document whose text can be debugged; the moniker names the routine it holds.
	/// </summary>
	public interface IDebugDocument : IDocument
	{
	}
}
