/*
 * Shows every open project as a hierarchy inside one HierarchyControl tool window. The constructor
 * loads the current projects and then follows ProjectAdded and ProjectRemoved. It attaches one
 * shared NodeChanged handler to each hierarchy and removes it again when the project leaves.
 * Selection and node changes refresh the property browser and the window caption, which shows the
 * current project's name. Drag-and-drop calls go to the hierarchy of the focused node, and the
 * base control's drag events run only when no node is focused.
 */
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools.Projects
{
	internal class ProjectManagerControl : ToolWindowControl, IHierarchyDropTarget
	{
		private System.ComponentModel.IContainer components = null;

		public ProjectManagerControl()
		{
			int er_code;
			// The code returned by Tracer.Enter is passed to Tracer.Leave at the end of the
			// constructor.
			er_code = Tracer.Enter("ProjectManagerControl");
			InitializeComponent();

			HelpKeyword = CommonHelpKeywords.ProjectExplorer;

			VisualStyle styleParams = ServiceManager.Windows.Style;
			this.projectManager = ServiceManager.ProjectManager as ProjectManager;

			// One delegate instance is stored and reused for every subscription and its matching
			// removal.
			this.nodeChangedHandler = new NodeEventHandler(this.project_NodeChanged);

			// Projects already open before the window existed are attached here; later ones arrive
			// through ProjectAdded.
			foreach (IProject project in this.projectManager.Projects)
			{
				((IHierarchy)project).NodeChanged += this.nodeChangedHandler;
                this.hierarchyControl.AddHierarchy((IHierarchy)project);
			}

			this.projectManager.ProjectAdded +=new EventHandler(projectManager_ProjectAdded);
			this.projectManager.ProjectRemoved +=new EventHandler(projectManager_ProjectRemoved);


            // SetupUI runs only after all existing hierarchies have been added.
            this.hierarchyControl.SetupUI();
            Tracer.Leave(er_code);
		}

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

        public IHierarchyWindow HierarchyWindow
        {
            get { return hierarchyControl; }
        }

		#region IShortcutContext Members
        public override string ShortcutContext
        {
            get { return "ProjectManager"; }
        }
		#endregion

		private INode SelectedNode
		{
			get
			{
				INode node = null;
				// Only the first selected node counts; with no selection, or a first item that is
				// not an INode, the result is null.
				if (this.hierarchyControl.SelectedNodes.Length > 0)
				{
					node = this.hierarchyControl.SelectedNodes[0] as INode;
				}
                return node;
			}
		}
		#region Event handlers

		private void hierarchyControl_SelectionChanged(object sender, EventArgs e)
		{
			UpdatePropertyBrowser();
			UpdateProjectCaption();
		}

		private void UpdatePropertyBrowser()
		{
			// Nothing happens when that tool window is not open; with no selected node, the
			// browser is cleared to null.
			IWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.ProjectManagerWindowId);
			if (window != null)
			{
                INode node = this.SelectedNode;
                window.SelectedObject = (node == null) ? null : node.GetBrowseObject();
			}
		}

		private void UpdateProjectCaption()
		{
			IProjectService manager = ServiceManager.ProjectManager;
			IToolWindow window = manager.Window as IToolWindow;
			if (manager.CurrentProject != null)
			{
				// For example, caption "Projects" with current project "Sales" becomes "Projects -
				// Sales"; with no current project the plain caption is kept.
				window.FullCaption = window.Caption + " - " + manager.CurrentProject.Name;
			}
			else
			{
				window.FullCaption = window.Caption;
			}
		}

		private void projectManager_ProjectAdded(object sender, EventArgs e)
		{
			IHierarchy project = sender as IHierarchy;
			// New projects get the same shared handler so removal can detach it.
			project.NodeChanged +=this.nodeChangedHandler;
            this.hierarchyControl.AddHierarchy(project);
		}

		private void projectManager_ProjectRemoved(object sender, EventArgs e)
		{
			(sender as IHierarchy).NodeChanged -= this.nodeChangedHandler;
            this.hierarchyControl.RemoveHierarchy(sender as IHierarchy);
			// Refreshes the browser because the removed project's node may have been the one
			// shown.
			UpdatePropertyBrowser();
		}
		#endregion

		private void project_NodeChanged(object sender, NodeEventArgs e)
		{
			// Only a change to the selected node refreshes the browser.
			if (this.SelectedNode == e.Node)
			{
				UpdatePropertyBrowser();
			}
			// A node without a parent is a project root, whose change can affect the project name
			// shown in the caption.
			if (e.Node.ParentNode == null)
			{
				UpdateProjectCaption();
			}
		}

		#region Drag handlers
		public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			// Forwards to the focused node's hierarchy rather than using the node argument,
			// passing the focused node and its effect back out.
			INode node2 = this.hierarchyControl.FocusedNode;
			if (node2 != null)
			{
				IHierarchyDropTarget target = node2.ParentHierarchy as IHierarchyDropTarget;
				return target.DragEnter(dataObject, keyState, node2, out effect);
			}
			DragEventArgs e = new DragEventArgs(dataObject, keyState, 0, 0, effect, effect);
			// With no focused node, the effect stays None and the base drag event runs with zero
			// coordinates.
			base.OnDragEnter(e);
			return 0;
		}

		public int DragLeave()
		{
			INode node = this.hierarchyControl.FocusedNode;
			if (node != null)
			{
				IHierarchyDropTarget target = node.ParentHierarchy as IHierarchyDropTarget;
				// Leave follows the same routing so the hierarchy that got DragEnter also gets
				// DragLeave.
				return target.DragLeave();
			}
			base.OnDragLeave(EventArgs.Empty);
			return 0;
		}

		public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			INode node2 = this.hierarchyControl.FocusedNode;
			if (node2 != null)
			{
				IHierarchyDropTarget target = node2.ParentHierarchy as IHierarchyDropTarget;
				return target.DragOver(dataObject, keyState, node2, out effect);
			}
			DragEventArgs e = new DragEventArgs(dataObject, keyState, 0, 0, effect, effect);
			base.OnDragOver(e);
			return 0;
		}

		public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			INode node2 = this.hierarchyControl.FocusedNode;
			if (node2 != null)
			{
				IHierarchyDropTarget target = node2.ParentHierarchy as IHierarchyDropTarget;
				// The focused node's parent is passed as the drop parent and the focused node as
				// the target.
				return target.Drop(dataObject, keyState, node2.ParentNode, node2, out effect);
			}
			DragEventArgs e = new DragEventArgs(dataObject, keyState, 0, 0, effect, effect);
			base.OnDragDrop(e);
			return 0;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
			this.SuspendLayout();
			// 
			// hierarchyControl
			// 
			this.hierarchyControl.AllowDefaultAction = false;
			this.hierarchyControl.AllowDrop = true;
			this.hierarchyControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.hierarchyControl.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.hierarchyControl.Dock = DockStyle.Fill;
			this.hierarchyControl.FullRowSelect = true;
			this.hierarchyControl.Location = new System.Drawing.Point(1, 26);
			this.hierarchyControl.Name = "hierarchyControl";
			this.hierarchyControl.ShowLines = true;
			this.hierarchyControl.Size = new System.Drawing.Size(148, 123);
			this.hierarchyControl.TabIndex = 0;
			this.hierarchyControl.SelectionChanged += new System.EventHandler(this.hierarchyControl_SelectionChanged);
			// 
			// ProjectManagerControl
			// 
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.hierarchyControl});
			this.Name = "ProjectManagerControl";
			this.ResumeLayout(false);

		}
		#endregion

		#region private fields

		/// <summary>
		/// Created in InitializeComponent; its SelectionChanged drives the property browser and
		/// caption updates.
		/// </summary>
		private HierarchyControl hierarchyControl;
		private ProjectManager projectManager;
		/// <summary>
		/// Shared handler attached to every project hierarchy's NodeChanged.
		/// </summary>
		private NodeEventHandler nodeChangedHandler;
		#endregion
	}
}
