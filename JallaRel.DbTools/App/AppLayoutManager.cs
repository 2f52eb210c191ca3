/*
 * Persists and restores the application's UI layout as one XML file: toolbar options and toolbar
 * contents from the DevExpress BarManager, the command-bar contexts, and two docking arrangements,
 * "Default" and "Debug". On save, the live docking state of the current arrangement is serialized
 * into its in-memory stream, and both streams are spliced raw into the file after the toolbar and
 * context sections. On load, the sections are read back in that same order, each docking section
 * is copied into its own MemoryStream, and the default one is applied. Switching arrangements
 * saves the live docking state into the stream being left and loads the other. A static counter
 * tracks nested loads so callers can ask whether a load is running.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using DevExpress.XtraBars;

using JallaRel.DbTools.App;
using JallaRel.DbTools.Controls.Docking;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App
{

  #region [ AppLayoutManager Class ]

  /// <summary>
  /// Static only: every member works on shared static state, so the two docking streams and the
  /// current layout are process-wide.
  /// </summary>
  public class AppLayoutManager
  {
    /// <summary>
    /// Compared as a string against the FormatVersion attribute of a loaded file; any value other
    /// than an exact match makes the load stop before anything is applied.
    /// </summary>
    private static string _layoutFormatVersion = "2.4";
    /// <summary>
    /// Holds a standalone DefaultDockingConfig element. It is replaced on each file load and
    /// rewritten on save or when switching away from the Default layout.
    /// </summary>
    private static Stream _defDockingStream = null;
    /// <summary>
    /// Same role as the default stream, but for the DebugDockingConfig element; it is created empty
    /// on demand by GetDebugStream.
    /// </summary>
    private static Stream _debugDockingStream = null;
    private static WindowsLayout _layout = WindowsLayout.Default;
    /// <summary>
    /// Incremented on entry and decremented in a finally block by both LoadLayout overloads. A file
    /// load nests them, so it reaches 2 while the docking part is applied.
    /// </summary>
    private static int _loadingStack = 0;

    /// <summary>
    /// Maps each WindowsLayout value to the XML element name of its docking section. The same names
    /// are used for writing the sections and for checking them when reading.
    /// </summary>
    internal static Hashtable DockContetnNameHash = new Hashtable();
    /// <summary>
    /// Fills the name map before any member can use it. The loaders check section names against
    /// these two strings.
    /// </summary>
    static AppLayoutManager()
    {
      DockContetnNameHash.Add(WindowsLayout.Default, "DefaultDockingConfig");
      DockContetnNameHash.Add(WindowsLayout.Debug, "DebugDockingConfig");
    }

    #region [ Properties ]

    /// <summary>
    /// True while any LoadLayout call is on the stack, including nested ones.
    /// </summary>
    public static bool IsLoading
    {
      get { return _loadingStack != 0; }
    }

    public static WindowsLayout Layout
    {
      get { return _layout; }
      // Assigning the current value does nothing. Otherwise the live layout is switched first, and
      // the field is updated only afterwards.
      set
      {
        if (value == _layout)
          return;
        SetWindowLayout(value);
        _layout = value;
      }
    }

    #endregion

    #region [ Methods ]

    /// <summary>
    /// Swaps the live docking arrangement. The current state is first saved into the stream of the
    /// layout being left, then the target layout's stream is loaded. For example, when switching to
    /// Default, the screen still shows Debug, so it is written into the debug stream under the
    /// debug element name before the default stream is applied.
    /// </summary>
    public static void SetWindowLayout(WindowsLayout layout)
    {
      IAppWindowService appWindowService = ServiceManager.Windows as IAppWindowService;
      AppDockingManager dockingManager = (AppDockingManager) appWindowService.DockingManager;

      // Brackets the whole swap so the window service can defer its updates. EndLayout runs in
      // finally even when saving or loading throws.
      appWindowService.BeginLayout();

      // GetDebugStream creates an empty stream if none exists, while GetDefaultStream returns the
      // stored field as it is.
      Stream debug = GetDebugStream();
      Stream def = GetDefaultStream();

      try
      {
        if (layout == WindowsLayout.Default)
        {
          // Truncating before writing is needed because the new XML may be shorter than the old;
          // leftover bytes would follow the new element.
          debug.SetLength(0);
          SaveLayout(dockingManager, debug, DockContetnNameHash[WindowsLayout.Debug].ToString());
          LoadDockingLayout(dockingManager, def, false);
        }
        else
        {
          def.SetLength(0);
          SaveLayout(dockingManager, def, DockContetnNameHash[WindowsLayout.Default].ToString());
          LoadDockingLayout(dockingManager, debug, false);
        }
      }
      finally
      {
        appWindowService.EndLayout();
      }
    }

    /// <summary>
    /// Writes the complete layout file: a Config root with FormatVersion and SavedAt, then
    /// ToolbarConfig, Contexts, the default docking section and the debug docking section, in
    /// exactly the order LoadLayout reads them. Errors are traced, not rethrown, so a failed save
    /// leaves a partial or unchanged file silently.
    /// </summary>
    public static void SaveLayoutToFile(AppDockingManager dockingManager,
      BarManager barManager, string layoutFileName, IToolWindow activeToolwindow)
    {
      XmlTextWriter xmlWriter = null;
      try
      {
        // Clears a read-only attribute so the writer below can overwrite the file. A failure here
        // is only traced, and the save is still attempted.
        if (File.Exists(layoutFileName) && ((File.GetAttributes(layoutFileName) & FileAttributes.ReadOnly) != 0))
        {
          File.SetAttributes(layoutFileName, FileAttributes.Normal);
        }
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }

      try
      {
        xmlWriter = new XmlTextWriter(layoutFileName, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;

        // Save the configuration using formatted XML text
        xmlWriter.WriteStartDocument();
        xmlWriter.WriteComment(" Sample Works (www.sampleworks.example), the User Interface Config File ");
        xmlWriter.WriteComment(" Modifying this generated file will probably render it invalid ");

        xmlWriter.WriteStartElement("Config");
        xmlWriter.WriteAttributeString("FormatVersion", AppLayoutManager._layoutFormatVersion);
        xmlWriter.WriteAttributeString("SavedAt", System.DateTime.Now.ToString());

        // Toolbars are written before contexts, matching the read order in LoadLayout.
        SaveCommands(barManager, xmlWriter);
        SaveCommandContexts(xmlWriter);

        // Only the active layout's stream is refreshed from the live docking state, and it carries
        // the active tool window's name. The other stream keeps what it held since the last switch
        // or load.
        if (Layout == WindowsLayout.Default)
        {
          _defDockingStream.SetLength(0);
          SaveLayout(dockingManager, _defDockingStream, DockContetnNameHash[WindowsLayout.Default].ToString(), activeToolwindow);
        }
        else
        {
          _debugDockingStream.SetLength(0);
          SaveLayout(dockingManager, _debugDockingStream, DockContetnNameHash[WindowsLayout.Debug].ToString(), activeToolwindow);
        }
        // Each stream holds a bare element without an XML declaration, so its text can be inserted
        // raw as a child of Config. Position must be reset because SaveLayout leaves it at the
        // start, and an earlier read could have left it elsewhere.
        _defDockingStream.Position = 0;
        StreamReader reader = new StreamReader(_defDockingStream);
        xmlWriter.WriteRaw(reader.ReadToEnd());
        // Puts a line break between the two raw sections. On load, this whitespace node is where
        // the reader lands after reading the first section.
        xmlWriter.WriteRaw(Environment.NewLine);

        _debugDockingStream.Position = 0;
        reader = new StreamReader(_debugDockingStream);
        xmlWriter.WriteRaw(reader.ReadToEnd());

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndDocument();
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }
      finally
      {
        if (xmlWriter != null)
          xmlWriter.Close();
      }
    }

    /// <summary>
    /// Overload for callers that have no active tool window; the ActiveContent attribute is then
    /// written as an empty string.
    /// </summary>
    internal static void SaveLayout(AppDockingManager dockingManager, Stream stream, string name)
    {
      SaveLayout(dockingManager, stream, name, null);
    }

    /// <summary>
    /// Serializes the docking state into a stream and rewinds it to the start, so callers can read
    /// or load it straight away. The stream stays open, and the writer is only flushed, not closed.
    /// </summary>
    private static void SaveLayout(AppDockingManager dockingManager, Stream stream, string name, IToolWindow activeToolwindow)
    {
      XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
      xmlWriter.Formatting = Formatting.Indented;

      SaveLayout(dockingManager, xmlWriter, name, activeToolwindow);

      xmlWriter.Flush();

      stream.Flush();
      stream.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Immutable per-window overrides, collected from tool windows during a save and applied to
    /// each Content as it is written.
    /// </summary>
    private class ContentAttributes
    {
      private WindowVisibility _defaultVisibility;
      public WindowVisibility DefaultVisibility
      {
        get { return _defaultVisibility; }
      }

      private bool _forceTabbed;
      public bool ForceTabbed
      {
        get { return _forceTabbed; }
      }

      public ContentAttributes(WindowVisibility defaultVisibility, bool forceTabbed)
      {
        _defaultVisibility = defaultVisibility;
        _forceTabbed = forceTabbed;
      }
    }

    /// <summary>
    /// Writes one docking section element named by the name argument. The active window is stored
    /// as its unique name. Overrides are gathered from all tool windows with a non-default
    /// visibility or forced tabbing, keyed by content unique name. Each content is then written
    /// from the last to the first.
    /// </summary>
    private static void SaveLayout(AppDockingManager dockingManager, XmlTextWriter xmlWriter,
      string name, IToolWindow activeToolwindow)
    {
      xmlWriter.WriteRaw(string.Empty);
      xmlWriter.WriteStartElement(name);
      string activeContent = "";

      if (activeToolwindow != null)
        activeContent = ((IAppToolWindow) activeToolwindow).UniqueName;

      Hashtable defVisibility = new Hashtable();
      // Only AppToolWindow entries are inspected; windows that keep Default visibility and no
      // forced tabbing get no entry, so SaveContent receives null for them.
      foreach (object wnd in ((IWindowService) ServiceManager.Windows))
      {
        AppToolWindow atw = wnd as AppToolWindow;
        if (atw != null)
        {
          if (atw.DefaultVisibility != WindowVisibility.Default || atw.ForceTabbedOnLoad)
          {
            defVisibility[atw.Content.UniqueName] = new ContentAttributes(atw.DefaultVisibility, atw.ForceTabbedOnLoad);
          }
        }
      }

      xmlWriter.WriteAttributeString("ActiveContent", activeContent);

      // Layout is suspended and the manager's LoadingState is raised while UpdateRestore runs on
      // each content. Both are undone in reverse order after the loop.
      dockingManager.DockingParent.SuspendLayout();

      // Iterating a copy means changes to the manager's collection during UpdateRestore cannot
      // disturb the loop.
      ContentCollection contents = dockingManager.Contents.Copy();
      dockingManager.LoadingState++;

      int num1 = contents.Count;
      for (int num2 = num1 - 1; num2 >= 0; num2--)
      {
        Content content = contents[num2];
        xmlWriter.Flush();
        // Refreshes the content's restore states so the four restore chains written by SaveContent
        // reflect its current position.
        content.UpdateRestore();
        SaveContent(content, xmlWriter, defVisibility[content.UniqueName] as ContentAttributes);
      }
      dockingManager.LoadingState--;
      dockingManager.DockingParent.ResumeLayout();
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes one Content element: its attributes, then four restore-state children in the fixed
    /// order DefaultRestore, AutoHideRestore, DockingRestore, FloatingRestore, which LoadContent
    /// reads back positionally.
    /// </summary>
    private static void SaveContent(Content content, XmlTextWriter xmlWriter, ContentAttributes defVisibility)
    {
      xmlWriter.WriteStartElement("Content");
      xmlWriter.WriteAttributeString("Name", content.ID);
      bool vis = content.Visible;
      bool visTabbed = content.TabbedVisible;
      // A stored DefaultVisibility overrides the live flags: both Visible and TabbedVisible become
      // true only for Visible. For example, AlwaysHidden writes "False" for both, whatever is
      // currently shown.
      if (defVisibility != null && defVisibility.DefaultVisibility != WindowVisibility.Default) 
      {
        vis = defVisibility.DefaultVisibility == WindowVisibility.Visible;
        visTabbed = vis;
      }
      xmlWriter.WriteAttributeString("Visible", vis.ToString());
      xmlWriter.WriteAttributeString("Docked", content.Docked.ToString());
      xmlWriter.WriteAttributeString("AutoHidden", content.AutoHidden.ToString());
      xmlWriter.WriteAttributeString("CaptionBar", content.CaptionBar.ToString());
      xmlWriter.WriteAttributeString("CloseButton", content.CloseButton.ToString());
      xmlWriter.WriteAttributeString("DisplaySize", ConversionHelper.SizeToString(content.DisplaySize));
      xmlWriter.WriteAttributeString("DisplayLocation", ConversionHelper.PointToString(content.DisplayLocation));
      xmlWriter.WriteAttributeString("AutoHideSize", ConversionHelper.SizeToString(content.AutoHideSize));
      xmlWriter.WriteAttributeString("FloatingSize", ConversionHelper.SizeToString(content.FloatingSize));
      xmlWriter.WriteAttributeString("FullTitle", content.FullTitle);
      xmlWriter.WriteAttributeString("Office2003BackColor", content.Office2003BackColor.ToString());
      xmlWriter.WriteAttributeString("UniqueName", content.UniqueName);
      // Forced tabbing wins: with ForceTabbed set, "True" is written even for an untabbed content.
      xmlWriter.WriteAttributeString("Tabbed", (defVisibility != null && defVisibility.ForceTabbed || content.Tabbed).ToString());
      xmlWriter.WriteAttributeString("TabbedVisible", visTabbed.ToString());

      xmlWriter.Flush();
      xmlWriter.WriteStartElement("DefaultRestore");
      SaveState(content.DefaultRestore, xmlWriter);
      xmlWriter.WriteEndElement();
      xmlWriter.WriteStartElement("AutoHideRestore");
      SaveState(content.AutoHideRestore, xmlWriter);
      xmlWriter.WriteEndElement();
      xmlWriter.WriteStartElement("DockingRestore");
      SaveState(content.DockingRestore, xmlWriter);
      xmlWriter.WriteEndElement();
      xmlWriter.WriteStartElement("FloatingRestore");
      SaveState(content.FloatingRestore, xmlWriter);
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a restore state as attributes and internal XML on the current element, then a Child
    /// element. A missing child becomes Child Type="null". A present child is written recursively
    /// onto that Child element, so a chain of N states nests N Child elements, with the null marker
    /// innermost.
    /// </summary>
    private static void SaveState(State state, XmlTextWriter xmlWriter)
    {
      xmlWriter.WriteAttributeString("Type", GetStateName(state));
      state.SaveInternalToXml(xmlWriter);
      xmlWriter.WriteStartElement("Child");
      if (state.Child == null)
      {
        xmlWriter.WriteAttributeString("Type", "null");
      }
      else
      {
        SaveState(state.Child, xmlWriter);
      }
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The `is` tests run from top to bottom and the first match wins, so a more derived type must
    /// be tested before any type it derives from. A state matching none is named "Restore".
    /// </summary>
    private static string GetStateName(State state)
    {
      string name = "Restore";
      if (state is RestoreAutoHideAffinity)
      {
        name = "RestoreAutoHideAffinity";
      }
      else if (state is RestoreAutoHideState)
      {
        name = "RestoreAutoHideState";
      }
      else if (state is RestoreContentDockingAffinity)
      {
        name = "RestoreContentDockingAffinity";
      }
      else if (state is RestoreContentFloatingAffinity)
      {
        name = "RestoreContentFloatingAffinity";
      }
      else if (state is RestoreZoneAffinity)
      {
        name = "RestoreZoneAffinity";
      }
      else if (state is RestoreWindowContent)
      {
        name = "RestoreWindowContent";
      }
      else if (state is RestoreContentState)
      {
        name = "RestoreContentState";
      }
      else if (state is RestoreContent)
      {
        name = "RestoreContent";
      }
      return name;
    }

    /// <summary> Saving Commands Info </summary>
    private static void SaveCommands(BarManager barManager, XmlTextWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("ToolbarConfig");
      xmlWriter.WriteStartElement("Options");
      xmlWriter.WriteAttributeString("MenuAnimationType",
        barManager.MenuAnimationType.ToString());
      xmlWriter.WriteAttributeString("ShowFullMenus",
        barManager.ShowFullMenus.ToString());
      xmlWriter.WriteAttributeString("ShowFullMenusAfterDelay",
        barManager.ShowFullMenusAfterDelay.ToString());
      xmlWriter.WriteAttributeString("LargeIcons",
        barManager.LargeIcons.ToString());
      xmlWriter.WriteAttributeString("ShowScreenTipsInToolbars",
        barManager.ShowScreenTipsInToolbars.ToString());
      xmlWriter.WriteAttributeString("ShowShortcutInScreenTips",
        barManager.ShowShortcutInScreenTips.ToString());
      xmlWriter.WriteEndElement();

      // Bars docked at the top are written first, row by row and left to right, so their order is
      // kept. The list records them so the second pass does not write them twice.
      Bar bar;
      ArrayList mdiBars = new ArrayList();

      BarDockControl top = barManager.DockControls[BarDockStyle.Top];

      for (int i = 0; i < top.Rows.Count; i++)
      {
        DevExpress.XtraBars.Helpers.Docking.DockRow row = top.Rows[i];
        for (int j = 0; j < row.Count; j++)
        {
          bar = row[j].Dockable as Bar;
          if (bar != null)
          {
            SaveBar(bar, xmlWriter);
            mdiBars.Add(bar);
          }
        }
      }

      // The remaining bars are then written in collection order. Status bars are left out here,
      // but a status bar found in a top row has already been written.
      for (int i = 0; i < barManager.Bars.Count; i++)
      {
        bar = barManager.Bars[i];
        if (!bar.IsStatusBar && !mdiBars.Contains(bar))
        {
          SaveBar(bar, xmlWriter);
        }
      }
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes one Toolbar element with children in the order Dock, FloatProperties (FloatLocation,
    /// FloatSize), Indent and, except for the main menu, Commands. LoadCommands steps through them
    /// with single Read calls, so this order and nesting must not change.
    /// </summary>
    private static void SaveBar(Bar bar, XmlTextWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("Toolbar");
      xmlWriter.WriteAttributeString("Name", bar.BarName);
      // The Custom flag is the bar's AllowDelete setting; on load it marks user-created toolbars.
      xmlWriter.WriteAttributeString("Custom", bar.OptionsBar.AllowDelete.ToString());
      // The command-bar Visibility is stored as its integer value, and only for built-in bars
      // other than the main menu. This is the same condition under which LoadCommands reads it
      // back.
      if (!bar.OptionsBar.AllowDelete && !bar.IsMainMenu)
      {
        xmlWriter.WriteAttributeString("Visibility", 
          ((int) ServiceManager.CommandBars[bar.BarName].Visibility).ToString());
      }
      xmlWriter.WriteAttributeString("Visible", bar.Visible.ToString());

      xmlWriter.WriteStartElement("Dock");
      xmlWriter.WriteAttributeString("CanDockStyle", bar.CanDockStyle.ToString());
      xmlWriter.WriteAttributeString("Col", bar.DockCol.ToString());
      xmlWriter.WriteAttributeString("Row", bar.DockRow.ToString());
      xmlWriter.WriteAttributeString("Offset", bar.Offset.ToString());
      xmlWriter.WriteAttributeString("DockStyle", bar.DockStyle.ToString());
      xmlWriter.WriteEndElement();

      xmlWriter.WriteStartElement("FloatProperties");
      xmlWriter.WriteAttributeString("IsFloating", bar.IsFloating.ToString());
      xmlWriter.WriteStartElement("FloatLocation");
      xmlWriter.WriteAttributeString("X", bar.FloatLocation.X.ToString());
      xmlWriter.WriteAttributeString("Y", bar.FloatLocation.Y.ToString());
      xmlWriter.WriteEndElement();
      xmlWriter.WriteStartElement("FloatSize");
      xmlWriter.WriteAttributeString("Width", bar.FloatSize.Width.ToString());
      xmlWriter.WriteAttributeString("Height", bar.FloatSize.Height.ToString());
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndElement();

      xmlWriter.WriteStartElement("Indent");
      xmlWriter.WriteAttributeString("HorzIndent", bar.BarItemHorzIndent.ToString());
      xmlWriter.WriteAttributeString("VertIndent", bar.BarItemVertIndent.ToString());
      xmlWriter.WriteEndElement();

      if (!bar.IsMainMenu)
      {
        xmlWriter.WriteStartElement("Commands");
        // Count lets the loader return early for an empty list; an empty Commands element has no
        // end tag to wait for.
        xmlWriter.WriteAttributeString("Count", bar.LinksPersistInfo.Count.ToString());

        foreach (LinkPersistInfo link in bar.LinksPersistInfo)
        {
          xmlWriter.WriteStartElement("Command");
          xmlWriter.WriteAttributeString("Name", link.Item.Name);
          
          xmlWriter.WriteAttributeString("BeginGroup", link.Link.BeginGroup.ToString());
          xmlWriter.WriteAttributeString("Width", link.Link.UserWidth.ToString());
          xmlWriter.WriteAttributeString("UserCaption", link.Link.UserCaption);
          xmlWriter.WriteAttributeString("UserPaintStyle", link.Link.UserPaintStyle.ToString());
          xmlWriter.WriteAttributeString("Visible", link.Link.Visible.ToString());

          xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
      }

      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes, for each command context, the names of its ToolBar-type bars and whether each one is
    /// currently part of the context's ToolsBarsLayout.
    /// </summary>
    private static void SaveCommandContexts(XmlTextWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("Contexts");
      ICommandBarContextCollection contexts = ServiceManager.Commands.Contexts;
      for (int i = 0; i < contexts.Count; i++)
      {
        xmlWriter.WriteStartElement("Context");
        xmlWriter.WriteAttributeString("Name", contexts[i].Name);

        ICommandBarCollection toolsBarsLayout = contexts[i].ToolsBarsLayout;
        ICommandBarCollection commandBars = contexts[i].CommandBars;

        xmlWriter.WriteStartElement("ContextToolBars");
        for (int j = 0; j < commandBars.Count; j++)
        {
          if (commandBars[j].Type == CommandBarType.ToolBar)
          {
            xmlWriter.WriteStartElement("ToolBar");
            xmlWriter.WriteAttributeString("Name", commandBars[j].Name);
            // Visible here means membership in ToolsBarsLayout, not the bar's own Visible
            // property.
            xmlWriter.WriteAttributeString("Visible", 
              toolsBarsLayout.Contains(commandBars[j]).ToString());
            xmlWriter.WriteEndElement();
          }
        }
        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();
      }
      xmlWriter.WriteEndElement();
    }
    #endregion

    #region [ Load ]

    /// <summary>
    /// Restores the built-in layout from the embedded DefaultLayout.xml resource. It passes no
    /// BarManager, so the toolbar and context sections are skipped and only docking is applied.
    /// Tabbed windows are removed first.
    /// </summary>
    public static void LoadDefaultLayout()
    {
      IAppWindowService windows = ServiceManager.Windows as IAppWindowService;
      windows.BeginLayout();
      try
      {
        windows.RemoveTabbedWindows();
        Stream resStream = typeof(AppLayoutManager).Assembly.GetManifestResourceStream("DefaultLayout.xml");
        LoadLayout((AppDockingManager) windows.DockingManager, null, resStream, false);
        resStream.Close();
        // The resource load applies the default docking section. If the Debug layout is current,
        // switching again saves that result into the default stream and applies the debug section
        // that was just read from the resource.
        if (_layout == WindowsLayout.Debug)
          SetWindowLayout(_layout);
      }
      finally
      {
        windows.EndLayout();
      }
    }

    /// <summary>
    /// Returns -1 only when the file cannot be opened. Otherwise it returns the step count from
    /// LoadLayout, which catches and traces its own errors.
    /// </summary>
    public static int LoadLayoutFromFile(
      AppDockingManager dockingManager, BarManager barManager, string layoutFileName)
    {
      int loadedCount = -1;
      FileStream inStream = null;
      try
      {
        inStream = new FileStream(layoutFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        loadedCount = LoadLayout(dockingManager, barManager, inStream, true);
      }
      catch (Exception ex)
      {
        ServiceManager.TraceException(null, ex);
      }
      finally
      {
        if (inStream != null)
          inStream.Close();
      }
      return loadedCount;
    }

    /// <summary>
    /// Reads the layout sections in the order SaveLayoutToFile writes them and counts each
    /// completed step. A full load returns 6: the Config root, toolbars, contexts, default section,
    /// debug section and the docking application. Any exception is traced and the count so far is
    /// returned, so a smaller number shows where reading stopped.
    /// </summary>
    private static int LoadLayout(
      AppDockingManager dockingManager, BarManager barManager, Stream inStream, bool active)
    {
      int loadedCount = 0;
      _loadingStack++;
      try
      {
        XmlTextReader xmlReader = new XmlTextReader(inStream);
        // With no resolver, external resources referenced from the file are not fetched.
        xmlReader.XmlResolver = null;
        xmlReader.WhitespaceHandling = WhitespaceHandling.None;
        xmlReader.MoveToContent();

        if (xmlReader.Name != "Config")
        {
          throw new ArgumentException("First Root element must be 'Config'");
        }

        string version = xmlReader.GetAttribute("FormatVersion");

        // Only an exact string match passes. A missing FormatVersion compares as null, which sorts
        // before any string, so it is reported as the old format.
        int res = string.Compare(version, AppLayoutManager._layoutFormatVersion);
        
        if (res < 0)
        {
          throw new Exception("Layout was saved in the old format. Default configuration was loaded now.");
        }
        if (res > 0)
        {
          throw new Exception("Layout was saved in the new format. Default configuration was loaded now.");
        }

        xmlReader.Read(); loadedCount++;

        // Without a BarManager, as in LoadDefaultLayout, the toolbar and context sections are
        // skipped but still counted, so the returned count stays comparable.
        if (barManager != null && version == AppLayoutManager._layoutFormatVersion)
        {
          LoadCommands(barManager, xmlReader);
          xmlReader.Read(); loadedCount++;
          LoadCommandContexts(xmlReader);
          xmlReader.Read(); loadedCount++;
        }
        else
        {
          // Skip() moves past the whole element and its children and leaves the reader on the
          // next sibling, so the docking section is found where it would be after LoadCommands
          // and LoadCommandContexts.
          if (xmlReader.Name == "ToolbarConfig")
          {
            xmlReader.Skip();
            xmlReader.MoveToContent();
          }
          loadedCount++;
          if (xmlReader.Name == "Contexts")
          {
            xmlReader.Skip();
            xmlReader.MoveToContent();
          }
          loadedCount++;
        }

        // Whitespace is needed from here on: after ReadOuterXml the reader sits on the line break
        // written between the two docking sections, and the following Read then reaches the debug
        // element. Without whitespace nodes, that Read would step past the debug element.
        xmlReader.WhitespaceHandling = WhitespaceHandling.All;

        // The previous streams are closed before being replaced, so any reference obtained earlier
        // through GetDefaultStream or GetDebugStream becomes unusable.
        if (_defDockingStream != null)
          _defDockingStream.Close();
        _defDockingStream = LoadLayoutInDS(xmlReader, inStream);

        xmlReader.Read();  loadedCount++;

        if (_debugDockingStream != null)
          _debugDockingStream.Close();
        _debugDockingStream = LoadDebugLayoutInDS(xmlReader, inStream); loadedCount++;

        xmlReader.Close();

        // Only the default section is applied here, whatever the current Layout value is. A Debug
        // layout is applied by a later SetWindowLayout call, as LoadDefaultLayout shows.
        LoadDockingLayout(dockingManager, _defDockingStream, active); loadedCount++;
      }
      catch (Exception ex)
      {
        ServiceManager.TraceException(null, ex);
      }
      finally {_loadingStack--;}
      return loadedCount;
    }

    /// <summary>
    /// Applies a docking section held in a stream. Position is reset to 0 first, because the
    /// streams are left at their end after being filled or written.
    /// </summary>
    internal static void LoadDockingLayout(AppDockingManager dockingManager, Stream inStream, bool active)
    {
      inStream.Flush();
      inStream.Position = 0;
     
      XmlTextReader xmlReader = new 
        XmlTextReader(inStream);
      xmlReader.WhitespaceHandling = WhitespaceHandling.None;
      LoadLayout(dockingManager, xmlReader, active);
    }

    /// <summary>
    /// Copies the element the reader is positioned on, including its tags, into a new UTF-8
    /// MemoryStream and moves the reader past it. The name must match, or an ArgumentException
    /// stops the load. The returned stream is positioned at its end.
    /// </summary>
    private static Stream LoadLayoutInDS(XmlReader xmlReader, Stream inStream, string layoutName)
    {
      if (xmlReader.Name != layoutName)
      {
        throw new ArgumentException("The node must be " + layoutName);
      }
      MemoryStream outLayoutStream = new MemoryStream();
      string outerXml = xmlReader.ReadOuterXml();

      TextWriter writer = 
        new StreamWriter(outLayoutStream, System.Text.Encoding.UTF8);
      writer.Write(outerXml);
      writer.Flush();
      return outLayoutStream;
    }

    private static Stream LoadLayoutInDS(XmlReader xmlReader, Stream inStream)
    {
      return LoadLayoutInDS(xmlReader, inStream, DockContetnNameHash[WindowsLayout.Default].ToString());
    }

    private static Stream LoadDebugLayoutInDS(XmlReader xmlReader, Stream inStream)
    {
      return LoadLayoutInDS(xmlReader, inStream, DockContetnNameHash[WindowsLayout.Debug].ToString());
    }

    /// <summary>
    /// Returns the stored stream as it is, which is null before the first file or resource load.
    /// </summary>
    public static Stream GetDefaultStream() {return _defDockingStream;}

    public static Stream GetDebugStream() 
    {
      if (_debugDockingStream == null)
      {
        _debugDockingStream = new MemoryStream();
      }
      return _debugDockingStream;
    }
    
    /// <summary>
    /// Applies one docking section. It parses every Content element into detached Content objects,
    /// hides all live contents, then copies the saved properties onto the live content with the
    /// same unique name, or with the same ID when the unique name is empty. Saved contents with no
    /// live match are ignored. With active set, it finally activates the window named in
    /// ActiveContent.
    /// </summary>
    private static void LoadLayout(AppDockingManager dockingManager, XmlTextReader xmlReader, bool active)
    {
      _loadingStack++;
      try
      {
        xmlReader.MoveToContent();

        if (xmlReader.Name != DockContetnNameHash[WindowsLayout.Default].ToString() &&
          xmlReader.Name != DockContetnNameHash[WindowsLayout.Debug].ToString())
        {
          throw new ArgumentException("'DockingConfig' expected. Got " + xmlReader.Name);          
        }


        string activeContentName = xmlReader.GetAttribute("ActiveContent");

        ContentCollection newContents = new ContentCollection();

        // An empty section element has no children to read, and it hides all contents below.
        if (!xmlReader.IsEmptyElement)
        {
          do
          {
            if (!xmlReader.Read())
            {
              throw new ArgumentException("An element was expected but could not be read in");
            }

            if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "DockingConfig")
              break;
            if (xmlReader.Name != "Content")
              break;

            Content newContent = new Content(dockingManager);
            LoadContent(newContent, xmlReader);

            // Outside a manager-level load, a saved undocked content is forced back to docked.
            if (!dockingManager.IsLoading && !newContent.Docked)
              newContent.Docked = true;

            newContents.Add(0, newContent);
          } while (!xmlReader.EOF);
        }

        dockingManager.DockingParent.SuspendLayout();
        dockingManager.LoadingState++;

        dockingManager.HideAllContents();

        foreach (Content newContent in newContents)
        {
          Content winContent = null;
          if (newContent.UniqueName != null && newContent.UniqueName.Length > 0)
          {
            winContent = dockingManager.Contents.GetContentFromUniqueName(newContent.UniqueName);
          }
          else
          {
            winContent = dockingManager.Contents.GetContentFromID(newContent.ID);
          }

          if (winContent != null)
          {
            winContent.Docked = newContent.Docked;
            winContent.AutoHidden = newContent.AutoHidden;
            winContent.CaptionBar = newContent.CaptionBar;
            winContent.CloseButton = newContent.CloseButton;
            winContent.DisplaySize = newContent.DisplaySize;
            winContent.DisplayLocation = newContent.DisplayLocation;
            winContent.AutoHideSize = newContent.AutoHideSize;
            winContent.FloatingSize = newContent.FloatingSize;
            winContent.DefaultRestore = newContent.DefaultRestore;
            winContent.AutoHideRestore = newContent.AutoHideRestore;
            winContent.DockingRestore = newContent.DockingRestore;
            winContent.FloatingRestore = newContent.FloatingRestore;
            winContent.Tabbed = newContent.Tabbed;
            // Windows whose DefaultVisibility is AlwaysHidden never get TabbedVisible restored and
            // are never shown, whatever the file says.
            if (((IToolWindow) winContent.Tag).DefaultVisibility == WindowVisibility.AlwaysHidden)
              winContent.TabbedVisible = false;
            else
              winContent.TabbedVisible = newContent.TabbedVisible;
            winContent.StateChanged();

            if (newContent.Visible)
            {
              if (((IToolWindow) winContent.Tag).DefaultVisibility
                != WindowVisibility.AlwaysHidden)
                dockingManager.ShowContent(winContent);
            }
          }
        }
        dockingManager.DockingParent.ResumeLayout();
        dockingManager.LoadingState--;

        ((Control) dockingManager.PanelForState(Crownwood.DotNetMagic.Docking.State.DockLeft)).Invalidate();
        ((Control) dockingManager.PanelForState(Crownwood.DotNetMagic.Docking.State.DockRight)).Invalidate();
        ((Control) dockingManager.PanelForState(Crownwood.DotNetMagic.Docking.State.DockTop)).Invalidate();
        ((Control) dockingManager.PanelForState(Crownwood.DotNetMagic.Docking.State.DockBottom)).Invalidate();

        // Activation is matched by UniqueName over every window in the service. The property
        // browser's selection is cleared before it is activated. An auto-hiding match stops the
        // search without activating anything, so the fallback below runs.
        IAppWindowService wndService = (IAppWindowService) ServiceManager.Windows;
        bool actived = false;
        if (active)
        {
          if (activeContentName != null && activeContentName != "")
          {
            for (int i = 0; i < wndService.Count; i++)
            {
              IAppToolWindow wnd = wndService[i] as IAppToolWindow;
              if (wnd != null)
              {
                if (wnd.UniqueName == activeContentName)
                {
                  if (wnd.Id == ConfigRes.PropertyBrowserWindowId)
                    ServiceManager.PropertyBrowser.ClearSelectedObject();
                  if (wnd.AutoHides)
                    break;
                  wnd.Activate();
                  actived = true;
                  break;
                }
              }
            }
          }
          // When no window could be activated, the active window is cleared and the property
          // browser refreshes its selection.
          if (!actived)
          {
            wndService.ActiveWindow = null;
            ServiceManager.PropertyBrowser.UpdateSelectedObject();
          }
        }
      }

      finally
      {
        _loadingStack--;
      }

    }

    /// <summary>
    /// Fills a detached Content from the current Content element, then reads the four restore
    /// chains in the order SaveContent writes them and finally expects the Content end tag. Missing
    /// boolean attributes turn into false through Convert.ToBoolean, but a missing
    /// Office2003BackColor makes Enum.Parse throw.
    /// </summary>
    private static void LoadContent(Content content, XmlTextReader xmlReader)
    {
      string conName = xmlReader.GetAttribute("Name");
      string att1 = xmlReader.GetAttribute("Visible");
      string att3 = xmlReader.GetAttribute("Docked");
      string att4 = xmlReader.GetAttribute("AutoHidden");
      string att5 = xmlReader.GetAttribute("CaptionBar");
      string att6 = xmlReader.GetAttribute("CloseButton");
      string att13 = xmlReader.GetAttribute("DisplaySize");
      string att14 = xmlReader.GetAttribute("DisplayLocation");
      string att9 = xmlReader.GetAttribute("AutoHideSize");
      string att12 = xmlReader.GetAttribute("FloatingSize");
      string s1 = conName, s2 = "Disable", s3 = "";
      string att18 = xmlReader.GetAttribute("Tabbed");
      string att19 = xmlReader.GetAttribute("TabbedVisible");
      s1 = xmlReader.GetAttribute("FullTitle");
      s2 = xmlReader.GetAttribute("Office2003BackColor");
      s3 = xmlReader.GetAttribute("UniqueName");

      content.ID = conName;
      content.CaptionBar = Convert.ToBoolean(att5);
      content.CloseButton = Convert.ToBoolean(att6);
      content.DisplaySize = ConversionHelper.StringToSize(att13);
      content.DisplayLocation = ConversionHelper.StringToPoint(att14);
      content.AutoHideSize = ConversionHelper.StringToSize(att9);
      content.FloatingSize = ConversionHelper.StringToSize(att12);
      content.FullTitle = s1;
      content.Office2003BackColor = (Crownwood.DotNetMagic.Controls.OfficeColor) Enum.Parse(typeof(Crownwood.DotNetMagic.Controls.OfficeColor), s2);
      content.UniqueName = s3;
      content.Tabbed = Convert.ToBoolean(att18);
      content.TabbedVisible = Convert.ToBoolean(att19);
      content.Docked = Convert.ToBoolean(att3);
      content.AutoHidden = Convert.ToBoolean(att4);
      content.Visible = Convert.ToBoolean(att1);
      content.DefaultRestore = LoadState(xmlReader, true);
      content.AutoHideRestore = LoadState(xmlReader, true);
      content.DockingRestore = LoadState(xmlReader, true);
      content.FloatingRestore = LoadState(xmlReader, true);

      if (!xmlReader.Read())
      {
        throw new ArgumentException("Could not read in next expected node");
      }

      if (xmlReader.NodeType != XmlNodeType.EndElement)
      {
        throw new ArgumentException("EndElement expected but not found");
      }
    }

    /// <summary>
    /// Reads one restore state and its chain of children, mirroring SaveState. With sw true, it
    /// first reads forward to the state element. The recursive call passes false because the reader
    /// already stands on the Child element that carries the nested state's Type. An optional
    /// CurrentContent node is stepped over before the required Child element, and each level ends
    /// by expecting an end tag.
    /// </summary>
    private static State LoadState(XmlTextReader xmlReader, bool sw)
    {
      if (sw)
      {
        if (!xmlReader.Read())
        {
          throw new ArgumentException("Could not read in next expected node");
        }
      }
      string stateType = xmlReader.GetAttribute("Type");
      State retState = LoadState(stateType);

      retState.LoadInternalFromXml(xmlReader, 0x8);

      if (!xmlReader.Read())
      {
        throw new ArgumentException("Could not read in next expected node");
      }

      if (xmlReader.Name == "CurrentContent")
        if (!xmlReader.Read())
        {
          throw new ArgumentException("Could not read in next expected node");
        }
      if (xmlReader.Name != "Child")
      {
        throw new ArgumentException("Node 'Child' expected but not found");
      }

      string elementType = xmlReader.GetAttribute("Type");
      if (elementType != "null")
      {
        retState.Child = LoadState(xmlReader, false);
      }

      if (!xmlReader.Read())
      {
        throw new ArgumentException("Could not read in next expected node");
      }

      if (xmlReader.NodeType != XmlNodeType.EndElement)
      {
        throw new ArgumentException("EndElement expected but not found");
      }

      return retState;
    }

    /// <summary>
    /// Maps a saved type name back to a new state instance using the names produced by
    /// GetStateName. It returns null for any other name, including "Restore".
    /// </summary>
    private static State LoadState(string name)
    {
      string s = name;

      State state = null;
      switch (s)
      {
        case "RestoreAutoHideAffinity":
          state = new RestoreAutoHideAffinity();
          break;
        case "RestoreAutoHideState":
          state = new RestoreAutoHideState();
          break;
        case "RestoreContentDockingAffinity":
          state = new RestoreContentDockingAffinity();
          break;
        case "RestoreContentFloatingAffinity":
          state = new RestoreContentFloatingAffinity();
          break;
        case "RestoreZoneAffinity":
          state = new RestoreZoneAffinity();
          break;
        case "RestoreWindowContent":
          state = new RestoreWindowContent();
          break;
        case "RestoreContentState":
          state = new RestoreContentState();
          break;
        case "RestoreContent":
          state = new RestoreContent();
          break;
      }

      return state;
    }

    /// <summary>
    /// Applies the ToolbarConfig section: options first, then each Toolbar element in order. Known
    /// bars are updated in place, and unknown ones are added as deletable user toolbars. Each
    /// toolbar is consumed child by child in SaveBar's order, and its end tag is checked.
    /// </summary>
    private static void LoadCommands(BarManager barManager, XmlTextReader xmlReader)
    {
      if (xmlReader.Name != "ToolbarConfig")
      {
        throw new ArgumentException(
          "Second subitem of the Root must be 'ToolbarConfig'");
      }
      if (!xmlReader.IsEmptyElement)
      {
        bool sw = false;

        if (!xmlReader.Read())
        {
          throw new ArgumentException("Could not read in next expected node");
        }
        if (xmlReader.Name == "Options")
        {
          // Records that the reader is still on Options, so the loop has to read forward before
          // looking at the first Toolbar.
          sw = true;

          barManager.MenuAnimationType =
            (AnimationType) Enum.Parse(typeof(AnimationType), 
            xmlReader.GetAttribute("MenuAnimationType"));

          barManager.ShowFullMenus =
            Convert.ToBoolean(xmlReader.GetAttribute("ShowFullMenus"));
          barManager.ShowFullMenusAfterDelay =
            Convert.ToBoolean(xmlReader.GetAttribute("ShowFullMenusAfterDelay"));
          barManager.LargeIcons =
            Convert.ToBoolean(xmlReader.GetAttribute("LargeIcons"));
          barManager.ShowScreenTipsInToolbars =
            Convert.ToBoolean(xmlReader.GetAttribute("ShowScreenTipsInToolbars"));
          barManager.ShowShortcutInScreenTips =
            Convert.ToBoolean(xmlReader.GetAttribute("ShowShortcutInScreenTips"));
        }

        bool resort = false;
        try
        {
          do
          {
            if (sw && !xmlReader.Read())
            {
              throw new ArgumentException("An element was expected but could not be read in");
            }
            if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "ToolbarConfig")
              break;
            if (xmlReader.Name != "Toolbar")
              break;

            string name = xmlReader.GetAttribute("Name");

            // A toolbar saved by name but absent from the manager is recreated as a user toolbar.
            // The test bar named by ConfigRes.ToolTestBar is never recreated; its element is read
            // to its end tag, so the next Read reaches the following toolbar.
            Bar bar = barManager.Bars[name];
            if (bar == null)
            {
              if (name == ConfigRes.ToolTestBar)
              {
                int depth = xmlReader.Depth;
                while (xmlReader.Read() && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Depth == depth)) ;
                continue;
              }
              bar = barManager.Bars[barManager.Bars.Add(new Bar(barManager, name))];
              bar.OptionsBar.AllowDelete = true;
            }
            else
            {
              bar.OptionsBar.AllowDelete = Convert.ToBoolean(xmlReader.GetAttribute("Custom"));
            }

            // Set when any deletable toolbar was loaded. The sort in finally then runs even if a
            // later toolbar fails to parse.
            resort |= bar.OptionsBar.AllowDelete;

            bar.OptionsBar.AllowRename = bar.OptionsBar.AllowDelete;
            if (!bar.OptionsBar.AllowDelete && !bar.IsMainMenu)
            {
              // Built-in bars other than the main menu get their saved command-bar Visibility
              // back, using the integer written by SaveBar.
              ServiceManager.CommandBars[bar.BarName].Visibility = 
                (Visibility) Convert.ToInt32(xmlReader.GetAttribute("Visibility"));
            }

            bool vis = Convert.ToBoolean(xmlReader.GetAttribute("Visible"));

            if (!xmlReader.Read())
            {
              throw new ArgumentException("Could not read in next expected node");
            }

            bar.CanDockStyle =
              (BarCanDockStyle) Enum.Parse(typeof(BarCanDockStyle), 
              xmlReader.GetAttribute("CanDockStyle"));

            bar.DockCol = Convert.ToInt32(xmlReader.GetAttribute("Col"));
            bar.DockRow = Convert.ToInt32(xmlReader.GetAttribute("Row"));
            bar.Offset = Convert.ToInt32(xmlReader.GetAttribute("Offset"));
            bar.DockStyle =
              (BarDockStyle) Enum.Parse(typeof(BarDockStyle), 
              xmlReader.GetAttribute("DockStyle"));

            // If Visible needs no change, ApplyDockRowCol is called so the dock position just
            // assigned is still applied.
            if (bar.Visible != vis)
              bar.Visible = vis;
            else
              bar.ApplyDockRowCol();
            
            if (!xmlReader.Read())
            {
              throw new ArgumentException("Could not read in next expected node");
            }

            if (!xmlReader.Read())
            {
              throw new ArgumentException("Could not read in next expected node");
            }

            bar.FloatLocation =
              new System.Drawing.Point(Convert.ToInt32(xmlReader.GetAttribute("X")),
              Convert.ToInt32(xmlReader.GetAttribute("Y")));

            if (!xmlReader.Read())
            {
              throw new ArgumentException("Could not read in next expected node");
            }

            bar.FloatSize =
              new System.Drawing.Size(Convert.ToInt32(xmlReader.GetAttribute("Width")),
              Convert.ToInt32(xmlReader.GetAttribute("Height")));

            // This Read lands on the FloatProperties end tag, which carries no data, so its result
            // is not checked.
            xmlReader.Read();

            if (!xmlReader.Read())
            {
              throw new ArgumentException("Could not read in next expected node");
            }

            bar.BarItemHorzIndent = Convert.ToInt32(xmlReader.GetAttribute("HorzIndent"));
            bar.BarItemVertIndent = Convert.ToInt32(xmlReader.GetAttribute("VertIndent"));

            // Main-menu bars have no Commands element, so after Indent the next Read must already
            // be the Toolbar end tag.
            if (!bar.IsMainMenu)
              LoadCommands(bar, xmlReader);

            if (!xmlReader.Read())
            {
              throw new ArgumentException("Could not read in next expected node");
            }
            if (xmlReader.NodeType != XmlNodeType.EndElement)
            {
              throw new ArgumentException("EndElement expected but not found");
            }
          } while (!xmlReader.EOF);
        }
        finally
        {
          if (resort)
            barManager.Bars.Sort(new ObjectToStringComparer());
        }
      }
    }

    /// <summary>
    /// Reads a bar's Commands element and merges it into the bar's LinksPersistInfo. Items unknown
    /// to the manager are skipped. An existing link with the same item name is updated, and
    /// otherwise a new link is appended. A Count of 0 returns at once, because that element is
    /// written empty.
    /// </summary>
    private static void LoadCommands(Bar bar, XmlTextReader xmlReader)
    {

      if (!xmlReader.Read())
      {
        throw new ArgumentException("Could not read in next expected node");
      }
      if (xmlReader.Name == "Commands")
      {
        if (Convert.ToInt32(xmlReader.GetAttribute("Count")) == 0)
        {
          return;
        }

        do
        {
          if (!xmlReader.Read())
          {
            throw new ArgumentException("An element was expected but could not be read in");
          }
          if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Commands")
            return;
          if (xmlReader.Name != "Command")
            continue;

          BarItem item = bar.Manager.Items[xmlReader.GetAttribute("Name")];
          if (item == null)
            continue;

          bool beginGroup = Convert.ToBoolean(xmlReader.GetAttribute("BeginGroup"));
          int width = Convert.ToInt32(xmlReader.GetAttribute("Width"));
          string userCaption = xmlReader.GetAttribute("UserCaption");
          BarItemPaintStyle userPaintStyle = (BarItemPaintStyle)
            Enum.Parse(typeof(BarItemPaintStyle), xmlReader.GetAttribute("UserPaintStyle"));
          bool visible = Convert.ToBoolean(xmlReader.GetAttribute("Visible"));

          LinkPersistInfo linkInfo = null;

          // A match by item name reuses the existing link. So a command saved twice on the same
          // bar updates one link rather than adding a second.
          foreach (LinkPersistInfo link in bar.LinksPersistInfo)
          {
            if (link.Item.Name == item.Name)
            {
              link.BeginGroup = beginGroup;
              linkInfo = link;
              break;
            }
          }

          if (linkInfo == null)
          {
            linkInfo = new LinkPersistInfo(item, beginGroup, item.Caption, item.ImageIndex);
            bar.LinksPersistInfo.Add(linkInfo);
          }
          linkInfo.UserWidth = width;
          linkInfo.UserCaption = userCaption;
          linkInfo.UserPaintStyle = userPaintStyle;
          linkInfo.Visible = visible;
        } while (!xmlReader.EOF);
      }

    }

    /// <summary>
    /// Applies the Contexts section. For each Context, bars saved as not visible are removed from
    /// that context's ToolsBarsLayout if they are currently visible. Bars saved as visible are left
    /// as they are, so this pass only ever removes bars.
    /// </summary>
    private static void LoadCommandContexts(XmlTextReader xmlReader)
    {
      if (xmlReader.Name != "Contexts")
      {
        throw new ArgumentException(
          "Second subitem of the Root must be 'Contexts'");
      }
      if (!xmlReader.IsEmptyElement)
      {

        do
        {
          if (!xmlReader.Read())
          {
            throw new ArgumentException("Could not read in next expected node");
          }
          if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Contexts")
            return;

          ICommandBarContext context = 
            ServiceManager.Commands.Contexts[xmlReader.GetAttribute("Name")];

          if (!xmlReader.Read())
          {
            throw new ArgumentException("Could not read in next expected node");
          }
          if (!xmlReader.IsEmptyElement)
          {
            do
            {
              if (!xmlReader.Read())
              {
                throw new ArgumentException("Could not read in next expected node");
              }
              if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "ContextToolBars")
                break;
              if (xmlReader.Name != "ToolBar")
                continue;

              // Bars no longer present in the context give -1 and are skipped.
              int num = context.CommandBars.IndexOf(xmlReader.GetAttribute("Name"));
              if (num > -1)
              {
                bool vis = Convert.ToBoolean(xmlReader.GetAttribute("Visible"));
                if (!vis && context.CommandBars[num].Visible)
                  context.ToolsBarsLayout.Remove(context.CommandBars[num]);
              }
            } while (!xmlReader.EOF);
          }
          // Moves from the ContextToolBars end tag, or from an empty ContextToolBars element, onto
          // the Context end tag, so the outer Read then reaches the next Context or the Contexts
          // end tag.
          xmlReader.Read();
        }
        while (!xmlReader.EOF);
      }
    }
    #endregion
  }
  #endregion
}
