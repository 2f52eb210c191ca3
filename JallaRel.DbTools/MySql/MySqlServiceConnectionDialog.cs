/*
 * Lets the user pick MySQL services or the connections that belong to one service, in one of two
 * modes chosen by the Show overload. In connection mode the dialog lists valid MySQL connections,
 * checks those already chosen and disables those owned by other services. In explorer mode a
 * worker thread enumerates the Windows services on a host typed or picked in an MRU combo, and
 * posts its results back through BeginInvoke on a shared marshal control. Results from any thread
 * other than the latest search are ignored. When the dialog closes with OK, the caller's list is
 * refilled with the selected services or the checked connections.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.ServiceProcess;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlServiceConnectionDialog: SizeableDialog
	{	
		/// <summary>
		/// Connection mode for one service. Setup(false) hides the service list and host combo, and
		/// the hidden btGetServices is what Activated, Closed, btCancel_Click and
		/// SaveRegistryAdditionalInfo test to tell the modes apart. chosen supplies the pre-checked
		/// items and is cleared and refilled on close.
		/// </summary>
		public static DialogResult Show(IList chosen, IWin32Window owner, MySqlServiceInfo info, IList allServices)
		{
			MySqlServiceConnectionDialog dialog = new MySqlServiceConnectionDialog();
			dialog.Setup(false);
			dialog.services = allServices;
			dialog.endInfo = info;
			dialog.edService.Text = info.ToString();
			dialog.btGetServices.Visible = false;
			dialog.lbHost.Text = MySqlSR.ServiceHostText;
			dialog.lbServices.Text = MySqlSR.ServiceServicesText;
			dialog.Text = MySqlSR.ServiceText;
			dialog.chkShowAll.Visible = false;
			dialog.chosenList = chosen;
			return dialog.ShowDialog(owner); 
		}
		
		/// <summary>
		/// Explorer mode. Host history is loaded before ShowDialog and saved after it returns,
		/// whatever the result; chosen receives the selected MySqlServiceInfo objects only on OK.
		/// </summary>
		public static DialogResult Show(IList chosen, IWin32Window owner, 
			System.Drawing.Image[] images)
		{
			MySqlServiceConnectionDialog dialog = new MySqlServiceConnectionDialog();
			dialog.Setup(true);
			dialog.services = new ArrayList();
			dialog.lbxServices.Images = images;
			dialog.chosenList = chosen;
			dialog.InitCbHost();
			DialogResult result = dialog.ShowDialog(owner); 
			dialog.SaveCbHost();
			return result;
		}
			
		#region Ctor && Fields
		
			/// <summary>
			/// Required designer variable.
			/// </summary>
			private System.ComponentModel.Container components = null;
			private ServiceListBox lbxServices;
			private CheckedListBoxControl lbxConnections;
			private TextBox edService;
			private Button btCancel;
			private Button btOk;
			private Button btHelp;
			private Label lbServices;
			private Label lbHost;
			private Button btGetServices;
			private MRUEdit cbHost;
			/// <summary>
			/// True until the first Activated, so the lists are filled once even though Activated
			/// fires each time the form regains focus.
			/// </summary>
			private bool isFillingConnections = true;
			private IList chosenList;        				
			private MySqlServiceInfo endInfo;
			private CheckBox chkShowAll;
			/// <summary>
			/// Copy of the host text taken on the UI thread, so the worker never reads the combo.
			/// </summary>
			private string lastHost;
			private bool notify = false;
			/// <summary>
			/// The latest search. The Marshal handlers drop results, errors and completion from any
			/// other thread, so a new search supersedes an older one without stopping it.
			/// </summary>
			private Thread lastThread;
			/// <summary>
			/// Name given only to user-started searches; MarshalThreadExceptions reports errors
			/// only for them, so the automatic first search fails silently.
			/// </summary>
			private const string ERRORS_SERVICE = "ShowErrors";
			/// <summary>
			/// Maps a worker thread to its result list; written by the worker, read in
			/// MarshalThreadNotify and cleared in MarshalThreadFinished.
			/// </summary>
			private Hashtable temp = new Hashtable();
			private ThreadEndHandler notifyFinished;
			private ThreadEndHandler notifyAdd;
			private ThreadExceptionHandler notifyExceptions;
			/// <summary>
			/// The caller's list in connection mode; in explorer mode it is refilled by each
			/// search.
			/// </summary>
			private IList services;
	
	
			private MySqlServiceConnectionDialog()
			{	
				InitializeComponent();
				Localize();
				LayoutInfo = LayoutInfo.RestoreSizeAndPlacement;
				this.notifyFinished = new ThreadEndHandler(MarshalThreadFinished);
				this.notifyAdd = new ThreadEndHandler(MarshalThreadNotify);
				this.notifyExceptions = new ThreadExceptionHandler(MarshalThreadExceptions);
			}	
		
		#endregion
	
		#region Dispose
		
			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose( bool disposing )
			{
				if( disposing && (components != null) )
				{
					components.Dispose();
				}
				base.Dispose( disposing );
			}
		
		#endregion
	
		#region ProcessDialogKey
		
			/// <summary>
			/// Enter in the host combo or its inner text box would trigger the accept button and
			/// close the dialog. Clearing AcceptButton around the base call lets the key reach
			/// cbHost_Properties_KeyPress, which starts a search instead; it is then restored.
			/// </summary>
			protected override bool ProcessDialogKey(Keys keyData)
			{
				if (keyData == Keys.Enter)
				{
					if (ActiveControl == cbHost || ActiveControl is TextBoxMaskBox)
					{
						this.AcceptButton = null;
						bool res = base.ProcessDialogKey(keyData);
						this.AcceptButton = btOk;
						return res;
					}
				}
				return base.ProcessDialogKey(keyData);
			}
		
		#endregion
		#region Registry
		
			/// <summary>
			/// Written only in explorer mode. The flag is stored as bool.ToString(), which
			/// LoadRegistryAdditionalInfo compares with "True".
			/// </summary>
			protected override void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
			{	
				if (key == null) return;
		
				if (btGetServices.Visible)
				{
					key.SetValue("Last Host",cbHost.Text);
					key.SetValue("ShowAllObjects", chkShowAll.Checked.ToString());
				}
			}
			
			protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
			{
				if (key == null) return;
	
				// A missing "ShowAllObjects" value casts to null and leaves the box unchecked.
				cbHost.EditValue = key.GetValue("Last Host","");			
				chkShowAll.Checked = (string)key.GetValue("ShowAllObjects") == "True";												
			}
		
		#endregion
		#region Handlers
		
			private void Setup(bool isExplorerList)
			{
				lbxServices.Visible = lbxServices.Enabled = cbHost.Visible = isExplorerList;
				lbxConnections.Visible = lbxConnections.Enabled = edService.Visible = !isExplorerList;

				// Both branches give the same keyword.
				HelpKeyword = isExplorerList ? HelpKeywords.ServiceAddDialog : HelpKeywords.ServiceAddDialog;		

				if (isExplorerList)
				{
					SelectFirstService();
					return;
				}

				btOk.Text = SR.OkButton;
			}
			
			/// <summary>
			/// Loads up to MaxItemCount (20) hosts from "MRU Lists\" under the product key. A
			/// missing key leaves the combo empty; errors are traced, not thrown, and the key is
			/// closed in finally.
			/// </summary>
			private void InitCbHost()
			{
				string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
				Microsoft.Win32.RegistryKey key = null;
				try
				{
					key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(productKey + @"MRU Lists\");
					if (key == null) return;
		
					MruList list = new MruList();
					list.MaxCount = cbHost.Properties.MaxItemCount;
		
					list.LoadFromRegistry(key,"Services");
		
					foreach (string itemName in list.ItemList)
						cbHost.Properties.Items.Add(itemName);
		
					list.ItemList.Clear();
				} 
				catch (Exception ex) 
				{
					Tracer.WriteException(ex);
				}
				finally 
				{
					if (key != null) 
						key.Close();
				}
			}
			
			/// <summary>
			/// CreateSubKey creates the key if absent. Combo items are copied in order into an
			/// MruList capped at MaxItemCount and saved as "host" entries, with errors traced so
			/// closing never fails on the registry.
			/// </summary>
			private void SaveCbHost()
			{
				string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
				Microsoft.Win32.RegistryKey key = null;
				try
				{
					key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(productKey + @"MRU Lists\");
					if (key == null) return;
				
					MruList list = new MruList();
					list.MaxCount = cbHost.Properties.MaxItemCount;
					
					foreach (string itemName in cbHost.Properties.Items)
						list.AddItem(itemName);

					list.ItemName = "host";

					list.SaveToRegistry(key,"Services");
				} 
				catch(Exception ex) 
				{
					Tracer.WriteException(ex);
				}
				finally 
				{
					if (key != null) 
						key.Close();
				}
			}
			
			/// <summary>
			/// Lists only valid connections whose provider GUID is MySqlProviderModule's. Items are
			/// checked when reference-equal to an entry in chosenList. Any connection associated
			/// with a service other than endInfo is disabled. For example, with services A
			/// (endInfo) and B owning connection X, X appears but cannot be checked.
			/// </summary>
			private void WriteConnections()
			{
				lbxConnections.Items.Clear();
				foreach (IDataConnection con in ServiceManager.Connections)
				{
					if (con.IsValid && con.Provider == typeof(MySqlProviderModule).GUID)
						lbxConnections.Items.Add(con,false);
				}
			
              foreach (CheckedListBoxItem item in lbxConnections.Items)
                foreach (object selectedItem in chosenList)
                  if (item.Value == selectedItem)
                    item.CheckState = CheckState.Checked;

              foreach (MySqlServiceInfo info in services)
              {
                if (info != endInfo)
                  foreach (CheckedListBoxItem item in lbxConnections.Items)
                    foreach (object con in info.AssociatedConnections)
                      if (item.Value == con)
                        item.Enabled = false;
              }

              // OK depends only on there being listed connections, not on any being checked.
              SetBtOkEnabled();        
			}

			/// <summary>
			/// Items.Clear drops the selection, so with keepSelection it is saved first and
			/// restored by reference match. The list is sorted, so indices cannot be reused.
			/// </summary>
			private void WriteServiceList(bool keepSelection)
			{			
				ArrayList selectedItems = null;
				if (keepSelection)
				{
					selectedItems = new ArrayList(lbxServices.SelectedItems.Count);
					selectedItems.AddRange(lbxServices.SelectedItems);
				}
			
				lbxServices.Items.Clear();
		
				foreach (MySqlServiceInfo info in services)
				{
					if (chkShowAll.Checked || info.IsMysqlService)
						lbxServices.Items.Add(info);
				}
		
				if (selectedItems != null)
				{
					for (int i = 0;i < lbxServices.Items.Count; i++)
						for (int j = 0;j < selectedItems.Count;j++)
							if (lbxServices.Items[i] == selectedItems[j])
								lbxServices.SetSelected(i,true);
				}
				
				// Falls back to the first item when nothing was restored.
				SelectFirstService();
			}
		
			private void SetBtOkEnabled()
			{
				btOk.Enabled = lbxConnections.Items.Count > 0;
			}
		
			private void SelectFirstService()
			{
				if (lbxServices.SelectedIndex == -1 && lbxServices.Items.Count > 0)				
					lbxServices.SelectedIndex = 0;
				
				btOk.Enabled = lbxServices.SelectedIndex >= 0;
			}
			
			private void FindServices(bool showException)
			{
				FindServices(showException,false);
			}
			
			/// <summary>
			/// Whitespace-only host text is cleared, so the worker sees an empty host and queries
			/// the local machine. Listed services are closed before being dropped. The notifyAdd
			/// parameter hides the field of the same name.
			/// </summary>
			private void FindServices(bool showException, bool notifyAdd)
			{
				if (cbHost.Text.Trim() == string.Empty && cbHost.Text.Length > 0)
					cbHost.Text = string.Empty;
					
				for (int i = 0; i < lbxServices.Items.Count; i++)
					((MySqlServiceInfo)lbxServices.Items[i]).Close();
				lbxServices.Items.Clear();
				
				services.Clear();
				lastHost = cbHost.Text;
				notify = showException;
				
				try
				{
					// Inputs are locked before the thread starts; if creating or starting it
					// throws, they are unlocked and the exception rethrown.
					CantChangeGroupAndOk(true);
					lastThread = new Thread(new ThreadStart(FindServicesThreadProc));
					lastThread.CurrentCulture = ServiceManager.CultureInfo;
					lastThread.CurrentUICulture = ServiceManager.CultureInfo;
					if (!notifyAdd) lastThread.Name = ERRORS_SERVICE;
					lastThread.Start();
				}
				catch 
				{
					CantChangeGroupAndOk(false);
					throw;
				}			
			}
			
			/// <summary>
			/// True means a search is running: inputs are disabled, Cancel gets DialogResult.None
			/// so its click aborts the search instead of closing, and OK is disabled. False
			/// restores all of this and re-derives OK from the selection.
			/// </summary>
			private void CantChangeGroupAndOk(bool flag)
			{
				lbxServices.Enabled = cbHost.Enabled = btGetServices.Enabled = chkShowAll.Enabled = !flag;
				btCancel.DialogResult = flag ? DialogResult.None : DialogResult.Cancel;
				this.Cursor = flag ? Cursors.AppStarting : Cursors.Arrow; 
				if (flag) btOk.Enabled = false;
				else SelectFirstService();
			}
			
			/// <summary>
			/// Runs on the worker thread. An empty host or "localhost" in any case reads local
			/// services; anything else is treated as a remote machine name. Results are stored in
			/// temp before the UI is notified. ThreadAbortException is rethrown so an aborted
			/// search is not reported as an error. The finally block posts notifyFinished after
			/// notifyAdd or notifyExceptions, so temp is read before it is cleared.
			/// </summary>
			private void FindServicesThreadProc()
			{
				Control control = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
				ServiceController[] serviceList;
				
				try
				{
					if (lastHost.Trim() == string.Empty || lastHost.ToLower() == "localhost")
						serviceList = System.ServiceProcess.ServiceController.GetServices();
					else 
						serviceList = System.ServiceProcess.ServiceController.GetServices(lastHost);
				
					IList threadServices = new ArrayList(serviceList.Length);
					temp[Thread.CurrentThread] = threadServices;
					for (int i = 0;i < serviceList.Length;i++)
					{
						threadServices.Add(new MySqlServiceInfo(serviceList[i],true));
					}
					control.BeginInvoke(notifyAdd,new object[]{Thread.CurrentThread});
				}
				catch(ThreadAbortException) { throw; }
				catch(Exception ex)
				{
					control.BeginInvoke(notifyExceptions,new object[]{Thread.CurrentThread,ex});
				}
				finally
				{
					control.BeginInvoke(notifyFinished,new object[]{Thread.CurrentThread});
				}
			}
			
			private void Localize()
			{				
				btHelp.Text = MySqlRes.MySqlServiceConnectionDialog_btHelpText;
				btCancel.Text = MySqlRes.MySqlServiceConnectionDialog_btCancelText;
				btOk.Text = MySqlRes.MySqlServiceConnectionDialog_btOkText;
				lbServices.Text = MySqlRes.MySqlServiceConnectionDialog_lbServicesText;
				lbHost.Text = MySqlRes.MySqlServiceConnectionDialog_lbHostText;
				btGetServices.Text = MySqlRes.MySqlServiceConnectionDialog_btGetServicesText;
				chkShowAll.Text = MySqlRes.MySqlServiceConnectionDialog_chkShowAllText;
				this.Text = MySqlRes.MySqlServiceConnectionDialog_Text;
			}
		
			#endregion
			#region Windows Form Designer generated code
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.lbxServices = new ServiceListBox();
				this.lbxConnections = new DevExpress.XtraEditors.CheckedListBoxControl();
				this.edService = new System.Windows.Forms.TextBox();
				this.btCancel = new System.Windows.Forms.Button();
				this.btOk = new System.Windows.Forms.Button();
				this.btHelp = new System.Windows.Forms.Button();
				this.lbServices = new System.Windows.Forms.Label();
				this.lbHost = new System.Windows.Forms.Label();
				this.btGetServices = new System.Windows.Forms.Button();
				this.cbHost = new DevExpress.XtraEditors.MRUEdit();
				this.chkShowAll = new System.Windows.Forms.CheckBox();
				((System.ComponentModel.ISupportInitialize)(this.lbxConnections)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHost.Properties)).BeginInit();
				this.SuspendLayout();
				// 
				// lbxServices
				// 
				this.lbxServices.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right));
				this.lbxServices.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
				this.lbxServices.IntegralHeight = false;
				this.lbxServices.Location = new System.Drawing.Point(8, 64);
				this.lbxServices.Name = "lbxServices";
				this.lbxServices.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
				this.lbxServices.Size = new System.Drawing.Size(288, 158);
				this.lbxServices.Sorted = true;
				this.lbxServices.TabIndex = 4;
				this.lbxServices.SelectedIndexChanged += new System.EventHandler(this.lbxServices_SelectedIndexChanged);
				this.lbxServices.DoubleClick += new System.EventHandler(this.lbxServices_DoubleClick);
				// 
				// lbxConnections
				// 
				this.lbxConnections.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right));
				this.lbxConnections.CheckOnClick = true;
				this.lbxConnections.Location = new System.Drawing.Point(8, 64);
				this.lbxConnections.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
				this.lbxConnections.LookAndFeel.UseDefaultLookAndFeel = false;
				this.lbxConnections.Name = "lbxConnections";
				this.lbxConnections.Size = new System.Drawing.Size(288, 176);
				this.lbxConnections.TabIndex = 4;
				this.lbxConnections.Visible = false;
				this.lbxConnections.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lbxConnections_ItemCheck);
				// 
				// edService
				// 
				this.edService.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right));
				this.edService.Enabled = false;
				this.edService.Location = new System.Drawing.Point(8, 20);
				this.edService.Name = "edService";
				this.edService.Size = new System.Drawing.Size(288, 21);
				this.edService.TabIndex = 1;
				this.edService.Text = "";
				// 
				// btCancel
				// 
				this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.btCancel.Location = new System.Drawing.Point(144, 252);
				this.btCancel.Name = "btCancel";
				this.btCancel.Size = new System.Drawing.Size(72, 24);
				this.btCancel.TabIndex = 7;
				this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
				// 
				// btOk
				// 
				this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.btOk.Location = new System.Drawing.Point(64, 252);
				this.btOk.Name = "btOk";
				this.btOk.Size = new System.Drawing.Size(72, 24);
				this.btOk.TabIndex = 6;
				// 
				// btHelp
				// 
				this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
				this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.btHelp.Location = new System.Drawing.Point(224, 252);
				this.btHelp.Name = "btHelp";
				this.btHelp.Size = new System.Drawing.Size(72, 24);
				this.btHelp.TabIndex = 8;
				this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
				// 
				// lbServices
				// 
				this.lbServices.AutoSize = true;
				this.lbServices.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.lbServices.Location = new System.Drawing.Point(8, 48);
				this.lbServices.Name = "lbServices";
				this.lbServices.Size = new System.Drawing.Size(96, 17);
				this.lbServices.TabIndex = 3;
				// 
				// lbHost
				// 
				this.lbHost.AutoSize = true;
				this.lbHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.lbHost.Location = new System.Drawing.Point(8, 4);
				this.lbHost.Name = "lbHost";
				this.lbHost.Size = new System.Drawing.Size(31, 17);
				this.lbHost.TabIndex = 0;
				// 
				// btGetServices
				// 
				this.btGetServices.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
				this.btGetServices.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.btGetServices.Location = new System.Drawing.Point(224, 19);
				this.btGetServices.Name = "btGetServices";
				this.btGetServices.Size = new System.Drawing.Size(72, 22);
				this.btGetServices.TabIndex = 2;
				this.btGetServices.Click += new System.EventHandler(this.btGetServices_Click);
				// 
				// cbHost
				// 
				this.cbHost.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right));
				this.cbHost.EditValue = "";
				this.cbHost.Location = new System.Drawing.Point(8, 20);
				this.cbHost.Name = "cbHost";
				this.cbHost.Properties.AutoComplete = false;
				this.cbHost.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
				this.cbHost.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
					new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbHost.Properties.ImmediatePopup = false;
				this.cbHost.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
				this.cbHost.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
				this.cbHost.Properties.MaxItemCount = 20;
				this.cbHost.Properties.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.cbHost_CloseUp);
				this.cbHost.Properties.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbHost_Properties_KeyPress);
				this.cbHost.Size = new System.Drawing.Size(209, 22);
				this.cbHost.TabIndex = 1;
				// 
				// chkShowAll
				// 
				this.chkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
				this.chkShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.chkShowAll.Location = new System.Drawing.Point(8, 230);
				this.chkShowAll.Name = "chkShowAll";
				this.chkShowAll.Size = new System.Drawing.Size(208, 16);
				this.chkShowAll.TabIndex = 5;
				this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
				// 
				// MySqlServiceConnectionDialog
				// 
				this.AcceptButton = this.btOk;
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
				this.CancelButton = this.btCancel;
				this.ClientSize = new System.Drawing.Size(306, 287);
				this.Controls.Add(this.chkShowAll);
				this.Controls.Add(this.lbxServices);
				this.Controls.Add(this.lbxConnections);
				this.Controls.Add(this.cbHost);
				this.Controls.Add(this.btGetServices);
				this.Controls.Add(this.edService);
				this.Controls.Add(this.lbHost);
				this.Controls.Add(this.lbServices);
				this.Controls.Add(this.btOk);
				this.Controls.Add(this.btCancel);
				this.Controls.Add(this.btHelp);
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.MinimumSize = new System.Drawing.Size(314, 314);
				this.Name = "MySqlServiceConnectionDialog";
				this.Closing += new System.ComponentModel.CancelEventHandler(this.MySqlServiceConnectionDialog_Closing);
				this.Closed += new System.EventHandler(this.MySqlServiceConnectionDialog_Closed);
				this.Activated += new System.EventHandler(this.MySqlServiceConnectionDialog_Activated);
				((System.ComponentModel.ISupportInitialize)(this.lbxConnections)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHost.Properties)).EndInit();
				this.ResumeLayout(false);
			}
			
			#endregion
			#region Event Handlers
			
			/// <summary>
			/// Makes chosenList non-null, then either starts the automatic silent search or fills
			/// the connection list.
			/// </summary>
			private void MySqlServiceConnectionDialog_Activated(object sender, EventArgs e)
			{				
				if (isFillingConnections)
				{
					isFillingConnections = false;
					if (chosenList == null)
						chosenList = new ArrayList();
						
					if (btGetServices.Visible)
						FindServices(false,true);
					else 
						WriteConnections();
				}
			}
				
			private void btGetServices_Click(object sender, EventArgs e)
			{	
				FindServices(true);
			}
			
			/// <summary>
			/// chosenList is cleared whatever the result, so a cancelled dialog returns it empty.
			/// Selected services are added in list order and left open for the caller; unselected
			/// ones are closed here.
			/// </summary>
			private void MySqlServiceConnectionDialog_Closed(object sender, EventArgs e)
			{
				chosenList.Clear();
				if (this.DialogResult == DialogResult.OK)
				{
					if (btGetServices.Visible)
					{
						IList selectedList = lbxServices.SelectedItems;
						for (int i = 0;i < lbxServices.Items.Count; i++)
						{
							MySqlServiceInfo info = lbxServices.Items[i] as MySqlServiceInfo;
							if (selectedList.Contains(info))
								chosenList.Add(info);
							else 
								info.Close();
						}
					}
					else 
					{
						foreach (CheckedListBoxItem item in lbxConnections.CheckedItems)
							chosenList.Add(item.Value);
					}
				}
			}
			
			/// <summary>
			/// Normal close means an item was picked from the drop-down; its value is applied
			/// before searching.
			/// </summary>
			private void cbHost_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
			{
				if (e.CloseMode == PopupCloseMode.Normal)
				{
					cbHost.EditValue = e.Value;
					FindServices(true);
				}
			}
			
			private void chkShowAll_CheckedChanged(object sender, EventArgs e)
			{
				WriteServiceList(true);
			}
			
			private void lbxServices_SelectedIndexChanged(object sender, EventArgs e)
			{
		        if (lastThread == null || ((lastThread.ThreadState | ThreadState.Stopped) == ThreadState.Stopped) || ((lastThread.ThreadState | ThreadState.Unstarted) == ThreadState.Unstarted))
                {
                    SelectFirstService();
                }
			}
			
			/// <summary>
			/// Handled stops the Enter key from being processed further; the search reports errors.
			/// </summary>
			private void cbHost_Properties_KeyPress(object sender, KeyPressEventArgs e)
			{
				if (e.KeyChar == '\r')
				{
					e.Handled = true;
					FindServices(true);
				}
			}
			
			private void lbxConnections_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
			{
				SetBtOkEnabled();
			}
			
			/// <summary>
			/// Accepts only when OK is enabled, which excludes a running search.
			/// </summary>
			private void lbxServices_DoubleClick(object sender, EventArgs e)
			{
				if (btOk.Enabled)
					this.DialogResult = DialogResult.OK;
			}
			
			private void btHelp_Click(object sender, EventArgs e)
			{
				this.ShowHelp();
			}
			
			/// <summary>
			/// Unlocks the controls only for the current search, so a superseded thread cannot
			/// unlock them while a newer one runs.
			/// </summary>
			private void MarshalThreadFinished(Thread thread)
			{
				if (thread == lastThread)
				{
					temp.Clear();
					CantChangeGroupAndOk(false);					
				}
			}
			
			/// <summary>
			/// The rebuilt list is fully selected, so OK returns every listed service unless the
			/// user narrows it. Focus moves only for user-started searches.
			/// </summary>
			private void MarshalThreadNotify(Thread thread)
			{
				if (thread == lastThread)
				{
					foreach(object info in (ICollection)temp[thread])
						services.Add(info);
					WriteServiceList(false);
					lbxServices.SelectAll();
		            if (notify)
                    	lbxServices.Focus();
				}
			}
			
			private void MarshalThreadExceptions(Thread thread, Exception e)
			{
				if (thread == lastThread && lastThread.Name == ERRORS_SERVICE)
					ServiceManager.HandleException(this, new DbToolsException(e.Message,e));
			}
			
			/// <summary>
			/// Clearing lastThread makes any notifications still queued from a running worker
			/// no-ops.
			/// </summary>
			private void MySqlServiceConnectionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
			{
				lastThread = null;
			}
			
			/// <summary>
			/// In explorer mode, DialogResult.None on this button means a search is running: the
			/// worker is aborted and forgotten, and the controls are unlocked while the dialog
			/// stays open. Otherwise the button closes the dialog through its own DialogResult.
			/// </summary>
			private void btCancel_Click(object sender, EventArgs e)
			{
				if (btGetServices.Visible)
				{
					if (btCancel.DialogResult == DialogResult.None)
					{
						lastThread.Abort();
						lastThread = null;
						CantChangeGroupAndOk(false);
					}
				}
			}
			
			#endregion
	}
}
