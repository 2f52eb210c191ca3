/*
 * Drives the running program through its explorer, data-view grid, commands and dialogs, and
 * checks on the database server that each UI action left the expected rows. Each test builds a
 * fresh sample database with CreateSampleDatabase and opens a connection with Open. It works with
 * controls only inside program.Run, checks the server with Scalar queries, and ends with Close,
 * which closes documents, the connection and the database. Message boxes and parameter forms
 * raised along the way are answered by AnswerDialogs, whose UI-thread timer reaches them while
 * their modal loop pumps messages. Keys and clicks go through reflection into non-public WndProc,
 * ProcessDialogKey and OnMouseDown, so the program's own handlers run as they would for real
 * input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Table data and object actions from the explorer: rows edited in the data view reach the
	/// server (also inside a transaction), routines run with their parameters.
	/// </summary>
	[Collection("Program")]
	public class TableDataTests
	{
		/// <summary>
		/// Every statement names this database, and CreateSampleDatabase and Close drop it, so
		/// nothing kept in it outlives a test.
		/// </summary>
		private const string Database = "tabledata_test";
		/// <summary>
		/// The shared program of the "Program" collection; each access to its controls and services
		/// in these tests goes through its Run.
		/// </summary>
		private readonly ProgramFixture program;

		/// <summary>
		/// xUnit hands in the collection's single fixture, so every test class in "Program" drives
		/// the same program, and options changed here must be reset.
		/// </summary>
		public TableDataTests(ProgramFixture program)
		{
			this.program = program;
		}

		/// <summary>
		/// Drops the database first so a run left over by a failed test cannot break this one. The
		/// tests depend on the ids, the rows and the default this builds: a (id 1, note 'first'), b
		/// (id 2, note NULL), and qty 5 for any row that gives none.
		/// </summary>
		private static void CreateSampleDatabase()
		{
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			// The UNIQUE name gives the duplicate-key errors the tests provoke, and the InnoDB
			// engine is what lets the transaction tests roll back.
			ProgramFixture.Execute("CREATE TABLE " + Database + ".item (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20) UNIQUE, note TEXT, qty INT DEFAULT 5) ENGINE=InnoDB");
			ProgramFixture.Execute("INSERT INTO " + Database + ".item (name, note) VALUES ('a', 'first'), ('b', NULL)");
			// The procedure that Execute and the double-click default action run with two
			// parameter values.
			ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".add_item(IN p_name VARCHAR(20), IN p_note TEXT) INSERT INTO " + Database + ".item (name, note) VALUES (p_name, p_note)");
		}

		/// <summary>
		/// Returns the raw value, so callers convert it: COUNT(*) results go through
		/// Convert.ToInt64 before they are compared with long literals.
		/// </summary>
		private static object Scalar(string sql)
		{
			return ProgramFixture.Scalar(sql);
		}

		/// <summary>
		/// Returns the first child of parent whose Text matches exactly, or null if there is none.
		/// Callers pass null as parent to look up top-level folders such as "Tables" or
		/// "Procedures".
		/// </summary>
		private static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			foreach (INode node in hierarchy.GetChildren(parent))
				if (node.Text == text)
					return node;
			return null;
		}

		/// <summary>
		/// Selects the new connection's node in the explorer's hierarchy window as part of opening,
		/// and returns the connection for later node lookups.
		/// </summary>
		private IDataConnection Open()
		{
			return program.Run(() =>
			{
				IDataConnection c = ProgramFixture.Connect(Database);
				ServiceManager.Explorer.HierarchyWindow.SelectNode(c, false);
				return c;
			});
		}

		/// <summary>
		/// Closing runs in a fixed order: documents without saving, then the connection, then its
		/// entry in the connection list. Only after that is the database dropped, outside Run,
		/// through the fixture's own connection.
		/// </summary>
		private void Close(IDataConnection connection)
		{
			program.Run(() =>
			{
				// The open documents are first copied into a new list, so CloseDocuments does not
				// take the live collection it removes documents from.
				ServiceManager.Documents.CloseDocuments(new List<object>(System.Linq.Enumerable.Cast<object>(ServiceManager.Documents)), SaveChanges.No);
				connection.Close();
				ServiceManager.Connections.RemoveConnection(connection);
			});
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
		}

		/// <summary>
		/// Depth-first search: each child is tested, then its descendants, before the next sibling.
		/// Returns the first control of type T, or null.
		/// </summary>
		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				T found = c as T ?? Find<T>(c);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>Retrieve Data on the table node, as its menu does; the data view of the document.</summary>
		private DataViewControl RetrieveData(IDataConnection connection, string table)
		{
			// Goes from the "Tables" folder to the table's node, opens its data as the node's menu
			// does, and returns the grid control found under the document's Data view.
			return program.Run(() =>
			{
				IHierarchy hierarchy = connection.GetNestedHierarchy();
				IDbObjectNode node = (IDbObjectNode)Child(hierarchy, Child(hierarchy, null, "Tables"), table);
				IDocument document = DocumentUtils.RetrieveData(node.GetDbObject(), node);
				return Find<DataViewControl>(document.Views[ConfigRes.Data].Control);
			});
		}

		/// <summary>Retrieve Data on the sample database's item table, a connection opened for it; the steps on its data view, then all closed.</summary>
		private void WithItemData(Action<DataViewControl> steps)
		{
			// Opened before the try, so a failed connect leaves nothing for Close to undo.
			IDataConnection connection = Open();
			try
			{
				steps(RetrieveData(connection, "item"));
			}
			finally
			{
				Close(connection);
			}
		}

		/// <summary>Changes a value of a row of the view's table as the grid does when the row is left.</summary>
		private void Edit(DataViewControl view, int index, string column, object value)
		{
			// Tests query the server right after this returns, so they depend on EndEdit being the
			// point where the changed row is written out.
			program.Run(() =>
			{
				DataView rows = view.CurrentTable.DefaultView;
				DataRowView row = rows[index];
				row.BeginEdit();
				row[column] = value;
				row.EndEdit();
			});
		}

		[Fact]
		public void RowsEditedInTheDataViewReachTheServer()
		{
			CreateSampleDatabase();
			WithItemData(view =>
			{
				// The two sample rows, a and b.
				Assert.Equal(2, program.Run(() => view.CurrentTable.Rows.Count));
				Edit(view, 0, "name", "changed");
				Assert.Equal("changed", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));
				// a row added through the grid's navigator, ended with its check button
				program.Run(() =>
				{
					// The new row gets only a name. Its qty comes from the server default and its
					// id from AUTO_INCREMENT, which the next asserts check.
					view.View.AddNewRow();
					((DataRowView)view.View.GetFocusedRow())["name"] = "added";
					view.View.UpdateCurrentRow();
				});
				Assert.Equal(3, program.Run(() => view.Grid.InnerGrid.Rows.Count));
				Assert.Equal(5, Convert.ToInt32(Scalar("SELECT qty FROM " + Database + ".item WHERE name = 'added'")));
				// the added row takes its AUTO_INCREMENT id, so it can be changed again
				Assert.Equal(3, program.Run(() => view.CurrentTable.Rows[2]["id"]));
				Edit(view, 2, "note", new JallaRel.MySql.MySqlText("new"));
				Assert.Equal("new", Scalar("SELECT note FROM " + Database + ".item WHERE name = 'added'"));
				// DefaultView[1] is row b, the second of the three rows, so deleting it must
				// remove 'b' from the server.
				program.Run(() => view.CurrentTable.DefaultView[1].Delete());
				Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE name = 'b'")));

				// a duplicate key: the server's error, and the server keeps its row
				Exception error = Assert.ThrowsAny<Exception>(() => Edit(view, 0, "name", "added"));
				// The server's message may come wrapped in another exception, so the inner one is
				// read when present.
				Assert.Contains("Duplicate", (error.InnerException ?? error).Message);
				// The refused edit leaves the server's earlier value, 'changed', in place.
				Assert.Equal("changed", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));
			});
		}

		/// <summary>A key pressed in the data grid, as the keyboard hands it on.</summary>
		private static void Press(DataViewControl view, Keys key)
		{
			// Invokes DataGridView's protected ProcessDialogKey through reflection.
			// MethodInfo.Invoke dispatches virtually, so an override in the grid's own type
			// handles Enter, Escape or Tab as it would from the keyboard.
			typeof(DataGridView).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(view.Grid.InnerGrid, new object[] { key });
		}

		/// <summary>Types the value into the cell and presses Enter (or the key given), as the user does; the messages shown.</summary>
		private List<string> EnterValue(DataViewControl view, int row, string column, string value, Keys key = Keys.Enter)
		{
			// Makes the cell current, opens its editor with its text selected, and replaces that
			// text. The key is pressed inside MessagesShown, so every message box it raises is
			// recorded and closed with OK.
			return program.Run(() =>
			{
				DataGridView grid = view.Grid.InnerGrid;
				grid.CurrentCell = grid.Rows[row].Cells[column];
				grid.BeginEdit(true);
				grid.EditingControl.Text = value;
				return MessagesShown(() => Press(view, key));
			});
		}

		/// <summary>Runs the steps, answering each message box with OK; the messages shown.</summary>
		private static List<string> MessagesShown(Action steps)
		{
			// Each modal form gets its text recorded, and setting DialogResult ends that form's
			// modal loop so the steps can go on.
			List<string> shown = new List<string>();
			AnswerDialogs(form =>
			{
				shown.Add(MessageText(form));
				form.DialogResult = DialogResult.OK;
			}, steps);
			return shown;
		}

		[Fact]
		public void ADuplicateKeyCommittedByEnterIsShownAndTheProgramStaysUp()
		{
			CreateSampleDatabase();
			WithItemData(view =>
			{
				// refused as the row is left (a unique name), and as the cell is written (the key)
				Assert.Contains("Duplicate entry 'b'", Assert.Single(EnterValue(view, 0, "name", "b")));
				Assert.Contains("Duplicate entry '1'", Assert.Single(EnterValue(view, 1, "id", "1")));
				// the user's value stays in the cell, to be corrected or given up with Escape
				Assert.Equal("1", program.Run(() => view.Grid.InnerGrid.EditingControl.Text));
				program.Run(() => Press(view, Keys.Escape));
				// AND binds tighter than OR, so a count of 2 means both original rows are
				// unchanged on the server.
				Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE id = 2 AND name = 'b' OR id = 1 AND name = 'a'")));
				Assert.Equal(2, program.Run(() => view.Grid.InnerGrid.Rows.Count));
				program.Run(() => ServiceManager.Documents.CloseDocument(ServiceManager.Documents.ActiveDocument, SaveChanges.No));
				// The main form is still visible after the error and the closed document.
				Assert.True(program.Run(() => program.MainForm.Visible));
			});
		}

		[Fact]
		public void RefreshDataShowsTheServersRows()
		{
			CreateSampleDatabase();
			WithItemData(view =>
			{
				// changes made outside the program
				ProgramFixture.Execute("UPDATE " + Database + ".item SET name = 'outside' WHERE id = 1");
				ProgramFixture.Execute("INSERT INTO " + Database + ".item (name) VALUES ('c')");
				Invoke(DataViewCommands.CmdRefreshData, DataViewCommands.GroupData);
				// Three rows after the refresh (a renamed, b, c), and the first row shows the
				// outside name.
				Assert.Equal(3, program.Run(() => view.Grid.InnerGrid.Rows.Count));
				Assert.Equal("outside", program.Run(() => view.CurrentTable.Rows[0]["name"]));
			});
		}

		/// <summary>Opens the cell's editor with F2, as the keyboard does, and types the text into it.</summary>
		private static void TypeWithF2(DataGridView grid, int row, string column, string text)
		{
			// Sends a key message for F2 through the grid's protected WndProc and types into
			// whichever editor opens. That is the grid's EditingControl if there is one, else the
			// MaskBox of the TextEdit placed over the cell.
			grid.CurrentCell = grid.Rows[row].Cells[column];
			typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { Message.Create(grid.Handle, 0x100, (IntPtr)Keys.F2, IntPtr.Zero) });
			(grid.EditingControl ?? Find<DevExpress.XtraEditors.TextEdit>(grid).MaskBox).Text = text;
		}

		[Fact]
		public void RefreshDataWithACellsEditorOpenShowsTheServersRows()
		{
			CreateSampleDatabase();
			WithItemData(view =>
			{
				// the grid's own editor (name) and the "..." editor over the cell (note), opened with F2 and typed into
				foreach (string column in new[] { "name", "note" })
				{
					// Each pass gives row 1 on the server a new name, equal to the column's name,
					// so the refresh result can be told apart from the previous pass.
					ProgramFixture.Execute("UPDATE " + Database + ".item SET name = '" + column + "' WHERE id = 1");
					List<string> shown = new List<string>();
					Thread.Sleep(500);
					program.Run(() =>
					{
						DataGridView grid = view.Grid.InnerGrid;
						// Row index 1 is b, so the typed text would land in b if it were written.
						TypeWithF2(grid, 1, column, "typed");
						// a message that keeps coming back cancels the edit at its third showing, so the refresh ends
						AnswerDialogs(form =>
						{
							shown.Add(MessageText(form));
							form.DialogResult = DialogResult.OK;
							if (shown.Count > 2)
								grid.CancelEdit();
						}, () => ServiceManager.Commands.InvokeCommand(DataViewCommands.CmdRefreshData, DataViewCommands.GroupData));
					});
					// the edit is dropped without a message and the server's rows are shown
					Assert.Empty(shown);
					// Row 0 shows the name just set on the server, so the refresh reached the
					// server.
					Assert.Equal(column, program.Run(() => view.Grid.InnerGrid.Rows[0].Cells["name"].Value));
					// Neither kind of editor is left open after the refresh.
					Assert.Null(program.Run(() => Find<DevExpress.XtraEditors.TextEdit>(view.Grid.InnerGrid) ?? view.Grid.InnerGrid.EditingControl));
					// Row b keeps its name and NULL note on the server, so the typed text was
					// never written.
					Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE id = 2 AND name = 'b' AND note IS NULL")));
				}
			});
		}

		[Fact]
		public void ANewRowIsInsertedWithTheValueOfItsCellsEditor()
		{
			CreateSampleDatabase();
			// a name long enough for the "..." editor over the cell, and one the server needs
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item MODIFY name VARCHAR(100) NOT NULL");
			WithItemData(view =>
			{
				// a new row ended by the navigator's check button, then one left for the first row
				foreach (string name in new[] { "checked", "left" })
				{
					List<string> shown = program.Run(() =>
					{
						DataGridView grid = view.Grid.InnerGrid;
						view.View.AddNewRow();
						// After AddNewRow, the new row is the grid's last row.
						TypeWithF2(grid, grid.Rows.Count - 1, "name", name);
						if (name == "left")
							return MessagesShown(() => grid.CurrentCell = grid.Rows[0].Cells["name"]);
						// Nothing needs to run before the click, so the first action is empty.
						return ClickNavigator(view, view.Grid.EmbeddedNavigator.Buttons.EndEdit, () => { });
					});
					Assert.Empty(shown);
					// qty = 5 shows the row was inserted without a qty, so the server's default
					// was used.
					Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE name = '" + name + "' AND qty = 5")));
				}
			});
		}

		/// <summary>Runs the first steps, then clicks the navigator's button, answering each message box with OK; the messages shown.</summary>
		private static List<string> ClickNavigator(DataViewControl view, DevExpress.XtraEditors.NavigatorButton button, Action first)
		{
			// The navigator's ToolStrip items are matched by tooltip against the button's Hint,
			// and every match is clicked. first runs inside MessagesShown too, so messages it
			// raises are also recorded.
			return MessagesShown(() =>
			{
				first();
				foreach (ToolStripItem item in view.Grid.EmbeddedNavigator.Items)
					if (item.ToolTipText == button.Hint)
						item.PerformClick();
			});
		}

		[Fact]
		public void AppendWithACellsEditorOpenInsertsTheRowWithItsValue()
		{
			CreateSampleDatabase();
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item MODIFY name VARCHAR(100) NOT NULL");
			WithItemData(view =>
			{
				List<string> shown = program.Run(() =>
				{
					view.View.AddNewRow();
					// The name is typed into the new row, index 2, inside the click's message
					// capture, so the editor is still open when Append is pressed.
					return ClickNavigator(view, view.Grid.EmbeddedNavigator.Buttons.Append, () => TypeWithF2(view.Grid.InnerGrid, 2, "name", "appended"));
				});
				Assert.Empty(shown);
				Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE name = 'appended'")));
				// Four grid rows: the two sample rows, the appended one, and the row that Append
				// adds after it.
				Assert.Equal(4, program.Run(() => view.Grid.InnerGrid.Rows.Count));
			});
		}

		[Fact]
		public void LettersTypedOverTheEditorOfATextCellDoNothing()
		{
			CreateSampleDatabase();
			WithItemData(view =>
			{
				// Collects what the editor's PreProcessControlMessage returns for each letter.
				List<PreProcessControlState> states = new List<PreProcessControlState>();
				List<string> shown = program.Run(() =>
				{
					DataGridView grid = view.Grid.InnerGrid;
					view.View.AddNewRow();
					TypeWithF2(grid, 2, "name", "kept");
					// Moves to the new row's note cell, a text cell, with the name still in the
					// row.
					grid.CurrentCell = grid.Rows[2].Cells["note"];
					return ClickNavigator(view, view.Grid.EmbeddedNavigator.Buttons.EndEdit, () =>
					{
						// the first letter, typed on the cell, opens the "..." editor; the next ones go to it, as the message loop hands them on
						System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
						// A key message and a character message for the letter e, sent to the grid
						// as the message loop would send them.
						wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x100, (IntPtr)Keys.E, IntPtr.Zero) });
						wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x102, (IntPtr)'e', IntPtr.Zero) });
						// Pumps the queued messages so the editor opened by the first letter
						// exists before it is looked up.
						for (int i = 0; i < 20; i++)
							Application.DoEvents();
						Control editor = Find<DevExpress.XtraEditors.TextEdit>(grid);
						foreach (char letter in "new")
						{
							Message m = Message.Create(editor.Handle, 0x102, (IntPtr)letter, IntPtr.Zero);
							// Each letter first goes through the editor's pre-processing, as the
							// message loop would do, and then to its WndProc.
							states.Add(editor.PreProcessControlMessage(ref m));
							wndProc.Invoke(editor, new object[] { m });
						}
					});
				});
				// the letters are the editor's own (not the form's mnemonics), and the row keeps its values
				Assert.All(states, state => Assert.Equal(PreProcessControlState.MessageNeeded, state));
				Assert.Empty(shown);
				// The row was saved with its name and a NULL note.
				Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE name = 'kept' AND note IS NULL")));
			});
		}

		[Fact]
		public void TheEditorOfANullValueStartsEmpty()
		{
			CreateSampleDatabase();
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item MODIFY name VARCHAR(100)");
			ProgramFixture.Execute("UPDATE " + Database + ".item SET name = NULL WHERE id = 2");
			WithItemData(view =>
			{
				program.Run(() =>
				{
					// F2 on the NULL name, a click after the editor's text, "zoe" typed
					DataGridView grid = view.Grid.InnerGrid;
					// Row 1 is b, whose name was set to NULL above.
					grid.CurrentCell = grid.Rows[1].Cells["name"];
					typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { Message.Create(grid.Handle, 0x100, (IntPtr)Keys.F2, IntPtr.Zero) });
					// AppendText adds after whatever the editor already shows, so a saved value of
					// exactly "zoe" proves the editor opened empty for NULL.
					Find<DevExpress.XtraEditors.TextEdit>(grid).MaskBox.AppendText("zoe");
					Press(view, Keys.Enter);
				});
				Assert.Equal("zoe", Scalar("SELECT name FROM " + Database + ".item WHERE id = 2"));
				// "a" typed over in its editor, then a click on the id header: the name is written before the sort
				program.Run(() =>
				{
					TypeWithF2(view.Grid.InnerGrid, 0, "name", "ann");
					// Sorting while the editor is open; the assert after this call checks that
					// "ann" reached the server.
					view.Grid.InnerGrid.Sort(view.Grid.InnerGrid.Columns["id"], System.ComponentModel.ListSortDirection.Descending);
				});
				Assert.Equal("ann", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));
			});
		}

		[Fact]
		public void AClickOnAnotherRowAfterANewRowInASortedGridMovesThere()
		{
			CreateSampleDatabase();
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item MODIFY name VARCHAR(100)");
			WithItemData(view =>
			{
				List<string> shown = program.Run(() =>
				{
					DataGridView grid = view.Grid.InnerGrid;
					// All qty values are 5, so the descending sort places a new row by the qty it
					// gets.
					grid.Sort(grid.Columns["qty"], System.ComponentModel.ListSortDirection.Descending);
					view.View.AddNewRow();
					TypeWithF2(grid, 2, "name", "c");
					grid.CurrentCell = grid.Rows[2].Cells["qty"];
					grid.BeginEdit(true);
					// 15 is higher than every other qty, so the new row "c" sorts to the top.
					grid.EditingControl.Text = "15";
					// a click on the first row ("a"), which the new row goes before
					System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns["name"].Index, 0, false);
					return MessagesShown(() => typeof(DataGridView).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0) }));
				});
				Assert.Empty(shown);
				Assert.Equal(15, Convert.ToInt32(Scalar("SELECT qty FROM " + Database + ".item WHERE name = 'c'")));
				// The click's target, "a", becomes the current row even though the new row moved
				// in above it.
				Assert.Equal("a", program.Run(() => view.Grid.InnerGrid.CurrentRow.Cells["name"].Value));
				// "c", with qty 15, is now displayed first.
				Assert.Equal("c", program.Run(() => view.Grid.InnerGrid.Rows[0].Cells["name"].Value));
			});
		}

		[Fact]
		public void ANumberThatMovesItsRowInASortedGridIsWrittenIntoThatRowOnly()
		{
			CreateSampleDatabase();
			ProgramFixture.Execute("INSERT INTO " + Database + ".item (name) VALUES ('c')");
			// qty equals id, giving a 1, b 2, c 3.
			ProgramFixture.Execute("UPDATE " + Database + ".item SET qty = id");
			WithItemData(view =>
			{
				// sorted by qty descending ("c" 3, "b" 2, "a" 1); "b" typed over as 9 goes first
				program.Run(() => view.Grid.InnerGrid.Sort(view.Grid.InnerGrid.Columns["qty"], System.ComponentModel.ListSortDirection.Descending));
				// Row index 1 of the descending sort is b; 9 makes it the largest value.
				Assert.Empty(EnterValue(view, 1, "qty", "9"));
				// Read in id order, only b's qty changed: 1, 9, 3.
				Assert.Equal("1,9,3", Scalar("SELECT GROUP_CONCAT(qty ORDER BY id) FROM " + Database + ".item"));
				Assert.Equal("b", program.Run(() => view.Grid.InnerGrid.Rows[0].Cells["name"].Value));
			});
		}

		[Fact]
		public void TabAfterANameThatMovesItsRowInASortedGridMovesOnInThatRow()
		{
			CreateSampleDatabase();
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item MODIFY name VARCHAR(100)");
			WithItemData(view =>
			{
				// sorted by name ("a", "b"); "b" typed over as "0" in the "..." editor goes first, and Tab goes on to its note
				program.Run(() => view.Grid.InnerGrid.Sort(view.Grid.InnerGrid.Columns["name"], System.ComponentModel.ListSortDirection.Ascending));
				Assert.Empty(program.Run(() =>
				{
					// Row 1 is b, renamed "0", which sorts before "a".
					TypeWithF2(view.Grid.InnerGrid, 1, "name", "0");
					return MessagesShown(() => Press(view, Keys.Tab));
				}));
				Assert.Equal("a,0", Scalar("SELECT GROUP_CONCAT(name ORDER BY id) FROM " + Database + ".item"));
				// CurrentCellAddress is (column, row): column 2 is note, next after name, and row
				// 0 is where the renamed row moved.
				Assert.Equal(new System.Drawing.Point(2, 0), program.Run(() => view.Grid.InnerGrid.CurrentCellAddress));
				// Exactly one row is selected, and it is the moved row.
				Assert.True(program.Run(() => view.Grid.InnerGrid.SelectedRows.Count == 1 && view.Grid.InnerGrid.Rows[0].Selected));
				// "0" typed over as "z" goes last, and Shift+Tab goes back to its id
				Assert.Empty(program.Run(() =>
				{
					// Row 0 now holds "0"; as "z" it sorts last, to row 1.
					TypeWithF2(view.Grid.InnerGrid, 0, "name", "z");
					return MessagesShown(() => Press(view, Keys.Shift | Keys.Tab));
				}));
				Assert.Equal("a,z", Scalar("SELECT GROUP_CONCAT(name ORDER BY id) FROM " + Database + ".item"));
				// Shift+Tab goes back to column 0, id, of that row, now row 1.
				Assert.Equal(new System.Drawing.Point(0, 1), program.Run(() => view.Grid.InnerGrid.CurrentCellAddress));
			});
		}

		/// <summary>
		/// Reads a non-public instance field by name. A missing field leaves GetField null, so
		/// GetValue ends in an exception.
		/// </summary>
		private static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
		}

		/// <summary>
		/// Export Data on the data shown: the File Format page's button and file, the date and time
		/// format of the Formats tab, then Next until the wizard closes.
		/// </summary>
		private void ExportData(string button, string file, string dateTimeFormat)
		{
			Thread.Sleep(500);
			program.Run(() =>
			{
				// After 30 seconds a visible wizard is closed instead of stepped on, so a stuck
				// wizard cannot hold the test.
				DateTime end = DateTime.Now.AddSeconds(30);
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				// Each tick handles only the first visible wizard. It fills whichever of the two
				// pages is showing, then clicks Next when enabled. When Next is disabled, it waits
				// for a later tick.
				timer.Tick += delegate
				{
					foreach (Form wizard in Application.OpenForms)
						if (wizard is JallaRel.DbTools.Wizards.WizardForm && wizard.Visible)
						{
							JallaRel.DbTools.Wizards.DataExport.FileFormatPage format = Find<JallaRel.DbTools.Wizards.DataExport.FileFormatPage>(wizard);
							if (format != null && format.Visible)
							{
								Field<RadioButton>(format, button).Checked = true;
								Field<TextBox>(format, "edDestFile").Text = file;
							}
							JallaRel.DbTools.Wizards.DataExport.DataFormatsPage formats = Find<JallaRel.DbTools.Wizards.DataExport.DataFormatsPage>(wizard);
							if (formats != null && formats.Visible)
								Field<TextBox>(formats, "edDateTime").Text = dateTimeFormat;
							if (DateTime.Now > end)
								wizard.Close();
							else if (Field<Button>(wizard, "btNext").Enabled)
								Field<Button>(wizard, "btNext").PerformClick();
							return;
						}
				};
				timer.Start();
				try
				{
					// The timer ticks on this thread, so it can only step the wizard while this
					// call pumps messages.
					Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(DataViewCommands.CmdExportData, DataViewCommands.GroupData));
				}
				finally
				{
					// Disposing stops the timer, so later tests get no stray ticks.
					timer.Dispose();
				}
			});
		}

		[Fact]
		public void DataExportWritesDatesInTheChosenFormat()
		{
			CreateSampleDatabase();
			// Every row gets the default datetime, which the export must write in the chosen
			// format.
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item ADD made DATETIME DEFAULT '2024-03-05 14:07:09'");
			IDataConnection connection = Open();
			// A unique name without extension; each export adds its own.
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			try
			{
				// Only the opened document matters; the export command acts on the data it shows.
				RetrieveData(connection, "item");
				ExportData("btHtml", file + ".html", "yyyy-MM-dd HH:mm:ss");
				// The value appears between a cell's tags, formatted exactly as asked.
				Assert.Contains(">2024-03-05 14:07:09<", System.IO.File.ReadAllText(file + ".html"));
				// Excel keeps the date a date, shown in that format
				ExportData("btExcel", file + ".xls", "yyyy-MM-dd HH:mm:ss");
				Assert.Contains("ss:Format=\"yyyy-MM-dd HH:mm:ss\"", System.IO.File.ReadAllText(file + ".xls"));
			}
			finally
			{
				// File.Delete does nothing for a missing file, so cleanup works even if an export
				// failed.
				System.IO.File.Delete(file + ".html");
				System.IO.File.Delete(file + ".xls");
				Close(connection);
			}
		}

		[Fact]
		public void RowsEditedInATransactionAreRolledBackOrCommitted()
		{
			CreateSampleDatabase();
			IDataConnection connection = Open();
			try
			{
				// The transaction begins before the data is opened, so the edits below are made
				// inside it.
				Invoke(ConfigRes.CmdBeginTrans);
				DataViewControl view = RetrieveData(connection, "item");
				Edit(view, 0, "name", "rolled back");
				// The uncommitted change is not seen by the fixture's query.
				Assert.Equal("a", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));
				Invoke(ConfigRes.CmdRollbackTrans);
				Assert.Equal("a", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));

				Invoke(ConfigRes.CmdBeginTrans);
				Edit(view, 1, "name", "committed");
				Invoke(ConfigRes.CmdCommitTrans);
				Assert.Equal("committed", Scalar("SELECT name FROM " + Database + ".item WHERE id = 2"));
			}
			finally
			{
				Close(connection);
			}
		}

		[Fact]
		public void ACellTypedInATransactionIsWrittenOnceWhenItsEditEnds()
		{
			CreateSampleDatabase();
			// a name long enough for the grid's editor over the cell; the server logs each UPDATE outside the transaction
			ProgramFixture.Execute("ALTER TABLE " + Database + ".item MODIFY name VARCHAR(100)");
			// The log table is MyISAM, which is not transactional, so its rows stay after the
			// rollback below.
			ProgramFixture.Execute("CREATE TABLE " + Database + ".updates (name VARCHAR(100)) ENGINE=MyISAM");
			ProgramFixture.Execute("CREATE TRIGGER " + Database + ".item_updated AFTER UPDATE ON " + Database + ".item FOR EACH ROW INSERT INTO " + Database + ".updates VALUES (NEW.name)");
			IDataConnection connection = Open();
			try
			{
				Invoke(ConfigRes.CmdBeginTrans);
				DataViewControl view = RetrieveData(connection, "item");
				// the first key, typed on the cell, opens the grid's editor with it; then "abc" key by key
				// ("a" alone is the other row's name), then Enter
				List<string> shown = program.Run(() => MessagesShown(() =>
				{
					DataGridView grid = view.Grid.InnerGrid;
					grid.CurrentCell = grid.Rows[1].Cells["name"];
					System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
					// Key and character messages for "a", sent through WndProc on the name cell of
					// row 1, b.
					wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x100, (IntPtr)Keys.A, IntPtr.Zero) });
					wndProc.Invoke(grid, new object[] { Message.Create(grid.Handle, 0x102, (IntPtr)'a', IntPtr.Zero) });
					for (int i = 0; i < 20; i++)
						Application.DoEvents();
					TextBox editor = Find<DevExpress.XtraEditors.TextEdit>(grid).MaskBox;
					// The editor opens holding the typed letter.
					Assert.Equal("a", editor.Text);
					foreach (string typed in new[] { "ab", "abc" })
						editor.Text = typed;
					Press(view, Keys.Enter);
				}));
				// The log is read while the transaction is still open.
				object updates = Scalar("SELECT GROUP_CONCAT(name) FROM " + Database + ".updates");
				Invoke(ConfigRes.CmdRollbackTrans);
				Assert.Empty(shown);
				// One logged UPDATE with "abc" means the cell was written once, with its final
				// text and not the intermediate ones.
				Assert.Equal("abc", updates);
				// After the rollback, the server holds b again.
				Assert.Equal("b", Scalar("SELECT name FROM " + Database + ".item WHERE id = 2"));
				Invoke(DataViewCommands.CmdRefreshData, DataViewCommands.GroupData);
				// The refreshed view shows the rolled-back value too.
				Assert.Equal("b", program.Run(() => view.CurrentTable.Rows[1]["name"]));
			}
			finally
			{
				Close(connection);
			}
		}

		/// <summary>Runs the call while a timer hands each modal window it opens to the answer (cancelled after 30 s).</summary>
		private static void AnswerDialogs(Action<Form> answer, Action call)
		{
			// Forms already handed to the answer are kept here, so each is answered once. After
			// the deadline, any visible modal form is closed on every tick.
			List<Form> answered = new List<Form>();
			DateTime end = DateTime.Now.AddSeconds(30);
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 250;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.Modal && form.Visible && (!answered.Contains(form) || DateTime.Now > end))
					{
						answered.Add(form);
						Form top = form;
						// BeginInvoke runs the answer or the close after the tick returns, from
						// the modal form's own message loop.
						top.BeginInvoke((MethodInvoker)delegate { if (DateTime.Now > end) top.Close(); else answer(top); });
						return;
					}
			};
			timer.Start();
			try
			{
				// The call runs on this thread; the ticks run only while it pumps messages, for
				// example in a modal dialog's loop.
				call();
			}
			finally
			{
				timer.Dispose();
			}
		}

		/// <summary>Execute from the routine's explorer menu, giving the values in its parameters form.</summary>
		private void Execute(IDataConnection connection, string folder, string routine, params string[] values)
		{
			// Finds the routine's node, gets its context menu, and clicks its Execute item. The
			// parameters form's text boxes are filled with values in the order of form.Controls,
			// then closed with OK.
			program.Run(() =>
			{
				IHierarchy hierarchy = connection.GetNestedHierarchy();
				INode node = Child(hierarchy, Child(hierarchy, null, folder), routine);
				System.Collections.ArrayList items = new System.Collections.ArrayList();
				node.GetContextMenuItems(items);
				MenuItem execute = null;
				foreach (MenuItem item in items)
					if (item.Text == SR.ProcedureExecute)
						execute = item;
				AnswerDialogs(form =>
				{
					int i = 0;
					foreach (Control c in form.Controls)
						if (c is TextBox)
							c.Text = values[i++];
					form.DialogResult = DialogResult.OK;
				}, () => execute.PerformClick());
			});
		}

		[Fact]
		public void RoutinesRunWithTheirParameters()
		{
			CreateSampleDatabase();
			ProgramFixture.Execute("CREATE FUNCTION " + Database + ".twice(x INT) RETURNS INT RETURN x * 2");
			IDataConnection connection = Open();
			try
			{
				// "c" and "third" go to p_name and p_note, so the procedure inserts a row c with
				// note "third".
				Execute(connection, "Procedures", "add_item", "c", "third");
				Assert.Equal("third", Scalar("SELECT note FROM " + Database + ".item WHERE name = 'c'"));
				Execute(connection, "Functions", "twice", "21");
				// The function's result is read from the current table of the data view service:
				// 21 * 2 = 42.
				DataTable result = program.Run(() => ((DataViewService)ServiceManager.GetService(typeof(IDataViewService))).DataView.CurrentTable);
				Assert.Equal("42", Convert.ToString(result.Rows[0][0]));
			}
			finally
			{
				Close(connection);
			}
		}

		/// <summary>The menu item of the node with the text.</summary>
		private static MenuItem MenuItem(INode node, string text)
		{
			// Returns the node's first context menu item with this exact text, or null.
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			node.GetContextMenuItems(items);
			foreach (MenuItem item in items)
				if (item.Text == text)
					return item;
			return null;
		}

		/// <summary>
		/// Depth-first search from item through its descendants for the first grid item with the
		/// label; null if none.
		/// </summary>
		private static GridItem FindGridItem(GridItem item, string label)
		{
			if (item.Label == label)
				return item;
			foreach (GridItem child in item.GridItems)
			{
				GridItem found = FindGridItem(child, label);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void DisablingAnEventChangesTheServerAndThePropertyBrowser()
		{
			CreateSampleDatabase();
			// The event's body deletes nothing (WHERE 1 = 0), so the daily schedule cannot change
			// the test's rows.
			ProgramFixture.Execute("CREATE EVENT " + Database + ".tick ON SCHEDULE EVERY 1 DAY DO DELETE FROM " + Database + ".item WHERE 1 = 0");
			IDataConnection connection = Open();
			try
			{
				program.Run(() =>
				{
					IHierarchy hierarchy = connection.GetNestedHierarchy();
					INode node = Child(hierarchy, Child(hierarchy, null, "Events"), "tick");
					// With the explorer active and the event node selected, the property browser
					// shows the event, so its Enabled row can be read.
					ServiceManager.Explorer.Window.Activate();
					ServiceManager.Explorer.HierarchyWindow.SelectNode(node, false);
					PropertyGrid grid = Find<PropertyGrid>((Control)ServiceManager.PropertyBrowser);
					// Enabled is searched among the items under the selected item's parent.
					Assert.Equal(true, FindGridItem(grid.SelectedGridItem.Parent, "Enabled").Value);
					// the browser shows the object again (its rows are built anew, with the new value)
					int shown = 0;
					grid.SelectedObjectsChanged += delegate { shown++; };
					// Clicks the node's Disable menu item.
					MenuItem(node, JallaRel.DbTools.MySql.MySqlSR.Event_Disable).PerformClick();
					// The property grid's Enabled row now reads false.
					Assert.Equal(false, FindGridItem(grid.SelectedGridItem.Parent, "Enabled").Value);
					Assert.True(shown > 0);
				});
				// The server reports the event as disabled.
				Assert.Equal("DISABLED", Scalar("SELECT STATUS FROM information_schema.EVENTS WHERE EVENT_SCHEMA = '" + Database + "'"));
			}
			finally
			{
				Close(connection);
			}
		}

		/// <summary>Clicks the menu item of the table node, saying Yes to each message box; the texts shown.</summary>
		private List<string> ClickAnswering(IDataConnection connection, string folder, string name, string text)
		{
			// Every message box text is recorded and answered Yes, so a confirmation lets the
			// action go ahead.
			List<string> shown = new List<string>();
			program.Run(() =>
			{
				IHierarchy hierarchy = connection.GetNestedHierarchy();
				MenuItem item = MenuItem(Child(hierarchy, Child(hierarchy, null, folder), name), text);
				AnswerDialogs(form =>
				{
					shown.Add(MessageText(form));
					form.DialogResult = DialogResult.Yes;
				}, () => item.PerformClick());
			});
			return shown;
		}

		/// <summary>The text of a message box (Mono's draws it itself), else the form's caption.</summary>
		private static string MessageText(Form form)
		{
			// Looks for a non-public field named msgbox_text on the form's type. The form's
			// caption is used when the field is not there.
			System.Reflection.FieldInfo field = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			return field == null ? form.Text : (string)field.GetValue(form);
		}

		[Fact]
		public void TruncateAndFlushTableRunFromTheExplorer()
		{
			CreateSampleDatabase();
			IDataConnection connection = Open();
			try
			{
				List<string> shown = ClickAnswering(connection, "Tables", "item", SR.DbTable_Truncate);
				// Truncating shows two message boxes.
				Assert.Equal(2, shown.Count);
				Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item")));
				shown = ClickAnswering(connection, "Tables", "item", JallaRel.DbTools.MySql.MySqlSR.TableFlush);
				// The flush message has the table's full name, database.table, formatted in.
				Assert.Equal(string.Format(JallaRel.DbTools.MySql.MySqlSR.TableFlushed, Database + ".item"), shown[0]);

				// the truncate gives its connection back: the next ones need no new connection
				string sessions = "SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE DB = '" + Database + "'";
				// Counts server sessions on this database before the repeated truncates; the count
				// must not grow.
				long before = Convert.ToInt64(Scalar(sessions));
				ClickAnswering(connection, "Tables", "item", SR.DbTable_Truncate);
				ClickAnswering(connection, "Tables", "item", SR.DbTable_Truncate);
				Assert.Equal(before, Convert.ToInt64(Scalar(sessions)));
			}
			finally
			{
				Close(connection);
			}
		}

		[Fact]
		public void DoubleClickRunsTheDefaultActionOfTheOptions()
		{
			CreateSampleDatabase();
			IDataConnection connection = Open();
			// Options changed below are reset in finally.
			OptionService options = (OptionService)ServiceManager.Options;
			try
			{
				options.TableViewDefaultAction = "RetrieveData";
				options.ProcedureFunctionDefaultAction = "Execute";
				program.Run(() =>
				{
					IHierarchy hierarchy = connection.GetNestedHierarchy();
					// OnDoubleClick returns true here; with RetrieveData as the default action, it
					// opens the table's data.
					Assert.True(Child(hierarchy, Child(hierarchy, null, "Tables"), "item").OnDoubleClick());
					IDocument document = ServiceManager.Documents.ActiveDocument;
					Assert.Equal(2, Find<DataViewControl>(document.Views[ConfigRes.Data].Control).CurrentTable.Rows.Count);
					INode procedure = Child(hierarchy, Child(hierarchy, null, "Procedures"), "add_item");
					AnswerDialogs(form =>
					{
						foreach (Control c in form.Controls)
							c.Text = c is TextBox ? "d" : c.Text;
						form.DialogResult = DialogResult.OK;
					}, () => Assert.True(procedure.OnDoubleClick()));
				});
				Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item WHERE name = 'd'")));
			}
			finally
			{
				options.TableViewDefaultAction = options.ProcedureFunctionDefaultAction = "OpenObjectEditor";
				Close(connection);
			}
		}

		[Fact]
		public void PagesPastTheFirstAreReadFromTheServer()
		{
			CreateSampleDatabase();
			// Adds 118 rows to the 2 sample rows, 120 in all, as the last assert checks.
			ProgramFixture.Execute("INSERT INTO " + Database + ".item (name) SELECT CONCAT('n', seq) FROM " + Database + ".seq_1_to_118");
			OptionService options = (OptionService)ServiceManager.Options;
			options.DefaultPaginalMode = true;
			// At 50 rows a page, 120 rows make pages of 50, 50 and 20. Row 19 of page 3 is
			// therefore the last row, n118.
			options.DefaultPageLength = 50;
			IDataConnection connection = Open();
			try
			{
				DataViewControl view = RetrieveData(connection, "item");
				Assert.Equal(50, program.Run(() => view.Grid.InnerGrid.Rows.Count));
				Invoke(DataViewCommands.CmdNextPage, DataViewCommands.GroupData);
				Invoke(DataViewCommands.CmdNextPage, DataViewCommands.GroupData);
				Assert.Equal("n118", program.Run(() => view.CurrentTable.Rows[19]["name"]));
				Assert.Equal("20 record(s) Page 3 of 3", program.Run(() => Find<StatusStrip>(view).Items[0].Text + " " + Find<StatusStrip>(view).Items[1].Text));
				// No page follows the third.
				Assert.False(program.Run(() => view.CanMoveNext));
				Invoke(DataViewCommands.CmdFirstPage, DataViewCommands.GroupData);
				Assert.Equal("a", program.Run(() => view.CurrentTable.Rows[0]["name"]));
				Assert.Equal(120L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + Database + ".item")));
			}
			finally
			{
				options.DefaultPaginalMode = false;
				options.DefaultPageLength = 100;
				Close(connection);
			}
		}

		[Fact]
		public void TheRecordCountFollowsAddedAndDeletedRows()
		{
			CreateSampleDatabase();
			IDataConnection connection = Open();
			try
			{
				DataViewControl view = RetrieveData(connection, "item");
				// The first status item holds the record count.
				Func<string> label = () => program.Run(() => Find<StatusStrip>(view).Items[0].Text);
				program.Run(() =>
				{
					view.View.AddNewRow();
					((DataRowView)view.View.GetFocusedRow())["name"] = "added";
					view.View.UpdateCurrentRow();
				});
				Assert.Equal("3 record(s)", label());
				// Deleting the first row takes the count back to 2.
				program.Run(() => view.CurrentTable.DefaultView[0].Delete());
				Assert.Equal("2 record(s)", label());
			}
			finally
			{
				Close(connection);
			}
		}

		[Fact]
		public void CachedChangesAreSavedWhenTheDocumentCloses()
		{
			CreateSampleDatabase();
			OptionService options = (OptionService)ServiceManager.Options;
			// With cached updates, edits stay in the data set until they are saved; the next
			// assert shows the server still has 'a'.
			options.DefaultCachedUpdates = true;
			IDataConnection connection = Open();
			DataViewControl view = null;
			try
			{
				view = RetrieveData(connection, "item");
				Edit(view, 0, "name", "cached");
				Assert.Equal("a", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));
				// closing asks whether the changes are saved: Yes
				program.Run(() => AnswerDialogs(form => FindButton(form, GlossaryRes.YesButton).PerformClick(),
					() => ServiceManager.Documents.CloseDocument(ServiceManager.Documents.ActiveDocument, SaveChanges.No)));
				Assert.Equal("cached", Scalar("SELECT name FROM " + Database + ".item WHERE id = 1"));
			}
			finally
			{
				options.DefaultCachedUpdates = false;
				// Pending changes are dropped so Close does not meet them again.
				program.Run(() => view.DataSet.RejectChanges());
				Close(connection);
			}
		}

		/// <summary>
		/// Depth-first search for the first Button whose text matches, or null.
		/// </summary>
		private static Button FindButton(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				Button found = c is Button && c.Text == text ? (Button)c : FindButton(c, text);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Commands default to the standard group. Each must report Handled, or the test fails
		/// here.
		/// </summary>
		private void Invoke(string command, string group = ConfigRes.GroupStandard)
		{
			Thread.Sleep(500);
			Assert.Equal(CommandStatus.Handled, program.Run(() => ServiceManager.Commands.InvokeCommand(command, group)));
		}
	}
}
