/*
 * Drives a MySQL table maintenance wizard: it creates its pages one at a time, keeps the options
 * they edit, and finally builds and runs one ANALYZE, OPTIMIZE, CHECK or REPAIR TABLE statement
 * over the selected nodes. GetNextPage and GetPrevPage first have the current page save its state,
 * then move cursorIndex through the pages list, and the returned page loads its state back from
 * the wizard. New pages come in a fixed order: the mode page, then the object page, then a check
 * or repair page chosen by Operation. Changing Operation sets a flag that makes ReinitializePages
 * drop the pages after the current one, so the next page is rebuilt for the new operation.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
	/// <summary>
	/// Summary description for MaintenanceWizard.
	/// </summary>
	internal class TableMaintenanceWizard : IWizard
	{
		/// <summary>
		/// Pages built so far, in visit order; cursorIndex marks the one on screen and starts at
		/// -1, before the first GetNextPage call.
		/// </summary>
		ArrayList pages = new ArrayList();
		IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Set when Operation changes or through ChangeSequence, and cleared by ReinitializePages
		/// when it trims the page list on the next move.
		/// </summary>
		bool needReinitialize = false;
		int cursorIndex = -1;
		bool waitAsync = false;
		private WizardProgressEventHandler progressHandler;

		public event WizardProgressEventHandler Progress
		{
			add	{	progressHandler+=value;	}
			remove	{	progressHandler-=value;	}
		}
		
		/// <summary>
		/// The CheckMode determines that level of assurance to have that the check is making valid, based the the CheckMode.
		/// </summary>
		public CheckMode CheckMode
		{
			get
			{
				return checkMode;
			}
			set
			{
				checkMode = value;
			}
		}

		/// <summary>
		/// The CheckCriteria specifies the conditions that will be used to determine whether the table will be checked.
		/// </summary>
		public CheckCriteria CheckCriteria
		{
			get
			{
				return checkCriteria;
			}
			set
			{
				checkCriteria = value;
			}
		}

		/// <summary>
		/// Specifies the Quick Repair
		/// </summary>
		public bool RepairQuick
		{
			get
			{
				return quick;
			}
			set
			{
				quick = value;
			}
		}

		/// <summary>
		/// Specifies the Extended Repair
		/// </summary>
		public bool RepairExtended
		{
			get
			{
				return extended;
			}
			set
			{
				extended = value;
			}
		}

		/// <summary>
		/// Specifies the UseFrm
		/// </summary>
		public bool RepairUseFrm
		{
			get
			{
				return useFrm;
			}
			set
			{
				useFrm = value;
			}
		}



		#region IWizard Members

		public void Dispose()
		{
			for (int i = 0; i < this.pages.Count; i++)
			{
				((UserControl)pages[i]).Dispose();
			}
			pages.Clear();
		}

		public string Caption
		{
			get
			{
				// Reads the connection's name, so it needs connectionSupport, which the
				// constructor sets.
				return Name + " - " + "[" + this.connectionSupport.DataConnection.Name + "]";
			}
		}

		public string Name
		{
			get
			{
				return MySqlSR.MaintenanceWizard_Name;
			}
		}

		#region Properties

		public bool ChangeSequence
		{
			get
			{
				return needReinitialize;
			}
			set
			{
				needReinitialize = value;
			}
		}

		/// <summary>
		/// The constructor overwrites this default with the operation stored in the MySqlOptions
		/// option group.
		/// </summary>
		private MaintenanceOperation operation = MaintenanceOperation.Check;
		/// <summary>
		/// The type of maintenance operation (Analyze, Optimize, Check or Repair) desired for the table(s)
		/// </summary>
		public MaintenanceOperation Operation
		{
			get
			{
				return this.operation;
			}
			set
			{
				needReinitialize = operation != value;
				operation = value;
			}
		}
	

		private bool binaryLog = true;
		/// <summary>
		/// Specifies whether or not the statement will be written to the binary log (where replication and data recovery are based).
		/// </summary>
		public bool WriteBinaryLog
		{
			get
			{
				return binaryLog;
			}
			set
			{
				binaryLog = value;
			}
		}
	

	
		private CheckMode	checkMode ;

		private CheckCriteria checkCriteria;

		bool quick;

		bool extended;

		bool useFrm;

		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return this.connectionSupport;
			}
		}

		private ArrayList nodes = new ArrayList();
		public ArrayList Nodes
		{
			get
			{
				return this.nodes;
			}
		}
	
		public bool WaitAsyncOperation
		{
			get
			{
				return waitAsync;
			}
			set
			{
				this.waitAsync = value;
			}
		}

		public bool NeedShowWizard
		{
			get
			{
				return true;
			}
		}

		#endregion

		public IWizardPage GetNextPage(IWizardPage currentPage) 
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				ReinitializePages(currentPage);
			}

			IWizardPage result = null;
			this.cursorIndex++;
			// A cursor equal to Count means the user moved past the last built page, so a new page
			// is chosen from the type of the current one. Example: on the first call, with null,
			// the cursor goes from -1 to 0, which equals Count 0, so the mode page is created and
			// added.
			if (this.cursorIndex == pages.Count)
			{
				if (currentPage == null)
					result = new TableMaintenanceModePage(); 
				else if (currentPage is TableMaintenanceModePage)
					result = new TableMaintenanceObjectPage();
				else if (currentPage is TableMaintenanceObjectPage)
				{
					// Analyse and Optimize have no option page, so the sequence ends after the
					// object page and null is returned.
					if (this.operation == MaintenanceOperation.Check)
						result = new TableMaintenanceCheckPage();
					else if (this.operation == MaintenanceOperation.Repair)
						result = new TableMaintenanceRepairPage();
					else
						result = null;
				}
				else
					result = null;

				if (result != null)
					pages.Add(result);
			}
			else if (this.cursorIndex < pages.Count)
			{
				result = (IWizardPage)pages[this.cursorIndex];
			}
			else if (this.cursorIndex > this.pages.Count)
			{
				result = (IWizardPage)pages[this.cursorIndex = 0];
			}
			else
				throw new IndexOutOfRangeException();
	
			if (result != null)
			{
				result.LoadState(this);
			}
			return result;
		}

		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				ReinitializePages(currentPage);
			}
			
			IWizardPage result = null;
			// At cursor 0 no branch matches and null is returned, because no page comes before the
			// first.
			if (this.cursorIndex > 0 && this.cursorIndex < this.pages.Count)
			{
				result = (IWizardPage)pages[--this.cursorIndex];
			}
			else if (this.cursorIndex != 0)
				throw new IndexOutOfRangeException();

			if (result != null)
			{
				result.LoadState(this);
			}

			return result;
		}

		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceStep step = UISequenceStep.Interior;
			string nextButtonText = MySqlSR.MaintenanceWizard_NextText;

			if (currentPage is TableMaintenanceModePage)
			{
				step = UISequenceStep.First;
			}
			else if (currentPage is TableMaintenanceObjectPage)
			{
				// For Analyse and Optimize the object page is the last step. The check and repair
				// pages are always the last step.
				if (this.operation == MaintenanceOperation.Check || this.operation == MaintenanceOperation.Repair)
					step = UISequenceStep.Interior;
				else
					step = UISequenceStep.Final;
			}
			else if (currentPage is TableMaintenanceCheckPage || currentPage is TableMaintenanceRepairPage)
			{
				// Final is added on top of Interior instead of replacing it.
				step |= UISequenceStep.Final;
			}

			// The last step shows the execute text, and it offers a restart while executeAgain is
			// true.
			if ((step & UISequenceStep.Final) == UISequenceStep.Final)
			{
				nextButtonText = MySqlSR.MaintenanceWizard_ExecuteText;
				if (executeAgain)
				{
					step |= UISequenceStep.Restartable;
				}
			}

			UISequenceState state;
			state.NextButtonText = nextButtonText;
			state.Step = step;
			return state;
		}

		internal void ReinitializePages(IWizardPage currentPage)
		{
			if (needReinitialize)
			{
				// Keeps the current page and the pages before it. Example: with 4 pages and the
				// current page at index 1, 2 items are removed starting at index 2. A page that is
				// not in the list gives an index of -1, and then all pages are removed.
				int index = pages.IndexOf(currentPage);
				pages.RemoveRange(index+1, pages.Count-index-1);
				needReinitialize = false;
			}
		}

		/// <summary>
		/// Stays true until a run succeeds; after a failure it holds the user's answer to the retry
		/// question.
		/// </summary>
		private bool executeAgain = true;

		public void Execute()
		{
			StringBuilder sb = new StringBuilder();
			string tableName;

			foreach(DbObjectNode node in this.nodes)
			{
				// Each object is written as a leading space, the name and a comma, so cutting one
				// character removes the trailing comma. Example: tables a and b give " a, b".
				sb.AppendFormat(" {0},", ((DbObject)node.NodeObject).FullName);
			}

			sb.Length = sb.Length - 1;

			string objectsString = sb.ToString();
			sb.Length = 0;

			if (this.operation == MaintenanceOperation.Analyse || this.operation == MaintenanceOperation.Optimize)
			{
				if (this.operation == MaintenanceOperation.Analyse)
					tableName = "ANALYZE";
				else
					tableName = "OPTIMIZE";

				sb.Append(tableName);
				// NO_WRITE_TO_BINLOG is added only when WriteBinaryLog is false.
				if (!this.binaryLog)
					sb.Append(" NO_WRITE_TO_BINLOG");
				sb.Append(" TABLE");
				sb.Append(objectsString);
			}
			else if (this.operation == MaintenanceOperation.Check)
			{
				tableName = "CHECK";
				sb.Append("CHECK TABLE");
				sb.Append(objectsString);
				// The criteria word comes before the mode word. QUICK is used whenever the mode is
				// neither Extended nor Medium.
				if (this.CheckCriteria == CheckCriteria.Changed)
					sb.Append(" CHANGED");
				else if (this.CheckCriteria == CheckCriteria.Fast)
					sb.Append(" FAST");

				if (this.CheckMode == CheckMode.Extended)
					sb.Append(" EXTENDED");
				else if (this.CheckMode == CheckMode.Medium)
					sb.Append(" MEDIUM");
				else sb.Append(" QUICK");
			}
			else
			{
				// Any operation other than Analyse, Optimize or Check builds a REPAIR statement.
				// The three repair flags are appended in a fixed order and can be combined, for
				// example "REPAIR TABLE a QUICK USE_FRM".
				tableName = "REPAIR";
				sb.Append(tableName);
				if (!this.binaryLog)
					sb.Append(" NO_WRITE_TO_BINLOG");
				sb.Append(" TABLE");
				sb.Append(objectsString);
				if (this.quick)
					sb.Append(" QUICK");
				if (this.extended)
					sb.Append(" EXTENDED");
				if (this.useFrm)
					sb.Append(" USE_FRM");
			}

			// Passed by reference to RetrieveData, which can replace it with the failure text. An
			// empty result is swapped for a generic message below.
			string error = "errorMessage";

			// The wait indicator is stopped in finally, so it does not keep running if
			// RetrieveData throws.
			ServiceManager.Wait.Start();
			ISqlDocument document;
			try
			{
				// The first node's object is the context for running the whole statement, so at
				// least one node must be selected.
				document = DocumentUtils.RetrieveData(
					(IDbObject)((DbObjectNode)nodes[0]).NodeObject, 
					null, 
					tableName,
					sb.ToString(),
					0, 
					true, 
					ref error,
					true);
			}
			finally
			{
				ServiceManager.Wait.Stop(); 
			}
			if (document != null)
			{
				// After a successful run the final step is no longer marked restartable.
				executeAgain = false;
				document.Window.Activate();
				ServiceManager.StatusBar.SetText(MySqlSR.MaintenanceCompleted);								
			}
			else
			{
				if (error == string.Empty)
					error = MySqlSR.MaintenanceWizard_ErrorOccured;
				error = string.Format("{0}{1}{2}", error, Environment.NewLine, MySqlSR.MaintenanceWizard_TryAgain); 
				// The last page in the list is the owner window of the question; a yes answer
				// keeps the final step restartable for another try.
				this.executeAgain = ServiceManager.Messages.AskQuestion(this.pages[this.pages.Count-1] as IWin32Window, error);
			}
		}

		public void Abort()
		{
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}
		#endregion

		/// <summary>
		/// Rejects connections whose provider is not the MySQL module, then opens the connection
		/// and records the starting node, if one was given.
		/// </summary>
		public TableMaintenanceWizard(INode node, IDataConnectionSupport connectionSupport)
		{
			if (MySqlProviderModule.Instance.GetType().GUID != connectionSupport.Provider)
				throw new DbToolsException(SR.OperationNotSupportedForCurrentProvider);

			this.connectionSupport = connectionSupport;
			connectionSupport.Open();
            
			if (node != null)
				this.nodes.Add(node);

			//	get the default specifications
			MySqlOptionGroup group = (MySqlOptionGroup)ServiceManager.Options.GetOptionGroup("MySqlOptions");
			this.operation = group.MaintenanceOperation;
		}

		protected void OnProgress()
		{
			// Raises Progress with null event arguments, and only when a handler is attached.
			if(this.progressHandler != null)
				this.progressHandler(this, null);
		}
	}
}
