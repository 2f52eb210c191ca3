using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Loads the children of a collection from the server into the list.
	/// </summary>
	public delegate void CreateChildrenHandler(IList list, IDbCommandWrapper command, SchemaType schemaType,
		IAsyncOperation asyncOperation);

	/// <summary>
	/// A named folder of objects (Tables, Views, Columns...). Its items are loaded once by its
	/// handler and kept until a forced reload.
	/// </summary>
	[System.ComponentModel.Editor(typeof(DbObjectCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public class DbObjectCollection : CollectionBase, IContainerObject
	{
		private string name;
		private CreateChildrenHandler handler;
		private string dbObjectTypeName = string.Empty;
		private bool canGenerateDdl = true;
		private bool storeReferences;
		private bool loaded;
		private DbObject ownerObject;

		public DbObjectCollection(string name, CreateChildrenHandler handler)
		{
			this.name = name;
			this.handler = handler;
		}

		public DbObjectCollection(string name, string dbObjectTypeName, DbObject ownerObject, CreateChildrenHandler handler)
			: this(name, handler)
		{
			this.dbObjectTypeName = dbObjectTypeName;
			this.ownerObject = ownerObject;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string DbObjectTypeName
		{
			get { return dbObjectTypeName; }
			set { dbObjectTypeName = value; }
		}

		public DbObject OwnerObject
		{
			get { return ownerObject; }
		}

		public bool CanGenerateDdl
		{
			get { return canGenerateDdl; }
			set { canGenerateDdl = value; }
		}

		/// <summary>
		/// Tells that the collection only holds references to objects owned elsewhere.
		/// </summary>
		public bool StoreReferences
		{
			get { return storeReferences; }
			set { storeReferences = value; }
		}

		public bool IsLoaded
		{
			get { return loaded; }
		}

		public DbObject this[int index]
		{
			get { return (DbObject)List[index]; }
		}

		/// <summary>
		/// The object with the given name (compared without case), or null.
		/// </summary>
		public DbObject this[string objectName]
		{
			get
			{
				int index = IndexOf(objectName);
				return index < 0 ? null : this[index];
			}
		}

		public int Add(DbObject dbObject)
		{
			if (ownerObject != null && dbObject.OwnerObject == null)
				dbObject.OwnerObject = ownerObject;
			return List.Add(dbObject);
		}

		public void Insert(int index, DbObject dbObject)
		{
			List.Insert(index, dbObject);
		}

		public void Remove(DbObject dbObject)
		{
			if (List.Contains(dbObject))
				List.Remove(dbObject);
		}

		public bool Contains(DbObject dbObject)
		{
			return List.Contains(dbObject);
		}

		public int IndexOf(DbObject dbObject)
		{
			return List.IndexOf(dbObject);
		}

		public int IndexOf(string objectName)
		{
			if (objectName == null)
				return -1;
			for (int i = 0; i < Count; i++)
				if (string.Compare(this[i].Name, objectName, false) == 0)
					return i;
			for (int i = 0; i < Count; i++)
				if (string.Compare(this[i].Name, objectName, true) == 0)
					return i;
			return -1;
		}

		#region IContainerObject Members

		/// <summary>
		/// Loads the items when they are not loaded yet (or when forced) and copies them into the
		/// list, which may be null when only the loading is wanted.
		/// </summary>
		public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			if (handler != null && (!loaded || force))
			{
				ArrayList items = new ArrayList();
				handler(items, command, schemaType, asyncOperation);
				InnerList.Clear();
				foreach (DbObject item in items)
					Add(item);
				loaded = true;
			}
			if (list != null && list != this)
				foreach (object item in InnerList)
					list.Add(item);
		}

		/// <summary>
		/// Forgets the loaded items, so that the next request reads them again.
		/// </summary>
		public void ClearChildren()
		{
			foreach (object item in InnerList)
			{
				IContainerObject container = item as IContainerObject;
				if (container != null && !storeReferences)
					container.ClearChildren();
			}
			if (handler != null)
			{
				InnerList.Clear();
				loaded = false;
			}
		}

		#endregion

		protected override void OnClear()
		{
			loaded = false;
		}

		/// <summary>
		/// Raised when items were added or removed.
		/// </summary>
		public event EventHandler Changed;

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnClearComplete()
		{
			OnChanged();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
