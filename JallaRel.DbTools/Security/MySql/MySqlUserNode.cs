/*
 * Tree node wrapping a MySqlUser. Deleting it drops the object, runs the base delete and logs the
 * drop to the General output pane, and its context menu adds a New User entry.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlUserNode : DbUserNode
	{
		public MySqlUserNode(object nodeObject) : base(nodeObject)
		{
		}

		private MySqlUser MySqlUser
		{
			get
			{
				return (MySqlUser)NodeObject;
			}
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			ServiceManager.Output.OutputString("General", 
				string.Format(objectDropped, MySqlUser.FullName), 
				ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			// The base call must add at least one item, because the last one is then marked to
			// begin a group.
			base.GetContextMenuItems (menuItems);

			// Set BeginGroup to true
			(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;

			menuItems.Add(new ContextMenuItem(
				SR.NewUser, 
				ServiceManager.ImageRepository.GetImage(1109), 
				new EventHandler(NewUserHandler)));
		}

		private void NewUserHandler(object sender, EventArgs e)
		{
			DbSecurityNode.AddNewEditObject("User");
		}
	}
}
