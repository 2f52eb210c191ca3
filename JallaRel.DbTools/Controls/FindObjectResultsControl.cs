/*
 * A single tool window that a search fills while it runs. Clear resets the list and the caption,
 * AddResult appends one row per found object, ShowStatus shows the object being scanned, and
 * SearchFinished writes the final status and then calls FindObjectControl.OnSearchFinished. Every
 * update goes through the private Invoke, so the search can report from a worker thread. Each
 * row's Tag holds its IFindObjectResult. A double click opens that object, and the right-click
 * menu either opens it or locates it in the Database Explorer; both describe the object through
 * the result's own connection support.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The Find Object Results tool window: the objects a search found, with the way to open
	/// them or show them in the Database Explorer.
	/// </summary>
	public class FindObjectResultsControl : ToolWindowControl
	{
		#region Fields

		/// <summary>
		/// Created by Instance on first use and never reset in this class, so every search reports
		/// to the same window.
		/// </summary>
		private static FindObjectResultsControl instance;
		private ListView lvResults;
		private Label lbStatus;
		/// <summary>
		/// Only stored and returned by DataMaskConverted here.
		/// </summary>
		private string dataMaskConverted;
		private IDataConnectionSupport connectionSupport;
		private string searchText = string.Empty;

		#endregion

		public FindObjectResultsControl()
		{
			lvResults = new ListView();
			lvResults.Dock = DockStyle.Fill;
			lvResults.View = View.Details;
			lvResults.FullRowSelect = true;
			lvResults.HideSelection = false;
			// The column order Name, Type, Owner must match the order in which AddResult fills the
			// item and its sub-items.
			lvResults.Columns.Add(GlossaryRes.Name, 220, HorizontalAlignment.Left);
			lvResults.Columns.Add(GlossaryRes.Type, 100, HorizontalAlignment.Left);
			lvResults.Columns.Add(GlossaryRes.Owner, 140, HorizontalAlignment.Left);
			lvResults.DoubleClick += new EventHandler(lvResults_DoubleClick);
			lvResults.MouseUp += new MouseEventHandler(lvResults_MouseUp);
			lbStatus = new Label();
			lbStatus.Dock = DockStyle.Bottom;
			lbStatus.Height = 18;
			lbStatus.AutoEllipsis = true;
			// The list is added before the label. WinForms docks controls in reverse collection
			// order, so the bottom label takes its strip first and the list fills what is left.
			Controls.Add(lvResults);
			Controls.Add(lbStatus);
			HelpKeyword = CommonHelpKeywords.FindObjects;
		}

		/// <summary>
		/// The window the searches report to.
		/// </summary>
		public static FindObjectResultsControl Instance
		{
			get
			{
				if (instance == null)
					instance = new FindObjectResultsControl();
				return instance;
			}
		}

		/// <summary>
		/// Hands the host the singleton, so opening the tool window twice shows the same list.
		/// </summary>
		public static Control FindObjectControlCreator()
		{
			return Instance;
		}

		/// <summary>
		/// The data search condition of the running search, a format for one column.
		/// </summary>
		public string DataMaskConverted
		{
			get { return dataMaskConverted; }
			set { dataMaskConverted = value; }
		}

		public int Count
		{
			get { return lvResults.Items.Count; }
		}

		/// <summary>
		/// Off the UI thread this posts the delegate with BeginInvoke, so the search thread never
		/// waits for the window. Before the handle exists, or on the UI thread, the delegate runs
		/// at once.
		/// </summary>
		private void Invoke(MethodInvoker method)
		{
			if (IsHandleCreated && InvokeRequired)
				BeginInvoke(method);
			else
				method();
		}

		internal void Clear(IDataConnectionSupport connectionSupport, string text)
		{
			// These fields are set on the calling thread before the UI work is posted.
			this.connectionSupport = connectionSupport;
			searchText = text;
			Invoke(delegate
			{
				lvResults.Items.Clear();
				lbStatus.Text = SR.FindObjectForm_SearchStated;
				if (Window != null)
					Window.Caption = SR.FindObjectResultsCaption + " - " + text;
			});
		}

		internal void AddResult(IFindObjectResult result)
		{
			Invoke(delegate
			{
				ListViewItem item = new ListViewItem(result.FullName);
				item.SubItems.Add(result.ObjectType);
				item.SubItems.Add(result.Owner);
				item.Tag = result;
				lvResults.Items.Add(item);
			});
		}

		internal void ShowStatus(string owner, string name, bool found)
		{
			// An owner "dbo" and a name "T1" give "dbo.T1". A null or empty owner gives just "T1".
			string text = (owner == null || owner.Length == 0 ? name : owner + "." + name);
			Invoke(delegate { lbStatus.Text = text; });
		}

		internal void SearchFinished(bool cancelled, Exception error, int count)
		{
			// An error takes precedence over cancellation, and cancellation over the count. The
			// count is the one the search passes in, not Count; for example, 3 shows "3 " followed
			// by GlossaryRes.Found.
			Invoke(delegate
			{
				if (error != null)
				{
					lbStatus.Text = error.Message;
					ServiceManager.HandleException(this, error);
				}
				else if (cancelled)
					lbStatus.Text = SR.FindObjectForm_SearchCanceled;
				else if (count == 0)
					lbStatus.Text = SR.FindObjectForm_CannotFindObject;
				else
					lbStatus.Text = count.ToString() + " " + GlossaryRes.Found;
				// Runs in every case, after the status text is set.
				FindObjectControl.OnSearchFinished();
			});
		}

		private IFindObjectResult SelectedResult
		{
			get
			{
				if (lvResults.SelectedItems.Count == 0)
					return null;
				// Only the first selected row counts; it returns null if the Tag is not an
				// IFindObjectResult.
				return lvResults.SelectedItems[0].Tag as IFindObjectResult;
			}
		}

		/// <summary>
		/// Strips the quotes from each part, quotes each part again through
		/// MySqlNameConverter.Validate, and joins the non-empty parts as owner.parent.name. For
		/// example, owner "db", an empty parent and name "t" give Validate("db") + "." +
		/// Validate("t").
		/// </summary>
		private static string GetObjectName(IFindObjectResult result)
		{
			MySqlNameConverter converter = MySqlNameConverter.Instance;
			string name = converter.ClearQuotes(result.Name);
			string parent = converter.ClearQuotes(result.Parent);
			string owner = converter.ClearQuotes(result.Owner);
			string fullName = converter.Validate(name);
			if (parent.Length > 0)
				fullName = converter.Validate(parent) + "." + fullName;
			if (owner.Length > 0)
				fullName = converter.Validate(owner) + "." + fullName;
			return fullName;
		}

		private DbObject DescribeResult(IFindObjectResult result)
		{
			// The cast throws if the described object is not a DbObject; OpenResult and
			// FindInExplorer catch that and report it.
			return (DbObject)result.ConnectionSupport.DescribeDatabaseObject(GetObjectName(result), true, result.ObjectType);
		}

		/// <summary>
		/// Opens the object in its editor.
		/// </summary>
		private void OpenResult(IFindObjectResult result)
		{
			try
			{
				DbObject dbObject = DescribeResult(result);
				DocumentUtils.EditObject(null, dbObject);
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
			}
		}

		/// <summary>
		/// Selects the object's node in the Database Explorer.
		/// </summary>
		private void FindInExplorer(IFindObjectResult result)
		{
			try
			{
				DbObject dbObject = DescribeResult(result);
				HierarchyBase hierarchy = (HierarchyBase)result.ConnectionSupport.Hierarchy;
				// The connection's node is selected and expanded first, so its objects are loaded
				// before ExpandPath walks down the object's path.
				ServiceManager.Explorer.HierarchyWindow.SelectNode(result.ConnectionSupport.DataConnection, true);
				INode node = hierarchy.ExpandPath(dbObject.GetPath(), false, true);
				// ExpandPath returns null when the path cannot be reached; the explorer is then
				// left as it is.
				if (node != null)
				{
					ServiceManager.Explorer.Window.Activate();
					ServiceManager.Explorer.HierarchyWindow.SelectNode(node, false);
				}
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
			}
		}

		private void lvResults_DoubleClick(object sender, EventArgs e)
		{
			IFindObjectResult result = SelectedResult;
			if (result != null)
				OpenResult(result);
		}

		private void lvResults_MouseUp(object sender, MouseEventArgs e)
		{
			// The menu is shown only for a right click with a selected row. Each item reads
			// SelectedResult again when it is clicked.
			if (e.Button != MouseButtons.Right || SelectedResult == null)
				return;
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(new MenuItem(SR.Open, delegate { OpenResult(SelectedResult); }));
			menu.MenuItems.Add(new MenuItem(SR.FindInDbExplorer, delegate { FindInExplorer(SelectedResult); }));
			menu.Show(lvResults, e.Location);
		}
	}
}
