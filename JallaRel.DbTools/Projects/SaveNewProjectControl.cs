/*
 * Lets the user pick a name and folder for saving a new project file. Setting Project fills both
 * fields from the project's current path. Every edit of the location, the name (while the checkbox
 * is on) or the checkbox refreshes a "created at" label through UpdateInfo. CheckPath validates
 * the input, can create the folder, builds the full file path and asks before reusing an existing
 * file; FullPath is meaningful only after it returns true. LoadRegistryInfo and SaveRegistryInfo
 * keep the checkbox state and a list of recent locations in the current user's registry.
 */
namespace JallaRel.DbTools.Projects
{
	using System;
	using Microsoft.Win32;
	using System.IO;
	using JallaRel.DbTools.Utils;
	using System.Windows.Forms;
	using System.Drawing;
	using JallaRel.DbTools.Controls;

	public class SaveNewProjectControl : ScalableControl
	{
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.TextBox edName;
		private System.Windows.Forms.Label lLocation;
		private System.Windows.Forms.Button btnBrowse;
		private DevExpress.XtraEditors.MRUEdit edLocation;
		private System.Windows.Forms.CheckBox chkCreateDirectory;
		private System.Windows.Forms.Label lCreatedIn;
		private System.Windows.Forms.ToolTip tipInfo;

		/// <summary>
		/// Set by CheckPath; after a partial failure it may hold only the directory or a path that
		/// was not accepted.
		/// </summary>
		private string fFullPath;
		private IProject fProject = null;

		/// <summary>
		/// The last path CheckPath accepted, so calling CheckPath again with the same existing file
		/// does not repeat the overwrite question.
		/// </summary>
		private string FPreviousEdNamePath = null;

		/// <summary>
		/// When true, CheckPath creates a missing target directory. The checkbox decides whether a
		/// subfolder is added to the path; this flag decides whether the folder is created.
		/// </summary>
		private bool FForceCreateDirectory = true;

		/// <summary>
		/// LoadRegistryInfo stops only once the count exceeds this, so up to 11 locations load:
		/// after the 11th add, 11 &gt; 10 breaks the loop.
		/// </summary>
		private const int MaxItems = 10;

