using System;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using JallaRel.MySql;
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
  partial class MySqlDataConnectionEditor : UserControl, IDataConnectionEditor
  {
    private IContainer components = null;

    /// <summary>
    /// Disposes designer components only when called from Dispose, not from a finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Tab pages: General (host, port, login, database, name), Advanced (timeouts, Unicode,
    /// embedded server folders) and Secure (SSL or SSH pages in a tab control whose tabs stay
    /// hidden and which is switched by the radio buttons).
    /// </summary>
    private void InitializeComponent()
    {
      this.lbHost = new System.Windows.Forms.Label();
      this.lbPort = new System.Windows.Forms.Label();
      this.lbDatabase = new System.Windows.Forms.Label();
      this.edPassword = new System.Windows.Forms.TextBox();
      this.lbPassword = new System.Windows.Forms.Label();
      this.edUser = new System.Windows.Forms.TextBox();
      this.lbUser = new System.Windows.Forms.Label();
      this.lbCaption = new System.Windows.Forms.Label();
      this.chkSavePassword = new System.Windows.Forms.CheckBox();
      this.lbConnectionName = new System.Windows.Forms.Label();
      this.edConnectionName = new System.Windows.Forms.TextBox();
      this.chkShowAllDatabases = new System.Windows.Forms.CheckBox();
      this.tabControl1 = new Crownwood.DotNetMagic.Controls.TabControl();
      this.tabPageAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
      this.chkEmbedded = new System.Windows.Forms.CheckBox();
      this.chkUseIniFile = new System.Windows.Forms.CheckBox();
      this.chkUnicode = new System.Windows.Forms.CheckBox();
      this.edDataDir = new DevExpress.XtraEditors.ButtonEdit();
      this.edBaseDir = new DevExpress.XtraEditors.ButtonEdit();
      this.lbDataDir = new System.Windows.Forms.Label();
      this.lbBaseDir = new System.Windows.Forms.Label();
      this.tpGeneral = new Crownwood.DotNetMagic.Controls.TabPage();
      this.cbDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
      this.edPort = new DevExpress.XtraEditors.SpinEdit();
      this.cbHost = new DevExpress.XtraEditors.ComboBoxEdit();
      this.tpSecure = new Crownwood.DotNetMagic.Controls.TabPage();
      this.btUseSSL = new System.Windows.Forms.RadioButton();
      this.btUseSSH = new System.Windows.Forms.RadioButton();
      this.chkUseSecure = new System.Windows.Forms.CheckBox();
      this.tcConfProtocol = new Crownwood.DotNetMagic.Controls.TabControl();
      this.tpConfSSL = new Crownwood.DotNetMagic.Controls.TabPage();
      this.edCertPath = new DevExpress.XtraEditors.ButtonEdit();
      this.edAutorityPath = new DevExpress.XtraEditors.ButtonEdit();
      this.edKeyPath = new DevExpress.XtraEditors.ButtonEdit();
      this.lbAuthority = new System.Windows.Forms.Label();
      this.lbClientCert = new System.Windows.Forms.Label();
      this.lbKey = new System.Windows.Forms.Label();
      this.edCipher = new System.Windows.Forms.TextBox();
      this.lbCipher = new System.Windows.Forms.Label();
      this.tpConfSSH = new Crownwood.DotNetMagic.Controls.TabPage();
      this.edPasswordSSH = new System.Windows.Forms.TextBox();
      this.edUserSSH = new System.Windows.Forms.TextBox();
      this.edPortSSH = new DevExpress.XtraEditors.SpinEdit();
      this.edHostSSH = new System.Windows.Forms.TextBox();
      this.lbPasswordSSH = new System.Windows.Forms.Label();
      this.lbUserSSH = new System.Windows.Forms.Label();
      this.lbPortSSH = new System.Windows.Forms.Label();
      this.lbHostSSH = new System.Windows.Forms.Label();
      this.udExecTimeout = new DevExpress.XtraEditors.SpinEdit();
      this.udConnectTimeout = new DevExpress.XtraEditors.SpinEdit();
      this.lbExecSeconds = new System.Windows.Forms.Label();
      this.lbConnectSeconds = new System.Windows.Forms.Label();
      this.lbExecTimeout = new System.Windows.Forms.Label();
      this.lbConnectTimeout = new System.Windows.Forms.Label();
      this.tabControl1.SuspendLayout();
      this.tabPageAdvanced.SuspendLayout();
      this.edDataDir.Properties.BeginInit();
      this.edBaseDir.Properties.BeginInit();
      this.tpGeneral.SuspendLayout();
      this.cbDatabase.Properties.BeginInit();
      this.edPort.Properties.BeginInit();
      this.cbHost.Properties.BeginInit();
      this.tpSecure.SuspendLayout();
      this.tcConfProtocol.SuspendLayout();
      this.tpConfSSL.SuspendLayout();
      this.edCertPath.Properties.BeginInit();
      this.edAutorityPath.Properties.BeginInit();
      this.edKeyPath.Properties.BeginInit();
      this.tpConfSSH.SuspendLayout();
      this.edPortSSH.Properties.BeginInit();
      this.udExecTimeout.Properties.BeginInit();
      this.udConnectTimeout.Properties.BeginInit();
      this.SuspendLayout();

      this.lbHost.AutoSize = true;
      this.lbHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbHost.Location = new System.Drawing.Point(16,36);
      this.lbHost.Name = "lbHost";
      this.lbHost.Size = new System.Drawing.Size(31,17);
      this.lbHost.TabIndex = 1;

      this.lbPort.AutoSize = true;
      this.lbPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbPort.Location = new System.Drawing.Point(16,68);
      this.lbPort.Name = "lbPort";
      this.lbPort.Size = new System.Drawing.Size(28,17);
      this.lbPort.TabIndex = 3;

      this.lbDatabase.AutoSize = true;
      this.lbDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbDatabase.Location = new System.Drawing.Point(16,184);
      this.lbDatabase.Name = "lbDatabase";
      this.lbDatabase.Size = new System.Drawing.Size(55,17);
      this.lbDatabase.TabIndex = 10;

      this.edPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edPassword.Location = new System.Drawing.Point(88,128);
      this.edPassword.Name = "edPassword";
      this.edPassword.PasswordChar = '*';
      this.edPassword.Size = new System.Drawing.Size(192,21);
      this.edPassword.TabIndex = 8;
      this.edPassword.Text = "";
      this.edPassword.TextChanged += new System.EventHandler(this.edParams_TextChanged);

      this.lbPassword.AutoSize = true;
      this.lbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbPassword.Location = new System.Drawing.Point(16,132);
      this.lbPassword.Name = "lbPassword";
      this.lbPassword.Size = new System.Drawing.Size(55,17);
      this.lbPassword.TabIndex = 7;

      this.edUser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edUser.Location = new System.Drawing.Point(88,96);
      this.edUser.Name = "edUser";
      this.edUser.Size = new System.Drawing.Size(192,21);
      this.edUser.TabIndex = 6;
      this.edUser.Text = "";
      this.edUser.TextChanged += new System.EventHandler(this.edParams_TextChanged);

      this.lbUser.AutoSize = true;
      this.lbUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbUser.Location = new System.Drawing.Point(16,100);
      this.lbUser.Name = "lbUser";
      this.lbUser.Size = new System.Drawing.Size(31,17);
      this.lbUser.TabIndex = 5;

      this.lbCaption.AutoSize = true;
      this.lbCaption.Location = new System.Drawing.Point(8,8);
      this.lbCaption.Name = "lbCaption";
      this.lbCaption.Size = new System.Drawing.Size(234,17);
      this.lbCaption.TabIndex = 0;

      this.chkSavePassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkSavePassword.Location = new System.Drawing.Point(88,156);
      this.chkSavePassword.Name = "chkSavePassword";
      this.chkSavePassword.Size = new System.Drawing.Size(220,16);
      this.chkSavePassword.TabIndex = 9;

      this.lbConnectionName.AutoSize = true;
      this.lbConnectionName.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbConnectionName.Location = new System.Drawing.Point(8,240);
      this.lbConnectionName.Name = "lbConnectionName";
      this.lbConnectionName.Size = new System.Drawing.Size(124,17);
      this.lbConnectionName.TabIndex = 13;

      this.edConnectionName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edConnectionName.Location = new System.Drawing.Point(8,258);
      this.edConnectionName.Name = "edConnectionName";
      this.edConnectionName.Size = new System.Drawing.Size(272,21);
      this.edConnectionName.TabIndex = 14;
      this.edConnectionName.Text = "";
      this.edConnectionName.TextChanged += new System.EventHandler(this.edNameProps_TextChanged);

      this.chkShowAllDatabases.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkShowAllDatabases.Location = new System.Drawing.Point(88,210);
      this.chkShowAllDatabases.Name = "chkShowAllDatabases";
      this.chkShowAllDatabases.Size = new System.Drawing.Size(192,16);
      this.chkShowAllDatabases.TabIndex = 12;

      this.tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tabControl1.IDE2005HeaderBorder = true;
      this.tabControl1.IDE2005PixelBorder = false;
      this.tabControl1.IDEPixelArea = false;
      this.tabControl1.Location = new System.Drawing.Point(0,0);
      this.tabControl1.Name = "tcConnectionProps";
      this.tabControl1.OfficeDockSides = false;
      this.tabControl1.OfficePixelBorder = false;
      this.tabControl1.PositionTop = true;
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.ShowDropSelect = false;
      this.tabControl1.Size = new System.Drawing.Size(288,320);
      this.tabControl1.Style = VisualStyle.IDE2005;
      this.tabControl1.TabIndex = 0;
      this.tabControl1.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {this.tpGeneral,this.tabPageAdvanced,this.tpSecure});
      this.tabControl1.TabStop = true;
      this.tabControl1.TextTips = true;

      this.chkEmbedded.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkEmbedded.Location = new System.Drawing.Point(8,96);
      this.chkEmbedded.Name = "chkEmbedded";
      this.chkEmbedded.Size = new System.Drawing.Size(216,24);
      this.chkEmbedded.TabIndex = 7;
      this.chkEmbedded.Validated += new System.EventHandler(this.edParams_Validated);
      this.chkEmbedded.CheckedChanged += new System.EventHandler(this.DoEmbeddedChecked);

      this.chkUseIniFile.Checked = true;
      this.chkUseIniFile.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkUseIniFile.Enabled = false;
      this.chkUseIniFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkUseIniFile.Location = new System.Drawing.Point(24,128);
      this.chkUseIniFile.Name = "chkUseIniFile";
      this.chkUseIniFile.Size = new System.Drawing.Size(155,24);
      this.chkUseIniFile.TabIndex = 8;
      this.chkUseIniFile.CheckedChanged += new System.EventHandler(this.DoUseIniFileChecked);

      this.chkUnicode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.chkUnicode.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkUnicode.Location = new System.Drawing.Point(8,72);
      this.chkUnicode.Name = "chkUnicode";
      this.chkUnicode.Size = new System.Drawing.Size(150,24);
      this.chkUnicode.TabIndex = 6;

      this.edDataDir.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edDataDir.EditValue = "";
      this.edDataDir.Location = new System.Drawing.Point(8,224);
      this.edDataDir.Name = "edDataDir";
      this.edDataDir.Enabled = false;
      this.edDataDir.Properties.Appearance.Options.UseFont = true;
      this.edDataDir.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edDataDir.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edDataDir.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edDataDir.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edDataDir.Size = new System.Drawing.Size(272,22);
      this.edDataDir.TabIndex = 12;
      this.edDataDir.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.DoBrowseDir);
      this.edDataDir.TextChanged += new EventHandler(this.edParams_TextChanged);

      this.edBaseDir.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edBaseDir.EditValue = "";
      this.edBaseDir.Location = new System.Drawing.Point(8,176);
      this.edBaseDir.Name = "edBaseDir";
      this.edBaseDir.Enabled = false;
      this.edBaseDir.Properties.Appearance.Options.UseFont = true;
      this.edBaseDir.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edBaseDir.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edBaseDir.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edBaseDir.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edBaseDir.Size = new System.Drawing.Size(272,22);
      this.edBaseDir.TabIndex = 10;
      this.edBaseDir.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.DoBrowseDir);
      this.edBaseDir.TextChanged += new EventHandler(this.edParams_TextChanged);

      this.lbDataDir.AutoSize = true;
      this.lbDataDir.Enabled = false;
      this.lbDataDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbDataDir.Location = new System.Drawing.Point(8,208);
      this.lbDataDir.Name = "lbDataDir";
      this.lbDataDir.Size = new System.Drawing.Size(79,17);
      this.lbDataDir.TabIndex = 11;

      this.lbBaseDir.AutoSize = true;
      this.lbBaseDir.Enabled = false;
      this.lbBaseDir.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbBaseDir.Location = new System.Drawing.Point(8,160);
      this.lbBaseDir.Name = "lbBaseDir";
      this.lbBaseDir.Size = new System.Drawing.Size(79,17);
      this.lbBaseDir.TabIndex = 9;

      this.tpGeneral.Controls.Add(this.lbCaption);
      this.tpGeneral.Controls.Add(this.cbDatabase);
      this.tpGeneral.Controls.Add(this.lbHost);
      this.tpGeneral.Controls.Add(this.lbConnectionName);
      this.tpGeneral.Controls.Add(this.lbDatabase);
      this.tpGeneral.Controls.Add(this.lbPassword);
      this.tpGeneral.Controls.Add(this.chkSavePassword);
      this.tpGeneral.Controls.Add(this.chkShowAllDatabases);
      this.tpGeneral.Controls.Add(this.lbPort);
      this.tpGeneral.Controls.Add(this.lbUser);
      this.tpGeneral.Controls.Add(this.cbHost);
      this.tpGeneral.Controls.Add(this.edPort);
      this.tpGeneral.Controls.Add(this.edPassword);
      this.tpGeneral.Controls.Add(this.edUser);
      this.tpGeneral.Controls.Add(this.edConnectionName);
      this.tpGeneral.Location = new System.Drawing.Point(0,24);
      this.tpGeneral.Name = "tpGeneral";
      this.tpGeneral.Size = new System.Drawing.Size(288,296);
      this.tpGeneral.TabIndex = 0;
      this.tpGeneral.TabStop = true;

      this.cbDatabase.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.cbDatabase.EditValue = "";
      this.cbDatabase.Location = new System.Drawing.Point(88,180);
      this.cbDatabase.Name = "cbDatabase";
      this.cbDatabase.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbDatabase.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.cbDatabase.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbDatabase.Size = new System.Drawing.Size(192,22);
      this.cbDatabase.TabIndex = 11;
      this.cbDatabase.TextChanged += new EventHandler(this.edDatabase_TextChanged);
      this.cbDatabase.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbDatabase_QueryPopUp);
      this.cbDatabase.Validated += new EventHandler(this.edParams_Validated);

      this.edPort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edPort.EditValue = new decimal(new int[] { 3306,0,0,0});
      this.edPort.Location = new System.Drawing.Point(88,64);
      this.edPort.Name = "edPort";
      this.edPort.Properties.Appearance.Options.UseTextOptions = true;
      this.edPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.edPort.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edPort.Properties.IsFloatValue = false;
      this.edPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edPort.Properties.Mask.EditMask = "\\d{1,5}";
      this.edPort.Properties.MaxValue = new decimal(new int[] { 65535,0,0,0});
      this.edPort.Properties.MinValue = new decimal(new int[] { 1,0,0,0});
      this.edPort.Size = new System.Drawing.Size(192,22);
      this.edPort.TabIndex = 4;
      this.edPort.EditValueChanged += new EventHandler(this.edParams_TextChanged);

      this.cbHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.cbHost.EditValue = "";
      this.cbHost.Location = new System.Drawing.Point(88,32);
      this.cbHost.Name = "cbHost";
      this.cbHost.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.cbHost.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbHost.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.cbHost.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.cbHost.Size = new System.Drawing.Size(192,22);
      this.cbHost.TabIndex = 2;
      this.cbHost.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.cbHost_EditValueChanging);
      this.cbHost.TextChanged += new System.EventHandler(this.edParams_TextChanged);
      this.cbHost.Validated += new EventHandler(this.edParams_Validated);

      this.tpSecure.Controls.Add(this.btUseSSL);
      this.tpSecure.Controls.Add(this.btUseSSH);
      this.tpSecure.Controls.Add(this.chkUseSecure);
      this.tpSecure.Controls.Add(this.tcConfProtocol);
      this.tpSecure.Location = new System.Drawing.Point(0,24);
      this.tpSecure.Name = "tpSecure";
      this.tpSecure.Selected = false;
      this.tpSecure.Size = new System.Drawing.Size(288,296);
      this.tpSecure.TabIndex = 0;
      this.tpSecure.TabStop = true;

      this.btUseSSL.Checked = true;
      this.btUseSSL.Enabled = false;
      this.btUseSSL.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btUseSSL.Location = new System.Drawing.Point(16,40);
      this.btUseSSL.Name = "btUseSSL";
      this.btUseSSL.Size = new System.Drawing.Size(120,24);
      this.btUseSSL.TabIndex = 1;
      this.btUseSSL.TabStop = true;
      this.btUseSSL.CheckedChanged += new System.EventHandler(this.btUse_CheckedChanged);

      this.btUseSSH.Enabled = false;
      this.btUseSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btUseSSH.Location = new System.Drawing.Point(16,64);
      this.btUseSSH.Name = "btUseSSH";
      this.btUseSSH.Size = new System.Drawing.Size(120,24);
      this.btUseSSH.TabIndex = 2;
      this.btUseSSH.CheckedChanged += new System.EventHandler(this.btUse_CheckedChanged);

      this.chkUseSecure.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkUseSecure.Location = new System.Drawing.Point(8,12);
      this.chkUseSecure.Name = "chkUseSecure";
      this.chkUseSecure.Size = new System.Drawing.Size(220,24);
      this.chkUseSecure.TabIndex = 0;
      this.chkUseSecure.CheckedChanged += new System.EventHandler(this.DoUseSecureChecked);

      this.tcConfProtocol.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.tcConfProtocol.Enabled = false;
      this.tcConfProtocol.HideTabsMode = Crownwood.DotNetMagic.Controls.TabControl.HideTabsModes.HideAlways;
      this.tcConfProtocol.IDE2005PixelBorder = false;
      this.tcConfProtocol.Location = new System.Drawing.Point(8,88);
      this.tcConfProtocol.Name = "tcConfProtocol";
      this.tcConfProtocol.OfficeDockSides = false;
      this.tcConfProtocol.OfficePixelBorder = false;
      this.tcConfProtocol.SelectedIndex = 0;
      this.tcConfProtocol.ShowDropSelect = false;
      this.tcConfProtocol.Size = new System.Drawing.Size(272,201);
      this.tcConfProtocol.Style = VisualStyle.IDE2005;
      this.tcConfProtocol.TabIndex = 3;
      this.tcConfProtocol.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {this.tpConfSSL,this.tpConfSSH});
      this.tcConfProtocol.TextTips = true;

      this.tpConfSSL.Controls.Add(this.edCertPath);
      this.tpConfSSL.Controls.Add(this.edAutorityPath);
      this.tpConfSSL.Controls.Add(this.edKeyPath);
      this.tpConfSSL.Controls.Add(this.lbAuthority);
      this.tpConfSSL.Controls.Add(this.lbClientCert);
      this.tpConfSSL.Controls.Add(this.lbKey);
      this.tpConfSSL.Controls.Add(this.edCipher);
      this.tpConfSSL.Controls.Add(this.lbCipher);
      this.tpConfSSL.Location = new System.Drawing.Point(0,0);
      this.tpConfSSL.Name = "tpConfSSL";
      this.tpConfSSL.Size = new System.Drawing.Size(272,201);
      this.tpConfSSL.TabIndex = 3;
      this.tpConfSSL.TabStop = true;

      this.edCertPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edCertPath.Location = new System.Drawing.Point(0,72);
      this.edCertPath.EditValue = "";
      this.edCertPath.Name = "edCertPath";
      this.edCertPath.Properties.Appearance.Options.UseFont = true;
      this.edCertPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edCertPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edCertPath.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edCertPath.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edCertPath.Size = new System.Drawing.Size(272,22);
      this.edCertPath.TabIndex = 3;
      this.edCertPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.EditFile_Click);
      this.edCertPath.EditValueChanged += new EventHandler(this.edParams_TextChanged);

      this.edAutorityPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edAutorityPath.Location = new System.Drawing.Point(0,120);
      this.edAutorityPath.EditValue = "";
      this.edAutorityPath.Name = "edAutorityPath";
      this.edAutorityPath.Properties.Appearance.Options.UseFont = true;
      this.edAutorityPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edAutorityPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edAutorityPath.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edAutorityPath.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edAutorityPath.Size = new System.Drawing.Size(272,22);
      this.edAutorityPath.TabIndex = 5;
      this.edAutorityPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.EditFile_Click);
      this.edAutorityPath.EditValueChanged += new EventHandler(this.edParams_TextChanged);

      this.edKeyPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edKeyPath.Location = new System.Drawing.Point(0,24);
      this.edKeyPath.EditValue = "";
      this.edKeyPath.Name = "edKeyPath";
      this.edKeyPath.Properties.Appearance.Options.UseFont = true;
      this.edKeyPath.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edKeyPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edKeyPath.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edKeyPath.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edKeyPath.Size = new System.Drawing.Size(272,22);
      this.edKeyPath.TabIndex = 1;
      this.edKeyPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.EditFile_Click);
      this.edKeyPath.TextChanged += new EventHandler(this.edParams_TextChanged);

      this.lbAuthority.AutoSize = true;
      this.lbAuthority.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbAuthority.Location = new System.Drawing.Point(0,104);
      this.lbAuthority.Name = "lbAuthority";
      this.lbAuthority.Size = new System.Drawing.Size(106,17);
      this.lbAuthority.TabIndex = 4;

      this.lbClientCert.AutoSize = true;
      this.lbClientCert.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbClientCert.Location = new System.Drawing.Point(0,56);
      this.lbClientCert.Name = "lbClientCert";
      this.lbClientCert.Size = new System.Drawing.Size(89,17);
      this.lbClientCert.TabIndex = 2;

      this.lbKey.AutoSize = true;
      this.lbKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbKey.Location = new System.Drawing.Point(0,8);
      this.lbKey.Name = "lbKey";
      this.lbKey.Size = new System.Drawing.Size(57,17);
      this.lbKey.TabIndex = 0;

      this.edCipher.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edCipher.Location = new System.Drawing.Point(0,168);
      this.edCipher.Name = "edCipher";
      this.edCipher.Size = new System.Drawing.Size(272,21);
      this.edCipher.TabIndex = 7;
      this.edCipher.Text = "";
      this.edCipher.TextChanged += new System.EventHandler(this.edParams_TextChanged);

      this.lbCipher.AutoSize = true;
      this.lbCipher.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbCipher.Location = new System.Drawing.Point(0,152);
      this.lbCipher.Name = "lbCipher";
      this.lbCipher.Size = new System.Drawing.Size(40,17);
      this.lbCipher.TabIndex = 6;

      this.tpConfSSH.Controls.Add(this.edPasswordSSH);
      this.tpConfSSH.Controls.Add(this.edUserSSH);
      this.tpConfSSH.Controls.Add(this.edPortSSH);
      this.tpConfSSH.Controls.Add(this.edHostSSH);
      this.tpConfSSH.Controls.Add(this.lbPasswordSSH);
      this.tpConfSSH.Controls.Add(this.lbUserSSH);
      this.tpConfSSH.Controls.Add(this.lbPortSSH);
      this.tpConfSSH.Controls.Add(this.lbHostSSH);
      this.tpConfSSH.Location = new System.Drawing.Point(0,0);
      this.tpConfSSH.Name = "tpConfSSH";
      this.tpConfSSH.Selected = false;
      this.tpConfSSH.Size = new System.Drawing.Size(272,201);
      this.tpConfSSH.TabIndex = 0;
      this.tpConfSSH.TabStop = true;

      this.edPasswordSSH.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edPasswordSSH.Location = new System.Drawing.Point(0,168);
      this.edPasswordSSH.Name = "edPasswordSSH";
      this.edPasswordSSH.PasswordChar = '*';
      this.edPasswordSSH.Size = new System.Drawing.Size(272,21);
      this.edPasswordSSH.TabIndex = 7;
      this.edPasswordSSH.Text = "";
      this.edPasswordSSH.TextChanged += new System.EventHandler(this.edParams_TextChanged);

      this.edUserSSH.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edUserSSH.Location = new System.Drawing.Point(0,120);
      this.edUserSSH.Name = "edUserSSH";
      this.edUserSSH.Size = new System.Drawing.Size(272,21);
      this.edUserSSH.TabIndex = 5;
      this.edUserSSH.Text = "";
      this.edUserSSH.TextChanged += new System.EventHandler(this.edParams_TextChanged);

      this.edPortSSH.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edPortSSH.EditValue = new decimal(new int[] { 22,0,0,0});
      this.edPortSSH.Location = new System.Drawing.Point(0,72);
      this.edPortSSH.Name = "edPortSSH";
      this.edPortSSH.Properties.Appearance.Options.UseFont = true;
      this.edPortSSH.Properties.Appearance.Options.UseTextOptions = true;
      this.edPortSSH.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.edPortSSH.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edPortSSH.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edPortSSH.Properties.IsFloatValue = false;
      this.edPortSSH.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edPortSSH.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edPortSSH.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edPortSSH.Properties.Mask.EditMask = "\\d{1,5}";
      this.edPortSSH.Properties.MaxValue = new decimal(new int[] { 65535,0,0,0});
      this.edPortSSH.Properties.MinValue = new decimal(new int[] { 1,0,0,0});
      this.edPortSSH.Size = new System.Drawing.Size(272,22);
      this.edPortSSH.TabIndex = 3;
      this.edPortSSH.EditValueChanged += new EventHandler(this.edParams_TextChanged);

      this.edHostSSH.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edHostSSH.Location = new System.Drawing.Point(0,24);
      this.edHostSSH.Name = "edHostSSH";
      this.edHostSSH.Size = new System.Drawing.Size(272,21);
      this.edHostSSH.TabIndex = 1;
      this.edHostSSH.Text = "";
      this.edHostSSH.TextChanged += new System.EventHandler(this.edParams_TextChanged);

      this.lbPasswordSSH.AutoSize = true;
      this.lbPasswordSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbPasswordSSH.Location = new System.Drawing.Point(0,152);
      this.lbPasswordSSH.Name = "lbPasswordSSH";
      this.lbPasswordSSH.Size = new System.Drawing.Size(55,17);
      this.lbPasswordSSH.TabIndex = 6;

      this.lbUserSSH.AutoSize = true;
      this.lbUserSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbUserSSH.Location = new System.Drawing.Point(0,104);
      this.lbUserSSH.Name = "lbUserSSH";
      this.lbUserSSH.Size = new System.Drawing.Size(31,17);
      this.lbUserSSH.TabIndex = 4;

      this.lbPortSSH.AutoSize = true;
      this.lbPortSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbPortSSH.Location = new System.Drawing.Point(0,56);
      this.lbPortSSH.Name = "lbPortSSH";
      this.lbPortSSH.Size = new System.Drawing.Size(28,17);
      this.lbPortSSH.TabIndex = 2;

      this.lbHostSSH.AutoSize = true;
      this.lbHostSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbHostSSH.Location = new System.Drawing.Point(0,8);
      this.lbHostSSH.Name = "lbHostSSH";
      this.lbHostSSH.Size = new System.Drawing.Size(31,17);
      this.lbHostSSH.TabIndex = 0;
      this.udExecTimeout.EditValue = new decimal(new int[] { 0,0,0,0});
      this.udExecTimeout.Location = new System.Drawing.Point(152,40);
      this.udExecTimeout.Name = "udExecTimeout";
      this.udExecTimeout.Properties.IsFloatValue = false;
      this.udExecTimeout.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.udExecTimeout.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.udExecTimeout.Properties.Mask.EditMask = "d";
      this.udExecTimeout.Properties.MaxValue = new decimal(new int[] { 7200,0,0,0});
      this.udExecTimeout.Size = new System.Drawing.Size(40,22);
      this.udExecTimeout.TabIndex = 4;

      this.udConnectTimeout.EditValue = new decimal(new int[] { 0,0,0,0});
      this.udConnectTimeout.Location = new System.Drawing.Point(152,8);
      this.udConnectTimeout.Name = "udConnectTimeout";
      this.udConnectTimeout.Properties.IsFloatValue = false;
      this.udConnectTimeout.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.udConnectTimeout.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.udConnectTimeout.Properties.Mask.EditMask = "d";
      this.udConnectTimeout.Properties.MaxValue = new decimal(new int[] { 7200,0,0,0});
      this.udConnectTimeout.EditValueChanged += new EventHandler(this.udConnectTimeout_EditValueChanged);
      this.udConnectTimeout.Size = new System.Drawing.Size(40,22);
      this.udConnectTimeout.TabIndex = 1;

      this.lbExecSeconds.AutoSize = true;
      this.lbExecSeconds.FlatStyle = FlatStyle.System;
      this.lbExecSeconds.Location = new System.Drawing.Point(200,44);
      this.lbExecSeconds.Name = "lbExecSeconds";
      this.lbExecSeconds.Size = new System.Drawing.Size(44,17);
      this.lbExecSeconds.TabIndex = 5;

      this.lbConnectSeconds.AutoSize = true;
      this.lbConnectSeconds.FlatStyle = FlatStyle.System;
      this.lbConnectSeconds.Location = new System.Drawing.Point(200,12);
      this.lbConnectSeconds.Name = "lbConnectSeconds";
      this.lbConnectSeconds.Size = new System.Drawing.Size(44,17);
      this.lbConnectSeconds.TabIndex = 2;

      this.lbExecTimeout.AutoSize = true;
      this.lbExecTimeout.FlatStyle = FlatStyle.System;
      this.lbExecTimeout.Location = new System.Drawing.Point(8,44);
      this.lbExecTimeout.Name = "lbExecTimeout";
      this.lbExecTimeout.Size = new System.Drawing.Size(89,17);
      this.lbExecTimeout.TabIndex = 3;

      this.lbConnectTimeout.AutoSize = true;
      this.lbConnectTimeout.FlatStyle = FlatStyle.System;
      this.lbConnectTimeout.Location = new System.Drawing.Point(8,12);
      this.lbConnectTimeout.Name = "lbConnectTimeout";
      this.lbConnectTimeout.Size = new System.Drawing.Size(105,17);
      this.lbConnectTimeout.TabIndex = 0;
      this.tabPageAdvanced.Controls.Add(this.udExecTimeout);
      this.tabPageAdvanced.Controls.Add(this.udConnectTimeout);
      this.tabPageAdvanced.Controls.Add(this.lbExecSeconds);
      this.tabPageAdvanced.Controls.Add(this.lbConnectSeconds);
      this.tabPageAdvanced.Controls.Add(this.lbExecTimeout);
      this.tabPageAdvanced.Controls.Add(this.lbConnectTimeout);
      this.tabPageAdvanced.Controls.Add(this.chkEmbedded);
      this.tabPageAdvanced.Controls.Add(this.chkUseIniFile);
      this.tabPageAdvanced.Controls.Add(this.chkUnicode);
      this.tabPageAdvanced.Controls.Add(this.edDataDir);
      this.tabPageAdvanced.Controls.Add(this.edBaseDir);
      this.tabPageAdvanced.Controls.Add(this.lbDataDir);
      this.tabPageAdvanced.Controls.Add(this.lbBaseDir);
      this.tabPageAdvanced.Location = new System.Drawing.Point(0,24);
      this.tabPageAdvanced.Name = "tpAdvanced";
      this.tabPageAdvanced.Selected = false;
      this.tabPageAdvanced.Size = new System.Drawing.Size(288,296);
      this.tabPageAdvanced.TabIndex = 0;
      this.tabPageAdvanced.TabStop = true;
      this.Controls.Add(this.tabControl1);
      this.Name = "MySqlDataConnectionEditor";
      this.Size = new System.Drawing.Size(288,320);
      this.Load += new System.EventHandler(this.UpdatePage);
      this.tabControl1.ResumeLayout(false);
      this.tabPageAdvanced.ResumeLayout(false);
      this.edDataDir.Properties.EndInit();
      this.edBaseDir.Properties.EndInit();
      this.tpGeneral.ResumeLayout(false);
      this.cbDatabase.Properties.EndInit();
      this.edPort.Properties.EndInit();
      this.cbHost.Properties.EndInit();
      this.tpSecure.ResumeLayout(false);
      this.tcConfProtocol.ResumeLayout(false);
      this.tpConfSSL.ResumeLayout(false);
      this.edCertPath.Properties.EndInit();
      this.edAutorityPath.Properties.EndInit();
      this.edKeyPath.Properties.EndInit();
      this.tpConfSSH.ResumeLayout(false);
      this.edPortSSH.Properties.EndInit();
      this.udExecTimeout.Properties.EndInit();
      this.udConnectTimeout.Properties.EndInit();
      this.ResumeLayout(false);
    }
    
    private System.Windows.Forms.Label lbHost;
    private System.Windows.Forms.Label lbPort;
    private System.Windows.Forms.Label lbDatabase;
    private System.Windows.Forms.TextBox edPassword;
    private System.Windows.Forms.Label lbPassword;
    private System.Windows.Forms.TextBox edUser;
    private System.Windows.Forms.Label lbUser;
    private System.Windows.Forms.Label lbCaption;
    private System.Windows.Forms.CheckBox chkSavePassword;
    private System.Windows.Forms.Label lbConnectionName;
    private System.Windows.Forms.TextBox edConnectionName;
    private System.Windows.Forms.CheckBox chkShowAllDatabases;
    private Crownwood.DotNetMagic.Controls.TabControl tabControl1;
    private Crownwood.DotNetMagic.Controls.TabPage tpGeneral;
    private Crownwood.DotNetMagic.Controls.TabPage tabPageAdvanced;
    private Crownwood.DotNetMagic.Controls.TabPage tpSecure;
    private ComboBoxEdit cbHost;
    private SpinEdit edPort;
    private ComboBoxEdit cbDatabase;
    private System.Windows.Forms.CheckBox chkUnicode;
    private System.Windows.Forms.CheckBox chkEmbedded;
    private System.Windows.Forms.CheckBox chkUseIniFile;
    private ButtonEdit edDataDir;
    private ButtonEdit edBaseDir;
    private System.Windows.Forms.Label lbDataDir;
    private System.Windows.Forms.Label lbBaseDir;
    private System.Windows.Forms.RadioButton btUseSSL;
    private System.Windows.Forms.RadioButton btUseSSH;
    private System.Windows.Forms.CheckBox chkUseSecure;
    private Crownwood.DotNetMagic.Controls.TabControl tcConfProtocol;
    private Crownwood.DotNetMagic.Controls.TabPage tpConfSSL;
    private ButtonEdit edCertPath;
    private ButtonEdit edAutorityPath;
    private ButtonEdit edKeyPath;
    private System.Windows.Forms.Label lbAuthority;
    private System.Windows.Forms.Label lbClientCert;
    private System.Windows.Forms.Label lbKey;
    private System.Windows.Forms.TextBox edCipher;
    private System.Windows.Forms.Label lbCipher;
    private Crownwood.DotNetMagic.Controls.TabPage tpConfSSH;
    private System.Windows.Forms.TextBox edPasswordSSH;
    private System.Windows.Forms.TextBox edUserSSH;
    private SpinEdit edPortSSH;
    private System.Windows.Forms.TextBox edHostSSH;
    private System.Windows.Forms.Label lbPasswordSSH;
    private System.Windows.Forms.Label lbUserSSH;
    private System.Windows.Forms.Label lbPortSSH;
    private System.Windows.Forms.Label lbHostSSH;
    private SpinEdit udExecTimeout;
    private SpinEdit udConnectTimeout;
    private System.Windows.Forms.Label lbExecSeconds;
    private System.Windows.Forms.Label lbConnectSeconds;
    private System.Windows.Forms.Label lbExecTimeout;
    private System.Windows.Forms.Label lbConnectTimeout;
  }
}
