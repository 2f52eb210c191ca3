/*
 * Security node plus static helpers that send work to the security manager tool window, which is
 * found by the fixed SecurityManagerId. The helpers add objects, add a duplicated copy, and open
 * privileges for the selected explorer object.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Security
{
	internal class DbSecurityNode : DbObjectNode
	{
		public DbSecurityNode(IContainerObject containerObject) : base(containerObject)
		{
			iconIndex = 19;
			IsAlwaysLeaf = false;
		}

		#region Properties

		private DbSecurity DbSecurity
		{
			get { return (DbSecurity)NodeObject; }
		}
		#endregion
		#region Public Methods

		public override void GetContextMenuItems(IList menuItems)
		{
			// This node offers no context menu: the list it is given is emptied.
			menuItems.Clear();
		}

		#endregion
		#region Static Methods

		public static string SecurityManagerId
		{
			get { return "{74861448-8EBF-4f36-964E-9D5C287B437F}"; }
		}

		public static void AddNewEditObject(string objectType)
		{
			IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(SecurityManagerId);
			DbSecurityManager securityManager = (DbSecurityManager)toolWindow.HostedControl;
			securityManager.AddNewObject(objectType);
		}

		public static void Duplicate(DbObject dbObject)
		{
			SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter)dbObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			// The copy's name is the original name, an underscore, and "copy" run through the
			// connection's name converter, so "admin" becomes "admin_copy" if validation leaves
			// "copy" unchanged. The original is described before it is duplicated.
			string newName = dbObject.Name + "_" + nameConverter.Validate("copy", ValidateOptions.All);
			dbObject.Describe(false);

			DbObject newDbObject = dbObject.Duplicate(String.Empty, newName);
			// The copy is flagged IsNotCreated and handed to the security manager; nothing is
			// created on the server here.
			newDbObject.IsNotCreated = true;

			IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(SecurityManagerId);
			DbSecurityManager securityManager = (DbSecurityManager)toolWindow.HostedControl;

			securityManager.AddNewObject(newDbObject);
		}

		#endregion
		#region Event Handlers

		public static void GrantManagerClick(object sender, EventArgs e)
		{
			DbObject dbObject = null;
			IDataConnectionSupport conSupp = null;
			// Works from the first selected explorer node, not from the sender; if nothing is
			// selected or that node is not a DbObjectNode, the click does nothing.
			if (ServiceManager.Explorer.HierarchyWindow.SelectedNodes.Length > 0)
			{
				INode curNode = ServiceManager.Explorer.HierarchyWindow.SelectedNodes[0];

				if (curNode is DbObjectNode)
				{
					dbObject = (DbObject)curNode.NodeObject;
					conSupp = dbObject.ConnectionSupport;
				}
			}

			if (conSupp == null)
				return;

			// The connection and ConnectOnActivate are set before Activate, and the object's
			// privileges are shown only after activation.
			IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(SecurityManagerId);
			((IConnectable)toolWindow.HostedControl).ConnectionSupport = conSupp;
			((IConnectable)toolWindow.HostedControl).ConnectOnActivate = true;

			toolWindow.Activate();
			((DbSecurityManager)toolWindow.HostedControl).ShowObjectPrivilege(dbObject);
		}

		#endregion
	}
}
