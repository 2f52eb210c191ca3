using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Data of the hierarchy event raised when a node is added under a parent.
	/// </summary>
	public class NodeAddedEventArgs : EventArgs
	{
		private IHierarchy hierarchy;
		private INode newNode;
		private int index;

		public NodeAddedEventArgs(IHierarchy hierarchy, INode newNode, int index)
		{
			this.hierarchy = hierarchy;
			this.newNode = newNode;
			this.index = index;
		}

		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		public INode NewNode
		{
			get { return newNode; }
		}

		public int Index
		{
			get { return index; }
		}
	}

	public delegate void NodeAddedEventHandler(object sender, NodeAddedEventArgs e);
}
