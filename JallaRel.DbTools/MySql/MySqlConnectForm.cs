/*
 * Dialog that asks for MySQL login details and opens a data connection with them.
 * ShowDialog(IDataConnectionSupport) must be called first: it stores the support object, remembers
 * its current connection string and fills the fields from it. Connect copies the fields into a
 * connection string builder, sets the result as the connection's display string and calls
 * InternalOpen. MySQL failures move focus to the relevant field and count toward a retry limit.
 * Closing without OK puts the remembered string back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql
{
    /// <summary>
    /// Represents the form for connection to MySQL database.
    /// </summary>
    public partial class MySqlConnectForm : System.Windows.Forms.Form, IDataConnectionPromptDialog
    {
        private System.ComponentModel.Container components = null;

        private IDataConnectionSupport Support = null;
        /// <summary>
        /// MySQL failures left before the dialog cancels itself; other exception types do not lower
        /// it.
        /// </summary>
        private int RetryCounter = 3;
        /// <summary>
        /// Display string restored by MySqlConnectForm_Closed when the dialog ends without OK.
        /// </summary>
        private string OldConnectionString;
        private MySqlConnectionStringBuilder fConnectionString = new MySqlConnectionStringBuilder();

        public MySqlConnectForm()
        {
            InitializeComponent();
            InitializeResources();
            // ShowDialog fills every field except the password, so focus starts there.
            ActiveControl = edPassword;
            this.Font = JallaRel.DbTools.Utils.WinUtils.FontTahoma;
            Utils.WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs e)
        {
            ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.ConnectionPrompt);
            e.Handled = true;
            base.OnHelpRequested(e);
        }

        /// <summary>
        /// On the third counted failure, Cancel is set as the result, which closes the modal
        /// dialog. Code 1045 focuses the password box, 2003 and 2005 focus the host box, and other
        /// codes leave focus unchanged.
        /// </summary>
        private void ProcessConnectionErrorFeedback(global::JallaRel.MySql.MySqlException e)
        {
            RetryCounter--;
            if (RetryCounter == 0)
                DialogResult = System.Windows.Forms.DialogResult.Cancel;

            switch (e.Number)
            {
                case 1045:
                    ActiveControl = edPassword;
                    break;
                case 2003:
                case 2005:
                    ActiveControl = edHost;
                    break;
            }
        }

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.edDatabase = new System.Windows.Forms.TextBox();
            this.lbDatabase = new System.Windows.Forms.Label();
            this.edPort = new DevExpress.XtraEditors.SpinEdit();
            this.lbPort = new System.Windows.Forms.Label();
            this.edHost = new System.Windows.Forms.TextBox();
            this.lbHost = new System.Windows.Forms.Label();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.lbPassword = new System.Windows.Forms.Label();
            this.edUser = new System.Windows.Forms.TextBox();
            this.lbUser = new System.Windows.Forms.Label();
            this.btConnect = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edPort.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox
            // 
            this.groupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.edDatabase,
            this.lbDatabase,
            this.edPort,
            this.lbPort,
            this.edHost,
            this.lbHost,
            this.edPassword,
            this.lbPassword,
            this.edUser,
            this.lbUser});
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox.Location = new System.Drawing.Point(8, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(224, 160);
            this.groupBox.TabIndex = 0;
            // 
            // edDatabase
            // 
            this.edDatabase.Location = new System.Drawing.Point(88, 128);
            this.edDatabase.Name = "edDatabase";
            this.edDatabase.Size = new System.Drawing.Size(124, 21);
            this.edDatabase.TabIndex = 7;
            this.edDatabase.Text = "";
            // 
            // lbDatabase
            // 
            this.lbDatabase.AutoSize = true;
            this.lbDatabase.Location = new System.Drawing.Point(8, 132);
            this.lbDatabase.Name = "lbDatabase";
            this.lbDatabase.Size = new System.Drawing.Size(51, 14);
            this.lbDatabase.TabIndex = 6;
            // 
            // edPort
            // 
            this.edPort.Location = new System.Drawing.Point(88, 100);
            this.edPort.EditValue = new decimal(new int[] {
            3306,
            0,
            0,
            0});
            this.edPort.Name = "edPort";
            this.edPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.edPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edPort.Properties.IsFloatValue = false;
            this.edPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.edPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.edPort.Properties.Mask.EditMask = @"\d{1,5}";
            this.edPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.edPort.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.edPort.Size = new System.Drawing.Size(124, 21);
            this.edPort.TabIndex = 5;
            // 
            // lbPort
            // 
            this.lbPort.AutoSize = true;
            this.lbPort.Location = new System.Drawing.Point(8, 104);
            this.lbPort.Name = "lbPort";
            this.lbPort.Size = new System.Drawing.Size(24, 14);
            this.lbPort.TabIndex = 3;
            // 
            // edHost
            // 
            this.edHost.Location = new System.Drawing.Point(88, 72);
            this.edHost.Name = "edHost";
            this.edHost.Size = new System.Drawing.Size(124, 21);
            this.edHost.TabIndex = 2;
            this.edHost.Text = "";
            // 
            // lbHost
            // 
            this.lbHost.AutoSize = true;
            this.lbHost.Location = new System.Drawing.Point(8, 76);
            this.lbHost.Name = "lbHost";
            this.lbHost.Size = new System.Drawing.Size(27, 14);
            this.lbHost.TabIndex = 2;
            // 
            // edPassword
            // 
            this.edPassword.Location = new System.Drawing.Point(88, 44);
            this.edPassword.Name = "edPassword";
            this.edPassword.PasswordChar = '*';
            this.edPassword.Size = new System.Drawing.Size(124, 21);
            this.edPassword.TabIndex = 1;
            this.edPassword.Text = "";
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new System.Drawing.Point(8, 48);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(51, 14);
            this.lbPassword.TabIndex = 1;
            // 
            // edUser
            // 
            this.edUser.Location = new System.Drawing.Point(88, 16);
            this.edUser.Name = "edUser";
            this.edUser.Size = new System.Drawing.Size(124, 21);
            this.edUser.TabIndex = 0;
            this.edUser.Text = "";
            // 
            // lbUser
            // 
            this.lbUser.AutoSize = true;
            this.lbUser.Location = new System.Drawing.Point(8, 20);
            this.lbUser.Name = "lbUser";
            this.lbUser.Size = new System.Drawing.Size(27, 14);
            this.lbUser.TabIndex = 0;
            // 
            // btConnect
            // 
            this.btConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btConnect.Location = new System.Drawing.Point(43, 168);
            this.btConnect.Name = "btConnect";
            this.btConnect.Size = new System.Drawing.Size(75, 25);
            this.btConnect.TabIndex = 1;
            this.btConnect.Click += new System.EventHandler(this.btConnect_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(123, 168);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 2;
            // 
            // MySqlConnectForm
            // 
            this.AcceptButton = this.btConnect;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(239, 199);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.groupBox,
            this.btCancel,
            this.btConnect});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MySqlConnectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Closed += new System.EventHandler(this.MySqlConnectForm_Closed);
            this.groupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.edPort.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        void InitializeResources()
        {
            lbDatabase.Text = MySqlRes.MySqlConnectForm_lbDatabaseText;
            lbPort.Text = MySqlRes.MySqlConnectForm_lbPortText;
            lbHost.Text = MySqlRes.MySqlConnectForm_lbHostText;
            lbPassword.Text = MySqlRes.MySqlConnectForm_lbPasswordText;
            lbUser.Text = MySqlRes.MySqlConnectForm_lbUserText;
            btConnect.Text = MySqlRes.MySqlConnectForm_btConnectText;
            btCancel.Text = MySqlRes.MySqlConnectForm_btCancelText;
            this.Text = MySqlRes.MySqlConnectForm_Text;
        }

        #region Private methods

        private void btConnect_Click(object sender, EventArgs e)
        {
            ServiceManager.Wait.Start();
            try
            {

                if (fConnectionString.UserId != edUser.Text)
                    fConnectionString.UserId = edUser.Text;

                if (fConnectionString.Password != edPassword.Text)
                    fConnectionString.Password = edPassword.Text;

                if (fConnectionString.Host != edHost.Text)
                    fConnectionString.Host = edHost.Text;

                // Convert.ToInt32 throws on empty or non-numeric text, which reaches the general
                // catch. Port 3306, the designer's default value, is removed from the string
                // rather than written. For example, 3306 drops the Port key, while 3307 writes
                // Port=3307.
                int port = Convert.ToInt32(edPort.Text);
                if (fConnectionString.Port != port)
                    if (port == 3306)
                        fConnectionString.Remove("Port");
                    else
                        fConnectionString.Port = port;

                if (fConnectionString.Database != edDatabase.Text)
                    fConnectionString.Database = edDatabase.Text;


                // The display string is set before InternalOpen runs. If InternalOpen throws, the
                // new string stays in place until the form closes and restores the old one.
                IDataConnection conn = Support.DataConnection;
                conn.DisplayConnectionString = fConnectionString.ConnectionString;

                Support.InternalOpen();
                DialogResult = DialogResult.OK;
            }
            catch (InvalidOperationException)
            {
                // This warning does not count toward the retry limit.
                ServiceManager.Messages.ShowWarning(null, SR.ConnectionEditorForm_EmptyConnectionString);
            }
            catch (MySqlException ex)
            {
                ProcessConnectionErrorFeedback(ex);
                ServiceManager.Messages.ShowError(this, ex);
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException that wraps a MySqlException still counts as a retry and
                // moves focus.
                if (ex.InnerException is MySqlException)
                    ProcessConnectionErrorFeedback((MySqlException)ex.InnerException);
                ServiceManager.Messages.ShowError(this, ex);
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(this, ex);
            }
            finally
            {
                // The wait indicator is stopped on every path, including success.
                ServiceManager.Wait.Stop();
            }
        }

        private void MySqlConnectForm_Closed(object sender, EventArgs e)
        {
            // The old string is restored on any close that is not OK: the Cancel button, Escape,
            // the window close box or an exhausted retry limit. This undoes whatever a failed
            // Connect wrote.
            if (DialogResult != DialogResult.OK)
            {
                IDataConnection conn = Support.DataConnection;
                conn.DisplayConnectionString = OldConnectionString;
            }
        }

        #endregion

        #region IDataConnectionPromptDialog Members

        public DialogResult ShowDialog(IDataConnectionSupport connectionSupport)
        {
            // The original string is kept before the builder parses it, so closing without OK can
            // undo any later edits.
            OldConnectionString = connectionSupport.ConnectionString;
            Support = connectionSupport;
            fConnectionString.ConnectionString = OldConnectionString;
            edUser.Text = fConnectionString.UserId;
            edHost.Text = fConnectionString.Host;
            edPort.Text = (fConnectionString.Port).ToString();
            edDatabase.Text = fConnectionString.Database;
            return ShowDialog();
        }
        #endregion
    }
}
