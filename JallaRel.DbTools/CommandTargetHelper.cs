using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A command target that is always in the command route, whatever window is active. Default is
	/// the application's own; provider modules derive from this class.
	/// </summary>
	public class CommandTargetHelper : ICommandTarget
	{
		private static ArrayList globalTargets = new ArrayList();
		private static CommandTargetHelper defaultTarget;

		private CommandHandlerTable handlers = new CommandHandlerTable();

		public CommandTargetHelper()
		{
			lock (globalTargets)
			{
				globalTargets.Add(this);
			}
		}

		public static CommandTargetHelper Default
		{
			get
			{
				if (defaultTarget == null)
					defaultTarget = new CommandTargetHelper();
				return defaultTarget;
			}
		}

		/// <summary>
		/// Every global target, in the order they were created.
		/// </summary>
		internal static CommandTargetHelper[] GlobalTargets
		{
			get
			{
				lock (globalTargets)
				{
					return (CommandTargetHelper[])globalTargets.ToArray(typeof(CommandTargetHelper));
				}
			}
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
	}
}
