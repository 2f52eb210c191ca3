// Stand-in for DevExpress.XtraBars.Customization and .Localization on plain Windows Forms:
// the toolbar customization window (toolbars, commands, options) and the bar localizer.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Localization;

namespace DevExpress.XtraBars.Localization
{
	/// <summary>
	/// Builds a plain Windows Forms customization window for a BarManager, with tabs for toolbars,
	/// commands and options, and gives it its texts through the replaceable BarLocalizer.Active.
	/// CustomizationForm hosts a CustomizationControl panel, and its controls are live only after
	/// Init: Init binds the Manager, fills the toolbar list and the command list, copies the
	/// manager's options into the check boxes, and only then attaches the handlers. The handlers
	/// write ticks and option changes straight back to the manager and its bars, and dropping a
	/// command onto a visible toolbar adds a link to that toolbar. While lists or boxes are being
	/// refilled, the shared filling flag is set so that the handlers ignore the changes they would
	/// otherwise echo back.
	/// </summary>
	public enum BarString
	{
		CustomizationFormCaption, NewToolbarCaption, RenameToolbarCaption, ToolbarNameCaption, AllCategories,
		ResetBarCaption, DeleteBarCaption, NewToolbarCustomNameFormat
	}

	/// <summary>Gives the texts and the customization panel of the bar manager; Active may be replaced.</summary>
	public partial class BarLocalizer
	{
		static BarLocalizer active;
		public static BarLocalizer Active
		{
			get { return active ?? (active = new BarLocalizer()); }
			set { active = value; }
		}

		public virtual string GetLocalizedString(BarString id)
		{
			switch (id)
			{
				case BarString.CustomizationFormCaption: return "Customize";
				case BarString.NewToolbarCaption: return "New Toolbar";
				case BarString.RenameToolbarCaption: return "Rename Toolbar";
				case BarString.ToolbarNameCaption: return "Toolbar name:";
				case BarString.AllCategories: return "(All Commands)";
				case BarString.ResetBarCaption: return "Are you sure you want to reset the changes made to the '{0}' toolbar?";
				case BarString.DeleteBarCaption: return "Are you sure you want to delete the '{0}' toolbar?";
				case BarString.NewToolbarCustomNameFormat: return "Custom {0}";
			}
			return id.ToString();
		}

		/// <summary>The panel shown in the customization window.</summary>
		protected virtual DevExpress.XtraBars.Customization.CustomizationControl CreateCustomizationControl()
		{
			return new DevExpress.XtraBars.Customization.CustomizationControl();
		}
		internal DevExpress.XtraBars.Customization.CustomizationControl GetCustomizationControl() { return CreateCustomizationControl(); }
	}
}

namespace DevExpress.XtraBars.Customization
{
	/// <summary>The panel of the customization window: tabs for toolbars, commands and options.</summary>
	public partial class CustomizationControl : UserControl
	{
		public TabControl tabControl;
		public TabPage tpToolbars, tpCommands, tpOptions;
		public Panel pnlNBDlg;
		public Label lbDivider1, lbDivider2, lbDivider3, lbDescCaption, lbOptions_Other, lbOptions_PCaption,
			lbCategoriesCaption, lbCommandsCaption, lbToolbarCaption, lbDescription, lbOptions_MenuAnimation,
			lCommands, lCategories, lbNBDlgCaption;
		public SimpleButton btClose, btNewBar, btRenameBar, btResetBar, btDeleteBar, btOptions_Reset, btNBDlgCancel, btNBDlgOk;
		public CheckEdit cbOptions_largeIcons, cbOptions_ShowShortcutInTips, cbOptions_showTips, cbOptions_showFullMenusAfterDelay, cbOptionsShowFullMenus;
		public CheckedListBox toolbarsBox;
		public ListBox lbCategories, lbCommands;
		public ComboBox cbOptions_MenuAnimation;
		public TextBox tbNBDlgName;

