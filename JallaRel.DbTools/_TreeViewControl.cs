/*
 * Replaces the TreeView's built-in label editing with a text box laid over the node.
 * OnBeforeLabelEdit cancels the native edit and raises BeforeNodeLabelEdit; if a handler leaves
 * CancelEdit false, the box is sized over the node and focused. OnScroll ends editing: passed
 * false, it first raises AfterNodeLabelEdit with the typed text; passed true, it discards the
 * text. Enter and the mouse wheel commit, while Escape, scrolling, focus loss and key presses in
 * the tree discard.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Event data for the custom edit events: handlers may replace Label, and a BeforeNodeLabelEdit
	/// handler that sets CancelEdit stops the edit from starting.
	/// </summary>
	public class NodeLabelEditEventArgs: EventArgs
	{
		private bool cancelEdit;
		private string nodeLabel;
		private readonly TreeNode node;

		public NodeLabelEditEventArgs(TreeNode node)
		{
			cancelEdit = false;
			this.node = node;
			nodeLabel = null;
		}

		public NodeLabelEditEventArgs(TreeNode node, string label)
		{
			cancelEdit = false;
			this.node = node;
			this.nodeLabel = label;
		}

		public bool CancelEdit
		{
			get
			{
				return cancelEdit;
			}
			set
			{
				cancelEdit = value;
			}
		}

		public string Label
		{
			get
			{
				return nodeLabel;
			}
			set
			{
				nodeLabel = value;
			}
		}

		public TreeNode Node
		{
			get
			{
				return node;
			}
		}

	}

	[ToolboxItem(false)]
	internal class TreeViewControl: TreeView
	{
		#region Variables .............................................

		private const int WM_KEYDOWN = 0x0100;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;

		private System.ComponentModel.IContainer components = null;
		private TextBox edTextLabel;
		private TreeNode lastEditedNode;

		#endregion

		#region Constructors and destructor ...........................

		public TreeViewControl()
		{
			InitializeComponent();

			MouseWheel += new MouseEventHandler(MouseWheelHandler);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Control event handlers ................................

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Scrolling ends an edit without committing it, before the tree scrolls.
			switch (m.Msg)
			{
				case WM_VSCROLL:
				case WM_HSCROLL:
					OnScroll(true);
					base.WndProc (ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg == WM_KEYDOWN)
			{
				if ((int)m.WParam == (int)Keys.Escape)
				{
					OnScroll(true);
				}
			}
			return base.ProcessKeyPreview (ref m);
		}



		#endregion

		#region Label editing functionality ...........................

		protected override void OnBeforeLabelEdit(System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Cancelling here suppresses the native edit box, so editing runs only through the
			// overlay.
			e.CancelEdit = true;

			base.OnBeforeLabelEdit (e);

			OnBeforeNodeLabelEdit(new NodeLabelEditEventArgs(e.Node, e.Label));
		}


		protected override void OnAfterLabelEdit(System.Windows.Forms.NodeLabelEditEventArgs e)
		{
		}

		private Rectangle GetEditBounds(TreeNode node)
		{
			// Width is the larger of the node text plus one W and the width of 01234, plus two
			// border widths, clipped at the client's right edge. If the node is taller than the
			// measured text, the height grows by the difference and the box moves up by half of
			// it, except for the first root node. For example, a 16-pixel node with 13-pixel text
			// gives height 19 and a Y one pixel higher.
			Rectangle nodeRect = new Rectangle(node.Bounds.Location, node.Bounds.Size);
			Graphics g = this.CreateGraphics();
			SizeF editSize = g.MeasureString(node.Text + "W", this.Font);
			SizeF labelSize = g.MeasureString("01234", this.Font);
			if (labelSize.Width > editSize.Width)
				editSize.Width = labelSize.Width;
			if (labelSize.Height < nodeRect.Height)
			{
				int inc = nodeRect.Height - (int)labelSize.Height;
				nodeRect.Height += inc;
				if (node.Parent != null || node.Index != 0) nodeRect.Y -= inc / 2;
			}

			nodeRect.Width = (int)editSize.Width + SystemInformation.BorderSize.Width*2;
			if (nodeRect.Right > this.ClientRectangle.Right)
				nodeRect.Width = nodeRect.Width - (nodeRect.Right - this.ClientRectangle.Right);
			return nodeRect;
		}


		private void StartEditing(NodeLabelEditEventArgs e)
		{
			lastEditedNode = e.Node;
			// An empty or null label from the handler falls back to the node's current text.
			if (e.Label == null || e.Label == "")
				e.Label = lastEditedNode.Text;
			edTextLabel.Text = e.Label;
			edTextLabel.Bounds = GetEditBounds(lastEditedNode);
			edTextLabel.Visible = true;
			edTextLabel.Focus();
		}

		private void EndEditing()
		{
			edTextLabel.Visible = false;
		}

		// edit events
		public event NodeLabelEditEventHandler AfterNodeLabelEdit;


		public event NodeLabelEditEventHandler BeforeNodeLabelEdit;

		private void OnScroll(bool endtextEditing)
		{
			// Nothing happens unless the box is visible and AfterNodeLabelEdit has a subscriber;
			// lastEditedNode identifies the node in the commit event.
			if (edTextLabel.Visible && AfterNodeLabelEdit != null)
			{
				if (!endtextEditing)
				{
					NodeLabelEditEventArgs e = new NodeLabelEditEventArgs(lastEditedNode, edTextLabel.Text);
					AfterNodeLabelEdit(this, e);
				}
				EndEditing();
			}
		}

		private void OnBeforeNodeLabelEdit(NodeLabelEditEventArgs e)
		{
			// Without a BeforeNodeLabelEdit subscriber, no edit ever starts.
			if (BeforeNodeLabelEdit != null)
			{
				BeforeNodeLabelEdit(this, e);
				if (!e.CancelEdit)
					StartEditing(e);
			}
		}
		#endregion

		#region Designer support ......................................

		private void InitializeComponent()
		{
			this.edTextLabel = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// edTextLabel
			// 
			this.edTextLabel.AutoSize = false;
			this.edTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.edTextLabel.Location = new System.Drawing.Point(13, 17);
			this.edTextLabel.Name = "edTextLabel";
			this.edTextLabel.TabIndex = 0;
			this.edTextLabel.Text = "";
			this.edTextLabel.Visible = false;
			this.edTextLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edTextLabel_KeyDown);
			this.edTextLabel.LostFocus += new System.EventHandler(this.edTextLabel_LostFocus);
			// 
			// TreeViewControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.edTextLabel});
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeViewControl_KeyDown);
			this.ResumeLayout(false);

		}

		#endregion

		private void TreeViewControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnScroll(true);
		}

		private void edTextLabel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter commits through OnScroll(false) and Escape discards; other keys only type into
			// the box.
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				OnScroll(e.KeyCode == Keys.Escape);
		}

		private void edTextLabel_LostFocus(object sender, System.EventArgs e)
		{
			OnScroll(true);
		}

		private void MouseWheelHandler(object sender, MouseEventArgs e)
		{
			OnScroll(false);
		}

	}

}
