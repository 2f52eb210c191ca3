/*
 * Keeps a registry of modules, each pairing its ModuleInfo with an instance that may not be loaded
 * yet, and loads or removes them by Guid. RegisterModule stores the entry and registers the
 * module's command group. LoadModule later creates the instance by reflection from the assembly
 * and class named in the info, prepares startup modules, and attaches the instance. Lookups scan
 * the entries in registration order.
 */
#region Using directives

using System;
using System.Collections;
using System.Reflection;

#endregion

namespace JallaRel.DbTools
{
	internal class ModuleEntry
	{
		/// <summary>
		/// A null Module means the entry is registered but not yet loaded; LoadModule fills it in.
		/// </summary>
		private ModuleInfo info;
		private IModule module;

		public ModuleEntry(ModuleInfo info, IModule module)
		{
			this.info = info;
			this.module = module;
		}

		public ModuleInfo Info
		{
			get
			{
				return info;
			}
			set
			{
				info = value;
			}
		}

		public IModule Module
		{
			get
			{
				return module;
			}
			set
			{
				module = value;
			}
		}
	}

	public class ModuleManager : CollectionBase, IModuleManager
	{
		#region Contructor

		public ModuleManager()
		{
		}

		#endregion

		#region Methods
		public void RegisterModule(ModuleInfo moduleInfo, IModule module)
		{
			// Duplicate ids are rejected before anything is stored, so Find can stop at the first
			// match.
			ModuleEntry entry = Find(moduleInfo.Id);
			if (entry != null)
				throw new InvalidOperationException(String.Format("Module \"{0}\" is already registered.", moduleInfo.Name));

			InnerList.Add(new ModuleEntry(moduleInfo, module));

			ServiceManager.Commands.RegisterCommandGroup(
				moduleInfo.CommandGroup, 
				moduleInfo.Id);
		}

		private ModuleEntry Find(Guid id)
		{
			foreach (ModuleEntry entry in InnerList)
				if (entry.Info.Id == id)
					return entry;

			return null;
		}
	
		public IModule this[Guid moduleId]
		{
			get
			{
				IModule module = null;

				ModuleEntry entry = Find(moduleId);
				if (entry != null)
					module = entry.Module;

				return module;
			}
			set
			{
				// An unknown id registers the instance under its own Info.Id without comparing it
				// to moduleId; a known id accepts only an instance with the same id, and only
				// while none is loaded.
				if (value == null)
					throw new ArgumentException("Module instance cannot be null.");

				ModuleEntry entry = Find(moduleId);
				if (entry == null)
				{
					RegisterModule(value.Info, value);
				}
				else
				{
					if (entry.Module != null)
						throw new ArgumentException("You cannot replace loaded module instance.");

					if (value.Info.Id != moduleId)
						throw new ArgumentException("You cannot set a module "
							+ "instance with different ID.");

					entry.Info = value.Info;
					entry.Module = value;
				}
			}
		}

		public ModuleInfo this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
					throw new IndexOutOfRangeException();

				return ((ModuleEntry)InnerList[index]).Info;
			}
		}

		public IModule LoadModule(Guid moduleId)
		{
			ModuleEntry entry = Find(moduleId);
			if (entry == null)
				throw new ArgumentOutOfRangeException(String.Format("Unknown module \"{0}\".", moduleId));

			// An already loaded module is returned as it is, so the load steps run once per entry.
			if (entry.Module != null)
				return entry.Module;

			IModule module = null;
			ModuleInfo info = entry.Info;

			Assembly assembly = Assembly.LoadWithPartialName(info.AssemblyFile);
			if (assembly == null)
				throw new DbToolsException(String.Format("Failed to load " +
					"module {0}.", info.Name));

			Type type = assembly.GetType(info.ClassName);
			if (type != null)
			{
				// Prefers a public parameterless constructor; otherwise it uses the first public
				// static property whose type is the class itself and takes the instance it
				// returns.
				ConstructorInfo ctor = type.GetConstructor(new Type[] { });
				if (ctor != null)
				{
					module = (IModule)ctor.Invoke(new Object[] { });
				}
				else
				{
					PropertyInfo[] properties = type.GetProperties();
					foreach (PropertyInfo pi in properties)
					{
						MethodInfo getter = pi.GetGetMethod();
						if (getter.IsPublic && getter.IsStatic && getter.ReturnType.Equals(type))
						{
							module = (IModule)getter.Invoke(null, new Object[] { });
							break;
						}
					}
				}
			}

			if (module == null)
				throw new DbToolsException(String.Format("Failed to load " +
					"module {0}.", info.Name));

			entry.Module = module;

			// Startup modules set up their UI and publish their services before Attach runs; other
			// modules are only attached.
			if (info.LoadBehaviour == ModuleLoadBehaviour.OnStartup)
			{
				module.SetupUI();
				if (module is IModuleServiceProvider)
					((IModuleServiceProvider)module).PublishServices();
			}

			module.Attach();

			return module;
		}

		public void UnloadModule(Guid moduleId)
		{
			ModuleEntry entry = Find(moduleId);

			// The module might be unloaded.
			if (entry == null)
				return;

			IModule module = entry.Module;
			if (module != null)
				module.Detach();

			// The whole entry is removed, so a later LoadModule for this id throws as unknown
			// until the module is registered again.
			InnerList.Remove(entry);
		}
		#endregion
	}
}
