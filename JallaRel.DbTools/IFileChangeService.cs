using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Watches files for changes made outside the application.
	/// </summary>
	public interface IFileChangeService : IService
	{
		/// <summary>
		/// Off while the application itself writes files or is inactive.
		/// </summary>
		bool EnableRaisingEvents { get; set; }

		void AddFile(string fileName);

		void RemoveFile(string fileName);

		/// <summary>
		/// Raised on the UI thread when a watched file changes, is deleted or renamed.
		/// </summary>
		event FileSystemEventHandler FileChanged;
	}
}
