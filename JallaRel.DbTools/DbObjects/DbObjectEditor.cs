using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// The design view of an object document: shows and edits a working copy (LocalObject) of the
	/// object in a property grid; ApplyChanges puts the changes on the server. Object types with a
	/// richer editor derive from it.
	/// </summary>
	public class DbObjectEditor : UserControl
	{
		/// <summary>
		/// The command bar context of the design views.
		/// </summary>
		public const string DesignContextName = "DbObjectEditor";

		#region Fields

		private PropertyGrid propertyGrid;
		private DbObject originalObject;
		private DbObject localObject;
		private IDbObjectDocument document;
		private bool loading;

		#endregion

		public DbObjectEditor()
		{
			propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.ToolbarVisible = false;
			propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);
			Controls.Add(propertyGrid);
		}

		#region Events

		/// <summary>
		/// Raised when the user changed the working copy.
		/// </summary>
		public event EventHandler DbObjectChanged;

		protected virtual void OnDbObjectChanged()
		{
			if (!loading && DbObjectChanged != null)
				DbObjectChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The command bar context of the design view.
		/// </summary>
		public virtual string ContextName
		{
			get { return DesignContextName; }
		}

		/// <summary>
		/// True while the document loads an object into the editor; changes made meanwhile are not
		/// reported.
		/// </summary>
		public bool Loading
		{
			get { return loading; }
			set { loading = value; }
		}

		/// <summary>
		/// The working copy being edited.
		/// </summary>
		public DbObject LocalObject
		{
			get { return localObject; }
		}

		/// <summary>
		/// The object as it is on the server.
		/// </summary>
		public DbObject OriginalObject
		{
			get { return originalObject; }
		}

		public IDbObjectDocument Document
		{
			get { return document; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Binds the editor to the object of the document.
		/// </summary>
		public virtual void Initialize(IDbObject dbObject, IDbObjectDocument document)
		{
			this.document = document;
			Reload(dbObject);
		}

		/// <summary>
		/// Shows the object again, dropping the changes made in the editor.
		/// </summary>
		public virtual void Reload(IDbObject dbObject)
		{
			bool wasLoading = loading;
			loading = true;
			try
			{
				originalObject = (DbObject)dbObject;
				localObject = originalObject == null ? null : (DbObject)originalObject.Clone();
				// the "..." dialogs of a table change its copied columns, indexes and keys in place
				DbTable table = localObject as DbTable;
				if (table != null)
				{
					table.Columns.Changed += new EventHandler(Collection_Changed);
					table.Indexes.Changed += new EventHandler(Collection_Changed);
					table.Constraints.Changed += new EventHandler(Collection_Changed);
				}
				propertyGrid.SelectedObject = localObject;
			}
			finally
			{
				loading = wasLoading;
			}
		}

		/// <summary>
		/// Reads all properties of the object from the server (the editor may have shown a
		/// partial description). A partial description reads them all in this model, so the
		/// working copy has them already and keeps the user's changes.
		/// </summary>
		public virtual void FullDescribeObject()
		{
			if (originalObject == null || originalObject.IsNotCreated)
				return;
			originalObject.Describe(false);
		}

		/// <summary>
		/// Makes the property browser show the working copy.
		/// </summary>
		public virtual void UpdateSelectedObject()
		{
			propertyGrid.SelectedObject = localObject;
			propertyGrid.Refresh();
			if (document != null && document.Window != null)
				document.Window.SelectedObject = localObject;
		}

		/// <summary>
		/// The DDL of the working copy.
		/// </summary>
		public virtual string GetCurrentDdlText()
		{
			// a changed table or database shows the ALTER TABLE that saving runs
			string alterText = localObject == null || localObject.IsNotCreated ? null : localObject.GetAlterText(originalObject);
			if (alterText != null && alterText.Length > 0)
				return alterText;
			return localObject == null ? string.Empty : localObject.GetDdlText(null);
		}

		/// <summary>
		/// Asks before the changes are applied when they recreate an existing object.
		/// </summary>
		public virtual bool ConfirmApplyChanges()
		{
			if (localObject == null)
				return false;
			if (localObject.IsNotCreated)
				return true;
			return ServiceManager.Messages.AskQuestion(null, string.Format(SR.ObjectModification, localObject.FullName));
		}

		/// <summary>
		/// Puts the working copy on the server: a new object is created; an existing one is
		/// dropped and created again from the new DDL (and created from its old DDL again when
		/// that fails). Tables and databases are altered, not recreated, which would lose their rows. Returns true when
		/// something was put on the server, so that the document and the object's node are loaded again.
		/// </summary>
		public virtual bool ApplyChanges()
		{
			if (localObject == null)
				return false;
			IDataConnectionSupport support = localObject.ConnectionSupport;
			string alterText = localObject.IsNotCreated ? null : localObject.GetAlterText(originalObject);
			if (alterText != null)
			{
				if (alterText.Length == 0)
					return false;
				support.ExecuteNonQuery(alterText);
				localObject.CopyTo(originalObject);
				return true;
			}
			string newDdl = localObject.GetDdlText(null);
			if (localObject.IsNotCreated)
			{
				support.ExecuteNonQuery(newDdl);
				localObject.CopyTo(originalObject);
				return true;
			}

			string oldDdl = originalObject.GetDdlText(null);
			if (oldDdl == newDdl)
				return false;

			support.ExecuteNonQuery(originalObject.GetDropText(null));
			try
			{
				support.ExecuteNonQuery(newDdl);
			}
			catch (Exception)
			{
				// The old object is put back, then the error is reported.
				support.ExecuteNonQuery(oldDdl);
				throw;
			}
			localObject.CopyTo(originalObject);
			return true;
		}

		#endregion

		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			OnDbObjectChanged();
		}

		private void Collection_Changed(object sender, EventArgs e)
		{
			OnDbObjectChanged();
		}
	}
}
