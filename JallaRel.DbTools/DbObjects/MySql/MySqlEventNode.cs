/*
 * Tree node for a MySQL scheduled event that adds an enable/disable toggle and an edit command to
 * the job menu, and flips the event's state on the server with ALTER EVENT.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlEventNode : DbJobNode
	{
		public MySqlEventNode(object nodeObject) : base(nodeObject)
		{
			objectDropped = MySqlSR.EventDropped;
		}

		#region Properties

		private MySqlEvent MySqlEvent 
		{
			get { return (MySqlEvent)NodeObject; }
		}

		#endregion
		#region Public Methods

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			#region Enable/Disable

			// The label names the opposite of the current state, so an enabled event shows the
			// disable command.
			string switchStatus;
	
			if (MySqlEvent.Enabled)
				switchStatus = MySqlSR.Event_Disable;
			else
				switchStatus = MySqlSR.Event_Enable;

			menuItems.Add(new ContextMenuItem(switchStatus, true, new EventHandler(EnableDisableEventClick)));

			#endregion

			menuItems.Add(new ContextMenuItem(MySqlSR.Event_Edit, new EventHandler(EditJobClick)));
		}
		#endregion
		#region Event Handlers

		private void EnableDisableEventClick(object sender, EventArgs e)
		{
			string command;
			MySqlEvent mEvent = MySqlEvent;
			string eventName = mEvent.FullName;

			if (mEvent.Enabled)
				command = String.Format("ALTER EVENT {0} DISABLE", eventName);
			else
				command = String.Format("ALTER EVENT {0} ENABLE", eventName);

			ServiceManager.Wait.Start();

			try
			{
				// The statement is logged before it runs. The local Enabled flag and the node
				// status change only after ExecuteNonQuery returns, so a failure leaves both as
				// they were and is reported through HandleException.
				MiscUtils.AddSqlToOutput(null, command, true);
				mEvent.ConnectionSupport.ExecuteNonQuery(command);
				mEvent.Enabled = !mEvent.Enabled;
				ParentHierarchy.UpdateNodeStatus(this);
				ServiceManager.Output.OutputString("General", String.Format(MySqlSR.EventAltered, eventName), ServiceManager.Output.ActivePane!="SQL Log");
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(DbExplorerWindow, exc);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
		#endregion
	}
}
