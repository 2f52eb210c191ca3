/*
 * Watches single files for change, deletion and rename, keyed by lower-cased full path so a file
 * is watched once however its name is spelled. Each file gets its own FileSystemWatcher on its
 * folder, filtered to that file name, with events marshalled through the ISynchronizeInvoke given
 * to the constructor. All three kinds of event surface as one FileChanged event.
 * EnableRaisingEvents switches every watcher, including ones added later, and Unload disposes all
 * of them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// One FileSystemWatcher per watched file; events are passed to the UI thread through the
	/// marshal control.
	/// </summary>
	internal class FileChangeService : IFileChangeService
	{
		private ISynchronizeInvoke marshal;
		private Hashtable watchers = new Hashtable();
		private bool enableRaisingEvents = true;

		public FileChangeService(ISynchronizeInvoke marshal)
		{
			this.marshal = marshal;
		}

		public event FileSystemEventHandler FileChanged;

		public bool EnableRaisingEvents
		{
			get { return enableRaisingEvents; }
			set
			{
				enableRaisingEvents = value;
				foreach (FileSystemWatcher watcher in watchers.Values)
					watcher.EnableRaisingEvents = value;
			}
		}

		private static string Key(string fileName)
		{
			// Example: "Data\Q.SQL" resolved against the working folder "C:\w" gives
			// "c:\w\data\q.sql".
			return Path.GetFullPath(fileName).ToLower();
		}

		/// <summary>
		/// Starts watching the file; a file in a folder that does not exist is not watched.
		/// </summary>
		public void AddFile(string fileName)
		{
			if (fileName == null || fileName.Length == 0)
				return;
			string key = Key(fileName);
			// A file already watched gets no second watcher, and a single RemoveFile call ends the
			// watching.
			if (watchers.Contains(key))
				return;

			string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			if (!Directory.Exists(folder))
				return;

			FileSystemWatcher watcher = new FileSystemWatcher(folder, Path.GetFileName(fileName));
			watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size;
			// Handlers then run on the marshal's thread rather than a thread-pool thread.
			watcher.SynchronizingObject = marshal;
			watcher.Changed += new FileSystemEventHandler(watcher_Changed);
			watcher.Deleted += new FileSystemEventHandler(watcher_Changed);
			watcher.Renamed += new RenamedEventHandler(watcher_Renamed);
			watcher.EnableRaisingEvents = enableRaisingEvents;
			watchers[key] = watcher;
		}

		public void RemoveFile(string fileName)
		{
			if (fileName == null || fileName.Length == 0)
				return;
			string key = Key(fileName);
			FileSystemWatcher watcher = (FileSystemWatcher)watchers[key];
			if (watcher != null)
			{
				watchers.Remove(key);
				watcher.EnableRaisingEvents = false;
				watcher.Dispose();
			}
		}

		private void watcher_Changed(object sender, FileSystemEventArgs e)
		{
			// The flag is checked again here, so an event that arrives after raising was switched
			// off is dropped.
			if (enableRaisingEvents && FileChanged != null)
				FileChanged(this, e);
		}

		private void watcher_Renamed(object sender, RenamedEventArgs e)
		{
			// A rename reaches listeners as an ordinary change; RenamedEventArgs derives from
			// FileSystemEventArgs, so a listener that casts still finds the old name.
			watcher_Changed(sender, e);
		}

		public void Unload()
		{
			foreach (FileSystemWatcher watcher in watchers.Values)
			{
				watcher.EnableRaisingEvents = false;
				watcher.Dispose();
			}
			watchers.Clear();
		}
	}
}
