/*
 * Runs the project wizard's import page: the user picks a connection whose provider matches the
 * wizard's, then a database on it, and sets two import options. LoadState fills the connection
 * list on the first visit and restores the saved choices. SaveState writes them back to the
 * ProjectWizard and flags the object tree for a rebuild when the connection or database changed.
 * The database list is loaded fully only for an open connection. Opening the database dropdown on
 * a closed connection opens it and loads the list. Selection changes in either combo raise
 * CanContinueChanged so the wizard rechecks CanContinue.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

using cfg = JallaRel.DbTools.Utils.ConfigRes;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	/// <summary>
	/// Wizard page that picks the connection and database to import from, plus the folder and
	/// single-script options.
	/// </summary>
	public class ProjectImportPage: ScalableControl, IWizardPage
	{
		#region Designer Generated Code

		private System.Windows.Forms.Label lbDatabase;
		private System.Windows.Forms.Label lbDescription;
		private System.Windows.Forms.Label lbOptionsDescription;
		private System.Windows.Forms.CheckBox chkCreate;
		private System.Windows.Forms.CheckBox chkImport; 
		private System.ComponentModel.Container components = null;
		private DevExpress.XtraEditors.ComboBoxEdit cbConnection;
		private DevExpress.XtraEditors.ComboBoxEdit cbDatabase;
		private System.Windows.Forms.Label lbConnection;

		#endregion

		#region Fields

		/// <summary>
		/// Set by the first LoadState call and null before it, which doubles as the first-visit
		/// marker. LoadDatabases reads it, so database loading only works after LoadState has run
		/// once.
		/// </summary>
		private ProjectWizard projectWizard;

		#endregion	

		#region Constructors

		public ProjectImportPage()
		{
			InitializeComponent();
			// Runs after InitializeComponent because it writes the Text of labels and checkboxes
			// that InitializeComponent creates.
			InitializeResources();
		}

		#endregion

		#region IMenuItems implementation

		public string Caption 
		{
			get 
			{
				return SR.ProjectWizard_ImportPage_Caption;
			}
		}

		public string Description 
		{
			get 
			{
				return SR.ProjectWizard_ImportPage_Description;
			}
		}

		public bool CanContinue
		{
			get 
			{ 
				// Continue needs a data connection and a non-empty database name. Merely typing
				// text is not possible because the editor is read-only.
				return cbConnection.SelectedItem is IDataConnection && cbDatabase.SelectedItem != null && cbDatabase.SelectedItem.ToString() != String.Empty;
			}
		}

		public string HelpKeyword
		{
			get 
			{
				return CommonHelpKeywords.ProjectImportPage;
			}
		}

		public void LoadState(IWizard wizard)
		{
			// The connection list is filled only on the first visit. Later visits reuse it, and
			// only the selection is restored.
			if (projectWizard == null) 
			{
				projectWizard = (ProjectWizard)wizard;
				// If no connection matches the wizard's provider, the combo stays empty and
				// CanContinue stays false.
				foreach (IDataConnection conn in ServiceManager.Connections) 
				{
					if (conn.Provider == projectWizard.Provider)
						cbConnection.Properties.Items.Add(conn);
				}
			}

			IDataConnection conn1;
			// The current connection is offered only before any import connection has been saved,
			// and only if its provider matches the wizard's. Otherwise the saved choice, possibly
			// null, wins.
			if (projectWizard.ImportConnection == null && ServiceManager.Connections.CurrentConnection != null)
				conn1 = (ServiceManager.Connections.CurrentConnection.Provider == projectWizard.Provider) 
					? ServiceManager.Connections.CurrentConnection : null;
			else
				conn1 = projectWizard.ImportConnection;

			// The connection is selected before any database loading because LoadDatabases reads
			// the connection back from cbConnection.SelectedItem.
			cbConnection.SelectedItem = conn1;

			// An open connection lists every database. A closed one shows just its configured
			// database, so showing the page never opens a connection.
			if (conn1 != null) 
			{
				if (conn1.IsOpen)
					LoadDatabases();
				else
					RefreshDatabases(conn1);
			}

			// chkCreate is restored before chkImport. When chkImport turns checked, its
			// CheckedChanged handler clears and disables chkCreate, so a single-script import ends
			// with folder creation off. For example, saved values true and true give chkCreate
			// false.
			chkCreate.Checked = projectWizard.CreateFoldersOnDisk;
			chkImport.Checked = projectWizard.ImportIntoSingleScript;
		}

		public void SaveState(IWizard wizard)
		{
			// The connection is compared by reference and the database name by string value. A
			// null selection is stored as null, and leaving the page with a different database,
			// e.g. "A" to "B", sets UpdateObjectTree.
			ProjectWizard pWizard = (ProjectWizard)wizard;

			// Any change of connection or database sets UpdateObjectTree, which makes the object
			// page rebuild its tree on the next visit.
			if (pWizard.ImportConnection != (IDataConnection)cbConnection.SelectedItem ||
				pWizard.ImportDatabase != (string)cbDatabase.SelectedItem)
				pWizard.UpdateObjectTree = true;
			
			pWizard.ImportConnection = (IDataConnection)cbConnection.SelectedItem;
			pWizard.ImportDatabase = (string)cbDatabase.SelectedItem;
			pWizard.CreateFoldersOnDisk = chkCreate.Checked;
			pWizard.ImportIntoSingleScript = chkImport.Checked;
		}

		public void LoadFromXml(XmlTextReader reader)
		{

		}

		public void SaveToXml(XmlTextWriter writer)
		{

		}

		/// <summary>
		/// Raised after every selection change in either combo, including the database list reloads
		/// that follow a connection change.
		/// </summary>
		public event EventHandler CanContinueChanged;
		
		public event EventHandler ImmediateChanges;

		#endregion

		#region Methods

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		/// <summary>
		/// Unlike LoadDatabases, this ignores the saved ImportDatabase. If "B" was saved but the
		/// connection is configured for "A", "A" is shown until the dropdown opens the connection
		/// and loads the full list.
		/// </summary>
		private void RefreshDatabases(IDataConnection connection)
		{
			cbDatabase.Properties.Items.Clear();
			cbDatabase.Properties.Items.Add(connection.ConnectionSupport.Database);
			cbDatabase.SelectedItem = connection.ConnectionSupport.Database;
		}

		/// <summary>
		/// Clearing the items first drops the previous connection's names. Resetting SelectedItem
		/// keeps an old selection from carrying over.
		/// </summary>
		private void LoadDatabases()
		{
			cbDatabase.Properties.Items.Clear();
			cbDatabase.SelectedItem = null;
			// Asks the wizard for the names on the currently selected connection, so it must run
			// while a connection is selected.
			string[] dbNames = projectWizard.GetDatabases(cbConnection.SelectedItem as IDataConnection);
			
			foreach (object item in dbNames)
				cbDatabase.Properties.Items.Add(item);			

			// The selection is cleared again after filling, so the saved database is chosen only
			// if the list actually contains it.
			cbDatabase.SelectedItem = null;

			// With names {A, B, C}, a saved "B" selects B. A saved "D" matches nothing, so the
			// connection's configured database is used instead, without checking that it is in the
			// list.
			foreach (string dbName in dbNames)
				if (projectWizard.ImportDatabase == dbName) 
				{
					cbDatabase.SelectedItem = dbName;
					break;
				}

			// If the saved database is absent, fall back to the connection's own database.
			if (cbDatabase.SelectedItem == null)
				cbDatabase.SelectedItem = (cbConnection.SelectedItem as IDataConnection).ConnectionSupport.Database;
		}
		#endregion

		#region Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbConnection = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbConnection = new System.Windows.Forms.Label();
			this.cbDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbDatabase = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.lbOptionsDescription = new System.Windows.Forms.Label();
			this.chkCreate = new System.Windows.Forms.CheckBox();
			this.chkImport = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cbConnection
			// 
			this.cbConnection.EditValue = "";
			this.cbConnection.Location = new System.Drawing.Point(56, 64);
			this.cbConnection.Name = "cbConnection";
			this.cbConnection.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
			this.cbConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																						 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Down)});
			this.cbConnection.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.cbConnection.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbConnection.Properties.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
			this.cbConnection.Size = new System.Drawing.Size(400, 22);
			this.cbConnection.TabIndex = 2;
			// 
			// lbConnection
			// 
			this.lbConnection.AutoSize = true;
			this.lbConnection.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnection.Location = new System.Drawing.Point(56, 48);
			this.lbConnection.Name = "lbConnection";
			this.lbConnection.Size = new System.Drawing.Size(64, 17);
			this.lbConnection.TabIndex = 1;
			// 
			// cbDatabase
			// 
			this.cbDatabase.EditValue = "";
			this.cbDatabase.Location = new System.Drawing.Point(56, 115);
			this.cbDatabase.Name = "cbDatabase";
			this.cbDatabase.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
			this.cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																						 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Down)});
			this.cbDatabase.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.cbDatabase.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbDatabase.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbDatabase.Size = new System.Drawing.Size(400, 22);
			this.cbDatabase.TabIndex = 4;
			this.cbDatabase.SelectedIndexChanged += new System.EventHandler(this.cbDatabase_SelectedIndexChanged);
			this.cbDatabase.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbDatabase_QueryPopUp);
			// 
			// lbDatabase
			// 
			this.lbDatabase.AutoSize = true;
			this.lbDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDatabase.Location = new System.Drawing.Point(56, 99);
			this.lbDatabase.Name = "lbDatabase";
			this.lbDatabase.Size = new System.Drawing.Size(55, 17);
			this.lbDatabase.TabIndex = 3;
			// 
			// lbDescription
			// 
			this.lbDescription.AutoSize = true;
			this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDescription.Location = new System.Drawing.Point(40, 18);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(367, 17);
			this.lbDescription.TabIndex = 0;
			// 
			// lbOptionsDescription
			// 
			this.lbOptionsDescription.AutoSize = true;
			this.lbOptionsDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbOptionsDescription.Location = new System.Drawing.Point(40, 160);
			this.lbOptionsDescription.Name = "lbOptionsDescription";
			this.lbOptionsDescription.Size = new System.Drawing.Size(82, 17);
			this.lbOptionsDescription.TabIndex = 5;
			// 
			// chkCreate
			// 
			this.chkCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCreate.Location = new System.Drawing.Point(56, 216);
			this.chkCreate.Name = "chkCreate";
			this.chkCreate.Size = new System.Drawing.Size(408, 16);
			this.chkCreate.TabIndex = 7;
			// 
			// chkImport
			// 
			this.chkImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkImport.Location = new System.Drawing.Point(56, 190);
			this.chkImport.Name = "chkImport";
			this.chkImport.Size = new System.Drawing.Size(408, 16);
			this.chkImport.TabIndex = 6;
			this.chkImport.CheckedChanged += new System.EventHandler(this.chkImportIntoSingle_CheckedChanged);
			// 
			// ProjectImportPage
			// 
			this.Controls.Add(this.lbDescription);
			this.Controls.Add(this.cbDatabase);
			this.Controls.Add(this.lbDatabase);
			this.Controls.Add(this.cbConnection);
			this.Controls.Add(this.lbConnection);
			this.Controls.Add(this.lbOptionsDescription);
			this.Controls.Add(this.chkImport);
			this.Controls.Add(this.chkCreate);
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectImportPage";
			this.Size = new System.Drawing.Size(500, 270);
			((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Resources
		private void InitializeResources() 
		{
			lbConnection.Text			 	= WizardsRes.ProjectImportPage_lbConnectionText;
			lbDatabase.Text 				= WizardsRes.ProjectImportPage_lbDatabaseText;
			lbDescription.Text 				= WizardsRes.ProjectImportPage_lbDescriptionText;
			lbOptionsDescription.Text 				= WizardsRes.ProjectImportPage_lbOptionsDescriptionText;
			chkCreate.Text					= WizardsRes.ProjectImportPage_chkCreateText;
			chkImport.Text						= WizardsRes.ProjectImportPage_chkImportText;
		}
		#endregion


		#region Handlers

		/// <summary>
		/// This repeats LoadState's open-or-closed choice for a newly picked connection.
		/// CanContinueChanged is raised after the database list is rebuilt, so the check sees the
		/// new database selection.
		/// </summary>
		private void cbConnection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			IDataConnection connection = cbConnection.SelectedItem as IDataConnection;
			if (connection.IsOpen)
				LoadDatabases();
			else
				RefreshDatabases(connection);

			OnCanContinueChanged(e);
		}

		private void cbDatabase_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IDataConnection connection = cbConnection.SelectedItem as IDataConnection;
			if (connection == null) 
			{
				e.Cancel = true;
				return;
			}

			// An open connection already had its full list loaded when it was selected, so the
			// popup opens unchanged.
			if (!connection.IsOpen) 
			{			
				try 
				{
					// The popup stays cancelled unless both Open and LoadDatabases succeed. It is
					// re-enabled only after success.
					e.Cancel = true;
					connection.Open();
					LoadDatabases();
					e.Cancel = false;							
				}
				catch(OperationAbortedException)
				{
				}
				catch(Exception ex) 
				{
					// A user abort simply leaves the popup closed. Other failures are rethrown
					// wrapped in DbToolsException.
					throw new DbToolsException(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// A database change alone can flip CanContinue, for example when the selection is cleared
		/// in LoadDatabases.
		/// </summary>
		private void cbDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnCanContinueChanged(e);
		}

		private void chkImportIntoSingle_CheckedChanged(object sender, System.EventArgs e)
		{
			// A single-script import turns folder creation off and unchecks it. Unchecking only
			// re-enables the box and leaves it unchecked.
			if (chkImport.Checked) 
			{
				chkCreate.Enabled = chkCreate.Checked = false;
			}
			else
				chkCreate.Enabled = true;
		}


		#endregion
	}
}
