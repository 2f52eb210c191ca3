using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	/// <summary>
	/// The security manager tool window: the security objects (users, ...) of a connection in a
	/// tree on the left and the editor of the selected object on the right. Editors come from
	/// the provider's object editor factory (GetEditor); objects without an editor are shown in a
	/// property grid.
	/// </summary>
	internal class DbSecurityManager : ToolWindowControl, IConnectable
	{
		#region Fields

		protected BarManager barManager;
		protected Bar barMain;
		protected PopupMenu pmNewObject;
		protected BarButtonItem btNewObject;
		protected BarButtonItem btDelete;
		protected BarButtonItem btSave;
		protected BarButtonItem btRefresh;
		protected BarStaticItem lbConnection;
		protected HierarchyControl hierarchyControl;
		protected Splitter splitter;
		protected Panel pnEditor;
		protected PropertyGrid propertyGrid;

		/// <summary>
		/// The editors made so far, by object type.
		/// </summary>
		protected Hashtable editors = new Hashtable();

		private IDataConnectionSupport connectionSupport;
		private SecurityHierarchy hierarchy;
		private bool connectOnActivate;
		private DbObject privilegeObject;
		private Control currentEditor;

		#endregion

		public DbSecurityManager()
		{
			InitializeComponent();
			HelpKeyword = HelpKeywords.SecurityManager;
			this.Activated += new EventHandler(DbSecurityManager_Activated);
		}

		private void InitializeComponent()
		{
			barManager = new BarManager();
			barMain = new Bar(barManager, "Security");
			pmNewObject = new PopupMenu();
			btNewObject = new BarButtonItem(barManager, SR.NewObject);
			btDelete = new BarButtonItem(barManager, "Drop");
			btSave = new BarButtonItem(barManager, SR.SaveButton);
			btRefresh = new BarButtonItem(barManager, SR.RefreshDataCmdText);
			lbConnection = new BarStaticItem();
			hierarchyControl = new HierarchyControl();
			splitter = new Splitter();
			pnEditor = new Panel();
			propertyGrid = new PropertyGrid();

			((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
			((System.ComponentModel.ISupportInitialize)pmNewObject).BeginInit();
			SuspendLayout();

			barManager.Form = this;
			barManager.Bars.Add(barMain);
			barManager.Items.AddRange(new BarItem[] { btNewObject, btSave, btDelete, btRefresh, lbConnection });
			barMain.Text = GlossaryRes.SecurityManager;
			barMain.DockStyle = BarDockStyle.Top;
			barMain.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(btNewObject),
				new LinkPersistInfo(btSave),
				new LinkPersistInfo(btDelete),
				new LinkPersistInfo(btRefresh),
				new LinkPersistInfo(lbConnection) });
			btNewObject.ButtonStyle = BarButtonStyle.DropDown;
			btNewObject.DropDownControl = pmNewObject;
			btNewObject.ItemClick += new ItemClickEventHandler(NewObject_ItemClick);
			btDelete.ItemClick += new ItemClickEventHandler(btDelete_ItemClick);
			btSave.ItemClick += new ItemClickEventHandler(btSave_ItemClick);
			btRefresh.Hint = SR.RefreshDataCmdToolTip;
			btRefresh.ItemClick += new ItemClickEventHandler(btRefresh_ItemClick);
			lbConnection.Manager = barManager;
			pmNewObject.Manager = barManager;

			hierarchyControl.Dock = DockStyle.Left;
			hierarchyControl.Width = 220;
			hierarchyControl.AllowDefaultAction = false;
			hierarchyControl.SelectionChanged += new EventHandler(hierarchyControl_SelectionChanged);
			splitter.Dock = DockStyle.Left;
			pnEditor.Dock = DockStyle.Fill;
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.ToolbarVisible = false;
			pnEditor.Controls.Add(propertyGrid);

			Controls.Add(pnEditor);
			Controls.Add(splitter);
			Controls.Add(hierarchyControl);
			Name = "DbSecurityManager";
			Size = new Size(640, 420);

			((System.ComponentModel.ISupportInitialize)barManager).EndInit();
			((System.ComponentModel.ISupportInitialize)pmNewObject).EndInit();
			ResumeLayout(false);
			UpdateButtons();
		}

		#region IConnectable

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				if (connectionSupport == value)
					return;
				if (hierarchy != null)
					hierarchyControl.RemoveHierarchy(hierarchy);
				hierarchy = null;
				ShowEditor(null);
				connectionSupport = value;
				lbConnection.Caption = value != null && value.DataConnection != null ? value.DataConnection.Name : string.Empty;
				if (connectionSupport != null)
				{
					try
					{
						if (!connectionSupport.IsOpen)
							connectionSupport.Open();
						hierarchy = ((DataConnectionSupport)connectionSupport).SecurityHierarchy;
						if (hierarchy != null)
						{
							hierarchyControl.AddHierarchy(hierarchy);
							hierarchy.StartRefresh(null);
						}
					}
					catch (Exception ex)
					{
						ServiceManager.Messages.ShowError(this, ex);
					}
				}
				UpdateButtons();
			}
		}

		public bool ConnectOnActivate
		{
			get { return connectOnActivate; }
			set { connectOnActivate = value; }
		}

		public bool AllowChangeConnection
		{
			get { return true; }
		}

		public virtual Guid Provider
		{
			get { return Guid.Empty; }
		}

		public void OnConnectionChanging(bool deleting)
		{
			if (deleting)
				ConnectionSupport = null;
		}

		public void OnClosing()
		{
		}

		private void DbSecurityManager_Activated(object sender, EventArgs e)
		{
			if (!connectOnActivate)
				return;
			connectOnActivate = false;
			if (connectionSupport == null)
			{
				IDataConnection connection = ServiceManager.Connections.CurrentConnection;
				if (connection != null && (Provider == Guid.Empty || connection.Provider == Provider))
					ConnectionSupport = connection.ConnectionSupport;
			}
		}

		#endregion

		#region Overridables

		/// <summary>
		/// The editor of the node's object; null shows the object in the property grid.
		/// </summary>
		protected virtual UserControl GetEditor(INode node)
		{
			return null;
		}

		/// <summary>
		/// The user the connection is logged in as.
		/// </summary>
		protected virtual DbUser GetDbUser()
		{
			return null;
		}

		protected virtual void UpdateButtons()
		{
			INode node = hierarchyControl.FocusedNode;
			btDelete.Enabled = connectionSupport != null && node != null && node.CanDeleteNode;
			btSave.Enabled = currentEditor is DbObjectEditor;
			btRefresh.Enabled = connectionSupport != null;
		}

		protected virtual void btNewObject_ItemClick(object sender, ItemClickEventArgs e)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Makes an editor report its changes to the manager.
		/// </summary>
		protected void SetEditorHandlers(string objectType)
		{
			DbObjectEditor editor = editors[objectType] as DbObjectEditor;
			if (editor != null)
				editor.DbObjectChanged += new EventHandler(Editor_Changed);
		}

		/// <summary>
		/// Starts a new object of the type, named "{type}1", "{type}2", ... with the first free
		/// name (users "user1@localhost", ...).
		/// </summary>
		public void AddNewObject(string objectType)
		{
			if (connectionSupport == null)
				return;
			try
			{
				string prefix = objectType.ToLower();
				// A user's full name is user@host; a new one is for the local host.
				string suffix = objectType == "User" ? "@localhost" : string.Empty;
				int number = 1;
				while (FindNodeByText(prefix + number.ToString() + suffix) != null)
					number++;
				DbObject dbObject = (DbObject)connectionSupport.CreateObjectByType(prefix + number.ToString() + suffix, false, false, objectType);
				if (dbObject == null)
					return;
				dbObject.IsNotCreated = true;
				AddNewObject(dbObject);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Shows a new (not yet created) object in the tree and opens its editor.
		/// </summary>
		public void AddNewObject(DbObject dbObject)
		{
			if (hierarchy == null)
				ConnectionSupport = dbObject.ConnectionSupport;
			if (hierarchy == null)
				return;
			INode node = hierarchy.AddObject(dbObject);
			if (node != null)
				hierarchyControl.SelectNode(node, true);
			ShowEditor(node);
		}

		/// <summary>
		/// Shows the privileges on the object: the login's user is selected and its editor is told
		/// the object.
		/// </summary>
		public void ShowObjectPrivilege(DbObject dbObject)
		{
			privilegeObject = dbObject;
			try
			{
				DbUser user = GetDbUser();
				if (user == null)
					return;
				INode node = SelectNodeByPath(user.GetPath());
				if (node == null)
					node = FindNodeByText(user.Name);
				if (node != null)
					hierarchyControl.SelectNode(node, true);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		/// <summary>
		/// The object whose privileges were asked for, or null.
		/// </summary>
		public DbObject PrivilegeObject
		{
			get { return privilegeObject; }
		}

		/// <summary>
		/// Finds the node of the path in the tree and selects it; null when it is not there.
		/// </summary>
		public INode SelectNodeByPath(string path)
		{
			if (hierarchy == null || path == null)
				return null;
			INode node = hierarchy.ExpandPath(path, false, false);
			if (node != null)
				hierarchyControl.SelectNode(node, true);
			return node;
		}

		private INode FindNodeByText(string text)
		{
			if (hierarchy == null)
				return null;
			return FindNodeByText(hierarchy.GetChildren(null), text);
		}

		private INode FindNodeByText(IList nodes, string text)
		{
			if (nodes == null)
				return null;
			foreach (INode node in nodes)
			{
				if (string.Compare(node.Text, text, true) == 0)
					return node;
				if (node.NodeObject is DbObjectCollection)
				{
					INode found = FindNodeByText(hierarchy.GetChildren(node), text);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private void ShowEditor(INode node)
		{
			Control editor = null;
			if (node != null && node.NodeObject is DbObject && !(node.NodeObject is DbObjectCollection))
			{
				try
				{
					editor = GetEditor(node);
					DbObjectEditor objectEditor = editor as DbObjectEditor;
					if (objectEditor != null)
						objectEditor.Reload((DbObject)node.NodeObject);
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this, ex);
				}
			}
			if (editor == null)
			{
				editor = propertyGrid;
				propertyGrid.SelectedObject = node == null ? null : node.NodeObject;
			}
			if (currentEditor != editor)
			{
				if (currentEditor != null && currentEditor != propertyGrid)
					pnEditor.Controls.Remove(currentEditor);
				if (editor != propertyGrid)
				{
					editor.Dock = DockStyle.Fill;
					pnEditor.Controls.Add(editor);
				}
				editor.BringToFront();
				// Mono does not restack windows that are off the screen (in a panel of no width, as
				// beside a narrow tab), so an editor added there stayed under the grid: it is hidden.
				propertyGrid.Visible = editor == propertyGrid;
				currentEditor = editor;
			}
		}

		#endregion

		#region Event handlers

		private void NewObject_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				btNewObject_ItemClick(sender, e);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void btDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			INode node = hierarchyControl.FocusedNode;
			if (node == null || hierarchy == null)
				return;
			try
			{
				if (hierarchy.RemoveNode(node))
					ShowEditor(null);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
			UpdateButtons();
		}

		/// <summary>
		/// Puts the changes of the editor on the server; a created or renamed object's node shows
		/// its new name.
		/// </summary>
		private void btSave_ItemClick(object sender, ItemClickEventArgs e)
		{
			DbObjectEditor editor = currentEditor as DbObjectEditor;
			INode node = hierarchyControl.FocusedNode;
			if (editor == null || node == null)
				return;
			try
			{
				if (!editor.ConfirmApplyChanges())
					return;
				if (editor.ApplyChanges())
				{
					// The object is filed under its new name, as object documents do.
					connectionSupport.DbObjectManager.RenameObject(editor.OriginalObject, editor.OriginalObject.FullName);
					hierarchyControl.UpdateNode(node);
				}
				editor.Reload(editor.OriginalObject);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
			UpdateButtons();
		}

		private void btRefresh_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (hierarchy != null)
				hierarchy.StartRefresh(null);
		}

		private void hierarchyControl_SelectionChanged(object sender, EventArgs e)
		{
			ShowEditor(hierarchyControl.FocusedNode);
			UpdateButtons();
		}

		private void Editor_Changed(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		#endregion
	}
}
