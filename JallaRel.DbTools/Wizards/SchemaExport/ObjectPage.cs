using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.App;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Contains ObjectSelectControl.
	/// </summary>
	public class ObjectPage : ScalableControl, IWizardPage
	{
		#region Fields

		private ObjectSelectControl ocSelect;

		private StructureHierarchy structure;
		private IDataConnection currentCn;
		private EventHandler handlerHierarchyRefreshed;
		private NodeEventHandler handlerHierarchyRefreshStarted;
		private AsyncErrorHandler handlerAsyncError;

        public event EventHandler CanContinueChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add 
            { 
                this.handlerCanContinueChanged += value; 
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            { 
                this.handlerCanContinueChanged -= value; 
            }
        }

        private EventHandler handlerCanContinueChanged;

        public event EventHandler ImmediateChanges
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add 
            { 
                this.handlerImmediateChanges += value; 
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            { 
                this.handlerImmediateChanges -= value; 
            }
        }

        private EventHandler handlerImmediateChanges;
        #endregion

        #region Constructor and destructor
        ///<summary>
        /// Initializes a new instance of the <see cref="ObjectPage"></see> class.
        ///</summary>
        public ObjectPage()
		{
			//construction of control - must be used only by design-time
			InitializeComponent();

			//initialize event handlers
			handlerHierarchyRefreshStarted = new NodeEventHandler(structure_StartRefreshed);
			handlerHierarchyRefreshed = new EventHandler(structure_Refreshed);
			handlerAsyncError = new AsyncErrorHandler(structure_AsyncError);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets a caption.
		/// </summary>
		public string Caption
		{
			get { return SR.ObjectPage_Caption; }
		}

		/// <summary>
		/// Gets a description.
		/// </summary>
		public string Description
		{
			get { return SR.ObjectPage_Description; }
		}

		/// <summary>
		/// Gets the help keyword.
		/// </summary>
		public string HelpKeyword
		{
			get { return CommonHelpKeywords.BackupObjectPage; }
		}

		/// <summary>
		/// Gets the flag indicates that user can continue backup.
		/// </summary>
		/// <value><c>true</c> if this instance can continue; otherwise, <c>false</c>.</value>
		public bool CanContinue
		{
			// Continue is allowed only when at least one object is selected and the structure tree
			// is not refreshing.
			get { return ocSelect.SelectedObjectsCount > 0 && structure.IsRefreshing == false; }
		}
		#endregion

		#region IWizardPage Methods
		/// <summary>
		/// Loads the state of the control for wizard.
		/// </summary>
		/// <param name="wizard">Wizard which coll is called.</param>
		public void LoadState(IWizard wizard)
		{
			// The page only works with SchemaExportWizard. Any other wizard is ignored.
			SchemaExportWizard expWizard = wizard as SchemaExportWizard;

			if (expWizard == null)
				return;

			// The tree is rebuilt only when the wizard flags that the connection or database
			// changed. The flag is cleared only after a successful build, so a failure is retried
			// on the next load.
			if (expWizard.UpdateObjectTree)
			{
				//get connection with given name
				foreach (IDataConnection conn in ServiceManager.Connections)
				{
					if (conn.Name == expWizard.ConnectionName)
					{
						currentCn = conn;
						break;
					}
				}

				try
				{
					// Handlers are detached from the old hierarchy so that it does not keep
					// raising CanContinueChanged for this page.
					if (structure != null)
					{
						structure.RefreshStarted -= handlerHierarchyRefreshStarted;
						structure.Refreshed -= handlerHierarchyRefreshed;
						structure.AsyncError -= handlerAsyncError;
					}
					// currentCn keeps its previous value if no connection name matches. If it is
					// still null, the resulting exception is shown to the user.
					structure = new StructureHierarchy(currentCn.ConnectionSupport, expWizard.DatabaseName);
					structure.RefreshStarted += handlerHierarchyRefreshStarted;
					structure.Refreshed += handlerHierarchyRefreshed;
					structure.AsyncError += handlerAsyncError;
					ocSelect.InitializeTree(structure);
					expWizard.UpdateObjectTree = false;
				}
				catch (Exception e)
				{
					ServiceManager.Messages.ShowError(this.Parent, e);
				}
			}
		}

		/// <summary>
		/// Saves the state of the control.
		/// </summary>
		/// <param name="wizard">Wizard which coll is called.</param>
		public void SaveState(IWizard wizard)
		{
			SchemaExportWizard expWizard = wizard as SchemaExportWizard;
			if (expWizard == null)
				return;

			// Raising ImmediateChanges around a synchronous stop lets the host show a waiting
			// state while the refresh is stopped.
			expWizard.WaitAsyncOperation = true;
			OnImmediateChanges(EventArgs.Empty);

			// Stop refresh of object selection edit
			ocSelect.StopRefresh(true);

			expWizard.WaitAsyncOperation = false;
			OnImmediateChanges(EventArgs.Empty);

			ObjectFilter filter;

			// SelectedObjects maps an object type to a SortedList keyed by object name. Each
			// type's name array is replaced, not merged. Types that are no longer selected are
			// dropped from the collection.
			expWizard.ObjectsCollection.Clear();
			foreach (DictionaryEntry de in ocSelect.SelectedObjects)
			{
				SortedList currentList = (SortedList)de.Value;
				string type = (string)de.Key;

				// get collection with given type of objects
				filter = expWizard.ObjectsCollection[type];
				if (filter == null)
				{
					filter = new ObjectFilter();
					filter.ObjectType = type;
					expWizard.ObjectsCollection.Add(filter);
				}

				// add selected objects
				filter.ObjectNames = new string[currentList.Count];
				int index = 0;
				foreach (DictionaryEntry de2 in currentList)
				{
					filter.ObjectNames[index++] = (string)de2.Key;
				}
			}
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Raises the CanContinueChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
            if (this.handlerCanContinueChanged != null)
            {
                this.handlerCanContinueChanged(this, e);
            }
		}

		/// <summary>
		/// Raises the ImmediateChanges event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnImmediateChanges(EventArgs e)
		{
            if (this.handlerImmediateChanges != null)
            {
                this.handlerImmediateChanges(this, e);
            }
		}

		/// <summary>
		/// Inits the component.
		/// </summary>
		private void InitializeComponent()
		{
			this.ocSelect = new JallaRel.DbTools.ObjectSelectControl();
			this.SuspendLayout();

			// 
			// ocSelect
			// 
			this.ocSelect.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
			this.ocSelect.Location = new System.Drawing.Point(8, 8);
			this.ocSelect.Name = "ocSelect";
			this.ocSelect.ShowHeader = false;
			this.ocSelect.Size = new System.Drawing.Size(479, 252);
			this.ocSelect.TabIndex = 0;
			this.ocSelect.UseFullName = false;
			this.ocSelect.SelectedObjectsChanged += new System.EventHandler(this.ocSelect_SelectedObjectsChanged);

			// 
			// ObjectPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ocSelect});
			this.DockPadding.All = 8;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ObjectPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Refresh start, end and error all change IsRefreshing, which CanContinue depends on, so
		/// each one re-raises CanContinueChanged.
		/// </summary>
		private void structure_StartRefreshed(object sender, NodeEventArgs e)
		{
			this.OnCanContinueChanged(EventArgs.Empty);
		}

		private void structure_Refreshed(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void structure_AsyncError(object sender, AsyncExceptionEventArgs args)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void ocSelect_SelectedObjectsChanged(object sender, EventArgs e)
		{
			OnCanContinueChanged(EventArgs.Empty);
		}

		#endregion
	}
}
