/*
 * Explorer tree node for a MySQL database that builds its context menu, attaches create commands
 * to its child collection nodes, and drops the database. The Nodes setter gives the Tables, Views,
 * Procedures, Functions, Triggers, Udfs and Events collection nodes their own menus.
 * GetContextMenuItems adds the database-level commands and gates several of them on the
 * connection's IsSupported flags. Every create command goes through the static CreateObject, which
 * opens the connection, resolves the owning database, gets a default name and opens the MySQL
 * new-object form. OnDelete logs the drop SQL and deletes on the server, then updates the tree,
 * the connection support and the output window, in that order.
 */
using System;
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlDatabaseNode : DbObjectNode
	{	
		#region Properties

		/// <summary>
		/// Marked expandable, with DDL generation and duplication enabled; objectDropped is the
		/// format string that OnDelete fills with the database's full name.
		/// </summary>
		public MySqlDatabaseNode(IContainerObject containerObject) : base(containerObject) 
		{
			iconIndex = 1;
			IsAlwaysLeaf = false;
			canGenerateDdl = true;
			canDuplicateObject = true;
			objectDropped = SR.DatabaseDropped;
		}

		public override IList Nodes
		{
			set
			{
				base.Nodes = value;
				
				if (value != null)
				{
					for (int i = 0; i < value.Count; i++)
					{
						// Children that are not collection nodes keep whatever menu they already
						// have.
						DbCollectionNode node = value[i] as DbCollectionNode;
						if (node == null)
							continue;

						// Collections are matched by reference against the database's own
						// collection objects. Tables and Views also get the maintenance command,
						// the others get only their create command, and a collection that matches
						// none keeps its menu.
						if (node.NodeObject == MySqlDatabase.Tables)
							node.MenuItems = new ContextMenuItem[]
								{
									new ContextMenuItem(SR.NewTable, ServiceManager.ImageRepository.GetImage(2), new EventHandler(NewTableClick)), 
									new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick))
								};
						else if (node.NodeObject == MySqlDatabase.Views)
							node.MenuItems = new ContextMenuItem[] 
								{
									new ContextMenuItem(SR.NewView, ServiceManager.ImageRepository.GetImage(3), new EventHandler(NewViewClick)),
									new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick))
								};
						else if (node.NodeObject == MySqlDatabase.Procedures)
							node.MenuItems = new ContextMenuItem[] 
								{
									new ContextMenuItem(SR.NewProcedure, ServiceManager.ImageRepository.GetImage(10), new EventHandler(NewProcedureClick))
								};
						else if (node.NodeObject == MySqlDatabase.Functions)
							node.MenuItems = new ContextMenuItem[] 
								{
									new ContextMenuItem(SR.NewFunction, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewFunctionClick))
								};
						else if (node.NodeObject == MySqlDatabase.Triggers)
							node.MenuItems = new ContextMenuItem[] 
								{
									new ContextMenuItem(SR.NewTrigger, ServiceManager.ImageRepository.GetImage(9), new EventHandler(NewTriggerClick))
								};
						else if (node.NodeObject == MySqlDatabase.Udfs)
							node.MenuItems = new ContextMenuItem[] 
								{
									new ContextMenuItem(MySqlSR.NewUdf, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewUdfClick))
								};
						else if (node.NodeObject == MySqlDatabase.Events)
							node.MenuItems = new ContextMenuItem[]
								{
									new ContextMenuItem(MySqlSR.NewEventCmdText, ServiceManager.ImageRepository.GetImage(33),new EventHandler(NewEventClick))
								};
					}
				}
			}
		}

		public override bool CanDeleteNode
		{
			get { return true; }
		}

		private MySqlDatabase MySqlDatabase 
		{
			get { return (MySqlDatabase)NodeObject; } 
		}

		#endregion
		#region Public Methods

		public override bool ConfirmDeleteNode()
		{
			// Whether the drop goes ahead comes from the dependency check on this database, which
			// is given both drop-confirmation messages.
			return DataConnectionSupport.CheckDependences(MySqlDatabase, 
				SR.ConfirmDropDatabase, SR.ConfirmDropDatabaseOpenObject);
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			#region Find Object
			
			menuItems.Add(new ContextMenuItem(SR.FindObject, ServiceManager.ImageRepository.GetImage(303), new EventHandler(FindObjectClick)));
			
			#endregion
			#region Privileges

			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));

			#endregion
			#region DDL

			menuItems.Add(new ContextMenuItem(SR.DdlWizard, new EventHandler(DdlWizardClick)));

			#endregion
			#region Exp/Imp

			ContextMenuItem expImpSubMenu = new ContextMenuItem(SR.ExpImpText, true, null);

			expImpSubMenu.MenuItems.Add(new ContextMenuItem(SR.SchemaExportMenuText, ServiceManager.ImageRepository.GetImage(307), new EventHandler(SchemaExportClick)));
			expImpSubMenu.MenuItems.Add(new ContextMenuItem(SR.SchemaImportMenuText, ServiceManager.ImageRepository.GetImage(306), new EventHandler(SchemaImportClick)));
			
			menuItems.Add(expImpSubMenu);

			#endregion

			menuItems.Add(new ContextMenuItem(MySqlSR.MaintenanceCmdText, new EventHandler(MaintenanceClick)));
			#region New

			ContextMenuItem newMenu = new ContextMenuItem(SR.NewMenu);
			newMenu.MenuItems.Add(new ContextMenuItem(SR.NewTableShort, ServiceManager.ImageRepository.GetImage(2), new EventHandler(NewTableClick)));
			// View, procedure and function creation are all gated on the single
			// SupportsStoredProcs flag, while triggers and events each check their own flag; table
			// and UDF creation are always offered.
			if (MySqlDatabase.ConnectionSupport.IsSupported("SupportsStoredProcs"))
			{
				newMenu.MenuItems.Add(new ContextMenuItem(SR.NewViewShort, ServiceManager.ImageRepository.GetImage(3), new EventHandler(NewViewClick)));
				newMenu.MenuItems.Add(new ContextMenuItem(SR.NewProcedureShort, ServiceManager.ImageRepository.GetImage(10), new EventHandler(NewProcedureClick)));
				newMenu.MenuItems.Add(new ContextMenuItem(SR.NewFunctionShort, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewFunctionClick)));
			}
			if (MySqlDatabase.ConnectionSupport.IsSupported("SupportsTriggers"))
				newMenu.MenuItems.Add(new ContextMenuItem(SR.NewTriggerShort, ServiceManager.ImageRepository.GetImage(9), new EventHandler(NewTriggerClick)));

			if (MySqlDatabase.ConnectionSupport.IsSupported("SupportsEvents"))
				newMenu.MenuItems.Add(new ContextMenuItem(MySqlSR.NewEventShort, ServiceManager.ImageRepository.GetImage(33), new EventHandler(NewEventClick)));
			
			newMenu.MenuItems.Add(new ContextMenuItem(MySqlSR.NewUdfShort, ServiceManager.ImageRepository.GetImage(11), new EventHandler(NewUdfClick)));
			#endregion

			// The edit item is added only when the server supports information_schema, and it is
			// added before the New submenu, so the New submenu is always last in the menu.
			if (MySqlDatabase.ConnectionSupport.IsSupported("SupportsInformationSchema"))
			{
				menuItems.Add(new ContextMenuItem(MySqlSR.DatabaseEdit, null, true, new EventHandler(EditDatabaseClick)));
			}
			menuItems.Add(newMenu);
		}
		
		/// <summary>
		/// If Delete throws, the steps after it do not run: the drop SQL is logged first,
		/// base.OnDelete runs only after the server delete returns, and only then is the connection
		/// support told the database is gone and the dropped message written to the General pane.
		/// </summary>
		public override void OnDelete()
		{
			MiscUtils.AddSqlToOutput(null, MySqlDatabase.GetDropText(null), true);
			MySqlDatabase.Delete();
			base.OnDelete();
			((MySqlDataConnectionSupport)MySqlDatabase.ConnectionSupport).OnDatabaseDelete(MySqlDatabase);
			ServiceManager.Output.OutputString("General", String.Format(objectDropped, MySqlDatabase.FullName),ServiceManager.Output.ActivePane!="SQL Log");
		}

		public static void CreateObject(string owner, string type, string prefix, IDataConnectionSupport connectionSupport)
		{
			if (!connectionSupport.IsOpen)
				connectionSupport.Open();

			// A null or empty owner falls back to the connection's current database, so owner null
			// with Database "sales" creates the object in "sales". If that is empty too,
			// DbToolsException is thrown before any SQL is built.
			if (owner == null || owner.Equals(String.Empty))
				owner = connectionSupport.Database;

			if (owner == null || owner.Equals(String.Empty))
				throw new DbToolsException(ErrorsRes.DbObject_NoDatabaseSelected);

			// The SQL from the MySQL form is handed to the generic default-name helper, which
			// works out the name used for the new object.
			string sqlText = NewMySqlObjectForm.GetSqlForDefNames(connectionSupport, type, owner, prefix);
			string objName = NewObjectForm.GetDefaultObjectName(sqlText, connectionSupport, owner, prefix);

			// A blank or whitespace-only name creates nothing. Otherwise the owner name is
			// resolved to its database object through MySqlDataConnectionSupport, so this cast
			// requires that connection type.
			if (objName.Trim() != String.Empty)
				NewMySqlObjectForm.CreateNewObject(objName, ((MySqlDataConnectionSupport)connectionSupport).GetDatabase(owner), type);
		}
		#endregion
		#region Event Handlers

		/// <summary>
		/// Each New handler creates the object in this database, passing a glossary type label and
		/// its lowercase prefix; UDFs use a MySQL-specific type label.
		/// </summary>
		private void NewTableClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, GlossaryRes.Table, "table", MySqlDatabase.ConnectionSupport);
		}
		
		private void NewViewClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, GlossaryRes.View, "view", MySqlDatabase.ConnectionSupport);
		}

		private void NewProcedureClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, GlossaryRes.Procedure, "procedure", MySqlDatabase.ConnectionSupport);
		}

		private void NewFunctionClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, GlossaryRes.Function, "function", MySqlDatabase.ConnectionSupport);
		}

		private void NewTriggerClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, GlossaryRes.Trigger, "trigger", MySqlDatabase.ConnectionSupport);
		}

		private void NewEventClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, GlossaryRes.Event, "event", MySqlDatabase.ConnectionSupport);
		}

		private void NewUdfClick(object sender, EventArgs e)
		{
			CreateObject(MySqlDatabase.Name, MySqlSR.NewMySqlObjectForm_Udf, "udf", MySqlDatabase.ConnectionSupport);
		}
		
		private void SchemaExportClick(object sender, EventArgs e)
		{
			((DataConnectionSupport)MySqlDatabase.ConnectionSupport).ExportSchema(MySqlDatabase);
		}

		private void SchemaImportClick(object sender, EventArgs e)
		{
			((DataConnectionSupport)MySqlDatabase.ConnectionSupport).ImportSchema(MySqlDatabase);
		}

		/// <summary>
		/// Points the find-object tool window at this connection and this database before
		/// activating it, and sets ConnectOnActivate on it.
		/// </summary>
		private void FindObjectClick(object sender, EventArgs e)
		{
			IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectWindowId);
			IFindObjectControl findObjectControl = (IFindObjectControl)toolWindow.HostedControl;
			findObjectControl.ConnectOnActivate = true;
			findObjectControl.ConnectionSupport = MySqlDatabase.ConnectionSupport;
			findObjectControl.InitialDatabase = MySqlDatabase.Name;
			toolWindow.Activate();
		}

		/// <summary>
		/// The node comes from the clicked item's Tag; a Tag that is not an INode reaches
		/// Maintenance as null.
		/// </summary>
		private void MaintenanceClick(object sender, EventArgs e)
		{
			((MySqlDataConnectionSupport)MySqlDatabase.ConnectionSupport).Maintenance(((ContextMenuItem)sender).Tag as INode);
		}

		/// <summary>
		/// Validity is checked before the wait indicator starts. The finally block stops the
		/// indicator on every path, including a cancelled dialog or an editor that throws.
		/// </summary>
		private void EditDatabaseClick(object sender, EventArgs e)
		{
			CheckObjectValid();

			ServiceManager.Wait.Start();

			try
			{
				MySqlDatabase database = MySqlDatabase;
				IDbObjectEditorFactory editorFactory = (IDbObjectEditorFactory)database.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
				IDbObjectEditorForm editorForm = editorFactory.CreateEditorForm("Database", null);
				editorForm.Initialize(database);

				// Only an OK result refreshes this node's status in the tree; any other result
				// returns without touching it.
				if (editorForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;

				ParentHierarchy.UpdateNodeStatus(this);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		#endregion
	}
}
