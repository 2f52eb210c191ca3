/*
 * Declares the per-connection registry of database objects: lookup by full name and type or by
 * object id, add, remove, rename, cache state and child loading, plus an event raised on renames.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Keeps one instance per database object of a connection and announces renames.
	/// </summary>
	public interface IDbObjectManager : IDisposable
	{
		/// <summary>
		/// Callers in MySqlDatabase pass args in the order of the requested type's constructor
		/// parameters.
		/// </summary>
		IDbObject GetObject(string fullName, Type type, params object[] args);
		IDbObject GetObject(string objectId);
		void AddObject(IDbObject dbObject);
		void RemoveObject(IDbObject dbObject);
		void RenameObject(IDbObject dbObject, string newFullName, string oldFullName);
		void RenameObject(IDbObject dbObject, string newFullName);
		string GetObjectId(Type type, string fullName, Type ownerType);
		CacheItemState GetObjectCacheState(IDbObject dbObject);
		void SetObjectCacheState(IDbObject dbObject, CacheItemState state);
		IList CreateChildren(IDbCommandWrapper command, IContainerObject container, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation);

		event DbObjectRenamedEventHandler DbObjectRenamed;
	}
}
