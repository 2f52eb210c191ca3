/*
 * Lets the user choose the tables whose data the export wizard writes, through an
 * ObjectSelectControl showing a DataHierarchy. LoadState rebuilds the hierarchy when the wizard's
 * UpdateTableTree flag is set, which ConnectionPage sets after a connection or database change.
 * Otherwise it reapplies the saved selection once the tree has refreshed. CanContinue is computed
 * on each read, and every refresh or selection event raises CanContinueChanged so the wizard reads
 * it again. SaveState stops any pending refresh, then stores the chosen names in the wizard's
 * Table Data filter.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
  public class DataPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
  {
    #region Componentes
    // --------------------------------------------------------
    private ObjectSelectControl ocSelect;
    //---------------------------------------------------------------------
    #endregion

    #region Eventos
    public event EventHandler CanContinueChanged;
    public event EventHandler ImmediateChanges;
    //-------------------------------------------------------------------
    #endregion

    private DataHierarchy hierarchy;
    /// <summary>
    /// True once the current hierarchy has finished refreshing; it is reset when a new hierarchy is
    /// built and is required before revisits restore the selection.
    /// </summary>
    private bool refreshed = false;
    private IDataConnection connection;
    private SchemaExportWizard exportWizard;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Handlers are kept in fields so the same instances can be detached from an old hierarchy
    /// before a new one is created.
    /// </summary>
    private NodeEventHandler hierarchyRefreshStarted;
    private EventHandler hierarchyRefreshed;
    private AsyncErrorHandler refreshError;

    /// <summary>
    /// Sinaliza se o dataset esta atualizando
    /// </summary>
    private bool updating = false;

    public DataPage()
    {
      InitializeComponent();
      hierarchyRefreshStarted = new NodeEventHandler(hierarchy_RefreshStarted);
      hierarchyRefreshed = new EventHandler(hierarchy_Refreshed);
      refreshError = new AsyncErrorHandler(hierarchy_RefreshError);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ocSelect.StopRefresh(false);
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region IWizardPage Members

    public string Caption
    {
      get { return SR.DataPage_Caption; }
    }

    public string Description
    {
      get { return SR.DataPage_Description; }
    }

    public string HelpKeyword
    {
      get { return CommonHelpKeywords.BackupDataPage; }
    }

    public bool CanContinue
    {
      // False while a selection is being restored, before any hierarchy exists, while it
      // refreshes, or when nothing is selected.
      get { return !updating && null != hierarchy && !hierarchy.IsRefreshing && ocSelect.SelectedObjectsCount > 0; }
    }

    public void LoadState(IWizard wizard)
    {
      SchemaExportWizard expWizard = wizard as SchemaExportWizard;
      this.exportWizard = expWizard;
      // Non-export wizards leave this page inert.
      if (expWizard == null)
        return;
      if (expWizard.UpdateTableTree)
      {
        refreshed = false;
        // InitDataPage makes RestoreSelection apply the wizard's filter after the new tree's first
        // refresh.
        expWizard.InitDataPage = true;
        expWizard.UpdateTableTree = false;
        foreach (IDataConnection conn in ServiceManager.Connections)
        {
          if (conn.Name == expWizard.ConnectionName)
          {
            connection = conn;
            break;
          }
        }
        try
        {
          //Caso ele esteja atualizando antes de trocar a conexao esse EventHandle não deve ser executado
          if (null != hierarchy)
          {
            hierarchy.RefreshStarted -= hierarchyRefreshStarted;
            hierarchy.Refreshed -= hierarchyRefreshed;
            hierarchy.AsyncError -= refreshError;
          }
          hierarchy = expWizard.CreateDataHierarchy(connection.ConnectionSupport, expWizard.DatabaseName);
          hierarchy.RefreshStarted += hierarchyRefreshStarted;
          hierarchy.Refreshed += hierarchyRefreshed;
          hierarchy.AsyncError += refreshError;
          // Completion is reported through Refreshed, whose handler restores the selection.
          ocSelect.InitializeTree(hierarchy);
          expWizard.UpdateTableTree = false;
        }
        catch (Exception ex)
        {
          // Errors are shown as a message and not rethrown.
          ServiceManager.Messages.ShowError(this.Parent, ex);
        }
      }
      else if (this.refreshed)
        RestoreSelection();
    }

    public void SaveState(IWizard wizard)
    {
      SchemaExportWizard expWizard = wizard as SchemaExportWizard;
      if (expWizard == null)
        return;
      //----------------------------------------------
      expWizard.WaitAsyncOperation = true;
      this.OnImmediateChanges(EventArgs.Empty);
      ocSelect.StopRefresh(true);
      expWizard.WaitAsyncOperation = false;
      this.OnImmediateChanges(EventArgs.Empty);
      //----------------------------------------------
      ObjectFilter filter;
      SortedList list;
      int count;
      foreach (DictionaryEntry entry in ocSelect.SelectedObjects)
      {
        list = (SortedList)entry.Value;
        // The single Table Data filter is created on first use. Its ObjectNames is replaced with
        // this entry's keys in the SortedList's key order, so Orders and Customers give Customers,
        // Orders.
        filter = expWizard.ObjectsCollection["Table Data"];
        if (filter == null)
        {
          filter = new ObjectFilter();
          filter.ObjectType = "Table Data";
          expWizard.ObjectsCollection.Add(filter);
        }

        filter.ObjectNames = new string[list.Count];
        count = 0;
        foreach (DictionaryEntry entry2 in list)
          filter.ObjectNames[count++] = (string)entry2.Key;
      }
      // An unmodified selection keeps InitDataPage set, so the selection is reapplied from the
      // wizard's filter next time.
      expWizard.InitDataPage = !ocSelect.Modified;
    }

    public void LoadFromXml(XmlTextReader reader)
    {
    }

    public void SaveToXml(XmlTextWriter writer)
    {
    }
    #endregion

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
        CanContinueChanged(this, e);
    }

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (ImmediateChanges != null)
        ImmediateChanges(this, e);
    }

    /// <summary>
    /// Runs once per InitDataPage request. It selects the root objects named in the wizard's Table
    /// filter, holding CanContinue false meanwhile, then raises one CanContinueChanged.
    /// </summary>
    private void RestoreSelection()
    {
      if (exportWizard.InitDataPage)
      {
        updating = true;
        exportWizard.InitDataPage = false;

        ObjectFilter filter = exportWizard.ObjectsCollection["Table"];
        if (filter != null)
          ocSelect.SelectRootObjects(filter.ObjectNames);

        updating = false;
        OnCanContinueChanged(EventArgs.Empty);
      }
    }

    private void InitializeComponent()
    {
      this.ocSelect = new ObjectSelectControl();
      this.SuspendLayout();
      // 
      // ocSelect
      // 
      this.ocSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.ocSelect.Location = new System.Drawing.Point(8, 8);
      this.ocSelect.Name = "ocSelect";
      this.ocSelect.ShowHeader = false;
      this.ocSelect.Size = new System.Drawing.Size(479, 252);
      this.ocSelect.TabIndex = 0;
      this.ocSelect.UseFullName = false;
      this.ocSelect.SelectedObjectsChanged += new System.EventHandler(this.ocSelect_SelectedObjectChanged);
      // 
      // TablePage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.ocSelect});
      this.DockPadding.All = 8;
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "TablePage";
      this.Size = new System.Drawing.Size(495, 268);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Refresh start, refresh error and selection changes all change what CanContinue returns, so
    /// each just raises CanContinueChanged.
    /// </summary>
    private void hierarchy_RefreshStarted(object sender, NodeEventArgs e)
    {
      OnCanContinueChanged(EventArgs.Empty);
    }

    private void hierarchy_Refreshed(object sender, EventArgs e)
    {
      this.OnCanContinueChanged(EventArgs.Empty);
      // Set before RestoreSelection so later LoadState calls can restore directly.
      this.refreshed = true;
      this.RestoreSelection();
    }

    private void hierarchy_RefreshError(object sender, AsyncExceptionEventArgs e)
    {
      OnCanContinueChanged(EventArgs.Empty);
    }

    private void ocSelect_SelectedObjectChanged(object sender, EventArgs e)
    {
      OnCanContinueChanged(EventArgs.Empty);
    }
  }
}
