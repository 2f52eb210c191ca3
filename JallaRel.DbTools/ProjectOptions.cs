/*
 * Options page that edits the folder for new projects, stored under the current user's registry
 * key. The key path is the product key from ServiceManager.Globals followed by "Folders\", in the
 * value "Projects". LoadToControls reads the path into the text box, and ApplyChanges writes the
 * text box back. The browse button only edits the text box, so nothing is saved until ApplyChanges
 * runs.
 */
using JallaRel.DbTools.Utils;
using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	public class ProjectOptions : BaseOptionsControl
	{
		private System.Windows.Forms.TextBox edLocation;
		private System.Windows.Forms.Label lbLocation;
		private System.Windows.Forms.Button btSelectPath;
		private System.Windows.Forms.Label lbSettings1;
		private System.Windows.Forms.Label lbSettingsPan;
		private System.ComponentModel.Container components = null;

		public ProjectOptions()
		{
			InitializeComponent();
			InitializeText();
		}

		public override void ApplyChanges()
		{
			// Saves to the registry before the base class runs its own apply step.
			ProjectPath = edLocation.Text;
			base.ApplyChanges();
		}

		public override void LoadToControls()
		{
			edLocation.Text = ProjectPath;
			// Moves the caret to the start so a long path shows its root rather than its tail.
			edLocation.SelectionStart = 0;
			base.LoadToControls();
		}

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

		#region Properties

		/// <summary>
		/// Read and written directly through the registry, with no cached copy, so each access
		/// opens and closes the key.
		/// </summary>
		private string ProjectPath
		{
			get
			{
				string projectPath = string.Empty;
				// Opened read-only; a missing key gives null and falls through to the default
				// below.
				RegistryKey folders = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\");
				try
				{
					if (folders != null)
					{
						// The value is trimmed, so a value made only of spaces also counts as
						// empty and falls back to My Documents.
						if (folders.GetValue("Projects") != null)
							projectPath = ((string)folders.GetValue("Projects")).Trim();
					}
				}
				catch (System.Exception ex)
				{
					// Read errors are only logged, and the getter still returns the My Documents
					// fallback.
					Tracer.WriteException(ex);
				}
				finally
				{
					if (folders != null)
						folders.Close();
				}
				
				// by default save to "My Documents"
				if (projectPath == string.Empty)
					projectPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

				return projectPath;
			}
			set
			{
				// Opened writable, but an absent key is not created, so in that case nothing is
				// stored.
				RegistryKey folders = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\", true);
				try
				{
					if (folders != null)
					{
						// Stores the text box contents rather than the setter's value;
						// ApplyChanges assigns that same text, so the two match on that path.
						folders.SetValue("Projects", edLocation.Text);
					}
				}
				catch (System.Exception ex)
				{
					Tracer.WriteException(ex);
				}
				finally
				{
					if (folders != null)
						folders.Close();
				}
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.edLocation = new System.Windows.Forms.TextBox();
			this.lbLocation = new System.Windows.Forms.Label();
			this.btSelectPath = new System.Windows.Forms.Button();
			this.lbSettings1 = new System.Windows.Forms.Label();
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// edLocation
			// 
			this.edLocation.Location = new System.Drawing.Point(16, 36);
			this.edLocation.Name = "edLocation";
			this.edLocation.Size = new System.Drawing.Size(334, 20);
			this.edLocation.TabIndex = 1;
			this.edLocation.Text = "";
			// 
			// lbLocation
			// 
			this.lbLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbLocation.Location = new System.Drawing.Point(16, 20);
			this.lbLocation.Name = "lbLocation";
			this.lbLocation.TabIndex = 0;
			// 
			// btSelectPath
			// 
			this.btSelectPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSelectPath.Location = new System.Drawing.Point(355, 36);
			this.btSelectPath.Name = "btSelectPath";
			this.btSelectPath.Size = new System.Drawing.Size(22, 21);
			this.btSelectPath.TabIndex = 2;
			this.btSelectPath.Click += new System.EventHandler(this.btSelectPath_Click);
			// 
			// lbSettings1
			// 
			this.lbSettings1.AutoSize = true;
			this.lbSettings1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings1.Location = new System.Drawing.Point(10, 0);
			this.lbSettings1.Name = "lbSettings1";
			this.lbSettings1.Size = new System.Drawing.Size(0, 16);
			this.lbSettings1.TabIndex = 101;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 102;
			// 
			// ProjectOptions
			// 
			this.Controls.Add(this.lbSettings1);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.btSelectPath);
			this.Controls.Add(this.edLocation);
			this.Controls.Add(this.lbLocation);
			this.Name = "ProjectOptions";
			this.Size = new System.Drawing.Size(384, 280);
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeText()
		{
			lbSettings1.Text = OptionsRes.ProjectOptions_lbSettings1Text;
			lbLocation.Text = OptionsRes.ProjectOptions_lbLocationText;
			btSelectPath.Text = OptionsRes.ProjectOptions_btSelectPathText;
		}

		private void btSelectPath_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = edLocation.Text;
			dlg.Description = SR.SelectProjectLocation;
			// Only an OK choice replaces the text; cancelling keeps whatever was typed.
			DialogResult res = dlg.ShowDialog(this);
			if (res == DialogResult.OK)
				edLocation.Text = dlg.SelectedPath;
		}
	}
}
