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

		private static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		private IDataConnection Connect()
		{
			return program.Run(() =>
			{
				IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
				support.ConnectionString = ProgramFixture.ConnectionString(null);
				IDataConnection connection = ServiceManager.Connections.AddConnection(support);
				connection.SavePassword = true;
				connection.Open();
				ServiceManager.Connections.CurrentConnection = connection;
				return connection;
			});
		}

		private void Disconnect(IDataConnection connection, IDocument document)
		{
			program.Run(() =>
			{
				if (document != null)
				{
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
					MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
					keyDown.Invoke(document.TextEditor, new object[] { new KeyEventArgs(Keys.F1) });
					return Help().Text;
				});
				Assert.StartsWith("Syntax\n------\n\nSELECT\n", text);
			}
			finally
			{
				program.Run(() => ServiceManager.Options.SetValue("DynamicHelpEnabled", true));
				Disconnect(connection, document);
			}
		}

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

		private static RichTextBox Help()
		{
			return ((DatabaseHelpControl)ServiceManager.Windows.FindToolWindow(ConfigRes.DynamicHelpWindowId).HostedControl).Editor;
		}
	}
}
