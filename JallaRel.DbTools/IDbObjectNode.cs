using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A node of the explorer that shows a database object.
	/// </summary>
	public interface IDbObjectNode : INode
	{
		DbObject GetDbObject();
	}
}
