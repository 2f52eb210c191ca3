using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A window that shows hierarchies as a tree.
	/// </summary>
	public interface IHierarchyWindow
	{
		INode[] SelectedNodes { get; }
		INode FocusedNode { get; }
		event EventHandler SelectionChanged;

		void SelectNode(INode node, bool expand);
		void CollapseNode(INode node);
		void DeleteNode(INode node);
		void UpdateNode(INode node);
		void RefreshNode(INode node);
		void RefreshHierarchy(IHierarchy hierarchy);
		void EditNodeText(INode node);
	}
}
