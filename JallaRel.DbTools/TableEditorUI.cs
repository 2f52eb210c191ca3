/*
 * Adds a toolbar for table design with New Column and New Index. Both commands work on
 * ActiveTable: they load the table's children, create a new child marked IsNotCreated and open it
 * in DbObjectEditorForm. Only when the dialog succeeds do they refresh the table through
 * TableAltered.
 */
using System;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The commands of table documents (design view): new column and new index of the table,
	/// edited in the object editor dialog.
	/// </summary>
	internal sealed class TableEditorUI
	{
		public const string GroupTableEditor = "TableEditorGroup";
		public const string TableEditorBar = "TableEditorBar";
		public const string CmdNewColumn = "TableNewColumn";
		public const string CmdNewIndex = "TableNewIndex";

		private TableEditorUI()
		{
		}

		public static void SetupUI()
		{
			ICommandService commands = ServiceManager.Commands;
			ICommandBar bar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, TableEditorBar, GlossaryRes.Table);
			ICommandBarContext context = commands.Contexts[DbObjectEditor.DesignContextName];
			if (context != null)
			{
				context.CommandBars.Add(bar);
				context.ToolsBarsLayout.Add(bar);
			}
			// Handlers are registered on CommandTargetHelper.Default, because SetupUI takes no
			// command target parameter.
			CommandTargetHelper target = CommandTargetHelper.Default;

			ICommand cmd = commands.AddCommand(CmdNewColumn, GroupTableEditor, ConfigRes.CategoryDatabase, SR.NewColumnCmdText, SR.NewColumnCmdToolTip, (int)ResImgIndex.ColumnAdd, true, false);
			bar.AddControl(cmd, false);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(NewColumn_Execute), new CommandHandler(Table_Status));

			cmd = commands.AddCommand(CmdNewIndex, GroupTableEditor, ConfigRes.CategoryDatabase, SR.NewIndexCmdText, SR.NewIndexCmdToolTip, (int)ResImgIndex.IndexAdd, true, false);
			bar.AddControl(cmd, false);
			target.RegisterCommandHandlers(cmd.Name, cmd.Group, new CommandHandler(NewIndex_Execute), new CommandHandler(Table_Status));
		}

		/// <summary>
		/// The table of the active object document, when it exists on the server.
		/// </summary>
		private static DbTable ActiveTable
		{
			get
			{
				IDbObjectDocument document = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
				DbTable table = document == null ? null : document.DbObject as DbTable;
				// A table still marked IsNotCreated yields null, so both commands stay disabled
				// for it.
				return table != null && !table.IsNotCreated ? table : null;
			}
		}

		private static void Table_Status(ICommand command, ref CommandStatus status)
		{
			command.Enabled = ActiveTable != null;
		}

		private static void NewColumn_Execute(ICommand command, ref CommandStatus status)
		{
			DbTable table = ActiveTable;
			if (table == null)
				return;
			try
			{
				table.CheckObjectValid();
				// The columns are loaded, the new column is created, and then the constraints are
				// loaded, all before the editor opens.
				table.Columns.CreateChildren(null, null, false, table.ConnectionSupport.SchemaType, null);
				DbColumn column = table.CreateColumn();
				table.Constraints.CreateChildren(null, null, false, table.ConnectionSupport.SchemaType, null);
				column.IsNotCreated = true;
				// Only a successful CreateObject refreshes the table. A cancelled dialog leaves
				// the explorer and document untouched.
				if (DbObjectEditorForm.CreateObject(column, column.OwnerObject, table.Columns))
					TableAltered(table);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		private static void NewIndex_Execute(ICommand command, ref CommandStatus status)
		{
			DbTable table = ActiveTable;
			if (table == null)
				return;
			try
			{
				// Only the indexes are loaded before the new index is created, and no validity
				// check runs first, unlike New Column.
				table.Indexes.CreateChildren(null, null, false, table.ConnectionSupport.SchemaType, null);
				DbIndex index = table.CreateIndex();
				index.IsNotCreated = true;
				if (DbObjectEditorForm.CreateObject(index, index.OwnerObject, table.Indexes))
					TableAltered(table);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}

		/// <summary>
		/// The explorer and the document show the table again.
		/// </summary>
		private static void TableAltered(DbTable table)
		{
			// The explorer hierarchy is updated when one exists, and then the active document is
			// reloaded.
			IHierarchy hierarchy = table.ConnectionSupport.Hierarchy;
			if (hierarchy != null)
				hierarchy.ModifyObject(table);
			DbObjectDocument document = ServiceManager.Documents.ActiveDocument as DbObjectDocument;
			if (document != null)
				document.Reload();
			// The message goes to the "General" pane, and the last argument is false only while
			// "SQL Log" is the active pane.
			ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, table.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}
	}
}
