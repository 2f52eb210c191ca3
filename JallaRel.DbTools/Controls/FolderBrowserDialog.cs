using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Folder chooser: the Windows Forms folder browser, starting at the selected path (or its
	/// nearest existing parent) and allowing new folders.
	/// </summary>
	public class FolderBrowserDialog : IDisposable
	{
		private System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

		public FolderBrowserDialog()
		{
			dialog.ShowNewFolderButton = true;
		}

		public string SelectedPath
		{
			get { return dialog.SelectedPath; }
			set { dialog.SelectedPath = value == null ? string.Empty : value; }
		}

		public string Description
		{
			get { return dialog.Description; }
			set { dialog.Description = value; }
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			// A path that does not exist (yet) starts the browser at its nearest existing parent.
			string path = dialog.SelectedPath;
			while (path != null && path.Length > 0 && !System.IO.Directory.Exists(path))
				path = System.IO.Path.GetDirectoryName(path);
			dialog.SelectedPath = path == null ? string.Empty : path;
			return dialog.ShowDialog(owner);
		}

		public void Dispose()
		{
			dialog.Dispose();
		}
	}
}
