/*
 * Shows a project's connection as a tree node that stays in the tree even when no matching
 * connection exists on the machine, and then falls back to the stored name. The node object
 * switches between the connection and the item itself. The overlay index is set whenever the
 * connection is absent and reset to -1 once one is assigned. ProjectHierarchy fills the Items list
 * with object links and reads ConnectionName when it saves.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace JallaRel.DbTools.Projects
{
    /// <summary>
    /// The project's connection in the project tree; the links to database objects are kept
    /// below it. The connection may be missing (not defined on this machine): then only its name
    /// is known.
    /// </summary>
    internal class ConnectionItem : Node, IProjectItem
    {
        private string connectionName;
        /// <summary>
        /// ProjectHierarchy fills and empties this list in Load, AddObject and RemoveNode; this
        /// class only hands it out.
        /// </summary>
        private ArrayList items = new ArrayList();

        /// <summary>
        /// The node object is the connection, or the item itself while the connection is
        /// missing.
        /// </summary>
        public ConnectionItem(IDataConnection connection, string connectionName)
            : base(null)
        {
            // With no connection the item is its own node object, so Connection then reads back
            // null because the item is not an IDataConnection.
            NodeObject = connection != null ? (object)connection : this;
            // A live connection's own name takes precedence, so the passed name is used only when
            // connection is null.
            this.connectionName = connection != null ? connection.Name : connectionName;
            this.IsAlwaysLeaf = false;
            this.iconIndex = 206;
            if (connection == null)
                this.overlayIndex = 0xd7;
        }

        #region Properties

        [Browsable(false)]
        public IDataConnection Connection
        {
            get { return NodeObject as IDataConnection; }
            set
            {
                // Uses the same fallback as the constructor, but the stored name is kept when
                // value is null, so a cleared connection still shows its last name.
                NodeObject = value != null ? (object)value : this;
                if (value != null)
                    connectionName = value.Name;
                this.overlayIndex = value == null ? 0xd7 : -1;
            }
        }

        public string ConnectionName
        {
            // Reads the live name each time, so a renamed connection shows its new name without
            // the stored field being updated.
            get { return Connection != null ? Connection.Name : connectionName; }
        }

        /// <summary>
        /// The object links (ObjectItem) of the project.
        /// </summary>
        [Browsable(false)]
        public ArrayList Items
        {
            get { return items; }
        }

        [Browsable(false)]
        public override string Text
        {
            get { return ConnectionName; }
        }

        [Browsable(false)]
        public override string ToolTip
        {
            get { return ConnectionName; }
        }

        #endregion

        #region IProjectItem

        [Browsable(false)]
        public IProject Project
        {
            // Null while ParentHierarchy is not an IProject.
            get { return this.ParentHierarchy as IProject; }
        }

        [Browsable(false)]
        public string Type
        {
            get { return "Connection"; }
        }

        /// <summary>
        /// Only "Name" is answered; any other property name throws NotSupportedException.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            if (propertyName == "Name")
                return ConnectionName;
            throw new NotSupportedException();
        }

        #endregion

        public override string ToString()
        {
            return ConnectionName;
        }

        public override bool CanDeleteNode
        {
            // The user cannot delete this node from the tree; it leaves the tree when the
            // project's Connection is set to null.
            get { return false; }
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            ContextMenuItem item = new ContextMenuItem(SR.AssignConnectionProject, ServiceManager.ImageRepository.GetImage(206), false, new EventHandler(OnSetConnection));
            ProjectHierarchy project = ParentHierarchy as ProjectHierarchy;
            // Disabled while the project deploys, and also when the parent hierarchy is not a
            // ProjectHierarchy.
            item.Enabled = project != null && !project.IsDeploying;
            menuItems.Add(item);
        }

        private void OnSetConnection(object sender, EventArgs e)
        {
            (ParentHierarchy as ProjectHierarchy).PromptAndSetConnection();
        }
    }
}
