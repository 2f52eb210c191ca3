using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A tree of nodes: children are asked for on demand, changes are announced by events.
	/// A null node stands for the root.
	/// </summary>
	public interface IHierarchy
	{
		IHierarchyWindow HierarchyWindow { get; set; }
		ImageList Images { get; }
		bool IsRefreshing { get; }

		IList GetChildren(INode node);
		int GetChildCount(INode node);
		IList GetContextMenuItems(INode node);
		INode ExpandPath(string path, bool expandLast, bool throwError);
		void StartRefresh(INode node);
		void StopRefresh();
		void UpdateNodeStatus(INode node);
		void ModifyObject(object nodeObject);
		bool RemoveNode(INode node);
		bool BeginLabelEdit(INode node);

		event NodeEventHandler NodeChanged;
		event NodeEventHandler NodeDeleted;
		event NodeAddedEventHandler NodeAdded;
		event NodeEventHandler NodeChildrenRemoved;
		event NodeEventHandler NodeChildrenInvalidated;
		event NodeEventHandler RefreshStarted;
		event EventHandler Refreshed;
		event AsyncErrorHandler AsyncError;
	}

	/// <summary>
	/// Reports an error met while a hierarchy loaded nodes in the background.
	/// </summary>
	public delegate void AsyncErrorHandler(object sender, AsyncExceptionEventArgs e);
}
