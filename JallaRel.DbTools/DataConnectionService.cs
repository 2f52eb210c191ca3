/*
 * Keeps the list of database connections that forms the top level of the explorer tree, tracks
 * which connection is current, and stores the list in the user part of the registry. Adding,
 * changing and removing connections save the list at once and raise ConnectionsChanged. While
 * loading, the loading flag stops each AddConnection from saving, adding a tree node or changing
 * the current connection. The current connection follows the explorer selection through the
 * SelectionChanged event and otherwise falls back to the last one set. Static command handlers for
 * New Connection and the transaction commands act on the current connection's support.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The connections of the Database Explorer: the top level of its tree, the current
	/// connection, and their storage in the registry under the product key.
	/// </summary>
	public class DataConnectionService : HierarchyBase, IDataConnectionService
	{
		#region Fields

		private const string ConnectionsKey = "Connections";
		/// <summary>
		/// The connections in display and save order. GetEnumerator and the children lists hand out
		/// copies, so callers may change the list while iterating.
		/// </summary>
		private ArrayList connections = new ArrayList();
		/// <summary>
		/// Set by the setter or by a selection in the explorer; the getter clears it once the
		/// connection has been removed from the list.
		/// </summary>
		private IDataConnection currentConnection;
		/// <summary>
		/// True during LoadConnections. AddConnection then only adds to the list, and
		/// SaveConnections does nothing.
		/// </summary>
		private bool loading;

		#endregion

		public DataConnectionService()
		{
		}

		#region IDataConnectionService

		public int Count
		{
			get { return connections.Count; }
		}

		public IDataConnection this[int index]
		{
			get { return (IDataConnection)connections[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerating a copy lets connections be removed during a loop without breaking it.
			return ((ArrayList)connections.Clone()).GetEnumerator();
		}

		/// <summary>
		/// The connection the commands work on: the one of the node selected in the explorer,
		/// or the one set last.
		/// </summary>
		public IDataConnection CurrentConnection
		{
			get
			{
				// The explorer selection wins over the stored value. The stored value is dropped
				// if it is no longer in the list, for example after RemoveConnection.
				IDataConnection selected = GetSelectedConnection();
				if (selected != null)
					return selected;
				if (currentConnection != null && !connections.Contains(currentConnection))
					currentConnection = null;
				return currentConnection;
			}
			set
			{
				// The event is raised only when the stored value changes, not when the selection
				// alone decides the getter's result.
				if (currentConnection != value)
				{
					currentConnection = value;
					if (CurrentConnectionChanged != null)
						CurrentConnectionChanged(this, EventArgs.Empty);
				}
			}
		}

		private IDataConnection GetSelectedConnection()
		{
			// The first selected node decides. A connection node is returned itself, and any node
			// under a connection's own hierarchy gives that hierarchy's connection; anything else
			// gives null.
			if (HierarchyWindow == null)
				return null;
			INode[] nodes = HierarchyWindow.SelectedNodes;
			if (nodes == null || nodes.Length == 0)
				return null;
			INode node = nodes[0];
			if (node is IDataConnection)
				return (IDataConnection)node;
			IHierarchy hierarchy = node.ParentHierarchy;
			DataConnectionHierarchy dataHierarchy = hierarchy as DataConnectionHierarchy;
			if (dataHierarchy != null && dataHierarchy.ConnectionSupport != null)
				return dataHierarchy.ConnectionSupport.DataConnection;
			return null;
		}

		public event EventHandler CurrentConnectionChanged;
		public event EventHandler ConnectionsChanged;

		/// <summary>
		/// The connection last reported by a selection change, so clicking among nodes of one
		/// connection raises CurrentConnectionChanged only once.
		/// </summary>
		private IDataConnection lastSelected;

		/// <summary>
		/// The explorer window; its selection decides the current connection.
		/// </summary>
		public override IHierarchyWindow HierarchyWindow
		{
			get { return base.HierarchyWindow; }
			set
			{
				// The handler moves from the old window to the new one, so only the current
				// window's selection is followed.
				if (base.HierarchyWindow != null)
					base.HierarchyWindow.SelectionChanged -= new EventHandler(HierarchyWindow_SelectionChanged);
				base.HierarchyWindow = value;
				if (value != null)
					value.SelectionChanged += new EventHandler(HierarchyWindow_SelectionChanged);
			}
		}

		private void HierarchyWindow_SelectionChanged(object sender, EventArgs e)
		{
			IDataConnection selected = GetSelectedConnection();
			// Selecting a node outside any connection leaves the current connection unchanged. The
			// field is set directly, without the setter's check, and the event is raised here.
			if (selected != null && selected != lastSelected)
			{
				lastSelected = selected;
				currentConnection = selected;
				if (CurrentConnectionChanged != null)
					CurrentConnectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Adds a connection for the connection support and saves the list.
		/// </summary>
		public IDataConnection AddConnection(IDataConnectionSupport connectionSupport)
		{
			// Wraps the support in a new DataConnection and adds it like any other connection.
			DataConnection connection = new DataConnection(connectionSupport);
			AddConnection(connection);
			return connection;
		}

		public void AddConnection(IDataConnection connection)
		{
			// The parent hierarchy is set even while loading. Saving, the tree node, the output
			// message, the current connection and the change event follow only outside loading;
			// LoadConnections refreshes the tree once at the end instead.
			connection.ParentHierarchy = this;
			connections.Add(connection);
			if (!loading)
			{
				SaveConnections();
				AddObject(connection);
				ServiceManager.Output.OutputString("General", string.Format(SR.ConnectionAdded, connection.Name), false);
				CurrentConnection = connection;
				OnConnectionsChanged();
			}
		}

		/// <summary>
		/// Shows the connection dialog for the connection; false when the user cancelled.
		/// </summary>
		public bool ModifyConnection(IDataConnection connection)
		{
			// The dialog edits the connection in place. On OK the list is saved and the node's
			// status updated, and an open connection also has its objects reloaded.
			IDataConnectionEditorForm form = new DataConnectionEditorForm();
			IDataConnection modified = connection;
			if (!form.ModifyConnection(ref modified))
				return false;
			SaveConnections();
			UpdateNodeStatus(connection);
			if (connection.IsOpen)
				StartRefresh(connection);
			else if (HierarchyWindow != null)
				HierarchyWindow.RefreshNode(connection);
			ServiceManager.Output.OutputString("General", string.Format(SR.ConnectionModified, connection.Name), false);
			return true;
		}

		public void RemoveConnection(IDataConnection connection)
		{
			if (!connections.Contains(connection))
				return;
			connections.Remove(connection);
			// Going through the setter raises CurrentConnectionChanged when the removed connection
			// was the current one.
			if (currentConnection == connection)
				CurrentConnection = null;
			// The support is disposed only if it was created, so removing a never-used connection
			// does not create one.
			if (connection.IsConnectionSupportCreated)
				connection.ConnectionSupport.Dispose();
			SaveConnections();
			// The explorer is told the node is gone before ConnectionsChanged is raised.
			OnNodeDeleted(new NodeEventArgs(this, connection));
			ServiceManager.Output.OutputString("General", string.Format(SR.ConnectionRemoved, connection.Name), false);
			OnConnectionsChanged();
		}

		private void OnConnectionsChanged()
		{
			if (ConnectionsChanged != null)
				ConnectionsChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Registry

		private static string ProductKey
		{
			get
			{
				object key = ServiceManager.Globals[ConfigRes.ProductKey];
				// An empty string when the globals hold no product key.
				return key == null ? string.Empty : key.ToString();
			}
		}

		/// <summary>
		/// Writes every connection under HKCU\&lt;product key&gt;Connections, one subkey each.
		/// </summary>
		public void SaveConnections()
		{
			// Skipped while loading, because the list is then being read from these same keys.
			if (loading)
				return;
			try
			{
				RegistryKey productKey = Registry.CurrentUser.CreateSubKey(ProductKey);
				using (productKey)
				{
					// The whole Connections subtree is deleted and written again, so removed
					// connections leave no keys behind; the false argument makes a missing subtree
					// no error.
					productKey.DeleteSubKeyTree(ConnectionsKey, false);
					RegistryKey connectionsKey = productKey.CreateSubKey(ConnectionsKey);
					using (connectionsKey)
					{
						for (int i = 0; i < connections.Count; i++)
						{
							// Subkeys are numbered with three digits, so sorting them on load
							// gives the list order; for example, index 7 becomes Connection007.
							RegistryKey nodeKey = connectionsKey.CreateSubKey("Connection" + i.ToString("D3"));
							using (nodeKey)
							{
								((IDataConnection)connections[i]).SaveOptions(nodeKey);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Registry errors are only traced, and the list in memory is kept.
				Tracer.WriteException(e);
			}
		}

		/// <summary>
		/// Reads the connections saved by <see cref="SaveConnections"/>.
		/// </summary>
		public void LoadConnections()
		{
			loading = true;
			try
			{
				RegistryKey connectionsKey = Registry.CurrentUser.OpenSubKey(ProductKey + ConnectionsKey);
				if (connectionsKey == null)
					return;
				using (connectionsKey)
				{
					string[] names = connectionsKey.GetSubKeyNames();
					// Sorting the zero-padded names restores the saved order, because
					// GetSubKeyNames gives no order.
					Array.Sort(names);
					foreach (string name in names)
					{
						RegistryKey nodeKey = connectionsKey.OpenSubKey(name);
						using (nodeKey)
						{
							// Each entry is read on its own, so an unreadable entry is traced and
							// skipped without losing the rest.
							try
							{
								DataConnection connection = new DataConnection(nodeKey);
								// A connection whose provider is not installed is still kept but
								// marked invalid, so it stays in the list and is saved again.
								// CurrentSupport ignores such connections.
								if (ServiceManager.Providers[connection.Provider] == null)
									connection.IsValid = false;
								AddConnection(connection);
							}
							catch (Exception e)
							{
								Tracer.WriteException(e);
							}
						}
					}
				}
			}
			finally
			{
				// loading is cleared in finally. When no saved key exists, the method returns
				// before the tree refresh and the change event.
				loading = false;
			}
			// One tree refresh and one change event cover all loaded connections, instead of one
			// for each AddConnection.
			if (HierarchyWindow != null)
				HierarchyWindow.RefreshHierarchy(this);
			OnConnectionsChanged();
		}

		/// <summary>
		/// Before the program ends: each connection with an open transaction asks whether to
		/// commit it (otherwise it is rolled back), then the list is saved.
		/// </summary>
		public void FinishPendingTransactions()
		{
			// Iterates a copy of the list. Only connections whose support is created, open and in
			// a transaction are asked; a failure on one is traced and the next is handled.
			foreach (IDataConnection connection in this)
			{
				try
				{
					if (connection.IsConnectionSupportCreated && connection.IsOpen && connection.InTransaction)
					{
						if (ServiceManager.Messages.AskQuestion(null, string.Format(SR.DataConnectionSupport_CommitOnClose, connection.Name)))
							connection.ConnectionSupport.Commit();
						else
							connection.ConnectionSupport.Rollback();
					}
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}
			}
			// The list is saved after all transactions have been ended.
			SaveConnections();
		}

		#endregion

		#region Hierarchy

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// Only the root (null) has children: a copy of the connection list. Connection nodes
			// get no children here, because their objects come from each connection's own
			// hierarchy.
			if (nodeObject == null)
				return (ArrayList)connections.Clone();
			return new ArrayList();
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			// The null object is the root and becomes a plain Node. Any other object is a
			// connection, which serves as its own node once its parent hierarchy is set.
			if (nodeObject == null)
				return new Node(this);
			INode node = (INode)nodeObject;
			node.ParentHierarchy = this;
			return node;
		}

		public override IList GetChildren(INode node)
		{
			if (node == null || node == RootNode)
			{
				// The parent hierarchy is set again on every connection before the copy is
				// returned, so tree nodes always point back to this service.
				foreach (IDataConnection connection in connections)
					connection.ParentHierarchy = this;
				return (ArrayList)connections.Clone();
			}
			return new ArrayList();
		}

		/// <summary>
		/// Reloads the connection's objects; a closed connection is only redrawn, unless
		/// <paramref name="open"/> asks to open it first.
		/// </summary>
		public void SmartRefresh(IDataConnection connection, bool open)
		{
			// The connection is opened only when asked; a failed open is reported, and nothing is
			// refreshed.
			if (open && !connection.IsOpen)
			{
				try
				{
					connection.Open();
				}
				catch (Exception e)
				{
					ServiceManager.HandleException(null, e);
					return;
				}
			}
			bool reloaded = false;
			if (connection.IsOpen)
			{
				// For an open connection, its cached children and hierarchy are cleared. reloaded
				// becomes true only when that hierarchy is shown in a window, which then reloads
				// it.
				connection.ConnectionSupport.ClearChildren();
				HierarchyBase hierarchy = connection.ConnectionSupport.Hierarchy as HierarchyBase;
				if (hierarchy != null)
				{
					hierarchy.ClearHierarchy();
					reloaded = hierarchy.HierarchyWindow != null;
				}
			}
			// The node's status is updated in every case; the node itself is redrawn only when no
			// window reload took place.
			UpdateNodeStatus(connection);
			if (!reloaded && HierarchyWindow != null)
				HierarchyWindow.RefreshNode(connection);
		}

		/// <summary>
		/// Refreshing a connection drops the objects it loaded, so they are read again.
		/// </summary>
		public override void StartRefresh(INode node)
		{
			// A connection node refreshes through SmartRefresh without being opened; any other
			// node refreshes the whole tree.
			IDataConnection connection = node as IDataConnection;
			if (connection != null)
			{
				SmartRefresh(connection, false);
				return;
			}
			if (HierarchyWindow != null)
				HierarchyWindow.RefreshHierarchy(this);
		}

		public override IList GetContextMenuItems(INode node)
		{
			ArrayList items = new ArrayList();
			// A node supplies its own menu items; the empty area gets only New Connection.
			if (node != null)
				node.GetContextMenuItems(items);
			else
				items.Add(new ContextMenuItem(SR.NewConnectionCmdText, new EventHandler(NewConnectionClick)));
			return items;
		}

		public override bool RemoveNode(INode node)
		{
			IDataConnection connection = node as IDataConnection;
			// Only connection nodes can be removed, and only after the node confirms; OnDelete is
			// then called on the node, and the window drops it.
			if (connection == null || !node.ConfirmDeleteNode())
				return false;
			node.OnDelete();
			if (HierarchyWindow != null)
				HierarchyWindow.DeleteNode(node);
			return true;
		}

		#endregion

		#region Commands

		/// <summary>
		/// Registers the connection commands: New Connection and the transaction commands.
		/// </summary>
		public static void SetupUI(ICommandTarget commandTarget)
		{
			// Each command is first added to the command list and then bound to its handlers on
			// the target. Begin has its own status handler, while Commit and Rollback share one.
			ServiceManager.Commands.AddCommand(ConfigRes.CmdNewConnection, ConfigRes.GroupStandard,
				ConfigRes.CategoryDatabase, SR.NewConnectionCmdText, SR.NewConnectionCmdToolTip, -1, true, true);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewConnection, ConfigRes.GroupStandard,
				new CommandHandler(NewConnection_Execute), null);

			ServiceManager.Commands.AddCommand(ConfigRes.CmdBeginTrans, ConfigRes.GroupStandard,
				ConfigRes.CategoryDatabase, SR.BeginTransCmdText, SR.BeginTransCmdToolTip, -1, true, true);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdBeginTrans, ConfigRes.GroupStandard,
				new CommandHandler(BeginTrans_Execute), new CommandHandler(BeginTrans_UpdateStatus));

			ServiceManager.Commands.AddCommand(ConfigRes.CmdCommitTrans, ConfigRes.GroupStandard,
				ConfigRes.CategoryDatabase, SR.CommitTransCmdText, SR.CommitTransCmdToolTip, -1, true, true);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdCommitTrans, ConfigRes.GroupStandard,
				new CommandHandler(CommitTrans_Execute), new CommandHandler(EndTrans_UpdateStatus));

			ServiceManager.Commands.AddCommand(ConfigRes.CmdRollbackTrans, ConfigRes.GroupStandard,
				ConfigRes.CategoryDatabase, SR.RollbackTransCmdText, SR.RollbackTransCmdToolTip, -1, true, true);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdRollbackTrans, ConfigRes.GroupStandard,
				new CommandHandler(RollbackTrans_Execute), new CommandHandler(EndTrans_UpdateStatus));
		}

		private static void NewConnectionClick(object sender, EventArgs e)
		{
			CommandStatus status = CommandStatus.NotHandled;
			// The menu item reuses the command handler, and the status it sets is ignored.
			NewConnection_Execute(null, ref status);
		}

		private static void NewConnection_Execute(ICommand command, ref CommandStatus status)
		{
			// The command is marked handled even if it then fails or the user cancels.
			status = CommandStatus.Handled;
			try
			{
				// With no providers, the thrown error is shown by the catch below.
				if (ServiceManager.Providers.Count == 0)
					throw new DbToolsException(SR.IdeDataConnectionService_NoProviders);
				IDataConnectionEditorForm form = new DataConnectionEditorForm();
				IDataConnection connection = form.CreateConnection();
				if (connection == null)
					return;
				// The connection is added, saved and made current, and then selected in the
				// explorer tree if the tree is shown.
				ServiceManager.Connections.AddConnection(connection);
				if (ServiceManager.Explorer.HierarchyWindow != null)
					ServiceManager.Explorer.HierarchyWindow.SelectNode(connection, false);
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(null, e);
			}
		}

		private static IDataConnectionSupport CurrentSupport
		{
			get
			{
				IDataConnection connection = ServiceManager.Connections.CurrentConnection;
				// Null when no connection is current, when it is invalid, or when its support was
				// never created; the commands then do nothing and their status handlers disable
				// them.
				if (connection == null || !connection.IsValid || !connection.IsConnectionSupportCreated)
					return null;
				return connection.ConnectionSupport;
			}
		}

		private static void BeginTrans_Execute(ICommand command, ref CommandStatus status)
		{
			status = CommandStatus.Handled;
			try
			{
				IDataConnectionSupport support = CurrentSupport;
				if (support != null)
				{
					// The support is opened before the transaction starts.
					support.Open();
					support.BeginTransaction();
				}
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(null, e);
			}
		}

		private static void CommitTrans_Execute(ICommand command, ref CommandStatus status)
		{
			status = CommandStatus.Handled;
			try
			{
				IDataConnectionSupport support = CurrentSupport;
				if (support != null)
					support.Commit();
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(null, e);
			}
		}

		private static void RollbackTrans_Execute(ICommand command, ref CommandStatus status)
		{
			status = CommandStatus.Handled;
			try
			{
				IDataConnectionSupport support = CurrentSupport;
				if (support != null)
					support.Rollback();
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(null, e);
			}
		}

		private static void BeginTrans_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			IDataConnectionSupport support = CurrentSupport;
			// Begin needs an open support without a transaction, while Commit and Rollback below
			// need an open support inside one.
			command.Enabled = support != null && support.IsOpen && !support.InTransaction;
			status = CommandStatus.Handled;
		}

		private static void EndTrans_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			IDataConnectionSupport support = CurrentSupport;
			command.Enabled = support != null && support.IsOpen && support.InTransaction;
			status = CommandStatus.Handled;
		}

		#endregion
	}
}
