/*
 * Tree node for a MySQL column: deleting it runs the base delete only when the column's owner is a
 * MySqlTable, so a column under any other owner ignores the request.
 */
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlColumnNode : DbColumnNode
	{	
		public MySqlColumnNode(object nodeObject) 	: base(nodeObject) {}

		#region Properties

		private MySqlColumn MySqlColumn 
		{
			get { return (MySqlColumn)NodeObject; }
		}

		#endregion
		#region Public Methods

		public override void OnDelete()
		{
			if (MySqlColumn.OwnerObject is MySqlTable)
				base.OnDelete();
		}

		#endregion
	}
}
