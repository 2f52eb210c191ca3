/*
 * Edits the settings of a MySQL data connection. It moves values between a
 * MySqlConnectionStringBuilder working copy and the WinForms and DevExpress controls.
 * LoadProperties fills the builder from the connection, and PageParamToControl copies it into the
 * controls while FDiscardNotify mutes the change handlers. User edits mark the page modified and
 * raise Change. SaveProperties copies the controls back through ControlToPageParam, writes them to
 * the connection and stores the host MRU list in the registry. The database drop-down is filled
 * lazily by running SHOW DATABASES, and it is refreshed after connection parameters change.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO;

using JallaRel.MySql;
using JallaRel.MySql.Configuration;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Microsoft.Win32;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
  partial class MySqlDataConnectionEditor
  {
    /// <summary>
    /// Connection being edited, set by LoadProperties; inferConnectionName uses its factory and
    /// checks name uniqueness against it.
    /// </summary>
    private IDataConnection FDataConnection;
    /// <summary>
    /// Working copy of the connection string; controls are copied into it and out of it.
    /// </summary>
    private MySqlConnectionStringBuilder FConnStr = new MySqlConnectionStringBuilder();
    /// <summary>
    /// Used only by doRebuildDatabaseList to query the server for database names.
    /// </summary>
    private MySqlConnection FMyConnection = new MySqlConnection();
    /// <summary>
    /// Starts true and is set again by every notified parameter edit, so the next drop-down opening
    /// queries the server again.
    /// </summary>
    private bool FNeedRebuildDbList = true;
    /// <summary>
    /// True while the connection name should follow the connection parameters. It is set on load
    /// and turns true when the user empties the name box.
    /// </summary>
    private bool FAutoName;
    /// <summary>
    /// While true, the change handlers return early so code-driven control updates are not treated
    /// as user edits.
    /// </summary>
    private bool FDiscardNotify = false;
    /// <summary>
    /// Set by any notified edit; SaveProperties warns about an empty database only when this is
    /// set.
    /// </summary>
    private bool FModified = false;
    /// <summary>
    /// Host text before the last edit; restored when the embedded option is turned off.
    /// </summary>
    private string BeforeHost = String.Empty;
    /// <summary>
    /// Recently used hosts, capped at 10 entries, shared with the registry under "Recent Hosts".
    /// </summary>
    private MruList MhHost = new MruList();

    public event EventHandler Change;

    public MySqlDataConnectionEditor()
    {
      InitializeComponent();
      this.SetLocalizedText();
      lbConnectionName.SendToBack();
      // Styling is applied only at run time, not inside the designer.
      if (!ServiceManager.DesignMode)
      {
        WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        tabControl1.Style = (VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
        tcConfProtocol.Style = tabControl1.Style;
      }
      edBaseDir.Properties.MaxLength = 512;
      edDataDir.Properties.MaxLength = 512;

      Font = WinUtils.FontTahoma;
    }

    /// <summary>
    /// F1 opens the connection editor help topic and marks the request handled.
    /// </summary>
    protected override void OnHelpRequested(HelpEventArgs e)
    {
      ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.ConnectionEditor);
      e.Handled = true;
      base.OnHelpRequested(e);
    }

    private void SetLocalizedText()
    {
      tpGeneral.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpGeneralToolTip;
      tabPageAdvanced.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpAdvancedToolTip;
      tpSecure.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpSecureToolTip;
      tpConfSSH.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpConfSSHToolTip;
      tpConfSSL.ToolTip = MySqlRes.MySqlDataConnectionEditor_tpConfSSLToolTip;
      lbHost.Text = MySqlRes.MySqlDataConnectionEditor_lbHostText;
      lbPort.Text = MySqlRes.MySqlDataConnectionEditor_lbPortText;
      lbDatabase.Text = MySqlRes.MySqlDataConnectionEditor_lbDatabaseText; 
      lbPassword.Text = MySqlRes.MySqlDataConnectionEditor_lbPasswordText;
      lbUser.Text = MySqlRes.MySqlDataConnectionEditor_lbUserText;
      lbCaption.Text = MySqlRes.MySqlDataConnectionEditor_lbCaptionText;
      chkSavePassword.Text = MySqlRes.MySqlDataConnectionEditor_chkSavePasswordText;
      lbConnectionName.Text = MySqlRes.MySqlDataConnectionEditor_lbConnectionNameText;
      chkShowAllDatabases.Text = MySqlRes.MySqlDataConnectionEditor_chkShowAllDatabasesText;
      tpGeneral.Title = MySqlRes.MySqlDataConnectionEditor_tpGeneralTitle;
      tabPageAdvanced.Title = MySqlRes.MySqlDataConnectionEditor_tpAdvancedTitle;
      chkEmbedded.Text = MySqlRes.MySqlDataConnectionEditor_chkEmbeddedText;
      chkUseIniFile.Text = MySqlRes.MySqlDataConnectionEditor_chkUseIniFileText;
      chkUnicode.Text = MySqlRes.MySqlDataConnectionEditor_chkUnicodeText;
      lbDataDir.Text = MySqlRes.MySqlDataConnectionEditor_lbDataDirText;
      lbBaseDir.Text = MySqlRes.MySqlDataConnectionEditor_lbBaseDirText;
      tpSecure.Title = MySqlRes.MySqlDataConnectionEditor_tpSecureTitle;
      btUseSSL.Text = MySqlRes.MySqlDataConnectionEditor_btUseSSLText;
      btUseSSH.Text = MySqlRes.MySqlDataConnectionEditor_btUseSSHText;
      chkUseSecure.Text = MySqlRes.MySqlDataConnectionEditor_chkUseSecureText;
      tpConfSSH.Title = MySqlRes.MySqlDataConnectionEditor_tpConfSSHTitle;
      lbPasswordSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbPasswordSSHText;
      lbUserSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbUserSSHText;
      lbPortSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbPortSSHText;
      lbHostSSH.Text = MySqlRes.MySqlDataConnectionEditor_lbHostSSHText;
      tpConfSSL.Title = MySqlRes.MySqlDataConnectionEditor_tpConfSSLTitle;
      lbAuthority.Text = MySqlRes.MySqlDataConnectionEditor_lbAuthorityText;
      lbClientCert.Text = MySqlRes.MySqlDataConnectionEditor_lbClientCertText;
      lbKey.Text = MySqlRes.MySqlDataConnectionEditor_lbKeyText;
      lbCipher.Text = MySqlRes.MySqlDataConnectionEditor_lbCipherText;
      lbExecSeconds.Text = MySqlRes.MySqlDataConnectionEditor_lbExecSecondsText;
      lbConnectSeconds.Text = MySqlRes.MySqlDataConnectionEditor_lbConnectSecondsText;
      lbExecTimeout.Text = MySqlRes.MySqlDataConnectionEditor_lbExecTimeoutText;
      lbConnectTimeout.Text = MySqlRes.MySqlDataConnectionEditor_lbConnectTimeoutText;
    }

    /// <summary>
    /// Fills the host combo from the registry MRU list under the product key plus "MRU Lists\\". It
    /// falls back to a single "localhost" entry when nothing is stored, and it closes the key after
    /// reading.
    /// </summary>
    private void UpdatePage(object sender, System.EventArgs e)
    {
      RegistryKey productKeyMRU;

      productKeyMRU = Registry.CurrentUser.OpenSubKey(
        (string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");

      MhHost.MaxCount = 10;
      MhHost.ItemName = "Host";

      if (productKeyMRU != null)
      {
        MhHost.LoadFromRegistry(productKeyMRU, "Recent Hosts");

        if (MhHost.ItemList.Count == 0)
        {
          cbHost.Properties.Items.Add("localhost");
        }
        else
        {
          foreach (string item in MhHost.ItemList)
          {
            cbHost.Properties.Items.Add(item);
          }
        }
        productKeyMRU.Close();
      }
      else
      {
        // With no registry key, the list stays empty and only the localhost default is offered.
        if (MhHost.ItemList.Count == 0)
        {
           cbHost.Properties.Items.Add("localhost");
        }
      }
    }

    public MruList MruHost
    {
      get
      {
        return MhHost;
      }
    }

    /// <summary>
    /// Copies the current control values into the builder before returning it. It therefore throws
    /// DirectoryNotFoundException when embedded mode names folders that do not exist.
    /// </summary>
    public object ConnectionString
    {
      get
      {
        ControlToPageParam();
        return FConnStr;
      }
    }

    public bool IsConnectionStringUsable
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// A null connection raises ArgumentException. The full connection string is loaded only when
    /// the password is saved; otherwise the display string is used. Notifications are muted for the
    /// whole fill, so loading neither raises Change nor sets FModified.
    /// </summary>
    public void LoadProperties(IDataConnection connection)
    {
      if (connection == null)
        throw new ArgumentException(SR.DataConnectionEditor_ConnectionNull);

      FDataConnection = connection;
      FModified = false;
      FDiscardNotify = true;

      if (connection.SavePassword)
        FConnStr.ConnectionString = connection.ConnectionSupport.ConnectionString;
      else
        FConnStr.ConnectionString = connection.DisplayConnectionString;

      PageParamToControl();
      chkSavePassword.Checked = connection.SavePassword;
      FAutoName = (FDataConnection.ConnectionSupport as DataConnectionSupport).IsNameAutoGenerated(connection.Name);
      udExecTimeout.Value = ((DataConnectionSupport)FDataConnection.ConnectionSupport).ExecutionTimeout;
      edConnectionName.Text = connection.Name;
      // With no database name, all databases are shown and the checkbox is locked, matching
      // edDatabase_TextChanged.
      chkShowAllDatabases.Checked = connection.ShowAllObjects || cbDatabase.Text == string.Empty;
      chkShowAllDatabases.Enabled = cbDatabase.Text != string.Empty;

      FDiscardNotify = false;
    }

    /// <summary>
    /// Order matters: controls are copied into the builder first, which can throw for bad embedded
    /// folders, then the auto name is refreshed, and only then are values written to the
    /// connection. Either abort below leaves the values already written on the connection.
    /// </summary>
    public void SaveProperties(IDataConnection connection)
    {
      ControlToPageParam();
      inferConnectionName();

      string _str = FConnStr.ToString();

      // An empty builder string is replaced so the connection always has at least a host.
      if (_str == "")
        _str = "Host=localhost;";

      connection.DisplayConnectionString = _str;
      connection.SavePassword = chkSavePassword.Checked;

      string _name = edConnectionName.Text;
      connection.Name = _name;
      // If the connection does not keep the name exactly as given, the name box gets focus and
      // saving is aborted.
      if (connection.Name != _name)
      {
        edConnectionName.Focus();
        throw new OperationAbortedException();
      }

      // Show-all is forced when the checkbox is disabled, which happens when no database is named.
      connection.ShowAllObjects = !chkShowAllDatabases.Enabled || chkShowAllDatabases.Checked;
      ((DataConnectionSupport)connection.ConnectionSupport).ExecutionTimeout = (int)udExecTimeout.Value;

      // Button index 0 is OK and is the default; index 1 (Cancel) aborts the save.
      if (FModified && connection.ConnectionSupport.Database == string.Empty)
      {
        string[] _buttons = new string[] { SR.OkButton, SR.CancelButton };
        if (ServiceManager.Messages.ShowCustomMessage(this, SR.DatabaseIsEmpty,
          ServiceManager.Messages.DefaultCaption, HelpKeywords.ConnectionEditorGeneral,
          _buttons, 0, 1, MessageBoxIcon.Warning) == 1)
          throw new OperationAbortedException();
      }

      // CreateSubKey opens or creates the MRU key, unlike the read-only OpenSubKey in UpdatePage.
      if (!MiscUtils.IsEmpty(cbHost.Text))
      {
        MruHost.AddItem(cbHost.Text);
        RegistryKey productKeyMRU = Registry.CurrentUser.CreateSubKey(
          (string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");
        if (productKeyMRU != null)
        {
          MruHost.SaveToRegistry(productKeyMRU, "Recent Hosts");
          productKeyMRU.Close();
        }
      }
    }

    public void OnConnectionStringChanged()
    {
      FDiscardNotify = true;
      PageParamToControl();
      FDiscardNotify = false;
      inferConnectionName();
    }

    private void PageParamToControl()
    {
      cbHost.Text = FConnStr.Host;
      edPort.Value = FConnStr.Port;
      edUser.Text = FConnStr.UserId;
      edPassword.Text = FConnStr.Password;
      cbDatabase.Text = FConnStr.Database;
      chkUnicode.Checked = FConnStr.Unicode;

      // The timeout is shown only if the builder has an explicit value; otherwise 60 is shown, the
      // value udConnectTimeout_EditValueChanged treats as "not stored".
      if (FConnStr.ShouldSerialize(ConfigRes.ConnectionTimeout))
      {
        udConnectTimeout.Value = FConnStr.ConnectionTimeout;
      }
      else
      {
        udConnectTimeout.Value = 60;
      }

      PageSecureToControl();
      PageConfigToControl();
    }

    /// <summary>
    /// In embedded mode, base and data folders are parsed from the server parameters, and an empty
    /// base folder means the ini file is used. Setting Checked to its current value raises no
    /// change, so in that case the enable-state refresh is called directly.
    /// </summary>
    private void PageConfigToControl()
    {
      if (FConnStr.Embedded)
      {
        chkEmbedded.Checked = true;
        string basedir, datadir;
        MySqlServerInformation.GetEmbeddedParameters(FConnStr.ServerParameters, out basedir, out datadir);
        edBaseDir.Text = basedir;
        edDataDir.Text = datadir;

        bool _useIniFile = MiscUtils.IsEmpty(edBaseDir.Text);
        if (_useIniFile != chkUseIniFile.Checked)
          chkUseIniFile.Checked = _useIniFile;
        else
          DoUseIniFileChecked(chkUseIniFile, null);
      }
      else
      {
        if (chkEmbedded.Checked)
          chkEmbedded.Checked = false;
      }
    }

    private void PageSecureToControl()
    {
      if (FConnStr.Protocol == MySqlProtocol.Socket)
      {
        chkUseSecure.Checked = false;
        return;
      }

      chkUseSecure.Checked = true;

      if (FConnStr.Protocol == MySqlProtocol.SSL)
      {
        btUseSSL.Checked = true;
        btUseSSH.Checked = false;

        edAutorityPath.Text = FilePath(FConnStr.SslCACert);
        edCertPath.Text = FilePath(FConnStr.SslCert);
        edKeyPath.Text = FilePath(FConnStr.SslKey);
        edCipher.Text = FConnStr.SslCipherList;
        return;
      }
      else
      {
        btUseSSL.Checked = false;
        btUseSSH.Checked = true;

        edHostSSH.Text = FConnStr.SshHost;
        edUserSSH.Text = FConnStr.SshUser;
        edPasswordSSH.Text = FConnStr.SshPassword;
        edPortSSH.Value = FConnStr.SshPort;
      }
    }

    /// <summary>
    /// Defaults and empty fields are removed rather than stored, which keeps the string short. For
    /// example, port 3306 or an empty user drops the key. Embedded mode also drops host and port.
    /// </summary>
    private void ControlToPageParam()
    {
      if (cbHost.Text == "" || chkEmbedded.Checked)
        FConnStr.Remove("Host");
      else
        FConnStr.Host = cbHost.Text;

      if (edPort.Value == 3306 || chkEmbedded.Checked)
        FConnStr.Remove("Port");
      else
        FConnStr.Port = (int)edPort.Value;

      if (edUser.Text == "")
        FConnStr.Remove("User Id");
      else
        FConnStr.UserId = edUser.Text;

      if (edPassword.Text == "")
        FConnStr.Remove("Password");
      else
        FConnStr.Password = edPassword.Text;

      if (cbDatabase.Text == "")
        FConnStr.Remove("Database");
      else
        FConnStr.Database = cbDatabase.Text;

      if (chkUnicode.Checked)
        FConnStr.Unicode = true;
      else
        FConnStr.Remove("Unicode");

      // The folders must both exist. Backslashes become forward slashes, so C:\mysql and
      // C:\mysql\data give "--basedir=C:/mysql;--datadir=C:/mysql/data". The throw happens before
      // Embedded and the secure settings are written.
      if (chkEmbedded.Checked)
      {
        if (chkUseIniFile.Checked)
          FConnStr.ServerParameters = string.Empty;
        else if (Directory.Exists(edDataDir.Text) && Directory.Exists(edBaseDir.Text))
          FConnStr.ServerParameters = String.Format("--basedir={0};--datadir={1}",
            edBaseDir.Text.Replace('\\', '/'), edDataDir.Text.Replace('\\', '/'));
        else
          throw new DirectoryNotFoundException(MySqlSR.MySqlDataConnectionEditor_DirectoryNotFound);

        FConnStr.Embedded = true;
      }
      else
      {
        FConnStr.Remove("Embedded");
        FConnStr.Remove("Server Parameters");
      }

      PageControlToSecure();
    }

    /// <summary>
    /// The SSH and SSL settings are kept exclusive by removing the other protocol's keys. If secure
    /// is checked but neither option is, the builder's protocol is left unchanged.
    /// </summary>
    private void PageControlToSecure()
    {
      if (chkUseSecure.Checked)
      {
        if (btUseSSH.Checked)
        {
          FConnStr.Remove("SSL CA Cert");
          FConnStr.Remove("SSL Cert");
          FConnStr.Remove("SSL Key");
          FConnStr.Remove("SSL Cipher List");

          FConnStr.Protocol = MySqlProtocol.SSH;
          FConnStr.SshHost = edHostSSH.Text;
          FConnStr.SshUser = edUserSSH.Text;
          FConnStr.SshPassword = edPasswordSSH.Text;
          FConnStr.SshPort = (int)edPortSSH.Value;
        }
        if (btUseSSL.Checked)
        {
          FConnStr.Remove("SSH Host");
          FConnStr.Remove("SSH User");
          FConnStr.Remove("SSH Password");
          FConnStr.Remove("SSH Port");

          FConnStr.Protocol = MySqlProtocol.SSL;
          FConnStr.SslCACert = @"file://" + edAutorityPath.Text;
          FConnStr.SslCert = @"file://" + edCertPath.Text;
          FConnStr.SslKey = @"file://" + edKeyPath.Text;
          FConnStr.SslCipherList = edCipher.Text;
        }
      }
      else
      {
        FConnStr.Remove("Protocol");
      }
    }

    /// <summary>
    /// Every user edit flows here: it marks the page modified, then notifies any Change subscriber.
    /// </summary>
    private void PageNotifyPropertiesChanged()
    {
      FModified = true;
      if (Change != null)
        Change(this, EventArgs.Empty);
    }

    /// <summary>
    /// Runs only while the name is automatic. It builds a throwaway support object from the same
    /// factory to compute the default name, then makes the name unique. Muting notifications keeps
    /// edNameProps_TextChanged from turning automatic naming off. An empty default name leaves the
    /// box unchanged.
    /// </summary>
    private void inferConnectionName()
    {
      if (!FAutoName)
        return;

      FDiscardNotify = true;
      MySqlDataConnectionSupport _tmpSuport =
        new MySqlDataConnectionSupport(FDataConnection.ConnectionSupport.Factory);
      _tmpSuport.ConnectionString = FConnStr.ToString();
      string _name = _tmpSuport.GetDefaultName();
      if (_name != "")
        edConnectionName.Text = MiscUtils.MakeUniqueName(FDataConnection, _name);
      FDiscardNotify = false;
    }

    /// <summary>
    /// Shows the wait indicator, syncs the controls into the builder and opens a connection with
    /// fresh server info. It adds the first column of each SHOW DATABASES row. The stale flag is
    /// cleared only on success, so after an error the next drop-down opening tries again. The
    /// connection is closed in every case.
    /// </summary>
    private void doRebuildDatabaseList()
    {
      ServiceManager.Wait.Start();
      try
      {
        cbDatabase.Properties.Items.Clear();

        ControlToPageParam();

        FMyConnection.ConnectionString = FConnStr.ToString();
        FMyConnection.ServerInfo.ResetAll();
        FMyConnection.Open();

        MySqlCommand _cmd = new MySqlCommand("SHOW DATABASES", FMyConnection);
        MySqlDataReader _rd = _cmd.ExecuteReader();

        while (_rd.Read())
        {
          cbDatabase.Properties.Items.Add(_rd.GetString(0));
        }
        _rd.Close();
        FNeedRebuildDbList = false;
      }
      catch (Exception e)
      {
        Tracer.WriteException(e);
        ServiceManager.Messages.ShowError(this, e);
      }
      finally
      {
        FMyConnection.Close();
        ServiceManager.Wait.Stop();
      }
    }

    private void edDatabase_TextChanged(object sender, System.EventArgs e)
    {
      if (FDiscardNotify)
        return;

      // Clearing the database forces show-all on and locks it.
      chkShowAllDatabases.Enabled = cbDatabase.Text != "";
      if (!chkShowAllDatabases.Enabled)
        chkShowAllDatabases.Checked = true;

      PageNotifyPropertiesChanged();
    }

    /// <summary>
    /// The server is queried only when the list is stale, not on every opening.
    /// </summary>
    private void cbDatabase_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (FNeedRebuildDbList)
        doRebuildDatabaseList();
    }

    /// <summary>
    /// Either folder editor starts browsing from the base folder, or from the data folder if the
    /// base folder is empty. The chosen path goes into whichever editor was clicked.
    /// </summary>
    private void DoBrowseDir(Object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      string _folder = edBaseDir.Text;
      if (MiscUtils.IsEmpty(_folder))
        _folder = edDataDir.Text;

      FolderBrowserDialog _dlg = new FolderBrowserDialog();

      if (sender == edDataDir)
        _dlg.Description = MySqlSR.BrowseDataFolder;
      else
        _dlg.Description = MySqlSR.BrowseInstallationFolder;

      if (!MiscUtils.IsEmpty(_folder))
        _dlg.SelectedPath = _folder;
      if (_dlg.ShowDialog() == DialogResult.OK)
        (sender as ButtonEdit).Text = _dlg.SelectedPath;
    }

    private void edNameProps_TextChanged(object sender, System.EventArgs e)
    {
      if (FDiscardNotify)
        return;

      // An empty name returns to automatic naming; any typed text fixes the name.
      FAutoName = edConnectionName.Text == "";
      PageNotifyPropertiesChanged();
    }

    private void DoUseSecureChecked(object sender, System.EventArgs e)
    {
      btUseSSH.Enabled = chkUseSecure.Checked;
      btUseSSL.Enabled = chkUseSecure.Checked;
      tcConfProtocol.Enabled = chkUseSecure.Checked;
      // The option that is not checked falls back to SSL, and the handler ignores its sender and
      // only syncs the tab selection.
      btUse_CheckedChanged(btUseSSH.Checked ? btUseSSH : btUseSSL, EventArgs.Empty);
    }

    /// <summary>
    /// Selects the configuration tab that matches the checked protocol option.
    /// </summary>
    private void btUse_CheckedChanged(object sender, EventArgs e)
    {
      tpConfSSH.Selected = btUseSSH.Checked;
      tpConfSSL.Selected = btUseSSL.Checked;
    }

    /// <summary>
    /// Embedded mode clears and locks the host and port, and it switches secure transport off and
    /// locks it. Turning embedded mode off restores the previous host only for user changes, not
    /// during code fills.
    /// </summary>
    private void DoEmbeddedChecked(object sender, System.EventArgs e)
    {
      bool _checked = chkEmbedded.Checked;

      lbHost.Enabled = !_checked;
      cbHost.Enabled = !_checked;
      if (_checked)
      {
        cbHost.Text = "";
      }
      else if (!FDiscardNotify)
      {
        cbHost.Text = BeforeHost;
      }

      lbPort.Enabled = !_checked;
      edPort.Enabled = !_checked;

      if (_checked)
        chkUseSecure.Checked = false;
      chkUseSecure.Enabled = !_checked;

      chkUseIniFile.Enabled = _checked;
      DoUseIniFileChecked(chkUseIniFile, null);
    }

    /// <summary>
    /// The folder fields are enabled only in embedded mode when the ini file is not used.
    /// </summary>
    private void DoUseIniFileChecked(object sender, System.EventArgs e)
    {
      lbBaseDir.Enabled = !chkUseIniFile.Checked && chkUseIniFile.Enabled;
      edBaseDir.Enabled = lbBaseDir.Enabled;
      lbDataDir.Enabled = lbBaseDir.Enabled;
      edDataDir.Enabled = lbBaseDir.Enabled;
    }

    /// <summary>
    /// The dialog starts near the editor's current path, and the chosen file goes to the editor
    /// that was clicked.
    /// </summary>
    private void EditFile_Click(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      OpenFileDialog _ofd = new OpenFileDialog();

      _ofd.Filter = GlossaryRes.AnyFileFilter;
      _ofd.FilterIndex = 1;

      FileSetDialogInitialDirectory(_ofd, (sender as ButtonEdit).Text);

      if (_ofd.ShowDialog() == DialogResult.OK)
      {
        if (sender == edKeyPath)
          edKeyPath.Text = _ofd.FileName;
        else if (sender == edCertPath)
          edCertPath.Text = _ofd.FileName;
        else if (sender == edAutorityPath)
          edAutorityPath.Text = _ofd.FileName;
      }
    }

    /// <summary>
    /// A root such as "C:\" is used as is (case-insensitive match). Otherwise the parent folder is
    /// used, so "C:\certs\ca.pem" gives "C:\certs". The folder is applied only if it exists and
    /// differs.
    /// </summary>
    private void FileSetDialogInitialDirectory(FileDialog _dialog, string _str)
    {
      string _tmp = "";
      if (!MiscUtils.IsEmpty(_str))
      {
        if (Path.GetPathRoot(_str).ToUpper() == _str.ToUpper())
          _tmp = _str;
        else _tmp = Path.GetDirectoryName(_str);
      }  
      if (_dialog.InitialDirectory.Equals(_tmp) == false && Directory.Exists(_tmp))
        _dialog.InitialDirectory = _tmp;
    } 

    private string FilePath(string _url)
    {
      int _index = _url.IndexOf("file://");
      if (_index != -1)
        return _url.Substring(_index + 7);
      else
        return _url;
    }

    private void edParams_TextChanged(object sender, System.EventArgs e)
    {
      if (FDiscardNotify)
        return;

      // Any connection parameter change makes the cached database list stale.
      FNeedRebuildDbList = true;
      PageNotifyPropertiesChanged();
    }

    /// <summary>
    /// Leaving a field syncs the builder and refreshes the auto name. Bad embedded folders are
    /// ignored here and surface on save or through ConnectionString.
    /// </summary>
    private void edParams_Validated(object sender, System.EventArgs e)
    {
      try
      {
        ControlToPageParam();
        inferConnectionName();
      }
      catch (DirectoryNotFoundException)
      {
      }
    }

    private void cbHost_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
    {
      BeforeHost = e.OldValue.ToString();
    }

    /// <summary>
    /// The timeout is written to the builder only here, not in ControlToPageParam. A value of 60
    /// removes the key, mirroring the default shown by PageParamToControl.
    /// </summary>
    private void udConnectTimeout_EditValueChanged(object sender, System.EventArgs e)
    {
      if (FDiscardNotify)
        return;

      if (udConnectTimeout.Value == 60)
        FConnStr.Remove(ConfigRes.ConnectionTimeout);
      else
        FConnStr.ConnectionTimeout = (int)udConnectTimeout.Value;

      PageNotifyPropertiesChanged();
    }
  }
}
