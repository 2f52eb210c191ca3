using System;
using System.Collections;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// One hierarchy shown by a <see cref="HierarchyControl"/> and its checked nodes.
	/// </summary>
	public class ImplHolder
	{
		private IHierarchy hierarchy;
		private Hashtable checkedNodes = new Hashtable();

		public ImplHolder(IHierarchy hierarchy)
		{
			this.hierarchy = hierarchy;
		}

		public IHierarchy Hierarchy
		{
			get { return hierarchy; }
		}

		/// <summary>
		/// The node standing for the hierarchy as a whole.
		/// </summary>
		public object RootNode
		{
			get
			{
				HierarchyBase hierarchyBase = hierarchy as HierarchyBase;
				return hierarchyBase == null ? null : hierarchyBase.RootNode;
			}
		}

		/// <summary>
		/// True when none of its nodes is checked.
		/// </summary>
		public bool Empty
		{
			get { return checkedNodes.Count == 0; }
		}

		internal Hashtable CheckedNodes
		{
			get { return checkedNodes; }
		}
	}
}
