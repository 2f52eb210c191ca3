/*
 * Declares what a hierarchy window needs from each node it shows: text, tooltip and images,
 * whether it may be renamed, deleted or expanded, links to its parent node and hierarchy, an
 * optional nested hierarchy, and hooks for context menus, double-clicks and data objects.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A node shown by a hierarchy window (Database Explorer, project manager, object pickers).
	/// </summary>
	public interface INode
	{
		string Text { get; }
		string ToolTip { get; }
		int IconIndex { get; }
		int OverlayIndex { get; }
		bool CanEditText { get; }
		bool CanDeleteNode { get; }
		bool IsAlwaysLeaf { get; }
		bool IsExpanded { get; set; }
		string EditText { get; set; }
		IHierarchy ParentHierarchy { get; set; }
		INode ParentNode { get; set; }
		bool HasNestedHierarchy { get; }
		bool HasReferences { get; }
		object NodeObject { get; }
		bool HasDataObject { get; }

		IHierarchy GetNestedHierarchy();
		bool ConfirmDeleteNode();
		object GetBrowseObject();
		void GetContextMenuItems(IList menuItems);
		void OnDelete();
		bool OnDoubleClick();
		IDataObject CreateDataObject();
	}
}