		public SaveNewProjectControl()
		{
			InitializeComponent();

			SetupRes();

			this.btnBrowse.Text = "...";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public bool ForceCreateDirectory
		{
			get { return this.FForceCreateDirectory; }
			set { this.FForceCreateDirectory = value; }
		}

		public string FullPath
		{
			get { return fFullPath; }
		}

		/// <summary>
		/// Needs a non-null project with a path, and must be set before CheckPath, which reads
		/// fProject.Factory.Extension. A folder named like the file is stripped:
		/// Work\Sales\Sales.prj gives location Work and name Sales, while Work\Sales.prj gives
		/// location Work.
		/// </summary>
		public IProject Project
		{
			set
			{
				fProject = value;

				string dir = Path.GetDirectoryName(fProject.ProjectPath);
				string ldir = Path.GetFileName(dir);
				string fname = Path.GetFileNameWithoutExtension(fProject.ProjectPath);

				if (ldir == fname)
				{
					dir = Path.GetDirectoryName(dir);
				}

				edLocation.Text = dir;
				edName.Text = fname;
			}
		}

		public bool CheckPath()
		{
			try
			{
				// An empty name is rejected before any path is built.
				if (edName.Text == string.Empty)
					throw new DbToolsException(SR.ProjectNameIsEmpty);

				FileUtils.IsDirectoryNameValid(edName.Text, true, SR.InvalidProjectName);

				this.fFullPath = GetDirectoryName();

				// The folder is created before the overwrite question, so it stays on disk even if
				// the user then declines.
				if (ForceCreateDirectory && !Directory.Exists(fFullPath))
				{
					Directory.CreateDirectory(fFullPath);
				}

				this.fFullPath = Path.Combine(this.fFullPath, edName.Text + fProject.Factory.Extension);

				// Rejects any path within 5 characters of FileUtils.MaxFolderLength.
				if (this.fFullPath.Length + 5 > FileUtils.MaxFolderLength)
					throw new PathTooLongException();

				// The question is asked only for an existing file that was not already accepted. A
				// "no" answer returns false and leaves FPreviousEdNamePath unchanged.
				if (File.Exists(this.fFullPath) && FPreviousEdNamePath != this.fFullPath)
				{
					if (!ServiceManager.Messages.AskQuestionFormatted(this, SR.FileAlreadyExists, this.fFullPath))
						return false;
				}

				FPreviousEdNamePath = this.fFullPath;
			}
			catch (Exception e)
			{
				// Any other exception is wrapped in a DbToolsException that keeps its message and
				// holds it as the inner exception; a DbToolsException is passed on as it is.
				if (!(e is DbToolsException))
					throw new DbToolsException(e.Message, e);
				else
					throw e;
			}

			return true;
		}

		public void LoadRegistryInfo(RegistryKey key)
		{
			// A missing value falls back to the checkbox's current state, which the designer sets
			// to checked.
			chkCreateDirectory.Checked = Convert.ToBoolean(key.GetValue("Create Project Directory", chkCreateDirectory.Checked));

			//Load MRU items

			RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\Project Locations");

			// The location list is read from its own subkey under HKEY_CURRENT_USER, not from key;
			// CreateSubKey opens the subkey or creates it if absent.
			if (subkey != null)
			{
				try
				{
					edLocation.Properties.Items.Clear();
					foreach (string name in subkey.GetValueNames())
					{
						// The unnamed default value is skipped; items load in the order
						// GetValueNames returns.
						if (name != "")
						{
							edLocation.Properties.Items.Add((string)subkey.GetValue(name));
							if (edLocation.Properties.Items.Count > MaxItems)
								break;
						}
					}
				}
				finally
				{
					subkey.Close();
				}
			}
		}

		public void SaveRegistryInfo(RegistryKey key)
		{
			key.SetValue("Create Project Directory", chkCreateDirectory.Checked);

			string s = ServiceManager.Globals[ConfigRes.ProductKey] + @"MRU Lists\Project Locations";

			RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(s);

			if (subkey != null)
			{
				// The whole subkey tree is deleted and then recreated, so entries beyond the
				// current item count do not survive from an earlier, longer list.
				subkey.Close();

				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(s);
			}

			subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(s);

			try
			{
				int i = 0;

				foreach (string name in edLocation.Properties.Items)
				{
					// Values are written as Location1, Location2 and so on; LoadRegistryInfo reads
					// every named value regardless of its name.
					subkey.SetValue("Location" + (++i), name);
				}
			}
			finally
			{
				subkey.Close();
			}
		}

		/// <summary>
		/// With the checkbox on and a valid name, the name is appended as a subfolder: location
		/// "Projects" and name "Sales" give "Projects" plus a separator plus "Sales". An empty
		/// location gives just "Sales". Otherwise the location is returned unchanged.
		/// </summary>
		private string GetDirectoryName()
		{
			string result = edLocation.Text;

			if (chkCreateDirectory.Checked && FileUtils.IsDirectoryNameValid(edName.Text, false, null))
			{
				if (result.Length == 0)
					return edName.Text;

				if (result[result.Length - 1] != Path.DirectorySeparatorChar)
					result += Path.DirectorySeparatorChar;

				result += edName.Text;
			}

			return result;
		}

		/// <summary>
		/// The label shows the path returned by FileUtils.GetShortPath. The tooltip shows the full
		/// path only when that value differs from it, and is cleared otherwise.
		/// </summary>
		private void UpdateInfo()
		{
			string path = GetDirectoryName();
			string newPath = path;

			newPath = FileUtils.GetShortPath(path);

			if (newPath != path)
				tipInfo.SetToolTip(lCreatedIn, path);
			else
				tipInfo.SetToolTip(lCreatedIn, "");

			tipInfo.SetToolTip(edLocation, edLocation.Text);

			lCreatedIn.Text = string.Format("{0} {1}", SR.ProjectCreatedAt, newPath);
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lName = new System.Windows.Forms.Label();
			this.edName = new System.Windows.Forms.TextBox();
			this.edLocation = new DevExpress.XtraEditors.MRUEdit();
			this.lLocation = new System.Windows.Forms.Label();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.chkCreateDirectory = new System.Windows.Forms.CheckBox();
			this.lCreatedIn = new System.Windows.Forms.Label();
			this.tipInfo = new System.Windows.Forms.ToolTip();
			this.SuspendLayout();
			// 
			// lName
			// 
			this.lName.AutoSize = true;
			this.lName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lName.Location = new System.Drawing.Point(8, 24);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(37, 17);
			this.lName.TabIndex = 0;
			// 
			// edName
			// 
			this.edName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edName.Location = new System.Drawing.Point(88, 20);
			this.edName.Name = "edName";
			this.edName.Size = new System.Drawing.Size(360, 21);
			this.edName.TabIndex = 1;
			this.edName.TextChanged += new System.EventHandler(this.edName_TextChanged);
			// 
			// edLocation
			// 
			this.edLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edLocation.Location = new System.Drawing.Point(88, 61);
			this.edLocation.Name = "edLocation";
			this.edLocation.Size = new System.Drawing.Size(334, 21);
			this.edLocation.TabIndex = 3;
			this.edLocation.Properties.ImmediatePopup = false;
			this.edLocation.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edLocation.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edLocation.TextChanged += new System.EventHandler(this.edLocation_TextChanged);
			// 
			// lLocation
			// 
			this.lLocation.AutoSize = true;
			this.lLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lLocation.Location = new System.Drawing.Point(8, 65);
			this.lLocation.Name = "lLocation";
			this.lLocation.Size = new System.Drawing.Size(50, 17);
			this.lLocation.TabIndex = 2;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowse.Location = new System.Drawing.Point(424, 59);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 23);
			this.btnBrowse.TabIndex = 4;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// chkCreateDirectory
			// 
			this.chkCreateDirectory.Checked = true;
			this.chkCreateDirectory.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCreateDirectory.Location = new System.Drawing.Point(88, 94);
			this.chkCreateDirectory.Name = "chkCreateDirectory";
			this.chkCreateDirectory.Size = new System.Drawing.Size(300, 24);
			this.chkCreateDirectory.TabIndex = 5;
			this.chkCreateDirectory.CheckedChanged += new System.EventHandler(this.edDirectory_CheckedChanged);
			// 
			// lCreatedIn
			// 
			this.lCreatedIn.AutoSize = true;
			this.lCreatedIn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lCreatedIn.Location = new System.Drawing.Point(8, 130);
			this.lCreatedIn.Name = "lCreatedIn";
			this.lCreatedIn.Size = new System.Drawing.Size(0, 17);
			this.lCreatedIn.TabIndex = 0;
			// 
			// SaveNewProjectControl
			// 
			this.ClientSize = new System.Drawing.Size(464, 154);
			this.Controls.Add(this.edLocation);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.edName);
			this.Controls.Add(this.lName);
			this.Controls.Add(this.lLocation);
			this.Controls.Add(this.chkCreateDirectory);
			this.Controls.Add(this.lCreatedIn);
			this.Name = "SaveNewProjectControl";
			this.ResumeLayout(false);
		}


