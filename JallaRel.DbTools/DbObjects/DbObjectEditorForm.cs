using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Dialog around an object editor: shows the object (a new one or an existing one), its DDL
	/// on demand, and on OK puts it on the server through the editor.
	/// </summary>
	public class DbObjectEditorForm : Form, IDbObjectEditorForm
	{
		private DbObjectEditor editor;
		private DbObject dbObject;
		private Button btOK;
		private Button btCancel;
		private Button btDdl;

		public DbObjectEditorForm()
			: this(new DbObjectEditor())
		{
		}

		public DbObjectEditorForm(DbObjectEditor editor)
		{
			this.editor = editor;
			FormBorderStyle = FormBorderStyle.Sizable;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(480, 420);
			MinimumSize = new Size(360, 300);

			editor.Location = new Point(8, 8);
			editor.Size = new Size(ClientSize.Width - 16, ClientSize.Height - 52);
			editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			btDdl = new Button();
			btDdl.Text = "DDL...";
			btDdl.SetBounds(8, ClientSize.Height - 36, 75, 25);
			btDdl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btDdl.Click += new EventHandler(btDdl_Click);
			btOK = new Button();
			btOK.Text = SR.OkButton;
			btOK.SetBounds(ClientSize.Width - 166, ClientSize.Height - 36, 75, 25);
			btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btOK.Click += new EventHandler(btOK_Click);
			btCancel = new Button();
			btCancel.Text = SR.CancelButton;
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(ClientSize.Width - 83, ClientSize.Height - 36, 75, 25);
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Controls.AddRange(new Control[] { editor, btDdl, btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
		}

		public DbObjectEditor Editor
		{
			get { return editor; }
		}

		public void Initialize(DbObject dbObject)
		{
			this.dbObject = dbObject;
			Text = dbObject.ObjectType + " " + dbObject.FullName;
			editor.Initialize(dbObject, null);
		}

		private void btDdl_Click(object sender, EventArgs e)
		{
			try
			{
				MessageBox.Show(this, editor.GetCurrentDdlText(), Text);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			try
			{
				ServiceManager.Wait.Start();
				try
				{
					string ddl = editor.GetCurrentDdlText();
					editor.ApplyChanges();
					if (ddl != null && ddl.Length > 0)
						MiscUtils.AddSqlToOutput(null, ddl, false);
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
				if (dbObject != null)
					dbObject.IsNotCreated = false;
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Edits an existing object; true when the changes were put on the server.
		/// </summary>
		public static bool EditObject(DbObject dbObject, DbObject owner)
		{
			using (DbObjectEditorForm form = CreateForm(dbObject))
			{
				form.Initialize(dbObject);
				return form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK;
			}
		}

		/// <summary>
		/// Creates a new object of the owner; on success it is added to the collection.
		/// </summary>
		public static bool CreateObject(DbObject dbObject, DbObject owner, DbObjectCollection collection)
		{
			dbObject.IsNotCreated = true;
			using (DbObjectEditorForm form = CreateForm(dbObject))
			{
				form.Initialize(dbObject);
				if (form.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
					return false;
			}
			if (collection != null && collection.IndexOf(dbObject) < 0)
				collection.Add(dbObject);
			return true;
		}

		/// <summary>
		/// The form of the provider's editor factory for the type, else a form with the plain
		/// object editor.
		/// </summary>
		private static DbObjectEditorForm CreateForm(DbObject dbObject)
		{
			IDbObjectEditorFactory factory = null;
			try
			{
				factory = dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory") as IDbObjectEditorFactory;
			}
			catch (NotSupportedException)
			{
			}
			DbObjectEditorForm form = factory == null ? null : factory.CreateEditorForm(dbObject.ObjectType, null) as DbObjectEditorForm;
			return form != null ? form : new DbObjectEditorForm();
		}
	}
}
