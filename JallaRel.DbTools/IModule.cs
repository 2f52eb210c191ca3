namespace JallaRel.DbTools
{
	/// <summary>
	/// A part of the application that is loaded by the module manager and may host tool windows.
	/// </summary>
	public interface IModule
	{
		ModuleInfo Info { get; }

		void SetupUI();

		void Attach();

		void Detach();

		IToolWindowControl CreateToolWindowControl(string id);
	}
}
