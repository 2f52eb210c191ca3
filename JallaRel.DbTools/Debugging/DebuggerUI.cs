/*
 * Sets up the debugger's user interface in one pass. It registers the debugger service under the
 * module id and adds a Debug output pane. It adds a debug toolbar, a debug menu and a
 * debug-windows submenu, then places the debug commands on them. It creates the call stack,
 * breakpoints and watches tool windows and finally loads the debugger module by that same id.
 * fModuleInfo is the one piece of state shared by these steps.
 */
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging
{
	using System.Windows.Forms;

	internal class DebuggerUI
	{
		/// <summary>
		/// Built once for the class; its Id ties together the service registration, the three tool
		/// windows and the module load. The module type is given only as text, paired with this
		/// assembly's name.
		/// </summary>
		private static ModuleInfo fModuleInfo = new ModuleInfo(new System.Guid("{C4A17E90-6B2F-4D83-A5E1-2F9B7C3D8E46}"), "Debugger", ConfigRes.GroupDebugger, typeof(DebuggerUI).Assembly.GetName().Name, "JallaRel.DbTools.Debugging.DebuggerModule");

		public static ModuleInfo ModuleInfo
		{
			get { return fModuleInfo; }
		}

		public static void SetupUI()
		{
			// The service is registered against the module id before the module is loaded at the
			// end of this method.
			ServiceManager.RegisterService(typeof(IDebuggerService), fModuleInfo.Id);

			ServiceManager.Output.AddPane("Debug", SR.OutputControlPaneDebug, (int)Images.Debug, true);

			// The toolbar and both menu bars are created first so that each command below can be
			// placed on them as it is added.
			ICommandBar debugBar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, ConfigRes.Debug, GlossaryRes.Debug);
			ICommandBar debugMenuBar = ServiceManager.CommandBars.Add(CommandBarType.MenuBar, ConfigRes.MainMenuBar, ConfigRes.DebugMenuBar, SR.DebugBar_DisplayName, 560);
			// The windows submenu passes ConfigRes.DebugMenuBar in the slot where the debug menu
			// bar passes ConfigRes.MainMenuBar, that is, the key the debug menu bar was itself
			// added under. It must therefore be created after that menu bar.
			ICommandBar debugWindowsMenuBar = ServiceManager.CommandBars.Add(CommandBarType.MenuBar, ConfigRes.DebugMenuBar, ConfigRes.DebugWindowsMenuBar, SR.DebugWindowsBar_DisplayName, 510);
			ICommandBarContext context = ServiceManager.Commands.Contexts[ConfigRes.DebugContext];

			// The context gets its id before the toolbar is attached to it and to its toolbar
			// layout.
			context.Id = ConfigRes.DebugContextId;

			context.CommandBars.Add(debugBar);
			context.ToolsBarsLayout.Add(debugBar);

			// One variable is reused: each command is placed on its bars right after it is created
			// and is then replaced by the next one.
			ICommand cmd;
			// Run takes its text from StringsRes, while most of the following commands use SR.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugRun, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, StringsRes.DebugRunCmdText, StringsRes.DebugRunCmdToolTip, (int)Images.Run, false, false);
			debugBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugBreak, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugBreakCmdText, SR.DebugBreakCmdToolTip, (int)Images.Halt, false, false);
			debugBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStop, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugStopCmdText, SR.DebugStopCmdToolTip, (int)Images.StopDebugger, false, false);
			debugBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugRestart, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugRestartCmd, SR.DebugRestartCmdToolTip, (int)Images.Restart, false, false);
			debugBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStepInto, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugStepIntoCmdText, SR.DebugStepIntoCmdToolTip, (int)Images.TraceInto, false, false);
			// Step Into passes true to AddControl on both bars, where the neighbouring commands
			// pass false.
			debugBar.AddControl(cmd, true);
			debugMenuBar.AddControl(cmd, true);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStepOver, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugStepOverCmdText, SR.DebugStepOverCmdToolTip, (int)Images.StepOver, false, false);
			debugBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugStepOut, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugStepOutCmdText, SR.DebugStepOutCmdToolTip, (int)Images.StepOut, false, false);
			debugBar.AddControl(cmd, false);
			debugMenuBar.AddControl(cmd, false);

			// Call Stack, Breakpoints and Watches go on the toolbar and the windows submenu, not
			// on the debug menu itself.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugCallStack, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugCallStackCmdText, SR.DebugCallStackCmdToolTip, (int)Images.CallStack, false, false);
			debugBar.AddControl(cmd, false);
			debugWindowsMenuBar.AddControl(cmd, true);

			// Breakpoints is the only command here that passes true for both trailing flags of
			// AddCommand.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugBreakpoints, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugBreakpointsCmdText, SR.DebugBreakpointsCmdToolTip, (int)Images.Breakpoints, true, true);
			debugBar.AddControl(cmd, false);
			debugWindowsMenuBar.AddControl(cmd, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugWatches, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugWatchesCmdText, SR.DebugWatchesCmdToolTip, (int)Images.Watches, false, false);
			debugBar.AddControl(cmd, false);
			debugWindowsMenuBar.AddControl(cmd, false);

			// Toggle Breakpoint uses the shorter AddCommand overload with image index -1 and
			// appears on the debug menu only.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugToggleBreakpoint, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugToggleBreakpointCmdText, SR.DebugToggleBreakpointCmdToolTip, -1);
			debugMenuBar.AddControl(cmd, true);

			// Delete Breakpoints also uses the shorter overload, but with a real image, and
			// appears on the debug menu only.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdDebugDeleteBreakpoints, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.DebugDeleteBreakpointsCmdText, SR.DebugDeleteBreakpointsCmdTooltip, (int)Images.DeleteAllBreakpoints);
			debugMenuBar.AddControl(cmd, false);

			// Add Watch shares the Watches image. Like the two commands after it, it is added
			// without being placed on any bar in this method.
			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdAddWatch, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.AddWatchCmdText, SR.AddWatchCmdToolTip, (int)Images.Watches, false, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdInsertBreakpoint, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, StringsRes.InsertBreakpointCmdText, StringsRes.InsertBreakpointCmdToolTip, (int)Images.InsertBreakpoint, false, false);

			cmd = ServiceManager.Commands.AddCommand(ConfigRes.CmdRunToCursor, ConfigRes.GroupDebugger, ConfigRes.CategoryDebug, SR.RunToCursorCmdText, SR.RunToCursorCmdToolTip, (int)Images.RunToCursor, false, false);

			// Each tool window is created under the module id with its own window id from
			// ConfigRes. It uses the repository image for the same Images value as the matching
			// command.
			ServiceManager.Windows.CreateToolWindow(fModuleInfo.Id, SR.CallStackCaption, ServiceManager.ImageRepository.GetImage((int)Images.CallStack), ConfigRes.CallStackWindowId);
			ServiceManager.Windows.CreateToolWindow(fModuleInfo.Id, SR.BreakpointsCaption, ServiceManager.ImageRepository.GetImage((int)Images.Breakpoints), ConfigRes.BreakpointsWindowId);
			ServiceManager.Windows.CreateToolWindow(fModuleInfo.Id, SR.WatchesCaption, ServiceManager.ImageRepository.GetImage((int)Images.Watches), ConfigRes.WatchesWindowId);
			// the module's status handlers show the commands added hidden above
			ServiceManager.Modules.LoadModule(fModuleInfo.Id);
		}
	}
}
