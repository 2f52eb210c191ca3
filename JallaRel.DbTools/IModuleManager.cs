using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Keeps the registered modules and loads them on demand.
	/// </summary>
	public interface IModuleManager
	{
		/// <summary>
		/// The loaded instance of the module, or null.
		/// </summary>
		IModule this[Guid moduleId] { get; set; }

		IModule LoadModule(Guid moduleId);
	}
}
