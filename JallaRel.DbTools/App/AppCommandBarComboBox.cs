using System;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// A command shown as a combo box on a bar. Picking an item or entering a text runs the
	/// command, which reads Text. Seen as a command bar it has the type ComboBox, and controls
	/// added to it go to the bar that holds it.
	/// </summary>
	internal class AppCommandBarComboBox : ICommandBarControl, ICommandBarComboBox, ICommandBar
	{
		private AppCommandBar parent;
		private ICommand command;
		private BarEditItem item;
		private RepositoryItemComboBox edit;
		private bool captionVisible = true;
		private bool settingText;

		public AppCommandBarComboBox(AppCommandBarsService service, AppCommandBar parent, ICommand command)
		{
			this.parent = parent;
			this.command = command;
			edit = new RepositoryItemComboBox();
			item = new BarEditItem(service.BarManager, edit);
			item.Name = command.Name;
			item.Caption = command.Text;
			item.Hint = command.ToolTip;
			item.Tag = command;
			item.Enabled = command.Enabled;
			item.EditValueChanged += new EventHandler(item_EditValueChanged);
		}

		public BarEditItem Item
		{
			get { return item; }
		}

		private void item_EditValueChanged(object sender, EventArgs e)
		{
			if (!settingText)
				ServiceManager.Commands.InvokeCommand(command);
		}

		#region ICommandBarControl

		public string Caption
		{
			get { return item.Caption; }
			set { item.Caption = value; }
		}

		public bool Enabled
		{
			get { return item.Enabled; }
			set { item.Enabled = value; }
		}

		#endregion

		#region ICommandBarComboBox

		public int Width
		{
			get { return item.Width; }
			set { item.Width = value; }
		}

		/// <summary>
		/// Whether the caption is drawn next to the box.
		/// </summary>
		public bool CaptionVisible
		{
			get { return captionVisible; }
			set
			{
				captionVisible = value;
				item.PaintStyle = value ? BarItemPaintStyle.Caption : BarItemPaintStyle.Standard;
			}
		}

		public string Text
		{
			get { return item.EditValue == null ? string.Empty : item.EditValue.ToString(); }
			set
			{
				settingText = true;
				try
				{
					item.EditValue = value;
				}
				finally
				{
					settingText = false;
				}
			}
		}

		/// <summary>
		/// Adds an item to the drop-down list; an item already in the list moves to the top.
		/// </summary>
		public void AddItem(object value)
		{
			int index = edit.Items.IndexOf(value);
			if (index >= 0)
				edit.Items.RemoveAt(index);
			edit.Items.Insert(0, value);
		}

		#endregion

		#region ICommandBar

		public string Name
		{
			get { return command.Name; }
		}

		public CommandBarType Type
		{
			get { return CommandBarType.ComboBox; }
		}

		public bool Visible
		{
			get { return item.Visibility != BarItemVisibility.Never; }
			set { item.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}

		public Visibility Visibility
		{
			get { return parent.Visibility; }
			set { parent.Visibility = value; }
		}

		public ICommandBarControl AddControl(ICommand command, bool beginGroup)
		{
			return parent.AddControl(command, beginGroup);
		}

		public ICommandBarControl AddControl(ICommand command, CommandBarControlType controlType, int position)
		{
			return parent.AddControl(command, controlType, position);
		}

		#endregion
	}
}
