/*
 * Tree node for a MySQL foreign key; it adds only a typed accessor over the base foreign-key
 * node's object.
 */
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlForeignKeyNode : DbForeignKeyNode
	{
		public MySqlForeignKeyNode(IContainerObject containerObject) : base(containerObject) {}

		#region Properties

		private MySqlForeignKey MySqlForeignKey 
		{
			get { return (MySqlForeignKey)NodeObject; }
		}
		#endregion
	}
}
