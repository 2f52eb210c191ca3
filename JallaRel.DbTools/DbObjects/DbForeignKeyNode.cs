using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Node of a foreign key; its children are the key columns.
	/// </summary>
	public class DbForeignKeyNode : DbIndexNode
	{
		public DbForeignKeyNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = (int)IconIndices.ForeignKey;
			confirmDropText = SR.ConfirmDropConstraint;
		}
	}
}
