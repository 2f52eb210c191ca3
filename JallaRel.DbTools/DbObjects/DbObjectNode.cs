/*
 * Base of the explorer nodes that show a database object. It supplies the node text and tooltip,
 * drag data carrying both the object and its full name, a context menu built from the can* flags,
 * server-side drop, and opening the editor. Duplicate renames the object's DDL and lets a dialog
 * run it through CreateDuplicate, then refreshes the parent node. Subclasses set the flags and
 * texts in their constructors and call DeleteObject and EditObject from their own handlers.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.Ddl;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base of the explorer nodes that show a database object: text, drag data, the common
	/// menu (DDL, duplicate, refresh), drop and edit.
	/// </summary>
	public class DbObjectNode : Node, IDbObjectNode
	{
		#region Fields

		/// <summary>
		/// DataFormats.GetFormat registers the name as a clipboard format when it does not exist
		/// yet.
		/// </summary>
		protected static readonly DataFormats.Format dragFormat = DataFormats.GetFormat("JallaRel.DbTools.DbObject");
		protected static readonly DataFormats.Format tableDragFormat = DataFormats.GetFormat("JallaRel.DbTools.DbTable");

		protected bool canGenerateDdl;
		protected bool canDuplicateObject;
		protected bool canAddToProject;
		protected bool updateComletionRepository;
		/// <summary>
		/// A format string given the object's full name; the default shows just the name.
		/// </summary>
		protected string objectDropped = "{0}";
		protected string alteredText = StringsRes.TableAltered;

		#endregion

		public DbObjectNode(object nodeObject) : base(nodeObject)
		{
			confirmDropText = SR.DbObject_ConfirmDrop;
		}

		#region Properties

		public override string Text
		{
			get
			{
				DbObject dbObject = NodeObject as DbObject;
				if (dbObject == null)
					return base.Text;
				// Falls back to the object's ToString when its name is empty.
				return dbObject.Name.Length > 0 ? dbObject.Name : dbObject.ToString();
			}
		}

		public override string ToolTip
		{
			get
			{
				DbObject dbObject = NodeObject as DbObject;
				return dbObject != null ? dbObject.FullName : base.ToolTip;
			}
		}

		/// <summary>
		/// Which objects the tree of the node shows.
		/// </summary>
		protected SchemaType SchemaType
		{
			// The hierarchy's setting comes first, then the object's connection setting, else
			// None.
			get
			{
				DataConnectionHierarchy hierarchy = ParentHierarchy as DataConnectionHierarchy;
				if (hierarchy != null)
					return hierarchy.SchemaType;
				DbObject dbObject = GetDbObject();
				return dbObject != null && dbObject.ConnectionSupport != null ?
					dbObject.ConnectionSupport.SchemaType : SchemaType.None;
			}
		}

		/// <summary>
		/// The window that owns the messages of the explorer nodes.
		/// </summary>
		protected static IWin32Window DbExplorerWindow
		{
			get
			{
				// Returns null when the explorer or its window is missing, so messages then have
				// no owner.
				IExplorerService explorer = ServiceManager.Explorer;
				if (explorer == null || explorer.Window == null)
					return null;
				return explorer.Window.HostedControl;
			}
		}

		#endregion

		#region Object

		public DbObject GetDbObject()
		{
			return NodeObject as DbObject;
		}

		/// <summary>
		/// Assumes the node object is a DbObject.
		/// </summary>
		public void CheckObjectValid()
		{
			GetDbObject().CheckObjectValid();
		}

		/// <summary>
		/// Drops the object on the server and takes it out of its collection.
		/// </summary>
		protected void DeleteObject()
		{
			// The collection entry is removed only after Delete returns, so a failed drop leaves
			// the collection as it was.
			DbObject dbObject = GetDbObject();
			dbObject.Delete();
			DbObjectCollection collection = ParentNode == null ? null : ParentNode.NodeObject as DbObjectCollection;
			if (collection != null)
				collection.Remove(dbObject);
		}

		/// <summary>
		/// Opens the object in its editor document.
		/// </summary>
		protected void EditObject()
		{
			// Validation and opening errors go to HandleException with the explorer window as
			// owner.
			try
			{
				CheckObjectValid();
				DocumentUtils.EditObject(this, GetDbObject());
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(DbExplorerWindow, e);
			}
		}

		/// <summary>
		/// Shows the DDL of a copy of the object named "&lt;name&gt;_copy"; OK runs it and the
		/// copy shows in the tree.
		/// </summary>
		protected virtual void Duplicate()
		{
			// Describe runs before the DDL is read, and the first occurrence of the name is
			// renamed. For name t in "CREATE TABLE `t` (", the backticked name sits at index 13,
			// so the text becomes "CREATE TABLE `t_copy` (". An unquoted name is found at its own
			// index minus one; a missing name gives -2, and the DDL is then left unchanged.
			DbObject dbObject = GetDbObject();
			CheckObjectValid();
			dbObject.Describe(false);
			string ddl = dbObject.GetDdlText(null);
			string newName = dbObject.Name + "_copy";
			int index = ddl.IndexOf("`" + dbObject.Name + "`");
			if (index < 0)
				index = ddl.IndexOf(dbObject.Name) - 1;
			if (index >= -1)
				ddl = ddl.Substring(0, index + 1) + newName + ddl.Substring(index + 1 + dbObject.Name.Length);
			using (DuplicateDdlForm form = new DuplicateDdlForm(ddl, new CreateNewObject(CreateDuplicate), dbObject.ConnectionSupport.Factory))
			{
				// On OK the parent node is refreshed so that the new copy appears in the tree.
				if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK && ParentHierarchy != null)
					ParentHierarchy.StartRefresh(ParentNode);
			}
		}

		/// <summary>
		/// Called by the dialog with the DDL text it passes back. The SQL is written to the output
		/// before it is executed on the object's connection.
		/// </summary>
		private void CreateDuplicate(string ddlText)
		{
			MiscUtils.AddSqlToOutput(null, ddlText, false);
			GetDbObject().ConnectionSupport.ExecuteNonQuery(ddlText);
		}

		#endregion

		#region Node overrides

		public override bool ConfirmDeleteNode()
		{
			DbObject dbObject = GetDbObject();
			// confirmDropText is formatted with the object name, or with the node text when there
			// is no object.
			return ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, confirmDropText,
				dbObject == null ? Text : dbObject.Name);
		}

		public override object GetBrowseObject()
		{
			return GetDbObject();
		}

		public override IDataObject CreateDataObject()
		{
			DbObject dbObject = GetDbObject();
			// The object travels under the custom format, and its full name as plain text for
			// targets that accept only text.
			DataObject data = new DataObject(dragFormat.Name, dbObject);
			data.SetData(DataFormats.Text, dbObject.FullName);
			return data;
		}

		/// <summary>
		/// The items every object node offers: DDL wizard, duplicate and refresh.
		/// </summary>
		public override void GetContextMenuItems(IList menuItems)
		{
			if (canGenerateDdl)
				menuItems.Add(new ContextMenuItem(SR.DdlWizard, new EventHandler(DdlWizardClick)));
			if (canDuplicateObject)
				menuItems.Add(new ContextMenuItem(SR.Duplicate, new EventHandler(DuplicateClick)));
			// Refresh is offered for nodes that can have children, and for leaves only when no
			// other item was added, so the menu is never empty.
			if (!IsAlwaysLeaf || menuItems.Count == 0)
				menuItems.Add(new ContextMenuItem(SR.RefreshCmdText, new EventHandler(RefreshClick)));
		}

		#endregion

		#region Handlers

		protected void OpenClick(object sender, EventArgs e)
		{
			EditObject();
		}

		protected void DdlWizardClick(object sender, EventArgs e)
		{
			try
			{
				IDataConnectionSupport connectionSupport = GetDbObject().ConnectionSupport;
				// The connection's factory creates the wizard by the name "DdlWizard", and the
				// wizard starts from this node.
				DdlWizard form = (DdlWizard)connectionSupport.Factory.CreateObject("DdlWizard");
				form.ConnectionSupport = connectionSupport;
				form.SetInitialNode(this);
				WizardForm.Execute(form);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private void DuplicateClick(object sender, EventArgs e)
		{
			try
			{
				Duplicate();
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(DbExplorerWindow, ex);
			}
		}

		private void RefreshClick(object sender, EventArgs e)
		{
			// Refreshes from this node down, not from the parent as Duplicate does.
			if (ParentHierarchy != null)
				ParentHierarchy.StartRefresh(this);
		}

		#endregion
	}
}
