using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A named connection of the Database Explorer; the provider-specific work is done by its
	/// <see cref="IDataConnectionSupport"/>.
	/// </summary>
	public interface IDataConnection : INode
	{
		string Name { get; set; }
		Guid Provider { get; }
		IDataConnectionSupport ConnectionSupport { get; }
		bool IsConnectionSupportCreated { get; }
		string DisplayConnectionString { get; set; }
		string ServerVersion { get; }
		bool IsValid { get; set; }
		bool IsOpen { get; }
		bool InTransaction { get; }
		bool SavePassword { get; set; }
		bool ShowAllObjects { get; set; }
		bool GroupObjects { get; set; }

		void Open();
		void Close();
		void AssignConnectionSupport(IDataConnectionSupport connectionSupport);
		void SaveOptions(Microsoft.Win32.RegistryKey nodeKey);
	}
}
