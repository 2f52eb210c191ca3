using System;
using System.Collections;
using System.Windows.Forms;

using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// The menus and toolbars of the main form, built on its BarManager. Each command gets one
	/// bar item (named after the command) that every bar links to; the item follows the
	/// command's text and state, and clicking it invokes the command.
	/// </summary>
	public class AppCommandBarsService : ICommandBarService, IService
	{
		#region Fields
		private BarManager barManager;
		private Hashtable bars = new Hashtable();
		private ArrayList toolBars = new ArrayList();
		private Hashtable commandItems = new Hashtable();
		private ShortcutManager shortcutManager;
		private DateTime lastUpdate = DateTime.MinValue;
		/// <summary>
		/// Commands whose update handler failed; each failure is traced once.
		/// </summary>
		private Hashtable failedUpdates = new Hashtable();
		#endregion

		#region Constructor
		public AppCommandBarsService(BarManager barManager)
		{
			this.barManager = barManager;

			Bar mainMenu = new Bar(barManager, ConfigRes.MainMenuBar);
			mainMenu.OptionsBar.AllowDelete = false;
			mainMenu.OptionsBar.UseWholeRow = true;
			mainMenu.OptionsBar.MultiLine = true;
			mainMenu.DockStyle = BarDockStyle.Top;
			barManager.MainMenu = mainMenu;
			bars[ConfigRes.MainMenuBar] = new AppMenuBar(this, ConfigRes.MainMenuBar, mainMenu);

			shortcutManager = new ShortcutManager();

			CommandBarContext.LayoutChanged += new EventHandler(CommandBarContext_LayoutChanged);
			Application.Idle += new EventHandler(Application_Idle);
		}
		#endregion

		#region Properties
		public BarManager BarManager
		{
			get { return barManager; }
		}

		public ICommandBar this[string name]
		{
			get { return (ICommandBar)bars[name]; }
		}

		public IShortcutManager ShortcutManager
		{
			get { return shortcutManager; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a toolbar. Adding a name that exists returns the existing bar.
		/// </summary>
		public ICommandBar Add(CommandBarType type, string name, string caption)
		{
			ICommandBar commandBar = (ICommandBar)bars[name];
			if (commandBar != null)
				return commandBar;

			Bar bar = barManager.Bars[name];
			if (bar == null)
			{
				bar = new Bar(barManager, name);
				barManager.Bars.Add(bar);
			}
			bar.Text = caption;
			bar.DockStyle = BarDockStyle.Top;
			bar.DockRow = barManager.Bars.Count;
			bar.OptionsBar.AllowDelete = false;

			AppToolBar toolBar = new AppToolBar(this, name, type, bar);
			bars[name] = toolBar;
			toolBars.Add(toolBar);
			return toolBar;
		}

		/// <summary>
		/// Adds a sub-menu with the caption to the menu named parentName.
		/// </summary>
		public ICommandBar Add(CommandBarType type, string parentName, string name, string caption, int position)
		{
			ICommandBar commandBar = (ICommandBar)bars[name];
			if (commandBar != null)
				return commandBar;

			AppCommandBar parent = bars[parentName] as AppCommandBar;
			if (parent == null)
				throw new ArgumentException(String.Format("Unknown command bar \"{0}\".", parentName), "parentName");

			BarSubItem subItem = new BarSubItem(barManager, caption);
			subItem.Name = name;
			parent.InsertItem(subItem, position);

			AppMenuBar menuBar = new AppMenuBar(this, name, subItem);
			bars[name] = menuBar;
			return menuBar;
		}

		/// <summary>
		/// The bar item of the command, created on first use.
		/// </summary>
		internal BarItem GetCommandItem(ICommand command)
		{
			BarButtonItem item = (BarButtonItem)commandItems[command];
			if (item == null)
			{
				item = new BarButtonItem(barManager, command.Text);
				item.Name = command.Name;
				item.Tag = command;
				if (command.Category != null)
				{
					BarManagerCategory category = barManager.Categories[command.Category];
					if (category == null)
						category = barManager.Categories.Add(command.Category);
					item.Category = category;
				}
				if (command.ImageIndex >= 0 && ServiceManager.IsServiceLoaded(typeof(IImageRepository)))
					item.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(command.ImageIndex);
				item.ItemClick += new ItemClickEventHandler(CommandItem_ItemClick);
				commandItems[command] = item;
				UpdateItem(command, item);
				UpdateShortcut(command, item);

				Command cmd = command as Command;
				if (cmd != null)
					cmd.Changed += new EventHandler(Command_Changed);
			}
			return item;
		}

		private static void UpdateItem(ICommand command, BarButtonItem item)
		{
			item.Caption = command.Text;
			item.Hint = command.ToolTip;
			item.Enabled = command.Enabled;
			item.Visibility = command.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
			if (command.Checked && item.ButtonStyle == BarButtonStyle.Default)
				item.ButtonStyle = BarButtonStyle.Check;
			if (item.ButtonStyle == BarButtonStyle.Check)
				item.Down = command.Checked;
		}

		/// <summary>
		/// Gives the command items the keys of their commands in the Global table of the active
		/// scheme, which their tips show; the Global context calls this when it rebuilds its index.
		/// </summary>
		internal void UpdateShortcuts()
		{
			foreach (DictionaryEntry entry in commandItems)
				UpdateShortcut((ICommand)entry.Key, (BarItem)entry.Value);
		}

		private void UpdateShortcut(ICommand command, BarItem item)
		{
			BarShortcut shortcut = null;
			if (shortcutManager.ActiveScheme != null)
				foreach (ShortcutTableEntry entry in shortcutManager.ActiveScheme.ShortcutTables[shortcutManager.Contexts[0].Name])
					if (shortcut == null && entry.CommandName == command.Name && entry.GroupName == command.Group)
						shortcut = new BarShortcut(entry.ToString());
			item.ItemShortcut = shortcut;
		}

		private void Command_Changed(object sender, EventArgs e)
		{
			ICommand command = (ICommand)sender;
			BarButtonItem item = (BarButtonItem)commandItems[command];
			if (item != null)
				UpdateItem(command, item);
		}

		private void CommandItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			ICommand command = e.Item.Tag as ICommand;
			if (command == null)
				return;
			try
			{
				ServiceManager.Commands.InvokeCommand(command);
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(null, ex);
			}
			UpdateCommands();
		}

		/// <summary>
		/// Shows the toolbars of the active command bar contexts and hides the toolbars of the
		/// inactive ones. A toolbar of no context keeps its state; Always and Never override the
		/// contexts.
		/// </summary>
		public void SetToolbarsLayout()
		{
			ICommandBarContextCollection contexts = ServiceManager.Commands.Contexts;
			foreach (AppToolBar toolBar in toolBars)
			{
				if (toolBar.Visibility == Visibility.Always)
				{
					toolBar.Visible = true;
					continue;
				}
				if (toolBar.Visibility == Visibility.Never)
				{
					toolBar.Visible = false;
					continue;
				}

				bool inContext = false;
				bool shown = false;
				for (int i = 0; i < contexts.Count; i++)
				{
					ICommandBarContext context = contexts[i];
					if (context.CommandBars.Contains(toolBar))
					{
						inContext = true;
						if (context.IsActive && context.ToolsBarsLayout.Contains(toolBar))
							shown = true;
					}
				}
				if (inContext)
					toolBar.Visible = shown;
			}
		}

		/// <summary>
		/// Asks the command targets of the current route for the state of every command.
		/// </summary>
		public void UpdateCommands()
		{
			CommandService commands = ServiceManager.Commands as CommandService;
			if (commands == null)
				return;

			ICommandTarget[] route = commands.GetCommandRoute();
			foreach (ICommand command in commands.GetCommandList())
			{
				try
				{
					commands.UpdateCommandStatus(command, route);
				}
				catch (Exception e)
				{
					if (!failedUpdates.Contains(command))
					{
						failedUpdates[command] = e;
						Tracer.WriteException(e);
					}
				}
			}
			lastUpdate = DateTime.Now;
		}

		private void CommandBarContext_LayoutChanged(object sender, EventArgs e)
		{
			SetToolbarsLayout();
		}

		/// <summary>
		/// Command states follow the application while it is idle, at most four times a second.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			if ((DateTime.Now - lastUpdate).TotalMilliseconds >= 250 && !barManager.IsCustomizing)
				UpdateCommands();
		}

		public void Unload()
		{
			Application.Idle -= new EventHandler(Application_Idle);
			CommandBarContext.LayoutChanged -= new EventHandler(CommandBarContext_LayoutChanged);
			shortcutManager.Dispose();
		}
		#endregion
	}
}
