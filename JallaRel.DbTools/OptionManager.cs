using System;
using System.Xml.XPath;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.Drawing.Design;
using System.Reflection;
using JallaRel.DbTools.Utils;
using System.Resources;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the base class for option groups.
	/// </summary>
	public abstract class OptionGroup : IOptionGroup
	{
		/// <summary>
		/// The module id, id and display name are set only in the constructor, and none of them is
		/// touched by CopyTo, Load or Save.
		/// </summary>
		Guid moduleId;
		string displayName;
		string id;

		/// <summary>
		/// Returns a deep copy of the option group.
		/// </summary>
		/// <returns>A clone of the option group.</returns>
		public abstract object Clone();
		
		/// <summary>
		/// Creates a new instance of the <see cref="T:JallaRel.DbTools.OptionGroup"/> class.
		/// </summary>
		/// <param name="moduleId">The module id of the option group.</param>
		/// <param name="id">The id of the option group.</param>
		/// <param name="displayName">The display name of the option group.</param>
		public OptionGroup(Guid moduleId, string id, string displayName)
		{
			this.moduleId = moduleId;
			this.displayName = displayName;
			this.id = id;
		}



		/// <summary>
		/// Returns an option's description, category, a possible sub field name and a 
		/// boolean value indicating if this option is a sub field of another option.
		/// </summary>
		/// <param name="field">The field of the option.</param>
		/// <param name="description">The description of the option.</param>
		/// <param name="category">The category of the option.</param>
		/// <param name="subFieldName">The field name of the option's parent field.</param>
		/// <param name="subField">A boolean value indicating if this option is a sub
		/// field of another option.</param>
		public void GetOptionInfo(FieldInfo field, 
			out string description, out string category, out string subFieldName, 
			out bool subField)
		{
			// All out values are set first, so callers get empty strings and false for whatever
			// attribute is absent.
			description = "";
			category = "";
			subFieldName = "";
			subField = false;

			// Non-public fields yield empty strings and false, the same as a null field.
			if (field != null && field.IsPublic)
			{
				// load the category of the option
				object[] attrs = field.GetCustomAttributes(typeof(CategoryAttribute), true);
				if (attrs.Length > 0)
					category = ((CategoryAttribute)attrs[0]).Category;

                // load the description of the option
                attrs = field.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (attrs.Length > 0)
                    description = GetLocalizedDescription(((DescriptionAttribute)attrs[0]).Description);

                // load the name of the parent option
                attrs = field.GetCustomAttributes(typeof(MergablePropertyAttribute), true);
                if (attrs.Length > 0)
                {
                    subFieldName = ((MergablePropertyAttribute)attrs[0]).PropertyName;
                    // Returning here means a field carrying MergableProperty is never reported as
                    // a sub field, even when it also carries ValueEditor; the description and
                    // category are already set by this point.
                    return;
                }

                // load the bool value that indicates if the option
                // is a sub field of another option
                attrs = field.GetCustomAttributes(typeof(ValueEditorAttribute), true);
				// Any ValueEditor attribute marks the field as a sub field, whatever editor type
				// it names.
				if (attrs.Length > 0)
					subField = true;
			}
		}

        /// <summary>
        /// Returns the description for the specified field.
        /// </summary>
        /// <param name="fieldName">The name of the member.</param>
        /// <param name="fieldInfo">The FieldInfo object for the specified field. Specify 
        /// <b>null</b> to look the field up by its name.</param>
        /// <returns>The localized description of the field.</returns>
        public string GetLocalizedDescription(string fieldName, FieldInfo fieldInfo)
        {
            // A FieldInfo passed in is used as given, without the public check that the lookup by
            // name applies.
            FieldInfo field = fieldInfo == null ? GetFieldInfo(fieldName) : fieldInfo;

            object[] attrs = field.GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (attrs.Length > 0)
                return GetLocalizedDescription(((DescriptionAttribute)attrs[0]).Description);

            // An option without a Description attribute yields an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Copies the settings from this option group to another one.
        /// </summary>
        public void CopyTo(IOptionGroup optionGroup)
        {
            Type destType = optionGroup.GetType();
            // Clone relies on this check: a destination of a different runtime type, including a
            // derived type, is left unchanged without any error, and copying an instance onto
            // itself is skipped.
            if (this == optionGroup || this.GetType() != destType)
                return;

            // GetFields() with no binding flags returns only public instance and static fields,
            // inherited ones included, so every public option declared in a base group is copied
            // too.
            FieldInfo[] fields = this.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                if (!field.IsPublic)
                    continue;

                // The types are equal at this point, so the lookup by name always finds the field
                // and destField is never null.
                FieldInfo destField = destType.GetField(field.Name);
                // Values are copied by assignment, so reference-typed options such as a Font or
                // Margins end up shared between the source and the clone rather than duplicated.
                destField.SetValue(optionGroup, field.GetValue(this));
            }
        }

        /// <summary>
        /// Returns a localized description for a description resource.
        /// </summary>
        /// <param name="resourceName">A resource name stored in an option group's
        /// resources.</param>
        /// <returns>A localized description for the specified resource name.</returns>
        protected virtual string GetLocalizedDescription(string resourceName)
        {
            // The base implementation returns the resource name itself, so groups that do not
            // override this show the raw key, e.g. "DdlOption_IncludeDrop".
            return resourceName;
        }

        /// <summary>
        /// Sets the option group default values.
        /// </summary>
        protected virtual void SetDefaults()
        {
        }

        private FieldInfo GetFieldInfo(string fieldName)
        {
            FieldInfo[] fields = this.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                // Names are matched without regard to case, so "usecreateorreplace" finds
                // UseCreateOrReplace; the first public field in declaration order wins if two
                // names differ only by case.
                if (field.IsPublic && string.Compare(field.Name, fieldName, true) == 0)
                    return field;
            }

            // GetValue, SetValue and GetLocalizedDescription without a FieldInfo all surface an
            // unknown name as this exception.
            throw new ArgumentException("Invalid option name: " + fieldName);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>The display name of this option.</returns>
        public override string ToString()
        {
            return displayName;
        }

        #region IOptionGroup Members

        /// <summary>
        /// Gets the module GUID of the option group.
        /// </summary>
        public Guid ModuleId
        {
            get { return moduleId; }
        }

        /// <summary>
        /// Gets the id of the option group.
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Gets the display name of the option group.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// Gets the value of the specified option. Use the 
        /// <see cref="M:JallaRel.DbTools.OptionGroup.SetValue(System.String,System.Object)"/> method to set
        /// its value.
        /// </summary>
        /// <param name="optionName">The name of the option.</param>
        /// <returns>The value of the specified option.</returns>
        /// <exception cref="ArgumentException">The specified option doesn't exist.
        /// </exception>
        public object GetValue(string optionName)
        {
            return GetFieldInfo(optionName).GetValue(this);
        }

        /// <summary>
        /// Sets the value of the specified option.
        /// </summary>
        /// <param name="optionName">The name of the option.</param>
        /// <param name="value">The new value of the option.</param>
        /// <exception cref="ArgumentException">The specified option doesn't exist.
        /// </exception>
        public void SetValue(string optionName, object value)
        {
            // The value is assigned through reflection, so a value whose type does not fit the
            // field raises an exception from FieldInfo.SetValue instead of being converted.
            GetFieldInfo(optionName).SetValue(this, value);
        }



        /// <summary>
        /// Loads the option group's serializable options from the registry key:
        /// HKEY_CURRENT_USER\[Global ProductKey]Options\[ID]
        /// </summary>
        public void Load()
        {
            RegistryKey rk = null;
            try
            {
                // Any failure while opening the key, such as missing access rights, is traced and
                // then handled the same as a missing key, so the group falls back to its defaults.
                rk = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"Options\" + id);
            }
            catch(Exception ex)
            {
                Tracer.WriteException(ex);
            }

            // Only a missing or unreadable key leads to SetDefaults; when the key exists, values
            // absent from it keep whatever the fields already hold.
            if(rk != null)
            {
                ObjectSerializer.LoadObject(new RegistryStorage(rk), this);
                rk.Close();
            }
            else
                SetDefaults();
        }

        /// <summary>
        /// Saves the option group's serializable options to the registry key:
        /// HKEY_CURRENT_USER\[Global ProductKey]Options\[ID]
        /// </summary>
        public void Save()
        {
            string keyName = ServiceManager.Globals[ConfigRes.ProductKey] + @"Options\" + id;
            // The key is opened read-only just to test whether it exists, and is closed before the
            // tree is deleted.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyName);
            if (rk != null)
            {
                rk.Close();
                // The whole key tree is removed before writing, so values of options that are no
                // longer persisted do not stay behind in the registry.
                Registry.CurrentUser.DeleteSubKeyTree(keyName);
            }

            // CreateSubKey opens the key for writing and creates the full path, including a
            // missing product key.
            rk = Registry.CurrentUser.CreateSubKey(keyName);
            if (rk != null)
            {
                ObjectSerializer.SaveObject(new RegistryStorage(rk), this);
                rk.Close();
            }
        }

        #endregion
	}



	/// <summary>
	/// Defines an attribute that contains an option field name of the
	/// parent option. You should use this attribute when you 
	/// write an option group editor, for example:
	/// [Category("Print"),
	/// Description("Margins"),
	/// PersistentAttribute,
	/// MergableProperty("Page")]
	/// public Margins Margins = new Margins(100, 100, 100, 100);
	/// </summary>
    public class MergablePropertyAttribute : Attribute
    {
		string propertyName;

		/// <summary>
		/// Initializes a new instance of the <see cref="MergablePropertyAttribute"/> class.
		/// </summary>
		/// <param name="propertyName">The name of the field of the option's parent field.</param>
        public MergablePropertyAttribute(string propertyName)
        {
            this.propertyName = propertyName;
		}

		/// <summary>
		/// Gets the name of the field of the option's parent field.
		/// </summary>
        public string PropertyName
        {
            get { return propertyName; }
        }
    }




	/// <summary>
	/// Defines an attribute that specifies an editor that you can use 
	/// in the Property Grid in order to edit an option field. You should use
	/// this attribute when you write an option group editor, for example:
	/// [ValueEditor(typeof(CodeFontEditor)),
	/// Persistent,
	/// Category("Global"), 
	/// Description("Font")]
	/// public System.Drawing.Font CodeFont = CodeProvider.DefaultFont;
	/// </summary>
    public class ValueEditorAttribute : Attribute
    {
		Type editorType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueEditorAttribute"/> class.
		/// </summary>
		/// <param name="editorType">The type of the editor</param>
        public ValueEditorAttribute(Type editorType)
        {
            this.editorType = editorType;
        }

        /// <summary>
        /// Gets the editor type used in the Property Grid to edit an option field.
		/// </summary>
        public Type EditorType
        {
            get { return editorType; }
        }
    }

    /// <summary>
    /// Contains global DDL options.
    /// </summary>
    public class DdlGlobalOptionGroup : OptionGroup
    {
        /// <summary>
        /// Indicates if generated DDL should be appended to the content of the active SQL editor.
        /// </summary>
        [PersistentAttribute]
        [Category("Global"),
        Description("DdlOption_AppendDdlToActiveDocument"),
        DefaultValue(false)]
        public bool AppendDdlToActiveDocument = false;

        /// <summary>
        /// Indicates if CREATE OR REPLACE or ALTER should be used to create objects.
        /// </summary>
        [PersistentAttribute]
        [Category("Global")]
        [Description("DdlOption_UseCreateOrReplace")]
        [DefaultValue(true)]
        public bool UseCreateOrReplace = true;

        /// <summary>
        /// Indicates if the Property Grid that contains DDL options should be shown or hidden.
        /// </summary>
        [PersistentAttribute]
        [Category("Global")]
        [Description("DdlOption_ShowDdlOptions")]
        [DefaultValue(true)]
        public bool ShowDdlOptions = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="DdlGlobalOptionGroup"/> class.
        /// </summary>
        /// <param name="moduleId">A guid that identifies the module the option group belong to.</param>
        /// <param name="id">The id of the option group.</param>
        /// <param name="displayName">The display name of the option group.</param>
        public DdlGlobalOptionGroup(Guid moduleId, string id, string displayName) : base(moduleId, id, displayName) { }

        /// <summary>
        /// Gets the localized description for the specified resource name.
        /// </summary>
        /// <param name="resourceName">The resource name of the option field description.</param>
        /// <returns>The localized field description.</returns>
        protected override string GetLocalizedDescription(string resourceName)
        {
            // A new ResourceManager is built on every call; a name missing from the SR resources
            // makes GetString return null, so the option shows no description.
            ResourceManager rm = new ResourceManager(typeof(SR));
            // The culture is taken from ServiceManager at call time, so descriptions follow a
            // change of language without reloading the group.
            return rm.GetString(resourceName, ServiceManager.CultureInfo);
        }

        /// <summary>
        /// Creates and returns a deep copy of this option group.
        /// </summary>
        /// <returns>A clone of this oprion group.</returns>
        public override object Clone()
        {
            // ModuleId, Id and DisplayName are passed to the constructor because CopyTo copies
            // only public fields, and these three values are held in private fields.
            DdlGlobalOptionGroup optionGroup = new DdlGlobalOptionGroup(this.ModuleId, this.Id, this.DisplayName);
            CopyTo(optionGroup);

            return optionGroup;
        }
    }

    /// <summary>
    /// Contains common DDL options.
    /// </summary>
    public abstract class DdlOptionGroup : OptionGroup
    {
        /// <summary>
        /// Use an object name with the schema prefix.
        /// </summary>
        [PersistentAttribute]
        [Category("General")]
        [Description("DdlOption_UseSchemaNamePrefix")]
        [DefaultValue(false)]
        public bool UseSchemaNamePrefix = false;

        /// <summary>
        /// Generates object comments.
        /// </summary>
        [PersistentAttribute]
        [Category("General")]
        [Description("DdlOption_GenerateComments")]
        [DefaultValue(true)]
        public bool GenerateComments = true;

        /// <summary>
        /// Puts a DROP TABLE or DROP VIEW before the code that creates the item.
        /// </summary>
        [PersistentAttribute]
        [Category("General")]
        [Description("DdlOption_IncludeDrop")]
        [DefaultValue(false)]
        public bool IncludeDrop = false;

        /// <summary>
        /// Puts a DROP ... PURGE before the code that creates the table.
        /// </summary>
        [PersistentAttribute]
        [Category("General")]
        [Description("DdlOption_IncludePurge")]
        [DefaultValue(false)]
        public bool IncludePurge = false;

        /// <summary>
        /// Puts a DROP ... CASCADE CONSTRAINTS before the code that creates the table.
        /// </summary>
        [PersistentAttribute]
        [Category("General")]
        [Description("DdlOption_IncludeCascadeConstraints")]
        [DefaultValue(false)]
        public bool IncludeCascadeConstraints = false;

        /// <summary>
        /// Generate constraints.
        /// </summary>
        [PersistentAttribute]
        [Category("Tables/Views")]
        [Description("DdlOption_IncludeConstraints")]
        [DefaultValue(true)]
        public bool IncludeConstraints = true;

        /// <summary>
        /// Disable constaints.
        /// </summary>
        [PersistentAttribute]
        [Category("Tables/Views")]
        [Description("DdlOption_DisableConstraints")]
        [DefaultValue(false)]
        public bool DisableConstraints = false;

        /// <summary>
        /// Generate triggers.
        /// </summary>
        [PersistentAttribute]
        [Category("Tables/Views")]
        [Description("DdlOption_IncludeTriggers")]
        [DefaultValue(true)]
        public bool IncludeTriggers = true;

        /// <summary>
        /// Generate indexes.
        /// </summary>
        [PersistentAttribute]
        [Category("Tables/Views")]
        [Description("DdlOption_IncludeIndexes")]
        [DefaultValue(true)]
        public bool IncludeIndexes = true;

        /// <summary>
        /// Generate comments.
        /// </summary>
        [PersistentAttribute]
        [Category("Tables/Views")]
        [Description("DdlOption_IncludeComments")]
        [DefaultValue(true)]
        public bool IncludeComments = true;

        /// <summary>
        /// Exclude default values. 
        /// </summary>
        [PersistentAttribute]
        [Category("Tables/Views")]
        [Description("DdlOption_ExcludeColumnDefaultValues")]
        [DefaultValue(false)]
        public bool ExcludeColumnDefaultValues = false;

        /// <summary>
        /// Use an encrypted password when generating user DDL.
        /// </summary>
        [PersistentAttribute]
        [Category("Users")]
        [Description("DdlOption_IncludeEncryptedPassword")]
        [DefaultValue(true)]
        public bool IncludeEncryptedPassword = true;

        /// <summary>
        /// Generate object-level (on an entire table) grants.
        /// </summary>
        [PersistentAttribute]
        [Category("Users")]
        [Description("DdlOption_IncludeObjectGrants")]
        [DefaultValue(false)]
        public bool IncludeObjectGrants = false;

        /// <summary>
        /// Generate column-level grants.
        /// </summary>
        [PersistentAttribute]
        [Category("Users")]
        [Description("DdlOption_IncludeGrants")]
        [DefaultValue(true)]
        public bool IncludeGrants = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="DdlOptionGroup"/> class.
        /// </summary>
        /// <param name="moduleId">A guid that identifies the module the option group belong to.</param>
        /// <param name="id">The id of the option group.</param>
        /// <param name="displayName">The display name of the option group.</param>
        public DdlOptionGroup(Guid moduleId, string id, string displayName) : base(moduleId, id, displayName)
        {
        }

        /// <summary>
        /// Gets the localized description for the specified resource name.
        /// </summary>
        /// <param name="resourceName">The resource name of the option field description.</param>
        /// <returns>The localized field description.</returns>
        protected override string GetLocalizedDescription(string resourceName)
        {
            // Same lookup as in DdlGlobalOptionGroup: descriptions are keys into the SR resources,
            // resolved in ServiceManager.CultureInfo.
            ResourceManager rm = new ResourceManager(typeof(SR));
            return rm.GetString(resourceName, ServiceManager.CultureInfo);
        }
    }





	/// <summary>
	/// Describes one settings page: ParentId links it to the page it sits under, and Position gives
	/// its place among the sibling pages.
	/// </summary>
	internal struct OptionPageInfo
	{
		public Guid ModuleId;
		public string Id;
		public string ParentId;
		public string DisplayName;
		public int Position;
		public string HelpKeyword;

		public OptionPageInfo(Guid moduleId, string parentId, string id, string displayName, string helpKeyword, int position)
		{
			ModuleId = moduleId;
			Id = id;
			ParentId = parentId;
			DisplayName = displayName;
			HelpKeyword = helpKeyword;
			Position = position;
		}
	}

	/// <summary>
	/// Identifies an option group by its module GUID together with its id.
	/// </summary>
	internal class OptionGroupInfo
	{
		public Guid ModuleId;
		public string Id;
		public OptionGroupInfo(Guid moduleId, string id)
		{
			ModuleId = moduleId;
			Id = id;
		}
	}
}
