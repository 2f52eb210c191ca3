namespace JallaRel.DbTools
{
	/// <summary>
	/// Named application-wide values (product key, configuration folder, marshal control...).
	/// </summary>
	public interface IGlobalsService
	{
		object this[string name] { get; set; }
	}
}
