using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Saves and loads the public fields and properties of an object that carry the
	/// [Persistent] attribute. Each value is stored under the member's name as an invariant
	/// string made by the member's type converter (the one named by a [TypeConverter] attribute
	/// on the member, otherwise the one of its type).
	/// </summary>
	public sealed class ObjectSerializer
	{
		private ObjectSerializer()
		{
		}

		/// <summary>
		/// Copies every stored value into the matching persistent member; members without a
		/// stored value, or whose stored value cannot be converted, keep their current value.
		/// </summary>
		public static void LoadObject(IValueStorage storage, object obj)
		{
			if (storage == null || obj == null)
				return;

			foreach (MemberInfo member in GetPersistentMembers(obj.GetType()))
			{
				object stored = storage.GetValue(member.Name);
				if (stored == null)
					continue;

				Type type = GetMemberType(member);
				object value;
				try
				{
					value = ConvertFromStored(member, type, stored);
				}
				catch (Exception exc)
				{
					Tracer.WriteException(exc);
					continue;
				}

				if (member is FieldInfo)
					((FieldInfo)member).SetValue(obj, value);
				else
					((PropertyInfo)member).SetValue(obj, value, null);
			}
		}

		/// <summary>
		/// Writes every persistent member of the object to the storage.
		/// </summary>
		public static void SaveObject(IValueStorage storage, object obj)
		{
			if (storage == null || obj == null)
				return;

			foreach (MemberInfo member in GetPersistentMembers(obj.GetType()))
			{
				object value;
				if (member is FieldInfo)
					value = ((FieldInfo)member).GetValue(obj);
				else
					value = ((PropertyInfo)member).GetValue(obj, null);

				if (value == null)
				{
					storage.SetValue(member.Name, null);
					continue;
				}

				TypeConverter converter = GetConverter(member, GetMemberType(member));
				storage.SetValue(member.Name, converter.ConvertToInvariantString(value));
			}
		}

		#region Implementation

		private static MemberInfo[] GetPersistentMembers(Type type)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!field.IsInitOnly && field.IsDefined(typeof(PersistentAttribute), true))
					list.Add(field);
			}
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.CanRead && property.CanWrite &&
					property.GetIndexParameters().Length == 0 &&
					property.IsDefined(typeof(PersistentAttribute), true))
					list.Add(property);
			}
			return (MemberInfo[])list.ToArray(typeof(MemberInfo));
		}

		private static Type GetMemberType(MemberInfo member)
		{
			if (member is FieldInfo)
				return ((FieldInfo)member).FieldType;
			return ((PropertyInfo)member).PropertyType;
		}

		private static TypeConverter GetConverter(MemberInfo member, Type type)
		{
			object[] attrs = member.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attrs.Length > 0)
			{
				Type converterType = Type.GetType(((TypeConverterAttribute)attrs[0]).ConverterTypeName);
				if (converterType != null)
					return (TypeConverter)Activator.CreateInstance(converterType);
			}
			return TypeDescriptor.GetConverter(type);
		}

		private static object ConvertFromStored(MemberInfo member, Type type, object stored)
		{
			if (type.IsInstanceOfType(stored))
				return stored;

			// The registry keeps numbers as DWORD/QWORD values and everything else as strings.
			if (type.IsPrimitive && stored is IConvertible && !(stored is string))
				return Convert.ChangeType(stored, type, CultureInfo.InvariantCulture);
			if (type.IsEnum && !(stored is string))
				return Enum.ToObject(type, stored);

			string text = Convert.ToString(stored, CultureInfo.InvariantCulture);
			return GetConverter(member, type).ConvertFromInvariantString(text);
		}

		#endregion
	}
}
