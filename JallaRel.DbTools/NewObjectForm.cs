using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The new object dialog: the location (server and database) in a tree, the object type in a
	/// list and the name, proposed as the first free "prefixN" name of the type. The provider's
	/// subclass gives the queries and creates the object.
	/// </summary>
	internal class NewObjectForm : Form
	{
		#region Fields

		protected IDataConnectionSupport connectionSupport;
		protected LocationTree tvLocation;
		protected ListView lvObjectType;
		protected TextBox edName;
		private Label lbLocation;
		private Label lbObjectType;
		private Label lbName;
		private Button btOK;
		private Button btCancel;
		private string initialType;
		private string initialDatabase;
		private bool nameChangedByUser;
		private bool settingName;

		#endregion

		protected NewObjectForm()
		{
			InitializeComponent();
		}

		public NewObjectForm(IDataConnectionSupport connectionSupport, string type, string database)
			: this()
		{
			this.connectionSupport = connectionSupport;
			this.initialType = type;
			this.initialDatabase = database;
		}

		#region Overridables

		/// <summary>
		/// Sets the text of the location tree's root (the server).
		/// </summary>
		protected virtual void InitRootNode(nj root)
		{
			root.a(connectionSupport.DataConnection != null ? connectionSupport.DataConnection.Name : string.Empty);
		}

		/// <summary>
		/// The object types offered, as shown in the list; each goes with its default name prefix.
		/// </summary>
		protected virtual string[,] GetObjectTypes()
		{
			return new string[,]
				{
					{ GlossaryRes.Table, "table" },
					{ GlossaryRes.View, "view" },
					{ GlossaryRes.Procedure, "procedure" },
					{ GlossaryRes.Function, "function" },
					{ GlossaryRes.Trigger, "trigger" },
					{ GlossaryRes.Event, "event" }
				};
		}

		/// <summary>
		/// The query listing the names of the objects of the type in the database.
		/// </summary>
		protected virtual string GetSql(string objectType, string databaseName, string prefix)
		{
			return null;
		}

		/// <summary>
		/// The query that gives a row when an object of the type and name exists.
		/// </summary>
		protected virtual string GetSqlUnique(string objectType, string databaseName, string objectName)
		{
			return null;
		}

		protected virtual bool CanCreateNewObject()
		{
			return true;
		}

		public virtual void CreateNewObject()
		{
		}

		#endregion

		#region Default names

		/// <summary>
		/// The first of prefix1, prefix2, ... that is not among the names the query gives (column
		/// 0, compared without regard to case).
		/// </summary>
		public static string GetDefaultObjectName(string sql, IDataConnectionSupport connectionSupport, string owner, string prefix)
		{
			Hashtable names = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (sql != null && sql.Length > 0)
			{
				IDataReader reader = null;
				try
				{
					reader = QueryHelper.ExecuteReader(connectionSupport, sql);
					while (reader.Read())
					{
						if (!reader.IsDBNull(0))
							names[reader.GetValue(0).ToString()] = null;
					}
				}
				finally
				{
					if (reader != null && !reader.IsClosed)
						reader.Close();
				}
			}
			int number = 1;
			while (names.ContainsKey(prefix + number.ToString()))
				number++;
			return prefix + number.ToString();
		}

		#endregion

		#region Form

		private void InitializeComponent()
		{
			lbLocation = new Label();
			tvLocation = new LocationTree();
			lbObjectType = new Label();
			lvObjectType = new ListView();
			lbName = new Label();
			edName = new TextBox();
			btOK = new Button();
			btCancel = new Button();
			SuspendLayout();

			lbLocation.Text = "Location:";
			lbLocation.AutoSize = true;
			lbLocation.Location = new Point(8, 8);
			tvLocation.SetBounds(8, 26, 200, 250);
			tvLocation.HideSelection = false;
			tvLocation.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			tvLocation.AfterSelect += new TreeViewEventHandler(Selection_Changed);

			lbObjectType.Text = "Object type:";
			lbObjectType.AutoSize = true;
			lbObjectType.Location = new Point(216, 8);
			lvObjectType.SetBounds(216, 26, 240, 250);
			lvObjectType.View = View.List;
			lvObjectType.MultiSelect = false;
			lvObjectType.HideSelection = false;
			lvObjectType.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvObjectType.SelectedIndexChanged += new EventHandler(Selection_Changed);
			lvObjectType.DoubleClick += new EventHandler(btOK_Click);

			lbName.Text = "Name:";
			lbName.AutoSize = true;
			lbName.Location = new Point(8, 288);
			lbName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			edName.SetBounds(60, 285, 396, 20);
			edName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			edName.TextChanged += new EventHandler(edName_TextChanged);

			btOK.Text = SR.OkButton;
			btOK.SetBounds(300, 316, 75, 25);
			btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btOK.Click += new EventHandler(btOK_Click);
			btCancel.Text = SR.CancelButton;
			btCancel.SetBounds(381, 316, 75, 25);
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel.DialogResult = DialogResult.Cancel;

			ClientSize = new Size(464, 349);
			Controls.AddRange(new Control[] { lbLocation, tvLocation, lbObjectType, lvObjectType, lbName, edName, btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			MinimumSize = new Size(400, 300);
			Text = SR.NewObject;
			ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (connectionSupport == null)
				return;
			try
			{
				FillLocation();
				FillObjectTypes();
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void FillLocation()
		{
			tvLocation.BeginUpdate();
			tvLocation.Nodes.Clear();
			nj root = new nj();
			InitRootNode(root);
			tvLocation.Nodes.Add(root);
			string selectDatabase = initialDatabase;
			if (selectDatabase == null || selectDatabase.Length == 0)
				selectDatabase = connectionSupport.Database;
			nj selected = null;
			foreach (string database in connectionSupport.GetDatabaseNames(false))
			{
				nj node = new nj();
				node.a(database);
				root.Nodes.Add(node);
				if (selected == null && selectDatabase != null && string.Compare(database, selectDatabase, true) == 0)
					selected = node;
			}
			root.Expand();
			if (selected == null && root.Nodes.Count > 0)
				selected = (nj)root.Nodes[0];
			tvLocation.SelectedNode = selected != null ? selected : root;
			tvLocation.EndUpdate();
		}

		private void FillObjectTypes()
		{
			string[,] types = GetObjectTypes();
			lvObjectType.Items.Clear();
			ListViewItem select = null;
			for (int i = 0; i < types.GetLength(0); i++)
			{
				ListViewItem item = new ListViewItem(types[i, 0]);
				item.Tag = types[i, 1];
				lvObjectType.Items.Add(item);
				if (select == null && initialType != null && initialType == types[i, 0])
					select = item;
			}
			if (select == null && lvObjectType.Items.Count > 0)
				select = lvObjectType.Items[0];
			if (select != null)
				select.Selected = true;
		}

		private string SelectedDatabase
		{
			get
			{
				nj node = tvLocation.er();
				return node == null || node.Parent == null ? null : node.bv();
			}
		}

		/// <summary>
		/// Proposes a free name for the chosen type and database, unless the user typed one.
		/// </summary>
		private void Selection_Changed(object sender, EventArgs e)
		{
			btOK.Enabled = lvObjectType.SelectedItems.Count > 0 && SelectedDatabase != null;
			if (nameChangedByUser || !btOK.Enabled)
				return;
			try
			{
				ListViewItem item = lvObjectType.SelectedItems[0];
				string prefix = (string)item.Tag;
				string name = GetDefaultObjectName(GetSql(item.Text, SelectedDatabase, prefix), connectionSupport, SelectedDatabase, prefix);
				settingName = true;
				edName.Text = name;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			finally
			{
				settingName = false;
			}
		}

		private void edName_TextChanged(object sender, EventArgs e)
		{
			if (!settingName)
				nameChangedByUser = edName.Text.Length > 0;
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			if (lvObjectType.SelectedItems.Count == 0 || SelectedDatabase == null)
				return;
			string name = edName.Text.Trim();
			if (name.Length == 0)
			{
				edName.Focus();
				return;
			}
			try
			{
				if (!CanCreateNewObject())
					return;
				string sql = GetSqlUnique(lvObjectType.SelectedItems[0].Text, SelectedDatabase, name);
				if (sql != null)
				{
					IDataReader reader = null;
					try
					{
						reader = QueryHelper.ExecuteReader(connectionSupport, sql);
						if (reader.Read())
						{
							ServiceManager.Messages.ShowError(this, string.Format(SR.ObjectExists, name));
							return;
						}
					}
					finally
					{
						if (reader != null && !reader.IsClosed)
							reader.Close();
					}
				}
				edName.Text = name;
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		#endregion

		#region Location tree

		/// <summary>
		/// The location tree; er() is its selected node, also after the dialog has closed (Mono's
		/// tree gives none once its window is gone).
		/// </summary>
		protected internal class LocationTree : TreeView
		{
			private nj selected;

			public nj er()
			{
				if (IsHandleCreated)
					selected = SelectedNode as nj;
				return selected;
			}
		}

		#endregion
	}

	/// <summary>
	/// A node of the new object dialog's location tree; bv() is its text and a(text) sets it.
	/// </summary>
	internal class nj : TreeNode
	{
		public string bv()
		{
			return Text;
		}

		public void a(string text)
		{
			Text = text == null ? string.Empty : text;
		}
	}
}
