/*
 * Keeps a user-chosen list of Windows services in a tool window, saves it under the current user's
 * registry key and starts, stops or restarts the selected service without blocking the window.
 * Toolbar and context-menu clicks go through CloseConnectionsAndManipulate or
 * StartManipulationThread. CheckStatus runs on the UI thread first, and a
 * ServiceManipulationOperation then runs ManipulateService on another thread. That thread reaches
 * the list only through Invoke, and the Done, Failed and Completed handlers report the outcome and
 * refresh the window. Add, remove and association edits set m_modified, and Dispose saves the list
 * only when it is set. A service whose SkipGettingStatus flag is set keeps its start and stop
 * buttons disabled until a refresh reads its status again.
 */
using System;
using System.ServiceProcess;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;

using DevExpress.LookAndFeel;
using DevExpress.XtraBars;

namespace JallaRel.DbTools.MySql
{
    internal class MySqlServiceManagerControl : ToolWindowControl
    {
        /// <summary>
        /// How long to wait for operation to succeed
        /// </summary>
        private const int TimeoutInSeconds = 180;
        /// <summary>
        /// ServiceControllerStatus has no value for restarting, so PausePending stands in for it
        /// </summary>
        public const ServiceControllerStatus RestartCommandStatus = ServiceControllerStatus.PausePending;

        private System.ComponentModel.Container components;
        private DevExpress.XtraBars.Bar m_bar;
        private DevExpress.XtraBars.BarButtonItem m_refreshItem;
        private DevExpress.XtraBars.BarButtonItem m_addItem;
        private DevExpress.XtraBars.BarButtonItem m_startItem;
        private DevExpress.XtraBars.BarButtonItem m_pauseItem;
        private DevExpress.XtraBars.BarButtonItem m_stopItem;
        private DevExpress.XtraBars.BarButtonItem m_associationsItem;
        private DevExpress.XtraBars.BarManager m_manager;
        private DevExpress.XtraBars.BarAndDockingController m_barController;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private ServiceListBox m_list;
        private DevExpress.XtraBars.PopupMenu m_popupMenu;
        private DevExpress.XtraBars.BarButtonItem m_addListItem;
        private DevExpress.XtraBars.BarButtonItem m_removeItem;
        private DevExpress.XtraBars.BarButtonItem m_associationsListItem;
        private DevExpress.XtraBars.BarButtonItem m_propertiesItem;
        private Image m_image1;
        private Image m_image2;
        private Image m_image3;
        private Image m_image4;
        /// <summary>
        /// Index order matters: the list draws each service with the entry for its status, running,
        /// stopped, paused, or anything else.
        /// </summary>
        private Image[] m_serviceImages;
        private EventLog m_eventLog;
        /// <summary>
        /// Set by add, remove and association edits; Dispose writes the list to the registry only
        /// when this is true.
        /// </summary>
        private bool m_modified;
        /// <summary>
        /// Created on first use and then reused for every later action, so its three event handlers
        /// are attached only once.
        /// </summary>
        private ServiceManipulationOperation m_manipulationOperation;
        /// <summary>
        /// These delegates are built once so the worker thread can pass them to Invoke and run list
        /// and selection updates on the UI thread.
        /// </summary>
        private RefreshListDelegate m_refreshListDelegate;
        private SetSelectedObjectDelagate m_setSelectedObjectDelegate;
        private ManipulateDelegate m_manipulationDelegate;

