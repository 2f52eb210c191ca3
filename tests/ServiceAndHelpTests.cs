/*
 * Drives the running program through its fixture to check three user flows: Dynamic Help following
 * the caret in a new SQL editor, the Service Manager window explaining why it cannot list
 * services, and a Text export of a query's results. Every UI step runs inside program.Run. Modal
 * dialogs would block the command that opens them, so WinForms timers created beforehand answer
 * those dialogs; the timers tick on the same thread while the dialog's modal loop runs. Tests that
 * open a connection get it from Connect and release it in Disconnect inside a finally block,
 * closing any SQL document first without saving.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Service Manager window, Dynamic Help joined to the SQL editor, and the values of a data
	/// export, through the running program.
	/// </summary>
	[Collection("Program")]
	public class ServiceAndHelpTests
	{
		private readonly ProgramFixture program;

		public ServiceAndHelpTests(ProgramFixture program)
		{
			this.program = program;
		}

		/// <summary>
		/// Reads a non-public instance field by reflection to reach dialog and wizard controls. The
		/// lookup searches only fields declared on the object's runtime type, so a field held by a
		/// base class is not found. An unknown name makes GetField return null, and GetValue then
		/// throws NullReferenceException.
		/// </summary>
		private static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		private IDataConnection Connect()
		{
			return program.Run(() =>
			{
				IDataConnection connection = ProgramFixture.Connect(null);
				ServiceManager.Connections.CurrentConnection = connection;
				return connection;
			});
		}

		private void Disconnect(IDataConnection connection, IDocument document)
		{
			program.Run(() =>
			{
				// The document is null when the test failed before opening an editor; only the
				// connection is then closed and removed.
				if (document != null)
				{
					// Modified is cleared so the document holds no pending changes when it is
					// closed with SaveChanges.No.
					document.Modified = false;
					ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
				}
				connection.Close();
				ServiceManager.Connections.RemoveConnection(connection);
			});
		}

		[Fact]
		public void CaretOnKeywordShowsItsServerHelpWhileDynamicHelpIsEnabled()
		{
			IDataConnection connection = Connect();
			SqlDocument document = null;
			try
			{
				string text = program.Run(() =>
				{
					// Help > Dynamic Help, then File > New SQL Editor
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdHelpDymanicHelp, MySqlProviderModule.Instance.Info.CommandGroup));
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
					document = (SqlDocument)ServiceManager.Documents.ActiveDocument;
					document.Sql = "SELECT CONCAT('a', 'b');";
					RichTextBox editor = (RichTextBox)document.TextEditor;
					// Offset 2 falls inside "SELECT" on its "L", so the help window shows the
					// SELECT syntax.
					editor.SelectionStart = 2;
					return Help().Text;
				});
				Assert.StartsWith("Syntax\n------\n\nSELECT\n", text);

				text = program.Run(() =>
				{
					((RichTextBox)document.TextEditor).SelectionStart = 10;
					return Help().Text;
				});
				Assert.Contains("CONCAT(str1,str2,...)", text);

				// Unticked, the caret no longer changes the window; F1 still asks for the word.
				text = program.Run(() =>
				{
					ServiceManager.Options.SetValue("DynamicHelpEnabled", false);
					((RichTextBox)document.TextEditor).SelectionStart = 2;
					return Help().Text;
				});
				Assert.Contains("CONCAT(str1,str2,...)", text);
				text = program.Run(() =>
				{
					// OnKeyDown is protected, so it is invoked by reflection to deliver F1 as a
					// key press. This brings back the help for SELECT, the word under the caret.
					MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
					keyDown.Invoke(document.TextEditor, new object[] { new KeyEventArgs(Keys.F1) });
					return Help().Text;
				});
				Assert.StartsWith("Syntax\n------\n\nSELECT\n", text);
			}
			finally
			{
				program.Run(() =>
				{
					// Restores the option and hides the help window, because every test in the
					// "Program" collection shares one fixture.
					ServiceManager.Options.SetValue("DynamicHelpEnabled", true);
					ServiceManager.Windows.FindToolWindow(ConfigRes.DynamicHelpWindowId).Visible = false;
				});
				Disconnect(connection, document);
			}
		}

		/// <summary>
		/// Yields depth-first, each control before its own children; the root itself is not
		/// included.
		/// </summary>
		private static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in AllControls(child))
					yield return grandChild;
			}
		}

		[Fact]
		public void ServiceManagerShowsItsToolbarAndReportsWhyNoServicesCanBeListed()
		{
			// Database > Service Manager
			Control window = program.Run(() =>
			{
				Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(MySqlConfigRes.CmdDatabaseServices, MySqlProviderModule.Instance.Info.CommandGroup));
				return ServiceManager.Windows.FindToolWindow(MySqlConfigRes.ServiceManagerId).HostedControl;
			});
			// Returns the toolbar item whose tooltip is the Add Service hint, or null when none
			// matches, which the NotNull check then reports.
			ToolStripItem add = program.Run(() =>
			{
				Assert.Contains(AllControls(window), c => c is ListBox && c.Visible);
				foreach (Control c in AllControls(window))
					if (c is ToolStrip)
						foreach (ToolStripItem item in ((ToolStrip)c).Items)
							if (item.ToolTipText == MySqlRes.MySqlServiceManagerControl_btAddHint)
								return item;
				return null;
			});
			Assert.NotNull(add);

			// Add Service, then Get Services in its dialog: this machine has no service control
			// manager, and the program says so in an error message.
			List<string> messages = new List<string>();
			program.Run(() =>
			{
				// PerformClick does not return until the modal dialog closes, so this timer is
				// started first. Each tick takes the last visible modal form in OpenForms. On the
				// first tick in the connection dialog it clicks Get Services. On a later tick in
				// that dialog, or once 30 seconds have passed, it stops and cancels. Any other
				// modal form counts as the error message: its texts are collected and it is closed
				// with OK.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				DateTime end = DateTime.Now.AddSeconds(30);
				bool asked = false;
				timer.Interval = 250;
				timer.Tick += delegate
				{
					Form top = null;
					foreach (Form form in Application.OpenForms)
						if (form.Modal && form.Visible)
							top = form;
					if (top == null)
						return;
					if (top.GetType().Name == "MySqlServiceConnectionDialog")
					{
						if (!asked && DateTime.Now < end)
							((Button)Field(top, "btGetServices")).PerformClick();
						else
						{
							timer.Stop();
							top.DialogResult = DialogResult.Cancel;
						}
						asked = true;
						return;
					}
					// a short message goes to Mono's message box, which draws its text itself
					FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					// On other form types the field is absent, so only the child controls' texts
					// are collected.
					if (text != null)
						messages.Add((string)text.GetValue(top));
					foreach (Control c in AllControls(top))
						messages.Add(c.Text);
					top.DialogResult = DialogResult.OK;
				};
				timer.Start();
				add.PerformClick();
			});
			Assert.Contains(messages, m => m.Contains("not implemented"));
		}

		[Fact]
		public void DataExportWritesValuesInThePageFormats()
		{
			IDataConnection connection = Connect();
			SqlDocument document = null;
			// A GUID makes the file name unique for each run; the finally block deletes the file.
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".txt");
			try
			{
				document = program.Run(() =>
				{
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
					SqlDocument d = (SqlDocument)ServiceManager.Documents.ActiveDocument;
					d.Sql = "SELECT 1 AS n, 1234567 AS big, 20.50 AS amount";
					return d;
				});
				// One 30-second deadline covers both waits and the wizard timer. The loops do not
				// assert, so a timeout shows up later as a failed check.
				DateTime end = DateTime.Now.AddSeconds(30);
				while (!program.Run(() => ServiceManager.Commands.FindCommand(SqlDocument.CmdExecute, ConfigRes.GroupDatabase).Enabled) && DateTime.Now < end)
					Thread.Sleep(100);
				program.Run(() => ServiceManager.Commands.InvokeCommand(SqlDocument.CmdExecute, ConfigRes.GroupDatabase));
				// Waits until the run has ended and Export Data is enabled on its results.
				while (program.Run(() => document.IsExecuting || !ServiceManager.Commands.FindCommand(DataViewCommands.CmdExportData, DataViewCommands.GroupData).Enabled) && DateTime.Now < end)
					Thread.Sleep(100);

				// Export Data on the results: Text into the file, columns not padded, ';' typed as
				// the other separator, then Back to the format page and on again; every other page
				// as it comes.
				string formats = null;
				// Stage 0 means the text options are not yet set. Stage 1, set after editing them,
				// makes the next tick click Back. Stage 2 begins when the format page shows again,
				// and from then on Next is pressed through the remaining pages, which leaves the
				// text options as edited.
				int stage = 0;
				program.Run(() =>
				{
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 200;
					timer.Tick += delegate
					{
						Form wizard = null;
						foreach (Form form in Application.OpenForms)
							if (form.Modal && form.Visible)
								wizard = form;
						if (wizard == null || wizard.GetType().Name != "WizardForm")
							return;
						foreach (Control page in AllControls(wizard))
						{
							if (page.GetType().Name == "FileFormatPage" && page.Visible)
							{
								stage = stage == 1 ? 2 : stage;
								((RadioButton)Field(page, "btText")).Checked = true;
								((TextBox)Field(page, "edDestFile")).Text = file;
							}
							if (page.GetType().Name == "TextOptionsPage" && page.Visible && stage == 0)
							{
								((CheckBox)Field(page, "chkAlignColumns")).Checked = false;
								((RadioButton)Field(page, "btOther")).Checked = true;
								((TextBox)Field(page, "edSeparator")).Text = ";";
								stage = 1;
							}
							// the Formats tab shows the formats the page set up
							if (page.GetType().Name == "DataFormatsPage" && page.Visible && ((TextBox)Field(page, "edInteger")).Visible)
								formats = ((TextBox)Field(page, "edInteger")).Text;
						}
						// After the deadline the wizard is closed so that InvokeCommand returns.
						// Otherwise the tick clicks Back at stage 1, or Next when it is enabled.
						Button next = (Button)Field(wizard, "btNext");
						if (DateTime.Now > end)
							wizard.Close();
						else if (stage == 1)
							((Button)Field(wizard, "btBack")).PerformClick();
						else if (next.Enabled)
							next.PerformClick();
					};
					timer.Start();
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(DataViewCommands.CmdExportData, DataViewCommands.GroupData));
					timer.Stop();
				});
				// The integer format is "#,##0", so 1234567 is written as 1,234,567 and 20.50 as
				// 20.5. The values are joined by ';' without padding, and the last line holds the
				// one data row.
				Assert.Equal("#,##0", formats);
				string[] lines = System.IO.File.ReadAllLines(file);
				Assert.Equal("1;1,234,567;20.5", lines[lines.Length - 1]);
			}
			finally
			{
				System.IO.File.Delete(file);
				Disconnect(connection, document);
			}
		}

		/// <summary>
		/// The cast fails if the Dynamic Help window hosts any other control type.
		/// </summary>
		private static RichTextBox Help()
		{
			return ((DatabaseHelpControl)ServiceManager.Windows.FindToolWindow(ConfigRes.DynamicHelpWindowId).HostedControl).Editor;
		}
	}
}
