using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A module that publishes services when it is loaded and can be asked for them by type.
	/// </summary>
	public interface IModuleServiceProvider
	{
		void PublishServices();

		object GetService(Guid serviceId);

		object GetService(Type serviceType);
	}
}