        /// <summary>
        /// Builds the toolbar and the list, then loads the saved services from the registry.
        /// </summary>
        public MySqlServiceManagerControl()
        {
            // Must run first, because it creates the bar items and the list that the following
            // lines configure.
            InitializeComponent();
            HelpKeyword = HelpKeywords.ServiceMangerTool;

            IImageRepository images = ServiceManager.ImageRepository;
            m_manager.Images = images.Images;
            m_refreshItem.ImageIndex = images.GetImageIndex(207);
            m_addItem.ImageIndex = images.GetImageIndex(MySqlImages.ServiceAdd);
            m_associationsItem.ImageIndex = images.GetImageIndex(MySqlImages.ServiceProperty);
            m_startItem.ImageIndex = images.GetImageIndex(MySqlImages.ServiceRun);
            m_pauseItem.ImageIndex = images.GetImageIndex(MySqlImages.ServiceStop);
            // m_pauseItem gets the stop image and m_stopItem the restart image, matching the
            // handlers they are wired to in InitializeComponent.
            m_stopItem.ImageIndex = images.GetImageIndex(MySqlImages.ServiceRestart);

            // The list icons by status: running, stopped, paused, anything else.
            m_image1 = images.GetImage(MySqlImages.ServiceStart);
            m_image2 = images.GetImage(MySqlImages.ServiceStop);
            m_image3 = images.GetImage(MySqlImages.ServicePause);
            m_image4 = images.GetImage(MySqlImages.Service);
            m_serviceImages = new Image[] { m_image1, m_image2, m_image3, m_image4 };
            m_list.Images = m_serviceImages;

            // The refresh delegate is bound to this list instance, so it must be built after
            // InitializeComponent has created m_list.
            m_refreshListDelegate = new RefreshListDelegate(m_list.Refresh);
            m_setSelectedObjectDelegate = new SetSelectedObjectDelagate(SetSelectedObject);
            m_manipulationDelegate = new ManipulateDelegate(ManipulateService);

            // InitializeMenus reads the ImageIndex of m_addItem and m_associationsItem, so it has
            // to come after the image indexes are set above.
            InitializeMenus();
            UpdateLayout();
            Translate();
            // UpdateBars follows Load so that the refresh button is enabled only when saved
            // services were actually loaded.
            Load();
            UpdateBars();
        }


        #region Dispose misc objects
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A failed save is traced and ignored so that disposing the window still finishes
                // and closes every service below.
                if (m_modified)
                {
                    try
                    {
                        Save();
                    }
                    catch(Exception exc)
                    {
                        Tracer.WriteException(exc);
                    }
                }

