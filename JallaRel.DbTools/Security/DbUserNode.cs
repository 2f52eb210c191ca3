/*
 * Base node for database users that enables delete, DDL, project and duplicate commands, and sends
 * duplication to the security manager instead.
 */
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security
{
	internal abstract class DbUserNode : DbObjectNode
	{
		public DbUserNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = 1100;
			confirmDropText = SR.ConfirmDropUser;
			canGenerateDdl = true;
			canAddToProject = true;
			canDuplicateObject = true;
			objectDropped = SR.UserDropped;
			CanDeleteNode = true;
		}

		#region Protected Methods

		protected override void Duplicate()
		{
			DbSecurityNode.Duplicate((DbObject)NodeObject);
			
		}
      
		#endregion
		#region Public Methods

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			
			// Only the first menu item whose text equals SR.Duplicate is relabelled as the quick
			// variant.
			foreach(ContextMenuItem item in menuItems)
			{
				if(item.Text == SR.Duplicate)
				{
					item.Text = SR.DuplicateQuickly;
					break;
				}
			}
		}

		#endregion
	}
}
