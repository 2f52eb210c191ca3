using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.CodeTemplates;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The SQL editor as the program joins it: SQL documents made by the document service for the
	/// MySQL provider, their editor and parser, the MySQL executor against the private MariaDB
	/// (MYDEV_DB_HOST/PORT), the error list, completion and code templates.
	/// </summary>
	[Collection("Program")]
	public class SqlEditorTests
	{
		private const string Database = "sqleditor_test";
		private readonly ProgramFixture program;

		public SqlEditorTests(ProgramFixture program)
		{
			this.program = program;
		}

		#region Helpers

		private static long Scalar(string sql)
		{
			return Convert.ToInt64(ProgramFixture.Scalar(sql));
		}

		private static void CreateDatabase()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".customers (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(40))");
			ProgramFixture.Execute("INSERT INTO " + Database + ".customers (name) VALUES ('Ann'), ('Bob')");
		}

		/// <summary>Adds an open connection to the test database and makes it the current one.</summary>
		private IDataConnection Connect()
		{
			return program.Run(() =>
			{
				IDataConnection connection = ProgramFixture.Connect(Database);
				ServiceManager.Connections.CurrentConnection = connection;
				return connection;
			});
		}

		private void Disconnect(IDataConnection connection)
		{
			program.Run(() =>
			{
				connection.Close();
				ServiceManager.Connections.RemoveConnection(connection);
			});
		}

		/// <summary>A new SQL document opened in its window, as File > New SQL Editor opens it.</summary>
		private SqlDocument NewSqlDocument(string text)
		{
			return program.Run(() =>
			{
				Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(ConfigRes.CmdNewSqlEditor, ConfigRes.GroupStandard));
				SqlDocument document = (SqlDocument)ServiceManager.Documents.ActiveDocument;
				document.Sql = text;
				return document;
			});
		}

		private void Close(IDocument document)
		{
			program.Run(() =>
			{
				document.Modified = false;
				ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
			});
		}

		/// <summary>A new SQL document holding the text, the user's steps in it; closed after.</summary>
		private void InNewSqlDocument(string text, Action<SqlDocument> steps)
		{
			SqlDocument document = NewSqlDocument(text);
			try
			{
				steps(document);
			}
			finally
			{
				Close(document);
			}
		}

		/// <summary>Connected to the test database, a new SQL document holding the text with the user's steps in it; all closed and the database dropped after.</summary>
		private void InNewSqlDocumentOnTheDatabase(string text, Action<SqlDocument> steps)
		{
			IDataConnection connection = Connect();
			try
			{
				InNewSqlDocument(text, steps);
			}
			finally
			{
				Disconnect(connection);
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		/// <summary>Waits (off the UI thread) until the condition holds on the UI thread.</summary>
		private void WaitFor(Func<bool> condition, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!program.Run(condition))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Thread.Sleep(100);
			}
		}

		/// <summary>Runs the document's script by its Execute command, once enabled, and waits for the run's end.</summary>
		private void Execute(SqlDocument document)
		{
			WaitFor(() => ServiceManager.Commands.FindCommand(SqlDocument.CmdExecute, ConfigRes.GroupDatabase).Enabled, 10);
			program.Run(() => Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(SqlDocument.CmdExecute, ConfigRes.GroupDatabase)));
			WaitFor(() => !document.IsExecuting, 30);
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

		#endregion

		[Fact]
		public void ScriptRunsIntoTheResultGridTheStatusAndTheErrorList()
		{
			CreateDatabase();
			InNewSqlDocumentOnTheDatabase(
				"SELECT id, name FROM customers ORDER BY id;\n" +
				"INSERT INTO customers (name) VALUES ('Cy');\n" +
				"SELEC wrong FROM customers;\n", document =>
			{
				// the toolbar's Execute button comes on for a document with a connection, and runs it
				Execute(document);

				program.Run(() =>
				{
					// the select's rows are in the grid of the Data view
					Control data = document.Views[ConfigRes.Data].Control;
					DataGridView grid = AllControls(data).OfType<DataGridView>().First(g => g.Rows.Count > 0);
					Assert.Equal(2, grid.Rows.Count);
					Assert.Equal("Bob", Convert.ToString(grid.Rows[1].Cells[1].Value));
					Assert.Same(document.Views[ConfigRes.Data], document.Window.ActiveView);

					// the insert's row count went to the status line
					TextBox log = AllControls(data).OfType<TextBox>().First();
					Assert.Contains("1 row inserted", log.Text);

					// the faulty statement is in the Error List window, on its line
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
					Assert.True(window.Visible);
					ListViewItem item = ((ErrorListControl)window.HostedControl).List.Items.Cast<ListViewItem>().Single();
					IError error = (IError)item.Tag;
					Assert.Equal(ErrorCategory.Error, error.Category);
					Assert.Equal(3, error.Line);
					Assert.Equal("3", item.SubItems[1].Text);
					Assert.Contains("SQL syntax", item.SubItems[2].Text);
				});
				Assert.Equal(3L, Scalar("SELECT COUNT(*) FROM " + Database + ".customers"));
			});
		}

		/// <summary>The keys typed after File > New SQL Editor go into its editor, not into its window's view tabs.</summary>
		[Fact]
		public void NewSqlEditorHasTheKeyboardFocus()
		{
			InNewSqlDocument("", document =>
			{
				program.Run(() => Assert.True(document.Window.ActiveView.Control.Focused));
			});
		}

		/// <summary>A script's statements are in the SQL log only while the Output options log SQL documents.</summary>
		[Fact]
		public void SqlLogHasTheScriptOnlyWhenTheOutputOptionsLogSqlDocuments()
		{
			CreateDatabase();
			InNewSqlDocumentOnTheDatabase("SELECT 'logged' AS a;", document =>
			{
				try
				{
					foreach (bool log in new[] { false, true })
					{
						program.Run(() =>
						{
							ServiceManager.Options.SetValue("SqlLogSqlDocument", log);
							ServiceManager.Output.Clear("SQL Log");
						});
						Execute(document);
						// the log is written in order: once a line written after the run is there, the run's are too
						program.Run(() => ServiceManager.Output.OutputString("SQL Log", "-- run ended " + log));
						WaitFor(() => ServiceManager.Output.GetPane("SQL Log").Text.ToString().Contains("-- run ended " + log), 10);
						program.Run(() => Assert.Equal(log, ServiceManager.Output.GetPane("SQL Log").Text.ToString().Contains("'logged'")));
					}
				}
				finally
				{
					program.Run(() => ServiceManager.Options.SetValue("SqlLogSqlDocument", false));
				}
			});
		}

		/// <summary>
		/// A run with one result set shows the page of its grid, on the first run and on the next;
		/// a run with two shows the second.
		/// </summary>
		[Fact]
		public void SingleResultSetShowsItsGridPage()
		{
			CreateDatabase();
			InNewSqlDocumentOnTheDatabase(string.Empty, document =>
			{
				foreach (string sql in new[] { "SELECT id, name FROM customers;", "SELECT id, name FROM customers;", "SELECT id, name FROM customers;\nSELECT name FROM customers;" })
				{
					// each run is started from the script's page, as the user goes back to it
					program.Run(() => { document.Sql = sql; document.Window.ActiveView = document.Views[ConfigRes.Text]; });
					Execute(document);
					program.Run(() =>
					{
						TabPage shown = AllControls(document.Views[ConfigRes.Data].Control).OfType<TabPage>().Single(p => p.Visible);
						bool two = sql.Contains("\n");
						Assert.Equal(two ? "Result 2" : "Result 1", shown.Text);
						Assert.Equal(two ? 1 : 2, AllControls(shown).OfType<DataGridView>().First().Columns.Count);
					});
				}
			});
		}

		/// <summary>A value typed into a result column of a joined table is refused, not shown as written.</summary>
		[Fact]
		public void AResultValueOfAJoinedTableIsRefusedNotLost()
		{
			CreateDatabase();
			ProgramFixture.Execute("CREATE TABLE " + Database + ".orders (id INT PRIMARY KEY, customer_id INT)");
			ProgramFixture.Execute("INSERT INTO " + Database + ".orders VALUES (1, 2)");
			InNewSqlDocumentOnTheDatabase("SELECT o.id, c.name FROM orders o JOIN customers c ON c.id = o.customer_id", document =>
			{
				Execute(document);
				Assert.ThrowsAny<Exception>(() => program.Run(() =>
				{
					DataRowView row = AllControls(document.Views[ConfigRes.Data].Control).OfType<DataViewControl>().First().CurrentTable.DefaultView[0];
					row.BeginEdit();
					row["name"] = "Robert";
					row.EndEdit();
				}));
				Assert.Equal("Bob", ProgramFixture.Scalar("SELECT name FROM " + Database + ".customers WHERE id = 2"));
			});
		}

		/// <summary>
		/// A SELECT without tables after a failed statement adds nothing of its own to the Error
		/// List, while a statement that raises a warning still shows it.
		/// </summary>
		[Fact]
		public void FailedStatementsErrorIsNotShownAgainForTheNextSelect()
		{
			CreateDatabase();
			InNewSqlDocumentOnTheDatabase("SELECT 1 FROM no_such_table;\nSELECT 'x';\nSELECT 1/0;\n", document =>
			{
				Execute(document);
				program.Run(() =>
				{
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
					List<IError> errors = ((ErrorListControl)window.HostedControl).List.Items.Cast<ListViewItem>().Select(i => (IError)i.Tag).OrderBy(e => e.Line).ToList();
					Assert.Equal(new[] { 1, 3 }, errors.Select(e => e.Line));
					Assert.Equal(ErrorCategory.Error, errors[0].Category);
					Assert.Contains("Division by 0", errors[1].Description);
				});
			});
		}

		[Fact]
		public void NamedParametersAreAskedInTheParametersEditor()
		{
			CreateDatabase();
			InNewSqlDocumentOnTheDatabase("SELECT name, ':cid' AS text FROM customers WHERE id = :cid;\n", document =>
			{
				WaitFor(() => ServiceManager.Commands.FindCommand(SqlDocument.CmdExecute, ConfigRes.GroupDatabase).Enabled, 10);
				List<string> asked = new List<string>();
				program.Run(() =>
				{
					// the user gives :cid the value 2 in the parameters dialog and presses OK
					System.Windows.Forms.Timer user = new System.Windows.Forms.Timer();
					user.Interval = 200;
					user.Tick += (s, e) =>
					{
						Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ParametersForm);
						if (form == null)
							return;
						user.Stop();
						try
						{
							ListBox names = AllControls(form).OfType<ListBox>().First();
							asked.AddRange(names.Items.Cast<object>().Select(i => i.ToString()));
							AllControls(form).OfType<CheckBox>().First(c => c.Text == "NULL").Checked = false;
							TextBox value = AllControls(form).OfType<TextBox>().Last(t => !t.ReadOnly);
							value.Text = "2";
							form.DialogResult = DialogResult.OK;
						}
						finally
						{
							if (form.Visible)
								form.Close();
						}
					};
					user.Start();
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(SqlDocument.CmdExecute, ConfigRes.GroupDatabase));
					user.Dispose();
				});
				WaitFor(() => !document.IsExecuting, 30);
				program.Run(() =>
				{
					Assert.Equal(new[] { "cid" }, asked.ToArray());
					DataGridView grid = AllControls(document.Views[ConfigRes.Data].Control).OfType<DataGridView>().First(g => g.Rows.Count > 0);
					Assert.Equal(1, grid.Rows.Count);
					Assert.Equal("Bob", Convert.ToString(grid.Rows[0].Cells[0].Value));
					Assert.Equal(":cid", Convert.ToString(grid.Rows[0].Cells[1].Value));
				});
			});
		}

		[Fact]
		public void ParserColoursAndOutlinesTheScript()
		{
			string script = "-- totals\nSELECT name, 'x' FROM customers;\n/* more */\nDELIMITER //\n" +
				"CREATE PROCEDURE clean(IN p_id INT)\nBEGIN\n  DELETE FROM orders WHERE id = p_id;\nEND //\nDELIMITER ;\n";
			InNewSqlDocument(script, document =>
			{
				program.Run(() =>
				{
					RichTextBox editor = (RichTextBox)document.TextEditor;
					Func<string, Color> colour = word =>
					{
						editor.Select(editor.Text.IndexOf(word), word.Length);
						return editor.SelectionColor;
					};
					Color keyword = colour("SELECT");
					Assert.Equal(keyword, colour("DELETE"));
					Assert.NotEqual(colour("customers"), keyword);
					Assert.NotEqual(colour("'x'"), keyword);
					Assert.NotEqual(colour("'x'"), colour("customers"));
					Assert.Equal(colour("-- totals"), colour("/* more */"));
					Assert.NotEqual(colour("-- totals"), colour("customers"));

					// View > Doc Outline shows the outline of the active editor
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(
						JallaRel.DbTools.Textual.UI.TextEditorUI.CmdViewDocOutline, ConfigRes.GroupStandard));
				});
				TreeView outline = null;
				WaitFor(() =>
				{
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.OutlineWindowId);
					outline = AllControls(window.HostedControl).OfType<SyntaxOutlineControl>().FirstOrDefault(c => c.Visible);
					return outline != null && outline.Nodes.Count == 1 && outline.Nodes[0].Nodes.Count == 2;
				}, 15);
				program.Run(() =>
				{
					Assert.Equal(new[] { "SELECT", "clean" }, outline.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

					// the navigation bar above the editor follows the caret into the procedure
					TextEditor editor = (TextEditor)document.TextEditor;
					editor.Select(editor.Text.IndexOf("DELETE"), 0);
					Assert.Equal("clean", ((string)editor.NavigationBar.TypesCombo.SelectedItem).Split('(')[0]);
				});
			});
		}

		[Fact]
		public void DocOutlineShowsAFileAsSoonAsItIsOpenedOrActivated()
		{
			string[] files = new[] { "SELECT 1;\nSELECT 2;\nSELECT 3;\n", "SELECT 4;\n" }.Select(text =>
			{
				string file = Path.Combine(Path.GetTempPath(), "outline_" + Guid.NewGuid().ToString("N") + ".sql");
				File.WriteAllText(file, text);
				return file;
			}).ToArray();
			Func<string, int, bool> shows = (file, statements) =>
			{
				TreeView outline = AllControls(ServiceManager.Windows.FindToolWindow(ConfigRes.OutlineWindowId).HostedControl).OfType<SyntaxOutlineControl>().FirstOrDefault(c => c.Visible);
				return outline != null && outline.Nodes.Count == 1 && outline.Nodes[0].Text == Path.GetFileName(file) && outline.Nodes[0].Nodes.Count == statements;
			};
			try
			{
				// View > Doc Outline shown, File > Open File of the two, one after the other
				program.Run(() => ServiceManager.Commands.InvokeCommand(JallaRel.DbTools.Textual.UI.TextEditorUI.CmdViewDocOutline, ConfigRes.GroupStandard));
				foreach (string file in files)
					program.Run(() => ProgramFixture.AnswerDialog(dialog =>
					{
						AllControls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
						AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
					}, () => ServiceManager.Commands.InvokeCommand(ConfigRes.CmdOpenFile, ConfigRes.GroupStandard)));
				WaitFor(() => shows(files[1], 1), 10);

				// Window > Windows... > Activate of the first: its outline, with no edit
				program.Run(() => ServiceManager.Documents.FindDocument(files[0]).Window.Activate());
				WaitFor(() => shows(files[0], 3), 10);
			}
			finally
			{
				program.Run(() =>
				{
					foreach (string file in files)
					{
						ServiceManager.Documents.CloseDocument(ServiceManager.Documents.FindDocument(file), SaveChanges.No);
						File.Delete(file);
					}
				});
			}
		}

		[Fact]
		public void NamesAreDrawnAsWideAsTheCaretStepsOverThem()
		{
			InNewSqlDocument("SELECT five, customer_id, 'a;b'", document =>
			{
				program.Run(() =>
				{
					// the text box draws a name's run whole (as the graphics measure it) and puts the
					// caret letter by letter: no gap after the name that the text does not have
					RichTextBox editor = (RichTextBox)document.TextEditor;
					using (Graphics graphics = editor.CreateGraphics())
						foreach (string name in new[] { "five", "customer_id" })
						{
							int start = editor.Text.IndexOf(name);
							Assert.Equal(graphics.MeasureString(name, editor.Font, PointF.Empty, StringFormat.GenericTypographic).Width,
								editor.GetPositionFromCharIndex(start + name.Length).X - editor.GetPositionFromCharIndex(start).X);
						}
				});
			});
		}

		[Fact]
		public void CompletionAfterFromOffersTheDatabasesTables()
		{
			CreateDatabase();
			InNewSqlDocumentOnTheDatabase("SELECT * FROM ", document =>
			{
				ListBox list = null;
				WaitFor(() =>
				{
					TextEditor editor = (TextEditor)document.TextEditor;
					editor.Select(editor.TextLength, 0);
					editor.ShowCompletionList();
					list = editor.Controls.OfType<ListBox>().FirstOrDefault(l => l.Visible);
					return list != null && list.Items.Contains("customers");
				}, 30);
				// after FROM only names that fit there: the tables of the connection's database and the
				// databases, no keywords and no tables of other databases
				program.Run(() =>
				{
					List<string> items = list.Items.Cast<string>().ToList();
					Assert.DoesNotContain("WHERE", items);
					Assert.Contains(Database, items);
					Assert.DoesNotContain("user", items);
				});
			});
		}

		[Fact]
		public void CompletionAfterAnAliasOffersTheColumnsOfItsTable()
		{
			CreateDatabase();
			// the alias "c" is declared after the caret's line: the contexts take the columns of
			// the table it stands for from the connection
			InNewSqlDocumentOnTheDatabase("SELECT c.\n  FROM customers c;", document =>
			{
				ListBox list = null;
				WaitFor(() =>
				{
					TextEditor editor = (TextEditor)document.TextEditor;
					editor.Select(editor.Text.IndexOf("c.") + 2, 0);
					editor.ShowCompletionList();
					list = editor.Controls.OfType<ListBox>().FirstOrDefault(l => l.Visible);
					return list != null && list.Items.Contains("name");
				}, 30);
				program.Run(() =>
				{
					List<string> items = list.Items.Cast<string>().ToList();
					Assert.Contains("id", items);
					Assert.DoesNotContain("customers", items);
					Assert.DoesNotContain("FROM", items);
				});
			});
		}

		[Fact]
		public void CompletionListsProceduresAfterCallAndFunctionsAfterTheDatabaseAfterTheirFoldersAreRefreshed()
		{
			CreateDatabase();
			ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".add_order(IN n INT) SELECT n");
			ProgramFixture.Execute("CREATE FUNCTION " + Database + ".order_count(n INT) RETURNS INT RETURN n");
			InNewSqlDocumentOnTheDatabase("CALL ", document =>
			{
				TextEditor editor = (TextEditor)document.TextEditor;
				Func<string, List<string>> listed = text =>
				{
					document.Sql = text;
					editor.Select(editor.TextLength, 0);
					editor.ShowCompletionList();
					ListBox list = editor.Controls.OfType<ListBox>().FirstOrDefault(l => l.Visible);
					return list == null ? new List<string>() : list.Items.Cast<string>().ToList();
				};
				WaitFor(() => listed("CALL ").Contains("add_order"), 30);
				// the Explorer's refresh of the routines' folders, as after a routine is saved
				program.Run(() =>
				{
					IHierarchy hierarchy = ServiceManager.Connections.CurrentConnection.GetNestedHierarchy();
					foreach (string folder in new[] { "Procedures", "Functions" })
						hierarchy.StartRefresh(hierarchy.GetChildren(null).Cast<INode>().First(node => node.Text == folder));
				});
				program.Run(() =>
				{
					List<string> call = listed("CALL ");
					List<string> schema = listed("SELECT " + Database + ".");
					Assert.Contains("add_order", call);
					Assert.DoesNotContain("order_count", call);
					Assert.Contains("order_count", schema);
					Assert.DoesNotContain("add_order", schema);
				});
			});
		}

		[Fact]
		public void LettersTypedWhileTheCompletionListIsOpenSelectTheNameTheyStart()
		{
			CreateDatabase();
			ProgramFixture.Execute("CREATE TABLE " + Database + ".orders (id INT)");
			InNewSqlDocumentOnTheDatabase("SELECT * FROM ", document =>
			{
				TextEditor editor = null;
				System.Reflection.MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				WaitFor(() =>
				{
					editor = (TextEditor)document.TextEditor;
					editor.Select(editor.TextLength, 0);
					keyDown.Invoke(editor, new object[] { new KeyEventArgs(Keys.Control | Keys.Space) });
					ListBox list = editor.Controls.OfType<ListBox>().FirstOrDefault(l => l.Visible);
					return list != null && list.Items.Contains("orders") && list.Items.Contains("customers");
				}, 30);
				// the letters go into the editor as typed; Enter then puts in the name they start
				program.Run(() =>
				{
					System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
					foreach (char c in "or")
						wndProc.Invoke(editor, new object[] { Message.Create(editor.Handle, 0x102, (IntPtr)c, IntPtr.Zero) });
				});
				program.Run(() =>
				{
					Assert.Equal("SELECT * FROM or", editor.Text);
					keyDown.Invoke(editor, new object[] { new KeyEventArgs(Keys.Enter) });
					Assert.Equal("SELECT * FROM orders", editor.Text);
				});
			});
		}

		[Fact]
		public void TemplateIsFoundAndInserted()
		{
			SqlDocument document = NewSqlDocument("SELECT 1;\n");
			string file = null;
			try
			{
				program.Run(() =>
				{
					Guid provider = ServiceManager.Providers[0].Guid;
					CodeTemplateHierarchy templates = (CodeTemplateHierarchy)((ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager)))[provider];
					file = Path.Combine(templates.RootFolder, "SelectCount.snippet");
					File.WriteAllText(file,
						"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
						"<CodeSnippets><CodeSnippet Format=\"1.0.0\"><Header><Title>SelectCount</Title><Shortcut>selc</Shortcut>" +
						"<Description>Count rows</Description></Header><Snippet><Declarations><Literal><ID>table</ID><Default>customers</Default></Literal></Declarations>" +
						"<Code Language=\"SQL (JallaRel)\"><![CDATA[SELECT COUNT(*) FROM $table$;]]></Code></Snippet></CodeSnippet></CodeSnippets>");
					templates.StartRefresh(null);

					// the templates window lists it
					IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId);
					window.Activate();
					TreeView tree = AllControls(window.HostedControl).OfType<TreeView>().First();
					TreeNode node = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "SelectCount");

					// typing its shortcut and Tab in the editor inserts it
					document.Window.Activate();
					TextEditor editor = (TextEditor)document.TextEditor;
					editor.Select(editor.TextLength, 0);
					editor.SelectedText = "selc";
					Assert.True(editor.ExpandTemplate());
					Assert.Equal("SELECT 1;\nSELECT COUNT(*) FROM customers;", editor.Text);
				});
			}
			finally
			{
				if (file != null)
					File.Delete(file);
				Close(document);
			}
		}

		[Fact]
		public void InsertTemplateListsNestedTemplatesAndInsertsTheChosenOne()
		{
			SqlDocument document = NewSqlDocument("SELECT 1;\n");
			string folder = null;
			try
			{
				program.Run(() =>
				{
					Guid provider = ServiceManager.Providers[0].Guid;
					CodeTemplateHierarchy templates = (CodeTemplateHierarchy)((ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager)))[provider];
					folder = Path.Combine(templates.RootFolder, "NestedQueries");
					Directory.CreateDirectory(folder);
					File.WriteAllText(Path.Combine(folder, "SelectAll.snippet"),
						"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
						"<CodeSnippets><CodeSnippet Format=\"1.0.0\"><Header><Title>SelectAll</Title><Shortcut>sela</Shortcut>" +
						"<Description>All rows</Description></Header><Snippet><Declarations><Literal><ID>table</ID><Default>customers</Default></Literal></Declarations>" +
						"<Code Language=\"SQL (JallaRel)\"><![CDATA[SELECT * FROM $table$;]]></Code></Snippet></CodeSnippet></CodeSnippets>");
					templates.StartRefresh(null);

					// Edit > Insert Template lists the templates of the provider, nested ones too
					document.Window.Activate();
					((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands(); // as on the program's idle
					TextEditor editor = (TextEditor)document.TextEditor;
					editor.Select(editor.TextLength, 0);
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(JallaRel.DbTools.Textual.UI.TextEditorUI.CmdEditInsertTemplate, ConfigRes.GroupStandard));
					ListBox list = editor.Controls.OfType<ListBox>().Single(l => l.Visible);
					Assert.Contains("SelectAll", list.Items.Cast<string>());

					// the list's provider gives the chosen template for insertion
					JallaRel.DbTools.IntelliSense.SnippetsProvider snippets = new JallaRel.DbTools.IntelliSense.SnippetsProvider(null, provider);
					snippets.SelIndex = list.Items.IndexOf("SelectAll");
					QWhale.Syntax.ClosingEventArgs e = new QWhale.Syntax.ClosingEventArgs(true, snippets);
					snippets.OnClosePopup(editor, e);
					Assert.False(e.Handled);
					editor.InsertCodeSnippet((QWhale.Syntax.ICodeSnippet)((System.Collections.IList)e.Provider)[e.Provider.SelIndex]);
					Assert.Equal("SELECT 1;\nSELECT * FROM customers;", editor.Text);
					list.Visible = false;
				});
			}
			finally
			{
				if (folder != null)
					Directory.Delete(folder, true);
				Close(document);
			}
		}

		[Fact]
		public void CompleteWordCompletesTheOnlyMatchingName()
		{
			InNewSqlDocument("SELECT 1;\nSELE", document =>
			{
				program.Run(() =>
				{
					document.Window.Activate();
					((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands(); // as on the program's idle
					TextEditor editor = (TextEditor)document.TextEditor;
					editor.Select(editor.TextLength, 0);
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(JallaRel.DbTools.Textual.UI.TextEditorUI.CmdEditCompleteWord, ConfigRes.GroupStandard));
					Assert.Equal("SELECT 1;\nSELECT", editor.Text);

					// more than one name fits "S": the list is shown and the text stays
					editor.SelectedText = ";\nS";
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(JallaRel.DbTools.Textual.UI.TextEditorUI.CmdEditCompleteWord, ConfigRes.GroupStandard));
					Assert.Equal("SELECT 1;\nSELECT;\nS", editor.Text);
					ListBox list = editor.Controls.OfType<ListBox>().Single(l => l.Visible);
					Assert.Contains("SELECT", list.Items.Cast<string>());
					list.Visible = false;
				});
			});
		}
	}
}
