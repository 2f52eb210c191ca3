/*
 * Builds the data tool bar and registers the paging, page length, refresh, stop, grid/card switch,
 * export and data window commands, each with an execute handler and, except the data window
 * command, a status handler on the given command target. Every handler resolves its view afresh
 * through ActiveDataView, so the same commands follow the focus between the data window and the
 * active document. Status handlers enable most commands only while a view exists and is not
 * refreshing, and stop refresh only while a refresh runs. Most execute handlers pass the view's
 * action to Run, which ignores OperationAbortedException and shows any other exception as an
 * error. The handlers act only after SetupUI has registered them.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The commands of the data views (results grid): paging, refresh, grid/card switch, export
	/// and the data window, on a tool bar of the data context. They act on the data view of the
	/// active document, or on the data window when it has the focus.
	/// </summary>
	internal sealed class DataViewCommands
	{
		/// <summary>
		/// Names of the command group, the category, the tool bar and each command, used when the
		/// commands are added and their handlers registered.
		/// </summary>
		public const string GroupData = "DataGroup";
		public const string CategoryData = "Data";
		public const string DataBar = "DataBar";
		public const string CmdFirstPage = "DataFirstPage";
		public const string CmdPrevPage = "DataPrevPage";
		public const string CmdNextPage = "DataNextPage";
		public const string CmdLastPage = "DataLastPage";
		public const string CmdPageLength = "DataPageLength";
		public const string CmdRefreshData = "DataRefresh";
		public const string CmdStopRefreshData = "DataStopRefresh";
		public const string CmdSwitchToGridView = "DataSwitchView";
		public const string CmdExportData = "DataExport";
		public const string CmdViewDataWindow = "ViewDataWindow";

		/// <summary>
		/// Every member is static; the private constructor keeps the class from being instantiated.
		/// </summary>
		private DataViewCommands()
		{
		}

		/// <summary>
		/// Creates the tool bar, adds it to the data context, then adds the commands in tool bar
		/// order; the data window command is registered last and is not placed on the bar.
		/// </summary>
		public static void SetupUI(ICommandTarget target)
		{
			ICommandService commands = ServiceManager.Commands;
			ICommandBar bar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, DataBar, SR.DataViewCaption);
			ICommandBarContext context = commands.Contexts[ConfigRes.DataContext];
			// When the data context is missing, the bar is still created and filled but is not
			// added to that context's bars or layout.
			if (context != null)
			{
				context.CommandBars.Add(bar);
				context.ToolsBarsLayout.Add(bar);
			}

			// First and previous share MovePrev_Status, and next and last share MoveNext_Status. A
			// true beginGroup starts a new group on the bar before refresh and before the view
			// switch.
			Add(target, bar, CmdFirstPage, SR.FirstPageCmdText, SR.FirstPageCmdToolTip, false, new CommandHandler(FirstPage_Execute), new CommandHandler(MovePrev_Status));
			Add(target, bar, CmdPrevPage, SR.PrevPageCmdText, SR.PrevPageCmdToolTip, false, new CommandHandler(PrevPage_Execute), new CommandHandler(MovePrev_Status));
			Add(target, bar, CmdNextPage, SR.NextPageCmdText, SR.NextPageCmdToolTip, false, new CommandHandler(NextPage_Execute), new CommandHandler(MoveNext_Status));
			Add(target, bar, CmdLastPage, SR.LastPageCmdText, SR.LastPageCmdToolTip, false, new CommandHandler(LastPage_Execute), new CommandHandler(MoveNext_Status));
			Add(target, bar, CmdPageLength, SR.PageLengthCmdText, SR.PageLengthCmdToolTip, false, new CommandHandler(PageLength_Execute), new CommandHandler(Navigate_Status));
			Add(target, bar, CmdRefreshData, SR.RefreshDataCmdText, SR.RefreshDataCmdToolTip, true, new CommandHandler(Refresh_Execute), new CommandHandler(HasData_Status));
			Add(target, bar, CmdStopRefreshData, SR.StopRefreshDataCmdText, SR.StopRefreshDataCmdToolTip, false, new CommandHandler(StopRefresh_Execute), new CommandHandler(Refreshing_Status));
			Add(target, bar, CmdSwitchToGridView, SR.SwitchToGridViewCmdText, SR.SwitchToGridViewCmdToolTip, true, new CommandHandler(SwitchView_Execute), new CommandHandler(SwitchView_Status));
			Add(target, bar, CmdExportData, SR.ExportDataCmdText, SR.ExportDataCmdToolTip, false, new CommandHandler(Export_Execute), new CommandHandler(HasData_Status));
			// This command goes into the view category rather than CategoryData and is registered
			// with no status handler.
			ICommand cmd = commands.AddCommand(CmdViewDataWindow, GroupData, ConfigRes.CategoryView, SR.ViewDataWindowCmdText, SR.ViewDataWindowCmdToolTip, -1, true, true);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(ViewDataWindow_Execute), null);
		}

		/// <summary>
		/// Adds one command to GroupData and CategoryData, places it on the bar, and registers its
		/// handlers under the command's own name and group.
		/// </summary>
		private static void Add(ICommandTarget target, ICommandBar bar, string name, string text, string toolTip,
			bool beginGroup, CommandHandler execute, CommandHandler status)
		{
			ICommand cmd = ServiceManager.Commands.AddCommand(name, GroupData, CategoryData, text, toolTip, -1, true, false);
			bar.AddControl(cmd, beginGroup);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, execute, status);
		}

		/// <summary>
		/// The data view of the active document's active view, else the focused data window.
		/// </summary>
		private static DataViewControl ActiveDataView
		{
			// The focused data window comes first, so it wins over the active document. The
			// service must be a DataViewService to give up its DataView, and IsControlCreated is
			// checked before HostedControl is read.
			get
			{
				IDataViewService service = ServiceManager.GetService(typeof(IDataViewService)) as IDataViewService;
				DataViewService dataViewService = service as DataViewService;
				if (dataViewService != null && service.Window != null && service.Window.IsControlCreated &&
					service.Window.HostedControl.ContainsFocus)
					return dataViewService.DataView;
				IDocument document = ServiceManager.Documents.ActiveDocument;
				if (document != null && document.Window != null && document.Window.ActiveView != null)
				{
					// A SQL document's data view holds one result page per statement.
					SqlResultsControl results = document.Window.ActiveView.Control as SqlResultsControl;
					// A SQL results control returns its current page's view, which may itself be
					// null. Any other control gives null when it is not a DataViewControl.
					if (results != null)
						return results.CurrentDataView;
					return document.Window.ActiveView.Control as DataViewControl;
				}
				return null;
			}
		}

		/// <summary>
		/// OperationAbortedException counts as a quiet cancel; any other exception is shown with no
		/// owner window and goes no further.
		/// </summary>
		private static void Run(ICommand command, MethodInvoker action)
		{
			try
			{
				action();
			}
			catch (OperationAbortedException)
			{
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		#region Execute

		/// <summary>
		/// The paging, refresh, switch and export handlers do nothing when there is no active view.
		/// </summary>
		private static void FirstPage_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.FirstPage));
		}

		private static void PrevPage_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.PrevPage));
		}

		private static void NextPage_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.NextPage));
		}

		private static void LastPage_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.LastPage));
		}

		/// <summary>
		/// Asks for the number of rows per page.
		/// </summary>
		private static void PageLength_Execute(ICommand command, ref CommandStatus status)
		{
			// The dialog is built in code: a number box limited to 1 through 1,000,000, and OK and
			// Cancel buttons. Assigning view.PageLength to Value needs it to lie in that range,
			// since NumericUpDown rejects values outside Minimum and Maximum.
			DataViewControl view = ActiveDataView;
			if (view == null)
				return;
			// The using block disposes the form and, with it, the controls added to it.
			using (Form form = new Form())
			{
				form.Text = SR.PageLengthCmdText;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.ClientSize = new System.Drawing.Size(240, 80);
				NumericUpDown edLength = new NumericUpDown();
				edLength.Minimum = 1;
				edLength.Maximum = 1000000;
				edLength.Value = view.PageLength;
				edLength.SetBounds(8, 12, 224, 20);
				Button ok = new Button();
				ok.Text = SR.OkButton;
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(76, 46, 75, 25);
				Button cancel = new Button();
				cancel.Text = SR.CancelButton;
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(157, 46, 75, 25);
				form.Controls.AddRange(new Control[] { edLength, ok, cancel });
				// AcceptButton and CancelButton let Enter and Esc close the dialog as OK and as
				// Cancel.
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
				{
					// Only OK applies the new length; the view then goes back to the first page
					// through Run. Cancel leaves the length unchanged.
					view.PageLength = (int)edLength.Value;
					Run(command, new MethodInvoker(view.FirstPage));
				}
			}
		}

		private static void Refresh_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.RefreshData));
		}

		/// <summary>
		/// StopRefresh is called directly rather than through Run, so an exception from it reaches
		/// the command's caller.
		/// </summary>
		private static void StopRefresh_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				view.StopRefresh();
		}

		private static void SwitchView_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.SwitchView));
		}

		private static void Export_Execute(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			if (view != null)
				Run(command, new MethodInvoker(view.ExportData));
		}

		/// <summary>
		/// Activates the data window itself rather than resolving a view through ActiveDataView.
		/// </summary>
		private static void ViewDataWindow_Execute(ICommand command, ref CommandStatus status)
		{
			IDataViewService service = ServiceManager.GetService(typeof(IDataViewService)) as IDataViewService;
			if (service != null && service.Window != null)
				service.Window.Activate();
		}

		#endregion

		#region Status

		/// <summary>
		/// Used by refresh and export: the view must have data and not be refreshing.
		/// </summary>
		private static void HasData_Status(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			command.Enabled = view != null && view.HasData && !view.IsRefreshing;
		}

		private static void Navigate_Status(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			command.Enabled = view != null && view.CanNavigate && !view.IsRefreshing;
		}

		private static void MovePrev_Status(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			command.Enabled = view != null && view.CanMovePrev && !view.IsRefreshing;
		}

		private static void MoveNext_Status(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			command.Enabled = view != null && view.CanMoveNext && !view.IsRefreshing;
		}

		/// <summary>
		/// The reverse of the other status handlers: stop refresh is enabled only while a refresh
		/// is in progress.
		/// </summary>
		private static void Refreshing_Status(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			command.Enabled = view != null && view.IsRefreshing;
		}

		/// <summary>
		/// The switch stays enabled during a refresh as long as there is data. It shows as checked
		/// whenever the view is not in grid view.
		/// </summary>
		private static void SwitchView_Status(ICommand command, ref CommandStatus status)
		{
			DataViewControl view = ActiveDataView;
			command.Enabled = view != null && view.HasData;
			command.Checked = view != null && !view.IsGridView;
		}

		#endregion
	}
}
