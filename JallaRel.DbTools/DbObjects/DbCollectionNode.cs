using System;
using System.Collections;

using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.Ddl;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// This class allows to add DbObjectCollections to the Database Explorer as nodes.
	/// </summary>
	public partial class DbCollectionNode : Node
	{
		public DbCollectionNode (IContainerObject containerObject) : this(containerObject, 0)
		{
		}

		private ContextMenuItem[] menuItems;
		
		/// <summary>
		/// Gets or sets menu that appears after user right-clicks on the node.
		/// </summary>
		public ContextMenuItem[] MenuItems
		{
			get 
			{
				return menuItems; 
			}
			set 
			{
				// A null value still gives a menu: only the DDL wizard item when generation is
				// allowed, otherwise an empty array.
				if (value == null)
				{
					if (CanGenerateDdl)
						menuItems = new ContextMenuItem[] { new ContextMenuItem(SR.DdlWizard, new EventHandler(DdlWizardClick)) };
					else
						menuItems = new ContextMenuItem[0];
				}
				else
				{
					// CanGenerateDdl is read at assignment time, so set it before MenuItems.
					if (CanGenerateDdl)
					{
						// Copies into a new array one longer. For two items, the copy has three,
						// with the wizard item at index 2.
						menuItems = new ContextMenuItem[value.Length + 1];
						value.CopyTo(menuItems, 0);
						menuItems[value.Length] = new ContextMenuItem(SR.DdlWizard, null, true, new EventHandler(DdlWizardClick));
					}
					else
						menuItems = value;
				}
			}
		}
		
		/// <summary>
		/// Stored on the underlying collection, not on the node.
		/// </summary>
		public bool CanGenerateDdl
		{
			get 
			{ 
				return DbObjectCollection.CanGenerateDdl; 
			}
			set
			{
				DbObjectCollection.CanGenerateDdl = value;
			}
		}


		/// <summary>
		/// Gets the node's text.
		/// </summary>
		public override string Text
		{
			get { return DbObjectCollection.Name; }
		}


		/// <summary>
		/// Boolean value to determine whether the node can be dragged.
		/// </summary>
		public override bool HasDataObject
		{
			get { return false; }
		}

		DbObjectCollection DbObjectCollection
		{
			get { return (DbObjectCollection) NodeObject; }
		}

		/// <summary>
		/// Boolean value to get user confirmation before deleting an object from DBE.
		/// </summary>
		public override bool ConfirmDeleteNode()
		{
			return true;
		}


		/// <summary>
		/// Returns null; the collection node has no object to browse.
		/// </summary>
		public override object GetBrowseObject()
		{
			return null;
		}


		/// <summary>
		/// Adds the node's menu items to the list in reverse order,
		/// or clears the list when the node has no menu items.
		/// </summary>
		/// <param name="menuItems">The list of menu items.</param>
		public override void GetContextMenuItems(IList menuItems)
		{
			if (MenuItems == null)
			{
				menuItems.Clear();
				return;
			}
			// Items are added last to first, so a DDL wizard item placed last in the array is
			// added first.
			for (int i = MenuItems.Length - 1; i >= 0; i--)
				menuItems.Add(MenuItems[i]);
		}
		
		/// <summary>
		/// Does nothing when the node is deleted.
		/// </summary>
		public override void OnDelete()
		{
		}
		
		private void DdlWizardClick(object sender, EventArgs e)
		{
			try 
			{
				IDataConnectionSupport connectionSupport;
				// A node in a data connection hierarchy uses that connection; any other node uses
				// the current global connection.
				if (ParentHierarchy is DataConnectionHierarchy)
					connectionSupport = ((DataConnectionHierarchy)ParentHierarchy).ConnectionSupport;
				else
					connectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				
				DdlWizard form = (DdlWizard) connectionSupport.Factory.CreateObject("DdlWizard");
				form.ConnectionSupport = connectionSupport;
				form.SetInitialNode(this);
				WizardForm.Execute(form);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}
}