		public CustomizationControl()
		{
			Size = new Size(360, 320);
			tabControl = new TabControl();
			tpToolbars = new TabPage("Toolbars");
			tpCommands = new TabPage("Commands");
			tpOptions = new TabPage("Options");
			tabControl.Location = new Point(4, 4);
			tabControl.Size = new Size(352, 278);
			tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tabControl.TabPages.AddRange(new TabPage[] { tpToolbars, tpCommands, tpOptions });

			// Toolbars
			lbToolbarCaption = NewLabel("Toolb&ars:", 8, 8, 200);
			toolbarsBox = new CheckedListBox();
			toolbarsBox.Location = new Point(8, 26);
			toolbarsBox.Size = new Size(212, 212);
			toolbarsBox.IntegralHeight = false;
			toolbarsBox.CheckOnClick = true;
			btNewBar = NewButton("&New...", 228, 26);
			btRenameBar = NewButton("R&ename...", 228, 56);
			btDeleteBar = NewButton("&Delete", 228, 86);
			btResetBar = NewButton("&Reset...", 228, 116);
			tpToolbars.Controls.AddRange(new Control[] { lbToolbarCaption, toolbarsBox, btNewBar, btRenameBar, btDeleteBar, btResetBar });

			// Commands
			lbCategoriesCaption = NewLabel("Cate&gories:", 8, 8, 120);
			lbCommandsCaption = NewLabel("Comman&ds:", 140, 8, 160);
			lCategories = NewLabel("", 8, 8, 0);
			lCommands = NewLabel("", 140, 8, 0);
			lCategories.Visible = lCommands.Visible = false;
			lbCategories = new ListBox();
			lbCategories.Location = new Point(8, 26);
			lbCategories.Size = new Size(124, 150);
			lbCategories.IntegralHeight = false;
			lbCommands = new ListBox();
			lbCommands.Location = new Point(140, 26);
			lbCommands.Size = new Size(196, 150);
			lbCommands.IntegralHeight = false;
			lbDivider3 = NewLabel("", 8, 182, 333);
			lbDivider3.Height = 2;
			lbDivider3.BorderStyle = BorderStyle.Fixed3D;
			lbDescCaption = NewLabel("Description:", 8, 188, 120);
			lbDescription = NewLabel("", 8, 206, 328);
			lbDescription.Height = 36;
			lbDescription.BorderStyle = BorderStyle.FixedSingle;
			tpCommands.Controls.AddRange(new Control[] { lbCategoriesCaption, lbCommandsCaption, lCategories, lCommands, lbCategories, lbCommands, lbDivider3, lbDescCaption, lbDescription });

			// Options
			lbOptions_PCaption = NewLabel("Personalized Menus and Toolbars", 16, 8, 320);
			lbDivider1 = NewLabel("", 16, 128, 328);
			lbDivider1.Height = 2;
			lbDivider1.BorderStyle = BorderStyle.Fixed3D;
			lbDivider2 = NewLabel("", 16, 16, 328);
			lbDivider2.Height = 2;
			lbDivider2.BorderStyle = BorderStyle.Fixed3D;
			cbOptionsShowFullMenus = NewCheck("Always show full menus", 24, 28);
			cbOptions_showFullMenusAfterDelay = NewCheck("Show full menus after a short delay", 40, 50);
			btOptions_Reset = NewButton("Reset my usage data", 24, 76);
			btOptions_Reset.Width = 150;
			lbOptions_Other = NewLabel("Other", 16, 108, 320);
			cbOptions_largeIcons = NewCheck("Large icons", 24, 136);
			cbOptions_showTips = NewCheck("Show ScreenTips on toolbars", 24, 158);
			cbOptions_ShowShortcutInTips = NewCheck("Show shortcut keys in ScreenTips", 40, 180);
			lbOptions_MenuAnimation = NewLabel("Menu animations:", 24, 208, 110);
			cbOptions_MenuAnimation = new ComboBox();
			cbOptions_MenuAnimation.DropDownStyle = ComboBoxStyle.DropDownList;
			cbOptions_MenuAnimation.Location = new Point(140, 205);
			cbOptions_MenuAnimation.Width = 140;
			foreach (AnimationType a in Enum.GetValues(typeof(AnimationType))) cbOptions_MenuAnimation.Items.Add(a);
			tpOptions.Controls.AddRange(new Control[] { lbOptions_PCaption, lbDivider1, lbDivider2, cbOptionsShowFullMenus, cbOptions_showFullMenusAfterDelay,
				btOptions_Reset, lbOptions_Other, cbOptions_largeIcons, cbOptions_showTips, cbOptions_ShowShortcutInTips, lbOptions_MenuAnimation, cbOptions_MenuAnimation });

			// The new/rename toolbar panel, shown over the tabs while a name is asked.
			pnlNBDlg = new Panel();
			pnlNBDlg.BorderStyle = BorderStyle.FixedSingle;
			pnlNBDlg.Size = new Size(260, 100);
			pnlNBDlg.Location = new Point(50, 80);
			pnlNBDlg.Visible = false;
			lbNBDlgCaption = NewLabel("Toolbar name:", 8, 8, 240);
			tbNBDlgName = new TextBox();
			tbNBDlgName.Location = new Point(8, 28);
			tbNBDlgName.Width = 240;
			btNBDlgOk = NewButton("OK", 92, 62);
			btNBDlgCancel = NewButton("Cancel", 174, 62);
			pnlNBDlg.Controls.AddRange(new Control[] { lbNBDlgCaption, tbNBDlgName, btNBDlgOk, btNBDlgCancel });

			btClose = NewButton("Close", 242, 288);
			btClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Controls.Add(pnlNBDlg);
			Controls.Add(tabControl);
			Controls.Add(btClose);
		}

