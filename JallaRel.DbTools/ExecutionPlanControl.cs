using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The Plan tool window: the execution plan of a statement of a document as a tree of steps,
	/// with the selected step's description and values below it (and in the property browser).
	/// </summary>
	internal class ExecutionPlanControl : ToolWindowControl
	{
		/// <summary>
		/// The id of the one tool window that shows the latest plan.
		/// </summary>
		public const string WindowId = "{5B0E6C0A-3A52-4F0E-9C55-6E2D3A1F7B41}";

		private ConnectedDocument document;
		private readonly TreeView tree = new TreeView();
		private readonly TextBox description = new TextBox();

		public ExecutionPlanControl()
		{
			tree.Dock = DockStyle.Fill;
			tree.HideSelection = false;
			tree.ImageList = ServiceManager.ImageRepository.Images;
			tree.AfterSelect += new TreeViewEventHandler(OnAfterSelect);
			description.Dock = DockStyle.Bottom;
			description.Multiline = true;
			description.ReadOnly = true;
			description.ScrollBars = ScrollBars.Vertical;
			description.Height = 96;
			Controls.Add(tree);
			Controls.Add(description);
		}

		public ConnectedDocument Document
		{
			get { return document; }
			set { document = value; }
		}

		public TreeView Tree
		{
			get { return tree; }
		}

		public string Description
		{
			get { return description.Text; }
		}

		/// <summary>
		/// Generates the plan of sql with the provider's plan and shows its steps.
		/// </summary>
		public void ShowPlan(ExecutionPlan plan, string sql)
		{
			plan.PlanControl = this;
			plan.ConnectionSupport = document.ConnectionSupport;
			plan.SqlText = sql;
			tree.Nodes.Clear();
			description.Text = string.Empty;
			plan.Generate();
			System.Collections.Hashtable byId = new System.Collections.Hashtable();
			for (int i = 0; i < plan.Count; i++)
			{
				IPlanItem item = plan[i];
				TreeNode node = new TreeNode(item.Content == null || item.Content.Length == 0 ? item.Name : item.Content);
				node.ToolTipText = item.Description;
				node.Tag = item;
				node.ImageIndex = node.SelectedImageIndex = item.ImageIndex;
				TreeNode parent = byId[item.ParentId] as TreeNode;
				if (parent != null && item.ParentId != item.ItemId)
					parent.Nodes.Add(node);
				else
					tree.Nodes.Add(node);
				byId[item.ItemId] = node;
			}
			tree.ExpandAll();
			if (tree.Nodes.Count > 0)
				tree.SelectedNode = tree.Nodes[0].Nodes.Count > 0 ? tree.Nodes[0].Nodes[0] : tree.Nodes[0];
			ShowStep(tree.SelectedNode);
		}

		/// <summary>
		/// Shows the step's description and its browsable values (select type, join type, key, rows...).
		/// </summary>
		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			ShowStep(e.Node);
		}

		private void ShowStep(TreeNode node)
		{
			IPlanItem item = node == null ? null : node.Tag as IPlanItem;
			if (item == null)
				return;
			StringBuilder text = new StringBuilder();
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item))
				if (property.IsBrowsable)
					text.Append(text.Length > 0 ? ", " : "").Append(property.Name).Append(": ").Append(property.GetValue(item));
			description.Text = item.Description + "\r\n" + text;
			if (Window != null)
				Window.SelectedObject = item;
		}
	}
}
