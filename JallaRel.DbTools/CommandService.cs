using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Keeps the commands by group and name and routes them to command targets: first the
	/// control of the active window (or the active document view and its document), then the
	/// global targets (CommandTargetHelper) in the order they were created.
	/// </summary>
	public class CommandService : ICommandService
	{
		private Hashtable commands = new Hashtable();
		private ArrayList commandList = new ArrayList();
		/// <summary>
		/// Command group -> id of the module that owns it.
		/// </summary>
		private Hashtable groups = new Hashtable();
		private CommandBarContextCollection contexts = new CommandBarContextCollection();

		public CommandService()
		{
		}

		/// <summary>
		/// Raised when a command is added.
		/// </summary>
		internal event EventHandler CommandAdded;

		private static string Key(string name, string group)
		{
			return group + "\n" + name;
		}

		public ICommand AddCommand(string name, string group, string category, string text, string toolTip, int imageIndex)
		{
			return AddCommand(name, group, category, text, toolTip, imageIndex, true, true);
		}

		/// <summary>
		/// Adding a command that exists returns the existing one.
		/// </summary>
		public ICommand AddCommand(string name, string group, string category, string text, string toolTip, int imageIndex,
			bool visible, bool enabled)
		{
			string key = Key(name, group);
			ICommand command = (ICommand)commands[key];
			if (command == null)
			{
				command = new Command(name, group, category, text, toolTip, imageIndex, visible, enabled);
				commands[key] = command;
				commandList.Add(command);
				if (CommandAdded != null)
					CommandAdded(command, EventArgs.Empty);
			}
			return command;
		}

		public ICommand FindCommand(string name, string group)
		{
			return (ICommand)commands[Key(name, group)];
		}

		/// <summary>
		/// All commands in the order they were added.
		/// </summary>
		internal ICommand[] GetCommandList()
		{
			return (ICommand[])commandList.ToArray(typeof(ICommand));
		}

		public CommandStatus InvokeCommand(string name, string group)
		{
			ICommand command = FindCommand(name, group);
			if (command == null)
				return CommandStatus.NotHandled;
			return InvokeCommand(command);
		}

		/// <summary>
		/// Runs the execute handler of the first target that has one and leaves the status at
		/// Handled. A disabled command is not run.
		/// </summary>
		public CommandStatus InvokeCommand(ICommand command)
		{
			if (command == null || !command.Enabled)
				return CommandStatus.NotHandled;

			// The module owning the command's group handles it once loaded.
			if (!IsGroupModuleLoaded(command.Group))
			{
				try
				{
					ServiceManager.Modules.LoadModule((Guid)groups[command.Group]);
				}
				catch (Exception e)
				{
					// A group registered by UI code without a loadable module has its handlers
					// registered already.
					Tracer.WriteException(e);
				}
			}

			foreach (ICommandTarget target in GetCommandRoute())
			{
				CommandHandler execute, update;
				if (target.GetCommandHandlers(command.Name, command.Group, out execute, out update) && execute != null)
				{
					CommandStatus status = CommandStatus.Handled;
					execute(command, ref status);
					if (status == CommandStatus.Handled)
						return status;
				}
			}
			return CommandStatus.NotHandled;
		}

		/// <summary>
		/// Asks the first target that handles the command to update its state. A command that no
		/// target in the current route handles is disabled.
		/// </summary>
		internal void UpdateCommandStatus(ICommand command, ICommandTarget[] route)
		{
			foreach (ICommandTarget target in route)
			{
				CommandHandler execute, update;
				if (target.GetCommandHandlers(command.Name, command.Group, out execute, out update))
				{
					if (update != null)
					{
						CommandStatus status = CommandStatus.Handled;
						update(command, ref status);
						if (status != CommandStatus.Handled)
							continue;
					}
					return;
				}
			}
			// A command of a module that is not loaded yet keeps its state until the module loads.
			if (IsGroupModuleLoaded(command.Group))
				command.Enabled = false;
		}

		/// <summary>
		/// False when the group belongs to a registered module that has not been loaded.
		/// </summary>
		private bool IsGroupModuleLoaded(string group)
		{
			if (group == null || !groups.Contains(group))
				return true;
			return ServiceManager.Modules[(Guid)groups[group]] != null;
		}

		/// <summary>
		/// The targets a command is offered to, most specific first.
		/// </summary>
		internal ICommandTarget[] GetCommandRoute()
		{
			ArrayList route = new ArrayList();
			if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
			{
				IWindow window = ServiceManager.Windows.ActiveWindow;
				if (window is IToolWindow)
				{
					IToolWindow toolWindow = (IToolWindow)window;
					if (toolWindow.IsControlCreated && toolWindow.HostedControl is ICommandTarget)
						route.Add(toolWindow.HostedControl);
				}
				else if (window is IDocumentWindow)
				{
					IDocumentWindow documentWindow = (IDocumentWindow)window;
					if (documentWindow.ActiveView != null && documentWindow.ActiveView.Control is ICommandTarget)
						route.Add(documentWindow.ActiveView.Control);
					if (documentWindow.Document is ICommandTarget && !route.Contains(documentWindow.Document))
						route.Add(documentWindow.Document);
				}
			}
			route.AddRange(CommandTargetHelper.GlobalTargets);
			return (ICommandTarget[])route.ToArray(typeof(ICommandTarget));
		}

		/// <summary>
		/// Ties a command group to the module that owns it. A group can belong to one module only.
		/// </summary>
		public void RegisterCommandGroup(string group, Guid moduleId)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			if (groups.Contains(group))
				throw new DbToolsException(String.Format(ContentRes.CommandService_GroupAlreadyRegistered, group));
			groups[group] = moduleId;
		}

		public ICommandBarContextCollection Contexts
		{
			get { return contexts; }
		}
	}
}
