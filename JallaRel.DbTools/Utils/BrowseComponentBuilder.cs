/*
 * Wraps one or two arbitrary objects as a component for the property browser. It reflects over
 * their public properties and emits, at run time, a Component subclass with one typed property per
 * entry. Each built type is cached under a key made from the caller's type key and the sources'
 * type names, so later calls only read the values and create an instance. Emitted getters and
 * setters call back into BrowseComponent by entry index. The index, the value, the PropertyInfo
 * and the owner object therefore stay aligned in three parallel arrays from GetEntries through
 * BuildType to Initialize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Builds the objects the property browser shows for tree nodes: a component whose
	/// properties are the browsable properties of one or two source objects, each named by its
	/// display name or its name split into words ("Connection String"); the first source wins
	/// when both have a property of that name. The values are read when the component is built;
	/// a change made in the browser is passed on to the source unless the property is read-only.
	/// </summary>
	public sealed class BrowseComponentBuilder
	{
		/// <summary>
		/// Created on the first BuildType call and reused for every later type. It is only touched
		/// under the lock on types.
		/// </summary>
		private static ModuleBuilder module;
		/// <summary>
		/// Maps the full cache key to the emitted Type. Reads and writes happen only inside lock
		/// (types).
		/// </summary>
		private static Hashtable types = new Hashtable();

		private BrowseComponentBuilder()
		{
		}

		/// <summary>
		/// The base of the built types: the values and where they came from.
		/// </summary>
		public class BrowseComponent : Component
		{
			/// <summary>
			/// The three arrays are parallel: index i holds the value, the source PropertyInfo and
			/// its owner object for the i-th emitted property.
			/// </summary>
			private object[] values;
			private PropertyInfo[] sources;
			private object[] owners;
			private string name;

			/// <summary>
			/// Must run before any emitted property is read, since until then the arrays are null.
			/// </summary>
			internal void Initialize(object[] values, PropertyInfo[] sources, object[] owners, string name)
			{
				this.values = values;
				this.sources = sources;
				this.owners = owners;
				this.name = name;
			}

			/// <summary>
			/// Called by the emitted getters with their own constant index.
			/// </summary>
			protected object GetValue(int index)
			{
				return values[index];
			}

			/// <summary>
			/// The new value is always kept by the component, even when the source cannot be
			/// written, so the browser shows what was entered.
			/// </summary>
			protected void SetValue(int index, object value)
			{
				values[index] = value;
				PropertyInfo source = sources[index];
				ReadOnlyAttribute readOnly = (ReadOnlyAttribute)Attribute.GetCustomAttribute(source, typeof(ReadOnlyAttribute));
				if (source.CanWrite && (readOnly == null || !readOnly.IsReadOnly))
					source.SetValue(owners[index], value, null);
			}

			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// One property to show: the PropertyInfo, the object it is read from and the name it is
		/// shown under.
		/// </summary>
		private class Entry
		{
			public PropertyInfo Property;
			public object Owner;
			public string Name;
		}

		/// <summary>
		/// "ServerVersion" -> "Server Version": the name the property browser shows.
		/// </summary>
		private static string SplitWords(string name)
		{
			// A space goes before an upper-case letter that follows a lower-case one, or that ends
			// an upper-case run before a lower-case letter. "SQLServer" becomes "SQL Server",
			// "ServerID" becomes "Server ID" and "ID" stays as it is.
			System.Text.StringBuilder result = new System.Text.StringBuilder(name.Length + 4);
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsUpper(name[i]) && (char.IsLower(name[i - 1]) ||
					(i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1]))))
					result.Append(' ');
				result.Append(name[i]);
			}
			return result.ToString();
		}

		private static ArrayList GetEntries(object source, ArrayList entries, Hashtable names)
		{
			// A null source adds nothing, so the second source is optional.
			if (source == null)
				return entries;
			foreach (PropertyInfo property in source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// Write-only properties, indexers and properties whose type is not public are
				// skipped, because the emitted type must be able to name the type.
				if (!property.CanRead || property.GetIndexParameters().Length > 0 || !property.PropertyType.IsVisible)
					continue;
				BrowsableAttribute browsable = (BrowsableAttribute)Attribute.GetCustomAttribute(property, typeof(BrowsableAttribute));
				if (browsable != null && !browsable.Browsable)
					continue;
				DisplayNameAttribute display = (DisplayNameAttribute)Attribute.GetCustomAttribute(property, typeof(DisplayNameAttribute));
				// An empty DisplayName counts as no DisplayName and falls back to the split
				// property name.
				string name = display != null && display.DisplayName.Length > 0 ? display.DisplayName : SplitWords(property.Name);
				// The names table is shared by both GetEntries calls, so a name already taken by
				// the first source hides the same name in the second. Emitted property names are
				// therefore unique.
				if (names.Contains(name))
					continue;
				names[name] = name;
				Entry entry = new Entry();
				entry.Property = property;
				entry.Owner = source;
				entry.Name = name;
				entries.Add(entry);
			}
			return entries;
		}

		private static Type BuildType(string key, ArrayList entries)
		{
			if (module == null)
			{
				AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(
					new AssemblyName("JallaRel.DbTools.BrowseComponents"), AssemblyBuilderAccess.Run);
				module = assembly.DefineDynamicModule("BrowseComponents");
			}
			// types.Count grows by one after each build, and builds only happen under the lock, so
			// each generated type name is new.
			TypeBuilder builder = module.DefineType("BrowseComponent" + types.Count, TypeAttributes.Public | TypeAttributes.Class,
				typeof(BrowseComponent));
			MethodInfo getValue = typeof(BrowseComponent).GetMethod("GetValue", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo setValue = typeof(BrowseComponent).GetMethod("SetValue", BindingFlags.Instance | BindingFlags.NonPublic);
			for (int i = 0; i < entries.Count; i++)
			{
				Entry entry = (Entry)entries[i];
				Type type = entry.Property.PropertyType;
				// Property i of the built type is bound to slot i of the arrays through the
				// constant index emitted below.
				PropertyBuilder property = builder.DefineProperty(entry.Name, PropertyAttributes.None, type, null);

				MethodBuilder getter = builder.DefineMethod("get_" + entry.Name,
					MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, type, Type.EmptyTypes);
				ILGenerator il = getter.GetILGenerator();
				// The getter pushes this and the index, calls GetValue and unboxes or casts the
				// object to the property type. An unexpected null stored for a value type
				// therefore throws when read.
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldc_I4, i);
				il.Emit(OpCodes.Call, getValue);
				il.Emit(OpCodes.Unbox_Any, type);
				il.Emit(OpCodes.Ret);
				property.SetGetMethod(getter);

				MethodBuilder setter = builder.DefineMethod("set_" + entry.Name,
					MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, null, new Type[] { type });
				il = setter.GetILGenerator();
				il.Emit(OpCodes.Ldarg_0);
				il.Emit(OpCodes.Ldc_I4, i);
				// The incoming value is boxed for value types so that SetValue always receives an
				// object.
				il.Emit(OpCodes.Ldarg_1);
				if (type.IsValueType)
					il.Emit(OpCodes.Box, type);
				il.Emit(OpCodes.Call, setValue);
				il.Emit(OpCodes.Ret);
				property.SetSetMethod(setter);

				// The read-only state, category and description are copied onto the built property
				// so the browser groups and locks it as it would the source.
				ReadOnlyAttribute readOnly = (ReadOnlyAttribute)Attribute.GetCustomAttribute(entry.Property, typeof(ReadOnlyAttribute));
				if (!entry.Property.CanWrite || (readOnly != null && readOnly.IsReadOnly))
					property.SetCustomAttribute(new CustomAttributeBuilder(
						typeof(ReadOnlyAttribute).GetConstructor(new Type[] { typeof(bool) }), new object[] { true }));
				CategoryAttribute category = (CategoryAttribute)Attribute.GetCustomAttribute(entry.Property, typeof(CategoryAttribute));
				if (category != null)
					property.SetCustomAttribute(new CustomAttributeBuilder(
						typeof(CategoryAttribute).GetConstructor(new Type[] { typeof(string) }), new object[] { category.Category }));
				DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(entry.Property, typeof(DescriptionAttribute));
				if (description != null)
					property.SetCustomAttribute(new CustomAttributeBuilder(
						typeof(DescriptionAttribute).GetConstructor(new Type[] { typeof(string) }), new object[] { description.Description }));
			}
			return builder.CreateType();
		}

		/// <summary>
		/// The browse component of the source objects; <paramref name="typeKey"/> names the
		/// shape of the component, so sources of the same kind share one built type.
		/// </summary>
		public static IComponent GetBrowseComponent(string typeKey, object source, string name, object secondSource)
		{
			Hashtable names = new Hashtable();
			ArrayList entries = GetEntries(source, new ArrayList(), names);
			GetEntries(secondSource, entries, names);

			// The key adds the source type names to typeKey, so the same typeKey used for
			// different classes still gets separate built types. Example: "Table|A.T|" and
			// "Table|B.T|" are two cache entries.
			string key = typeKey + "|" + (source == null ? string.Empty : source.GetType().FullName) + "|" +
				(secondSource == null ? string.Empty : secondSource.GetType().FullName);
			Type type;
			// Lookup and build happen under one lock, so two threads cannot build the same key
			// twice or race on the lazy module.
			lock (types)
			{
				type = (Type)types[key];
				if (type == null)
				{
					type = BuildType(key, entries);
					types[key] = type;
				}
			}

			object[] values = new object[entries.Count];
			PropertyInfo[] sources = new PropertyInfo[entries.Count];
			object[] owners = new object[entries.Count];
			for (int i = 0; i < entries.Count; i++)
			{
				Entry entry = (Entry)entries[i];
				sources[i] = entry.Property;
				owners[i] = entry.Owner;
				try
				{
					// Values are read once here; later changes to the source are not seen by this
					// component.
					values[i] = entry.Property.GetValue(entry.Owner, null);
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
					// A getter that throws is traced and replaced by the type's default, zero for
					// value types and null otherwise, so the emitted unbox does not fail on null.
					values[i] = entry.Property.PropertyType.IsValueType ? Activator.CreateInstance(entry.Property.PropertyType) : null;
				}
			}
			BrowseComponent component = (BrowseComponent)Activator.CreateInstance(type);
			component.Initialize(values, sources, owners, name);
			return component;
		}

		public static IComponent GetBrowseComponent(string typeKey, object source, string name)
		{
			// Shows a single source with no second object.
			return GetBrowseComponent(typeKey, source, name, null);
		}
	}
}
