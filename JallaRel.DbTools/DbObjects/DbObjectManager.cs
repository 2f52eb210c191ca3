using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// The cache of database objects of one connection: one instance per type and full name,
	/// with a state telling whether it was checked against the server.
	/// </summary>
	public class DbObjectManager : IDbObjectManager
	{
		private IDataConnectionSupport connectionSupport;
		private Hashtable objects = new Hashtable();
		private Hashtable states = new Hashtable();

		public DbObjectManager(IDataConnectionSupport connectionSupport)
		{
			this.connectionSupport = connectionSupport;
		}

		public event DbObjectRenamedEventHandler DbObjectRenamed;

		/// <summary>
		/// The key of an object: its type and full name. Full names are qualified down to the
		/// table, so the owner's type adds nothing and is not part of the key.
		/// </summary>
		public string GetObjectId(Type type, string fullName, Type ownerType)
		{
			return type.FullName + ":" + (fullName == null ? string.Empty : fullName.ToLower());
		}

		/// <summary>
		/// The cached object with the key (see GetObjectId), or null.
		/// </summary>
		public IDbObject GetObject(string objectId)
		{
			lock (this)
			{
				return objectId == null ? null : objects[objectId] as IDbObject;
			}
		}

		private string GetId(IDbObject dbObject)
		{
			return GetObjectId(dbObject.GetType(), dbObject.FullName, null);
		}

		/// <summary>
		/// The cached object of the given type and name; a missing one is created with the
		/// constructor that takes <paramref name="args"/> and is cached.
		/// </summary>
		public IDbObject GetObject(string fullName, Type type, params object[] args)
		{
			lock (this)
			{
				string id = GetObjectId(type, fullName, null);
				IDbObject result = objects[id] as IDbObject;
				if (result == null)
				{
					result = (IDbObject)Activator.CreateInstance(type, args);
					objects[id] = result;
					states[result] = CacheItemState.NotChecked;
				}
				return result;
			}
		}

		public void AddObject(IDbObject dbObject)
		{
			lock (this)
			{
				objects[GetId(dbObject)] = dbObject;
				states[dbObject] = CacheItemState.Checked;
			}
		}

		public void RemoveObject(IDbObject dbObject)
		{
			lock (this)
			{
				string id = GetId(dbObject);
				if (objects[id] == dbObject)
					objects.Remove(id);
				states.Remove(dbObject);
			}
		}

		public void RenameObject(IDbObject dbObject, string newFullName, string oldFullName)
		{
			string oldId = GetObjectId(dbObject.GetType(), oldFullName, null);
			string newId = GetObjectId(dbObject.GetType(), newFullName, null);
			lock (this)
			{
				if (objects[oldId] == dbObject)
					objects.Remove(oldId);
				objects[newId] = dbObject;
			}
			if (DbObjectRenamed != null)
				DbObjectRenamed(this, new DbObjectRenamedEventArgs(dbObject, oldId, newId));
		}

		/// <summary>
		/// Files the object under its new full name, wherever it was filed before.
		/// </summary>
		public void RenameObject(IDbObject dbObject, string newFullName)
		{
			string oldId = null;
			lock (this)
			{
				foreach (DictionaryEntry entry in objects)
				{
					if (entry.Value == dbObject)
					{
						oldId = (string)entry.Key;
						break;
					}
				}
			}
			if (oldId == null)
			{
				AddObject(dbObject);
				return;
			}
			string newId = GetObjectId(dbObject.GetType(), newFullName, null);
			lock (this)
			{
				objects.Remove(oldId);
				objects[newId] = dbObject;
			}
			if (DbObjectRenamed != null)
				DbObjectRenamed(this, new DbObjectRenamedEventArgs(dbObject, oldId, newId));
		}

		public CacheItemState GetObjectCacheState(IDbObject dbObject)
		{
			lock (this)
			{
				object state = states[dbObject];
				return state == null ? CacheItemState.NotChecked : (CacheItemState)state;
			}
		}

		public void SetObjectCacheState(IDbObject dbObject, CacheItemState state)
		{
			lock (this)
			{
				states[dbObject] = state;
			}
		}

		/// <summary>
		/// The children of the container; a null container stands for the connection itself.
		/// </summary>
		public IList CreateChildren(IDbCommandWrapper command, IContainerObject container, bool force,
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			ArrayList list = new ArrayList();
			if (container == null)
				container = connectionSupport;
			container.CreateChildren(list, command, force, schemaType, asyncOperation);
			return list;
		}

		public void Dispose()
		{
			lock (this)
			{
				objects.Clear();
				states.Clear();
			}
		}
	}
}
