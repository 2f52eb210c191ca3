using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Data of the hierarchy events that concern one node.
	/// </summary>
	public class NodeEventArgs : EventArgs
	{
		private IHierarchy hierarchy;
		private INode node;

		public NodeEventArgs(IHierarchy hierarchy, INode node)
		{
			this.hierarchy = hierarchy;
			this.node = node;
		}

		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		public INode Node
		{
			get { return node; }
		}
	}

	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