		private void SetupRes()
		{
			this.lName.Text = ProjectManagerRes.SaveNewProjectControl_lNameText;
			this.lLocation.Text = ProjectManagerRes.SaveNewProjectControl_lLocationText;
			this.chkCreateDirectory.Text = ProjectManagerRes.SaveNewProjectControl_chkCreateDirectoryText;
		}

		private void edDirectory_CheckedChanged(object sender, EventArgs e)
		{
			UpdateInfo();
		}

		/// <summary>
		/// With the checkbox off, the name has no effect on the directory, so there is nothing to
		/// refresh.
		/// </summary>
		private void edName_TextChanged(object sender, EventArgs e)
		{
			if (chkCreateDirectory.Checked)
				UpdateInfo();
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			JallaRel.DbTools.Controls.FolderBrowserDialog dlg = new JallaRel.DbTools.Controls.FolderBrowserDialog();
			dlg.SelectedPath = edLocation.Text;
			dlg.Description = SR.SelectProjectLocation;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// The chosen folder is added to the recent list. Setting Text raises TextChanged,
				// which refreshes the label.
				edLocation.Properties.Items.Add(dlg.SelectedPath);
				edLocation.Text = dlg.SelectedPath;
			}
		}

		private void edLocation_TextChanged(object sender, EventArgs e)
		{
			UpdateInfo();
		}
	}
}
