namespace JallaRel.DbTools
{
	/// <summary>
	/// A service that has to release or save something when the application shuts down.
	/// ServiceManager.RemoveAllServices calls Unload in the reverse order of registration.
	/// </summary>
	public interface IService
	{
		void Unload();
	}
}
