/*
 * Explorer node for a scheduled job. It offers DDL generation and opens the editor on double-click
 * or through EditJobClick. When deleted, it drops the job and writes the dropped message to the
 * General output pane.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Node of a scheduled job (a MySQL event).
	/// </summary>
	public class DbJobNode : DbObjectNode
	{
		public DbJobNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = (int)IconIndices.Event;
			canGenerateDdl = true;
			CanDeleteNode = true;
		}

		public override void OnDelete()
		{
			// The full name is read before the object is deleted and removed. With the default
			// objectDropped of "{0}", the message is just that name.
			string name = GetDbObject().FullName;
			DeleteObject();
			base.OnDelete();
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, name),
				ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}

		protected void EditJobClick(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
