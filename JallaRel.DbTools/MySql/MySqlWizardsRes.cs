/*
 * Gives culture-aware access to embedded resource strings for a table maintenance wizard, one
 * read-only static property per key, built the same way as the other resource accessor classes
 * here. The static constructor copies a starting culture from ServiceManager, the ResourceManager
 * getter creates one shared manager on first use, and each property looks up its key with that
 * manager and culture. A key with no entry in any culture level returns null.
 */
namespace JallaRel.DbTools.MySql
{
    using System.Globalization;
    using System.Resources;

    internal class MySqlWizardsRes
    {
        /// <summary>
        /// Null until the first ResourceManager read. After that it is kept for every later lookup.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Shared by every property. A null value makes lookups use the calling thread's
        /// CurrentUICulture.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Runs once before first use, so later changes to ServiceManager.CultureInfo are only
        /// picked up if Culture is assigned.
        /// </summary>
        static MySqlWizardsRes()
        {
            resourceCulture = ServiceManager.CultureInfo;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Only the first call creates the manager. Later calls return the cached one and
                // its loaded resource sets.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name resolves to JallaRel.DbTools.MySql.MySqlWizardsRes in this
                    // type's assembly. The embedded resources must carry that name.
                    ResourceManager manager = new ResourceManager(typeof(MySqlWizardsRes));
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            // Static, so the new culture applies to every caller's next read. Strings already
            // returned keep their old text.
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each key is the property name exactly, matched case-sensitively. Renaming a property
        /// without changing its literal keeps the old key.
        /// </summary>
        internal static string TableMaintenanceCheckPage_gbCheckModesText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_gbCheckModesText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_gbTablesToCheckText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_gbTablesToCheckText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_rbAllText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_rbAllText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_rbChangedText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_rbChangedText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_rbExtendedText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_rbExtendedText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_rbFastText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_rbFastText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_rbMediumText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_rbMediumText", resourceCulture); }
        }

        internal static string TableMaintenanceCheckPage_rbQuickText
        {
            get { return ResourceManager.GetString("TableMaintenanceCheckPage_rbQuickText", resourceCulture); }
        }

        /// <summary>
        /// Keys for each page share a prefix but are matched whole, so every one needs its own
        /// resource entry.
        /// </summary>
        internal static string TableMaintenanceModePage_chkNoBinaryText
        {
            get { return ResourceManager.GetString("TableMaintenanceModePage_chkNoBinaryText", resourceCulture); }
        }

        internal static string TableMaintenanceModePage_rbAnalyzeText
        {
            get { return ResourceManager.GetString("TableMaintenanceModePage_rbAnalyzeText", resourceCulture); }
        }

        internal static string TableMaintenanceModePage_rbCheckText
        {
            get { return ResourceManager.GetString("TableMaintenanceModePage_rbCheckText", resourceCulture); }
        }

        internal static string TableMaintenanceModePage_rbOptimizeText
        {
            get { return ResourceManager.GetString("TableMaintenanceModePage_rbOptimizeText", resourceCulture); }
        }

        internal static string TableMaintenanceModePage_rbRepairText
        {
            get { return ResourceManager.GetString("TableMaintenanceModePage_rbRepairText", resourceCulture); }
        }

        internal static string TableMaintenanceObjectPage_chkShowAllText
        {
            get { return ResourceManager.GetString("TableMaintenanceObjectPage_chkShowAllText", resourceCulture); }
        }

        /// <summary>
        /// The chk and lb keys for the repair page are separate entries with separate text, even
        /// where the rest of the name matches.
        /// </summary>
        internal static string TableMaintenanceRepairPage_chkExtendedText
        {
            get { return ResourceManager.GetString("TableMaintenanceRepairPage_chkExtendedText", resourceCulture); }
        }

        internal static string TableMaintenanceRepairPage_chkQuickText
        {
            get { return ResourceManager.GetString("TableMaintenanceRepairPage_chkQuickText", resourceCulture); }
        }

        internal static string TableMaintenanceRepairPage_chkUseFrmText
        {
            get { return ResourceManager.GetString("TableMaintenanceRepairPage_chkUseFrmText", resourceCulture); }
        }

        internal static string TableMaintenanceRepairPage_lbExtendedText
        {
            get { return ResourceManager.GetString("TableMaintenanceRepairPage_lbExtendedText", resourceCulture); }
        }

        internal static string TableMaintenanceRepairPage_lbQuickText
        {
            get { return ResourceManager.GetString("TableMaintenanceRepairPage_lbQuickText", resourceCulture); }
        }

        /// <summary>
        /// Last accessor; as with the others, the text is returned unchanged and may be null if the
        /// key is missing.
        /// </summary>
        internal static string TableMaintenanceRepairPage_lbUseFrmText
        {
            get { return ResourceManager.GetString("TableMaintenanceRepairPage_lbUseFrmText", resourceCulture); }
        }
    }
}
