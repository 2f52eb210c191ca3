using System;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Node of an index (and base of the key nodes); its children are the index columns.
	/// </summary>
	public class DbIndexNode : DbObjectNode
	{
		public DbIndexNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = (int)IconIndices.Index;
			confirmDropText = SR.ConfirmDropIndex;
			CanDeleteNode = true;
			IsAlwaysLeaf = !(nodeObject is IContainerObject);
		}

		public override void OnDelete()
		{
			DbObject owner = GetDbObject().OwnerObject;
			DeleteObject();
			base.OnDelete();
			if (owner != null)
				ServiceManager.Output.OutputString("General", string.Format(alteredText, owner.FullName),
					ServiceManager.Output.ActivePane != "SQL Log");
		}
	}
}
