/*
 * Lets the user pick a connection, a database and a script file for the schema export or import
 * wizard, and copies the choices back to it. LoadState runs once per page: it detects the wizard
 * kind, lists connections of the wizard's provider and selects a default. That selection runs
 * FillDatabases, which opens the connection and fills the database list. In export mode, picking a
 * database proposes a file name in lastDir until the user edits the name, tracked by the autoName
 * and setText flags. SaveState writes the choices to the wizard and, on export, invalidates its
 * cached trees when the connection or database changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
  public class ConnectionPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
  {

    #region Variables declaration
    //------------------------------------------------------------------------
    private System.Windows.Forms.TextBox edFileName;
    private System.Windows.Forms.Label lbConnection;
    private DevExpress.XtraEditors.ComboBoxEdit cbDatabase;
    private DevExpress.XtraEditors.ComboBoxEdit cbConnection;
    private System.Windows.Forms.Button btBrowse;
    private System.Windows.Forms.Label lbDatabase;
    private System.Windows.Forms.Label lbFileName;
    //------------------------------------------------------------------------
    #endregion
    #region Events declaration
    //---------------------------------------------
    public event EventHandler CanContinueChanged;
    public event EventHandler ImmediateChanges;
    //--------------------------------------------
    #endregion

    private bool canContinue = true;
    /// <summary>
    /// Estado do box do arquivo, indica se deve modificar o conteudo do box do arquivo
    /// quando a database é trocada
    /// </summary>
    private bool autoName = false;

    /// <summary>
    /// True only while this page itself writes edFileName.Text, so edFileName_TextChanged does not
    /// mistake the write for a user edit and set autoName.
    /// </summary>
    private bool setText = false;

    /// <summary>
    /// Set at the end of the first LoadState. Before that, the combo selection handlers do nothing;
    /// afterwards, LoadState returns at once.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// Guarda o nome do diretorio da escolhido pelo browse, para que quando o botão
    /// do Browse seja pressionado novamente, e qdo o ultimo caminho informado pelo usuario no
    /// campo nome não for válido, o caminho do browse seja reusado
    /// </summary>
    private string lastDir;

    private string caption;
    private string description;

    /// <summary>
    /// True after a file is picked in the browse dialog, and any later text change clears it.
    /// SaveState uses it to switch off the wizard's CheckFileName.
    /// </summary>
    private bool checkFileName = false;
    /// <summary>
    /// Holds the wizard from the first LoadState. The accessors below cast every wizard that is not
    /// a SchemaExportWizard to SchemaImportWizard.
    /// </summary>
    private IWizard myWizard = null;

    private bool exportWizard;

    /// <summary>
    /// Connection name the wizard's cached trees and chosen objects belong to.
    /// </summary>
    private string lastConnectionName;

    public ConnectionPage()
    {
      InitializeComponent();
      InitializeResources();

      this.ActiveControl = edFileName;
    }

    #region IWizardPage Members

    public string Caption
    {
      get { return caption; }
    }

    public string Description
    {
      get { return description; }
    }

    public string HelpKeyword
    {
      get { return exportWizard ? CommonHelpKeywords.BackupConnectionPage : CommonHelpKeywords.RestoreFilePage; }
    }

    public bool CanContinue
    {
      get { return this.canContinue; }
      // Routed through CheckCanContinue so CanContinueChanged fires only on a real change.
      set
      {
        if (this.canContinue != value)
          this.CheckCanContinue(value);
      }
    }

    private string ConnectionName
    {
      get { return myWizard is SchemaExportWizard ? ((SchemaExportWizard)myWizard).ConnectionName : ((SchemaImportWizard)myWizard).ConnectionName; }
      set
      {
        if (myWizard is SchemaExportWizard)
          ((SchemaExportWizard)myWizard).ConnectionName = value;
        else
          ((SchemaImportWizard)myWizard).ConnectionName = value;
      }
    }

    public void LoadState(IWizard wizard)
    {
      // Later visits keep whatever the user left in the controls, since nothing below is redone.
      if (initialized)
        return;

      this.myWizard = wizard;
      this.exportWizard = wizard is SchemaExportWizard;

      Guid providerGuid = Guid.Empty;
      if (exportWizard)
      {
        providerGuid = ((SchemaExportWizard)myWizard).Provider;
        this.caption = SR.ConnectionPage_Caption;
        this.description = SR.ConnectionPage_Description;
      }
      else
      {
        providerGuid = ((SchemaImportWizard)myWizard).Provider;
        // With the database combo disabled, FillDatabases shows the connection's own database
        // instead of listing choices.
        cbDatabase.Enabled = ((SchemaImportWizard)myWizard).AllowDatabaseSelection;
        this.caption = SR.RestoringFilePage_Caption;
        this.description = SR.RestoringFilePage_Description;
      }

      // Filled only once; Guid.Empty as the provider admits connections of every provider.
      if (this.cbConnection.Properties.Items.Count == 0)
      {
        foreach (IDataConnection conn in ServiceManager.Connections)
        {
          if (providerGuid == conn.Provider || providerGuid == System.Guid.Empty)
            this.cbConnection.Properties.Items.Add(conn.Name);
        }
      }
      SchemaExportWizard expWizard;
      if (exportWizard)
      {
        expWizard = wizard as SchemaExportWizard;
        // Prefers the application's current connection when it is listed, else the first listed
        // one. With an empty list, the wizard's ConnectionName is left unchanged.
        if (null != ServiceManager.Connections.CurrentConnection &&
          cbConnection.Properties.Items.Contains(ServiceManager.Connections.CurrentConnection.Name))
          expWizard.ConnectionName = ServiceManager.Connections.CurrentConnection.Name;
        else if (cbConnection.Properties.Items.Count > 0)
          expWizard.ConnectionName = cbConnection.Properties.Items[0].ToString();

        // Baseline that SaveState compares against to detect a connection change.
        lastConnectionName = expWizard.ConnectionName;

        if (expWizard.DatabaseName == string.Empty)
          expWizard.DatabaseName = GetConnectionDatabase();

        // Example: directory dumps from GetDirFromRegistry and database Sales give
        // dumps\Sales.sql; an empty database name gives dumps\database.sql.
        expWizard.FileName = Path.Combine(expWizard.GetDirFromRegistry(),
          expWizard.DatabaseName == string.Empty ? "database.sql" : expWizard.DatabaseName + ".sql");
        lastDir = Path.GetDirectoryName(expWizard.FileName);
      }
      else
      {
        // Import cannot continue until a file name is typed; edFileName_TextChanged re-enables it.
        this.CheckCanContinue(false);
        lastDir = ((SchemaImportWizard)wizard).FileName;
      }
      // Set before selecting the connection so that the selection change reaches FillDatabases
      // and, through it, the database handler.
      initialized = true;
      // IndexOf gives -1 when the wizard's connection is not listed, leaving no connection
      // selected.
      cbConnection.SelectedIndex = cbConnection.Properties.Items.IndexOf(this.ConnectionName);
    }

    private string GetDatabaseName()
    {
      return myWizard is SchemaExportWizard ? ((SchemaExportWizard)myWizard).DatabaseName : ((SchemaImportWizard)myWizard).DatabaseName;
    }

    private string GetConnectionDatabase()
    {
      return myWizard is SchemaExportWizard ? ((SchemaExportWizard)myWizard).ConnectionDatabase : ((SchemaImportWizard)myWizard).ConnectionDatabase;
    }

    public void SaveState(IWizard wizard)
    {
      this.exportWizard = wizard is SchemaExportWizard;
      if (exportWizard)
      {
        SchemaExportWizard expWizard = wizard as SchemaExportWizard;

        // A name typed by the user turns off the wizard's AutoName.
        if (autoName)
          expWizard.AutoName = false;

        // A browsed file clears the wizard's CheckFileName. Otherwise it is switched on when the
        // typed name differs from the stored one, e.g. stored a.sql and box b.sql.
        if (checkFileName)
          expWizard.CheckFileName = false;
        else
        {
          if (!expWizard.CheckFileName && expWizard.FileName != edFileName.Text)
            expWizard.CheckFileName = true;
        }

        // A different connection or database makes the object and table pages rebuild their trees
        // and drops every chosen object.
        if (lastConnectionName != cbConnection.Text ||
          expWizard.DatabaseName != cbDatabase.Text)
        {
          expWizard.UpdateObjectTree = true;
          expWizard.UpdateTableTree = true;
          expWizard.ObjectsCollection.Clear();
        }

        expWizard.ConnectionName = cbConnection.Text;
        // Updated here so the next SaveState compares against this choice.
        lastConnectionName = cbConnection.Text;
        expWizard.DatabaseName = cbDatabase.Text;
        expWizard.FileName = edFileName.Text;
      }
      else
      {
        SchemaImportWizard importWizard = wizard as SchemaImportWizard;

        importWizard.ConnectionName = cbConnection.Text;
        importWizard.FileName = edFileName.Text;
        importWizard.DatabaseName = cbDatabase.Text;
      }
    }

    public void LoadFromXml(XmlTextReader reader)
    {
    }

    public void SaveToXml(XmlTextWriter writer)
    {
    }
    #endregion

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (null != CanContinueChanged)
        CanContinueChanged(this, e);
    }

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (null != ImmediateChanges)
        ImmediateChanges(this, e);
    }

    private void CheckCanContinue(bool value)
    {
      if (this.canContinue == value)
        return;
      this.canContinue = value;
      this.OnCanContinueChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Exact, case-sensitive name match; returns null when no connection has the name.
    /// </summary>
    private IDataConnection GetConnectionFromName(string connectionName)
    {
      foreach (IDataConnection conn in ServiceManager.Connections)
        if (conn.Name == connectionName)
          return conn;

      return null;
    }

    /// <summary>
    /// Rebuilds the database list for the selected connection. The database to reselect is the
    /// current combo text, or the wizard's DatabaseName if that text is empty and the combo is
    /// enabled. The wizard's ConnectionName is updated before opening. Selection order: that
    /// database if listed, else the connection's own database if listed, else the first item.
    /// </summary>
    private void FillDatabases()
    {
      string connectionName = cbConnection.Text;
      string database = cbDatabase.Text;
      IDataConnection conn = GetConnectionFromName(connectionName);

      if (cbDatabase.Enabled && MiscUtils.IsEmpty(database))
        database = GetDatabaseName();

      if (null != conn)
      {
        // Cleared before opening, so a failed open leaves the list empty.
        this.cbDatabase.Properties.Items.Clear();

        try
        {
          ServiceManager.Wait.Start();
          this.ConnectionName = connectionName;

          conn.Open();

          if (!cbDatabase.Enabled)
          {
            database = GetConnectionDatabase();
            cbDatabase.Text = database;
            // Returning inside try still runs the finally block, so the wait indicator stops.
            return;
          }

          if (this.myWizard is SchemaExportWizard)
            this.cbDatabase.Properties.Items.AddRange((this.myWizard as SchemaExportWizard).GetDatabases(conn));
          else
            this.cbDatabase.Properties.Items.AddRange((this.myWizard as SchemaImportWizard).GetDatabases(conn));

          if (!MiscUtils.IsEmpty(database) && this.cbDatabase.Properties.Items.IndexOf(database) != -1)
            this.cbDatabase.SelectedIndex = this.cbDatabase.Properties.Items.IndexOf(database);
          else if (this.cbDatabase.Properties.Items.Count > 0)
          {
            if (this.cbDatabase.Properties.Items.Contains(GetConnectionDatabase()))
              this.cbDatabase.SelectedIndex = this.cbDatabase.Properties.Items.IndexOf(GetConnectionDatabase());
            else
              this.cbDatabase.SelectedIndex = 0;
          }
        }
        catch (Exception ex)
        {
          // Errors from opening or listing are reported here and not rethrown.
          ServiceManager.HandleException(this, ex);
        }
        finally
        {
          ServiceManager.Wait.Stop();
        }
      }

    }

    private void InitializeComponent()
    {
      lbDatabase = new System.Windows.Forms.Label();
      lbFileName = new System.Windows.Forms.Label();
      lbConnection = new System.Windows.Forms.Label();
      edFileName = new System.Windows.Forms.TextBox();
      cbDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
      cbConnection = new DevExpress.XtraEditors.ComboBoxEdit();
      btBrowse = new System.Windows.Forms.Button();
      this.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).BeginInit();
      //
      // lbConnection
      // 
      this.lbConnection.AutoSize = true;
      this.lbConnection.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbConnection.Location = new System.Drawing.Point(40, 16);
      this.lbConnection.Name = "lbConnection";
      this.lbConnection.Size = new System.Drawing.Size(64, 14);
      this.lbConnection.TabIndex = 0;
      //
      // lbDatabase
      //
      this.lbDatabase.Location = new System.Drawing.Point(260, 16);
      this.lbDatabase.Name = "lbDatabase";
      this.lbDatabase.TabIndex = 2;
      //
      // lbFileName
      //
      this.lbFileName.Location = new System.Drawing.Point(40, 120);
      this.lbFileName.Name = "lbFileName";
      this.lbFileName.TabIndex = 4;
      //
      // edFileName
      //
      this.edFileName.Location = new System.Drawing.Point(40, 136);
      this.edFileName.Name = "edFileName";
      this.edFileName.Size = new System.Drawing.Size(332, 21);
      this.edFileName.TabIndex = 5;
      this.edFileName.Text = "";
      this.edFileName.TextChanged += new System.EventHandler(this.edFileName_TextChanged);
      //
      // cbDatabase
      //
      this.cbDatabase.EditValue = "";
      this.cbDatabase.Location = new System.Drawing.Point(260, 32);
      this.cbDatabase.Name = "cbDatabase";
      this.cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                       new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbDatabase.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
      this.cbDatabase.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbDatabase.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbDatabase.Size = new System.Drawing.Size(184, 21);
      this.cbDatabase.TabIndex = 3;
      this.cbDatabase.SelectedIndexChanged += new System.EventHandler(this.cbDatabases_SelectedIndexChanged);
      //
      // cbConnection
      //
      this.cbConnection.EditValue = "";
      this.cbConnection.Location = new System.Drawing.Point(40, 32);
      this.cbConnection.Name = "cbConnection";
      this.cbConnection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                         new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbConnection.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
      this.cbConnection.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbConnection.Size = new System.Drawing.Size(184, 22);
      this.cbConnection.TabIndex = 1;
      this.cbConnection.SelectedIndexChanged += new System.EventHandler(this.cbConnections_SelectedIndexChanged);
      //
      // btBrowse
      //
      this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btBrowse.Location = new System.Drawing.Point(379, 134);
      this.btBrowse.Name = "btBrowse";
      this.btBrowse.TabIndex = 6;
      this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
      //
      // ConnectionPage
      //
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.cbConnection,
                                                                  this.lbConnection,
                                                                  this.btBrowse,
                                                                  this.cbDatabase,
                                                                  this.edFileName,
                                                                  this.lbFileName,
                                                                  this.lbDatabase});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ConnectionPage";
      this.Size = new System.Drawing.Size(488, 344);
      ((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbConnection.Properties)).EndInit();
      this.ResumeLayout(false);
    }

    private void InitializeResources()
    {
      this.lbConnection.Text = WizardsRes.ConnectionPage_lbConnectionText;
      this.lbDatabase.Text = WizardsRes.ConnectionPage_lbDatabaseText;
      this.lbFileName.Text = WizardsRes.ConnectionPage_lbFileNameText;
      this.btBrowse.Text = WizardsRes.ConnectionPage_btBrowseText;
    }


    /// <summary>
    /// Chama as janelas de browse dos arquivos, verificando se o diretorio em questão ainda existe,
    /// se esse diretorio não existir, obtém o ultimo caminho conhecido.
    /// </summary>
    private void btBrowse_Click(object sender, System.EventArgs e)
    {
      FileDialog form;

      // Export asks for a file to save, import for an existing file to open.
      if (exportWizard)
        form = new SaveFileDialog();
      else
        form = new OpenFileDialog();

      string dirname = "";
      string filepath = edFileName.Text.Trim();
      if (!MiscUtils.IsEmpty(filepath))
        dirname = Path.GetPathRoot(filepath).ToUpper() == filepath.ToUpper() ? filepath : Path.GetDirectoryName(filepath);

      // The typed directory is used only if it exists and differs from lastDir; otherwise lastDir
      // is the start folder.
      if (!this.lastDir.Equals(dirname) && Directory.Exists(dirname))
        form.InitialDirectory = dirname;
      else
        form.InitialDirectory = this.lastDir;

      form.FileName = Path.GetFileName(filepath);

      form.Filter = SR.SqlFileFilter;
      form.FilterIndex = 0;

      if (form.ShowDialog() == DialogResult.OK)
      {
        // Wrapping the write in setText keeps autoName from being set.
        setText = true;
        edFileName.Text = form.FileName;
        setText = false;
        this.lastDir = Path.GetDirectoryName(form.FileName);
        // Set after the text write, because edFileName_TextChanged clears it.
        checkFileName = true;
      }
    }

    private void cbDatabases_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Proposes a name only for export after initialization, while the user has not typed one and
      // a database is selected. Example: lastDir dumps and database Sales give dumps\sales.sql.
      if (!this.initialized || !this.exportWizard || autoName || cbDatabase.SelectedIndex == -1)
        return;
      setText = true;
      edFileName.Text = Path.Combine(this.lastDir, cbDatabase.Text.ToLower() + ".sql");
      setText = false;
    }

    private void edFileName_TextChanged(object sender, System.EventArgs e)
    {
      checkFileName = false;
      if (exportWizard)
      {
        if (!setText)
          autoName = true;
      }
      else
      {
        // Import can continue only while the file name is non-empty.
        this.CheckCanContinue(!MiscUtils.IsEmpty(edFileName.Text));
      }
    }

    private void cbConnections_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.initialized)
      {
        FillDatabases();
      }
    }
  }
}
