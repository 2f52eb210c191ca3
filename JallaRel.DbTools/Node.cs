/*
 * Generic tree node that wraps an arbitrary object and supplies default answers for the INode
 * members, which FileItem overrides. Text, ToolTip and CompareTo all use the wrapped object's
 * ToString, so NodeObject must be set before they are read. Child nodes live in an IList that
 * stays null until assigned. OnDelete removes the node from its parent's list only when both
 * exist. By default a node is a leaf that cannot be deleted or renamed, and it offers its text as
 * drag data.
 */
namespace JallaRel.DbTools
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Sort order follows the wrapped objects' ToString values.
    /// </summary>
    public class Node : INode, IComparable
	{
        private object nodeObject;
        private IList nodes;
        private INode parentNode;
        /// <summary>
        /// Icon shown while IsValid is true; IconIndex returns 20 otherwise.
        /// </summary>
        protected int iconIndex = 19;
        protected int overlayIndex = -1;
        protected string confirmDropText = string.Empty;
        private IHierarchy parentHierarchy;
        /// <summary>
        /// New nodes are leaves until IsAlwaysLeaf is set to false.
        /// </summary>
        private bool isAlwaysLeaf = true;
        private bool isExpanded;
        /// <summary>
        /// Nothing here changes it; subclasses can override IsValid to switch the icon.
        /// </summary>
        private bool isValid = true;
        private bool isDeletable;

        public Node(object nodeObject)
        {
            this.NodeObject = nodeObject;
        }

        public int CompareTo(object obj)
        {
            // Anything that is not a node, or a node with no object, sorts after this one (returns
            // -1). Otherwise the labels are compared culture-sensitively and case-sensitively.
            // This node's own NodeObject must not be null.
            if ((obj is INode) && (((INode) obj).NodeObject != null))
            {
                return string.Compare(this.NodeObject.ToString(), ((INode) obj).NodeObject.ToString());
            }
            return -1;
        }

        public virtual bool ConfirmDeleteNode()
        {
            return true;
        }

        public virtual IDataObject CreateDataObject()
        {
            // Default drag data is the node's text as plain text.
            return new DataObject(DataFormats.Text, this.Text);
        }

        public virtual object GetBrowseObject()
        {
            return null;
        }

        public virtual void GetContextMenuItems(IList menuItems)
        {
            // Clears whatever the caller put in the list, so a base node shows an empty context
            // menu.
            menuItems.Clear();
        }

        public virtual IHierarchy GetNestedHierarchy()
        {
            return null;
        }

        public virtual void OnDelete()
        {
            // The parent is assumed to be a Node. Nothing happens when there is no parent or the
            // parent has no child list.
            if ((this.ParentNode != null) && (((Node) this.ParentNode).Nodes != null))
            {
                ((Node) this.ParentNode).Nodes.Remove(this);
            }
        }

        public virtual bool OnDoubleClick()
        {
            return false;
        }

        [Browsable(false)]
        public virtual bool CanDeleteNode
        {
            get
            {
                return this.isDeletable;
            }
            set
            {
                this.isDeletable = value;
            }
        }

        [Browsable(false)]
        public virtual bool CanEditText
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public virtual string EditText
        {
            get
            {
                return this.Text;
            }
            set
            {
                // Setting EditText always throws here. CanEditText returns false so callers know
                // not to try, unless a subclass overrides both.
                throw new Exception("The method or operation is not implemented.");
            }
        }

        [Browsable(false)]
        public virtual bool HasDataObject
        {
            get
            {
                return true;
            }
        }

        [Browsable(false)]
        public virtual bool HasNestedHierarchy
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public virtual bool HasReferences
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        public bool IsAlwaysLeaf
        {
            get
            {
                return this.isAlwaysLeaf;
            }
            set
            {
                this.isAlwaysLeaf = value;
            }
        }

        [Browsable(false)]
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                this.isExpanded = value;
            }
        }

        protected virtual bool IsValid
        {
            get
            {
                return this.isValid;
            }
        }

        [Browsable(false)]
        public virtual object NodeObject
        {
            get
            {
                return this.nodeObject;
            }
            set
            {
                this.nodeObject = value;
            }
        }

        [Browsable(false)]
        public virtual System.Collections.IList Nodes
        {
            get
            {
                return this.nodes;
            }
            set
            {
                this.nodes = value;
            }
        }

        [Browsable(false)]
        public virtual int OverlayIndex
        {
            get
            {
                return this.overlayIndex;
            }
        }

        [Browsable(false)]
        public virtual IHierarchy ParentHierarchy
        {
            get
            {
                return this.parentHierarchy;
            }
            set
            {
                this.parentHierarchy = value;
            }
        }

        [Browsable(false)]
        public INode ParentNode
        {
            get
            {
                return this.parentNode;
            }
            set
            {
                this.parentNode = value;
            }
        }

        [Browsable(false)]
        public virtual string Text
        {
            get
            {
                // Throws NullReferenceException if no object was wrapped.
                return this.nodeObject.ToString();
            }
        }

        [Browsable(false)]
        public virtual string ToolTip
        {
            get
            {
                return this.Text;
            }
        }

        [Browsable(false)]
        public virtual int IconIndex
        {
            get
            {
                // Switches to the fixed index 20 when a subclass reports the node as not valid.
                if (this.IsValid)
                {
                    return this.iconIndex;
                }
                return 20;
            }
        }
    }
}
