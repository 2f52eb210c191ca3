/*
 * Hosts a MySqlVariablesControl under a DevExpress toolbar, so the user can switch between system
 * and status server variables, refresh them, group them by category and export them. A connection
 * arrives through the ConnectionSupport setter, either from the constructor or from the host. The
 * setter moves the LoginChange subscription to the new connection's security object and passes the
 * connection on to the hosted control. A deferred Connect runs on window activation or on a login
 * change. UpdateEnabled recomputes the toolbar state after each of these steps, and Dispose
 * detaches the window and login handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlHealthControl : ToolWindowControl, IConnectable, IClipboardUser
	{
        private DevExpress.XtraBars.Bar toolBar;
        private DevExpress.XtraBars.BarButtonItem btRefresh;
        private DevExpress.XtraBars.BarCheckItem btGroupByCategory;
        private DevExpress.XtraBars.BarButtonItem btExport;
        private DevExpress.XtraBars.BarButtonItem btStatus;
        private DevExpress.XtraBars.BarButtonItem btSystem;

        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private JallaRel.DbTools.MySql.MySqlVariablesControl variables;

        /// <summary>
        /// One-shot flag set through ConnectOnActivate and cleared by Windows_WindowActivated after
        /// it calls Connect, so one setting leads to at most one connect on activation.
        /// </summary>
        private bool allowConnecting = false;
        private JallaRel.DbTools.IDataConnectionSupport connectionSupport;
        /// <summary>
        /// Kept in a field so the same delegate instance is added to and removed from LoginChange.
        /// </summary>
        private EventHandler securityHierarchy_OnLoginChange;

		public MySqlHealthControl()
		{
			InitializeComponent();	
			ApplyLanguage();

            // HelpKeyword mirrors the hosted control's and is copied again whenever the variables
            // type changes.
            HelpKeyword = variables.HelpKeyword;
            JallaRel.DbTools.ServiceManager.Windows.WindowActivated += 
                new WindowEventHandler(Windows_WindowActivated);

            // The current connection is adopted only when its Provider GUID matches this
            // control's; otherwise the connection buttons stay disabled until ConnectionSupport is
            // set.
            JallaRel.DbTools.IDataConnection connection = JallaRel.DbTools.ServiceManager.Connections.CurrentConnection;
            if (connection != null && connection.Provider == this.Provider)
                this.ConnectionSupport = connection.ConnectionSupport;

            securityHierarchy_OnLoginChange = 
                new EventHandler(this.SecurityHierarchy_OnLoginChange);

            barManager.Images = JallaRel.DbTools.ServiceManager.ImageRepository.Images;

            btRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);
            btExport.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1004);
            btGroupByCategory.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(8008);

            btSystem.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1712);
            // Status and System share one image and differ only by their captions.
            btStatus.ImageIndex = btSystem.ImageIndex;

            VisualStyle style = ServiceManager.Windows.Style;

            barAndDockingController.PaintStyleName = JallaRel.DbTools.Utils.WinUtils.GetDevExpressStyle(style);
            barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
            barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

            // In IDE style the helper lays out the hosted control, and Office2007 fills the client
            // area; any other style keeps the anchoring set in InitializeComponent.
            if (style == VisualStyle.IDE)
                MiscUtils.SetToolWindowControlLayout(this, this.variables);
            else if (style == VisualStyle.Office2007)
                variables.Dock = DockStyle.Fill;

            variables.SetBarManager(barManager);

            UpdateEnabled();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // A new delegate instance still removes the earlier handler, because delegate
                // equality compares target and method.
                JallaRel.DbTools.ServiceManager.Windows.WindowActivated -= 
                    new WindowEventHandler(Windows_WindowActivated);

                // The cast requires the connection to be a DataConnectionSupport, the same type
                // the setter assumes when subscribing.
                if (connectionSupport != null)
                    ((DataConnectionSupport)connectionSupport).SecurityHierarchy.SecurityObject.LoginChange -=
                        securityHierarchy_OnLoginChange;

                if (this.barManager != null)
                {
                    barManager.Dispose();
                    barManager = null;
				}

                if (this.components != null)
                {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private void Connect()
        {
            // Only hands the current connection, possibly null, to the hosted control and
            // refreshes the buttons.
            this.variables.ConnectionSupport = this.connectionSupport;
            this.UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            // System, Status, Refresh and Group need a connection; Export depends only on whether
            // the hosted control has data.
            btSystem.Enabled = 
            btStatus.Enabled =
            btRefresh.Enabled =
            btGroupByCategory.Enabled = (this.connectionSupport != null);

            btExport.Enabled = this.variables.HasData;
        }
        
        #region IConnectable Members
        public bool AllowChangeConnection
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The getter reads the hosted control's flag while the setter updates both it and the
        /// local one-shot flag.
        /// </summary>
        public bool ConnectOnActivate
        {
            get
            {
                return this.variables.AllowConnecting;
            }
            set
            {
                this.allowConnecting = value;
                this.variables.AllowConnecting = value;
            }
        }

        public void OnClosing()
        {
            this.variables.Save();
        }

        public IDataConnectionSupport ConnectionSupport
        {
            get
            {
                return this.connectionSupport;
            }
            set
            {
                // Comparing as object forces a reference check; assigning the same connection
                // skips resubscription and only reruns UpdateEnabled.
                if ((object)this.connectionSupport != (object)value)
                {
                    if (connectionSupport != null)
                        ((DataConnectionSupport)connectionSupport).SecurityHierarchy.SecurityObject.LoginChange -=
                            securityHierarchy_OnLoginChange;

                    this.connectionSupport = value;

                    if (connectionSupport != null)
                        ((DataConnectionSupport)connectionSupport).SecurityHierarchy.SecurityObject.LoginChange +=
                            securityHierarchy_OnLoginChange;

                    // Connecting right away is allowed only when the control is visible and can
                    // take focus; otherwise activation decides later.
                    variables.AllowConnecting = (Visible && CanFocus);
                    this.variables.ConnectionSupport = value;
                }

                UpdateEnabled();
            }
        }

        public Guid Provider
        {
            get
            {
                // The GUID of the provider module's runtime type identifies MySQL connections; the
                // constructor compares it with the current connection's Provider.
                return MySqlProviderModule.Instance.GetType().GUID;
            }
        }

        /// <summary>
        /// When the connection is being deleted, the hosted control saves its state first, as on
        /// closing.
        /// </summary>
        public void OnConnectionChanging(bool deleting)
        {
            if (deleting)
                OnClosing();
        }

        #endregion

        #region IClipboardUser Members
        public bool CanCopy
        {
            get
            {
                // Copy is offered only while the hosted control has focus and reports something to
                // copy.
                return this.ActiveControl == this.variables && this.variables.CanCopy;
            }
        }

        public void Copy()
        {
            this.variables.Copy();
        }

        public bool CanPaste
        {
            get
            {
                return false;
            }
        }

        public void Cut()
        {
        }

        public bool CanCut
        {
            get
            {
                return false;
            }
        }

        public void Paste()
        {
        }
        #endregion

        #region InitializeComponent
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the toolbar with the System and Status check buttons first and a group break
        /// before Refresh. System starts pressed and Export starts disabled until data is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.variables = new MySqlVariablesControl();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.toolBar = new DevExpress.XtraBars.Bar();
            this.btRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.btExport = new DevExpress.XtraBars.BarButtonItem();
            this.btGroupByCategory = new DevExpress.XtraBars.BarCheckItem();
            this.btSystem = new DevExpress.XtraBars.BarButtonItem();
            this.btStatus = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControl1);
            this.barManager.DockControls.Add(this.barDockControl2);
            this.barManager.DockControls.Add(this.barDockControl3);
            this.barManager.DockControls.Add(this.barDockControl4);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btSystem,
            this.btStatus,
            this.btRefresh,
            this.btGroupByCategory,
            this.btExport});
            this.barManager.MaxItemId = 4;
            this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
            // 
            // toolBar
            // 
            this.toolBar.BarName = "toolBar";
            this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.toolBar.DockCol = 0;
            this.toolBar.DockRow = 0;
            this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btSystem),
            new DevExpress.XtraBars.LinkPersistInfo(this.btStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRefresh, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btGroupByCategory),
            new DevExpress.XtraBars.LinkPersistInfo(this.btExport)});
            this.toolBar.OptionsBar.AllowQuickCustomization = false;
            this.toolBar.OptionsBar.DisableClose = true;
            this.toolBar.OptionsBar.DisableCustomization = true;
            this.toolBar.OptionsBar.DrawDragBorder = false;
            this.toolBar.OptionsBar.UseWholeRow = true;
            // 
            // btRefresh
            // 
            this.btRefresh.Id = 2;
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
            // 
            // btExport
            // 
            this.btExport.Id = 4;
            this.btExport.Name = "btExport";
            this.btExport.Enabled = false;
            this.btExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btExport_ItemClick);
            // 
            // btGroupByCategory
            // 
            this.btGroupByCategory.Id = 3;
            this.btGroupByCategory.Name = "btGroupByCategory";
            this.btGroupByCategory.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.btGroupByCategory_CheckedChanged);
            // 
            // btSystem
            // 
            this.btSystem.Id = 0;
            this.btSystem.Name = "btSystem";
            this.btSystem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btSystem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btSystem.Down = true;
            this.btSystem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSystem_ItemClick);
            // 
            // btStatus
            // 
            this.btStatus.Id = 1;
            this.btStatus.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btStatus.Name = "btStatus";
            this.btStatus.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.btStatus.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStatus_ItemClick);
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PaintStyleName = "Office2003";
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            this.barAndDockingController.PropertiesBar.ScaleIcons = false;
            // 
            // variables
            // 
            this.variables.Name = "variables";
            this.variables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
            // 
            // MySqlHealthControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ClientSize = new System.Drawing.Size(536, 565);
            this.Name = "MySqlHealthControl";
            this.Controls.Add(this.barDockControl3);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl2);
            this.Controls.Add(this.barDockControl1);
            this.Controls.Add(this.variables);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region Apply Language
		/// <summary>
		/// Captions and hints come from the MySqlRes resources, so the toolbar text follows the
		/// resource culture.
		/// </summary>
		private void ApplyLanguage()
		{
            btSystem.Caption = MySqlRes.MySqlHealthControl_btSystemCaption;
            btStatus.Caption = MySqlRes.MySqlHealthControl_btStatusCaption;
            toolBar.Text = MySqlRes.MySqlHealthControl_toolBarText;
            this.btRefresh.Hint = MySqlRes.MySqlHealthControl_btRefreshHint;
            this.btGroupByCategory.Hint = MySqlRes.MySqlHealthControl_btGroupByCategoryHint;
            this.btExport.Hint = MySqlRes.MySqlHealthControl_btExportHint;
		}
		#endregion

        #region Events
        private void Windows_WindowActivated(IWindow window)
        {
            // Connects only when this control's own window is activated, the one-shot flag and the
            // hosted control's flag are both set, and nothing is loaded yet.
            if (window == this.Window && allowConnecting &&
                variables.AllowConnecting && !variables.HasData)
            {
                allowConnecting = false;
                Connect();
            }
        }

        /// <summary>
        /// A login change on the current connection reconnects the hosted control.
        /// </summary>
        private void SecurityHierarchy_OnLoginChange(object sender, EventArgs args)
        {
            Connect();
        }

        private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // After a refresh the Export button follows whether the hosted control now has data.
            variables.RefreshVars(true);
            btExport.Enabled = this.variables.HasData;
        }

        private void btExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            variables.Export();
        }

        private void btGroupByCategory_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            variables.GroupByCategory = btGroupByCategory.Checked;
        }

        private void btSystem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Both buttons are set before the type check, so clicking an already pressed System
            // button leaves it pressed.
            btSystem.Down = true;
            btStatus.Down = false;

            if (variables.VariablesType != ServerVariablesType.System)
            {
                variables.VariablesType = ServerVariablesType.System;

                this.HelpKeyword = variables.HelpKeyword;
                variables.RefreshVars(true, false);
            }
        }

        private void btStatus_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Post is called on the hosted control before the variables type is switched to
            // Status.
            if (variables.VariablesType != ServerVariablesType.Status)
            {
                // Clicking a check button toggles it, so the states are forced explicitly; the
                // else branch keeps Status pressed when it is already selected.
                this.btStatus.Down = false;
                variables.Post();

                variables.VariablesType = ServerVariablesType.Status;

                this.btStatus.Down = true;
                this.btSystem.Down = false;

                this.HelpKeyword = variables.HelpKeyword;
                variables.RefreshVars(true, false);
            }
            else
                this.btStatus.Down = true;
        }
        #endregion
    }
}
