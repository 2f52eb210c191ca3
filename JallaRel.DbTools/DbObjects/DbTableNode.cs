/*
 * Tree nodes for tables and triggers. DbTableNode configures the child collection nodes it is
 * given, drags the table in three formats, and offers truncate, data retrieval, privileges,
 * editing and new column or index commands. A successful create ends in
 * ParentHierarchy.ModifyObject and UpdateNodeStatus. DbTriggerNode is a plainer node whose
 * double-click and Edit item both open the object editor.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using System.Data;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbTableNode : DbObjectNode
	{
		public DbTableNode (IContainerObject containerObject) : base(containerObject)
		{
			iconIndex = (int) ResImgIndex.Table;
			confirmDropText = SR.ConfirmDropTable;
			canGenerateDdl = true;
			canDuplicateObject = true;
			canAddToProject = true;
			updateComletionRepository = true;
			IsAlwaysLeaf = false;
			CanDeleteNode = true;
			objectDropped = SR.TableDropped;
		}


		public override int OverlayIndex
		{
			get 
			{
				// A status of "INVALID" draws the CrossCircle overlay; any other status gives -1.
				if (ObjectStatus == "INVALID")
					overlayIndex = (int) ResImgIndex.CrossCircle;
				else
					overlayIndex = -1;

				return overlayIndex; 
			}
		}


		public override bool HasDataObject
		{
			get { return true; }
		}


		public override IList Nodes
		{
			set 
			{
				base.Nodes = value;
				// The Columns and Indexes collections get CanGenerateDdl turned off before
				// MenuItems is set, so the MenuItems setter does not append the DDL wizard item
				// and each shows only its own New command. Constraints only loses DDL generation.
				if (value != null)
					for (int i = 0; i < value.Count; i++)
					{
						DbCollectionNode node = value[i] as DbCollectionNode;
						// The loop ends at the first child that is not a DbCollectionNode, leaving
						// any children after it unconfigured.
						if (node == null)
							return;
						if (node.NodeObject == DbTable.Columns)
						{
							node.CanGenerateDdl = false;
							node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(SR.NewColumnCmdText, ServiceManager.ImageRepository.GetImage((int) ResImgIndex.ColumnAdd), 
								new EventHandler(NewColumnClick))
							};
						}
						else if (node.NodeObject == DbTable.Indexes)
						{
							node.CanGenerateDdl = false;
							node.MenuItems = new ContextMenuItem[] 
							{ 
								new ContextMenuItem(SR.NewIndexCmdText, 
								ServiceManager.ImageRepository.GetImage((int) ResImgIndex.IndexAdd), 
								new EventHandler(NewIndexClick))
							};
						}
						else if (node.NodeObject == DbTable.Constraints)
						{
							node.CanGenerateDdl = false;
						}

					}
			}
		}
	
	
		/// <summary>
		/// Virtual so a subclass can supply the status; OverlayIndex reads it on every call.
		/// </summary>
		protected virtual string ObjectStatus
		{
			get { return DbTable.Status; }
		}


		DbTable DbTable
		{
			get { return (DbTable)GetDbObject(); }
		}

		public override IDataObject CreateDataObject()
		{
			// Clusters fall back to the base drag data.
			if (DbTable.ObjectType == "Cluster")
				return base.CreateDataObject();

			IDataObject data = null;
			if (data == null)
				data = new DataObject(dragFormat.Name, (object)DbTable);
			
			// The table is stored under both drag format names, and its full name is stored as
			// plain text, so a drop target that accepts only text receives the name.
			data.SetData(tableDragFormat.Name, DbTable);
			string code = DbTable.FullName;
			
			data.SetData(System.Windows.Forms.DataFormats.Text, code);
			return data;
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;

			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage((int) ResImgIndex.TablePrivileges), false, new EventHandler(DbSecurityNode.GrantManagerClick)));				

			menuItems.Add(new ContextMenuItem(SR.DbTable_Truncate, null, true, new EventHandler(TruncateTableClick)));
			menuItems.Add(new ContextMenuItem(SR.DbTable_RetrieveData, new EventHandler(RetrieveDataHandler)));
			ContextMenuItem editMenuItem = new ContextMenuItem(SR.DbTable_Edit, new EventHandler(EditTableClick));
			// The Edit item is still added but is disabled when the table is not editable.
			editMenuItem.Enabled = DbTable.Editable;
			menuItems.Add(editMenuItem);
		}


		public override void OnDelete()
		{
			DeleteObject();

			base.OnDelete();

			ServiceManager.Output.OutputString("General", String.Format(objectDropped, DbTable.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
		}


		public override bool OnDoubleClick()
		{
            bool openBrowser;
 			IOptionService options = ServiceManager.Options;
			// Worked cases: with no options service the action is empty and openBrowser is true,
			// so an editable table opens the editor and a read-only one falls to the base action.
			// With options present, "OpenObjectEditor" on a read-only table skips the editor and,
			// not being "RetrieveData", also falls to the base action.
			string action = (options != null) ? options.GetValue("TableViewDefaultAction") as string : string.Empty;
            if (options == null)
				openBrowser = true;
			else
				openBrowser = action == "OpenObjectEditor";
			if (DbTable.Editable)
			{
				if (openBrowser)
				{
					EditObject();
					return true;
				}
			}
			if (action == "RetrieveData")
			{
				DocumentUtils.RetrieveData(DbTable, this);
				return true;
			}
			return base.OnDoubleClick();
		}

		private void RetrieveDataHandler(object sender, EventArgs e)
		{
			DocumentUtils.RetrieveData(DbTable, this);
		}

		private void TruncateTableClick(object sender, EventArgs e)
		{
			// Nothing runs unless the user confirms. The statement is TRUNCATE TABLE followed by
			// the table's full name, sent through QueryHelper.ExecuteReader, and any failure is
			// shown as an error message.
			if (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, SR.DbTable_ConfirmTruncate, DbTable.FullName))
			{
				try 
				{
					QueryHelper.ExecuteReader(DbTable.ConnectionSupport, "TRUNCATE TABLE " + DbTable.FullName);
					ServiceManager.Messages.ShowMessageFormatted(DbExplorerWindow, SR.DbTable_TruncateSuccess, DbTable.FullName);
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
				}
			}
		}

		private void EditTableClick(object sender, EventArgs e)
		{
			EditObject();
		}

		protected void NewColumnClick(object sender, EventArgs e) 
		{
			try 
			{
				// Validity is checked first. The Columns collection is filled before CreateColumn
				// is called, and the Constraints collection after it.
				DbTable.CheckObjectValid();
				DbTable.Columns.CreateChildren(null, null, false, SchemaType, null);
				DbColumn column = DbTable.CreateColumn();
				DbTable.Constraints.CreateChildren(null, null, false, SchemaType, null);
				
				// The column is flagged IsNotCreated before being passed to CreateObject with
				// DbTable.Columns as its collection. Only a true result alters the tree and writes
				// the output line.
				column.IsNotCreated = true;
				if (DbObjectEditorForm.CreateObject(column, column.OwnerObject, DbTable.Columns))
				{
					ParentHierarchy.ModifyObject(DbTable);
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", String.Format(StringsRes.TableAltered, DbTable.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
				}
			}
			catch (Exception ex) 
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}

		/// <summary>
		/// Virtual loader for the Indexes collection, called by NewIndexClick before an index is
		/// created.
		/// </summary>
		protected virtual void DescribeIndexes()
		{
			DbTable.Indexes.CreateChildren(null, null, false, SchemaType, null);
		}

		protected void NewIndexClick(object sender, EventArgs e)
		{
			try
			{
				DescribeIndexes();
				DbIndex dbIndex = DbTable.CreateIndex();
				dbIndex.IsNotCreated = true;
				if (DbObjectEditorForm.CreateObject(dbIndex, dbIndex.OwnerObject, DbTable.Indexes))
				{
					ParentHierarchy.ModifyObject(DbTable);
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", String.Format(StringsRes.TableAltered, DbTable.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
				}
			}
			catch (Exception ex)
			{
                // Failures here go to ServiceManager.HandleException rather than the ShowError
                // call the other handlers use.
                ServiceManager.HandleException(DbExplorerWindow, ex);
			}
		}
	}


	/// <summary>
	/// Trigger node whose Text is the trigger's Name rather than its full name, while the drop
	/// message uses objectDropped with the full name.
	/// </summary>
	internal class DbTriggerNode : DbObjectNode
	{
		public DbTriggerNode (object nodeObject) : base(nodeObject)
		{
			iconIndex = (int) ResImgIndex.Trigger;
			confirmDropText = SR.DbTigger_Drop;
			canGenerateDdl = true;
			canDuplicateObject = false;
			canAddToProject = true;
			CanDeleteNode = true;
			objectDropped = SR.TriggerDropped;
		}

		[System.ComponentModel.Browsable(false)]
		public override string Text
		{
			get { return DbTrigger.Name; }
		}


		public override bool HasReferences
		{
			get { return true; }
		}


		DbTrigger DbTrigger
		{
			get { return (DbTrigger)NodeObject; }
		}


		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			menuItems.Add(new ContextMenuItem(SR.DbTrigger_Edit, new EventHandler(EditTriggerHandler)));
		}


		public override void OnDelete()
		{
			DeleteObject();

			base.OnDelete();

			ServiceManager.Output.OutputString("General", String.Format(objectDropped, DbTrigger.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}

		private void EditTriggerHandler(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
