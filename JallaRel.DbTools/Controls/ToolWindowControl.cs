using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Base of the controls hosted in tool windows. It is a command target while its window is
	/// active, raises Activated when it receives the focus, and shows the help for HelpKeyword
	/// on F1.
	/// </summary>
	public class ToolWindowControl : UserControl, IToolWindowControl, ICommandTarget
	{
		private IToolWindow window;
		private Size floatingSize = Size.Empty;
		private string helpKeyword = string.Empty;
		private CommandHandlerTable handlers = new CommandHandlerTable();
		/// <summary>
		/// Set while Activated runs: activating the window moves the focus inside this control,
		/// which must not raise Activated again.
		/// </summary>
		private bool activating;

		public ToolWindowControl()
		{
		}

		public event EventHandler Activated;

		public event EventHandler FloatingSizeChanged;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IToolWindow Window
		{
			get { return window; }
			set { window = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size FloatingSize
		{
			get { return floatingSize; }
			set
			{
				if (floatingSize != value)
				{
					floatingSize = value;
					if (FloatingSizeChanged != null)
						FloatingSizeChanged(this, EventArgs.Empty);
				}
			}
		}

		[Browsable(false)]
		public virtual ICommandBarContext CommandBarContext
		{
			get { return null; }
		}

		[Browsable(false)]
		public virtual string ShortcutContext
		{
			get { return null; }
		}

		[DefaultValue("")]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value == null ? string.Empty : value; }
		}

		public virtual void OnToolWindowClosed()
		{
		}

		public void RegisterCommandHandlers(string commandName, string groupName,
			CommandHandler executeHandler, CommandHandler updateStatusHandler)
		{
			handlers.Register(commandName, groupName, executeHandler, updateStatusHandler);
		}

		public bool GetCommandHandlers(string commandName, string groupName,
			out CommandHandler executeHandler, out CommandHandler updateStatusHandler)
		{
			return handlers.Get(commandName, groupName, out executeHandler, out updateStatusHandler);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (Activated != null && !activating)
			{
				activating = true;
				try
				{
					Activated(this, EventArgs.Empty);
				}
				finally
				{
					activating = false;
				}
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (helpKeyword.Length > 0 && ServiceManager.IsServiceRegistered(typeof(IHelpService)))
			{
				ServiceManager.Help.ShowHelpFromF1Keyword(helpKeyword);
				hevent.Handled = true;
				return;
			}
			base.OnHelpRequested(hevent);
		}
	}
}
