using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The code navigation bar above a SQL editor: the top-level definitions of the script and
	/// the nested definitions and blocks of the selected one (from a CodeNavigationBar), kept in
	/// step with the caret; choosing an item moves the caret to it.
	/// </summary>
	internal class CodeNavigationBarControl : Panel
	{
		private ICodeNavigationBar bar;
		private TextEditor editor;
		private ComboBox[] combos = new ComboBox[2];
		private bool updating;

		public CodeNavigationBarControl(TextEditor editor, ICodeNavigationBar bar)
		{
			this.editor = editor;
			this.bar = bar;
			Height = 24;
			Dock = DockStyle.Top;
			for (int i = 1; i >= 0; i--)
			{
				ComboBox combo = new ComboBox();
				combo.DropDownStyle = ComboBoxStyle.DropDownList;
				combo.Dock = i == 0 ? DockStyle.Left : DockStyle.Fill;
				combo.Width = 250;
				combo.SelectionChangeCommitted += new EventHandler(OnSelectionCommitted);
				combos[i] = combo;
				Controls.Add(combo);
			}
			bar.SynchRequired += new EventHandler(OnSynchRequired);
			editor.SelectionChanged += new EventHandler(OnCaretMoved);
			editor.VisibleChanged += new EventHandler(OnEditorVisibleChanged);
		}

		public ComboBox TypesCombo
		{
			get { return combos[0]; }
		}

		public ComboBox MembersCombo
		{
			get { return combos[1]; }
		}

		/// <summary>
		/// Fills both lists again and selects the items around the caret.
		/// </summary>
		public void RefreshItems()
		{
			updating = true;
			try
			{
				bar.Synchronize(editor.CaretPosition);
				for (int combo = 0; combo < 2; combo++)
				{
					ComboBox box = combos[combo];
					box.BeginUpdate();
					box.Items.Clear();
					int count = bar.GetItemsNumber(combo);
					for (int item = 0; item < count; item++)
						box.Items.Add(bar.GetItemText(combo, item));
					box.EndUpdate();
				}
				SelectItems();
			}
			finally
			{
				updating = false;
			}
		}

		private void SelectItems()
		{
			for (int combo = 0; combo < 2; combo++)
			{
				int index = bar.GetSelectedIndex(combo);
				combos[combo].SelectedIndex = index >= 0 && index < combos[combo].Items.Count ? index : -1;
			}
		}

		private void OnSynchRequired(object sender, EventArgs e)
		{
			if (InvokeRequired)
				BeginInvoke(new EventHandler(OnSynchRequired), new object[] { sender, e });
			else
				RefreshItems();
		}

		private void OnCaretMoved(object sender, EventArgs e)
		{
			if (updating)
				return;
			// the members list depends on the definition the caret is in
			RefreshItems();
		}

		private void OnSelectionCommitted(object sender, EventArgs e)
		{
			if (updating)
				return;
			int combo = sender == combos[0] ? 0 : 1;
			int item = combos[combo].SelectedIndex;
			if (item < 0)
				return;
			Rectangle span = bar.GetItemTextSpan(combo, item);
			editor.CaretPosition = span.Location;
			editor.Focus();
		}

		private void OnEditorVisibleChanged(object sender, EventArgs e)
		{
			Visible = editor.Visible;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				bar.SynchRequired -= new EventHandler(OnSynchRequired);
				editor.SelectionChanged -= new EventHandler(OnCaretMoved);
				editor.VisibleChanged -= new EventHandler(OnEditorVisibleChanged);
				bar.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
