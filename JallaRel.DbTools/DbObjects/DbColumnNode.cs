/*
 * Explorer node for a table or view column. Its tooltip shows the name and data type, and deleting
 * it drops the column and then reports the owning table as altered in the General output pane.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Node of a table or view column.
	/// </summary>
	public class DbColumnNode : DbObjectNode
	{
		public DbColumnNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = (int)IconIndices.Column;
			confirmDropText = SR.ConfirmDropColumn;
			CanDeleteNode = true;
		}

		public override string ToolTip
		{
			get
			{
				DbColumn column = NodeObject as DbColumn;
				return column == null ? base.ToolTip : column.Name + " " + column.DataType;
			}
		}

		public override void OnDelete()
		{
			// The owner is read before DeleteObject so the altered message can still name the
			// table once the column is gone.
			DbObject owner = GetDbObject().OwnerObject;
			DeleteObject();
			base.OnDelete();
			if (owner != null)
				ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, owner.FullName),
					ServiceManager.Output.ActivePane != "SQL Log");
		}
	}
}
