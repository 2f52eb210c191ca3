/*
 * MySQL parts of the security manager and of the tree listing objects for privilege editing. The
 * manager caches one security editor per object type and enables the new-object button when a
 * connection exists. It identifies the connected user by looking up its host in mysql.user. The
 * privileges hierarchy trims child lists from the object manager to the types that take privileges
 * on the server version, flattens one level under tables and older databases, and marks nodes as
 * not deletable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.MySql;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlSecurityManager : DbSecurityManager
	{
		private IContainer components;

		public MySqlSecurityManager()
		{
			InitializeComponent();
		}
		#region Methods
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Provider of database
		/// </summary>
		public override Guid Provider
		{
			get
			{
				// The provider is identified by the GUID of the MySQL provider module's type.
				return MySqlProviderModule.Instance.GetType().GUID;
			}
		}

		/// <summary>
		/// The connection's factory creates an editor on the first request for an object type, and
		/// later requests reuse it; handlers are attached only at creation so they are not added
		/// twice.
		/// </summary>
		protected override UserControl GetEditor(INode node)
		{
			if (node is MySqlUserNode)
			{
				string objectType = ((IDbObject)node.NodeObject).ObjectType;
				if (!editors.Contains(objectType))
				{
					IDbObjectEditorFactory factory = (IDbObjectEditorFactory)ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
					editors.Add(objectType, factory.CreateSecurityEditor(objectType, this));

					SetEditorHandlers(objectType);
				}
				return (UserControl)editors[objectType];
			}
			return base.GetEditor(node);
		}

		protected override void UpdateButtons()
		{
			base.UpdateButtons();
			btNewObject.Enabled = ConnectionSupport != null;
		}

		/// <summary>
		/// Pairs the connection string's user id with the best matching host; when no row matches,
		/// the host stays empty.
		/// </summary>
		protected override DbUser GetDbUser()
		{
			string userName = string.Empty;
			string hostName = string.Empty;

			MySqlConnectionStringBuilder builder =
				new MySqlConnectionStringBuilder(ConnectionSupport.ConnectionString);
			userName = builder.UserId;

			// Servers above 40021 get one row per user via LIMIT; older servers list all
			// hosts sorted. Either way the first row is preferred in the order '%', 'localhost',
			// others.
			string query = (ConnectionSupport.ServerVersionNumber > 40021) ?
				"SELECT host, CASE host WHEN '%' THEN 1 WHEN 'localhost' THEN 2 ELSE 3 END AS host_type FROM mysql.user WHERE LOWER(user) = LOWER('{0}') ORDER BY host_type LIMIT 1" :
				"SELECT host, CASE host WHEN '%' THEN 1 WHEN 'localhost' THEN 2 ELSE 3 END AS host_type FROM mysql.user WHERE LOWER(user) = LOWER('{0}') ORDER BY host_type";

			// Backslashes and single quotes are doubled so the name stays inside the quoted
			// literal, and a null user id becomes an empty string.
			string escapedUserName = (userName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
			IDataReader reader = QueryHelper.ExecuteReader(ConnectionSupport,
															string.Format(query, escapedUserName));
			try
			{
				// Only the first row is read; its host is decoded according to the connection's
				// Unicode setting.
				if (reader.Read())
				{
					hostName = MySqlUserHelper.GetString(reader,
									 0,
									 (bool)ConnectionSupport.GetProperty(ConfigRes.Unicode));
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
			return new MySqlUser(userName, hostName, ConnectionSupport);
		}
		#endregion

		#region Framework methods
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pmNewObject)).BeginInit();
			this.SuspendLayout();
			// 
			// btNewObject
			// 
			this.btNewObject.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Default;
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pmNewObject)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The new-object button always adds a user.
		/// </summary>
		protected override void btNewObject_ItemClick(object sender,
													   ItemClickEventArgs e)
		{
			this.AddNewObject("User");
		}

		#endregion
	}
	#region MySqlObjectPrivilegesHierarchy - Container for Row of the database objects
	internal class MySqlObjectPrivilegesHierarchy : DbObjectPrivilegesHierarchy
	{
		public MySqlObjectPrivilegesHierarchy(IDataConnectionSupport connectionSupport) : base(connectionSupport)
		{
		}

		/// <summary>
		/// Drops the collections for events, triggers and UDFs, and for functions and procedures
		/// below server version 50003. i-- keeps the index on the element that moves into the
		/// removed slot.
		/// </summary>
		protected override IList CreateChildren(object nodeObject,
						   bool force, IAsyncOperation asyncOperation)
		{
			IList list = null;
			IContainerObject containerObject = nodeObject as IContainerObject;
			list = ((DbObjectManager)connectionSupport.DbObjectManager).CreateChildren(command,
				 containerObject, force, this.schemaType, asyncOperation);
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is DbObjectCollection)
				{
					DbObjectCollection collection = (DbObjectCollection)list[i];
					string objectName = collection.DbObjectTypeName;
					if (objectName == "Event" || objectName == "Trigger" || objectName == "Udf" ||
						(connectionSupport.ServerVersionNumber < 50003 && (objectName == "Function" || objectName == "Procedure")))
					{
						list.RemoveAt(i--);
					}
				}
			}
			// && binds tighter than ||, so tables at any version and databases below 50000 are
			// replaced by the children of their first collection; if there is none, null is
			// returned.
			if (nodeObject is DbTable ||
				nodeObject is MySqlDatabase && connectionSupport.ServerVersionNumber < 50000)
			{
				DbObjectCollection collection = null;
				foreach (object o in list)
				{
					if (o is DbObjectCollection)
					{
						collection = (DbObjectCollection)o;
						break;
					}
				}
				list = null;
				if (collection != null)
				{
					list = CreateChildren(collection, force, asyncOperation);
				}
			}
			return list;
		}


		/// <summary>
		/// Connection objects serve as nodes directly; every other node cannot be deleted, and
		/// procedure nodes never expand.
		/// </summary>
		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			if (nodeObject is IDataConnection)
			{
				return (INode)nodeObject;
			}
			INode node = base.CreateNode(parentNode, nodeObject);
			if (node is Node)
			{
				((Node)node).CanDeleteNode = false;
				if (node is MySqlProcedureNode)
				{
					((Node)node).IsAlwaysLeaf = true;
				}
			}
			return node;
		}
	}
	#endregion
}
