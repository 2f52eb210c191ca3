using System;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Creates the Database Explorer tool window: a <see cref="HierarchyControl"/> showing the
	/// connections and, below each, its objects.
	/// </summary>
	public class ExplorerService : IExplorerService
	{
		/// <summary>
		/// Id of the explorer's tool window in the window layout.
		/// </summary>
		public const string ExplorerWindowId = "{0697233A-2C56-42EB-B1FF-397061C95BAB}";

		private HierarchyControl hierarchyControl;
		private IToolWindow window;
		private bool connectionsAttached;

		public ExplorerService()
		{
			hierarchyControl = new HierarchyControl();
			hierarchyControl.Name = "DbExplorer";
			hierarchyControl.Dock = DockStyle.Fill;
			hierarchyControl.AllowDrop = true;
			System.Drawing.Image icon = ServiceManager.ImageRepository == null ? null : ServiceManager.ImageRepository.GetImage(113);
			window = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateControl),
				SR.ExplorerCaption, icon, ExplorerWindowId);
		}

		private Control CreateControl()
		{
			AttachConnections();
			return hierarchyControl;
		}

		/// <summary>
		/// Shows the connection list once the connection service is there.
		/// </summary>
		private void AttachConnections()
		{
			if (connectionsAttached || ServiceManager.Connections == null)
				return;
			connectionsAttached = true;
			hierarchyControl.AddHierarchy((IHierarchy)ServiceManager.Connections);
		}

		public IToolWindow Window
		{
			get { return window; }
		}

		public IHierarchyWindow HierarchyWindow
		{
			get
			{
				AttachConnections();
				return hierarchyControl;
			}
		}

		public void SelectNode(INode node, bool expand)
		{
			HierarchyWindow.SelectNode(node, expand);
		}

		public void CollapseNode(INode node)
		{
			HierarchyWindow.CollapseNode(node);
		}
	}
}