		static Label NewLabel(string text, int x, int y, int w)
		{
			Label l = new Label();
			l.Text = text;
			l.Location = new Point(x, y);
			l.Size = new Size(Math.Max(1, w), 16);
			return l;
		}
		static SimpleButton NewButton(string text, int x, int y)
		{
			SimpleButton b = new SimpleButton();
			b.Text = text;
			b.Location = new Point(x, y);
			b.Size = new Size(110, 24);
			return b;
		}
		static CheckEdit NewCheck(string text, int x, int y)
		{
			CheckEdit c = new CheckEdit();
			c.Properties.Caption = text;
			c.Location = new Point(x, y);
			c.Size = new Size(300, 19);
			return c;
		}

		/// <summary>A new panel of the same kind.</summary>
		public virtual CustomizationControl Clone() { return (CustomizationControl)Activator.CreateInstance(GetType()); }
	}

	/// <summary>The customization window of a bar manager.</summary>
	public partial class CustomizationForm : Form
	{
		protected CustomizationControl localizationManager;
		readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel(null);
		enum NameMode { None, New, Rename }
		NameMode nameMode;
		bool filling, clickOnName;
		BarItem dragged;

		public CustomizationForm() : this(BarLocalizer.Active.GetCustomizationControl(), UserLookAndFeel.Default) { }

		public CustomizationForm(CustomizationControl control, UserLookAndFeel lookAndFeel)
		{
			localizationManager = control ?? new CustomizationControl();
			if (lookAndFeel != null) this.lookAndFeel.Assign(lookAndFeel);
			Text = BarLocalizer.Active.GetLocalizedString(BarString.CustomizationFormCaption);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			localizationManager.Dock = DockStyle.Fill;
			ClientSize = localizationManager.Size;
			Controls.Add(localizationManager);
		}

		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public CustomizationControl LManager { get { return localizationManager; } }
		public BarManager Manager { get; private set; }

		/// <summary>Look-and-feel is only stored; Windows Forms draws in its own style.</summary>
		protected void UpdateLookAndFeel(UserLookAndFeel lookAndFeel, Control control) { }

		/// <summary>Binds the window to a manager and fills its lists.</summary>
		public virtual void Init(BarManager manager)
		{
			Manager = manager;
			CustomizationControl c = localizationManager;
			InitToolbarsBox(manager.Bars.Count > 0 ? manager.Bars[0] : null);
			InitCommands();
			filling = true;
			c.cbOptionsShowFullMenus.Checked = manager.ShowFullMenus;
			c.cbOptions_showFullMenusAfterDelay.Checked = manager.ShowFullMenusAfterDelay;
			c.cbOptions_largeIcons.Checked = manager.LargeIcons;
			c.cbOptions_showTips.Checked = manager.ShowScreenTipsInToolbars;
			c.cbOptions_ShowShortcutInTips.Checked = manager.ShowShortcutInScreenTips;
			c.cbOptions_MenuAnimation.SelectedItem = manager.MenuAnimationType;
			filling = false;
			HandleEvents();
		}