                // Each service info is closed, which releases the ServiceController behind it.
                foreach(MySqlServiceInfo mySqlServiceInfo in m_list.Items)
                    mySqlServiceInfo.Close();
                if (m_manager != null)
                {
                    m_manager.Dispose();
                    m_manager = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region UpdateLayout

        private void UpdateLayout()
        {
            VisualStyle visualStyle = ServiceManager.Windows.Style;
            m_barController.PaintStyleName = WinUtils.GetDevExpressStyle(visualStyle);
            m_barController.LookAndFeel.UseDefaultLookAndFeel = false;
            m_barController.LookAndFeel.Style = LookAndFeelStyle.Style3D;

            // Only these two styles change the list border and layout; any other style keeps the
            // designer settings.
            if (visualStyle == VisualStyle.Standard)
            {
                // Set borders and layout 
                m_list.BorderStyle = System.Windows.Forms.BorderStyle.None;
                MiscUtils.SetToolWindowControlLayout(this, m_list);
            }
            else if (visualStyle == VisualStyle.Office2003)
            {
                // Set borders and layout 
                m_list.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                m_list.Dock = DockStyle.Fill;
            }
        }

        #endregion


        #region ManipulateService using independent thread

        /// <summary>
        /// Wait for status from the list
        /// </summary>
        /// <param name="service">MySqlServiceInfo</param>
        /// <param name="status">Expected status</param>
        private bool CheckStatus(MySqlServiceInfo service, ServiceControllerStatus status)
        {
            // Returns true only when the action should go ahead: the service exists, the action is
            // a restart, or the current status differs from the requested one.
            if (service == null)
                return false;
            // A restart is valid in any state, because ManipulateService itself splits it into a
            // stop followed by a start.
            if (status == RestartCommandStatus)
                return true;

            ServiceControllerStatus currentStatus;

            try
            {
                // Refresh is needed because ServiceController caches Status; without it, a change
                // made outside this window would be missed.
                service.ServiceController.Refresh();
                currentStatus = service.ServiceController.Status;
            }
            catch (System.InvalidOperationException exception)
            {
                // ServiceController throws InvalidOperationException when it cannot reach the
                // service. The service is then marked so that UpdateBars disables its actions
                // until a toolbar refresh succeeds.
                service.SkipGettingStatus = true;
                ServiceManager.Output.OutputString("General",
                    string.Format(MySqlSR.ServiceActionFailed, service.ToString(),
                    MySqlServiceInfo.GetStatusAction(status)));
                m_list.Refresh();
                ServiceManager.Messages.ShowError(this, exception);
                return false;
            }

            // For example, asking to start a service that is already Running only logs a message
            // and refreshes the display; no thread is started.
            if (status == currentStatus)
            {
                ServiceManager.Output.OutputString("General", MySqlSR.ServiceAlreadyInState);
                m_list.Refresh();
                UpdateBars();
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Starts up thread which manipulates service.
        /// </summary>
        private void StartManipulationThread(MySqlServiceInfo service, ServiceControllerStatus status)
        {
            // Runs on the UI thread, so every failure found before the worker starts is reported
            // right here.
            if (!CheckStatus(service, status))
            {
                return;
            }

            if (m_manipulationOperation == null)
            {
                m_manipulationOperation = new ServiceManipulationOperation();
                m_manipulationOperation.Done += new AsyncOperationEventHandler(asyncOperation_Done);
                m_manipulationOperation.Failed += new AsyncExceptionEventHandler(asyncOperation_Failed);
                m_manipulationOperation.Completed += new AsyncOperationEventHandler(asyncOperation_Succeeded);
            }

            // Service, Status and the delegate are overwritten for each request. The operation
            // object is shared, so a new request must not start while OperationIsRunning is true,
            // and UpdateBars disables the buttons during that time.
            m_manipulationOperation.Manipulate = m_manipulationDelegate;
            m_manipulationOperation.Service = service;
            m_manipulationOperation.Status = status;

            // The wait cursor is reset to an arrow in asyncOperation_Done.
            this.Cursor = Cursors.WaitCursor;
            ServiceManager.Output.OutputString("General",
                string.Format(MySqlSR.ServiceAttempting, MySqlServiceInfo.GetStatusAction(status), service.ToString()));
            m_manipulationOperation.Start();
        }

        /// <summary>
        /// This method is executed in thread which is unable to handle any Windows messages so it never itself updates GUI.
        /// </summary>
        private void ManipulateService(MySqlServiceInfo service, ServiceControllerStatus status)
        {     
            // Special logic for restart
            if (status == RestartCommandStatus)
            {
                // A restart runs as two ordinary steps in sequence, each of which can wait up to
                // TimeoutInSeconds, so one restart can take about 360 seconds.
                ManipulateService(service, ServiceControllerStatus.Stopped);
                ManipulateService(service, ServiceControllerStatus.Running);
                return;
            }
            
            // If service is already moving toward the desired status just wait for it
            if ((status == ServiceControllerStatus.Running && 
                (service.ServiceController.Status == ServiceControllerStatus.StartPending || service.ServiceController.Status == ServiceControllerStatus.ContinuePending)) ||
                (status == ServiceControllerStatus.Stopped && 
                service.ServiceController.Status == ServiceControllerStatus.StopPending))
            {
                // A service already heading toward the target state, such as StartPending while
                // Running is requested, is not sent another command; this call only waits for it.
                service.ServiceController.WaitForStatus(status, new TimeSpan(0, 0, TimeoutInSeconds));
				
				service.ServiceController.Refresh();
				// If the state was not reached, the service is marked unreadable and the
				// exception, thrown outside the try below, propagates without being wrapped in
				// DbToolsException.
				if (service.ServiceController.Status != status)
				{
					service.SkipGettingStatus = true;  
					throw new Exception();
				}

                return;
            }

			try
			{
				// Perform service status changing
				if(status == ServiceControllerStatus.Running)
				{
					// A paused service is resumed with Continue, and any other state gets Start.
					// Every non-Running target, including Stopped, goes through Stop.
					if(service.ServiceController.Status == ServiceControllerStatus.Paused)
						service.ServiceController.Continue();
					else
						service.ServiceController.Start();
				}
				else
					service.ServiceController.Stop();

                service.ServiceController.Refresh();
                // Invoke blocks this worker thread until the UI thread has redrawn the list and
                // updated the selection, so the pending state is shown before the long wait
                // begins.
                this.Invoke(m_refreshListDelegate);
                this.Invoke(m_setSelectedObjectDelegate, service);
				// Waits up to 180 seconds; ServiceController raises its own timeout exception if
				// the state is not reached, and that exception is wrapped below.
				service.ServiceController.WaitForStatus(status, new TimeSpan(0, 0, TimeoutInSeconds));
			}
			catch (Exception exc)
			{
                // Exceptions that are not DbToolsException are wrapped, keeping the original as
                // the inner exception, so the failure handler always receives a DbToolsException
                // from this block.
                if (!(exc is DbToolsException))
                    exc = new DbToolsException(exc.Message, exc);
				throw exc;
			}
        }

        private void SetSelectedObject(MySqlServiceInfo service)
        {
            // The property browser shows the service's browsable object, or nothing when no
            // service is given.
            if (service != null)
                ((IWindow)Window).SelectedObject = service.GetBrowsableObject();
            else
                ((IWindow)Window).SelectedObject = null;
        }

        // Tells whether operation is still in progress.
        private bool OperationIsRunning
        {
            get
            {
                // A null operation means no action has been started yet. Otherwise the operation's
                // IsDone flag decides whether the toolbar stays locked.
                return m_manipulationOperation != null && !m_manipulationOperation.IsDone;
            }
        }

        #endregion

        #region UpdateBars, InitializeMenus

        private void UpdateBars()
        {
            m_refreshItem.Enabled = m_list.Items.Count > 0;
            // With no selection or a running action, every status-dependent button is disabled;
            // only refresh, which depends on the item count, and add stay usable.
            if (m_list.SelectedItem == null || OperationIsRunning)
            {
                m_startItem.Enabled = m_pauseItem.Enabled =
                    m_associationsItem.Enabled = m_stopItem.Enabled = false;
                return;
            }
            m_associationsItem.Enabled = true;

            MySqlServiceInfo mySqlServiceInfo = (MySqlServiceInfo)m_list.SelectedItem;
            // Skips reading Status, which has already failed for this service, so the toolbar does
            // not keep hitting the same error.
            if (mySqlServiceInfo.SkipGettingStatus)
            {
                m_startItem.Enabled =
                    m_pauseItem.Enabled = m_stopItem.Enabled = false;
                return;
            }

            ServiceControllerStatus status;
            try
            {
                status = mySqlServiceInfo.ServiceController.Status;
                // Start is enabled for Stopped, StopPending, PausePending, or Paused when the
                // service can continue. For example, Paused with CanPauseAndContinue false leaves
                // start disabled.
                m_startItem.Enabled = status != ServiceControllerStatus.Running &&
                        status != ServiceControllerStatus.StartPending &&
                        status != ServiceControllerStatus.ContinuePending &&
                        (status != ServiceControllerStatus.Paused || mySqlServiceInfo.ServiceController.CanPauseAndContinue);
                // Both m_pauseItem (stop) and m_stopItem (restart) need a service that accepts
                // Stop and is not already stopped or stopping.
                m_pauseItem.Enabled = m_stopItem.Enabled =
                    mySqlServiceInfo.ServiceController.CanStop &&
                    status != ServiceControllerStatus.Stopped && status != ServiceControllerStatus.StopPending;
            }
            catch (InvalidOperationException)
            {
                // The buttons keep whatever state they had when reading failed, and the service is
                // marked so that later calls take the early return above.
                mySqlServiceInfo.SkipGettingStatus = true;
                return;
            }
        }

        private void InitializeMenus()
        {
            // The context menu reuses the toolbar images for add and associations, so it must be
            // built after the constructor sets those indexes.
            m_popupMenu = new PopupMenu(m_manager);

            m_addListItem = new BarButtonItem(m_manager, MySqlSR.ServiceAddMenu, m_addItem.ImageIndex);
            m_addListItem.ItemClick +=  new ItemClickEventHandler(AddListItem_ItemClick);

            m_associationsListItem = new BarButtonItem(m_manager, MySqlSR.ServiceAssociatedConnectionsMenu, m_associationsItem.ImageIndex);
            m_associationsListItem.ItemClick +=  new ItemClickEventHandler(AssociationsListItem_ItemClick);

            m_propertiesItem = new BarButtonItem(m_manager, MySqlSR.ServicePropertiesMenu, ServiceManager.ImageRepository.GetImageIndex(210));
            m_propertiesItem.ItemClick +=  new ItemClickEventHandler(PropertiesItem_ItemClick);

            m_removeItem = new BarButtonItem(m_manager, MySqlSR.ServiceRemoveMenu, ServiceManager.ImageRepository.GetImageIndex(209));
            m_removeItem.ItemClick += new ItemClickEventHandler(RemoveItem_ItemClick);

            // The order here sets the menu order, and ShowModifyMenu relies on m_propertiesItem
            // having its first link added by this call.
            m_popupMenu.AddItems(new BarItem[]{m_addListItem, m_associationsListItem, m_removeItem, m_propertiesItem});
        }

        /// <summary>
        /// Shows the context menu of the service list
        /// </summary>
        /// <param name="menuPosition">Where to show the menu</param>
        private void ShowModifyMenu(Point menuPosition)
        {
            // Separate the properties item from the rest
            m_propertiesItem.Links[0].BeginGroup = true;


            MySqlServiceInfo service = m_list.SelectedItem as MySqlServiceInfo;
			// Add stays enabled with no selection; the item-specific entries need a selected
			// service.
			m_associationsListItem.Enabled = m_propertiesItem.Enabled = m_removeItem.Enabled = service != null;
            m_popupMenu.ShowPopup(menuPosition);
        }

        #endregion

        #region Add, InitializeService, LoadSettings, Remove, SaveSettings

        private void EditAssociations()
        {
            if (m_list.SelectedItem == null)
                return;

            // Get associated connections
            ArrayList connections = ((MySqlServiceInfo)m_list.SelectedItem).AssociatedConnections;
            // The dialog edits a copy, so pressing cancel leaves the service's connections
            // untouched.
            ArrayList backup = new ArrayList(connections);

            if (MySqlServiceConnectionDialog.Show(backup, this, m_list.SelectedItem as MySqlServiceInfo, m_list.Items) == DialogResult.OK)
            {
                // The contents are replaced in place, so the same list object stays attached to
                // the service and only its items change.
                connections.Clear();
                connections.AddRange(backup);
                m_modified = true;
            }
        }

        private void Remove()
        {
            // Example with three items and index 2 selected: after removal Count is 2, 2 > 1, so
            // index 1 is selected. Removing the only item at index 0 leaves Count 0 and clears the
            // property browser.
            int index = m_list.SelectedIndex;
            if (index >= 0)
            {
                m_list.Items.RemoveAt(m_list.SelectedIndex);
                m_modified = true;
            }

            // Select a neighbouring item after deletion
            if (index <= m_list.Items.Count - 1)
                m_list.SelectedIndex = index;
            else if (m_list.Items.Count > 0)
                m_list.SelectedIndex = m_list.Items.Count - 1;
            else
                SetSelectedObject(null);

            UpdateBars();
        }

        private void Save()
        {
			string RootKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			// Save replaces the whole Services subtree, so services removed from the list also
			// disappear from the registry.
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RootKey + "Services");
			if (key != null)
			{
				key.Close();
				Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(RootKey + "Services");
			}

			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RootKey + "Services");

			Microsoft.Win32.RegistryKey modelKey;
			foreach (MySqlServiceInfo mySqlServiceInfo in m_list.Items)
            {
                // Each service gets a subkey named by GetName(true). Two services with the same
                // name would write into one subkey, because CreateSubKey opens an existing key.
                using (modelKey = key.CreateSubKey(mySqlServiceInfo.GetName(true)))
                {
                    mySqlServiceInfo.SaveOptions(modelKey);
                }
            }
        }

        private void Load()
        {
			string RootKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RootKey + "Services");
			// A missing key means nothing has been saved yet, so the list simply starts empty.
			if (key == null)
				return;

			Microsoft.Win32.RegistryKey modelKey;
			string[] keys = key.GetSubKeyNames();
			MySqlServiceInfo mySqlServiceInfo;
			foreach (string modelName in keys)
			{
				using (modelKey = key.OpenSubKey(modelName))
				{
					try
					{
						// The controller starts empty and LoadOptions fills it from the subkey,
						// whose name is passed as well.
						mySqlServiceInfo = new MySqlServiceInfo(new ServiceController(), false);
						mySqlServiceInfo.LoadOptions(modelKey, modelName);
						m_list.Items.Add(mySqlServiceInfo);
                    }
                    catch (Exception exc)
                    {
                        // An entry that fails to load is traced and skipped, so one bad subkey
                        // does not stop the others from loading.
                        Tracer.WriteException(exc);
                        continue;
                    }
                }
            }
        }

