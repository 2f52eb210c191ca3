namespace JallaRel.DbTools
{
	/// <summary>
	/// OnDemand is 0, so a module is loaded when first needed unless it says otherwise.
	/// </summary>
	public enum ModuleLoadBehaviour
	{
		OnDemand,
		OnStartup
	}
}
