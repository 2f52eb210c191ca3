/*
 * Tree node for a view, built like the table node. A status of "INVALID" draws the CrossCircle
 * overlay. Drag data carries the view under both drag formats plus its full name as text, and the
 * menu adds Retrieve Data and a default Edit item after the base items.
 */
using System;
using System.Collections;

using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbViewNode : DbObjectNode
	{
		public DbViewNode (IContainerObject containerObject) : base (containerObject)
		{
			iconIndex = (int) ResImgIndex.View;
			confirmDropText = SR.ConfirmDropView;
			canGenerateDdl = true;
			canDuplicateObject = true;
			canAddToProject = true;
			updateComletionRepository = true;
			IsAlwaysLeaf = false;
			CanDeleteNode = true;
			objectDropped = SR.ViewDropped;
		}

		
		public override bool HasDataObject
		{
			get { return true; }
		}


		public override int OverlayIndex
		{
			get 
			{ 
				if (ObjectStatus == "INVALID")
					overlayIndex = (int) ResImgIndex.CrossCircle;
				else
					overlayIndex = -1;

				return overlayIndex; 
			}
		}
	
	
		protected virtual string ObjectStatus
		{
			// The node object must implement IDbView for this cast to succeed.
			get { return ((IDbView)GetDbObject()).Status; }
		}


		DbObject DbView
		{
			get { return GetDbObject(); }
		}


		public override System.Windows.Forms.IDataObject CreateDataObject() 
		{
			System.Windows.Forms.IDataObject data = null;
			if (data == null)
				data = new System.Windows.Forms.DataObject(dragFormat.Name, DbView);
			data.SetData(tableDragFormat.Name, DbView);
			string code = DbView.FullName;

			data.SetData(System.Windows.Forms.DataFormats.Text, code);
			return data;
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
			
			menuItems.Add(new ContextMenuItem(
				SR.DbTable_RetrieveData, true, new EventHandler(RetrieveDataHandler)));

			ContextMenuItem editMenuItem = new ContextMenuItem(SR.DbView_Edit, new EventHandler(EditViewHandler));
			editMenuItem.DefaultItem = true;
			menuItems.Add(editMenuItem);			
		}


		public override void OnDelete()
		{
			// Drops the object, then runs the base handling, then reports objectDropped with the
			// view's full name.
			DeleteObject();

			base.OnDelete();

			ServiceManager.Output.OutputString("General", String.Format(objectDropped, DbView.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
		}


		public override bool OnDoubleClick()
		{
			// Worked cases: with no options service this returns false. "OpenObjectEditor" opens
			// the editor and "RetrieveData" fetches rows. Any other value, including null, does
			// nothing yet still returns true, so the base double-click never runs. Editability is
			// not checked here, unlike in the table node.
			IOptionService options = ServiceManager.Options;
			if (options == null)
				return false;
			string action = options.GetValue("TableViewDefaultAction") as string;
			if (action == "OpenObjectEditor") 
			{
				EditObject();
			}
			else if (action == "RetrieveData")
			{
				DocumentUtils.RetrieveData(DbView, this);
			}
			return true;
		}

		private void RetrieveDataHandler(object sender, EventArgs e)
		{
			DocumentUtils.RetrieveData(DbView, this);
		}

		private void EditViewHandler(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
