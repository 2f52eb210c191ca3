/*
 * Wizard page where the user checks the tables and views to maintain, shown in an
 * ObjectSelectControl fed by a TablesHierarchy built on the wizard's connection. LoadState does
 * its work once per page instance: it builds the hierarchy, triggers the first tree load through
 * the show-all checkbox handler, and then calls the refresh-completed handler itself to apply the
 * starting selection. Refresh events from the hierarchy and Lock/Unlock events from the control
 * toggle the checkbox and raise CanContinueChanged. CanContinue needs at least one selected
 * object, no running refresh and no lock. SaveState stops any refresh and copies the checked
 * objects into the wizard's Nodes list, sorted.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;


namespace JallaRel.DbTools.Wizards.TableMaintenance
{

  public class TableMaintenanceObjectPage: ScalableControl, IWizardPage
  {
    #region Controls
    
    private ObjectSelectControl ocTables;
    private CheckBox chkShowAll;
    
    #endregion
    
    #region Fields
    
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// False until the first ocTables_TreeRefreshed call, which applies the starting selection and
    /// sets it; later calls only restore the tree.
    /// </summary>
    private bool _loadState = false;
    /// <summary>
    /// True from hierarchy creation until the next chkShowAll_CheckedChanged, which then calls
    /// InitializeTree once instead of clearing and refreshing.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// Set while RestoreTree runs, so an ocTables_TreeRefreshed call arriving during it does not
    /// restore again.
    /// </summary>
    private bool _noRefresh = false;
    private TableMaintenanceWizard wizard = null;
    private TablesHierarchy _tablesHierarchy;
    /// <summary>
    /// Handler delegates are kept in fields so LoadState and chkShowAll_CheckedChanged can attach
    /// and later detach the same instances; _started handles Refreshed.
    /// </summary>
    private EventHandler _started;
    private NodeEventHandler _refreshStarted;
    private AsyncErrorHandler _asyncError;
    private EventHandler _changedCheckBox;
    /// <summary>
    /// True between the control's Lock and Unlock events; while true, CanContinue is false.
    /// </summary>
    private bool _locked = false;
    /// <summary>
    /// Set only when the wizard arrives with exactly one node. The first ocTables_TreeRefreshed
    /// consumes it and clears it.
    /// </summary>
    private INode _initialNode;

    #endregion

    #region Constructors

    public TableMaintenanceObjectPage()
    {
      InitializeComponent();
      ApplyResources();
      
      _refreshStarted = new NodeEventHandler(ocTables_TreeRefreshStart);
      _started = new EventHandler(ocTables_TreeRefreshed);
      _asyncError = new AsyncErrorHandler(ocTables_AsyncError);
      _changedCheckBox  = new EventHandler(chkShowAll_CheckedChanged);
      chkShowAll.CheckedChanged += _changedCheckBox;
    }

    #endregion Constuctors

    #region Dispose
    
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    #endregion Dispose

    #region IWizardPage implementation

    public string Caption 
    {
      get 
      {
        return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_ObjectPage_Caption;
      }
    }

    public string Description 
    {
      get 
      {
        return JallaRel.DbTools.MySql.MySqlSR.MaintenanceWizard_ObjectPage_Description;
      }
    }

    /// <summary>
    /// Reads _tablesHierarchy, which LoadState creates, so this must not be queried before
    /// LoadState.
    /// </summary>
    public bool CanContinue 
    {
      get 
      {
        return ocTables.SelectedObjectsCount > 0 && !_tablesHierarchy.IsRefreshing &&
          !_locked;
      }
    }

    public string HelpKeyword 
    {
      get 
      {
        return HelpKeywords.MaintenanceObjectPage;
      }
    }
    
    /// <summary>
    /// Returns at once on later visits because wizard is already set, so the tree and selection
    /// survive moving back and forth. It also returns when the wizard is not a
    /// TableMaintenanceWizard.
    /// </summary>
    public void LoadState(IWizard wizard) 
    {
      if (this.wizard != null)
        return;
      
      this.wizard = wizard as TableMaintenanceWizard;
      if (this.wizard == null) 
        return;

      _loadState = false;
      
      // With zero or several nodes there is no starting node, and ocTables_TreeRefreshed selects
      // the connection's database instead.
      if (this.wizard.Nodes.Count == 1 && this.wizard.Nodes[0] != null)
        _initialNode = (INode)this.wizard.Nodes[0];
      
      // Detaches this page's handlers from any earlier hierarchy so it no longer drives the page.
      if (_tablesHierarchy != null)
      {
        _tablesHierarchy.RefreshStarted -= _refreshStarted;
        _tablesHierarchy.Refreshed -= _started;    
        _tablesHierarchy.AsyncError -= _asyncError;
      }
      
      _tablesHierarchy = new TablesHierarchy(this.wizard.ConnectionSupport);
      _initialized = true;
      // Show-all starts checked unless the connection's schema type is System; in TablesHierarchy,
      // ShowAll true maps to SchemaType.All. The cast throws if ConnectionSupport is not a
      // DataConnectionSupport.
      bool show =  (((DataConnectionSupport)this.wizard.ConnectionSupport).SchemaType != SchemaType.System ? 
        true : false);
      
      // Either branch runs chkShowAll_CheckedChanged exactly once: a different value raises
      // CheckedChanged, while an equal value raises nothing, so the handler is called directly.
      // Because _initialized is true, that call builds the tree with InitializeTree.
      if (show != chkShowAll.Checked)
        chkShowAll.Checked = show;
      else 
        chkShowAll_CheckedChanged(chkShowAll, null);
        
      _tablesHierarchy.RefreshStarted += _refreshStarted;
      _tablesHierarchy.Refreshed += _started;    
      _tablesHierarchy.AsyncError += _asyncError;
      // The tree's first load above is synchronous and raises no Refreshed: finish it here, so the
      // chosen table is checked.
      ocTables_TreeRefreshed(_tablesHierarchy, EventArgs.Empty);
    }
    
    /// <summary>
    /// WaitAsyncOperation is true, with ImmediateChanges raised, for the duration of
    /// StopRefresh(true), and is set false again afterwards. The wizard's Nodes list is then
    /// rebuilt from scratch.
    /// </summary>
    public void SaveState(IWizard wizard) 
    {
      this.wizard.WaitAsyncOperation = true;
      OnImmediateChanges(EventArgs.Empty);
      
      ocTables.StopRefresh(
        true);
      
      this.wizard.WaitAsyncOperation = false;
      OnImmediateChanges(EventArgs.Empty);
      
      this.wizard.Nodes.Clear();
      
      // SelectedObjects maps each key to a SortedList whose values are nodes; the nested loop
      // flattens every group into one list, which is then sorted.
      foreach (DictionaryEntry de in ocTables.SelectedObjects)
      {
        foreach (DictionaryEntry objectEntry in (SortedList)de.Value)
        {
          this.wizard.Nodes.Add((INode)(objectEntry.Value));
        }
      }

      this.wizard.Nodes.Sort();
    }
    
    public void LoadFromXml(System.Xml.XmlTextReader reader) 
    {}

    public void SaveToXml(System.Xml.XmlTextWriter writer) 
    {}

    public event EventHandler CanContinueChanged;
    
    public event EventHandler ImmediateChanges;
    
    #region OnEvents

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (CanContinueChanged != null)
      {
        CanContinueChanged(this, e);
      }
    }
    
    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (ImmediateChanges != null)
      {
        ImmediateChanges(this, e);
      }
    }

    #endregion OnEvents
        
    #endregion

    #region Controls events

    /// <summary>
    /// Stores the tree first so ocTables_TreeRefreshed can restore it after the refresh. If a
    /// refresh is running, the toggle is undone with the handler detached, so the reversal does not
    /// re-enter this method. Otherwise the first call after LoadState builds the tree, and later
    /// calls clear the control's objects and start a refresh with a null node. Errors are shown and
    /// traced, and the wait indicator is stopped in every case.
    /// </summary>
    private void chkShowAll_CheckedChanged(object sender, EventArgs e)
    {
      ocTables.StoreTree();
      
      if (_tablesHierarchy.IsRefreshing)
      {
        chkShowAll.CheckedChanged -= _changedCheckBox;
        chkShowAll.Checked = !chkShowAll.Checked;   // Restaura el estado
        chkShowAll.CheckedChanged += _changedCheckBox;
        return;
      }
      
      ServiceManager.Wait.Start();
      
      try
      {
        _tablesHierarchy.ShowAll = chkShowAll.Checked;

        if (_initialized)  // Only the first time, Initializes the ObjectSelectControl.
        {
          ocTables.InitializeTree(_tablesHierarchy);
          _initialized = false;
        }
        else
        {
          ocTables.ClearObjects();
          _tablesHierarchy.StartRefresh(null);
        }
      }
      catch(Exception ex)
      {
        ServiceManager.Messages.ShowError(Parent, ex);
        Tracer.WriteException(ex);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }


    private void ocTables_SelectedObjectsChanged(object sender, EventArgs e)
    {
      OnCanContinueChanged(EventArgs.Empty);
    }
    
    /// <summary>
    /// Disables show-all so it cannot be toggled mid-refresh, and raises CanContinueChanged so the
    /// wizard rechecks CanContinue, which is false while IsRefreshing.
    /// </summary>
    private void ocTables_TreeRefreshStart(object sender, NodeEventArgs e)
    {
      OnCanContinueChanged(EventArgs.Empty);
      chkShowAll.Enabled = false;
    }

    /// <summary>
    /// Only the first call chooses a selection. A MySqlDatabaseNode start node gives its object's
    /// string as the selection to restore; any other start node is checked directly; with no start
    /// node, the connection's current database is used. wizard.Nodes is emptied only when a start
    /// node existed. Every call restores the stored tree, with an empty selection after the first
    /// call, and re-enables show-all.
    /// </summary>
    private void ocTables_TreeRefreshed(object sender, EventArgs e)
    {
      string selection = string.Empty;
      
      if (!_loadState)
      {
        _loadState = true;
        
        if (_initialNode != null)
        {
          if (_initialNode is MySqlDatabaseNode)
            selection = _initialNode.NodeObject.ToString();
          else ocTables.CheckNode(_initialNode);
         
          wizard.Nodes.Clear();
          _initialNode = null;
        }
        else selection = _tablesHierarchy.ConnectionSupport.Database;
      }
      
      if (!_noRefresh)
      {
        _noRefresh = true;
        
        try
        {
          ocTables.RestoreTree(selection);
        }
        finally {
          _noRefresh = false;
        }
      }
      
      OnCanContinueChanged(EventArgs.Empty);
      chkShowAll.Enabled = true;
    }

    /// <summary>
    /// A failed refresh re-enables show-all and raises CanContinueChanged so the wizard rechecks
    /// CanContinue.
    /// </summary>
    private void ocTables_AsyncError(object sender, AsyncExceptionEventArgs e)
    {
      OnCanContinueChanged(EventArgs.Empty);
      chkShowAll.Enabled = true;
    }
        
    /// <summary>
    /// While locked, both show-all and continuing are blocked; ocTables_Unlock reverses both.
    /// </summary>
    private void ocTables_Lock(object sender, EventArgs e)
    {
      chkShowAll.Enabled = false;
      _locked = true;
      OnCanContinueChanged(EventArgs.Empty);
    }

    private void ocTables_Unlock(object sender, EventArgs e)
    {
      chkShowAll.Enabled = true;
      _locked = false;
      OnCanContinueChanged(EventArgs.Empty);
    }    
    
    #endregion

    #region Local methods

    #region InitializeComponent

    /// <summary>
    /// The control's Lock, Unlock and SelectedObjectsChanged events are wired here. The show-all
    /// handler is wired in the constructor through _changedCheckBox, so that
    /// chkShowAll_CheckedChanged can detach the same delegate.
    /// </summary>
    private void InitializeComponent()
    {
      this.ocTables = new ObjectSelectControl();
      this.chkShowAll = new CheckBox();
      this.SuspendLayout();
      //
      // ocTables
      //
      this.ocTables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.ocTables.Location = new Point(8, 8);
      this.ocTables.Name = "ocTables";
      this.ocTables.ShowHeader = false;
      this.ocTables.Size = new Size(484, 228);
      this.ocTables.TabIndex = 0;
      this.ocTables.UseFullName = true;
      this.ocTables.Lock += new EventHandler(ocTables_Lock);
      this.ocTables.Unlock += new EventHandler(ocTables_Unlock);
      this.ocTables.SelectedObjectsChanged += new EventHandler(ocTables_SelectedObjectsChanged);
      //
      // chkShowAll
      //
      this.chkShowAll.FlatStyle = FlatStyle.System;
      this.chkShowAll.Location = new Point(8, 244);
      this.chkShowAll.Name = "chkShowAll";
      this.chkShowAll.Size = new Size(206, 16);
      this.chkShowAll.FlatStyle = FlatStyle.System;
      this.chkShowAll.TabIndex = 1;
      this.Controls.AddRange(new Control[]{this.ocTables, this.chkShowAll});
      this.Location = new Point(0, 72);
      this.Name = "MaintenanceObjectPage";
      this.Size = new Size(500, 270);
      this.ResumeLayout(false);
    }
    
    #endregion InitializeComponent

    #region ApplyResources

    private void ApplyResources()
    {
      chkShowAll.Text = MySql.MySqlWizardsRes.TableMaintenanceObjectPage_chkShowAllText;
    }
    
    #endregion ApplyResources
    
    #endregion
  }
}
