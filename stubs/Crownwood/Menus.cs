// Stand-in for Crownwood DotNetMagic menus (MenuCommand, PopupMenu) built on a Windows Forms
// ContextMenuStrip.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Menus
{
	/// <summary>One entry of a popup menu.</summary>
	public partial class MenuCommand
	{
		public MenuCommand() : this(string.Empty) { }

		public MenuCommand(string text)
		{
			Text = text;
			Enabled = true;
			Visible = true;
			Shortcut = Shortcut.None;
			ImageIndex = -1;
		}

		public MenuCommand(string text, EventHandler clickHandler) : this(text)
		{
			if (clickHandler != null)
				Click += clickHandler;
		}

		public string Text { get; set; }
		public bool Enabled { get; set; }
		public bool Checked { get; set; }
		public bool Visible { get; set; }
		public Shortcut Shortcut { get; set; }
		public int ImageIndex { get; set; }
		public object Tag { get; set; }

		public event EventHandler Click;

		/// <summary>Raises Click, as choosing the entry does.</summary>
		public virtual void OnClick(EventArgs e)
		{
			EventHandler handler = Click;
			if (handler != null)
				handler(this, e ?? EventArgs.Empty);
		}
	}

	/// <summary>Ordered list of menu commands.</summary>
	public partial class MenuCommandCollection : CollectionBase
	{
		public MenuCommand this[int index] { get { return (MenuCommand)List[index]; } }
		public int Add(MenuCommand command) { return List.Add(command); }
		public void Insert(int index, MenuCommand command) { List.Insert(index, command); }
		public void Remove(MenuCommand command) { List.Remove(command); }
		public int IndexOf(MenuCommand command) { return List.IndexOf(command); }
		public bool Contains(MenuCommand command) { return List.Contains(command); }
	}

	/// <summary>A popup menu shown at a screen position.</summary>
	public partial class PopupMenu
	{
		readonly MenuCommandCollection menuCommands = new MenuCommandCollection();

		public MenuCommandCollection MenuCommands { get { return menuCommands; } }
		public ImageList ImageList { get; set; }

		/// <summary>Shows the menu at the screen point; the chosen command raises its Click.</summary>
		public void TrackPopup(Point screenPos)
		{
			ContextMenuStrip strip = new ContextMenuStrip();
			strip.ImageList = ImageList;
			MenuCommand chosen = null;
			foreach (MenuCommand command in menuCommands)
			{
				if (!command.Visible)
					continue;
				if (command.Text == "-")
				{
					strip.Items.Add(new ToolStripSeparator());
					continue;
				}
				ToolStripMenuItem item = new ToolStripMenuItem(command.Text);
				item.Enabled = command.Enabled;
				item.Checked = command.Checked;
				if (command.Shortcut != Shortcut.None)
					item.ShortcutKeys = (Keys)command.Shortcut;
				if (ImageList != null && command.ImageIndex >= 0 && command.ImageIndex < ImageList.Images.Count)
					item.ImageIndex = command.ImageIndex;
				MenuCommand target = command;
				item.Click += delegate { chosen = target; };
				strip.Items.Add(item);
			}
			// The command runs after the strip has closed, so its handler may change the windows freely.
			strip.Closed += delegate
			{
				MenuCommand c = chosen;
				strip.BeginInvoke(new MethodInvoker(delegate
				{
					if (c != null)
						c.OnClick(EventArgs.Empty);
					strip.Dispose();
				}));
			};
			strip.Show(screenPos);
		}
	}
}
