using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Shows the execution plan of a statement of a document as a tree of steps.
	/// </summary>
	internal class ExecutionPlanControl : TreeView
	{
		private ConnectedDocument document;

		public ExecutionPlanControl(ConnectedDocument document)
		{
			this.document = document;
			ImageList = ServiceManager.ImageRepository.Images;
		}

		public ConnectedDocument Document
		{
			get { return document; }
		}

		/// <summary>
		/// Generates the plan of sql with the provider's plan and shows its steps.
		/// </summary>
		public void ShowPlan(ExecutionPlan plan, string sql)
		{
			plan.PlanControl = this;
			plan.ConnectionSupport = document.ConnectionSupport;
			plan.SqlText = sql;
			Nodes.Clear();
			plan.Generate();
			System.Collections.Hashtable byId = new System.Collections.Hashtable();
			for (int i = 0; i < plan.Count; i++)
			{
				IPlanItem item = plan[i];
				TreeNode node = new TreeNode(item.Content == null || item.Content.Length == 0 ? item.Name : item.Content);
				node.ToolTipText = item.Description;
				node.ImageIndex = node.SelectedImageIndex = item.ImageIndex;
				TreeNode parent = byId[item.ParentId] as TreeNode;
				if (parent != null && item.ParentId != item.ItemId)
					parent.Nodes.Add(node);
				else
					Nodes.Add(node);
				byId[item.ItemId] = node;
			}
			ExpandAll();
		}
	}
}
