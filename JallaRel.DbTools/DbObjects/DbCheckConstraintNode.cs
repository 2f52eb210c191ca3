/*
 * Tree node for a check constraint, edited by double-click or its Edit menu item and deletable
 * from the tree. Editing re-describes the owner, opens the object editor, and passes the owner to
 * ParentHierarchy.ModifyObject whether or not the edit went through.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbCheckConstraintNode : DbObjectNode
	{
		public DbCheckConstraintNode (object nodeObject) : base (nodeObject)
		{
			iconIndex = (int) ResImgIndex.CheckConstraint;
			CanDeleteNode = true;
		}

		DbCheckConstraint DbCheckConstraint
		{
			get { return (DbCheckConstraint)NodeObject; }
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			menuItems.Add(new ContextMenuItem(SR.DbCheckConstraint_Edit, new EventHandler(EditCheckConstraintClick)));
		}

		public override void OnDelete()
		{
			DeleteObject();

			base.OnDelete();

			// The output line uses TableAltered to report the owner as altered, rather than naming
			// the constraint.
			ServiceManager.Output.OutputString("General", String.Format(StringsRes.TableAltered, DbCheckConstraint.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
		}

		public override bool OnDoubleClick()
		{
			EditCheckConstraintClick(NodeObject, EventArgs.Empty);
			return true;
		}

		protected void EditCheckConstraintClick(object sender, EventArgs e) 
		{
			// Starts true so that if reading OwnerObject throws, the finally block does not call
			// ModifyObject. Once the owner is known the flag is cleared, and only a successful
			// edit sets it back.
			bool altered = true;
			try 
			{
				DbObject owner = DbCheckConstraint.OwnerObject;
				altered = false;
				owner.Describe(false);
				string oldName = DbCheckConstraint.FullName;
				if (DbObjectEditorForm.EditObject(DbCheckConstraint, owner))
				{
					if (oldName != DbCheckConstraint.FullName)
						DbCheckConstraint.ConnectionSupport.DbObjectManager.RenameObject(DbCheckConstraint, DbCheckConstraint.FullName, oldName);
					ParentHierarchy.ModifyObject(owner);
					altered = true;
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", String.Format(StringsRes.TableAltered, owner.FullName), ServiceManager.Output.ActivePane != "SQL Log");			
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
			finally 
			{
				if (!altered)
					ParentHierarchy.ModifyObject(DbCheckConstraint.OwnerObject);
			}
		}
	}
}
