/*
 * Holds the registration data of one module as plain get/set properties with no checks. The
 * constructors either take the assembly and class names as strings or derive them from a Type.
 */
using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Describes a module: its id, its command group, and the assembly and class that implement it.
	/// </summary>
	public class ModuleInfo
	{
		private Guid id = Guid.Empty;
		private string name;
		private string description;
		private string commandGroup;
		private string assemblyFile;
		private string className;
		/// <summary>
		/// OnDemand unless set through LoadBehaviour, since no constructor takes a value for it or
		/// for Description.
		/// </summary>
		private ModuleLoadBehaviour loadBehaviour = ModuleLoadBehaviour.OnDemand;

		public ModuleInfo()
		{
		}

		/// <summary>
		/// Dereferences moduleType directly, so a null type throws NullReferenceException.
		/// </summary>
		public ModuleInfo(Guid id, string name, string commandGroup, Type moduleType)
		{
			this.id = id;
			this.name = name;
			this.commandGroup = commandGroup;
			// Stores the simple assembly name without version, culture or file extension; a type
			// in an assembly named Tools.Core gives "Tools.Core".
			this.assemblyFile = moduleType.Assembly.GetName().Name;
			// FullName includes the namespace, and a nested type's name is joined to its outer
			// type's name with '+'.
			this.className = moduleType.FullName;
		}

		public ModuleInfo(Guid id, string name, string commandGroup, string assemblyFile, string className)
		{
			this.id = id;
			this.name = name;
			this.commandGroup = commandGroup;
			this.assemblyFile = assemblyFile;
			this.className = className;
		}

		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string CommandGroup
		{
			get { return commandGroup; }
			set { commandGroup = value; }
		}

		public string AssemblyFile
		{
			get { return assemblyFile; }
			set { assemblyFile = value; }
		}

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		public ModuleLoadBehaviour LoadBehaviour
		{
			get { return loadBehaviour; }
			set { loadBehaviour = value; }
		}
	}
}
