namespace JallaRel.DbTools
{
	/// <summary>
	/// Tells a hierarchy whether the children of a node object are already loaded.
	/// </summary>
	public enum NodeObjectState
	{
		NotLoaded,
		Loaded,
		Invalid
	}
}