        private void AddService()
        {
            IList data = new ArrayList();
            Object toSelect = null;

            // The dialog fills data with the services the user picked.
            if (MySqlServiceConnectionDialog.Show(data, this, m_serviceImages) == DialogResult.OK)
            {
                bool found;
                int i;
                foreach (MySqlServiceInfo mySqlServiceInfo in data)
                {
                    found = false;
                    for (i = 0; i < m_list.Items.Count; i++)
                    {
                        // A service equal to one already listed is closed and not added; the
                        // existing entry becomes the selection target instead.
                        if (mySqlServiceInfo.IsEqualTo(m_list.Items[i] as MySqlServiceInfo))
                        {
                            found = true;
                            mySqlServiceInfo.Close();
                            toSelect = m_list.Items[i];
                            break;
                        }
                    }
                    if (!found)
                    {
                        // Services added here are shown with their full name. m_modified is set on
                        // OK even when every pick was a duplicate.
                        mySqlServiceInfo.ShortName = false;
                        m_list.Items.Add(mySqlServiceInfo);
                        toSelect = mySqlServiceInfo;
                    }
                }
                m_modified = true;
            }

            // Selection moves only when exactly one service came back; with several, the current
            // selection is kept.
            if (data.Count == 1)
                m_list.SelectedItem = toSelect;

            UpdateBars();
        }   

