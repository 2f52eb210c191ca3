/*
 * A modal dialog that hosts a SaveNewProjectControl above OK, Cancel and Help buttons. Show builds
 * the dialog for a project and shows it over the main window, and it hands back the checked path
 * through its ref argument only on OK. The registry load and save hooks of the base dialog are
 * passed to the control, which stores the checkbox state and the recent locations.
 */
namespace JallaRel.DbTools.Projects
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Controls;

	internal class SaveNewProjectForm : SizeableDialog
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.Label lBorder;
		private SaveNewProjectControl fSaveNewProjectControl;

		/// <summary>
		/// When the dialog is not closed with OK, this returns false and leaves projectPath as the
		/// caller passed it.
		/// </summary>
		public static bool Show(IProject project, ref string projectPath)
		{
			SaveNewProjectForm form = new SaveNewProjectForm(project);

			if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
			{
				projectPath = form.FullPath;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SaveNewProjectForm(IProject project)
		{
			InitializeComponent();

			SetupRes();

			// The control is created in code after the designer layout, and Project is set before
			// the control is added so its fields are filled when it first shows.
			this.fSaveNewProjectControl = new SaveNewProjectControl();
			this.fSaveNewProjectControl.Project = project;

			this.Controls.Add(this.fSaveNewProjectControl);

			this.fSaveNewProjectControl.Location = new Point(0,0);
			// The control sits at the top-left corner of the form, above the divider and buttons,
			// which start at y 155.
			this.fSaveNewProjectControl.Anchor = AnchorStyles.None;
			this.LayoutInfo = LayoutInfo.Xp;

			HelpKeyword = CommonHelpKeywords.SaveNewProjectForm;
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

		/// <summary>
		/// Valid when the dialog closed with OK, because OK is set only after CheckPath succeeds.
		/// </summary>
		private string FullPath
		{
			get { return this.fSaveNewProjectControl.FullPath; }
		}

		/// <summary>
		/// Loads additional configuration information from Windows Registry.
		/// </summary>
		/// <param name="key">Registry key for storing the options.</param>
		protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
		{
			// The same key is passed on, but the control reads its location list from a separate
			// subkey.
			this.fSaveNewProjectControl.LoadRegistryInfo(key);
		}

		/// <summary>
		/// Saves additional configuration information in Windows Registry.
		/// </summary>
		/// <param name="key">Registry key for storing the options.</param>
		protected override void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
		{
			this.fSaveNewProjectControl.SaveRegistryInfo(key);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.lBorder = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(200, 167);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 6;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(288, 167);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 7;
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(376, 167);
			this.btHelp.Name = "btHelp";
			this.btHelp.TabIndex = 8;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// lBorder
			// 
			this.lBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lBorder.Location = new System.Drawing.Point(6, 155);
			this.lBorder.Name = "lBorder";
			this.lBorder.Size = new System.Drawing.Size(450, 2);
			this.lBorder.TabIndex = 0;
			// 
			// SaveNewProjectForm
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(464, 198);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Controls.Add(this.lBorder);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btHelp);
			this.Name = "SaveNewProjectForm";
			this.ResumeLayout(false);
		}
		#endregion

		private void SetupRes()
		{
			this.btOK.Text = ProjectManagerRes.SaveNewProjectForm_btOKText;
			this.btCancel.Text = ProjectManagerRes.SaveNewProjectForm_btCancelText;
			this.btHelp.Text = ProjectManagerRes.SaveNewProjectForm_btHelpText;
			this.Text = ProjectManagerRes.SaveNewProjectForm_Text;
		}


		private void btOK_Click(object sender, System.EventArgs e)
		{
			// OK carries no DialogResult: the form closes with OK only when the path is accepted, and
			// stays open when the user declines to overwrite or an exception is passed on.
			if (this.fSaveNewProjectControl.CheckPath())
				this.DialogResult = DialogResult.OK;
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
	}
}
