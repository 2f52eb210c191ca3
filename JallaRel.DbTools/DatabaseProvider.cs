using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Wraps a provider module's object factory. The display name is the module's name when the
	/// factory is a module.
	/// </summary>
	public class DatabaseProvider : IDatabaseProvider
	{
		private IDatabaseProviderObjectFactory factory;

		public DatabaseProvider(IDatabaseProviderObjectFactory factory)
		{
			if (factory == null)
				throw new ArgumentNullException("factory");
			this.factory = factory;
		}

		public Guid Guid
		{
			get { return factory.Guid; }
		}

		public string DisplayName
		{
			get
			{
				IModule module = factory as IModule;
				if (module != null && module.Info != null && module.Info.Name != null)
					return module.Info.Name;
				return factory.GetType().Name;
			}
		}

		public IDatabaseProviderObjectFactory Factory
		{
			get { return factory; }
		}

		public object CreateObject(string objectType)
		{
			return factory.CreateObject(objectType);
		}
	}
}