        /// <summary>
        /// Closes the connections associated with the service and then changes its status
        /// </summary>
        private void CloseConnectionsAndManipulate(MySqlServiceInfo service, ServiceControllerStatus status)
        {
            if (service == null)
                return;

            // Each associated connection is closed before the stop or restart begins.
            foreach (IDataConnection connection in service.AssociatedConnections)
                connection.Close();

            StartManipulationThread(service, status);
        }

        #endregion

        #region Event handlers

        private void lbxServices_DoubleClick(object sender, EventArgs e)
        {
			// Double-click follows the toolbar's enabled state, so it does nothing while an action
			// runs or when nothing is selected.
			if (m_associationsItem.Enabled)
	            EditAssociations();
        }

        private void AssociationsListItem_ItemClick(object index, ItemClickEventArgs e)
        {
            EditAssociations();
        }

        private void lbxServices_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateBars();
            SetSelectedObject(m_list.SelectedItem as MySqlServiceInfo);
        }

        private void lbxServices_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete is ignored while an action runs, so the service being worked on cannot be
            // removed from the list.
            if (e.KeyCode == Keys.Delete && m_list.SelectedItem != null && !OperationIsRunning)
                Remove();
        }

        private void AddListItem_ItemClick(object index, ItemClickEventArgs e)
        {
            AddService();
        }

        private void PropertiesItem_ItemClick(object index, ItemClickEventArgs e)
        {
            ServiceManager.PropertyBrowser.Window.Activate();
        }

        private void RemoveItem_ItemClick(object index, ItemClickEventArgs e)
        {
            Remove();
        }


        private void lbxServices_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && !OperationIsRunning)
            {
                Point localPos = new Point(e.X, e.Y);
                // IndexFromPoint returns -1 for empty space, so a right-click below the items
                // keeps the current selection.
                int itemIndex = m_list.IndexFromPoint(localPos);
                if (itemIndex > -1 && itemIndex < m_list.Items.Count)
                    m_list.SelectedIndex = itemIndex;

                // The menu position is converted from list coordinates to screen coordinates,
                // which ShowPopup expects.
                ShowModifyMenu(m_list.PointToScreen(localPos));
            }
        }
        #endregion

        #region Operation event handlers

        private void asyncOperation_Done(object sender, AsyncOperationEventArgs e)
        {
            // Runs after both success and failure, so the cursor and toolbar are always restored.
            m_list.Refresh();
            this.Cursor = Cursors.Arrow;
            // The service is read back from the operation rather than from the list, because the
            // selection may have changed during the action.
            MySqlServiceInfo service = ((ServiceManipulationOperation)e.AsyncOperation).Service;
            SetSelectedObject(service);
            ServiceManager.PropertyBrowser.UpdateSelectedObject();
            UpdateBars();
        }

        private void asyncOperation_Failed(object sender, AsyncExceptionEventArgs e)
        {
            ServiceManipulationOperation operation = e.AsyncOperation as ServiceManipulationOperation;
            ServiceManager.Output.OutputString("General", string.Format(MySqlSR.ServiceActionFailed, operation.Service.ToString(),
                MySqlServiceInfo.GetStatusAction(operation.Status)));
            // The failure is logged to the output pane first and then passed to the shared
            // exception handler for display.
            ServiceManager.HandleException(sender, e.Exception);
        }

        private void asyncOperation_Succeeded(object sender, AsyncOperationEventArgs e)
        {
            ServiceManipulationOperation operation = e.AsyncOperation as ServiceManipulationOperation;
            ServiceManager.Output.OutputString("General", string.Format(MySqlSR.ServiceActionSucceeded,
                operation.Service.ToString(), MySqlServiceInfo.GetStatusText(
                operation.Status == RestartCommandStatus ? ServiceControllerStatus.Running : operation.Status)));
        }

        #endregion

        #region Toolbar event handlers
        
        private void btRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            foreach(MySqlServiceInfo mySqlServiceInfo in m_list.Items)
            {
                try
                {
                    // For a service marked unreadable, Close is called and the machine and service
                    // names are written back, so the controller keeps pointing at the same
                    // service.
                    if (mySqlServiceInfo.SkipGettingStatus)
                    {
                        string machineName = mySqlServiceInfo.ServiceController.MachineName;
                        string serviceName = mySqlServiceInfo.ServiceController.ServiceName;
                        mySqlServiceInfo.Close();
                        mySqlServiceInfo.ServiceController.MachineName = machineName;
                        mySqlServiceInfo.ServiceController.ServiceName = serviceName;
                    }
                    // A successful read clears the flag; any exception sets it again, so each
                    // service's flag reflects only this latest attempt.
                    mySqlServiceInfo.ServiceController.Refresh();
                    mySqlServiceInfo.GetStatus();
                    mySqlServiceInfo.SkipGettingStatus = false;
                }
                catch (Exception exc)
                {
                    mySqlServiceInfo.SkipGettingStatus = true;
                    Tracer.WriteException(exc);
                }
            }
            m_list.Refresh();
            UpdateBars();
        }

        private void btStart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            StartManipulationThread(m_list.SelectedItem as MySqlServiceInfo, ServiceControllerStatus.Running);
        }

        private void btStop_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Both stop and restart close the associated connections first; start does not.
            CloseConnectionsAndManipulate(m_list.SelectedItem as MySqlServiceInfo, ServiceControllerStatus.Stopped);
        }

        private void btRestart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // RestartCommandStatus travels through CheckStatus and ManipulateService as the
            // restart marker.
            CloseConnectionsAndManipulate(m_list.SelectedItem as MySqlServiceInfo, RestartCommandStatus);
        }

        private void btAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            AddService();
        }

        private void btAssociations_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            EditAssociations();
        }

        #endregion


        #region Layou and translations

        /// <summary>
        /// Builds the toolbar and the list. m_pauseItem is named btStop and runs the stop handler,
        /// while m_stopItem is named btRestart and runs restart. The list is sorted and
        /// owner-drawn, so ServiceListBox paints each row with the images set in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_manager = new DevExpress.XtraBars.BarManager();
            this.m_bar = new DevExpress.XtraBars.Bar();
            this.m_refreshItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_addItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_startItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_pauseItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_stopItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_associationsItem = new DevExpress.XtraBars.BarButtonItem();
            this.m_barController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.m_list = new JallaRel.DbTools.MySql.ServiceListBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_manager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_barController)).BeginInit();
            this.SuspendLayout();
            // 
            // m_manager
            // 
            this.m_manager.AllowQuickCustomization = false;
            this.m_manager.AllowCustomization = false;
            this.m_manager.AllowShowToolbarsPopup = false;
            this.m_manager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                           this.m_bar});
            this.m_manager.Controller = this.m_barController;
            this.m_manager.DockControls.Add(this.barDockControl1);
            this.m_manager.DockControls.Add(this.barDockControl2);
            this.m_manager.DockControls.Add(this.barDockControl3);
            this.m_manager.DockControls.Add(this.barDockControl4);
            this.m_manager.Form = this;
            this.m_manager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                                this.m_addItem,
                                                                                this.m_associationsItem,
                                                                                this.m_refreshItem,
                                                                                this.m_startItem,
                                                                                this.m_pauseItem,
                                                                                this.m_stopItem});
            this.m_manager.MaxItemId = 7;
            this.m_manager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
            this.m_manager.ShowScreenTipsInToolbars = true;
            // 
            // m_bar
            // 
            this.m_bar.BarName = "toolBar";
            this.m_bar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.m_bar.DockCol = 0;
            this.m_bar.DockRow = 0;
            this.m_bar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.m_bar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.m_addItem),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.m_associationsItem),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.m_refreshItem, true),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.m_startItem),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.m_pauseItem),
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.m_stopItem)});
            this.m_bar.OptionsBar.AllowQuickCustomization = false;
            this.m_bar.OptionsBar.DisableClose = true;
            this.m_bar.OptionsBar.DisableCustomization = true;
            this.m_bar.OptionsBar.DrawDragBorder = false;
            this.m_bar.OptionsBar.UseWholeRow = true;
            // 
            // btRefresh
            // 
            this.m_refreshItem.Id = 0;
            this.m_refreshItem.Name = "btRefresh";
            this.m_refreshItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRefresh_ItemClick);
            // 
            // btAdd
            // 
            this.m_addItem.Id = 1;
            this.m_addItem.Name = "btAdd";
            this.m_addItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
            // 
            // btAssociations
            // 
            this.m_associationsItem.Id = 2;
            this.m_associationsItem.Name = "btAssociations";
            this.m_associationsItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAssociations_ItemClick);
            // 
            // btStart
            // 
            this.m_startItem.Id = 3;
            this.m_startItem.Name = "btStart";
            this.m_startItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStart_ItemClick);
            // 
            // btStop
            // 
            this.m_pauseItem.Id = 4;
            this.m_pauseItem.Name = "btStop";
            this.m_pauseItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btStop_ItemClick);
            // 
            // btRestart
            // 
            this.m_stopItem.Id = 5;
            this.m_stopItem.Name = "btRestart";
            this.m_stopItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRestart_ItemClick);
            // 
            // m_barController
            // 
            this.m_barController.PaintStyleName = "Office2003";
            this.m_barController.PropertiesBar.AllowLinkLighting = false;
            this.m_barController.PropertiesBar.ScaleIcons = false;
            // 
            // lbxServices
            // 
            this.m_list.Location = new System.Drawing.Point(8, 8);
            this.m_list.Name = "lbxServices";
            this.m_list.Size = new System.Drawing.Size(272, 251);
            this.m_list.TabIndex = 0;
            this.m_list.IntegralHeight = false;
            this.m_list.Sorted = true;
            this.m_list.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
            this.m_list.DrawMode = DrawMode.OwnerDrawFixed;
            this.m_list.DoubleClick += new System.EventHandler(this.lbxServices_DoubleClick);
            this.m_list.SelectedIndexChanged += new System.EventHandler(this.lbxServices_SelectedIndexChanged);
            this.m_list.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxServices_KeyDown);
            this.m_list.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbxServices_MouseUp);
            // 
            // MySqlServiceManagerControl
            // 
            this.ClientSize = new System.Drawing.Size(536, 565);
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.m_list,
                                                                          this.barDockControl3,
                                                                          this.barDockControl4,
                                                                          this.barDockControl2,
                                                                          this.barDockControl1});
            this.Name = "MySqlServiceManagerControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_barController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_manager)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The hints follow the handler each button runs, so m_stopItem gets the restart hint and
        /// m_pauseItem the stop hint.
        /// </summary>
        private void Translate()
        {
            m_stopItem.Hint = MySqlRes.MySqlServiceManagerControl_btRestartHint;
            m_refreshItem.Hint = MySqlRes.MySqlServiceManagerControl_btRefreshHint;
            m_addItem.Hint = MySqlRes.MySqlServiceManagerControl_btAddHint;
            m_associationsItem.Hint = MySqlRes.MySqlServiceManagerControl_btAssociationsHint;
            m_startItem.Hint = MySqlRes.MySqlServiceManagerControl_btStartHint;
            m_pauseItem.Hint = MySqlRes.MySqlServiceManagerControl_btStopHint;

            m_bar.Text = MySqlRes.MySqlServiceManagerControl_toolBarText;
        }
        #endregion
    }
}
