using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The Database Explorer tool window and its tree.
	/// </summary>
	public interface IExplorerService
	{
		IToolWindow Window { get; }
		IHierarchyWindow HierarchyWindow { get; }
		void SelectNode(INode node, bool expand);
		void CollapseNode(INode node);
	}
}
