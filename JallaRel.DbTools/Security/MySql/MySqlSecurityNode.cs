/*
 * Security root node for a MySQL connection; its node object is a MySqlSecurity, and its menu
 * handler starts adding a user through AddNewEditObject.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlSecurityNode : DbSecurityNode
	{
		public MySqlSecurityNode(IContainerObject containerObject) : base(containerObject)
		{
		}

		#region Propetties
		MySqlSecurity MySqlSecurity
		{
			get
			{
				return (MySqlSecurity)NodeObject;
			}
		}
		#endregion

		#region Event Handler
		// Event handler when a menu item is clicked.
		private void AddNewObject_ItemClick(object sender, EventArgs e)
		{
			AddNewEditObject("User");
		}
		#endregion
	}
}
