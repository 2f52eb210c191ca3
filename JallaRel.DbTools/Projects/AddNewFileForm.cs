/*
 * Shows a dialog listing four file kinds, each with an extension read from a filter string in SR.
 * It proposes a free ScriptN name whenever the kind changes and checks the typed name on OK.
 * Execute then hands the full path from FileName to the folder's AddFileItem. The constructor
 * casts the project to ProjectHierarchy, so any other IProject throws InvalidCastException.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Asks for the kind and name of a new file of a project folder and adds it, opened in a new
	/// editor. The file is placed in the project's folder (and the subfolder of the same path as
	/// the project folder) and written when the document is saved.
	/// </summary>
	internal class AddNewFileForm : Form
	{
		private ListBox lbKinds;
		private Label lbName;
		private TextBox edName;
		private Button btOK;
		private Button btCancel;
		private string[] extensions;
		private string folderPath;
		private ProjectHierarchy project;

		public static ProjectFile Execute(IProject project, ProjectFolder folder)
		{
			using (AddNewFileForm form = new AddNewFileForm(project, folder))
			{
				if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return null;
				try
				{
					// A failure here is reported and yields null, so the caller gets the same
					// result as when the user cancels.
					return folder.AddFileItem(form.FileName, true, true);
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(null, ex);
					return null;
				}
			}
		}

		public AddNewFileForm(IProject project, ProjectFolder folder)
		{
			this.project = (ProjectHierarchy)project;
			string projectDir = Path.GetDirectoryName(project.ProjectPath);
			// Folder paths use backslashes and are relative to the project file's directory; for
			// example, directory D:\P and folder path a\b give D:\P\a\b. An empty path means the
			// project node itself.
			folderPath = folder.Path == null || folder.Path.Length == 0 ? projectDir : Path.Combine(projectDir, folder.Path.Replace('\\', Path.DirectorySeparatorChar));

			Text = string.Format(SR.AddNewFileForm_TextProject, project.Name);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(360, 230);

			lbKinds = new ListBox();
			lbKinds.SetBounds(8, 8, 344, 130);
			string[] filters = new string[] { SR.SqlFileFilter, SR.QueryFileFilter, SR.TextFileFilter, SR.XmlFileFilter };
			string[] defaults = new string[] { ".sql", ".qry", ".txt", ".xml" };
			extensions = new string[filters.Length];
			for (int i = 0; i < filters.Length; i++)
			{
				string filter = filters[i] == null ? string.Empty : filters[i];
				string[] parts = filter.Split('|');
				// The caption is the filter's description; a null or empty filter falls back to
				// the default extension as the caption.
				lbKinds.Items.Add(parts[0].Length > 0 ? parts[0] : defaults[i]);
				// The extension is taken from the filter's first pattern, e.g. "*.sql".
				string extension = parts.Length > 1 ? Path.GetExtension(parts[1].Split(';')[0].Trim()) : string.Empty;
				// Only a real extension is kept. For example, "*.sql" gives ".sql", while "*.*"
				// gives ".*", which contains '*', so the default is used instead.
				extensions[i] = extension.Length > 1 && extension.IndexOf('*') < 0 ? extension : defaults[i];
			}
			lbKinds.SelectedIndexChanged += new EventHandler(lbKinds_SelectedIndexChanged);

			lbName = new Label();
			lbName.Text = SR.AddNewFile;
			lbName.AutoSize = true;
			lbName.Location = new Point(8, 148);

			edName = new TextBox();
			edName.SetBounds(8, 166, 344, 20);

			btOK = new Button();
			btOK.Text = SR.OkButton;
			btOK.SetBounds(196, 196, 75, 25);
			btOK.Click += new EventHandler(btOK_Click);

			btCancel = new Button();
			btCancel.Text = SR.CancelButton;
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(277, 196, 75, 25);

			Controls.AddRange(new Control[] { lbKinds, lbName, edName, btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
			// This must come last, because it fires lbKinds_SelectedIndexChanged, which writes
			// into edName.
			lbKinds.SelectedIndex = 0;
		}

		/// <summary>
		/// Full path of the new file.
		/// </summary>
		public string FileName
		{
			get
			{
				string name = edName.Text.Trim();
				// The kind's extension is added only when the name has none. For example, "report"
				// with the SQL kind gives "report.sql", but "a.txt" stays as typed. Math.Max turns
				// a missing selection (-1) into the first kind.
				if (Path.GetExtension(name).Length == 0)
					name += extensions[Math.Max(lbKinds.SelectedIndex, 0)];
				return Path.Combine(folderPath, name);
			}
		}

		/// <summary>
		/// Proposes the first free name Script1, Script2, ... with the kind's extension.
		/// </summary>
		private void lbKinds_SelectedIndexChanged(object sender, EventArgs e)
		{
			string extension = extensions[Math.Max(lbKinds.SelectedIndex, 0)];
			int number = 1;
			string name;
			// A name counts as taken if the file exists on disk or the project already has an item
			// with that path.
			do
			{
				name = "Script" + number.ToString() + extension;
				number++;
			}
			while (File.Exists(Path.Combine(folderPath, name)) || project.GetFileByMoniker(Path.Combine(folderPath, name), true) != null);
			edName.Text = name;
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			string name = edName.Text.Trim();
			if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				ServiceManager.Messages.ShowError(this, string.Format(SR.InvalidFileItem, name));
				return;
			}
			// FileName is checked only after the name itself has passed validation, so
			// Path.Combine never sees invalid characters.
			if (File.Exists(FileName) || project.GetFileByMoniker(FileName, true) != null)
			{
				ServiceManager.Messages.ShowError(this, string.Format(SR.FileItemAlreadyExists, FileName, project.Name));
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
