using System.Windows.Forms;
using System.Security.Cryptography;
using System.Reflection;
using Microsoft.Win32;


using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// ContentRes class;
	/// </summary>
	internal class ContentRes
	{
		#region CommonRes

		/// <summary>
		/// Variable {0} does not exist.
		/// </summary>
		public const string GlobalsService_VariableNotExist =
			"Variable {0} does not exist.";
		/// <summary>
		/// Context {0} already exists.
		/// </summary>
		public const string CommandService_ContextAlreadyExists =
			"Context {0} already exists.";
		/// <summary>
		/// Failed to load database provider for {0}.
		/// </summary>
		public const string DatabaseProvider_LoadFailed =
			"Failed to load database provider for {0}.";
		/// <summary>
		/// Failed to load module {0}.
		/// </summary>
		public const string ModuleManager_ModuleLoadFailed =
			"Failed to load module {0}.";
		/// <summary>
		/// Module "{0}" is already registered.
		/// </summary>
		public const string ModuleManager_ModuleAlreadyRegistred =
			"Module \"{0}\" is already registered.";
		/// <summary>
		/// Unknown module "{0}".
		/// </summary>
		public const string ModuleManager_UnknownModule =
			"Unknown module \"{0}\".";
		/// <summary>
		/// Command group {0} already registered.
		/// </summary>
		public const string CommandService_GroupAlreadyRegistered =
			"Command group {0} already registered.";
		/// <summary>
		/// Module "{0}" has command group registered already.
		/// </summary>
		public const string CommandService_ModuleHasCommandGroup =
			"Module \"{0}\" has command group registered already.";
		/// <summary>
		/// Failed to initialize tool window "{0}".
		/// </summary>
		public const string WindowService_ToolWindowControlFailed =
			"Failed to initialize tool window \"{0}\".";

		/// <summary>
		/// Option page "{0}" already registered.
		/// </summary>
		public const string OptionService_OptionPageAlreadyRegistered =
			"Option page \"{0}\" already registered.";

		/// <summary>
		/// Option group "{0}" already registered.
		/// </summary>
		public const string OptionService_OptionGroupAlreadyRegistered =
			"Option group \"{0}\" already registered.";

		/// <summary>
		/// Unknown option page "{0}".
		/// </summary>
		public const string OptionProvider_UnknownOptionPage =
			"Unknown option page \"{0}\".";

		/// <summary>
		/// Unknown option group "{0}".
		/// </summary>
		public const string OptionProvider_UnknownOptionGroup =
			"Unknown option group \"{0}\".";
		/// <summary>
		/// Unknown property name "{0}".
		/// </summary>
		public const string PropertyProvider_UnknownProperty =
			"Unknown property name \"{0}\".";

		#endregion
	}
}
