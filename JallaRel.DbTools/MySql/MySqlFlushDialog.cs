/*
 * Builds a dialog of checkboxes that turns the user's choices into a batch of MySQL FLUSH
 * statements and runs it on the current connection. The constructor refuses to build unless a
 * current connection exists and its provider matches the MySQL module's type GUID. The nine object
 * checkboxes share one CheckedChanged handler, which keeps OK enabled only while one of them is
 * checked. OK builds the batch, logs it, executes it and only then closes with OK. A small
 * constants class also holds image indices for the service manager image strip that the provider
 * module registers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using System.Text;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlFlushDialog : SizeableDialog
    {
        #region Form Elements
        private CheckBox chkLogs;
        private CheckBox chkPrivileges;
        private CheckBox chkTables;
        private CheckBox chkDes;
        private CheckBox chkHosts;
        private CheckBox chkStatus;
        private CheckBox chkTablesWithRead;
        private CheckBox chkQueryCache;
        private CheckBox chkUserResources;
        /// <summary>
        /// This box is a modifier rather than an object to flush. It has no CheckedChanged handler
        /// and SetCheckBoxChanged skips it, so checking it alone never enables OK.
        /// </summary>
        private CheckBox chkNoBinaryLog;
        private Button btOk;
        private Button btCancel;
        private Label lbUnlock;
        private Label lbObjectsToFlush;
        /// <summary>
        /// Both pane labels are 2 pixels high with a single border, so they draw as horizontal
        /// separator lines above and below the object checkboxes.
        /// </summary>
        private Label lbPane1;
        private Label lbPane2;
        /// <summary>
        /// Nothing here assigns a container, so this stays null unless set elsewhere. Dispose
        /// checks it for null before disposing.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
		
		#region Constructors
		/// <summary>
		/// The dialog can only be built against an open MySQL current connection. The provider is
		/// compared with this module's type GUID, and any other provider throws before a control is
		/// created.
		/// </summary>
		public MySqlFlushDialog()
		{
            if (ServiceManager.Connections.CurrentConnection == null)
                throw new DbToolsException(SR.NoConnection);

            if (ServiceManager.Connections.CurrentConnection.Provider != MySqlProviderModule.Instance.GetType().GUID)
                throw new DbToolsException(SR.OperationNotSupportedForCurrentProvider);

            InitializeComponent();
            // InitializeStrings must run after InitializeComponent, because it sets Text on
            // controls that only exist once InitializeComponent has created them.
            InitializeStrings();
            HelpKeyword = HelpKeywords.FlushDialog;
        }
        #endregion

        #region Destructor
        /// <summary>
        /// The designer container is released only on an explicit dispose. The base form is
        /// disposed in both cases.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion
		
		#region Private Methods
		private void FlushConnection()
		{
			// The batch starts with a newline, so the text sent to the server always begins with a
			// line break ahead of the first FLUSH.
			StringBuilder sbFlush = new StringBuilder(Environment.NewLine);
            // Every checked item is written as its own FLUSH statement, each ending in ";" and a
            // newline. When the binary-log box is set, NO_WRITE_TO_BINLOG goes into every
            // statement. With only tables and logs checked the batch reads "FLUSH TABLES;" and
            // then "FLUSH LOGS;" on separate lines.
            string sFlush = "FLUSH " + (chkNoBinaryLog.Checked ? "NO_WRITE_TO_BINLOG " : String.Empty) + "{0};" + Environment.NewLine;

            if (chkTables.Checked)
                sbFlush.AppendFormat(sFlush, "TABLES");
			if (chkLogs.Checked)
				sbFlush.AppendFormat(sFlush, "LOGS");
			if (chkPrivileges.Checked)
				sbFlush.AppendFormat(sFlush, "PRIVILEGES");
			if (chkDes.Checked)
				sbFlush.AppendFormat(sFlush, "DES_KEY_FILE");
			if (chkHosts.Checked)
				sbFlush.AppendFormat(sFlush, "HOSTS");
			if (chkStatus.Checked)
				sbFlush.AppendFormat(sFlush, "STATUS");
			if (chkQueryCache.Checked)
				sbFlush.AppendFormat(sFlush, "QUERY CACHE");
			if (chkUserResources.Checked)
				sbFlush.AppendFormat(sFlush, "USER_RESOURCES");
			// This item is appended last, so the read lock it takes comes after every other flush
			// in the same batch.
			if (chkTablesWithRead.Checked)
				sbFlush.AppendFormat(sFlush, "TABLES WITH READ LOCK");
	
			// The wait indicator is stopped in the finally block, so it still clears when opening
			// the connection or running the batch throws.
			ServiceManager.Wait.Start();
			try 
			{
				ServiceManager.Connections.CurrentConnection.Open();
				// The log entry gets the trimmed text, while the server gets the untrimmed batch
				// with its leading newline.
				ServiceManager.Output.OutputString("SQL Log", sbFlush.ToString().TrimEnd(), true);
			    ServiceManager.Connections.CurrentConnection.ConnectionSupport.ExecuteNonQuery(sbFlush.ToString());
			}
			finally 
			{
				ServiceManager.Wait.Stop();
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// chkLogs is checked before its handler is attached, so no handler runs during setup. OK
		/// starts enabled, which matches that one checked box. The tab order runs down the left
		/// column (0 to 4), then the right column (5 to 8), then the binary-log box, OK and Cancel.
		/// </summary>
		private void InitializeComponent()
		{
            this.chkLogs			= new CheckBox();
            this.chkPrivileges		= new CheckBox();
            this.chkTables			= new CheckBox();
            this.chkDes				= new CheckBox();
            this.chkHosts			= new CheckBox();
            this.chkStatus			= new CheckBox();
            this.chkTablesWithRead	= new CheckBox();
            this.chkQueryCache		= new CheckBox();
            this.chkUserResources	= new CheckBox();
            this.chkNoBinaryLog		= new CheckBox();
            this.btOk				= new Button();
            this.btCancel			= new Button();
            this.lbUnlock			= new Label();
            this.lbObjectsToFlush	= new Label();
            this.lbPane1			= new Label();
            this.lbPane2			= new Label();
            this.SuspendLayout();
			this.AcceptButton		= this.btOk;
			this.AutoScaleBaseSize	= new System.Drawing.Size(5, 14);
			this.CancelButton		= this.btCancel;
			this.ClientSize			= new System.Drawing.Size(378, 263);
			this.Controls.AddRange(new Control[] {
													 this.lbObjectsToFlush,	this.lbPane2, this.lbPane1, this.lbUnlock, this.btCancel, this.btOk,
													 this.chkNoBinaryLog, this.chkLogs, this.chkUserResources,
													 this.chkPrivileges, this.chkDes, this.chkHosts, this.chkTables,
													 this.chkStatus, this.chkTablesWithRead, this.chkQueryCache });
			this.FormBorderStyle	= System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox		= false;
            this.MinimizeBox		= false;
            this.HelpButton			= true;
			this.Name				= "MySqlFlushDialog";
			this.chkLogs.Checked	= true;
            this.chkLogs.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkLogs.FlatStyle	= System.Windows.Forms.FlatStyle.Flat;
			this.chkLogs.Location	= new System.Drawing.Point(32, 64);
			this.chkLogs.Name		= "chkLogs";
			this.chkLogs.Size		= new System.Drawing.Size(128, 16);
			this.chkLogs.TabIndex	= 1;
			this.chkLogs.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkPrivileges.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkPrivileges.Location = new System.Drawing.Point(32, 112);
			this.chkPrivileges.Name = "chkPrivileges";
			this.chkPrivileges.Size = new System.Drawing.Size(128, 16);
			this.chkPrivileges.TabIndex = 3;
			this.chkPrivileges.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkTables.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkTables.Location = new System.Drawing.Point(32, 40);
			this.chkTables.Name = "chkTables";
			this.chkTables.TabIndex = 0;
			this.chkTables.Size = new System.Drawing.Size(128, 16);
			this.chkTables.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkDes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDes.Location = new System.Drawing.Point(184, 64);
			this.chkDes.Name = "chkDes";
			this.chkDes.Size = new System.Drawing.Size(176, 16);
			this.chkDes.TabIndex = 6;
			this.chkDes.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkHosts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkHosts.Location = new System.Drawing.Point(184, 112);
			this.chkHosts.Name = "chkHosts";
			this.chkHosts.Size = new System.Drawing.Size(176, 16);
			this.chkHosts.TabIndex = 8;
			this.chkHosts.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkStatus.Location = new System.Drawing.Point(32, 88);
			this.chkStatus.Name = "chkStatus";
			this.chkStatus.Size = new System.Drawing.Size(128, 16);
			this.chkStatus.TabIndex = 2;
			this.chkStatus.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkTablesWithRead.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkTablesWithRead.Location = new System.Drawing.Point(32, 136);
			this.chkTablesWithRead.Name = "chkTablesWithRead";
			this.chkTablesWithRead.Size = new System.Drawing.Size(250, 16);
			this.chkTablesWithRead.TabIndex = 4;
			this.chkTablesWithRead.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkQueryCache.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkQueryCache.Location = new System.Drawing.Point(184, 40);
			this.chkQueryCache.Name = "chkQueryCache";
			this.chkQueryCache.Size = new System.Drawing.Size(176, 16);
			this.chkQueryCache.TabIndex = 5;
			this.chkQueryCache.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkUserResources.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkUserResources.Location = new System.Drawing.Point(184, 88);
			this.chkUserResources.Name = "chkUserResources";
			this.chkUserResources.Size = new System.Drawing.Size(176, 16);
			this.chkUserResources.TabIndex = 7;
			this.chkUserResources.CheckedChanged += new System.EventHandler(this.SetCheckBoxChanged);
			this.chkNoBinaryLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkNoBinaryLog.Location = new System.Drawing.Point(32, 200);
			this.chkNoBinaryLog.Name = "chkNoBinaryLog";
			this.chkNoBinaryLog.Size = new System.Drawing.Size(176, 16);
			this.chkNoBinaryLog.TabIndex = 9;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btOk.Location = new System.Drawing.Point(208, 232);
			this.btOk.Name = "btOk";
			this.btOk.TabIndex = 10;
			this.btOk.Click += new System.EventHandler(this.OkClick);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btCancel.Location = new System.Drawing.Point(296, 232);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 11;
			this.lbUnlock.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lbUnlock.Location = new System.Drawing.Point(48, 152);
			this.lbUnlock.Name = "lbUnlock";
			this.lbUnlock.AutoSize = true;
			this.lbUnlock.TabIndex = 14;
			this.lbPane1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbPane1.Location = new System.Drawing.Point(16, 24);
			this.lbPane1.Name = "lbPane1";
			this.lbPane1.Size = new System.Drawing.Size(344, 2);
			this.lbPane1.TabIndex = 13;
			this.lbPane2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbPane2.Location = new System.Drawing.Point(16, 184);
			this.lbPane2.Name = "lbPane2";
			this.lbPane2.Size = new System.Drawing.Size(344, 2);
			this.lbPane2.TabIndex = 15;
			this.lbObjectsToFlush.AutoSize = true;
			this.lbObjectsToFlush.Location = new System.Drawing.Point(16, 16);
			this.lbObjectsToFlush.Name = "lbObjectsToFlush";
			this.lbObjectsToFlush.Size = new System.Drawing.Size(87, 17);
			this.lbObjectsToFlush.TabIndex = 12;
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Method to set strings of form items.
		/// </summary>
		private void InitializeStrings()
		{
			// The checkbox texts come from resources. SetCheckBoxChanged identifies the binary-log
			// box by its text, so its resource text must differ from every object box's text, or
			// that object box would be ignored.
			this.chkLogs.Text		= MySqlRes.MySqlFlushDialog_chkLogsText;
			this.chkPrivileges.Text = MySqlRes.MySqlFlushDialog_chkPrivilegesText;
			this.chkTables.Text		= MySqlRes.MySqlFlushDialog_chkTablesText;
			this.chkDes.Text		= MySqlRes.MySqlFlushDialog_chkDesText;
			this.chkHosts.Text		= MySqlRes.MySqlFlushDialog_chkHostsText;
			this.chkStatus.Text		= MySqlRes.MySqlFlushDialog_chkStatusText;
			this.chkTablesWithRead.Text = MySqlRes.MySqlFlushDialog_chkTablesWithReadText;
			this.chkQueryCache.Text = MySqlRes.MySqlFlushDialog_chkQueryCacheText;
			this.chkUserResources.Text = MySqlRes.MySqlFlushDialog_chkUserResourcesText;
			this.chkNoBinaryLog.Text = MySqlRes.MySqlFlushDialog_chkNoBinaryLogText;
			this.btOk.Text			= MySqlRes.MySqlFlushDialog_btOkText;
			this.btCancel.Text		= MySqlRes.MySqlFlushDialog_btCancelText;
			this.lbUnlock.Text		= MySqlRes.MySqlFlushDialog_lbUnlockText;
			this.lbObjectsToFlush.Text = MySqlRes.MySqlFlushDialog_lbObjectsToFlushText;
			this.Text				= MySqlRes.MySqlFlushDialog_Text;
		}
		#endregion

		#region Event Handlers
		private void OkClick(object sender, EventArgs e)
		{			
			FlushConnection();
			
			// DialogResult is set only after FlushConnection returns, so a failed flush leaves the
			// dialog open instead of closing it as OK.
			this.DialogResult = DialogResult.OK;
		}
		
		/// <summary>
		/// OK is enabled while at least one object checkbox is checked. The binary-log checkbox is
		/// told apart by its text rather than by reference, and it has no handler of its own.
		/// </summary>
		private void SetCheckBoxChanged(object sender, System.EventArgs e)
		{
			// All sixteen child controls are scanned, and labels and buttons fail the CheckBox
			// test. If only the binary-log box is checked, nothing matches and the loop ends
			// without enabling OK.
			foreach (Control ctrl in Controls)
			{
                if (ctrl is CheckBox && ctrl.Text != this.chkNoBinaryLog.Text && (ctrl as CheckBox).Checked)
				{
					btOk.Enabled = true;
					return;
				}
			}
			
			// Nothing to flush is checked here, so OK stays disabled and an empty batch cannot be
			// sent.
			btOk.Enabled = false;
		}
		#endregion
    }
	

	#region MySqlImages Class
	/// <summary>
	/// Image indices for the service manager strip are the strip number times 100, plus an offset.
	/// For example, ServiceRun is 80 * 100 + 2 = 8002.
	/// </summary>
	internal class MySqlImages
	{
		/// <summary>
		/// Each image below is 80 * 100 plus its offset. For example, ServerVariables is 8007 and
		/// ServiceStart is 8009.
		/// </summary>
		public const int ServiceManagerStrip  = 80;
		public const int Service              = ServiceManagerStrip * 100;
		public const int ServiceProperty      = ServiceManagerStrip * 100 + 1;
		public const int ServiceRun           = ServiceManagerStrip * 100 + 2;
		public const int ServiceStop          = ServiceManagerStrip * 100 + 3;
		public const int ServicePause         = ServiceManagerStrip * 100 + 4;
		public const int ServiceAdd           = ServiceManagerStrip * 100 + 5;
		public const int ServiceRestart       = ServiceManagerStrip * 100 + 6;
		public const int ServerVariables      = ServiceManagerStrip * 100 + 7;
		public const int GroupVariables       = ServiceManagerStrip * 100 + 8;
		public const int ServiceStart         = ServiceManagerStrip * 100 + 9;
	}
	#endregion
}
