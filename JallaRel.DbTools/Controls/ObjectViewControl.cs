/*
 * Lists the database objects of the current connection in a tree, filtered by a name search box.
 * RefreshObjects rereads the top-level folders and their objects through the connection's object
 * manager and keeps the names that contain the search text. FillTree then sorts them and builds
 * either type groups or a flat list, depending on nodesKind. This runs whenever the control
 * becomes visible, the current connection changes while it is visible, the search text changes, or
 * the view kind is switched from the right-click menu. Double-click opens an object's editor, and
 * the menu can also select the object in the explorer tree.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The Object View tool window: the objects of the current connection's database, grouped
	/// by type or sorted, filtered by a search text; objects open in their editor or are shown
	/// in the Database Explorer.
	/// </summary>
	public class ObjectViewControl : ToolWindowControl
	{
		#region Fields

		private TextBox edSearch;
		private TreeView tvObjects;
		/// <summary>
		/// Decides how FillTree arranges the nodes: grouped under one node per type, flat and
		/// sorted by type then name, or flat by name only.
		/// </summary>
		private ObjectViewNodesKind nodesKind = ObjectViewNodesKind.GroupByType;
		/// <summary>
		/// The connection read by the last RefreshObjects call.
		/// </summary>
		private IDataConnection connection;

		#endregion

		public ObjectViewControl()
		{
			edSearch = new TextBox();
			edSearch.Dock = DockStyle.Top;
			edSearch.TextChanged += new EventHandler(edSearch_TextChanged);
			tvObjects = new TreeView();
			tvObjects.Dock = DockStyle.Fill;
			tvObjects.HideSelection = false;
			tvObjects.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tvObjects_NodeMouseDoubleClick);
			tvObjects.NodeMouseClick += new TreeNodeMouseClickEventHandler(tvObjects_NodeMouseClick);
			Controls.Add(tvObjects);
			Controls.Add(edSearch);
			// The handler is attached only if the connection service already exists when the
			// control is built.
			if (ServiceManager.Connections != null)
				ServiceManager.Connections.CurrentConnectionChanged += new EventHandler(Connections_CurrentConnectionChanged);
		}

		public static Control ObjectViewControlCreator()
		{
			return new ObjectViewControl();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Refreshing when the window becomes visible lets a hidden window skip database reads;
			// connection changes made while it was hidden are caught up here.
			if (Visible)
				RefreshObjects();
		}

		private void Connections_CurrentConnectionChanged(object sender, EventArgs e)
		{
			if (Visible)
				RefreshObjects();
		}

		/// <summary>
		/// Reads the objects of the current connection's database again.
		/// </summary>
		public void RefreshObjects()
		{
			// The connection is fetched again on every refresh, so the tree always follows the
			// current one.
			connection = ServiceManager.Connections == null ? null : ServiceManager.Connections.CurrentConnection;
			// BeginUpdate stops the tree from redrawing during the rebuild; the finally block
			// always calls EndUpdate, also on the early return and on errors.
			tvObjects.BeginUpdate();
			try
			{
				tvObjects.Nodes.Clear();
				// A missing or closed connection leaves the tree empty; nothing is opened here.
				if (connection == null || !connection.IsOpen)
					return;
				IDataConnectionSupport support = connection.ConnectionSupport;
				// The first CreateChildren call, with no parent, returns the top-level folders.
				// Only folders that are DbObjectCollection are expanded a second time to get their
				// objects; other entries are skipped.
				IList folders = support.DbObjectManager.CreateChildren(null, null, false, support.SchemaType, null);
				ArrayList objects = new ArrayList();
				foreach (object folder in folders)
				{
					DbObjectCollection collection = folder as DbObjectCollection;
					if (collection == null)
						continue;
					IList items = support.DbObjectManager.CreateChildren(null, collection, false, support.SchemaType, null);
					foreach (object item in items)
						if (item is DbObject && Matches(((DbObject)item).Name))
							objects.Add(item);
				}
				FillTree(objects);
			}
			catch (Exception e)
			{
				// Any failure goes to the program's exception handler, and the tree keeps whatever
				// was added before it.
				ServiceManager.HandleException(this, e);
			}
			finally
			{
				tvObjects.EndUpdate();
			}
		}

		private bool Matches(string name)
		{
			string filter = edSearch.Text.Trim();
			// This is a case-insensitive substring test against the trimmed search text, and an
			// empty or blank search matches every name. For example, " cust " matches both
			// "Customers" and "OldCustomer".
			return filter.Length == 0 || name.ToLower().IndexOf(filter.ToLower()) >= 0;
		}

		/// <summary>
		/// Orders DbObjects by name, ignoring case, and by object type first when byType is set.
		/// Both arguments must be DbObjects, or the casts throw.
		/// </summary>
		private class ObjectComparer : IComparer
		{
			private bool byType;

			public ObjectComparer(bool byType)
			{
				this.byType = byType;
			}

			public int Compare(object x, object y)
			{
				DbObject a = (DbObject)x;
				DbObject b = (DbObject)y;
				if (byType)
				{
					int result = string.Compare(a.ObjectType, b.ObjectType, true);
					if (result != 0)
						return result;
				}
				return string.Compare(a.Name, b.Name, true);
			}
		}

		private void FillTree(ArrayList objects)
		{
			// Both the grouped and the type-sorted views sort by type first, so groups appear in
			// type order with names sorted inside each group. Only SortAlphabetically sorts by
			// name alone.
			objects.Sort(new ObjectComparer(nodesKind != ObjectViewNodesKind.SortAlphabetically));
			Hashtable groups = new Hashtable();
			foreach (DbObject dbObject in objects)
			{
				// In the grouped view the group node already shows the type, so only the flat
				// views append it to the name in brackets.
				TreeNode node = new TreeNode(nodesKind == ObjectViewNodesKind.GroupByType ?
					dbObject.Name : dbObject.Name + " (" + dbObject.ObjectType + ")");
				node.Tag = dbObject;
				node.ToolTipText = dbObject.FullName;
				if (nodesKind == ObjectViewNodesKind.GroupByType)
				{
					// A group node is created the first time a type string appears and is kept in
					// the hashtable, so each type gets one group, added to the tree in sorted
					// order.
					TreeNode group = (TreeNode)groups[dbObject.ObjectType];
					if (group == null)
					{
						group = new TreeNode(dbObject.ObjectType);
						groups[dbObject.ObjectType] = group;
						tvObjects.Nodes.Add(group);
					}
					group.Nodes.Add(node);
				}
				else
					tvObjects.Nodes.Add(node);
			}
		}

		private void edSearch_TextChanged(object sender, EventArgs e)
		{
			RefreshObjects();
		}

		private DbObject SelectedObject
		{
			// Null when nothing is selected or the selected node is a group node.
			get { return tvObjects.SelectedNode == null ? null : tvObjects.SelectedNode.Tag as DbObject; }
		}

		private void GoToDefinition(object sender, EventArgs e)
		{
			DbObject dbObject = SelectedObject;
			if (dbObject == null)
				return;
			try
			{
				// The selected object is opened in its editor; errors go to the exception handler.
				DocumentUtils.EditObject(null, dbObject);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		private void GoToDeclaration(object sender, EventArgs e)
		{
			DbObject dbObject = SelectedObject;
			if (dbObject == null)
				return;
			try
			{
				HierarchyBase hierarchy = (HierarchyBase)dbObject.ConnectionSupport.Hierarchy;
				// The connection node is selected first, and then the object's path is expanded in
				// the connection's own hierarchy. The explorer is activated and the node selected
				// only when the path was found.
				ServiceManager.Explorer.HierarchyWindow.SelectNode(dbObject.ConnectionSupport.DataConnection, true);
				INode node = hierarchy.ExpandPath(dbObject.GetPath(), false, true);
				if (node != null)
				{
					ServiceManager.Explorer.Window.Activate();
					ServiceManager.Explorer.HierarchyWindow.SelectNode(node, false);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		private void SetKind(ObjectViewNodesKind kind)
		{
			nodesKind = kind;
			RefreshObjects();
		}

		private void tvObjects_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Only object nodes react; double-clicking a group node just toggles it as usual.
			if (e.Node.Tag is DbObject)
				GoToDefinition(sender, EventArgs.Empty);
		}

		private void tvObjects_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			// The clicked node is selected first, so the menu commands act on it through
			// SelectedObject.
			tvObjects.SelectedNode = e.Node;
			ContextMenu menu = new ContextMenu();
			MenuItem item;
			// Object commands appear only for object nodes. The view-kind items and Clear Search
			// are always present, with a check mark on the current kind.
			if (e.Node.Tag is DbObject)
			{
				menu.MenuItems.Add(new MenuItem(SR.ObjectView_GoToDefinition, new EventHandler(GoToDefinition)));
				menu.MenuItems.Add(new MenuItem(SR.ObjectView_GoToDeclaration, new EventHandler(GoToDeclaration)));
				menu.MenuItems.Add(new MenuItem("-"));
			}
			item = new MenuItem(SR.ObjectView_GroupByObjectType_MenuItemText, delegate { SetKind(ObjectViewNodesKind.GroupByType); });
			item.Checked = nodesKind == ObjectViewNodesKind.GroupByType;
			menu.MenuItems.Add(item);
			item = new MenuItem(SR.ObjectView_SortByObjectType_MenuItemText, delegate { SetKind(ObjectViewNodesKind.SortByObjectType); });
			item.Checked = nodesKind == ObjectViewNodesKind.SortByObjectType;
			menu.MenuItems.Add(item);
			item = new MenuItem(SR.ObjectView_SortAlphabetically_MenuItemText, delegate { SetKind(ObjectViewNodesKind.SortAlphabetically); });
			item.Checked = nodesKind == ObjectViewNodesKind.SortAlphabetically;
			menu.MenuItems.Add(item);
			menu.MenuItems.Add(new MenuItem("-"));
			// Clearing the search fires edSearch_TextChanged, which refreshes the tree.
			menu.MenuItems.Add(new MenuItem(SR.ObjectView_ClearSearchItemText, delegate { edSearch.Text = string.Empty; }));
			menu.Show(tvObjects, e.Location);
		}
	}
}
