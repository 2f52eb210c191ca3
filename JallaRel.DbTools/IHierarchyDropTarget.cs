using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A hierarchy (or window) that accepts data dropped on its nodes.
	/// </summary>
	public interface IHierarchyDropTarget
	{
		int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
		int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
		int DragLeave();
		int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect);
	}
}
