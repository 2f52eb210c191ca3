using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.App;
using JallaRel.DbTools.CodeTemplates;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Edit and Window commands on SQL editors, the plan window, the shipped code templates and
	/// the status of a script, in the running program.
	/// </summary>
	[Collection("Program")]
	public class EditorCommandTests
	{
		private const string Database = "editorcmd_test";
		private readonly ProgramFixture program;

		public EditorCommandTests(ProgramFixture program)
		{
			this.program = program;
		}

		#region Helpers

		/// <summary>A new SQL document on an open connection to the test database (null: none).</summary>
		private SqlDocument NewSqlDocument(string text, bool connect)
		{
			return program.Run(() =>
			{
				if (connect)
				{
					IDataConnection connection = ProgramFixture.Connect(Database);
					ServiceManager.Connections.CurrentConnection = connection;
				}
				Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
				SqlDocument document = (SqlDocument)ServiceManager.Documents.ActiveDocument;
				document.Sql = text;
				return document;
			});
		}

		private void Close(params IDocument[] documents)
		{
			program.Run(() =>
			{
				foreach (IDocument document in documents)
				{
					document.Modified = false;
					ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
				}
				IDataConnection connection = ServiceManager.Connections.CurrentConnection;
				if (connection != null)
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				}
			});
		}

		private void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!program.Run(condition))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Thread.Sleep(100);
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

		/// <summary>Updates the commands' state as the program's idle does, and invokes one.</summary>
		private static bool Invoke(string name, string group)
		{
			((AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands();
			ICommand command = ServiceManager.Commands.FindCommand(name, group);
			if (!command.Enabled)
				return false;
			Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(name, group));
			return true;
		}

		/// <summary>
		/// Window > Windows... with the user at work in it: once the dialog is up, the call gets the
		/// dialog and its list of windows.
		/// </summary>
		private static void InWindowsDialog(Action<Form, ListView> user)
		{
			ProgramFixture.AnswerDialog(form => user(form, AllControls(form).OfType<ListView>().Single()),
				() => Assert.True(Invoke(ConfigRes.CmdWindowWindows, ConfigRes.GroupStandard)));
		}

		/// <summary>A new SQL editor holding the text, with the user at work in it on the program's thread; closed after.</summary>
		private void InNewSqlEditor(string text, Action<TextEditor> user)
		{
			SqlDocument document = NewSqlDocument(text, false);
			try
			{
				program.Run(() => user((TextEditor)document.TextEditor));
			}
			finally
			{
				Close(document);
			}
		}

		/// <summary>Sends the editor a window message, as the keyboard and the mouse do.</summary>
		private static void Send(Control editor, int msg, int wParam, int lParam)
		{
			typeof(Control).GetMethod("WndProc", NonPublic).Invoke(editor, new object[] { Message.Create(editor.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) });
		}

		/// <summary>Types the characters into the editor ('\r' for Enter).</summary>
		private static void Type(Control editor, string chars)
		{
			foreach (char c in chars)
				Send(editor, 0x102, c, 0);
		}

		/// <summary>Presses a command key (Ctrl+Z, Ctrl+V...) in the editor.</summary>
		private static void Press(Control editor, Keys keys)
		{
			editor.GetType().GetMethod("ProcessCmdKey", NonPublic).Invoke(editor, new object[] { new Message(), keys });
		}

		private const System.Reflection.BindingFlags NonPublic = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

		#endregion

		[Fact]
		public void CutCopyAndPasteWorkOnTheEditorsSelection()
		{
			InNewSqlEditor("SELECT 1;", editor =>
			{
				editor.Select(7, 1);
				Assert.True(Invoke(StandardCommandBar.CmdCopy, ConfigRes.GroupStandard));
				Assert.Equal("1", Clipboard.GetText());
				Assert.True(Invoke(StandardCommandBar.CmdCut, ConfigRes.GroupStandard));
				Assert.Equal("SELECT ;", editor.Text);

				// nothing selected: no cut or copy, but the clipboard's text can be pasted
				Assert.False(Invoke(StandardCommandBar.CmdCopy, ConfigRes.GroupStandard));
				Assert.False(Invoke(StandardCommandBar.CmdCut, ConfigRes.GroupStandard));
				Clipboard.SetText("42");
				Assert.True(Invoke(StandardCommandBar.CmdPaste, ConfigRes.GroupStandard));
				Assert.Equal("SELECT 42;", editor.Text);
			});
		}

		/// <summary>Ctrl+Z and Ctrl+Y in the editor undo and redo a typed key at a time, on the history Edit > Undo uses.</summary>
		[Fact]
		public void CtrlZAndCtrlYUndoAndRedoTheTypedKeys()
		{
			InNewSqlEditor("", editor =>
			{
				Type(editor, "ab");
				Press(editor, Keys.Control | Keys.Z);
				Assert.Equal("a", editor.Text);
				Press(editor, Keys.Control | Keys.Y);
				Assert.Equal("ab", editor.Text);
				Assert.True(Invoke(StandardCommandBar.CmdUndo, ConfigRes.GroupStandard));
				Assert.Equal("a", editor.Text);
			});
		}

		/// <summary>After Ctrl+Z the caret is where the undone key was, after Ctrl+Y just after the redone one, beside equal letters too.</summary>
		[Fact]
		public void TypingAfterUndoAndRedoGoesOnAtTheChange()
		{
			InNewSqlEditor("hello", editor =>
			{
				editor.Select(3, 0);
				Type(editor, "l");
				Press(editor, Keys.Control | Keys.Z);
				Press(editor, Keys.Control | Keys.Y);
				Type(editor, "#");
				Assert.Equal("hell#lo", editor.Text);
				Press(editor, Keys.Control | Keys.Z);
				Press(editor, Keys.Control | Keys.Z);
				Type(editor, "#");
				Assert.Equal("hel#lo", editor.Text);
			});
		}

		/// <summary>A word copied in the editor and pasted on a new last line is the word alone, for Edit > Undo and Ctrl+V too.</summary>
		[Fact]
		public void APasteAtTheEndOfTheTextAddsWhatIsShown()
		{
			InNewSqlEditor("abc def", editor =>
			{
				editor.Select(4, 3);
				Assert.True(Invoke(StandardCommandBar.CmdCopy, ConfigRes.GroupStandard));
				editor.Select(7, 0);
				Type(editor, "\r");
				Assert.True(Invoke(StandardCommandBar.CmdPaste, ConfigRes.GroupStandard));
				Type(editor, "Z");
				Assert.True(Invoke(StandardCommandBar.CmdUndo, ConfigRes.GroupStandard));
				Assert.Equal("abc def\ndef", editor.Text);
				Press(editor, Keys.Control | Keys.Z);
				Press(editor, Keys.Control | Keys.V);
				Assert.Equal("abc def\ndef", editor.Text);
			});
		}

		/// <summary>A click exactly at the right end of a line before a line end, then a key: the letter ends that line.</summary>
		[Fact]
		public void AClickExactlyAtALinesEndTypesThere()
		{
			InNewSqlEditor("BEGIN\nDECLARE x;", editor =>
			{
				System.Drawing.Point end = editor.GetPositionFromCharIndex(5);
				Send(editor, 0x201, 1, (end.Y + 3) << 16 | end.X);
				Send(editor, 0x202, 0, (end.Y + 3) << 16 | end.X);
				Type(editor, "S");
				Assert.Equal("BEGINS\nDECLARE x;", editor.Text);
			});
		}

		/// <summary>Up from a column as far right as the line above is long, then a key: the letter ends that line.</summary>
		[Fact]
		public void UpOntoALineAsLongAsTheColumnTypesAtItsEnd()
		{
			InNewSqlEditor("BEGIN\nDECLARE x;", editor =>
			{
				editor.Select(11, 0);
				Send(editor, 0x100, (int)Keys.Up, 0);
				Type(editor, "S");
				Assert.Equal("BEGINS\nDECLARE x;", editor.Text);
			});
		}

		/// <summary>Page Down drops the selection and the letter goes on the last line; Shift+Page Up selects up to line 1 and the letter replaces all of it.</summary>
		[Fact]
		public void PageDownDropsTheSelectionAndShiftPageUpExtendsIt()
		{
			InNewSqlEditor("BEGIN\nDECLARE x;\nEND;\nSELECT 1;", editor =>
			{
				editor.Select(0, 3);
				Press(editor, Keys.PageDown);
				Type(editor, "Q");
				Assert.Equal("BEGIN\nDECLARE x;\nEND;\nSELQECT 1;", editor.Text);
				editor.Select(editor.TextLength, 0);
				Press(editor, Keys.Shift | Keys.PageUp);
				Type(editor, "W");
				Assert.Equal("BEGIW", editor.Text);
			});
		}

		[Fact]
		public void WindowsDialogActivatesTheChosenDocument()
		{
			SqlDocument first = NewSqlDocument("SELECT 1;", false);
			SqlDocument second = NewSqlDocument("SELECT 2;", false);
			try
			{
				program.Run(() =>
				{
					Assert.Same(second.Window, ServiceManager.Windows.ActiveDocumentWindow);
					// the user picks the first document in Window > Windows... and presses Activate
					InWindowsDialog((form, list) =>
					{
						foreach (ListViewItem item in list.Items)
							item.Selected = item.Tag == first.Window;
						AllControls(form).OfType<Button>().Single(b => b.Name == "btActivate").PerformClick();
					});
					Assert.Same(first.Window, ServiceManager.Windows.ActiveDocumentWindow);
				});
			}
			finally
			{
				Close(first, second);
			}
		}

		[Fact]
		public void WindowsDialogClosesTheSelectedDocumentsAndStaysUsable()
		{
			IDocument[] documents = Enumerable.Range(0, 4).Select(i => (IDocument)NewSqlDocument("", false)).ToArray();
			IWindow[] windows = program.Run(() => documents.Select(d => { d.Modified = false; return (IWindow)d.Window; }).ToArray());
			IWindow[] rows = null, remaining = null;
			ListViewItem[] selected = null;
			object focused = null;
			try
			{
				// in Window > Windows... the user selects the rows of the first two documents, the upper
				// one focused, and presses Close Window(s)
				program.Run(() => InWindowsDialog((form, list) =>
				{
					rows = list.Items.Cast<ListViewItem>().Select(i => i.Tag as IWindow).Where(windows.Contains).ToArray();
					foreach (ListViewItem item in list.Items)
						item.Selected = item.Tag == rows[0] || item.Tag == rows[1];
					list.Items.Cast<ListViewItem>().First(i => i.Tag == rows[0]).Focused = true;
					AllControls(form).OfType<Button>().Single(b => b.Name == "btCloseWindow").PerformClick();
					remaining = list.Items.Cast<ListViewItem>().Select(i => i.Tag as IWindow).Where(windows.Contains).ToArray();
					selected = list.SelectedItems.Cast<ListViewItem>().ToArray();
					// what the list paints next: its focused row
					try
					{
						focused = list.FocusedItem;
					}
					catch (Exception ex)
					{
						focused = ex;
						list.Items.Clear(); // else closing the dialog throws it again
					}
					form.Close();
				}));
				Assert.Equal(rows.Skip(2), remaining);
				Assert.All(rows.Take(2), w => Assert.Null(((IDocumentWindow)w).Document));
				Assert.Same(Assert.Single(selected), focused);
			}
			finally
			{
				Close(program.Run(() => documents.Where(d => ServiceManager.Documents.Cast<IDocument>().Contains(d)).ToArray()));
			}
		}

		[Fact]
		public void ScriptWithAFailingMiddleStatementFails()
		{
			ProgramFixture.Execute("CREATE DATABASE IF NOT EXISTS " + Database);
			SqlDocument document = NewSqlDocument("SELECT 1;\nSELEC wrong;\nSELECT 3;\n", true);
			try
			{
				WaitFor(() => Invoke(SqlDocument.CmdExecute, ConfigRes.GroupDatabase));
				WaitFor(() => !document.IsExecuting);
				program.Run(() =>
				{
					TextBox log = AllControls(document.Views[ConfigRes.Data].Control).OfType<TextBox>().First();
					Assert.EndsWith(SR.SqlDocument_ScriptFailed, log.Text.TrimEnd());
				});
			}
			finally
			{
				Close(document);
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		[Fact]
		public void ExecPlanShowsEachStepWithItsDescriptionInAToolWindow()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".t (id INT PRIMARY KEY, name VARCHAR(9))");
			ProgramFixture.Execute("INSERT INTO " + Database + ".t VALUES (1, 'a'), (2, 'b'), (3, 'c')");
			SqlDocument document = NewSqlDocument("SELECT * FROM t;", true);
			try
			{
				WaitFor(() => Invoke(SqlDocument.CmdExecutionPlan, ConfigRes.GroupDatabase));
				program.Run(() =>
				{
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ExecutionPlanControl.WindowId);
					Assert.Same(window, ServiceManager.Windows.ActiveWindow);
					ExecutionPlanControl plan = (ExecutionPlanControl)window.HostedControl;
					Assert.Equal("SIMPLE SELECT from \"t\"", plan.Tree.SelectedNode.Text);
					Assert.Contains("Simple SELECT", plan.Description);
					Assert.Contains("Table: t", plan.Description);
					Assert.Contains("Rows: ", plan.Description);
					window.Close();
					Assert.False(window.Visible);
				});
			}
			finally
			{
				Close(document);
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		[Fact]
		public void ParameterValueBoxFollowsTheNullTickAndATypedValueIsUsed()
		{
			program.Run(() =>
			{
				ParametersControl editor = (ParametersControl)ServiceManager.Providers[0].CreateObject("ParametersEditor");
				JallaRel.MySql.MySqlParameter parameter = new JallaRel.MySql.MySqlParameter();
				parameter.ParameterName = "v";
				parameter.Value = DBNull.Value;
				using (Form form = new Form())
				{
					form.Controls.Add(editor);
					editor.Parameters = new System.Collections.ArrayList { parameter };
					form.Show();
					TextBox value = (TextBox)typeof(ParametersControl).GetField("edValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor);
					CheckBox isNull = AllControls(editor).OfType<CheckBox>().Single(c => c.Text == "NULL");
					Assert.True(isNull.Checked);
					Assert.False(value.Enabled);
					isNull.Checked = false;
					Assert.True(value.Enabled);
					value.Text = "hello";
					Assert.Equal("hello", parameter.Value);
				}
			});
		}

		[Fact]
		public void ShippedTemplatesAreListedAndTheWindowShowsNewOnes()
		{
			string file = null;
			try
			{
				program.Run(() =>
				{
					CodeTemplateHierarchy templates = (CodeTemplateHierarchy)((ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager)))[ServiceManager.Providers[0].Guid];
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
					window.Activate();
					TreeView tree = AllControls(window.HostedControl).OfType<TreeView>().First();
					Assert.Subset(new HashSet<string>(tree.Nodes.Cast<TreeNode>().Select(n => n.Text)), new HashSet<string> { "Select", "Insert", "Create Procedure" });

					// a template added to the folder is shown when the window is opened again
					file = Path.Combine(templates.RootFolder, "Added.snippet");
					File.Copy(Path.Combine(templates.RootFolder, "Select.snippet"), file);
					window.Close();
					window.Activate();
					Assert.Contains("Added.snippet", tree.Nodes.Cast<TreeNode>().Select(n => Path.GetFileName(((IFileSystemObject)n.Tag).Path)));
				});
			}
			finally
			{
				if (file != null)
					File.Delete(file);
			}
		}
	}
}
