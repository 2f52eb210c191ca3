using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// An object that gives the data dragged from its node.
	/// </summary>
	public interface IHierarchyDropSource
	{
		bool HasDataObject { get; }
		IDataObject CreateDataObject();
	}
}
