/*
 * Wizard page where the user picks the database objects to script as DDL. LoadState builds an
 * ObjectsHierarchy over the wizard's connection only while the selection control is empty, sets
 * chkShowAll to the required schema scope and lets CheckedChangedHandler load the tree;
 * RefreshFinishedHandler then checks a single preselected node or restores the stored tree state.
 * Refresh start, end and error, as well as lock, unlock and selection changes, all raise
 * CanContinueChanged. SaveState flattens the checked objects into the wizard's sorted node list
 * together with the chosen schema scope.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Security;

#endregion Using directives

namespace JallaRel.DbTools.Wizards.Ddl
{
	public class DdlObjectPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
	{
		#region Constructors/Destructors

		public DdlObjectPage()
		{
			InitializeComponent();
			InitializeResources();

			// The handlers are kept in fields so the same delegate instances can be detached
			// later: from the old hierarchy in LoadState, and around the checkbox revert in
			// CheckedChangedHandler.
			checkedChanged = new EventHandler(CheckedChangedHandler);
			chkShowAll.CheckedChanged += checkedChanged;

			startRefreshHandler = new NodeEventHandler(StartRefreshHandler);
			refreshFinished = new EventHandler(RefreshFinishedHandler);
			asyncError = new AsyncErrorHandler(AsyncErrorHandler);
		}

		protected override void Dispose(bool disposing)
		{
		  if (disposing)
		  {
			objSelect.StopRefresh(false);

			if (components != null)
			{
			  components.Dispose();
			}
		  }
		  base.Dispose(disposing);
		}

		#endregion Constructors/Destructors

		#region Events

		// CanContinueChanged
		public new event EventHandler CanContinueChanged;

		// Raises the CanContinueChanged event.
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
			{
				CanContinueChanged(this, e);
			}
		}

		// ImmediateChanges
		public event EventHandler ImmediateChanges;

		// Raises the ImmediateChanges event.
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
			{
				ImmediateChanges(this, e);
			}
		}

		#endregion Events

		#region IWizardPage implementation

		public string Caption
		{
			get
			{
				return SR.DdlObjectPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.DdlObjectPage_Description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.DdlObjectPage;
			}
		}

		/// <summary>
		/// Set while objSelect reports Lock and cleared on Unlock; while it is set, the page cannot
		/// continue.
		/// </summary>
		private bool hasChecked = false;

		public bool CanContinue
		{
			get
			{
                // Example: with no preselected node, three selected objects and no refresh
                // running, this gives true. A preselected single node allows continuing with
                // nothing selected, as long as no lock or tree restore is in progress.
                return 
					!hasChecked && 
					!inRestoreCheck && 
					(singleNode != null ||
						(objSelect.SelectedObjectsCount > 0 && !objHierarchy.IsRefreshing));
			}
		}

		#endregion IWizardPage implementation

		#region IWizardPage methods implementation

		public void LoadState(IWizard wizard)
		{
			rootDone = false;

			isInitializingChecked = false;

			DdlWizard ddlWizard = wizard as DdlWizard;

			// store wizard reference for later use
			this.wizard = wizard;

			if (ddlWizard == null)
			{
				return;
			}

			// Setup runs only while the selection control has no nodes, so coming back to this
			// page keeps the existing tree and its checked objects.
			if (!objSelect.HasNodes)
			{
				// prepara ambiente de geracao de scripts DDL
				if (ddlWizard.Nodes.Count == 1 && ddlWizard.Nodes[0] != null)
				{
					singleNode = (INode)ddlWizard.Nodes[0];
				}

				if (objHierarchy != null)
				{
					objHierarchy.RefreshStarted -= startRefreshHandler;
					objHierarchy.Refreshed -= refreshFinished;
					objHierarchy.AsyncError -= asyncError;
				}

				bool isSecurity = singleNode != null && 
					singleNode.ParentHierarchy is SecurityHierarchy;

				bool allowSelectSchema = true;
				
				if (ddlWizard.SchemaType == SchemaType.CurrentSchema)
				{
					allowSelectSchema = false;

					// Example: with CurrentSchema requested, an object owned by HR on a connection
					// whose database is SALES gives true, while one owned by SALES gives false.
					if(singleNode is DbObjectNode)
					{
						IDbObject dbObject = singleNode.NodeObject as IDbObject;

						// A single object owned by another schema, or by none (a database, which
						// the current schema's tree never shows, also on a connection without a
						// database), still needs the other schemas shown, or it could not be
						// found in the tree.
						allowSelectSchema = 
							(ddlWizard.ConnectionSupport.Database != dbObject.Owner || dbObject.Owner.Length == 0);
					}
				}

                objHierarchy = new ObjectsHierarchy(
					ddlWizard.ConnectionSupport, isSecurity);
                
				isInitializingChecked = true;
				
				// Setting Checked to its current value raises no CheckedChanged, so the handler is
				// called directly when the box already matches or in security mode; otherwise the
				// assignment raises the event. isInitializingChecked makes the handler build the
				// tree rather than refresh it.
				if (isSecurity || (allowSelectSchema == chkShowAll.Checked))
				{
					CheckedChangedHandler(chkShowAll, null);
				}
				else
				{
					chkShowAll.Checked = allowSelectSchema;
				}

                chkShowAll.Visible = !isSecurity;

				objHierarchy.RefreshStarted += startRefreshHandler;
				objHierarchy.Refreshed += refreshFinished;
				objHierarchy.AsyncError += asyncError;
				// The tree's first load above is synchronous and raises no Refreshed: finish it here.
				RefreshFinishedHandler(objHierarchy, EventArgs.Empty);
			}

			OnCanContinueChanged(EventArgs.Empty);
		}

		public void SaveState(IWizard wizard)
		{
			DdlWizard ddlWizard = wizard as DdlWizard;

			// Returns without changes for any other wizard type, or while a preselected node is
			// still pending.
			if (ddlWizard == null || singleNode != null)
			{
				return;
			}

			// WaitAsyncOperation is set and announced through ImmediateChanges around
			// StopRefresh(true), then cleared and announced again.
			ddlWizard.WaitAsyncOperation = true;
			OnImmediateChanges(EventArgs.Empty);

			objSelect.StopRefresh(true);

			ddlWizard.WaitAsyncOperation = false;
			OnImmediateChanges(EventArgs.Empty);

			// The wizard's list is rebuilt from SelectedObjects, where each entry holds a
			// SortedList of nodes; lists of 2 and 3 nodes give 5 nodes, which are then sorted.
			ddlWizard.Nodes.Clear();

			SortedList dbList;

			foreach (DictionaryEntry item in objSelect.SelectedObjects)
			{
				dbList = item.Value as SortedList;
				
				foreach (DictionaryEntry obj in dbList)
				{

					ddlWizard.Nodes.Add(obj.Value as INode);
				}
			}

			ddlWizard.Nodes.Sort();

			ddlWizard.SchemaType = this.SchemaType;
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		#endregion IWizardPage methods implementation

		#region Private members

		private ObjectSelectControl objSelect;
		private CheckBox chkShowAll;

		private System.ComponentModel.Container components = null;

		private EventHandler checkedChanged;

		private ObjectsHierarchy objHierarchy;

		private NodeEventHandler startRefreshHandler;
		private EventHandler refreshFinished;
        private AsyncErrorHandler asyncError;

		/// <summary>
		/// Makes the next CheckedChangedHandler call build the tree with InitializeTree instead of
		/// clearing and refreshing it.
		/// </summary>
		private bool isInitializingChecked = false;
		private bool rootDone = false;
		private INode singleNode = null;
		private IWizard wizard = null;
		/// <summary>
		/// True while RestoreTree runs; it blocks nested restores and keeps CanContinue false.
		/// </summary>
		private bool inRestoreCheck = false;

        /// <summary>
		/// Async process has thrown and exception
		/// </summary>
		private void AsyncErrorHandler(object sender, AsyncExceptionEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = true;
		}

		/// <summary>
		/// Restore tree if it was no previous call (singleNode checked).
		/// Usually it is a first time call.
		/// Changes visible in can continue.
		/// </summary>
		private void RefreshFinishedHandler(object sender, EventArgs e)
		{
			// Stays empty unless this is the first call after LoadState without a preselected
			// node; in that case the connection's database is passed to RestoreTree.
			string defaultNode = string.Empty;

			if (!rootDone)
			{
				rootDone = true;
				if (singleNode != null)
				{
					if (!objSelect.CheckNode(singleNode))
					{
						// if node is not found, clears for eventual refresh start.
						if (wizard is DdlWizard)
						{
							(wizard as DdlWizard).Nodes.Clear();
						}
					}

					// invalidate flag just at first time.
					singleNode = null;
				}
				else
				{
					defaultNode = objHierarchy.ConnectionSupport.Database;
				}
			}

			// This async event can fire nested new calls. Avoid access violation.
			if (!inRestoreCheck)
			{
				try
				{
					inRestoreCheck = true;
					objSelect.RestoreTree(defaultNode);
				}
				finally
				{
					inRestoreCheck = false;
				}
			}

			OnCanContinueChanged(EventArgs.Empty);
            
			chkShowAll.Enabled = true;
		}

		/// <summary>
		/// The checkbox is disabled so the schema scope cannot be switched while the hierarchy
		/// refreshes; RefreshFinishedHandler and AsyncErrorHandler enable it again.
		/// </summary>
		private void StartRefreshHandler(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
			chkShowAll.Enabled = false;
		}
        
		private void objSelect_SelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

        private void objSelect_Lock(object sender, EventArgs e)
        {
            chkShowAll.Enabled = false;
            hasChecked = true;
            OnCanContinueChanged(EventArgs.Empty);
        }

        private void objSelect_Unlock(object sender, EventArgs e)
        {
            chkShowAll.Enabled = true;
            hasChecked = false;
            OnCanContinueChanged(EventArgs.Empty);
        }

		private void CheckedChangedHandler(object sender, EventArgs e)
		{
            // The tree state is stored first so RestoreTree can reapply it after the hierarchy
            // reloads.
            objSelect.StoreTree();
            
				/* Nested CheckChanged event fired. Ignore last event and 
				 * wait until objHierarchy.IsRefreshing changes. */
			if (objHierarchy.IsRefreshing)
			{
				// A refresh is already running, so the checkbox is flipped back with the handler
				// detached, which keeps the revert from re-entering this method.
				chkShowAll.CheckedChanged -= checkedChanged;
				chkShowAll.Checked = ! chkShowAll.Checked;
				chkShowAll.CheckedChanged += checkedChanged;
			}
			else
			{
				ServiceManager.Wait.Start();
				try
				{
					objHierarchy.SchemaType = this.SchemaType;

					if (isInitializingChecked)
					{
						// usada na primeira vez
						objSelect.InitializeTree(objHierarchy);
						isInitializingChecked = false;
					}
					else
					{
						objSelect.ClearObjects();
						objSelect.SelectFirstNode();

						objHierarchy.ClearHierarchy();
						objHierarchy.StartRefresh(null);
					}
				}
				catch (Exception e1)
				{
					ServiceManager.HandleException(this, e1);
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
		}

		private void InitializeComponent()
		{
			this.objSelect = new JallaRel.DbTools.ObjectSelectControl();
			this.chkShowAll = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// objSelect
			// 
			this.objSelect.Location = new System.Drawing.Point(8, 8);
			this.objSelect.Name = "objSelect";

			this.objSelect.ShowHeader = false;
			this.objSelect.Size = new System.Drawing.Size(479, 228);
			this.objSelect.TabIndex = 0;

			this.objSelect.UseFullName = true;

            this.objSelect.Lock += new System.EventHandler(this.objSelect_Lock);
            this.objSelect.Unlock += new System.EventHandler(this.objSelect_Unlock);
            this.objSelect.SelectedObjectsChanged +=
				new EventHandler(this.objSelect_SelectedObjectsChanged);
			// 
			// chkShowAll
			// 
			this.chkShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowAll.Location = new System.Drawing.Point(8, 244);
			this.chkShowAll.Name = "chkShowAll";
			this.chkShowAll.Size = new System.Drawing.Size(206, 16);
			this.chkShowAll.TabIndex = 1;
			this.Controls.AddRange(
				new System.Windows.Forms.Control[] { this.objSelect, this.chkShowAll});
			
			this.DockPadding.All = 8;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "DdlObjectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}

		private void InitializeResources()
		{
			this.chkShowAll.Text = 
				WizardsRes.DdlObjectPage_chkShowAllText;
		}

		// Secondary schema
		private SchemaType SchemaType
		{
			get
			{
				// Unchecked gives CurrentSchema; checked gives AllSchemata if the connection
				// supports it and SecondarySchema otherwise. The stored wizard must be a
				// DdlWizard.
				SchemaType supportedType = (wizard as DdlWizard).ConnectionSupport.SchemaType;

				if (!chkShowAll.Checked)
				{
					return SchemaType.CurrentSchema;
				}
				else
				{
					if (supportedType == SchemaType.AllSchemata)
					{
						return SchemaType.AllSchemata;
					}

					return SchemaType.SecondarySchema;
				}
			}
		}

		#endregion Private members
	}
}
