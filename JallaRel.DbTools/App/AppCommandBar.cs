using System;
using System.Collections;
using DevExpress.XtraBars;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// Base of the menus and toolbars of AppCommandBarsService. The position of each control added
	/// with one is kept per link; links are kept in position order, and a link whose position is
	/// in another group of 500 than the link before it begins a new group.
	/// </summary>
	internal abstract class AppCommandBar : ICommandBar
	{
		protected AppCommandBarsService service;
		private string name;
		private CommandBarType type;
		private Visibility visibility = Visibility.Default;
		/// <summary>
		/// BarItemLink -> position given to AddControl.
		/// </summary>
		private Hashtable positions = new Hashtable();

		protected AppCommandBar(AppCommandBarsService service, string name, CommandBarType type)
		{
			this.service = service;
			this.name = name;
			this.type = type;
		}

		/// <summary>
		/// The links of the underlying bar or sub-menu.
		/// </summary>
		protected abstract BarItemLinkCollection Links { get; }

		public string Name
		{
			get { return name; }
		}

		public CommandBarType Type
		{
			get { return type; }
		}

		public abstract bool Visible { get; set; }

		public Visibility Visibility
		{
			get { return visibility; }
			set
			{
				if (visibility != value)
				{
					visibility = value;
					service.SetToolbarsLayout();
				}
			}
		}

		public ICommandBarControl AddControl(ICommand command, bool beginGroup)
		{
			BarItem item = service.GetCommandItem(command);
			BarItemLink link = Links.Add(item);
			link.BeginGroup = beginGroup && Links.Count > 1;
			return Register(command, new AppCommandBarControl(link));
		}

		public ICommandBarControl AddControl(ICommand command, CommandBarControlType controlType, int position)
		{
			if (controlType == CommandBarControlType.Edit)
			{
				AppCommandBarComboBox combo = new AppCommandBarComboBox(service, this, command);
				InsertItem(combo.Item, position);
				command.Controls[combo] = combo;
				return combo;
			}
			BarItem item = service.GetCommandItem(command);
			return Register(command, new AppCommandBarControl(InsertItem(item, position)));
		}

		private ICommandBarControl Register(ICommand command, ICommandBarControl control)
		{
			command.Controls[control] = this;
			return control;
		}

		/// <summary>
		/// Inserts the item before the first link with a greater position. A negative position
		/// appends.
		/// </summary>
		internal BarItemLink InsertItem(BarItem item, int position)
		{
			BarItemLinkCollection links = Links;
			if (position < 0)
				return links.Add(item);

			int index = links.Count;
			for (int i = 0; i < links.Count; i++)
			{
				if (positions[links[i]] is int && (int)positions[links[i]] > position)
				{
					index = i;
					break;
				}
			}

			BarItemLink link = links.Insert(index, item);
			positions[link] = position;
			if (index > 0 && positions[links[index - 1]] is int)
				link.BeginGroup = (int)positions[links[index - 1]] / 500 != position / 500;
			if (index + 1 < links.Count && positions[links[index + 1]] is int)
				links[index + 1].BeginGroup = (int)positions[links[index + 1]] / 500 != position / 500;
			return link;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
