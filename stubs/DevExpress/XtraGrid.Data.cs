// Stand-in for DevExpress.Data: the data controller that gives a grid view its rows (a list
// taken from the grid's DataSource/DataMember through Windows Forms data binding).
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Data
{
	/// <summary>Describes a field of the data source.</summary>
	public partial class DataColumnInfo
	{
		public DataColumnInfo(PropertyDescriptor descriptor) { PropertyDescriptor = descriptor; }
		public PropertyDescriptor PropertyDescriptor { get; private set; }
		public string Name { get { return PropertyDescriptor.Name; } }
		public string Caption { get { return PropertyDescriptor.DisplayName; } }
		public Type Type { get { return PropertyDescriptor.PropertyType; } }
		public bool ReadOnly { get { return PropertyDescriptor.IsReadOnly; } }
	}

	/// <summary>Holds the list behind a view and its fields.</summary>
	public partial class ViewDataController
	{
		object dataSource;
		string dataMember = "";
		IList listSource;

		public ViewDataController() { }

		/// <summary>The resolved list (e.g. the DataView of a DataTable).</summary>
		public IList ListSource { get { return listSource; } }
		public object DataSource { get { return dataSource; } }
		public string DataMember { get { return dataMember; } }
		public int ListSourceRowCount { get { return listSource == null ? 0 : listSource.Count; } }
		public event EventHandler Refreshed;

		public void SetDataSource(object dataSource, string dataMember)
		{
			this.dataSource = dataSource;
			this.dataMember = dataMember ?? "";
			Refresh();
		}

		public void Refresh() { DoRefresh(true); }

		protected virtual void DoRefresh(bool useRowsKeeper) { DoRefreshCore(useRowsKeeper); }

		/// <summary>Resolves the list from DataSource and DataMember.</summary>
		protected virtual void DoRefreshCore(bool useRowsKeeper)
		{
			listSource = null;
			if (dataSource != null)
			{
				listSource = ResolveList(dataSource, dataMember);
			}
			if (Refreshed != null) Refreshed(this, EventArgs.Empty);
		}

		/// <summary>The list of a data source and member (a table's default view for DataSet/DataTable).</summary>
		internal static IList ResolveList(object ds, string dm)
		{
			if (ds == null) return null;
			dm = dm ?? "";
			DataSet set = ds as DataSet;
			if (set != null)
			{
				string table = dm.Split('.')[0];
				if (table.Length == 0) return set.Tables.Count > 0 ? set.Tables[0].DefaultView : null;
				return set.Tables.Contains(table) ? set.Tables[table].DefaultView : null;
			}
			DataTable dt = ds as DataTable;
			if (dt != null) return dt.DefaultView;
			IList list = ds is IListSource ? ((IListSource)ds).GetList() : ds as IList;
			if (list != null && dm.Length > 0)
			{
				PropertyDescriptor p = GetProperties(list).Find(dm, true);
				if (p != null && list.Count > 0) list = p.GetValue(list[0]) as IList;
			}
			return list;
		}

		/// <summary>The fields of the items of a list.</summary>
		internal static PropertyDescriptorCollection GetProperties(IList list)
		{
			if (list == null) return PropertyDescriptorCollection.Empty;
			ITypedList typed = list as ITypedList;
			if (typed != null) return typed.GetItemProperties(null);
			if (list.Count > 0 && list[0] != null) return TypeDescriptor.GetProperties(list[0]);
			Type t = list.GetType();
			if (t.IsArray) return TypeDescriptor.GetProperties(t.GetElementType());
			foreach (Type i in t.GetInterfaces())
				if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
					return TypeDescriptor.GetProperties(i.GetGenericArguments()[0]);
			return PropertyDescriptorCollection.Empty;
		}

		/// <summary>The fields of the list.</summary>
		public DataColumnInfo[] GetColumns()
		{
			if (dataSource == null) return new DataColumnInfo[0];
			PropertyDescriptorCollection props = GetProperties(listSource ?? ResolveList(dataSource, dataMember));
			ArrayList l = new ArrayList();
			foreach (PropertyDescriptor p in props)
			{
				if (typeof(IList).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(byte[])) continue; // child lists (relations)
				l.Add(new DataColumnInfo(p));
			}
			return (DataColumnInfo[])l.ToArray(typeof(DataColumnInfo));
		}

		public object GetRow(int listIndex)
		{
			return listSource != null && listIndex >= 0 && listIndex < listSource.Count ? listSource[listIndex] : null;
		}
	}
}
