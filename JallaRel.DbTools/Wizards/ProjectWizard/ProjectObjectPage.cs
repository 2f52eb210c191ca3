/*
 * Provides the project wizard page where the user picks database objects for the new project. When
 * the wizard sets UpdateObjectTree, LoadState builds a StructureHierarchy from the wizard's import
 * connection and database and moves the page's three event handlers from the old hierarchy to it.
 * It then hands the new hierarchy to the ObjectSelectControl. Refresh start and stop, async errors
 * and selection changes all raise CanContinueChanged, because CanContinue depends on the selection
 * count and on whether a refresh is running. SaveState stops any refresh and then rebuilds the
 * wizard's ObjectsCollection from the selection, grouped by object type.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Xml;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	public class ProjectObjectPage : ScalableControl, IWizardPage
	{

		#region Designer Generated Code
		private ObjectSelectControl ocSelect;
		private StructureHierarchy hierarchy;

		#endregion

		#region Events

		public event System.EventHandler CanContinueChanged;
		public event System.EventHandler ImmediateChanges;

		#endregion

		#region Fields

		/// <summary>
		/// Taken from the wizard's ImportConnection in LoadState; its ConnectionSupport feeds the
		/// hierarchy.
		/// </summary>
		private IDataConnection connection = null;
		/// <summary>
		/// Delegates are kept in fields so that the same instances can be detached from an old
		/// hierarchy.
		/// </summary>
		private EventHandler refreshedHandler;
		private NodeEventHandler refreshStartedHandler;
		private AsyncErrorHandler asyncErrorHandler;

		#endregion	

		#region Constructors

		public ProjectObjectPage()
		{
			InitializeComponent();

			refreshStartedHandler = new NodeEventHandler(OnRefreshStarted);
			refreshedHandler = new EventHandler(OnRefreshStopped);
			asyncErrorHandler = new AsyncErrorHandler(OnAsyncError);			
		}
		#endregion

		#region IMenuItems implementation

		public string Caption 
		{
			get 
			{
				return SR.ProjectWizard_ObjectPage_Caption;
			}
		}

		public string Description 
		{
			get 
			{
				return SR.ProjectWizard_ObjectPage_Description;
			}
		}

		public string HelpKeyword
		{
			get 
			{
				return CommonHelpKeywords.ProjectObjectsPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				// Both must hold: at least one object is selected and no hierarchy refresh is in
				// progress.
				return ocSelect.SelectedObjectsCount > 0 && !hierarchy.IsRefreshing;
			}			
		}

		public void LoadState(IWizard wizard)
		{			
			ProjectWizard pWizard = (ProjectWizard)wizard;

			// The flag is cleared only after a successful rebuild, so after an exception the next
			// LoadState tries again.
			if (pWizard.UpdateObjectTree) 
			{			
				connection = pWizard.ImportConnection;

				try
				{
					if (hierarchy != null) 
					{
						// Detaching first stops a replaced hierarchy from raising this page's
						// events.
						hierarchy.RefreshStarted -= refreshStartedHandler;
						hierarchy.Refreshed -= refreshedHandler;
						hierarchy.AsyncError -= asyncErrorHandler;
					}

					hierarchy = new StructureHierarchy(connection.ConnectionSupport, pWizard.ImportDatabase);
					hierarchy.RefreshStarted += refreshStartedHandler;
					hierarchy.Refreshed += refreshedHandler;
					hierarchy.AsyncError += asyncErrorHandler;
					ocSelect.InitializeTree(hierarchy);			
					pWizard.UpdateObjectTree = false;
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this.Parent, ex);
				}
			}
		}

		public void SaveState(IWizard wizard)
		{
			ProjectWizard projectWizard = (ProjectWizard)wizard;

			// Raising ImmediateChanges before and after StopRefresh(true) lets listeners see
			// WaitAsyncOperation go true while the refresh stops, and then go false.
			projectWizard.WaitAsyncOperation = true;
			OnImmediateChanges(EventArgs.Empty);
			ocSelect.StopRefresh(true);
			projectWizard.WaitAsyncOperation = false;
			OnImmediateChanges(EventArgs.Empty);

			// Types that are no longer selected are dropped from the collection.
			projectWizard.ObjectsCollection.Clear();
			foreach (DictionaryEntry item in ocSelect.SelectedObjects) 
			{
				// Each entry's key is an object type and its value a SortedList keyed by object
				// name.
				SortedList selected = (SortedList)item.Value;
				ObjectFilter filter = projectWizard.ObjectsCollection[(string)item.Key];
				if (filter == null) 
				{
					filter = new ObjectFilter();
					filter.ObjectType = (string)item.Key;
					projectWizard.ObjectsCollection.Add(filter);
				}

				// The array is sized to the selection and filled in SortedList key order, so
				// selected names B and A are stored as ["A", "B"].
				filter.ObjectNames = new string[selected.Count];
				int nameCounter = 0;

				foreach (DictionaryEntry key in selected)
					filter.ObjectNames[nameCounter++] = (string)key.Key;
			}			
		}

		public void LoadFromXml(XmlTextReader reader)
		{

		}

		public void SaveToXml(XmlTextWriter writer)
		{

		}
		#endregion

		#region Methods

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

		#endregion

		#region Designer generated code
		void InitializeComponent()
		{
			this.ocSelect = new JallaRel.DbTools.ObjectSelectControl();
			this.SuspendLayout();
			// 
			// ocSelect
			// 
			this.ocSelect.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
									 | System.Windows.Forms.AnchorStyles.Left) 
									 | System.Windows.Forms.AnchorStyles.Right;
			this.ocSelect.Location = new System.Drawing.Point(8, 8);
			this.ocSelect.Name = "ocSelect";
			this.ocSelect.ShowHeader = false;
			this.ocSelect.Size = new System.Drawing.Size(479, 252);
			this.ocSelect.TabIndex = 0;
			this.ocSelect.UseFullName = false;
			this.ocSelect.SelectedObjectsChanged+= new System.EventHandler(OnSelectedObjectsChanged);
			// 
			// ProjectObjectPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.ocSelect});
			this.DockPadding.All = 8;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProjectObjectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Refresh events can change IsRefreshing, which CanContinue reads.
		/// </summary>
		private void OnRefreshStarted(object sender, NodeEventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void OnRefreshStopped(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Listeners are also notified when the asynchronous refresh fails.
		/// </summary>
		private void OnAsyncError(object sender, AsyncExceptionEventArgs e)
		{				
			OnCanContinueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// A change in the selection can move SelectedObjectsCount to or from zero and so change
		/// CanContinue.
		/// </summary>
		private void OnSelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}
		#endregion
	}
}
