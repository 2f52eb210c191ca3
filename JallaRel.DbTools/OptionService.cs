/*
 * Holds the application's user options as public fields on one service object and persists them
 * under a current-user registry key, named by the ProductKey global followed by "Options". It also
 * keeps two registries, one for option pages and one for option groups. Construction seeds the
 * editor color defaults, adds the built-in group, loads stored values, then registers two pages.
 * Callers read and write ungrouped options by name through reflection over the public fields.
 * Grouped options go to group objects that are created lazily by their owning modules. Save
 * rewrites the whole key tree, Unload writes a smaller subset without deleting anything, and
 * EditOptions shows the dialog, saves on OK and raises the change notification.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;

namespace JallaRel.DbTools
{
    /// <summary>
    /// A single instance holds both the option values and the page and group registries, so the
    /// order of steps in its constructor matters. As an IOptionProvider it also builds the two
    /// built-in option pages.
    /// </summary>
    internal class OptionService : IOptionService, IOptionProvider, IService
    {
        /// <summary>
        /// Maps an element name to its TextElement for editor syntax colors. The keys double as
        /// registry value names under the FontColorsOptions subkey, so renaming a key orphans any
        /// stored setting for it. Because this is a public field, GetField also resolves it:
        /// GetValue("fontcolorsoptions") returns the list itself.
        /// </summary>
        public SortedList FontColorsOptions;

        /// <summary>
        /// Form type that EditOptions instantiates through Activator.CreateInstance and then casts
        /// to OptionsForm. It must therefore derive from OptionsForm and have a public
        /// parameterless constructor.
        /// </summary>
        private Type formType;
        private RegistryStorage storage;
        /// <summary>
        /// Maps a page id to its OptionPageInfo. It stays null until the first RegisterOptionPage
        /// call, which the constructor always makes.
        /// </summary>
        private Hashtable m_pagesInfo;
        /// <summary>
        /// Maps a group id to either an OptionGroupInfo placeholder from RegisterOptionGroup or a
        /// live group object once GetOptionGroup has created it. Save and Unload reach only the
        /// live objects.
        /// </summary>
        private Hashtable m_groupsInfo;

        #region Options

        #region --------------- Editor general ------------------
        /// <summary>
        /// Each option is a public field so that GetValue and SetValue can find it by name through
        /// reflection. Names are matched without regard to case, so two fields whose names differ
        /// only by case would be ambiguous.
        /// </summary>
        [DefaultValue(false)]
        [Persistent]
        public bool ShowLineNumbers = false;

        /// <summary>
        /// ShowWhiteSpaces and WordWrap are among the few fields that Unload also writes directly,
        /// alongside the data view mode fields, TextDataViewMode and ShowTemplatePreview.
        /// </summary>
        [Persistent]
        [DefaultValue(false)]
        public bool ShowWhiteSpaces = false;

        [Persistent]
        [DefaultValue(false)]
        public bool WordWrap = false;
        #endregion -----------------------------------------------

        #region --------------- Output general ------------------
        [Persistent]
        [DefaultValue(true)]
        public bool ShowIndicatorMargin = true;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowVScroll = true;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowHScroll = true;

        [Persistent]
        [DefaultValue(false)]
        public bool ShowDataView = false;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowTableDataView = true;

        [Persistent]
        [DefaultValue(true)]
        public bool RedirectToDataWindow = true;

        [Persistent]
        [DefaultValue(false)]
        public bool DefaultAutoSearchMode = false;

        [Persistent]
        [DefaultValue(false)]
        public bool ActivateDataWindow = false;

        /// <summary>
        /// DefaultPageLength and the other Default-prefixed fields are separate from the
        /// current-mode fields such as PageLength and PaginalMode. Unload writes only the
        /// current-mode ones; the Default ones reach the registry only through Save.
        /// </summary>
        [Persistent]
        [DefaultValue(100)]
        public int DefaultPageLength = 100;

        [Persistent]
        [DefaultValue(false)]
        public bool DefaultPaginalMode = false;

        [Persistent]
        [DefaultValue(false)]
        public bool DefaultCachedUpdates = false;

        [Persistent]
        [DefaultValue(false)]
        public bool DefaultCardViewMode = false;

        [Persistent]
        [DefaultValue(true)]
        public bool DynamicHelpEnabled = true;

        [Persistent]
        [DefaultValue(false)]
        public bool BestFitColumns = false;

        /// <summary>
        /// The color defaults are given as color name strings, with ColorDataConvertor named as the
        /// converter. The initializers use the Color or SystemColors member of the same name.
        /// </summary>
        [Persistent]
        [DefaultValue("LightYellow")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color OddRowBackColor = Color.LightYellow;

        [Persistent]
        [DefaultValue("ControlText")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color OddRowForeColor = SystemColors.ControlText;

        [Persistent]
        [DefaultValue("Window")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color EvenRowBackColor = SystemColors.Window;

        [Persistent]
        [DefaultValue("ControlText")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color EvenRowForeColor = SystemColors.ControlText;

        [Persistent]
        [DefaultValue("Transparent")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color FocusedRowBackColor = Color.Transparent;

        [Persistent]
        [DefaultValue("Transparent")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color FocusedRowForeColor = Color.Transparent;

        [Persistent]
        [DefaultValue("Highlight")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color FocusedCellBackColor = SystemColors.Highlight;

        [Persistent]
        [DefaultValue("HighlightText")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color FocusedCellForeColor = SystemColors.HighlightText;

        [Persistent]
        [DefaultValue("Highlight")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color SelectedRowBackColor = SystemColors.Highlight;

        [Persistent]
        [DefaultValue("HighlightText")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color SelectedRowForeColor = SystemColors.HighlightText;

        [Persistent]
        [DefaultValue("InactiveCaption")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color InactiveRowBackColor = SystemColors.InactiveCaption;

        [Persistent]
        [DefaultValue("InactiveCaptionText")]
        [TypeConverter(typeof(ColorDataConvertor))]
        public Color InactiveRowForeColor = SystemColors.InactiveCaptionText;
        #endregion -----------------------------------------------
        
        #region --------------- Editor Tabs ---------------------
        [Persistent]
        [DefaultValue(IndentStyle.Block)]
        public IndentStyle IndentStyle = IndentStyle.Block;

        [Persistent]
        [DefaultValue(2)]
        public int TabSize = 2;

        [Persistent]
        [DefaultValue(false)]
        public bool VirtualWhitespace = false;

        [Persistent]
        [DefaultValue(true)]
        public bool BracketMatching = true;

        [Persistent]
        [DefaultValue(false)]
        public bool KeepTabs = false;
        #endregion -----------------------------------------------

        #region --------------- SQL IntelliSense ----------------
        [Persistent]
        [DefaultValue(true)]
        public bool AutoListMembers = true;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowAfterFirstCharTyped = true;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowParameterInfo = true;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowQuickInfo = true;

        [Persistent]
        [DefaultValue(false)]
        public bool CommittedBySpace = false;

        [Persistent]
        [DefaultValue(true)]
        public bool LoadDbCompletions = true;

        [Persistent]
        [DefaultValue(true)]
        public bool SortColumns = true;
        #endregion -----------------------------------------------

        #region --------------- SQL Formatting ------------------
        [Persistent]
        [DefaultValue(true)]
        public bool BreakAfterCommit = true;

        [Persistent]
        [DefaultValue(0)]
        public int FormatKeywordCase = 0;

        [Persistent]
        [DefaultValue(3)]
        public int FormatIdentifierCase = 3;

        [Persistent]
        [DefaultValue(true)]
        public bool SmartKeywordCase = true;

        [Persistent]
        [DefaultValue(true)]
        public bool SmartIdentifierCase = true;
        #endregion -----------------------------------------------

        #region --------------- Editor Outlining ----------------
        [Persistent]
        [DefaultValue(true)]
        public bool CollapseRegions = true;

        [Persistent]
        [DefaultValue(true)]
        public bool OutliningOnFileOpen = true;
        #endregion -----------------------------------------------

        #region --------------- Environment Pinning -------------
        [Persistent]
        [DefaultValue(true)]
        public bool PinDocumentByDefault = true;

        [Persistent]
        [DefaultValue(true)]
        public bool PinDocumentDbSourceObject = true;
        #endregion -----------------------------------------------

        #region --------------- Environment Log -------------
        [Persistent]
        [DefaultValue(false)]
        public bool ShowEventTime = false;
        #endregion -----------------------------------------------

        #region --------------- Environment General -------------
        [Persistent]
        [DefaultValue(false)]
        public bool ShowColumnDetails = false;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowStatusBar = true;

        [Persistent]
        [DefaultValue(true)]
        public bool ShowSplash = true;

        [Persistent]
        [DefaultValue(4)]
        public int MruItemsCount = 4;

        [Persistent]
        [DefaultValue(10)]
        public int WindowMenuItemsCount = 10;
        #endregion -----------------------------------------------

        #region --------------- Environment Output --------------
        [Persistent]
        [DefaultValue(false)]
        public bool TextDataViewMode = false;

        [Persistent]
        [DefaultValue(true)]
        public bool HighlightSelects = true;

        [Persistent]
        [DefaultValue("OpenObjectEditor")]
        public string TableViewDefaultAction = "OpenObjectEditor";

        [Persistent]
        [DefaultValue("OpenObjectEditor")]
        public string ProcedureFunctionDefaultAction =
            "OpenObjectEditor";
        #endregion -----------------------------------------------

        #region --------------- DataView General ----------------
        /// <summary>
        /// These fields hold the current data view state. Besides Save, Unload writes them straight
        /// into the Options key with RegistryKey.SetValue.
        /// </summary>
        [Persistent]
        [DefaultValue(false)]
        public bool AutoSearchMode = false;

        [Persistent]
        [DefaultValue(false)]
        public bool CachedUpdatesMode = false;

        [Persistent]
        [DefaultValue(false)]
        public bool ObserverMode = false;

        [Persistent]
        [DefaultValue(false)]
        public bool PaginalMode = false;

        [Persistent]
        [DefaultValue(100)]
        public int PageLength = 100;

        [Persistent]
        [DefaultValue(false)]
        public bool StopOnError = false;

        [Persistent]
        [DefaultValue(false)]
        public bool CardViewMode = false;
        #endregion -----------------------------------------------

        #region --------------- DataView Printing ---------------
        [Persistent]
        [DefaultValue(true)]
        public bool PrintVerticalLines = true;

        [Persistent]
        [DefaultValue(true)]
        public bool PrintHorizontalLines = true;

        [Persistent]
        [DefaultValue(true)]
        public bool PrintCardCaptions = true;

        [Persistent]
        [DefaultValue(true)]
        public bool PrintEmptyFields = true;

        [Persistent]
        [DefaultValue(false)]
        public bool PrintSelectedCards = false;
        #endregion -----------------------------------------------

        #region --------------- Environment Startup -------------
        [Persistent]
        [DefaultValue(true)]
        public bool AutoWidth = true;

        [Persistent]
        [DefaultValue(0)]
        public int StartupAction = 0;
        #endregion -----------------------------------------------

        #region --------------- Debug options -------------
        [Persistent]
        [DefaultValue(false)]
        public bool DebugContinueWithoutSaving = false;

        [Persistent]
        [DefaultValue(false)]
        public bool DebugSaveAndRestart = false;
        #endregion -----------------------------------------------

        #region --------------- WebBrowser options -------------
        /// <summary>
        /// HomePage has no DefaultValue. The constructor replaces its initial value with the
        /// ProductHomePage global before Load runs, so a stored value still takes precedence.
        /// </summary>
        [Persistent]
        public string HomePage = "";

        [Persistent]
        [DefaultValue(true)]
        public bool UseDefaultHomePage = true;

        [Persistent]
        public string SearchPage = "http://www.google.com/";

        [Persistent]
        [DefaultValue(true)]
        public bool UseDefaultSearchPage = true;
        #endregion -----------------------------------------------

        #region --------------- Keyboard Shortcut Schemes -------
        [Persistent]
        [DefaultValue("")]
        public string ActiveShortcutScheme = "";
        #endregion -----------------------------------------------

        #region --------------- Setup options -------------
        /// <summary>
        /// Starts at -1. Unload stores it as an integer registry value.
        /// </summary>
        [Persistent]
        [DefaultValue((int)-1)]
        public int ShowTemplatePreview = (int)-1;
        #endregion -----------------------------------------------

        #region --------------- DB Development options -------------
        [Persistent]
        [DefaultValue("G")]
        public string DateEditFormat = "";
        #endregion -----------------------------------------------

        #region --------------- SQL Log options -------------
        [Persistent]
        [DefaultValue(true)]
        public bool SqlLogSchemaObjectEditor = true;

        [Persistent]
        [DefaultValue(false)]
        public bool SqlLogSqlDocument = false;

        [Persistent]
        [DefaultValue(false)]
        public bool SqlLogInternalOperation = false;
        #endregion -----------------------------------------------

        #endregion // Options

        #region ---------------- Construction -------------------

        /// <summary>
        /// The order of steps is fixed. Defaults must be in place before Load so that stored values
        /// can override them, and the pages are registered only after loading.
        /// </summary>
        public OptionService()
        {
            // Default dialog type. The other constructor replaces it once this body has finished.
            formType = typeof(OptionsForm);
            // Assigned before Load, so a HomePage value already in the registry overwrites this
            // global.
            this.HomePage =
                (string)ServiceManager.Globals[ConfigRes.ProductHomePage];
            this.storage = new RegistryStorage();

            // Must be filled before Load, because Load only updates keys that already exist in
            // this list. Names found in the registry that have no default entry are ignored.
            FontColorsOptions = new SortedList(25);
            FillFontColorsByDefault(FontColorsOptions);

            // The built-in group is stored as a constructed object, not an OptionGroupInfo
            // placeholder, so no module's CreateOptionGroup is involved for it. Its own Load is
            // not called here.
            m_groupsInfo = new Hashtable(10);
            m_groupsInfo[ConfigRes.OptionGroupDdlGlobal] =
                new DdlGlobalOptionGroup(Guid.Empty,
                ConfigRes.OptionGroupDdlGlobal,
                SR.OptionsForm_General);

            // Tracer.Begin returns an id, and Tracer.End is given that id to close the traced span
            // around loading.
            int operation = Tracer.Begin("Loading options");
            this.Load();
            Tracer.End(operation);

            // The first registration creates m_pagesInfo. These two ids are the only ones
            // CreateOptionPage can build; the final arguments are the page positions.
            this.RegisterOptionPage(Guid.Empty,
                ConfigRes.OptionId_DataEditorFolder,
                ConfigRes.OptionPageDataEditorFormat,
                SR.OptionsForm_Formatting,
                CommonHelpKeywords.OptionsDataEditorFormat, -1);

            this.RegisterOptionPage(Guid.Empty,
                ConfigRes.OptionId_EnvironmentFolder,
                ConfigRes.OptionPageOutput,
                SR.OutputCaption,
                CommonHelpKeywords.OptionsEnvironmentOutput, 2);
        }

        /// <summary>
        /// Runs the whole default constructor first, including Load and page registration, and then
        /// swaps in the supplied form type.
        /// </summary>
        public OptionService(Type formType)
            : this()
        {
            this.formType = formType;
        }
        #endregion // Construction

        #region ------------------ IService implementation ------

        /// <summary>
        /// Returns the live table, not a copy, so callers can change the registrations.
        /// </summary>
        internal Hashtable PagesInfo
        {
            get { return m_pagesInfo; }
        }

        /// <summary>
        /// Saves UI options
        /// </summary>
        public void Unload()
        {
            // CreateSubKey opens the key or creates it. Unlike Save, nothing is deleted, so every
            // other stored value stays as it is. RegistryKey.SetValue(string, object) stores ints
            // as DWORD and stores the bools as their string form.
            RegistryKey key =
                Registry.CurrentUser.CreateSubKey(
                    (string)ServiceManager.Globals[ConfigRes.ProductKey] +
                    "Options");

            if (key != null)
            {
                key.SetValue("CachedUpdatesMode", CachedUpdatesMode);
                key.SetValue("ObserverMode", ObserverMode);
                key.SetValue("PaginalMode", PaginalMode);
                key.SetValue("AutoSearchMode", AutoSearchMode);
                key.SetValue("TextDataViewMode", TextDataViewMode);
                key.SetValue("PageLength", PageLength);
                key.SetValue("ShowWhiteSpaces", this.ShowWhiteSpaces);
                key.SetValue("WordWrap", this.WordWrap);
                key.SetValue("CardViewMode", this.CardViewMode);
                key.SetValue("ShowTemplatePreview", this.ShowTemplatePreview);
                key.Close();

                // Only groups that already exist as live objects are saved; placeholders for
                // groups never requested are skipped. This loop runs only when the key could be
                // created.
                foreach (object optionGroup in m_groupsInfo.Values)
                {
                    IOptionGroup ioptionGroup = optionGroup as IOptionGroup;
                    if (ioptionGroup != null)
                        ioptionGroup.Save();
                }
            }
        }

        #endregion // IService implementation

        #region ------- IOptions implementation -----------------

        /// <summary>
        /// Raised by OnOptionsChanged after the dialog's values have been saved.
        /// </summary>
        public event EventHandler OptionsChanged;

        public void EditOptions()
        {
            // Throws InvalidCastException if formType does not derive from OptionsForm.
            OptionsForm optionsForm = (OptionsForm)Activator.CreateInstance(formType);
            if (optionsForm.ShowDialog(ServiceManager.MainWindow) ==
                DialogResult.OK)
            {
                // Gives focus back to the active document window before the save and the
                // notification.
                if (ServiceManager.Windows.ActiveWindow != null)
                    ServiceManager.Windows.ActiveWindow.Activate();

                this.Save();
                // The notification goes through ServiceManager.Options rather than this instance
                // directly, so subscribers to that service receive it.
                ServiceManager.Options.OnOptionsChanged(EventArgs.Empty);
            }
        }

        public void RegisterOptionPage(Guid moduleId, string parentId,
            string id, string displayName, string helpKeyword, int position)
        {
            // The table is created on first use. The duplicate check is needed only when a table
            // already exists, because a fresh table is empty.
            if (m_pagesInfo == null)
            {
                m_pagesInfo = new Hashtable(10);
            }
            else
            {
                if (m_pagesInfo.ContainsKey(id))
                    throw new InvalidOperationException(
                        string.Format("Option page \"{0}\" already registered.", id));
            }

            // Registration only records metadata. The page object itself comes later from a
            // provider's CreateOptionPage.
            m_pagesInfo[id] = new OptionPageInfo(moduleId, parentId, id,
                displayName, helpKeyword, position);
        }

        public void RegisterOptionGroup(Guid moduleId, string id)
        {
            // A duplicate id throws. An id stays taken even if its group later resolved to null,
            // because GetOptionGroup keeps the key.
            if (m_groupsInfo.ContainsKey(id))
                throw new InvalidOperationException(
                    string.Format("Option group \"{0}\" already registered.", id));

            // Placeholder holding the owning module's id; GetOptionGroup replaces it with a real
            // group on first request.
            m_groupsInfo[id] = new OptionGroupInfo(moduleId, id);
        }

        public object GetValue(string groupId, string optionName)
        {
            // A null group id means the option is one of this class's own fields.
            if (groupId == null)
                return this.GetValue(optionName);

            IOptionGroup optionProp = this.GetOptionGroup(groupId);

            // Reached both for an unregistered id and for a group whose module could not supply
            // it.
            if (optionProp == null)
                throw new InvalidOperationException(
                    string.Format("Unknown option group \"{0}\".", groupId));

            return optionProp.GetValue(optionName);
        }

        public void SetValue(string groupId, string optionName, object value)
        {
            if (groupId == null)
            {
                this.SetValue(optionName, value);
                return;
            }

            IOptionGroup optionProp = GetOptionGroup(groupId);

            if (optionProp == null)
                throw new InvalidOperationException(
                    string.Format("Unknown option group \"{0}\".", groupId));

            optionProp.SetValue(optionName, value);
        }

        public object GetValue(string optionName)
        {
            // GetField throws ArgumentException for an unknown name. The result is boxed, so
            // GetValue("tabsize") returns the int 2 by default.
            return GetField(optionName).GetValue(this);
        }

        public void SetValue(string optionName, object value)
        {
            // FieldInfo.SetValue throws ArgumentException when the value does not fit the field's
            // type, for example the string "4" for TabSize. The new value reaches the registry
            // only on Save or Unload.
            GetField(optionName).SetValue(this, value);
        }

        public IOptionGroup GetOptionGroup(string groupId)
        {
            // The Hashtable indexer returns null for a missing key, so an unknown id yields null
            // here.
            object groupInfo = m_groupsInfo[groupId];

            if (groupInfo == null)
                return null;

            // Anything that is not yet a group object is treated as an OptionGroupInfo placeholder
            // and resolved now.
            if (!(groupInfo is IOptionGroup))
            {
                OptionGroupInfo info = groupInfo as OptionGroupInfo;
                // The owning module is found by the placeholder's ModuleId. If that module is not
                // an IOptionProvider, the placeholder stays, null is returned, and the next call
                // tries again.
                IOptionProvider moduleOptions = ServiceManager.Modules[
                    info.ModuleId] as IOptionProvider;

                if (moduleOptions != null)
                {
                    groupInfo = moduleOptions.CreateOptionGroup(groupId);
                    // The result replaces the placeholder even when it is null. Later lookups then
                    // return null without asking the module again.
                    m_groupsInfo[groupId] = groupInfo;
                    // A newly created group loads its stored values once, right here; groups are
                    // not loaded in Load.
                    if (groupInfo != null)
                        ((IOptionGroup)groupInfo).Load();
                }
            }

            return groupInfo as IOptionGroup;
        }

        public void OnOptionsChanged(EventArgs e)
        {
            // Handlers receive this service as the sender; with no subscribers nothing happens.
            if (this.OptionsChanged != null)
                this.OptionsChanged(this, e);
        }

        #endregion // IOptions implementation

        #region ------------------- Implementation --------------

        private FieldInfo GetField(string name)
        {
            // Type.GetFields() returns public instance and static fields, and the comparison
            // ignores case. For example, "showLINEnumbers" matches ShowLineNumbers.
            foreach (FieldInfo field in this.GetType().GetFields())
            {
                if (field.IsPublic && String.Compare(field.Name, name, true) == 0)
                    return field;
            }

            throw new ArgumentException("Invalid option name: " + name);
        }

        public void Load()
        {
            // Stays null if opening fails, and then every field keeps its default.
            RegistryKey key = null;

            try
            {
                // OpenSubKey returns null when the key does not exist yet. Exceptions are traced
                // and swallowed so that startup continues.
                key = Registry.CurrentUser.OpenSubKey(
                    (string)ServiceManager.Globals[ConfigRes.ProductKey] +
                    "Options");
            }
            catch (Exception exc)
            {
                Tracer.WriteException(exc);
            }

            if (key != null)
            {
                // Font colors are read first. A missing subkey leaves all color defaults
                // untouched.
                RegistryKey subKey = key.OpenSubKey("FontColorsOptions");
                if (subKey != null)
                {
                    for (int idx = 0; idx < this.FontColorsOptions.Count; idx++)
                    {
                        // Each value is looked up under the list key, for example "Plain Text".
                        // Looking up by index is safe because writing to an existing key changes
                        // neither the count nor the order.
                        string colorString =
                            (string)subKey.GetValue((string)FontColorsOptions.GetKey(idx));

                        if (colorString != null)
                        {
                            TextElement txt = (TextElement)
                                this.FontColorsOptions.GetByIndex(idx);

                            // The element is written back into the list after its
                            // SerializationString is set. This makes the update hold whether
                            // TextElement is a value type or a reference type.
                            txt.SerializationString = colorString;
                            this.FontColorsOptions[
                                FontColorsOptions.GetKey(idx)] = txt;
                        }
                    }
                }

                // The other fields are read through ObjectSerializer over a fresh RegistryStorage
                // wrapped around the open key. The key is closed only afterwards.
                ObjectSerializer.LoadObject(new RegistryStorage(key), this);
                key.Close();
            }
        }

        public void Save()
        {
            // Only a probe for the key. Its handle is closed before the tree is deleted.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(
                (string)ServiceManager.Globals[ConfigRes.ProductKey] +
                "Options");

            if (key != null)
            {
                key.Close();

                // The whole tree is deleted so that values and subkeys no longer written do not
                // linger, including any values Unload had written.
                Registry.CurrentUser.DeleteSubKeyTree(
                    (string)ServiceManager.Globals[ConfigRes.ProductKey] +
                    "Options");
            }

            // Recreated empty. Everything below is written again from the current field values.
            key = Registry.CurrentUser.CreateSubKey(
                (string)ServiceManager.Globals[ConfigRes.ProductKey] +
                "Options");

            if (key != null)
            {
                // Writes one string value per element, named by its list key, in the SortedList's
                // key order.
                RegistryKey subKey = key.CreateSubKey("FontColorsOptions");
                foreach (DictionaryEntry de in this.FontColorsOptions)
                {
                    subKey.SetValue((string)de.Key, 
                        ((TextElement) de.Value).SerializationString);
                }

                // The option fields are written through ObjectSerializer, the same path Load reads
                // them from.
                ObjectSerializer.SaveObject(new RegistryStorage(key), this);
                key.Close();

                // As in Unload, only groups already created are saved; unrequested placeholders
                // are skipped.
                foreach (object optionGroup in m_groupsInfo.Values)
                {
                    IOptionGroup ioptionGroup = optionGroup as IOptionGroup;
                    if (ioptionGroup != null)
                        ioptionGroup.Save();
                }
            }
        }

        /// <summary>
        /// Assignment through the indexer replaces any existing entry with the same key. Calling
        /// this on a populated list therefore resets those elements to the defaults below. The
        /// constructor passes FontColorsOptions.
        /// </summary>
        public void FillFontColorsByDefault(SortedList listToFill)
        {

            // Margin and marker elements use the six-argument TextElement constructor; the syntax
            // elements use the four-argument one.
            TextElement breakpoint = new TextElement(
                FontStyle.Regular, Color.White, Color.DarkRed, 
                SR.TextEditorOption_Breakpoint, true, false);
            listToFill["Breakpoint"] = breakpoint;

            TextElement breakpointDisabled = new TextElement(
                FontStyle.Regular, Color.White, Color.DarkRed, 
                SR.TextEditorOption_BreakpointDisabled, true, true);
            listToFill["BreakpointDisabled"] = breakpointDisabled;

            TextElement breakpointInvalid = new TextElement(
                FontStyle.Regular, Color.Yellow, Color.Maroon, 
                SR.TextEditorOption_BreakpointError, true, false);
            listToFill["BreakpointInvalid"] = breakpointInvalid;

            TextElement dataType = new TextElement(
                FontStyle.Regular, 
                Color.Blue, Color.White, 
                SR.TextEditorOption_BuiltinDataType);
            listToFill["DataType"] = dataType;

            TextElement function = new TextElement(
                FontStyle.Regular, 
                Color.Maroon, Color.White, 
                SR.TextEditorOption_BuiltinFunction);
            listToFill["Function"] = function;

            TextElement callReturn = new TextElement(
                FontStyle.Regular, Color.Black, Color.LightGreen, 
                SR.TextEditorOption_CallReturn, true, false);
            listToFill["CallReturn"] = callReturn;

            TextElement comment = new TextElement(
                FontStyle.Regular, 
                Color.DarkGray, Color.Transparent, 
                SR.TextEditorOption_Comment);
            listToFill["Comment"] = comment;

            TextElement currentStatement = new TextElement(
                FontStyle.Regular, Color.Black, Color.Yellow, 
                SR.TextEditorOption_CurrentStatement, true, false);
            listToFill["CurrentStatement"] = currentStatement;

            TextElement identifier = new TextElement(
                FontStyle.Regular, SystemColors.ControlText, 
                Color.Transparent, 
                SR.TextEditorOption_Identifier);
            listToFill["Identifier"] = identifier;

            TextElement keyword = new TextElement(
                FontStyle.Regular, 
                Color.Blue, Color.Transparent, 
                SR.TextEditorOption_Keyword);
            listToFill["Keyword"] = keyword;

            TextElement number = new TextElement(
                FontStyle.Regular, 
                Color.Green, Color.Transparent, 
                SR.TextEditorOption_Number);
            listToFill["Number"] = number;

            TextElement programLabel = new TextElement(
                FontStyle.Regular, 
                Color.Red, Color.Transparent, 
                SR.TextEditorOption_ProgramBlockLabel);
            listToFill["ProgramLabel"] = programLabel;

            TextElement selectedLine = new TextElement(
                FontStyle.Regular, 
                Color.Yellow, Color.Navy, 
                SR.TextEditorOption_SelectedLine, true, false);
            listToFill["SelectedLine"] = selectedLine;

            TextElement region = new TextElement(
                FontStyle.Regular, 
                Color.DarkGreen, Color.Transparent, 
                SR.TextEditorOption_Region);
            listToFill["Region"] = region;

            TextElement selectMarker = new TextElement(
                FontStyle.Regular, 
                Color.Lavender, Color.Transparent, 
                SR.TextEditorOption_SelectMarker, true, true);
            // EnabledControls narrows which settings an element offers. Elements that do not set
            // it keep whatever default TextElement gives them.
            selectMarker.EnabledControls = TextElementControls.Foreground;
            listToFill["Select Marker"] = selectMarker;

            TextElement stringElement = new TextElement(
                FontStyle.Regular, 
                Color.Teal, Color.Transparent, 
                SR.TextEditorOption_String);
            listToFill["String"] = stringElement;

            TextElement text = new TextElement(
                FontStyle.Regular, 
                SystemColors.ControlText, Color.Transparent, 
                SR.TextEditorOption_Separator);
            listToFill["Text"] = text;

            TextElement whitespace = new TextElement(
                FontStyle.Regular, Color.Teal, Color.Transparent, 
                SR.TextEditorOption_Whitespace);
            whitespace.EnabledControls = TextElementControls.Foreground;
            listToFill["Whitespace"] = whitespace;

            TextElement plainText = new TextElement(
                FontStyle.Regular, 
                SystemColors.ControlText, 
                Color.White, 
                SR.TextEditorOption_PlainText);
            plainText.EnabledControls = 
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["Plain Text"] = plainText;

            // The XML elements use lowercase keys, which are also the registry value names Load
            // and Save use for them.
            TextElement xmlIdents = new TextElement(
                FontStyle.Regular, 
                SystemColors.ControlText, Color.Transparent,
                SR.TextEditorOption_XmlIdents);
            xmlIdents.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["idents"] = xmlIdents;
            
            TextElement xmlNumbers = new TextElement(
                FontStyle.Regular, 
                Color.Green, Color.Transparent,
                SR.TextEditorOption_XmlNumbers); 
            xmlNumbers.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["numbers"] = xmlNumbers;

            TextElement xmlReswords = new TextElement(
                FontStyle.Regular, 
                Color.Blue, Color.Transparent,
                SR.TextEditorOption_XmlReswords); 
            xmlReswords.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["reswords"] = xmlReswords;

            TextElement xmlComments = new TextElement(
                FontStyle.Italic,
                Color.Silver, Color.Transparent,
                SR.TextEditorOption_XmlComments); 
            xmlComments.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["comments"] = xmlComments;

            TextElement xmlStrings = new TextElement(
                FontStyle.Regular, 
                Color.Blue, Color.Transparent,
                SR.TextEditorOption_XmlStrings); 
            xmlStrings.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["strings"] = xmlStrings;

            TextElement xmlSpecialReswords = new TextElement(
                FontStyle.Bold, 
                Color.Magenta, Color.Transparent, 
                SR.TextEditorOption_XmlSpecialReswords); 
            xmlSpecialReswords.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["specialreswords"] = xmlSpecialReswords;

            TextElement xmlTagnames = new TextElement(
                FontStyle.Regular, 
                Color.Red, Color.Transparent,
                SR.TextEditorOption_XmlTagnames); 
            xmlTagnames.EnabledControls =
                TextElementControls.Background | TextElementControls.Foreground |
                TextElementControls.Underline;
            listToFill["tagnames"] = xmlTagnames;
        }

        /// <summary>
        /// Ids are compared by string equality. Only the two pages registered in the constructor
        /// can be built; any other id throws.
        /// </summary>
        public IOptionPage CreateOptionPage(string id)
        {
            if (id == ConfigRes.OptionPageDataEditorFormat)
                return new DataEditorFormatOptions();
            else if (id == ConfigRes.OptionPageOutput)
                return new EnvOutputOptions();
            else
                throw new NotImplementedException(
                    string.Format("Unknown option page \"{0}\".", id));
        }

        /// <summary>
        /// Always throws, so this provider never creates groups. The built-in group is constructed
        /// directly in the constructor instead.
        /// </summary>
        public IOptionGroup CreateOptionGroup(string id)
        {
            throw new NotImplementedException(
                string.Format("Unknown option group \"{0}\".", id));
        }

        #endregion
    }
}
