/*
 * Tree node for a unique or primary key, extending the index node. IsPrimary picks the PrimaryKey
 * icon and the edit menu text; otherwise the index icon is used. Editing re-describes the owner,
 * renames through the object manager when the full name changed, and passes the owner to
 * ModifyObject whether or not the edit succeeded.
 */
using System;
using System.Collections;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbUniqueKeyNode : DbIndexNode
	{
		public DbUniqueKeyNode (IContainerObject containerObject) : base (containerObject)
		{
			iconIndex = (int) ResImgIndex.UniqueKey;
			confirmDropText = SR.ConfirmDropConstraint;
		}

		public override int IconIndex
		{
			get 
			{
				if (DbUniqueKey.IsPrimary)
				{
					iconIndex = (int) ResImgIndex.PrimaryKey;
					return iconIndex; 
				}
				else
					return base.IconIndex;
			}
		}

		DbUniqueKey DbUniqueKey
		{
			get { return (DbUniqueKey)NodeObject; }
		}

		/// <summary>
		/// The base menu is not called, so no inherited items appear.
		/// </summary>
		public override void GetContextMenuItems(IList menuItems)
		{
			string commandText;
			if (DbUniqueKey.IsPrimary)
				commandText = SR.DbPrimaryKey_Edit;
			else
				commandText = SR.DbUniqueKey_Edit;
			menuItems.Add(new ContextMenuItem(commandText, new EventHandler(EditUniqueKey)));
		}

		public override bool OnDoubleClick()
		{
			EditUniqueKey(NodeObject, EventArgs.Empty);
			return true;
		}

		private void EditUniqueKey(object sender, EventArgs e)
		{
			// If CheckObjectValid or reading OwnerObject throws while altered is still true, the
			// finally block skips ModifyObject.
			bool altered = true;
			try 
			{
				DbUniqueKey.CheckObjectValid();
				DbObject owner = DbUniqueKey.OwnerObject;
				altered = false;
				owner.Describe(false);
				string oldName = DbUniqueKey.FullName;
				if (DbObjectEditorForm.EditObject(DbUniqueKey, owner))
				{
					if (oldName != DbUniqueKey.FullName)
						DbUniqueKey.ConnectionSupport.DbObjectManager.RenameObject(DbUniqueKey, DbUniqueKey.FullName, oldName);
					ParentHierarchy.ModifyObject(owner);
					altered = true;
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", String.Format(alteredText, owner.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
			finally 
			{
				if (!altered)
					ParentHierarchy.ModifyObject(DbUniqueKey.OwnerObject);
			}
		}
	}
}
