/*
 * Tool window control for object searches. The user picks a connection, search text, mode,
 * databases and object kinds, and the button hands these to a DbObjectFindProvider that reports to
 * FindObjectResultsControl. A single instance is created through FindObjectsCreator, and the
 * provider is built lazily from the connection's factory and dropped whenever the connection
 * changes. The database and object-type lists are filled on first display, on a connection change
 * when ConnectOnActivate is set, or just before a search. The same button starts and stops a
 * search, and OnSearchFinished restores its caption.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The Find Object tool window: what to look for (name, source text or data), in which
	/// databases and object kinds; results go to the Find Object Results window.
	/// </summary>
	public class FindObjectControl : ToolWindowControl, IFindObjectControl
	{
		#region Fields

		private static IToolWindow findObjectWindow;
		private static FindObjectControl instance;

		private DataConnectionComboBox cbConnection;
		private TextBox edSearchText;
		private ComboBox cbSearchMode;
		private TextBox edObjectMask;
		private CheckedListBox lbDatabases;
		private CheckedListBox lbObjectTypes;
		private CheckBox chkMatchCase;
		private CheckBox chkWholeWord;
		private Button btFind;

		private IDataConnectionSupport connectionSupport;
		private string initialDatabase = string.Empty;
		private bool connectOnActivate;
		private DbObjectFindProvider provider;
		private ConnectableAdapter connectable;

		#endregion

		public FindObjectControl()
		{
			InitializeComponent();
			// The connection combo box changes the connection through this adapter, which also
			// stops any running search.
			connectable = new ConnectableAdapter(this);
			cbConnection.Connectable = connectable;
			HelpKeyword = CommonHelpKeywords.FindObjects;
		}

		/// <summary>
		/// All nine rows auto-size except rows 4 and 5, the database and object-type lists, which
		/// split the spare height half and half. The mask starts disabled and set to "*" because
		/// the Name mode at index 0 is selected.
		/// </summary>
		private void InitializeComponent()
		{
			cbConnection = new DataConnectionComboBox();
			edSearchText = new TextBox();
			cbSearchMode = new ComboBox();
			edObjectMask = new TextBox();
			lbDatabases = new CheckedListBox();
			lbObjectTypes = new CheckedListBox();
			chkMatchCase = new CheckBox();
			chkWholeWord = new CheckBox();
			btFind = new Button();

			TableLayoutPanel layout = new TableLayoutPanel();
			layout.Dock = DockStyle.Fill;
			layout.ColumnCount = 1;
			layout.Padding = new Padding(4);
			cbConnection.Dock = DockStyle.Fill;
			edSearchText.Dock = DockStyle.Fill;
			cbSearchMode.Dock = DockStyle.Fill;
			cbSearchMode.DropDownStyle = ComboBoxStyle.DropDownList;
			cbSearchMode.Items.AddRange(new object[] {
				SR.FindObjectForm_ObjectType_Name, SR.FindObjectForm_ObjectType_Source, SR.FindObjectForm_ObjectType_Data });
			cbSearchMode.SelectedIndex = 0;
			cbSearchMode.SelectedIndexChanged += new EventHandler(cbSearchMode_SelectedIndexChanged);
			edObjectMask.Dock = DockStyle.Fill;
			edObjectMask.Text = "*";
			edObjectMask.Enabled = false;
			lbDatabases.Dock = DockStyle.Fill;
			lbDatabases.CheckOnClick = true;
			lbDatabases.IntegralHeight = false;
			lbObjectTypes.Dock = DockStyle.Fill;
			lbObjectTypes.CheckOnClick = true;
			lbObjectTypes.IntegralHeight = false;
			chkMatchCase.Text = GlossaryRes.MatchCase;
			chkMatchCase.AutoSize = true;
			chkWholeWord.Text = GlossaryRes.WholeWord;
			chkWholeWord.AutoSize = true;
			btFind.Text = SR.FindObjectForm_StartSearch;
			btFind.AutoSize = true;
			btFind.Click += new EventHandler(btFind_Click);
			edSearchText.KeyDown += new KeyEventHandler(edSearchText_KeyDown);

			layout.Controls.Add(cbConnection);
			layout.Controls.Add(edSearchText);
			layout.Controls.Add(cbSearchMode);
			layout.Controls.Add(edObjectMask);
			layout.Controls.Add(lbDatabases);
			layout.Controls.Add(lbObjectTypes);
			layout.Controls.Add(chkMatchCase);
			layout.Controls.Add(chkWholeWord);
			layout.Controls.Add(btFind);
			for (int i = 0; i < 9; i++)
				layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			layout.RowStyles[4] = new RowStyle(SizeType.Percent, 50);
			layout.RowStyles[5] = new RowStyle(SizeType.Percent, 50);
			Controls.Add(layout);
		}

		#region Static members

		/// <summary>
		/// The Find Object tool window (created by the start-up code).
		/// </summary>
		public static IToolWindow FindObjectWindow
		{
			get { return findObjectWindow; }
			set { findObjectWindow = value; }
		}

		public static Control FindObjectsCreator()
		{
			// One control is shared by every caller; later calls return the same instance.
			if (instance == null)
				instance = new FindObjectControl();
			return instance;
		}

		internal static void OnSearchFinished()
		{
			// Restores the start caption that btFind_Click replaced; does nothing before the
			// control exists.
			if (instance != null)
				instance.btFind.Text = SR.FindObjectForm_StartSearch;
		}

		#endregion

		#region IFindObjectControl Members

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				if (connectionSupport != value)
				{
					connectionSupport = value;
					// Dropping the provider makes the Provider property build a new one bound to
					// the new connection on its next use.
					provider = null;
					cbConnection.FillConnections();
					if (connectOnActivate)
						FillLists();
				}
			}
		}

		public string InitialDatabase
		{
			get { return initialDatabase; }
			set
			{
				initialDatabase = value == null ? string.Empty : value;
				CheckInitialDatabase();
			}
		}

		public bool ConnectOnActivate
		{
			get { return connectOnActivate; }
			set { connectOnActivate = value; }
		}

		#endregion

		#region Lists

		private DbObjectFindProvider Provider
		{
			get
			{
				if (provider == null && connectionSupport != null)
				{
					// The provider is built from the connection's factory under the name
					// "ObjectFindProvider" and stays null while there is no connection.
					provider = (DbObjectFindProvider)connectionSupport.Factory.CreateObject("ObjectFindProvider");
					provider.ConnectionSupport = connectionSupport;
					provider.ResultsControl = FindObjectResultsControl.Instance;
				}
				return provider;
			}
		}

		/// <summary>
		/// Lists the databases and object kinds of the connection (opening it).
		/// </summary>
		private void FillLists()
		{
			// The lists are cleared first, so a failure or a missing connection leaves them empty.
			lbDatabases.Items.Clear();
			lbObjectTypes.Items.Clear();
			if (connectionSupport == null)
				return;
			try
			{
				DbObjectFindProvider findProvider = Provider;
				provider.ConnectionSupport = connectionSupport;
				string[] databases = findProvider.GetAvailableDatabases();
				foreach (string database in databases)
					lbDatabases.Items.Add(database, false);
				FindObjectType types = findProvider.GetSearchObjectTypes();
				// Every enum member whose bit is set in the provider's mask is listed and checked.
				// A mask of 5 lists the members valued 1 and 4, and a zero-valued member never
				// passes the test.
				foreach (FindObjectType type in Enum.GetValues(typeof(FindObjectType)))
					if ((types & type) != 0)
						lbObjectTypes.Items.Add(type, true);
				// Databases are added unchecked, and then only the initial database, if any, is
				// checked.
				CheckInitialDatabase();
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, e);
			}
		}

		private void CheckInitialDatabase()
		{
			// Quotes are removed and the match ignores case; every non-matching database is
			// unchecked, so an empty initial database unchecks all.
			string database = MySqlNameConverter.Instance.ClearQuotes(initialDatabase);
			for (int i = 0; i < lbDatabases.Items.Count; i++)
				lbDatabases.SetItemChecked(i, string.Compare((string)lbDatabases.Items[i], database, true) == 0);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The lists are fetched on first display rather than at construction, and once filled
			// they are not fetched again here.
			if (Visible && connectOnActivate && lbDatabases.Items.Count == 0)
				FillLists();
		}

		#endregion

		#region Search

		private void cbSearchMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The object mask is used only in the Source and Data modes, index 0 being Name.
			edObjectMask.Enabled = cbSearchMode.SelectedIndex != 0;
		}

		private void edSearchText_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				btFind_Click(sender, EventArgs.Empty);
				e.Handled = true;
			}
		}

		private void btFind_Click(object sender, EventArgs e)
		{
			try
			{
				// While a search runs the button acts as Stop, and OnSearchFinished puts the
				// caption back.
				if (provider != null && provider.IsRunning)
				{
					provider.Stop();
					return;
				}
				if (connectionSupport == null)
					throw new DbToolsException(SR.NoConnection);
				// Lets a search run even if the window never loaded its lists.
				if (lbDatabases.Items.Count == 0)
					FillLists();
				if (lbDatabases.CheckedItems.Count == 0)
					throw new DbToolsException(SR.FindObjectForm_No_Database);
				// Checked object kinds are combined as flags, so 1 and 4 give 5; none checked is
				// an error.
				int types = 0;
				foreach (FindObjectType type in lbObjectTypes.CheckedItems)
					types |= (int)type;
				if (types == 0)
					throw new DbToolsException(SR.FindObjectForm_No_ObjectTypes);

				string[] databases = new string[lbDatabases.CheckedItems.Count];
				lbDatabases.CheckedItems.CopyTo(databases, 0);
				DbObjectFindProvider findProvider = Provider;
				findProvider.OwnerObjects = databases;
				findProvider.FindTypes = types;
				findProvider.FindOptions.MatchCase = chkMatchCase.Checked;
				findProvider.FindOptions.WholeWord = chkWholeWord.Checked;
				IToolWindow results = ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId);
				if (results != null)
					results.Activate();
				// The caption is set before Start so the button reads Stop during the search; any
				// exception resets it.
				btFind.Text = SR.FindObjectForm_StopSearch;
				// The mode is passed as the selected item's display text.
				findProvider.Start(edSearchText.Text, edObjectMask.Text, (string)cbSearchMode.SelectedItem);
			}
			catch (Exception ex)
			{
				btFind.Text = SR.FindObjectForm_StartSearch;
				ServiceManager.HandleException(this, ex);
			}
		}

		#endregion

		/// <summary>
		/// Lets the connection list of the window change the window's connection.
		/// </summary>
		private class ConnectableAdapter : IConnectable
		{
			private FindObjectControl owner;

			public ConnectableAdapter(FindObjectControl owner)
			{
				this.owner = owner;
			}

			public IDataConnectionSupport ConnectionSupport
			{
				get { return owner.ConnectionSupport; }
				set
				{
					// Set before the connection so the ConnectionSupport setter fills the lists
					// straight away.
					owner.connectOnActivate = true;
					owner.ConnectionSupport = value;
				}
			}

			public bool ConnectOnActivate
			{
				get { return owner.ConnectOnActivate; }
				set { owner.ConnectOnActivate = value; }
			}

			public bool AllowChangeConnection
			{
				// The connection cannot be changed while a search runs.
				get { return owner.provider == null || !owner.provider.IsRunning; }
			}

			public Guid Provider
			{
				get { return Guid.Empty; }
			}

			public void OnConnectionChanging(bool deleting)
			{
				if (owner.provider != null)
					owner.provider.Stop();
				// When the connection is being deleted, the window releases it after stopping any
				// search.
				if (deleting)
					owner.ConnectionSupport = null;
			}

			public void OnClosing()
			{
				if (owner.provider != null)
					owner.provider.Stop();
			}
		}
	}
}
