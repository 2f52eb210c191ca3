/*
 * Drives the running program through its explorer, object documents, commands and dialogs against
 * a schema made anew for each test, then checks the outcome on the server by querying
 * information_schema through ProgramFixture. Each test passes a lambda to WithConnection, which
 * recreates the schema with an item table and an item_view view, opens a connection inside
 * program.Run and hands the lambda that connection's node hierarchy. Afterwards it closes every
 * object document, the connection and the schema. Child finds explorer nodes by their text, Open
 * and ClickMenu act as a user's double-click or menu click would, and EditItems and Save answer
 * the dialogs that property editors and saves open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Object documents opened from the Database Explorer: the text view of a view saved to the
	/// server, a faulty text that leaves the object as it was, and a new table made in the design
	/// view.
	/// </summary>
	[Collection("Program")]
	public class ObjectDocumentTests
	{
		/// <summary>
		/// Schema that every test here drops and recreates; the SQL in the tests concatenates it
		/// unquoted, so it has to stay a plain identifier.
		/// </summary>
		private const string Database = "objdoc_test";
		/// <summary>
		/// Fixture that xunit gives to every class of the "Program" collection; tests in one
		/// collection never run in parallel, and these share one program and one server.
		/// </summary>
		private readonly ProgramFixture program;

		public ObjectDocumentTests(ProgramFixture program)
		{
			this.program = program;
		}

		/// <summary>
		/// Returns the first child of parent whose Text equals text exactly, or null when none
		/// matches; the tests pass a null parent to reach top-level folders such as "Views" or
		/// "Tables".
		/// </summary>
		private static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			return hierarchy.GetChildren(parent).Cast<INode>().FirstOrDefault(n => n.Text == text);
		}

		/// <summary>
		/// Runs the query and gives its single value as text, so numbers such as counts compare
		/// with strings like "5".
		/// </summary>
		private static string Scalar(string sql)
		{
			return Convert.ToString(ProgramFixture.Scalar(sql));
		}

		/// <summary>
		/// Runs the call with a connection to the test database open in the explorer.
		/// </summary>
		private void WithConnection(Action<IHierarchy> call)
		{
			// Every test starts from a known state: the schema is dropped if an earlier run left
			// it, then recreated with item (id primary key, name VARCHAR(20)) and item_view
			// selecting only id, which the view tests later change or copy.
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".item (id INT PRIMARY KEY, name VARCHAR(20))");
			ProgramFixture.Execute("CREATE VIEW " + Database + ".item_view AS SELECT id FROM " + Database + ".item");
			// The outer finally drops the schema even when the program run or an assertion throws.
			try
			{
				// Everything that touches the program's services runs inside program.Run; the
				// setup and cleanup SQL around it runs outside.
				program.Run(() =>
				{
					// The first registered provider makes a connection support, which is pointed
					// at the test schema before the connection is added to the program's
					// connection list.
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					support.ConnectionString = ProgramFixture.ConnectionString(Database);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						connection.SavePassword = true;
						connection.Open();
						// The test body gets the nested hierarchy of the open connection; its
						// top-level nodes are the folders the tests look up, such as Tables,
						// Views, Procedures, Functions and UDFs.
						call(connection.GetNestedHierarchy());
					}
					finally
					{
						// Every object document still open is closed with SaveChanges.No, so
						// edited or faulty text is dropped rather than saved; the list is copied
						// with ToList first because closing removes documents from the collection
						// being enumerated.
						foreach (IDocument d in ServiceManager.Documents.Cast<IDocument>().Where(d => d is DbObjectDocument).ToList()) ServiceManager.Documents.CloseDocument(d, SaveChanges.No);
						// The connection is closed and removed from the list, so the next test
						// adds its own.
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					}
				});
			}
			finally
			{
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			}
		}

		/// <summary>Opens the object of the node as a double-click does.</summary>
		private static DbObjectDocument Open(INode node)
		{
			((Node)node).OnDoubleClick();
			// OnDoubleClick leaves the opened document active; the as-cast gives null, and the
			// assertion fails, when the active document is not an object document.
			DbObjectDocument document = ServiceManager.Documents.ActiveDocument as DbObjectDocument;
			Assert.NotNull(document);
			return document;
		}

		[Fact]
		public void ViewTextIsSavedToTheServer()
		{
			WithConnection(hierarchy =>
			{
				// Child returns null for a missing folder or view, and the cast to Node in Open
				// then throws.
				INode view = Child(hierarchy, Child(hierarchy, null, "Views"), "item_view");
				DbObjectDocument document = Open(view);
				// The Text view is found by its ConfigRes.Text key, must be visible, and is made
				// active; the view's current definition is expected to contain a select.
				IDocumentView text = document.Views[ConfigRes.Text];
				Assert.True(text.Visible);
				document.Window.ActiveView = text;
				Assert.Contains("select", document.Text.ToLower());

				// Replacing the whole editor text marks the document modified; a successful save
				// returns true and clears the flag.
				document.TextEditor.Text = "CREATE VIEW item_view AS SELECT id, name FROM item";
				Assert.True(document.Modified);
				Assert.True(ServiceManager.Documents.SaveDocument(document, false, null));
				Assert.False(document.Modified);
				// The server stores view definitions with backquoted column names, so finding
				// `name` in VIEW_DEFINITION shows the second column reached the server and not
				// only the editor.
				Assert.Contains("`name`", Scalar("SELECT VIEW_DEFINITION FROM information_schema.VIEWS WHERE TABLE_SCHEMA = '" + Database + "'"));
			});
		}

		[Fact]
		public void FaultyTextLeavesTheObjectAsItWas()
		{
			WithConnection(hierarchy =>
			{
				DbObjectDocument document = Open(Child(hierarchy, Child(hierarchy, null, "Views"), "item_view"));
				document.Window.ActiveView = document.Views[ConfigRes.Text];
				// SELEC makes the text a syntax error, so the save has to fail.
				document.TextEditor.Text = "CREATE VIEW item_view AS SELEC id FROM item";
				// A refused save returns false and keeps the document modified, so the edit stays
				// in the editor.
				Assert.False(ServiceManager.Documents.SaveDocument(document, false, null));
				Assert.True(document.Modified);

				// The server's message must be the only row of the error list, with its text in
				// the third column (SubItems index 2); Single fails on zero or several rows.
				IToolWindow window = ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
				ListViewItem item = ((ErrorListControl)window.HostedControl).List.Items.Cast<ListViewItem>().Single();
				Assert.Contains("SQL syntax", item.SubItems[2].Text);
				// The stored definition still equals the original view's in the server's own form,
				// with fully qualified, backquoted names, so nothing was changed.
				Assert.Equal("select `objdoc_test`.`item`.`id` AS `id` from `objdoc_test`.`item`",
					Scalar("SELECT VIEW_DEFINITION FROM information_schema.VIEWS WHERE TABLE_SCHEMA = '" + Database + "'"));
			});
		}

		[Fact]
		public void FailedSaveOfAFunctionShowsTheServersErrorInTheErrorList()
		{
			WithConnection(hierarchy =>
			{
				// The function is made directly on the server with a BEGIN...END body over several
				// lines; the test then opens it from the explorer.
				ProgramFixture.Execute("CREATE FUNCTION " + Database + ".one() RETURNS INT BEGIN\n  RETURN 1;\nEND");
				DbObjectDocument document = Open(Child(hierarchy, Child(hierarchy, null, "Functions"), "one"));
				IToolWindow window = ServiceManager.Windows.FindToolWindow(ErrorListControl.ErrorListWindowId);
				// The error list is hidden first, so the check below shows that the failed save
				// brought it back into view.
				window.Visible = false;
				// A dangling + after RETURN 1 makes the body a syntax error.
				document.TextEditor.Text = document.Text.Replace("RETURN 1;", "RETURN 1 +;");
				((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands(); // as on the program's idle
				// Commands are refreshed first, as on the program's idle; the save then goes
				// through the standard group's Save File command, which must report Handled even
				// though the save fails.
				Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(StandardCommandBar.CmdSaveFile, ConfigRes.GroupStandard));

				// The failed command save shows the error list again with the server's syntax
				// error, and the document stays modified.
				Assert.True(window.Visible);
				Assert.Contains(((ErrorListControl)window.HostedControl).List.Items.Cast<ListViewItem>(), i => i.SubItems[2].Text.Contains("SQL syntax"));
				Assert.True(document.Modified);
			});
		}

		/// <summary>
		/// Stands for the property grid when it opens a "..." editor: the edited property and
		/// the dialog, which the test answers.
		/// </summary>
		private sealed class GridContext : ITypeDescriptorContext, IWindowsFormsEditorService
		{
			/// <summary>
			/// Instance and PropertyDescriptor tell the collection editor which object and property
			/// it is editing.
			/// </summary>
			public object Instance { get; set; }
			public PropertyDescriptor PropertyDescriptor { get; set; }
			/// <summary>
			/// Called in place of showing the dialog: it gets the editor's form, fills it and
			/// returns the result the grid would get from the user.
			/// </summary>
			public Func<Form, DialogResult> Answer;
			public IContainer Container { get { return null; } }
			/// <summary>
			/// Only the editor service is offered, since the UITypeEditor asks for it to show its
			/// dialog; any other service request gets null.
			/// </summary>
			public object GetService(Type type) { return type == typeof(IWindowsFormsEditorService) ? this : null; }
			/// <summary>
			/// The change is always allowed, and change notices are ignored.
			/// </summary>
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
			public DialogResult ShowDialog(Form dialog) { return Answer(dialog); }
			/// <summary>
			/// Drop-down requests do nothing; only dialog editors are answered here.
			/// </summary>
			public void DropDownControl(Control control) { }
			public void CloseDropDown() { }
		}

		/// <summary>
		/// Edits a collection of the design view's table (Columns, Indexes) through its "..."
		/// dialog: the answer gets the dialog's new-item call and returns the items it keeps.
		/// </summary>
		private static void EditItems(DbTable table, string property, Func<Func<DbObject>, object[]> items)
		{
			// One object stands for both the grid and the editor service; the property is looked
			// up by name through TypeDescriptor, so a wrong name gives null and fails below.
			GridContext grid = new GridContext { Instance = table, PropertyDescriptor = TypeDescriptor.GetProperties(table)[property] };
			// The answer works on the collection editor's form by reflection: its non-public
			// CreateInstance makes a new item as the dialog's Add button would, and the callback
			// gets that call to make as many items as it needs.
			grid.Answer = dialog =>
			{
				MethodInfo create = dialog.GetType().GetMethod("CreateInstance", BindingFlags.NonPublic | BindingFlags.Instance);
				// The array the callback returns becomes the dialog's whole item list before OK is
				// reported, so existing items are kept only if the callback includes them, as the
				// later tests do with Concat.
				dialog.GetType().GetProperty("Items", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog,
					items(() => (DbObject)create.Invoke(dialog, new object[] { typeof(DbObject) })));
				return DialogResult.OK;
			};
			// The editor is the one declared for the property; EditValue shows the dialog through
			// the context, and its result is written back to the table with SetValue.
			UITypeEditor editor = (UITypeEditor)grid.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
			grid.PropertyDescriptor.SetValue(table, editor.EditValue(grid, grid, grid.PropertyDescriptor.GetValue(table)));
		}

		[Fact]
		public void NewTableIsMadeInTheDesignView()
		{
			WithConnection(hierarchy =>
			{
				// The connection support gives the database object for the test schema;
				// CreateNewObject uses it to make a new table named "made" and open it as the
				// active document.
				MySqlDatabase database = ((MySqlDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).GetDatabase(Database);
				NewMySqlObjectForm.CreateNewObject("made", database, GlossaryRes.Table);
				DbObjectDocument document = (DbObjectDocument)ServiceManager.Documents.ActiveDocument;
				// The design view's control is the object editor; its LocalObject is the unsaved
				// table being designed.
				DbObjectEditor editor = (DbObjectEditor)document.Views[ConfigRes.Design].Control;

				// the Columns "..." dialog adds two columns of the table's column type
				EditItems((DbTable)editor.LocalObject, "Columns", create =>
				{
					// The first create() must give a MySqlColumn, so the dialog makes columns of
					// the table's own column type; the second item is cast without that check.
					MySqlColumn id = Assert.IsType<MySqlColumn>(create());
					MySqlColumn label = (MySqlColumn)create();
					id.Name = "id";
					id.DataType = "INT";
					id.Nullable = false;
					label.Name = "label";
					label.DataType = "VARCHAR(30)";
					// Only the two new columns are returned, so the new table has exactly these,
					// in this order.
					return new object[] { id, label };
				});

				Assert.True(ServiceManager.Documents.SaveDocument(document, false, null));
				// GROUP_CONCAT ordered by ORDINAL_POSITION joins the column names with commas in
				// table order, so "id,label" checks both the names and their order.
				Assert.Equal("id,label", Scalar("SELECT GROUP_CONCAT(COLUMN_NAME ORDER BY ORDINAL_POSITION) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = '" + Database + "' AND TABLE_NAME = 'made'"));
				// After the save the Tables folder lists the new table, and the document text is
				// the table's CREATE TABLE statement.
				Assert.NotNull(Child(hierarchy, Child(hierarchy, null, "Tables"), "made"));
				Assert.Contains("CREATE TABLE `made`", document.Text);
			});
		}

		[Fact]
		public void NewUdfKeepsItsReturnTypeAfterTheSave()
		{
			WithConnection(hierarchy =>
			{
				// The finally drops the function even when an assertion fails; it is dropped by
				// bare name, without the test schema.
				try
				{
					// New UDF in the UDFs folder's context menu opens a new document for the
					// function.
					ClickMenu(hierarchy, Child(hierarchy, null, "UDFs"), MySqlSR.NewUdf);
					DbObjectDocument document = (DbObjectDocument)ServiceManager.Documents.ActiveDocument;
					// the design view's grid takes the values as typed into it
					GridItem root = Grid(document.Views[ConfigRes.Design].Control).SelectedGridItem;
					while (root.Parent != null)
						root = root.Parent;
					foreach (string[] value in new[] { new[] { "Library", "ha_sphinx.so" }, new[] { "Name", "sphinx_snippets" } })
					{
						GridItem item = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).First(g => g.Label == value[0]);
						// The grid entry's non-public SetValue(object, out string) is called by
						// reflection with the value as text, so the grid's own conversion and
						// change handling run; the out argument is not checked.
						item.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(item, new object[] { value[1], null });
					}
					Assert.True(Save(document));
					// Refreshing the UDFs folder opens a dialog that is answered Yes; the
					// refreshed node must then give DDL with RETURNS STRING.
					ProgramFixture.AnswerDialog(form => form.DialogResult = DialogResult.Yes, () => hierarchy.StartRefresh(Child(hierarchy, null, "UDFs")));
					INode node = Child(hierarchy, Child(hierarchy, null, "UDFs"), "sphinx_snippets");
					Assert.Contains("RETURNS STRING", ((DbObject)((Node)node).NodeObject).GetDdlText(null));
				}
				finally
				{
					ProgramFixture.Execute("DROP FUNCTION IF EXISTS sphinx_snippets");
				}
			});
		}

		/// <summary>
		/// Saves the document as File > Save does, answering Yes to its question; a message
		/// of a failed save is closed too.
		/// </summary>
		private static bool Save(DbObjectDocument document)
		{
			// AnswerDialog sets Yes on the dialog that opens while the save runs; the save's
			// result is carried out of the callback through saved.
			bool saved = false;
			ProgramFixture.AnswerDialog(form => form.DialogResult = DialogResult.Yes, () => saved = ServiceManager.Documents.SaveDocument(document, false, null));
			return saved;
		}

		[Fact]
		public void EachSaveOfATableSendsOnlyItsOwnChange()
		{
			WithConnection(hierarchy =>
			{
				DbObjectDocument document = Open(Child(hierarchy, Child(hierarchy, null, "Tables"), "item"));
				// The design view is made active before its table is edited.
				document.Window.ActiveView = document.Views[ConfigRes.Design];
				DbObjectEditor editor = (DbObjectEditor)document.Views[ConfigRes.Design].Control;

				// First save: ship_code is appended after the existing columns, which are passed
				// back so that they are kept.
				EditItems((DbTable)editor.LocalObject, "Columns", create =>
				{
					DbColumn column = (DbColumn)create();
					column.Name = "ship_code";
					column.DataType = "VARCHAR(10)";
					return ((DbTable)editor.LocalObject).Columns.Cast<object>().Concat(new object[] { column }).ToArray();
				});
				Assert.True(Save(document));
				// Second save: an index on the new column is appended to the table's existing
				// indexes.
				EditItems((DbTable)editor.LocalObject, "Indexes", create =>
				{
					DbIndex index = (DbIndex)create();
					index.Name = "ix_ship";
					index.ColumnNames = "ship_code";
					return ((DbTable)editor.LocalObject).Indexes.Cast<object>().Concat(new object[] { index }).ToArray();
				});
				Assert.True(Save(document));
				// Third save: only the length of name changes; the callback edits the existing
				// column object and returns the column list unchanged.
				EditItems((DbTable)editor.LocalObject, "Columns", create =>
				{
					((DbColumn)((DbTable)editor.LocalObject).Columns["name"]).DataType = "VARCHAR(40)";
					return ((DbTable)editor.LocalObject).Columns.Cast<object>().ToArray();
				});
				Assert.True(Save(document));

				// If a later save repeated an earlier change, such as adding ship_code again, the
				// server would refuse it and Save would have returned false above.
				Assert.False(document.Modified);
				// DATA_TYPE carries no length, so both text columns read "varchar"; the new length
				// of name is checked on its own as 40.
				Assert.Equal("id int,name varchar,ship_code varchar", Scalar("SELECT GROUP_CONCAT(COLUMN_NAME, ' ', DATA_TYPE ORDER BY ORDINAL_POSITION) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = '" + Database + "' AND TABLE_NAME = 'item'"));
				Assert.Equal("40", Scalar("SELECT CHARACTER_MAXIMUM_LENGTH FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = '" + Database + "' AND TABLE_NAME = 'item' AND COLUMN_NAME = 'name'"));
				// STATISTICS has a row per indexed column; the row of ix_ship must name ship_code.
				Assert.Equal("ship_code", Scalar("SELECT COLUMN_NAME FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = '" + Database + "' AND INDEX_NAME = 'ix_ship'"));
			});
		}

		[Fact]
		public void NewRoutineIsSavedUnderTheNameInItsText()
		{
			WithConnection(hierarchy =>
			{
				MySqlDatabase database = ((MySqlDataConnectionSupport)ServiceManager.Connections.CurrentConnection.ConnectionSupport).GetDatabase(Database);
				// A new procedure document opens with a template that uses the name procedure1.
				NewMySqlObjectForm.CreateNewObject("procedure1", database, GlossaryRes.Procedure);
				DbObjectDocument document = (DbObjectDocument)ServiceManager.Documents.ActiveDocument;
				// GROUP_CONCAT over every routine of the schema, so the checks also show that no
				// routine under another name was left behind.
				string routines = "SELECT GROUP_CONCAT(ROUTINE_NAME) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = '" + Database + "'";

				// The name is changed only in the text; the save must create the routine under
				// that name, and the document's Name then reads schema.name.
				document.TextEditor.Text = document.Text.Replace("procedure1", "proc_hello");
				Assert.True(Save(document));
				Assert.Equal("proc_hello", Scalar(routines));
				Assert.Equal(Database + ".proc_hello", document.Name);
				Assert.False(document.Modified);
				Assert.NotNull(Child(hierarchy, Child(hierarchy, null, "Procedures"), "proc_hello"));

				// the routine saved again under another name in its text
				document.TextEditor.Text = document.Text.Replace("proc_hello", "proc_bye");
				// Renaming the saved routine in its text and saving again must replace it, leaving
				// proc_bye as the schema's only routine.
				Assert.True(Save(document));
				Assert.Equal("proc_bye", Scalar(routines));
				Assert.False(document.Modified);
			});
		}

		[Fact]
		public void ProcedureExecutedFromItsDocumentShowsItsResultInTheDataWindow()
		{
			WithConnection(hierarchy =>
			{
				ProgramFixture.Execute("INSERT INTO " + Database + ".item VALUES (1, 'a'), (2, 'b')");
				// The procedure selects the count of the two inserted rows as item_count.
				ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".count_items() SELECT COUNT(*) AS item_count FROM item");
				Open(Child(hierarchy, Child(hierarchy, null, "Procedures"), "count_items"));
				((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands(); // as on the program's idle
				// Execute in the stored-code group runs the open procedure; its result reaches the
				// data window later, so the loop below waits for it.
				Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(StoredCodeCommandBar.CmdExecute, StoredCodeCommandBar.GroupStoredCode));
				DataViewService data = (DataViewService)ServiceManager.GetService(typeof(IDataViewService));
				// For up to 20 seconds the loop pumps messages every 50 ms until the data view's
				// table has item_count as its first column, so an earlier or empty table is not
				// taken; once the time runs out, the line below fails.
				for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && (data.DataView == null || data.DataView.CurrentTable == null || data.DataView.CurrentTable.Columns[0].ColumnName != "item_count"); System.Threading.Thread.Sleep(50))
					Application.DoEvents();
				// COUNT(*) over the two inserted rows gives 2, read from the first cell.
				Assert.Equal("2", Convert.ToString(data.DataView.CurrentTable.Rows[0][0]));
			});
		}

		[Fact]
		public void DdlScriptRunsBackOnAnEmptyDatabase()
		{
			WithConnection(hierarchy =>
			{
				// The schema gets one more table, a procedure, and a trigger on item that writes
				// into tag.
				ProgramFixture.Execute("CREATE TABLE " + Database + ".tag (item_id INT)");
				ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".count_items() BEGIN SELECT COUNT(*) FROM item; END");
				ProgramFixture.Execute("CREATE TRIGGER " + Database + ".item_tag AFTER INSERT ON " + Database + ".item FOR EACH ROW INSERT INTO tag VALUES (NEW.id)");
				IDataConnectionSupport support = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
				IDdlGenerator generator = (IDdlGenerator)support.Factory.CreateObject("DdlGenerator");
				generator.ConnectionSupport = support;
				// Dependency analysis is switched on; the script is later run statement by
				// statement on an empty schema, so its objects have to come in an order the server
				// accepts.
				generator.AnalyseDependencies = true;
				// The whole test schema is added, with no object and no name list given.
				generator.AddObjectInfo(Database, null, (string[])null);
				string script = generator.GenerateDDL().Script;

				// The schema is emptied by dropping and recreating it, then the statements that
				// SqlScript splits from the script run one at a time through the program's
				// connection support.
				ProgramFixture.Execute("DROP DATABASE " + Database);
				ProgramFixture.Execute("CREATE DATABASE " + Database);
				foreach (SqlStatement statement in new SqlScript(script).Statements)
					support.ExecuteNonQuery(statement.Text);
				// information_schema.TABLES counts views too, so the total is item, tag and
				// item_view (3), plus count_items (1), plus item_tag (1), which makes 5.
				Assert.Equal("5", Scalar("SELECT (SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = '" + Database + "') + " +
					"(SELECT COUNT(*) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = '" + Database + "') + " +
					"(SELECT COUNT(*) FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = '" + Database + "')"));
			});
		}

		/// <summary>Clicks the node's context menu item with the text.</summary>
		private static void ClickMenu(IHierarchy hierarchy, INode node, string text)
		{
			// The node fills the list with its context menu items; Single fails unless exactly one
			// item has the text, and PerformClick runs that item's handler.
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			node.GetContextMenuItems(items);
			((MenuItem)items.Cast<MenuItem>().Single(i => i.Text == text)).PerformClick();
		}

		[Fact]
		public void NewProcedureIsSavedWithTheTextTypedRightOfItsBeginLine()
		{
			WithConnection(hierarchy =>
			{
				ClickMenu(hierarchy, Child(hierarchy, null, "Procedures"), SR.NewProcedure);
				DbObjectDocument document = (DbObjectDocument)ServiceManager.Documents.ActiveDocument;
				// The editor is cast to the program's TextEditor to reach character positions and
				// its mouse handling.
				TextEditor editor = (TextEditor)document.TextEditor;

				// a click right of the end of the template's BEGIN line, then a new line typed there
				System.Drawing.Point begin = editor.GetPositionFromCharIndex(editor.Text.IndexOf("BEGIN"));
				// The click lands 10 pixels from the editor's right edge on the BEGIN line, past
				// the line's end, and 2 pixels below the line's top so it falls inside that line.
				MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, editor.ClientSize.Width - 10, begin.Y + 2, 0);
				// Control's protected OnMouseDown and OnMouseUp are called by reflection, so the
				// editor's own handlers place the caret as for a real click.
				foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
					typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { click });
				// The typed text starts with a new line, so it has to land after BEGIN for the
				// expected body below.
				editor.SelectedText = "\n  SELECT 4 AS n; -- four";

				Assert.True(Save(document));
				// ROUTINE_DEFINITION holds only the body, so the expected value has the new line
				// between BEGIN and END, with the comment kept.
				Assert.Equal("BEGIN\n  SELECT 4 AS n; -- four\nEND", Scalar("SELECT ROUTINE_DEFINITION FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = '" + Database + "'"));
			});
		}

		[Fact]
		public void NewFunctionsTabLedLineIsDrawnWithItsWordsOneSpaceApart()
		{
			WithConnection(hierarchy =>
			{
				// a routine with a tab inside a line shown first
				ProgramFixture.Execute("CREATE FUNCTION " + Database + ".one() RETURNS INT RETURN 1\t+ 0");
				INode functions = Child(hierarchy, null, "Functions");
				// The existing function is opened before New Function is clicked, so both
				// documents are open when the template is drawn.
				Open(Child(hierarchy, functions, "one"));
				ClickMenu(hierarchy, functions, SR.NewFunction);
				TextEditor editor = (TextEditor)((DbObjectDocument)ServiceManager.Documents.ActiveDocument).TextEditor;

				// the template's "\tRETURN 0;": its 0 seven characters right of its R
				int r = editor.Text.IndexOf("RETURN 0"), width = editor.GetPositionFromCharIndex(1).X - editor.GetPositionFromCharIndex(0).X;
				// R and 0 are seven characters apart in "RETURN 0", so with one space between the
				// words the 0 must be exactly 7 widths right of the R; a tab drawn wider would
				// push it further.
				Assert.Equal(editor.GetPositionFromCharIndex(r).X + 7 * width, editor.GetPositionFromCharIndex(r + 7).X);
			});
		}

		[Fact]
		public void NewObjectDialogOfTheDatabaseMenuOpensTheChosenObject()
		{
			WithConnection(hierarchy =>
			{
				((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands(); // as on the program's idle
				// all lists a control's descendants depth first; it is declared as null first so
				// that the lambda can call itself.
				Func<Control, IEnumerable<Control>> all = null;
				all = c => c.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(all(child)));
				// The first MenuStrip found under the main form is taken as the main menu.
				MenuStrip menu = all(program.MainForm).OfType<MenuStrip>().First();
				// The command is the menu item with that text and no submenu, so a submenu
				// carrying the same text is passed over.
				ToolStripMenuItem item = ProgramFixture.MenuItems(menu.Items).OfType<ToolStripMenuItem>().First(i => i.Text == SR.NewObjectCmdText && !i.HasDropDownItems);
				// Any dialog other than the new-object form is closed; in that form Procedure is
				// selected in the type list and the dialog accepted.
				ProgramFixture.AnswerDialog(form =>
				{
					if (!(form is NewObjectForm))
					{
						form.Close();
						return;
					}
					ListView types = form.Controls.OfType<ListView>().Single();
					types.Items.Cast<ListViewItem>().Single(i => i.Text == GlossaryRes.Procedure).Selected = true;
					((Button)form.AcceptButton).PerformClick();
				}, () => item.PerformClick());
				// The accepted choice must leave a new procedure document active, whose template
				// has CREATE PROCEDURE.
				DbObjectDocument document = ServiceManager.Documents.ActiveDocument as DbObjectDocument;
				Assert.NotNull(document);
				Assert.Contains("CREATE PROCEDURE", document.Text);
			});
		}

		[Fact]
		public void ViewIsDuplicatedThroughItsDdl()
		{
			WithConnection(hierarchy =>
			{
				INode views = Child(hierarchy, null, "Views");
				// Duplicate on item_view opens a dialog whose edDdlText box must already hold DDL
				// for item_view_copy; OK runs that DDL, and the copy is then counted on the
				// server.
				ProgramFixture.AnswerDialog(form =>
				{
					Assert.Contains("`item_view_copy`", form.Controls.Cast<Control>().First(c => c.Name == "edDdlText").Text);
					((Button)form.AcceptButton).PerformClick();
				}, () => ClickMenu(hierarchy, Child(hierarchy, views, "item_view"), SR.Duplicate));
				Assert.Equal("1", Scalar("SELECT COUNT(*) FROM information_schema.VIEWS WHERE TABLE_SCHEMA = '" + Database + "' AND TABLE_NAME = 'item_view_copy'"));
			});
		}

		/// <summary>
		/// Duplicate with a DDL the server refuses (the name is taken): after the error the dialog
		/// stays open, and OK on the mended DDL creates the copy.
		/// </summary>
		[Fact]
		public void DuplicateStaysOpenWhenTheServerRefusesItsDdl()
		{
			WithConnection(hierarchy =>
			{
				// Type names of every dialog answered, in order.
				List<string> dialogs = new List<string>();
				ProgramFixture.AnswerDialog(form =>
				{
					dialogs.Add(form.GetType().Name);
					if (!(form is DuplicateDdlForm))
					{
						form.Close();
						return;
					}
					Control ddl = form.Controls.Cast<Control>().First(c => c.Name == "edDdlText");
					string copy = ddl.Text;
					// The copy is renamed to item_view, which already exists, so the server has to
					// refuse the first OK.
					ddl.Text = copy.Replace("`item_view_copy`", "`item_view`");
					// OK from the dialog's own loop (the error is answered in its loop), then the
					// mended DDL and OK again once the error is answered
					form.BeginInvoke(new Action(() =>
					{
						((Button)form.AcceptButton).PerformClick();
						// The second step is queued from inside the first click, so it runs once
						// the error is answered; form.Visible tells whether the dialog stayed
						// open, and only then is the original DDL restored and OK pressed again.
						form.BeginInvoke(new Action(() =>
						{
							if (form.Visible)
							{
								ddl.Text = copy;
								((Button)form.AcceptButton).PerformClick();
							}
						}));
					}));
				}, () => ClickMenu(hierarchy, Child(hierarchy, Child(hierarchy, null, "Views"), "item_view"), SR.Duplicate));
				// Exactly these two dialogs must have appeared: the DDL dialog once and the error
				// message once, with no second DDL dialog.
				Assert.Equal(new[] { "DuplicateDdlForm", "MessageBoxForm" }, dialogs);
				Assert.Equal("1", Scalar("SELECT COUNT(*) FROM information_schema.VIEWS WHERE TABLE_SCHEMA = '" + Database + "' AND TABLE_NAME = 'item_view_copy'"));
			});
		}

		/// <summary>
		/// Searches depth first for the first PropertyGrid under parent, checking direct children
		/// before going deeper; it returns null when there is none.
		/// </summary>
		private static PropertyGrid Grid(Control parent)
		{
			return parent.Controls.OfType<PropertyGrid>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Grid).FirstOrDefault(g => g != null);
		}

		[Fact]
		public void DatabaseIsEditedFromTheExplorer()
		{
			const string name = "objdoc_new";
			// This test makes its own schema and connects with no default database, rather than
			// going through WithConnection.
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + name);
			ProgramFixture.Execute("CREATE DATABASE " + name);
			try
			{
				program.Run(() =>
				{
					IDataConnectionSupport support = (IDataConnectionSupport)ServiceManager.Providers[0].CreateObject("DataConnectionSupport");
					support.ConnectionString = ProgramFixture.ConnectionString(null);
					IDataConnection connection = ServiceManager.Connections.AddConnection(support);
					try
					{
						connection.SavePassword = true;
						// With ShowAllObjects set, the new schema is expected among the
						// hierarchy's top-level nodes.
						connection.ShowAllObjects = true;
						connection.Open();
						IHierarchy hierarchy = connection.GetNestedHierarchy();
						INode node = Child(hierarchy, null, name);
						Assert.NotNull(node);

						// The edit dialog's property grid shows the database object; its character
						// set is set to latin2 and the dialog accepted, which must change the
						// schema's default character set on the server.
						ProgramFixture.AnswerDialog(form =>
						{
							((MySqlDatabase)Grid(form).SelectedObject).CharacterSet = "latin2";
							((Button)form.AcceptButton).PerformClick();
						}, () => ClickMenu(hierarchy, node, MySqlSR.DatabaseEdit));
						Assert.Equal("latin2", Scalar("SELECT DEFAULT_CHARACTER_SET_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = '" + name + "'"));
					}
					finally
					{
						connection.Close();
						ServiceManager.Connections.RemoveConnection(connection);
					}
				});
			}
			finally
			{
				ProgramFixture.Execute("DROP DATABASE IF EXISTS " + name);
			}
		}
	}
}
