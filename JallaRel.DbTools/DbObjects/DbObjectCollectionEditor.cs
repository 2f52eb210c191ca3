using System;
using System.ComponentModel.Design;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// The "..." editor of a table's columns, indexes and keys in the design view: a new item is
	/// a column or index of the table's own type, made by the table, or a unique key.
	/// </summary>
	internal class DbObjectCollectionEditor : CollectionEditor
	{
		private int created;

		public DbObjectCollectionEditor(Type type)
			: base(type)
		{
		}

		protected override object CreateInstance(Type itemType)
		{
			DbObjectCollection collection = Context == null || Context.PropertyDescriptor == null ? null :
				Context.PropertyDescriptor.GetValue(Context.Instance) as DbObjectCollection;
			DbTable table = collection == null ? null : collection.OwnerObject as DbTable;
			if (table == null)
				return base.CreateInstance(itemType);
			DbObject item;
			if (collection.DbObjectTypeName == "Column")
				item = table.CreateColumn();
			else if (collection.DbObjectTypeName == "Index")
				item = table.CreateIndex();
			else
			{
				item = new DbUniqueKey(string.Empty, table, table.ConnectionSupport);
				item.IsNotCreated = true;
			}
			// the names of items added in the open dialog are not in the collection yet
			item.Name = collection.DbObjectTypeName.ToLower() + (collection.Count + ++created);
			return item;
		}
	}
}
