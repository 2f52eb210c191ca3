/*
 * Supplies localized text as static string properties, each reading one named entry from the
 * assembly's embedded resources through a single, lazily created ResourceManager. Every lookup
 * uses the culture held in one shared static field. That field is seeded from
 * ServiceManager.CultureInfo when the class is first touched and can be replaced through Culture.
 * Keys combine eight prefixes with the same eleven suffixes, plus two standalone keys,
 * SelectStatement and SimpleSelect. Nothing is cached here, so each property read is a fresh
 * GetString call.
 */
namespace JallaRel.DbTools.MySql
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// All members are static, so the manager and the culture are shared by every caller in the
    /// AppDomain. A culture set by one caller changes the text that all later callers receive.
    /// </summary>
    internal class MySqlPlanSR
    {
        /// <summary>
        /// Null until the ResourceManager getter first runs; from then on it holds the manager that
        /// every text property goes through.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Passed as the culture argument to every GetString call. When it is null, ResourceManager
        /// falls back to the reading thread's CurrentUICulture, so the language then follows
        /// whichever thread asks.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Runs once, before the first access to any static member, so ServiceManager.CultureInfo
        /// is read a single time. Later changes there do not reach this class unless Culture is set
        /// again.
        /// </summary>
        static MySqlPlanSR()
        {
            // Only the reference returned at this moment is kept. If that value is null, lookups
            // use CurrentUICulture as described on the field.
            resourceCulture = ServiceManager.CultureInfo;
        }

        /// <summary>
        /// EditorBrowsableState.Advanced only affects which members editors list for completion; it
        /// changes nothing at run time.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Creation waits until the first read of this property or of any text property.
                // Loading the class alone therefore touches no resources; only the culture is set
                // by then.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The manager finds its resources by the type's full name,
                    // JallaRel.DbTools.MySql.MySqlPlanSR, inside this type's assembly. Renaming the
                    // class or the namespace without renaming the embedded resources leaves no
                    // match. The first GetString call then throws MissingManifestResourceException
                    // instead of returning text.
                    ResourceManager manager = new ResourceManager(typeof(MySqlPlanSR));
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting a culture here switches the language for every later lookup from all properties.
        /// Strings that callers already hold keep their old language, because each property returns
        /// a new GetString result rather than a stored value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Any CultureInfo is accepted, null included, and takes effect on the next lookup.
                // With fr-CA, for example, GetString tries fr-CA, then fr, then the neutral
                // resources.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The key literal is the property name exactly, and GetString matches keys
        /// case-sensitively unless IgnoreCase is set on the manager. A resource entry renamed to
        /// DependentSubquery_ALL would no longer match, and this getter would return null.
        /// </summary>
        internal static string DependentSubquery_All
        {
            get
            {
                // GetString walks from resourceCulture through its parent cultures to the neutral
                // resources, taking the first set that has the key. If no set has the key, it
                // returns null rather than throwing, so callers must be ready for null text.
                return ResourceManager.GetString("DependentSubquery_All", resourceCulture);
            }
        }

        internal static string DependentSubquery_Const
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Const", resourceCulture);
            }
        }

        internal static string DependentSubquery_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Eq_ref", resourceCulture);
            }
        }

        internal static string DependentSubquery_Index
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Index", resourceCulture);
            }
        }

        internal static string DependentSubquery_Index_merge
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Index_merge", resourceCulture);
            }
        }

        internal static string DependentSubquery_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Index_subquery", resourceCulture);
            }
        }

        internal static string DependentSubquery_Range
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Range", resourceCulture);
            }
        }

        internal static string DependentSubquery_Ref
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Ref", resourceCulture);
            }
        }

        internal static string DependentSubquery_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Ref_or_null", resourceCulture);
            }
        }

        internal static string DependentSubquery_System
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_System", resourceCulture);
            }
        }

        internal static string DependentSubquery_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("DependentSubquery_Unique_subquery", resourceCulture);
            }
        }

        /// <summary>
        /// Start of the DependentUnion group. Like every prefix group it carries the same eleven
        /// suffixes, so adding a suffix means adding a property to each of the eight groups and a
        /// resource entry for each key.
        /// </summary>
        internal static string DependentUnion_All
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_All", resourceCulture);
            }
        }

        internal static string DependentUnion_Const
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Const", resourceCulture);
            }
        }

        internal static string DependentUnion_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Eq_ref", resourceCulture);
            }
        }

        internal static string DependentUnion_Index
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Index", resourceCulture);
            }
        }

        internal static string DependentUnion_Index_merge
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Index_merge", resourceCulture);
            }
        }

        internal static string DependentUnion_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Index_subquery", resourceCulture);
            }
        }

        internal static string DependentUnion_Range
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Range", resourceCulture);
            }
        }

        internal static string DependentUnion_Ref
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Ref", resourceCulture);
            }
        }

        internal static string DependentUnion_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Ref_or_null", resourceCulture);
            }
        }

        internal static string DependentUnion_System
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_System", resourceCulture);
            }
        }

        internal static string DependentUnion_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("DependentUnion_Unique_subquery", resourceCulture);
            }
        }

        /// <summary>
        /// Values are returned exactly as stored. Nothing here formats or trims them, so any
        /// placeholders in a resource string must be filled by the caller.
        /// </summary>
        internal static string Derived_All
        {
            get
            {
                return ResourceManager.GetString("Derived_All", resourceCulture);
            }
        }

        internal static string Derived_Const
        {
            get
            {
                return ResourceManager.GetString("Derived_Const", resourceCulture);
            }
        }

        internal static string Derived_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("Derived_Eq_ref", resourceCulture);
            }
        }

        internal static string Derived_Index
        {
            get
            {
                return ResourceManager.GetString("Derived_Index", resourceCulture);
            }
        }

        internal static string Derived_Index_merge
        {
            get
            {
                return ResourceManager.GetString("Derived_Index_merge", resourceCulture);
            }
        }

        internal static string Derived_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("Derived_Index_subquery", resourceCulture);
            }
        }

        internal static string Derived_Range
        {
            get
            {
                return ResourceManager.GetString("Derived_Range", resourceCulture);
            }
        }

        internal static string Derived_Ref
        {
            get
            {
                return ResourceManager.GetString("Derived_Ref", resourceCulture);
            }
        }

        internal static string Derived_Ref_or_null
        {
            get
            {
                // GetString throws InvalidOperationException when the entry under this key exists
                // but is not a string. Every entry read here must therefore be stored as text in
                // the resources.
                return ResourceManager.GetString("Derived_Ref_or_null", resourceCulture);
            }
        }

        internal static string Derived_System
        {
            get
            {
                return ResourceManager.GetString("Derived_System", resourceCulture);
            }
        }

        internal static string Derived_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("Derived_Unique_subquery", resourceCulture);
            }
        }

        internal static string Primary_All
        {
            get
            {
                return ResourceManager.GetString("Primary_All", resourceCulture);
            }
        }

        internal static string Primary_Const
        {
            get
            {
                return ResourceManager.GetString("Primary_Const", resourceCulture);
            }
        }

        /// <summary>
        /// Underscores are part of the key. Eq_ref, Index_merge, Index_subquery, Ref_or_null and
        /// Unique_subquery must appear in the resources with the same underscores and with only the
        /// first letter capitalized.
        /// </summary>
        internal static string Primary_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("Primary_Eq_ref", resourceCulture);
            }
        }

        internal static string Primary_Index
        {
            get
            {
                return ResourceManager.GetString("Primary_Index", resourceCulture);
            }
        }

        internal static string Primary_Index_merge
        {
            get
            {
                return ResourceManager.GetString("Primary_Index_merge", resourceCulture);
            }
        }

        internal static string Primary_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("Primary_Index_subquery", resourceCulture);
            }
        }

        internal static string Primary_Range
        {
            get
            {
                return ResourceManager.GetString("Primary_Range", resourceCulture);
            }
        }

        internal static string Primary_Ref
        {
            get
            {
                return ResourceManager.GetString("Primary_Ref", resourceCulture);
            }
        }

        internal static string Primary_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("Primary_Ref_or_null", resourceCulture);
            }
        }

        internal static string Primary_System
        {
            get
            {
                return ResourceManager.GetString("Primary_System", resourceCulture);
            }
        }

        internal static string Primary_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("Primary_Unique_subquery", resourceCulture);
            }
        }

        /// <summary>
        /// One of the two keys outside the prefix_suffix pattern. A key built as prefix, underscore
        /// and suffix never equals it, so its text is reachable only through this property or its
        /// literal name.
        /// </summary>
        internal static string SelectStatement
        {
            get
            {
                return ResourceManager.GetString("SelectStatement", resourceCulture);
            }
        }

        internal static string Simple_All
        {
            get
            {
                return ResourceManager.GetString("Simple_All", resourceCulture);
            }
        }

        internal static string Simple_Const
        {
            get
            {
                return ResourceManager.GetString("Simple_Const", resourceCulture);
            }
        }

        internal static string Simple_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("Simple_Eq_ref", resourceCulture);
            }
        }

        internal static string Simple_Index
        {
            get
            {
                return ResourceManager.GetString("Simple_Index", resourceCulture);
            }
        }

        internal static string Simple_Index_merge
        {
            get
            {
                return ResourceManager.GetString("Simple_Index_merge", resourceCulture);
            }
        }

        internal static string Simple_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("Simple_Index_subquery", resourceCulture);
            }
        }

        internal static string Simple_Range
        {
            get
            {
                return ResourceManager.GetString("Simple_Range", resourceCulture);
            }
        }

        internal static string Simple_Ref
        {
            get
            {
                return ResourceManager.GetString("Simple_Ref", resourceCulture);
            }
        }

        internal static string Simple_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("Simple_Ref_or_null", resourceCulture);
            }
        }

        internal static string Simple_System
        {
            get
            {
                return ResourceManager.GetString("Simple_System", resourceCulture);
            }
        }

        internal static string Simple_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("Simple_Unique_subquery", resourceCulture);
            }
        }

        /// <summary>
        /// Differs from the Simple group by having no underscore, so it never collides with a
        /// Simple_ key. Renaming either one so that the two keys meet would make two properties
        /// read the same entry.
        /// </summary>
        internal static string SimpleSelect
        {
            get
            {
                return ResourceManager.GetString("SimpleSelect", resourceCulture);
            }
        }

        /// <summary>
        /// Subquery and DependentSubquery keys differ only by prefix. Nothing checks that a literal
        /// matches its property name, so a getter copied between groups without editing the string
        /// silently returns the other group's text.
        /// </summary>
        internal static string Subquery_All
        {
            get
            {
                return ResourceManager.GetString("Subquery_All", resourceCulture);
            }
        }

        internal static string Subquery_Const
        {
            get
            {
                return ResourceManager.GetString("Subquery_Const", resourceCulture);
            }
        }

        internal static string Subquery_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("Subquery_Eq_ref", resourceCulture);
            }
        }

        internal static string Subquery_Index
        {
            get
            {
                return ResourceManager.GetString("Subquery_Index", resourceCulture);
            }
        }

        internal static string Subquery_Index_merge
        {
            get
            {
                return ResourceManager.GetString("Subquery_Index_merge", resourceCulture);
            }
        }

        internal static string Subquery_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("Subquery_Index_subquery", resourceCulture);
            }
        }

        internal static string Subquery_Range
        {
            get
            {
                return ResourceManager.GetString("Subquery_Range", resourceCulture);
            }
        }

        internal static string Subquery_Ref
        {
            get
            {
                return ResourceManager.GetString("Subquery_Ref", resourceCulture);
            }
        }

        internal static string Subquery_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("Subquery_Ref_or_null", resourceCulture);
            }
        }

        internal static string Subquery_System
        {
            get
            {
                return ResourceManager.GetString("Subquery_System", resourceCulture);
            }
        }

        internal static string Subquery_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("Subquery_Unique_subquery", resourceCulture);
            }
        }

        /// <summary>
        /// ResourceManager caches each culture's resource set after first loading it. Repeated
        /// reads here cost a lookup in that set, not another read of the embedded resources.
        /// </summary>
        internal static string Union_All
        {
            get
            {
                return ResourceManager.GetString("Union_All", resourceCulture);
            }
        }

        internal static string Union_Const
        {
            get
            {
                return ResourceManager.GetString("Union_Const", resourceCulture);
            }
        }

        internal static string Union_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("Union_Eq_ref", resourceCulture);
            }
        }

        internal static string Union_Index
        {
            get
            {
                return ResourceManager.GetString("Union_Index", resourceCulture);
            }
        }

        internal static string Union_Index_merge
        {
            get
            {
                return ResourceManager.GetString("Union_Index_merge", resourceCulture);
            }
        }

        internal static string Union_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("Union_Index_subquery", resourceCulture);
            }
        }

        internal static string Union_Range
        {
            get
            {
                return ResourceManager.GetString("Union_Range", resourceCulture);
            }
        }

        internal static string Union_Ref
        {
            get
            {
                return ResourceManager.GetString("Union_Ref", resourceCulture);
            }
        }

        internal static string Union_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("Union_Ref_or_null", resourceCulture);
            }
        }

        internal static string Union_System
        {
            get
            {
                return ResourceManager.GetString("Union_System", resourceCulture);
            }
        }

        internal static string Union_Unique_subquery
        {
            get
            {
                return ResourceManager.GetString("Union_Unique_subquery", resourceCulture);
            }
        }

        /// <summary>
        /// Last prefix group. With it the class holds 88 prefix_suffix properties (8 groups of 11)
        /// plus SelectStatement and SimpleSelect, 90 text properties in all. Each key should exist
        /// in the neutral resources, because that is where fallback ends.
        /// </summary>
        internal static string UnionResult_All
        {
            get
            {
                return ResourceManager.GetString("UnionResult_All", resourceCulture);
            }
        }

        internal static string UnionResult_Const
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Const", resourceCulture);
            }
        }

        internal static string UnionResult_Eq_ref
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Eq_ref", resourceCulture);
            }
        }

        internal static string UnionResult_Index
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Index", resourceCulture);
            }
        }

        internal static string UnionResult_Index_merge
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Index_merge", resourceCulture);
            }
        }

        internal static string UnionResult_Index_subquery
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Index_subquery", resourceCulture);
            }
        }

        internal static string UnionResult_Range
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Range", resourceCulture);
            }
        }

        internal static string UnionResult_Ref
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Ref", resourceCulture);
            }
        }

        internal static string UnionResult_Ref_or_null
        {
            get
            {
                return ResourceManager.GetString("UnionResult_Ref_or_null", resourceCulture);
            }
        }

        internal static string UnionResult_System
        {
            get
            {
                return ResourceManager.GetString("UnionResult_System", resourceCulture);
            }
        }

        internal static string UnionResult_Unique_subquery
        {
            get
            {
                // resourceCulture is read when the getter runs, not captured earlier. A Culture
                // assignment made between two reads of this property can therefore yield the same
                // entry in two different languages.
                return ResourceManager.GetString("UnionResult_Unique_subquery", resourceCulture);
            }
        }
    }
}
