// Stand-in for DevExpress.XtraBars.BarEditItem: an editor (combo box or text box) on a toolbar,
// shown as a Windows Forms ComboBox/TextBox hosted in the tool strip.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public partial class BarEditItem : BarItem
	{
		object editValue;
		int width = 100;
		RepositoryItem edit;

		public BarEditItem() { }
		public BarEditItem(BarManager manager, RepositoryItem edit) : base(manager, "") { Edit = edit; }

		/// <summary>The editor settings; a RepositoryItemComboBox gives a combo box.</summary>
		public RepositoryItem Edit
		{
			get { return edit; }
			set
			{
				edit = value;
				RepositoryItemComboBox cb = value as RepositoryItemComboBox;
				if (cb != null) cb.Items.CollectionChanged += delegate { Update(); };
				Update();
			}
		}
		public int Width { get { return width; } set { width = value; Update(); } }

		/// <summary>The value shown in the box.</summary>
		public object EditValue
		{
			get { return editValue; }
			set
			{
				if (Equals(editValue, value)) return;
				editValue = value;
				Update();
				if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
			}
		}
		public event EventHandler EditValueChanged;

		/// <summary>Host of a caption label and the editor control.</summary>
		internal class EditHost : ToolStripControlHost
		{
			public readonly Label Label;
			public readonly Control Editor;
			public bool Updating;
			public EditHost(Control editor) : base(new FlowLayoutPanel())
			{
				FlowLayoutPanel p = (FlowLayoutPanel)Control;
				p.AutoSize = true;
				p.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				p.WrapContents = false;
				p.Margin = Padding.Empty;
				p.Padding = Padding.Empty;
				p.BackColor = Color.Transparent;
				Label = new Label();
				Label.AutoSize = true;
				Label.TextAlign = ContentAlignment.MiddleLeft;
				Label.Margin = new Padding(2, 4, 2, 0);
				Editor = editor;
				editor.Margin = new Padding(1);
				p.Controls.Add(Label);
				p.Controls.Add(editor);
			}
		}

		/// <summary>
		/// Every RepositoryItem other than a combo box is shown as a plain TextBox here, whereas
		/// DevExpress builds the editor type that the repository item describes, such as a check
		/// box, spin edit or date edit.
		/// </summary>
		internal override ToolStripItem CreateStripItem(BarItemLink link, bool inMenu)
		{
			Control editor;
			RepositoryItemComboBox cb = edit as RepositoryItemComboBox;
			if (cb != null)
			{
				ComboBox c = new ComboBox();
				c.DropDownStyle = cb.TextEditStyle == DevExpress.XtraEditors.Controls.TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
				editor = c;
			}
			else
				editor = new TextBox();
			EditHost host = new EditHost(editor);
			ComboBox combo = editor as ComboBox;
			if (combo != null)
				combo.SelectionChangeCommitted += delegate { if (!host.Updating && combo.SelectedItem != null) EditValue = combo.SelectedItem; };
			editor.KeyDown += delegate (object s, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter)
				{
					e.Handled = e.SuppressKeyPress = true;
					// Enter takes the typed text, even when it equals the value (so it runs again).
					if (Equals(editValue, editor.Text) && EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
					else EditValue = editor.Text;
				}
			};
			return host;
		}

		static bool SameItems(ComboBox combo, RepositoryItemComboBox cb)
		{
			if (combo.Items.Count != cb.Items.Count) return false;
			for (int i = 0; i < cb.Items.Count; i++) if (!Equals(combo.Items[i], cb.Items[i])) return false;
			return true;
		}

		internal override void UpdateStripItem(ToolStripItem si, BarItemLink link, bool inMenu)
		{
			EditHost host = si as EditHost;
			if (host == null) { base.UpdateStripItem(si, link, inMenu); return; }
			host.Updating = true;
			try
			{
				if (host.Label.Text != Caption) host.Label.Text = Caption;
				bool showCaption = PaintStyle == BarItemPaintStyle.Caption || PaintStyle == BarItemPaintStyle.CaptionGlyph;
				if (host.Label.Visible != showCaption) host.Label.Visible = showCaption;
				int w = link.UserWidth > 0 ? link.UserWidth : width;
				if (host.Editor.Width != w) host.Editor.Width = w;
				if (host.Editor.Enabled != Enabled) host.Editor.Enabled = Enabled;
				string tip = Hint.Length > 0 ? Hint : Caption;
				if (host.ToolTipText != tip) host.ToolTipText = tip;
				bool available = link.Visible && Visibility != BarItemVisibility.Never && Visibility != BarItemVisibility.OnlyInCustomizing;
				if (host.Available != available) host.Available = available;
				ComboBox combo = host.Editor as ComboBox;
				RepositoryItemComboBox cb = edit as RepositoryItemComboBox;
				if (combo != null && cb != null && !SameItems(combo, cb))
				{
					combo.BeginUpdate();
					combo.Items.Clear();
					foreach (object o in cb.Items) combo.Items.Add(o);
					combo.EndUpdate();
				}
				string text = editValue == null ? "" : Convert.ToString(editValue);
				if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList) { if (!Equals(combo.SelectedItem, editValue)) combo.SelectedItem = editValue; }
				else if (host.Editor.Text != text && !host.Editor.ContainsFocus) host.Editor.Text = text;
			}
			finally { host.Updating = false; }
		}
	}
}
