using System;
using System.Collections;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Data of the event raised when the check mark of a node changed.
	/// </summary>
	public class NodeStateChangeEventArgs : EventArgs
	{
		private INode node;
		private bool isChecked;
		private IList checkedNodes;

		public NodeStateChangeEventArgs(INode node) : this(node, true, new ArrayList())
		{
		}

		public NodeStateChangeEventArgs(INode node, bool isChecked, IList checkedNodes)
		{
			this.node = node;
			this.isChecked = isChecked;
			this.checkedNodes = checkedNodes;
		}

		/// <summary>
		/// The node whose check mark changed.
		/// </summary>
		public INode Node
		{
			get { return node; }
		}

		/// <summary>
		/// All nodes checked after the change.
		/// </summary>
		public IList CheckedNode
		{
			get { return checkedNodes; }
		}

		public bool Checked
		{
			get { return isChecked; }
		}
	}

	public delegate void NodeStateChangeEventHandler(object sender, NodeStateChangeEventArgs e);
}
