/*
 * Registers the document commands with the command service and binds each one to a static execute
 * handler and an update-status handler on the default command target. It then places the commands
 * on the File and Edit menus and the Standard toolbar, fetched from ServiceManager.CommandBars by
 * name. Every handler works through ServiceManager.Documents and reads its ActiveDocument afresh
 * on each call, so the commands always follow whichever document is active.
 */
using System;
using System.Collections;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The commands on the active document: save, save as, save all, close, undo and redo. They
	/// go on the File and Edit menus and the Standard toolbar that StandardCommandBar built.
	/// </summary>
	public sealed class DocumentUI
	{
		private DocumentUI()
		{
		}

		public static void SetupUI()
		{
			ICommandTarget target = CommandTargetHelper.Default;
			ICommandBar fileMenu = ServiceManager.CommandBars[StandardCommandBar.FileMenuBar];
			ICommandBar editMenu = ServiceManager.CommandBars[StandardCommandBar.EditMenuBar];
			ICommandBar standardBar = ServiceManager.CommandBars[StandardCommandBar.StandardToolBar];
			ICommand cmd;

			cmd = Add(target, StandardCommandBar.CmdFileClose, SR.FileCloseCmdText, SR.FileCloseCmdTooltip, -1,
				new CommandHandler(Close_Execute), new CommandHandler(ActiveDocument_UpdateStatus));
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 520);

			// Save is put on both the File menu and the toolbar, while Save As and Close appear
			// only on the menu.
			cmd = Add(target, StandardCommandBar.CmdSaveFile, SR.SaveFileCmdText, SR.SaveFileCmdToolTip, 102,
				new CommandHandler(Save_Execute), new CommandHandler(Save_UpdateStatus));
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1010);
			standardBar.AddControl(cmd, false);

			cmd = Add(target, StandardCommandBar.CmdSaveAs, SR.SaveAsCmdText, SR.SaveAsCmdText, -1,
				new CommandHandler(SaveAs_Execute), new CommandHandler(ActiveDocument_UpdateStatus));
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1020);

			cmd = Add(target, StandardCommandBar.CmdSaveAll, SR.SaveAllCmdText, SR.SaveAllCmdToolTip, 103,
				new CommandHandler(SaveAll_Execute), new CommandHandler(SaveAll_UpdateStatus));
			fileMenu.AddControl(cmd, CommandBarControlType.Command, 1030);
			standardBar.AddControl(cmd, false);

			cmd = Add(target, StandardCommandBar.CmdUndo, SR.UndoCmdText, SR.UndoCmdToolTip, 108,
				new CommandHandler(Undo_Execute), new CommandHandler(Undo_UpdateStatus));
			editMenu.AddControl(cmd, CommandBarControlType.Command, 510);
			standardBar.AddControl(cmd, true);

			cmd = Add(target, StandardCommandBar.CmdRedo, SR.RedoCmdText, SR.RedoCmdToolTip, 109,
				new CommandHandler(Redo_Execute), new CommandHandler(Redo_UpdateStatus));
			editMenu.AddControl(cmd, CommandBarControlType.Command, 520);
			standardBar.AddControl(cmd, false);
		}

		/// <summary>
		/// Every command goes into the standard group and the file category, Undo and Redo
		/// included. Its handlers are registered under the same name, which ties the command to its
		/// handlers.
		/// </summary>
		private static ICommand Add(ICommandTarget target, string name, string text, string toolTip, int imageIndex,
			CommandHandler execute, CommandHandler updateStatus)
		{
			ICommand command = ServiceManager.Commands.AddCommand(name, ConfigRes.GroupStandard, ConfigRes.CategoryFile,
				text, toolTip, imageIndex, true, false);
			target.RegisterCommandHandlers(name, ConfigRes.GroupStandard, execute, updateStatus);
			return command;
		}

		/// <summary>
		/// Read on every call rather than cached, so each handler sees the document that is active
		/// at that moment.
		/// </summary>
		private static IDocument ActiveDocument
		{
			get { return ServiceManager.Documents.ActiveDocument; }
		}

		#region Command handlers
		private static void ActiveDocument_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			command.Enabled = ActiveDocument != null;
		}

		private static void Close_Execute(ICommand command, ref CommandStatus status)
		{
			if (ActiveDocument != null)
				ServiceManager.Documents.CloseDocument(ActiveDocument, SaveChanges.Prompt);
		}

		private static void Save_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			// A new document can be saved before any edit; an existing one only once it is
			// modified.
			command.Enabled = ActiveDocument != null && (ActiveDocument.Modified || ActiveDocument.IsNew);
		}

		private static void Save_Execute(ICommand command, ref CommandStatus status)
		{
			if (ActiveDocument != null)
				ServiceManager.Documents.SaveDocument(ActiveDocument, false, null);
		}

		private static void SaveAs_Execute(ICommand command, ref CommandStatus status)
		{
			if (ActiveDocument != null)
				ServiceManager.Documents.SaveDocument(ActiveDocument, true, null);
		}

		private static void SaveAll_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			bool modified = false;
			// Enabled as soon as any open document is modified; the scan stops at the first such
			// document.
			foreach (IDocument document in ServiceManager.Documents)
				if (document.Modified)
				{
					modified = true;
					break;
				}
			command.Enabled = modified;
		}

		private static void SaveAll_Execute(ICommand command, ref CommandStatus status)
		{
			// Hands a separate list of the current documents to SaveDocuments, which saves only
			// the modified ones and stops at the first save that fails or is cancelled.
			ArrayList documents = new ArrayList();
			foreach (IDocument document in ServiceManager.Documents)
				documents.Add(document);
			ServiceManager.Documents.SaveDocuments(documents);
		}

		private static void Undo_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			// Undo and Redo apply only when the active document is a Document; any other IDocument
			// leaves both disabled.
			Document document = ActiveDocument as Document;
			command.Enabled = document != null && document.CanUndo;
		}

		private static void Undo_Execute(ICommand command, ref CommandStatus status)
		{
			Document document = ActiveDocument as Document;
			// CanUndo is checked again here rather than trusting the last status update.
			if (document != null && document.CanUndo)
				document.Undo();
		}

		private static void Redo_UpdateStatus(ICommand command, ref CommandStatus status)
		{
			Document document = ActiveDocument as Document;
			command.Enabled = document != null && document.CanRedo;
		}

		private static void Redo_Execute(ICommand command, ref CommandStatus status)
		{
			Document document = ActiveDocument as Document;
			if (document != null && document.CanRedo)
				document.Redo();
		}
		#endregion
	}
}
