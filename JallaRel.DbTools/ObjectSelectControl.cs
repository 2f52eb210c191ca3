/*
 * Provides a two-pane picker: the hcObjects tree on the left, and on the right a sorted list
 * (lbxDbObjects) of the leaf nodes that are checked in it. The add, remove, Delete-key and
 * double-click actions never edit the list directly; they check or uncheck tree nodes. The tree's
 * NodeStateChanged event then calls ExpandNodes(IList), which brings the list and the
 * _selectedObjects type/name map into line with the checked nodes and raises
 * SelectedObjectsChanged. StoreTree snapshots the checked nodes and the selected path so
 * RestoreTree can re-apply them after the tree is rebuilt; RestoreTree uses up that snapshot, so
 * it must follow StoreTree. The Lock/Unlock events bracket long operations so outside listeners
 * can block input.
 */
namespace JallaRel.DbTools
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Utils;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.XtraEditors;


	public class ObjectSelectControl : ScalableControl
	{
		#region Variables

		IHierarchy _hierarchy = null;
		string _path = null;
		/// <summary>
		/// Maps an object type name to a SortedList of object name to INode. Names are therefore
		/// unique within a type, and a second node with the same type and name is not added.
		/// </summary>
		private Hashtable _selectedObjects = new Hashtable();
		private bool _useFullName = true;
		private bool _showHeader = false;
		/// <summary>
		/// Nodes captured by StoreTree; RestoreTree re-checks them and then empties the list.
		/// </summary>
		IList _storedObjects = new ArrayList();
		/// <summary>
		/// While true, ExpandNodes writes false into _modified, so checks made by SelectRootObjects
		/// do not count as user edits.
		/// </summary>
		bool _initializingNodes = false;
		bool _modified = false;
		/// <summary>
		/// True during the bulk re-check in SelectObjects; EnableControls keeps all four buttons
		/// disabled while it is set.
		/// </summary>
		bool _inImageHolder = false;
		/// <summary>
		/// Stays false until the constructor finishes, so OnResizeControl skips the bounds changes
		/// made inside InitializeComponent.
		/// </summary>
		bool _listedResize = false;
		#endregion

		#region Events
		public event EventHandler SelectedObjectsChanged;
		public event EventHandler Lock;
		public event EventHandler Unlock;
		#endregion

		#region Constructor
		public ObjectSelectControl()
		{
			InitializeComponent();

			// Each image is cloned so that MakeTransparent changes a private copy, not the bitmap
			// held by the image repository.
			btAdd.Image = (Image)ServiceManager.ImageRepository.GetImage(1201).Clone();
			((Bitmap) btAdd.Image).MakeTransparent(Color.Fuchsia);

			this.btRemove.Image = (Image)ServiceManager.ImageRepository.GetImage(1200).Clone();
			((Bitmap) btRemove.Image).MakeTransparent(Color.Fuchsia);

			this.btAddAll.Image = (Image)ServiceManager.ImageRepository.GetImage(1205).Clone();
			((Bitmap) btAddAll.Image).MakeTransparent(Color.Fuchsia);

			this.btRemoveAll.Image = (Image)ServiceManager.ImageRepository.GetImage(1204).Clone();
			((Bitmap) btRemoveAll.Image).MakeTransparent(Color.Fuchsia);

			_listedResize = true;
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Properties
		public bool HasNodes
		{
			// True once at least one hierarchy implementer has been added to the tree.
			get{ return this.hcObjects.ImplolementerCollection.Count > 0;}
		}

		public Hashtable SelectedObjects {
			get { return _selectedObjects; }
		}

		public bool ShowHeader
		{
			get { return _showHeader; }
			set 
			{ 
				_showHeader = value;
				// A height of 0 collapses the header panel and hides both labels.
				this.pnHeader.Height = _showHeader ? 24 : 0;
			}
		}

		public string LeftText 
		{
			get { return lbLeftText.Text; }
			set { lbLeftText.Text = value; }
		}

		public string RightText 
		{
			get { return lbRightText.Text; }
			set { lbRightText.Text = value; }
		}

		/// <summary>
		/// Adds up the entry counts of the per-type lists; for example, 2 tables and 3 views give
		/// 5.
		/// </summary>
		public int SelectedObjectsCount
		{
			get 
			{
				int cnt=0;
				
				foreach(DictionaryEntry type in _selectedObjects)
				{
					cnt+=(((SortedList)type.Value).Count);
				}

				return cnt;
			}
		}

		public bool UseFullName 
		{
			get { return _useFullName; }
			set { _useFullName = value; }
		}

		public bool Modified 
		{
			get { return _modified; }
		}
		#endregion

		#region Methods
		public void Clear()
		{
			this.hcObjects.ClearHierarchies();
			ClearObjects();
		}

		public void ClearObjects()
		{
			lbxDbObjects.Items.Clear();
			_selectedObjects.Clear();
			OnSelectedObjectsChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Clears only when a non-null hierarchy is passed; a null still replaces _hierarchy and is
		/// handed to AddHierarchy.
		/// </summary>
		public void InitializeTree(IHierarchy hierarchy)
		{
			if(hierarchy != null)
				Clear();

			_hierarchy = hierarchy;
			this.hcObjects.AddHierarchy(hierarchy);
		}

		/// <summary>
		/// Unchecks everything, then checks each named path that ExpandPath can resolve; names that
		/// resolve to null are skipped silently.
		/// </summary>
		public void SelectRootObjects(string[] objectNames)
		{
			_initializingNodes = true;

			try
			{
				SelectRootObject(null);

				foreach(string objectName in objectNames)
				{
					INode node = _hierarchy.ExpandPath(objectName, false, true);
					if(node != null)
						hcObjects.SetNodeChecked(node, true);
				}
			}
			finally
			{
				_initializingNodes = false;
			}
		}

		/// <summary>
		/// Returns "" when the selected node is not a DbObjectNode, and flattens every selected
		/// node from all type lists into _storedObjects.
		/// </summary>
		public string StoreTree()
		{
			INode selectedNode = (hcObjects.SelectedNodes.Length > 0 ? hcObjects.SelectedNodes[0] : null);
			
			_path =  (selectedNode is DbObjectNode ? ((DbObject) selectedNode.NodeObject).GetPath() : string.Empty);
			_storedObjects.Clear();

			foreach(DictionaryEntry type in SelectedObjects)
			{
				foreach(DictionaryEntry obj in ((SortedList)type.Value))
				{
					_storedObjects.Add(obj.Value);
				}
			}

			return _path;
		}

		/// <summary>
		/// An empty expandPath keeps the path saved by StoreTree. A null _path (no prior StoreTree)
		/// skips the selection step, and an empty one selects the current implementer's root. The
		/// finally block clears the snapshot, so a repeated call re-checks nothing.
		/// </summary>
		public void RestoreTree(string expandPath)
		{
			if (expandPath != string.Empty)
				_path = expandPath;

			try
			{
				SelectObjects(_storedObjects);

				if (_path != null)
				{
					INode n = null;

					if (_path == string.Empty)
					{
						hcObjects.NavigateBack();

						if (hcObjects.CurrentImpl != null)
							n = (INode)hcObjects.CurrentImpl.RootNode;
					}
					else
					{
						n = _hierarchy.ExpandPath(_path, false, true);
						hcObjects.NavigateBack();
					}

					if (n != null)
						hcObjects.SelectNode(n, true);
				}
			}
			finally
			{
				_storedObjects.Clear();
				_path = null;
			}
		}

		/// <summary>
		/// Finds the counterpart of node in the current hierarchy, expanding its last level, then
		/// checks it and scrolls it into view; returns false when no counterpart is found.
		/// </summary>
		public bool CheckNode(INode node)
		{
			ServiceManager.Wait.Start();
			OnLocked();

			try
			{
				INode n = ExpandNodePath(node, true);

				if(n != null)
					SelectNode(n);

				return n != null;
			}
			finally
			{
				OnUnlocked();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Exceptions from ExpandPath are swallowed. A found node is selected and scrolled into
		/// view but not checked.
		/// </summary>
		public void ExpandNodeByPath(string path)
		{
			if(MiscUtils.IsEmpty(path))
				return;

			INode node = null;
			try
			{
				node = _hierarchy.ExpandPath(path, true, true);
			}
			catch
			{
				return;
			}

			if (node != null)
			{
				hcObjects.SelectNode(node, false);
				hcObjects.SetTopNode(node);
			}
		}

		public void StopRefresh(bool wait)
		{
			if(_hierarchy==null)
				return;

			this.Cursor = Cursors.WaitCursor;

			try
			{
				if(wait)
				{
					// Pumps messages until the hierarchy stops refreshing, keeping the UI
					// responsive while the loop spins.
					while(_hierarchy.IsRefreshing)
						Application.DoEvents();
				}
				else
				{
					if(_hierarchy.IsRefreshing)
						_hierarchy.StopRefresh();
				}
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		#endregion

		#region Sizing

		public void SelectFirstNode()
		{
			ImplHolder impl =  hcObjects.CurrentImpl;
			
			if(impl != null)
			{
				hcObjects.SelectImpl(impl);
				hcObjects.SetTreeRoot(impl);				
			}
		}

		/// <summary>
		/// The layout pass runs even when the base call throws NotSupportedException, and the
		/// exception is then rethrown.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			try
			{
				base.SetBoundsCore (x, y, width, height, specified);
				OnResizeControl();
			}
			catch(NotSupportedException)
			{
				OnResizeControl();
				throw;
			}
		}

		/// <summary>
		/// Each stored node is located again by path and checked only when the found node carries
		/// the same NodeObject (compared with ==). The BeginUpdate/EndUpdate pairs suppress
		/// repainting for the whole batch.
		/// </summary>
		private void SelectObjects(IList selectedList)
		{
			if(selectedList.Count == 0)
				return;

			ServiceManager.Wait.Start();
			OnLocked();
			_inImageHolder = true;

			hcObjects.BeginUpdate();
			lbxDbObjects.BeginUpdate();

			try
			{
				foreach(INode node in selectedList)
				{
					INode foundNode = ExpandNodePath(node, false);
					
					if(foundNode != null && foundNode.NodeObject == node.NodeObject)
						hcObjects.SetNodeChecked(foundNode, true);
				}
			}
			finally
			{
				lbxDbObjects.EndUpdate();
				hcObjects.EndUpdate();

				_inImageHolder = false;
				OnUnlocked();
				EnableControls();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Unchecks the tree from startNode (both callers pass null), empties the map and the list,
		/// and raises SelectedObjectsChanged even if nothing was selected.
		/// </summary>
		private void SelectRootObject(INode startNode)
		{
			ServiceManager.Wait.Start();

			try
			{
				hcObjects.SetTreeNodesChecked(startNode, false);
				_selectedObjects.Clear();

				lbxDbObjects.Items.Clear();

				OnSelectedObjectsChanged(EventArgs.Empty);
			}
			finally
			{
				EnableControls();
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Only leaf nodes without a nested hierarchy are counted. The type key is ConfigRes.Text
		/// for string node objects and "Table" otherwise, but a DbCollectionNode parent's type name
		/// overrides it. The name key is the node text for strings, or Name/FullName according to
		/// UseFullName.
		/// </summary>
		private void ExpandNodes(INode startNode,bool checkNodes)
		{
			// Any call marks the control modified unless SelectRootObjects is running.
			_modified = !_initializingNodes;

			bool isText = startNode.NodeObject is string;

			if (startNode.IsAlwaysLeaf && !startNode.HasNestedHierarchy)
			{
				string objType = isText ? ConfigRes.Text : "Table";

				if(startNode.ParentNode != null && startNode.ParentNode is DbCollectionNode )
					objType = ((DbObjectCollection) ((DbCollectionNode)startNode.ParentNode).NodeObject).DbObjectTypeName;

				string objName = isText ? startNode.Text : GetObjectName((DbObject)startNode.NodeObject);

				if(checkNodes)
				{
					if (!_selectedObjects.ContainsKey(objType))
						_selectedObjects.Add(objType,new SortedList());

					SortedList subTable = (SortedList)_selectedObjects[objType];

					if(!subTable.ContainsKey(objName))
					{
						subTable[objName]=startNode;
						lbxDbObjects.Items.Add(startNode);
					}
				}
				else
				{
					if(_selectedObjects.ContainsKey(objType))
					{
						SortedList subTable = (SortedList)_selectedObjects[objType];

						if(subTable.ContainsKey(objName))
						{
							int selectIndex = -1;

							INode item=(INode)subTable[objName];

							// When the removed item lies above the current selection, the
							// selection moves up one so the same item stays highlighted; for
							// example, with index 4 selected and index 1 removed, the selection
							// becomes 3.
							if(lbxDbObjects.Items.IndexOf(item) < lbxDbObjects.SelectedIndex)
							{
								selectIndex = lbxDbObjects.SelectedIndex - 1;

								if(selectIndex < 0)
									selectIndex = 0;
							}

							subTable.Remove(objName);
							lbxDbObjects.Items.Remove(item);

							if(lbxDbObjects.Items.Count > 0 && selectIndex != -1)
								lbxDbObjects.SelectedIndex = selectIndex;
						}
					}
				}
			}
		}

        /// <summary>
        /// First adds the items in listItems that are not yet shown, then removes shown items that
        /// are no longer in listItems.
        /// </summary>
        private void ExpandNodes(IList listItems)
        {
            try
            {
                foreach (INode item in listItems)
                {
                    if (lbxDbObjects.Items.IndexOf(item) == -1)
                        ExpandNodes(item, true);
                }

                for (int i = 0; i < lbxDbObjects.ItemCount; i++)
                {
                    INode node = (INode)lbxDbObjects.Items[i];
                    if (!listItems.Contains(node))
                    {
                        ExpandNodes(node, false);
                        // Removing an item shifts the later ones down, so the index is stepped
                        // back to revisit the same slot.
                        i--;
                    }
                }
            }
            finally
            {
                EnableControls();          
            }
        }

		private string GetObjectName(IDbObject obj)
		{
			return !UseFullName ? obj.Name : obj.FullName;
		}

		private void SelectNode(INode nodeToSelect)
		{
			hcObjects.SetNodeChecked(nodeToSelect, true);
			hcObjects.SelectNode(nodeToSelect, false);
			hcObjects.SetTopNode(nodeToSelect);
		}

		#region Event Functions
		private void OnSelectedObjectsChanged(EventArgs e)
		{
			if(SelectedObjectsChanged != null)
				SelectedObjectsChanged(this, e);
		}
		#endregion 

		/// <summary>
		/// Enforces a minimum width of 250 and a select-panel height of 150. Each pane gets half of
		/// the width left beside the buttons, less 6: with width 488 and 24-pixel buttons,
		/// (488-24)/2-6 = 226.
		/// </summary>
		private void OnResizeControl()
		{
			if(!_listedResize) 
				return;

			if(Width < 250)
				Width = 250;

			if(pnSelect.Height < 150)
				Height = 150 + pnHeader.Height;

			int spaceBetweenControls = 6;
		
			int selectedObjectNodeWidth = (Width - btAdd.Width) / 2 - spaceBetweenControls;
			hcObjects.Width = lbxDbObjects.Width = selectedObjectNodeWidth;
			lbRightText.Left = lbxDbObjects.Left;
			btAdd.Left = btAddAll.Left = btRemove.Left = btRemoveAll.Left = hcObjects.Right + spaceBetweenControls;
			int panelHeight = pnSelect.Height / 2;
			setAddRemoveButtonsTops(panelHeight, 14);

			// If the 14-pixel spacing pushes the last button below the list, the stack is redone
			// with 7-pixel spacing.
			if(this.btRemoveAll.Bottom > lbxDbObjects.Bottom)
				setAddRemoveButtonsTops(panelHeight, 7);
		}

		/// <summary>
		/// Stacks the add buttons above the panel midline and the remove buttons below it. For
		/// example, with panelHeight 172, 24-pixel buttons and spacing 14: btAdd 134, btAddAll 96,
		/// btRemove 186, btRemoveAll 224.
		/// </summary>
		private void setAddRemoveButtonsTops(int panelHeight, byte spaceBetweenButtons)
		{
			btAdd.Top = panelHeight - btAdd.Height - spaceBetweenButtons;
			btAddAll.Top = btAdd.Top - (btAdd.Height + spaceBetweenButtons);
			btRemove.Top = panelHeight + spaceBetweenButtons;
			btRemoveAll.Top = btRemove.Top + btAdd.Height + spaceBetweenButtons;
		}

		/// <summary>
		/// Add needs a selected node that is not yet checked, and Add All needs at least one
		/// non-empty implementer; neither is allowed while refreshing. Remove needs a list
		/// selection and Remove All needs list items. All four are off during a bulk re-check.
		/// </summary>
		private void EnableControls()
		{
			btAdd.Enabled = 
				!_hierarchy.IsRefreshing
				&& hcObjects.GetSelectedNode() != null 
				&& !hcObjects.IsNodeChecked(hcObjects.GetSelectedNode())
				&& !_inImageHolder;
			bool checkedNodes = false;

			foreach(ImplHolder impl in hcObjects.ImplolementerCollection)
			{
				if(!impl.Empty)
				{
					checkedNodes = true;
					break;
				}
			}

			btAddAll.Enabled = !_hierarchy.IsRefreshing && (hcObjects.ImplolementerCollection.Count >  0) && !_inImageHolder
				&& checkedNodes;
			btRemove.Enabled = lbxDbObjects.SelectedIndex > -1 && !_inImageHolder;
			btRemoveAll.Enabled = lbxDbObjects.ItemCount > 0 && !_inImageHolder;
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Builds a path for ExpandPath in the current hierarchy. For DbObject nodes, a dependency
		/// is first unwrapped to its target. The path is schema-specific only under a
		/// DataConnectionHierarchy, with triggers using their alternative path; under other
		/// hierarchies it stays empty.
		/// </summary>
		INode ExpandNodePath(INode node, bool expandLastPath)
		{
			string path = string.Empty;

			if (node.NodeObject is DbObject) 
			{
				DbObject obj = (DbObject) node.NodeObject;
					
				if (obj is DbDependency)
					obj = ((DbDependency)obj).DbObject;

				if (_hierarchy is DataConnectionHierarchy)
				{
					SchemaType schemaType = ((DataConnectionHierarchy) _hierarchy).SchemaType;

					if (obj is DbTrigger)
						path = ((DbTrigger) obj).GetAlternativePath(schemaType);
					else
						path = obj.GetPath(schemaType);
				}
			}
			else 
			{
				path = node.Text;
				
				for(INode parentNode = node.ParentNode ;parentNode != null;parentNode = parentNode.ParentNode)
					path = (!MiscUtils.IsEmpty(path) ? parentNode.Text + '\x1' + path : parentNode.Text);
			}
			// Pumps pending messages before what may be a slow expansion.
			Application.DoEvents();

			try
			{
				return _hierarchy is HierarchyBase 
					? ((HierarchyBase) _hierarchy).ExpandPath(path, expandLastPath, true)
					: null;
			}
			catch(Exception exception)
			{
				// Failures are reported through the service manager and turned into a null result,
				// so callers treat them as not found.
				ServiceManager.HandleException(this, exception);
				return null;
			}
		}
		#endregion

		#region  Methods

		#region Designer
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnHeader;
		private System.Windows.Forms.Panel pnSelect;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label lbLeftText;
		private System.Windows.Forms.Label lbRightText;
		private JallaRel.DbTools.Controls.HierarchyControl hcObjects;
		private ListBoxControl lbxDbObjects;
		private SimpleButton btRemoveAll;
		private SimpleButton btAdd;
		private SimpleButton btRemove;
		private SimpleButton btAddAll;
		private System.Windows.Forms.ImageList hierarchyImageList;

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.hcObjects = new JallaRel.DbTools.Controls.HierarchyControl();
            this.lbLeftText = new System.Windows.Forms.Label();
            this.lbRightText = new System.Windows.Forms.Label();
            this.pnHeader = new System.Windows.Forms.Panel();
            this.pnSelect = new System.Windows.Forms.Panel();
            this.lbxDbObjects = new DevExpress.XtraEditors.ListBoxControl();
            this.btRemove = new DevExpress.XtraEditors.SimpleButton();
            this.btAdd = new DevExpress.XtraEditors.SimpleButton();
            this.btRemoveAll = new DevExpress.XtraEditors.SimpleButton();
            this.btAddAll = new DevExpress.XtraEditors.SimpleButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.hierarchyImageList = new System.Windows.Forms.ImageList(this.components);
            this.pnHeader.SuspendLayout();
            this.pnSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbxDbObjects)).BeginInit();
            this.SuspendLayout();
            // 
            // lbLeftText
            // 
            this.lbLeftText.AutoSize = true;
            this.lbLeftText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbLeftText.Location = new System.Drawing.Point(0, 8);
            this.lbLeftText.Name = "lbLeftText";
            // 
            // lbRightText
            // 
            this.lbRightText.AutoSize = true;
            this.lbRightText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbRightText.Location = new System.Drawing.Point(263, 8);
            this.lbRightText.Name = "lbRightText";
            // 
            // pnHeader
            // 
            this.pnHeader.Controls.Add(this.lbLeftText);
            this.pnHeader.Controls.Add(this.lbRightText);
            this.pnHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnHeader.Location = new System.Drawing.Point(0, 0);
            this.pnHeader.Name = "pnHeader";
            this.pnHeader.Size = new System.Drawing.Size(488, 32);
            // 
            // pnSelect
            // 
            this.pnSelect.Controls.Add(this.lbxDbObjects);
            this.pnSelect.Controls.Add(this.btRemove);
            this.pnSelect.Controls.Add(this.btAdd);
            this.pnSelect.Controls.Add(this.btRemoveAll);
            this.pnSelect.Controls.Add(this.btAddAll);
            this.pnSelect.Controls.Add(this.hcObjects);
            this.pnSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnSelect.Location = new System.Drawing.Point(0, 32);
            this.pnSelect.Name = "pnSelect";
            this.pnSelect.Size = new System.Drawing.Size(488, 344);
            // 
            // hcObjects
            // 
            this.hcObjects.Dock = System.Windows.Forms.DockStyle.Left;
            this.hcObjects.AllowPopupMenu = false;
            this.hcObjects.AllowNodeChecks = true;
            this.hcObjects.ImageHolder = false;
            this.hcObjects.Location = new System.Drawing.Point(0, 0);
            this.hcObjects.MultiSelect = false;
            this.hcObjects.Name = "hcObjects";
            this.hcObjects.Size = new System.Drawing.Size(222, 251);
            this.hcObjects.ReadOnly = true;
            this.hcObjects.RecursiveCheck = true;
            this.hcObjects.TabIndex = 0;
            this.hcObjects.NodeStateChanged += new JallaRel.DbTools.Controls.NodeStateChangeEventHandler(this.hcObjects_NodeStateChanged);
            this.hcObjects.SelectionChanged += new System.EventHandler(this.hcObjects_SelectionChanged);
            this.hcObjects.Lock += new System.EventHandler(this.ObjectSelectControl_Lock);
            this.hcObjects.Unlock += new System.EventHandler(this.ObjectSelectControl_Unlock);
            // 
            // lbxDbObjects
            // 
            this.lbxDbObjects.Dock = System.Windows.Forms.DockStyle.Right;
            this.lbxDbObjects.Location = new System.Drawing.Point(263, 0);
            this.lbxDbObjects.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.lbxDbObjects.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lbxDbObjects.Name = "lbxDbObjects";
            this.lbxDbObjects.Size = new System.Drawing.Size(222, 252);
            this.lbxDbObjects.TabIndex = 5;
            this.lbxDbObjects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbxDbObjects_KeyDown);
            this.lbxDbObjects.DoubleClick += new System.EventHandler(this.hcObjectsListBox_DoubleClick);
            this.lbxDbObjects.SelectedIndexChanged += new System.EventHandler(this.lbxDbObjects_SelectedIndexChanged);
            this.lbxDbObjects.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbxDbObjects_MouseMove);
            this.lbxDbObjects.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.listViewObjects_DrawItem);
            // 
            // btRemove
            // 
            this.btRemove.Enabled = false;
            this.btRemove.Location = new System.Drawing.Point(236, 153);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(24, 24);
            this.btRemove.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.btRemove.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btRemove.TabIndex = 3;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // btAdd
            // 
            this.btAdd.Enabled = false;
            this.btAdd.Location = new System.Drawing.Point(236, 115);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(24, 24);
            this.btAdd.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.btAdd.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btAdd.TabIndex = 2;
            this.btAdd.Click += new System.EventHandler(this.btSelect_Click);
            // 
            // btRemoveAll
            // 
            this.btRemoveAll.Enabled = false;
            this.btRemoveAll.Location = new System.Drawing.Point(236, 191);
            this.btRemoveAll.Name = "btRemoveAll";
            this.btRemoveAll.Size = new System.Drawing.Size(24, 24);
            this.btRemoveAll.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.btRemoveAll.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btRemoveAll.TabIndex = 4;
            this.btRemoveAll.Click += new System.EventHandler(this.btRemoveAll_Click);
            // 
            // btAddAll
            // 
            this.btAddAll.Location = new System.Drawing.Point(236, 77);
            this.btAddAll.Name = "btAddAll";
            this.btAddAll.Size = new System.Drawing.Size(24, 24);
            this.btAddAll.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.btAddAll.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btAddAll.TabIndex = 1;
            this.btAddAll.Click += new System.EventHandler(this.btAddAll_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // hierarchyImageList
            // 
            this.hierarchyImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.hierarchyImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.hierarchyImageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // ObjectSelectControl
            // 
            this.Controls.Add(this.pnSelect);
            this.Controls.Add(this.pnHeader);
            this.Name = "ObjectSelectControl";
            this.ScaleControls = false;
            this.Size = new System.Drawing.Size(488, 344);
            this.ShowHeader = false;
            this.pnHeader.ResumeLayout(false);
            this.pnSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lbxDbObjects)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		#region EventHandlers

		#region SelectList Events
		/// <summary>
		/// Unchecks the tree node; the resulting NodeStateChanged is what removes the entry from
		/// the list.
		/// </summary>
		private void btRemove_Click(object sender, System.EventArgs e)
		{
			hcObjects.SetNodeChecked((INode)lbxDbObjects.SelectedValue, false);
		}
				
		private void btSelect_Click(object sender, System.EventArgs e)
		{
			INode selectedNode = hcObjects.GetSelectedNode();
			
			if(selectedNode != null)
				hcObjects.SetNodeChecked(selectedNode, true);
		}
		
		private void btRemoveAll_Click(object sender, System.EventArgs e)
		{
			SelectRootObject(null);
		}

		private void btAddAll_Click(object sender, System.EventArgs e)
		{
			// A null node means every node in the tree.
			hcObjects.SetNodeChecked(null, true);
		}

		private void lbxDbObjects_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int index = lbxDbObjects.IndexFromPoint(new Point(e.X, e.Y));
			if (index ==-1)
			{
				lbxDbObjects.ToolTip = string.Empty;
				return;
			}

			string itemText = ((INode)lbxDbObjects.Items[index]).Text;
			Graphics graph = Graphics.FromHwnd(this.lbxDbObjects.Handle);
			// The tooltip shows only when the text, plus 31 pixels for the icon and margins, would
			// reach the list's width. The Graphics object is disposed straight away.
			bool showToopTip = (graph.MeasureString(itemText, lbxDbObjects.Font).Width + 31 >= lbxDbObjects.ClientSize.Width);
			graph.Dispose(); 
			graph = null;

			lbxDbObjects.ToolTip = (showToopTip ? itemText : string.Empty);
		}

		private void lbxDbObjects_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			EnableControls();
		}

		private void lbxDbObjects_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete && lbxDbObjects.SelectedIndex > -1)
			{
				hcObjects.SetNodeChecked((INode)lbxDbObjects.SelectedValue, false);
				e.Handled = true;
			}
		}

		private void hcObjectsListBox_DoubleClick(object sender, System.EventArgs e)
		{
			if(lbxDbObjects.SelectedIndex > -1)
				hcObjects.SetNodeChecked((INode)lbxDbObjects.SelectedValue, false);
		}

		/// <summary>
		/// Owner draw: fills the background according to selection state, draws the node icon at
		/// x=3, then draws the text 21 pixels to the right of it.
		/// </summary>
		private void listViewObjects_DrawItem(object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
		{
			if (e.Index == -1)
				return;

			Rectangle r = e.Bounds;
			string s = ((INode)e.Item).Text;
			Brush fgBrush;

			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) 
			{
				e.Graphics.FillRectangle(SystemBrushes.Highlight, r);
				fgBrush = SystemBrushes.HighlightText;
				DevExpress.Utils.Paint.XPaint.Graphics.DrawFocusRectangle(e.Graphics, r, SystemColors.Highlight, BaseListBoxViewInfo.GetContrastColor(SystemColors.Highlight));
			}
			else 
			{
				e.Graphics.FillRectangle(SystemBrushes.Window, r);
				fgBrush = SystemBrushes.WindowText;
			}
			int iconIndex = ((INode)e.Item).IconIndex;
			
			e.Graphics.DrawImage(ServiceManager.ImageRepository.GetImage(iconIndex),3,e.Bounds.Top);

			r.X += 21;
			r.Width -= 21;
			e.Graphics.DrawString(s, lbxDbObjects.Font, fgBrush, r);
			e.Handled = true;
		}
		#endregion

		private void hcObjects_SelectionChanged(object sender, System.EventArgs e)
		{
			EnableControls();
		}

		private void hcObjects_NodeStateChanged(object sender, NodeStateChangeEventArgs e)
		{
			// A non-leaf node can cascade checks through RecursiveCheck, so only then is the wait
			// indicator shown.
			bool isBackground = e.Node != null && !e.Node.IsAlwaysLeaf;

			if(isBackground)
				ServiceManager.Wait.Start();

			OnLocked();
			lbxDbObjects.BeginUpdate();
			// Sorting is turned off so item positions stay put while ExpandNodes adds and removes
			// by index; ascending order is restored in finally.
			lbxDbObjects.SortOrder = SortOrder.None;

			try
			{
				ExpandNodes(e.CheckedNode);
				OnSelectedObjectsChanged(EventArgs.Empty);
			}
			finally
			{
				lbxDbObjects.SortOrder = SortOrder.Ascending;
				lbxDbObjects.EndUpdate();
				OnUnlocked();

				if (isBackground)
					ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Handles the tree's own Lock event, wired in InitializeComponent, and is separate from
		/// this control's Lock event.
		/// </summary>
		private void ObjectSelectControl_Lock(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			lbxDbObjects.Enabled = btAdd.Enabled = btAddAll.Enabled 
				= btRemove.Enabled = btRemoveAll.Enabled = false;
		}

		private void ObjectSelectControl_Unlock(object sender, System.EventArgs e)
		{
			// If unlocking leaves nothing selected, the current implementer's root node is
			// selected so the buttons have a reference node.
			if(hcObjects.SelectedNodes.Length == 0 && hcObjects.CurrentImpl != null)
			{
				hcObjects.SelectNode((INode)hcObjects.CurrentImpl.RootNode, true);
			}

			this.Cursor = Cursors.Arrow;
			lbxDbObjects.Enabled = true;
			EnableControls();
		}
		#endregion

		#region OnLocked/OnUnlocked Events
		/// <summary>
		/// Raises this control's Lock event for outside listeners; CheckNode, SelectObjects and
		/// NodeStateChanged each pair it with OnUnlocked in a finally block.
		/// </summary>
		private void OnLocked()
		{
			if(Lock != null)
				Lock(this, EventArgs.Empty);
		}

		private void OnUnlocked()
		{
			if(Unlock != null)
				Unlock(this,EventArgs.Empty);
		}
		#endregion

		#endregion 
    }
}