		/// <summary>Attaches the handlers of the panel's controls.</summary>
		protected virtual void HandleEvents()
		{
			CustomizationControl c = localizationManager;
			c.btClose.Click += delegate { Close(); };
			c.btNewBar.Click += delegate { AskName(NameMode.New, ""); };
			c.btRenameBar.Click += delegate
			{
				Bar bar = GetSelectedToolBar();
				if (bar != null && bar.OptionsBar.AllowRename) AskName(NameMode.Rename, bar.Text);
			};
			c.btDeleteBar.Click += new EventHandler(btDeleteBar_Click);
			c.btResetBar.Click += delegate
			{
				Bar bar = GetSelectedToolBar();
				if (bar == null || MessageBox.Show(this, string.Format(BarLocalizer.Active.GetLocalizedString(BarString.ResetBarCaption), bar), Text,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
				// The bar gets back the links the program put on it: those the layout or this window added go.
				foreach (BarItemLink link in bar.ItemLinks)
					if (link.added) bar.RemoveLink(link); else { link.Visible = true; link.UserCaption = ""; }
				bar.Visible = true;
				InitToolbarsBox(bar);
			};
			c.btNBDlgOk.Click += delegate { AcceptName(); };
			c.btNBDlgCancel.Click += delegate { c.pnlNBDlg.Visible = false; nameMode = NameMode.None; };
			c.toolbarsBox.ItemCheck += delegate (object s, ItemCheckEventArgs e)
			{
				if (filling) return;
				// The list ticks on every click (CheckOnClick); a click on a name only selects it, one on its box ticks it.
				// The main menu keeps its tick: it holds the menus (View Toolbars, Customize) that would bring it back.
				Bar bar = c.toolbarsBox.Items[e.Index] as Bar;
				if (clickOnName || bar.IsMainMenu) { e.NewValue = e.CurrentValue; return; }
				if (bar != null) bar.Visible = e.NewValue == CheckState.Checked;
			};
			c.toolbarsBox.MouseDown += delegate (object s, MouseEventArgs e) { clickOnName = e.X > c.toolbarsBox.ItemHeight; };
			c.toolbarsBox.MouseUp += delegate { clickOnName = false; };
			c.toolbarsBox.SelectedIndexChanged += delegate { UpdateToolbarButtons(); };
			c.lbCategories.SelectedIndexChanged += delegate { FillCommands(); };
			c.lbCommands.FormattingEnabled = true;
			c.lbCommands.Format += delegate (object s, ListControlConvertEventArgs e) { e.Value = ((BarItem)e.ListItem).Caption.Replace("&", ""); };
			// A command dragged from the list (the list keeps the mouse until it is let go) onto a toolbar is added to it
			// as a link, as the layout saves and loads them. The point is the screen's: left of the list Mono's event has a wrong Y.
			c.lbCommands.MouseDown += delegate (object s, MouseEventArgs e)
			{
				int i = c.lbCommands.IndexFromPoint(e.Location);
				dragged = i < 0 ? null : c.lbCommands.Items[i] as BarItem;
			};
			c.lbCommands.MouseUp += delegate
			{
				Point p = MousePosition;
				if (dragged != null && !Bounds.Contains(p))
					foreach (Bar bar in Manager.Bars)
						if (!bar.IsMainMenu && !bar.IsStatusBar && bar.Strip.Visible && bar.Strip.RectangleToScreen(bar.Strip.ClientRectangle).Contains(p))
							bar.LinksPersistInfo.Add(new LinkPersistInfo(dragged));
				dragged = null;
			};
			c.lbCommands.SelectedIndexChanged += delegate
			{
				BarItem item = c.lbCommands.SelectedItem as BarItem;
				c.lbDescription.Text = item == null ? "" : item.Description ?? item.Hint;
			};
			c.cbOptionsShowFullMenus.CheckedChanged += delegate { if (!filling) Manager.ShowFullMenus = c.cbOptionsShowFullMenus.Checked; };
			c.cbOptions_showFullMenusAfterDelay.CheckedChanged += delegate { if (!filling) Manager.ShowFullMenusAfterDelay = c.cbOptions_showFullMenusAfterDelay.Checked; };
			c.cbOptions_largeIcons.CheckedChanged += delegate { if (!filling) Manager.LargeIcons = c.cbOptions_largeIcons.Checked; };
			c.cbOptions_showTips.CheckedChanged += delegate { if (!filling) Manager.ShowScreenTipsInToolbars = c.cbOptions_showTips.Checked; };
			c.cbOptions_ShowShortcutInTips.CheckedChanged += delegate { if (!filling) Manager.ShowShortcutInScreenTips = c.cbOptions_ShowShortcutInTips.Checked; };
			c.cbOptions_MenuAnimation.SelectedIndexChanged += delegate
			{
				if (!filling && c.cbOptions_MenuAnimation.SelectedItem is AnimationType) Manager.MenuAnimationType = (AnimationType)c.cbOptions_MenuAnimation.SelectedItem;
			};
			c.btOptions_Reset.Click += delegate
			{
				filling = true;
				c.cbOptionsShowFullMenus.Checked = Manager.ShowFullMenus = true;
				c.cbOptions_showFullMenusAfterDelay.Checked = Manager.ShowFullMenusAfterDelay = false;
				filling = false;
			};
		}

		void AskName(NameMode mode, string name)
		{
			CustomizationControl c = localizationManager;
			nameMode = mode;
			c.tbNBDlgName.Text = name;
			c.pnlNBDlg.Visible = true;
			c.pnlNBDlg.BringToFront();
			c.tbNBDlgName.Focus();
		}

		void AcceptName()
		{
			CustomizationControl c = localizationManager;
			string name = c.tbNBDlgName.Text.Trim();
			if (name.Length == 0) return;
			Bar target = null;
			if (nameMode == NameMode.New)
			{
				target = new Bar();
				target.BarName = name;
				target.Text = name;
				target.OptionsBar.AllowDelete = true;
				target.OptionsBar.AllowRename = true;
				target.DockStyle = BarDockStyle.Top;
				int row = 0;
				foreach (Bar b in Manager.Bars) if (b.DockStyle == BarDockStyle.Top) row = Math.Max(row, b.DockRow + 1);
				target.DockRow = row;
				Manager.Bars.Add(target);
			}
			else if (nameMode == NameMode.Rename)
			{
				target = GetSelectedToolBar();
				// The layout keeps a user toolbar by its BarName and makes it again from that name.
				if (target != null) target.Text = target.BarName = name;
			}
			c.pnlNBDlg.Visible = false;
			nameMode = NameMode.None;
			InitToolbarsBox(target);
		}

		/// <summary>Deletes the selected bar when the bar may be deleted.</summary>
		protected void btDeleteBar_Click(object sender, EventArgs e)
		{
			Bar bar = GetSelectedToolBar();
			if (bar == null || !bar.OptionsBar.AllowDelete) return;
			bar.Dispose();
			InitToolbarsBox(Manager.Bars.Count > 0 ? Manager.Bars[0] : null);
		}

		/// <summary>The bar selected in the toolbars list, or null.</summary>
		public Bar GetSelectedToolBar() { return localizationManager.toolbarsBox.SelectedItem as Bar; }

		/// <summary>Fills the toolbars list and selects a bar.</summary>
		public void InitToolbarsBox(Bar selected)
		{
			CheckedListBox box = localizationManager.toolbarsBox;
			filling = true;
			box.BeginUpdate();
			box.Items.Clear();
			if (Manager != null)
				foreach (Bar bar in Manager.Bars)
				{
					if (bar.OptionsBar.Hidden) continue;
					int i = box.Items.Add(bar);
					box.SetItemChecked(i, bar.Visible);
				}
			box.EndUpdate();
			if (selected != null && box.Items.Contains(selected)) box.SelectedItem = selected;
			else if (box.Items.Count > 0) box.SelectedIndex = 0;
			filling = false;
			UpdateToolbarButtons();
		}

		void UpdateToolbarButtons()
		{
			Bar bar = GetSelectedToolBar();
			CustomizationControl c = localizationManager;
			c.btRenameBar.Enabled = bar != null && bar.OptionsBar.AllowRename;
			c.btDeleteBar.Enabled = bar != null && bar.OptionsBar.AllowDelete;
			c.btResetBar.Enabled = bar != null;
		}

		void InitCommands()
		{
			CustomizationControl c = localizationManager;
			c.lbCategories.Items.Clear();
			c.lbCategories.Items.Add(BarLocalizer.Active.GetLocalizedString(BarString.AllCategories));
			foreach (BarManagerCategory cat in Manager.Categories) if (cat.Visible) c.lbCategories.Items.Add(cat);
			c.lbCategories.SelectedIndex = 0;
			FillCommands();
		}

		void FillCommands()
		{
			CustomizationControl c = localizationManager;
			BarManagerCategory cat = c.lbCategories.SelectedItem as BarManagerCategory;
			c.lbCommands.BeginUpdate();
			c.lbCommands.Items.Clear();
			foreach (BarItem item in Manager.Items)
			{
				if (item.Visibility == BarItemVisibility.Never || item.Visibility == BarItemVisibility.OnlyInRuntime) continue;
				if (cat != null && item.Category != cat) continue;
				if (string.IsNullOrEmpty(item.Caption)) continue;
				c.lbCommands.Items.Add(item);
			}
			c.lbCommands.EndUpdate();
		}
	}
}
