using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The provider's page of connection properties, hosted by the connection dialog.
	/// </summary>
	public interface IDataConnectionEditor
	{
		object ConnectionString { get; }
		bool IsConnectionStringUsable { get; }
		event EventHandler Change;

		void LoadProperties(IDataConnection connection);
		void SaveProperties(IDataConnection connection);
		void OnConnectionStringChanged();
	}
}
