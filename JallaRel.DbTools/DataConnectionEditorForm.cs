/*
 * Hosts a provider-built connection editor control in a modal dialog, for a new connection or an
 * existing one. CreateConnection and ModifyConnection both call SetEditor, keep the connection in
 * a field, load its properties into the editor and show the dialog. OK asks the editor to save the
 * properties, and the dialog closes only if that succeeds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The connection dialog: hosts the provider's connection editor page with OK and Cancel.
	/// </summary>
	public class DataConnectionEditorForm : Form, IDataConnectionEditorForm
	{
		private Panel pnEditor;
		private Button btOk;
		private Button btCancel;
		private IDataConnectionEditor editor;
		private IDataConnection connection;

		public DataConnectionEditorForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			pnEditor = new Panel();
			btOk = new Button();
			btCancel = new Button();
			SuspendLayout();
			pnEditor.Location = new Point(8, 8);
			pnEditor.Size = new Size(460, 380);
			pnEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			btOk.Text = SR.OkButton;
			btOk.Location = new Point(312, 396);
			btOk.Size = new Size(75, 23);
			btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btOk.Click += new EventHandler(btOk_Click);
			btCancel.Text = SR.CancelButton;
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.Location = new Point(393, 396);
			btCancel.Size = new Size(75, 23);
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			AcceptButton = btOk;
			CancelButton = btCancel;
			ClientSize = new Size(476, 428);
			Controls.Add(pnEditor);
			Controls.Add(btOk);
			Controls.Add(btCancel);
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = SR.NewConnectionCmdText;
			ResumeLayout(false);
		}

		private void SetEditor(IDatabaseProvider provider)
		{
			// The provider builds the editor, which must be both an IDataConnectionEditor and a
			// Control, or a cast throws.
			editor = (IDataConnectionEditor)provider.CreateObject("DataConnectionEditor");
			Control control = (Control)editor;
			control.Dock = DockStyle.Fill;
			pnEditor.Controls.Add(control);
			// The form grows to fit a larger editor. The 16 and 48 are the form's extra width and
			// height around the panel (476 − 460 and 428 − 380).
			if (control.Width > pnEditor.Width || control.Height > pnEditor.Height)
				ClientSize = new Size(Math.Max(ClientSize.Width, control.Width + 16),
					Math.Max(ClientSize.Height, control.Height + 48));
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			try
			{
				// If SaveProperties throws OperationAbortedException, the dialog stays open
				// silently; other errors are shown, and the dialog also stays open.
				editor.SaveProperties(connection);
				DialogResult = DialogResult.OK;
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		#region IDataConnectionEditorForm Members

		/// <summary>
		/// Asks for a new connection of the first provider; null when the user cancelled.
		/// </summary>
		public IDataConnection CreateConnection()
		{
			// New connections always use the first registered provider. If the user cancels, the
			// support is disposed because the connection is then dropped.
			IDatabaseProvider provider = ServiceManager.Providers[0];
			IDataConnectionSupport support = (IDataConnectionSupport)provider.CreateObject("DataConnectionSupport");
			DataConnection newConnection = new DataConnection(support);
			SetEditor(provider);
			connection = newConnection;
			editor.LoadProperties(connection);
			if (ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
			{
				support.Dispose();
				return null;
			}
			return connection;
		}

		/// <summary>
		/// Edits the connection; false when the user cancelled.
		/// </summary>
		public bool ModifyConnection(ref IDataConnection connection)
		{
			// The editor comes from the connection's own provider, and the dialog title shows the
			// connection's name.
			IDatabaseProvider provider = ServiceManager.Providers[connection.Provider];
			SetEditor(provider);
			this.connection = connection;
			Text = connection.Name;
			editor.LoadProperties(connection);
			return ShowDialog(ServiceManager.MainWindow) == DialogResult.OK;
		}

		#endregion
	}
}
