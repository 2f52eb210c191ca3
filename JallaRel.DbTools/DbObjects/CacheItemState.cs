namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// How far an object kept by the object manager is known to match the server.
	/// </summary>
	public enum CacheItemState
	{
		NotChecked,
		Checked,
		Described,
		Invalid
	}
}
