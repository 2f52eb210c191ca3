using System;
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base of every database object of the explorer: its name, owner and connection, and the
	/// server round trips (describe, check, DDL, drop) the explorer and editors ask for.
	/// </summary>
	public abstract class DbObject : IDbObject
	{
		protected string name;
		protected string owner;
		protected DbObject ownerObject;
		protected IDataConnectionSupport connectionSupport;
		protected bool isNotCreated;
		protected bool described;

		protected DbObject(string name, string owner, IDataConnectionSupport connectionSupport)
		{
			this.name = name == null ? string.Empty : name;
			this.owner = owner == null ? string.Empty : owner;
			this.connectionSupport = connectionSupport;
		}

		public virtual string Name
		{
			get { return name; }
			set { name = value; }
		}

		public virtual string Owner
		{
			get { return owner; }
			set { owner = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public virtual DbObject OwnerObject
		{
			get { return ownerObject; }
			set { ownerObject = value; }
		}

		public abstract string ObjectType { get; }

		/// <summary>
		/// The quoted, owner-qualified name used in SQL text.
		/// </summary>
		public virtual string FullName
		{
			get { return name; }
		}

		[System.ComponentModel.Browsable(false)]
		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
		}

		public bool IsNotCreated
		{
			get { return isNotCreated; }
			set { isNotCreated = value; }
		}

		public virtual string Status
		{
			get { return "VALID"; }
		}

		/// <summary>
		/// Loads the object's properties from the server once, or again when forced.
		/// </summary>
		public void Describe(bool force)
		{
			if (isNotCreated)
				return;
			if (!described || force)
			{
				DoDescribe();
				described = true;
			}
		}

		/// <summary>
		/// Loads one group of properties ("General": name, owner, state); this model reads
		/// all of them at once.
		/// </summary>
		public void PartialDescribe(bool force, string part)
		{
			Describe(force);
		}

		protected virtual void DoDescribe()
		{
			CheckObjectValid();
		}

		/// <summary>
		/// Throws <see cref="NotExistedException"/> when the object is not on the server.
		/// </summary>
		public virtual void CheckObjectValid()
		{
			if (!isNotCreated && !Exists())
				throw new NotExistedException(FullName);
		}

		protected virtual bool Exists()
		{
			return true;
		}

		/// <summary>
		/// The collection of children, loaded on demand (a new object has none on the server yet).
		/// </summary>
		protected DbObjectCollection Loaded(DbObjectCollection children)
		{
			if (!isNotCreated)
				children.CreateChildren(null, null, false, SchemaType.None, null);
			return children;
		}

		public virtual string GetDdlText(object options)
		{
			return string.Empty;
		}

		/// <summary>
		/// The statement that turns the object on the server (original) into this working copy,
		/// empty when nothing changed; null for objects that are dropped and created again.
		/// </summary>
		public virtual string GetAlterText(DbObject original)
		{
			return null;
		}

		public virtual string GetDropText(object options)
		{
			return string.Format("DROP {0} {1}", ObjectType.ToUpper(), FullName);
		}

		/// <summary>
		/// Separates the node texts of an explorer path.
		/// </summary>
		public const char PathSeparator = '\x1';

		/// <summary>
		/// The path of the object's node in the explorer: node texts joined by PathSeparator.
		/// </summary>
		public virtual string GetPath()
		{
			string path = Name;
			string collection = GetCollectionName();
			if (collection.Length > 0)
				path = collection + PathSeparator + path;
			string prefix = ownerObject != null ? ownerObject.GetPath() : owner;
			if (prefix != null && prefix.Length > 0)
				path = prefix + PathSeparator + path;
			return path;
		}

		/// <summary>
		/// The path in a tree showing the given objects; a tree of one database leaves the
		/// database out (the hierarchy passes over it either way).
		/// </summary>
		public virtual string GetPath(SchemaType schemaType)
		{
			return GetPath();
		}

		/// <summary>
		/// A copy sharing the loaded children; editors change the copy and then CopyTo back.
		/// </summary>
		public virtual DbObject Clone()
		{
			return (DbObject)MemberwiseClone();
		}

		/// <summary>
		/// Copies every field of this object into the target of the same type.
		/// </summary>
		public virtual void CopyTo(DbObject target)
		{
			if (target == null || target == this)
				return;
			for (Type type = GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				if (!type.IsInstanceOfType(target))
					continue;
				foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(field.FieldType))
						continue;
					field.SetValue(target, field.GetValue(this));
				}
			}
		}

		protected virtual string GetCollectionName()
		{
			return string.Empty;
		}

		#region Schema information

		public virtual string[] GetSchemaInfoGroups()
		{
			return new string[0];
		}

		public virtual System.Data.IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			return null;
		}

		public virtual void CreateSchemaObjects(System.Data.IDataReader reader, string groupName, IList objects)
		{
		}

		/// <summary>
		/// A reader of one NAME column listing the objects of the collection named by the
		/// criteria (all of them when there are none).
		/// </summary>
		protected static System.Data.IDataReader ListObjects(DbObjectCollection collection, SchemaType schemaType, object[] criteria)
		{
			collection.CreateChildren(null, null, false, schemaType, null);
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add("NAME", typeof(string));
			foreach (DbObject item in collection)
			{
				if (criteria != null && criteria.Length > 0)
				{
					bool found = false;
					foreach (object criterion in criteria)
					{
						string criterionName = criterion is IDbObject ? ((IDbObject)criterion).Name :
							(criterion == null ? null : criterion.ToString());
						if (criterionName != null && (string.Compare(criterionName, item.Name, true) == 0 ||
							string.Compare(criterionName, item.FullName, true) == 0))
						{
							found = true;
							break;
						}
					}
					if (!found)
						continue;
				}
				table.Rows.Add(new object[] { item.Name });
			}
			return table.CreateDataReader();
		}

		/// <summary>
		/// Adds the described objects of the collection named by the reader's rows.
		/// </summary>
		protected static void ReadObjects(System.Data.IDataReader reader, DbObjectCollection collection, IList objects)
		{
			do
			{
				DbObject item = collection[reader.GetString(0)];
				if (item == null)
					continue;
				item.Describe(false);
				objects.Add(item);
			}
			while (reader.Read());
		}

		#endregion

		/// <summary>
		/// Drops the object on the server.
		/// </summary>
		public virtual void Delete()
		{
			if (!isNotCreated)
				connectionSupport.ExecuteNonQuery(GetDropText(null));
			if (connectionSupport != null)
				((DbObjectManager)connectionSupport.DbObjectManager).RemoveObject(this);
		}

		/// <summary>
		/// A copy of the object under another name and owner, not yet created on the server.
		/// </summary>
		public virtual DbObject Duplicate(string newOwner, string newName)
		{
			DbObject copy = (DbObject)MemberwiseClone();
			copy.name = newName;
			if (newOwner != null && newOwner.Length > 0 && newOwner != owner)
			{
				copy.owner = newOwner;
				copy.ownerObject = null;
			}
			copy.isNotCreated = true;
			copy.described = false;
			return copy;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
