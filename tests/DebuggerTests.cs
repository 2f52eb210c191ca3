/*
 * Drives the program's stored routine debugger end to end against a live database, with every
 * touch of its controls and services marshalled onto its UI thread through the fixture's Run. A
 * Windows Forms timer created on that thread answers each modal dialog as it appears. It fills a
 * parameters form from parameterValues, or clicks Yes on a question, and records every dialog's
 * text in messages. WaitFor polls a condition on the UI thread until it holds or 30 seconds pass,
 * which is how each test waits for break mode or the end of a session. Every test pairs Start with
 * Finish in a finally block, so the timer is stopped and the test connection is removed even when
 * an assertion fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using MyDeveloper.Tests;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The stored routine debugger against the private MariaDB: routines are compiled for
	/// debugging from their explorer menu and run through the program's debug engine and Debug
	/// commands.
	/// </summary>
	[Collection("Program")]
	public class DebuggerTests
	{
		/// <summary>
		/// Dropped and recreated by CreateDatabase, so every test starts from the same tables,
		/// routines and two orders.
		/// </summary>
		private const string Database = "debugger_test";
		/// <summary>
		/// Shared across the collection; its Run executes a delegate on the program's UI thread and
		/// hands back the delegate's result.
		/// </summary>
		private readonly ProgramFixture program;

		public DebuggerTests(ProgramFixture program)
		{
			this.program = program;
		}

		private static void CreateDatabase()
		{
			// Dropping first lets CREATE succeed even when an earlier failed run left the database
			// behind.
			ProgramFixture.Execute("DROP DATABASE IF EXISTS " + Database);
			ProgramFixture.Execute("CREATE DATABASE " + Database);
			ProgramFixture.Execute("CREATE TABLE " + Database + ".orders (id INT AUTO_INCREMENT PRIMARY KEY, customer_id INT, amount DECIMAL(10,2))");
			ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".add_order(IN p_customer INT, IN p_amount DECIMAL(10,2))\nBEGIN\n  INSERT INTO orders (customer_id, amount) VALUES (p_customer, p_amount);\nEND");
			ProgramFixture.Execute("CREATE FUNCTION " + Database + ".order_count(p_customer INT) RETURNS INT READS SQL DATA\nBEGIN\n  DECLARE n INT;\n  SELECT COUNT(*) INTO n FROM orders WHERE customer_id = p_customer;\n  RETURN n;\nEND");
			ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".count_orders(IN p_customer INT, OUT p_count INT)\nBEGIN\n  DECLARE total INT DEFAULT 0;\n  SET total = order_count(p_customer);\n  SET p_count = total;\nEND");
			// Two orders of customer 3: order_count(3) returns 2 in the function test, and
			// order_total counts these same two rows.
			ProgramFixture.Execute("INSERT INTO " + Database + ".orders (customer_id, amount) VALUES (3, 1), (3, 2)");
		}

		private static long Count(string sql)
		{
			// Converting to long lets assertions compare against 1L or 2L whatever integer type
			// the server returns.
			return Convert.ToInt64(ProgramFixture.Scalar(sql));
		}

		private static INode Child(IHierarchy hierarchy, INode parent, string text)
		{
			// Linear search of the direct children; the first node whose text matches wins, and
			// null comes back when none does.
			foreach (INode node in hierarchy.GetChildren(parent))
				if (node.Text == text)
					return node;
			return null;
		}

		/// <summary>Clicks the item of the node's context menu (and its submenus) with the text.</summary>
		private static void ClickMenu(INode node, string text)
		{
			// The node fills the list with its context menu items, which are then searched
			// breadth-first so that submenus are reached level by level.
			ArrayList items = new ArrayList();
			node.GetContextMenuItems(items);
			Queue<MenuItem> queue = new Queue<MenuItem>();
			foreach (MenuItem item in items)
				queue.Enqueue(item);
			while (queue.Count > 0)
			{
				MenuItem item = queue.Dequeue();
				if (item.Text == text)
				{
					// A disabled item fails the test with its text instead of being clicked to no
					// effect.
					Assert.True(item.Enabled, text);
					item.PerformClick();
					return;
				}
				foreach (MenuItem sub in item.MenuItems)
					queue.Enqueue(sub);
			}
			// Reached only when no item at any depth carries the text.
			Assert.True(false, "no menu item " + text);
		}

		/// <summary>
		/// Hands each modal window the program opens (on later ticks of a timer on the UI thread)
		/// to the answer, until the returned timer is stopped.
		/// </summary>
		private System.Windows.Forms.Timer AnswerDialogs(Action<Form> answer)
		{
			// The timer is created inside Run, so it belongs to the UI thread and its Tick handler
			// runs there next to the dialogs.
			return program.Run(() =>
			{
				// Holds forms already handed to the answer, so a form that is still open on the
				// next tick is not answered twice.
				List<Form> answered = new List<Form>();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
						if (form.Modal && form.Visible && !answered.Contains(form))
						{
							answered.Add(form);
							Form shown = form;
							// BeginInvoke posts the answer instead of running it inside Tick, so
							// the handler returns and the answer runs outside it.
							form.BeginInvoke((MethodInvoker)delegate { answer(shown); });
							// Only one form per tick: a second modal form opened by the answer is
							// picked up on a later tick.
							return;
						}
				};
				timer.Start();
				return timer;
			});
		}

		/// <summary>
		/// Each answered dialog as "type name: text", in the order answered; tests assert this
		/// sequence, and WaitFor prints it on timeout.
		/// </summary>
		private readonly List<string> messages = new List<string>();

		private void WaitFor(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			// The 30-second limit is measured from the first call; the condition is rechecked
			// every 100 ms.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!program.Run(condition))
			{
				// The failure names the calling line and every dialog seen so far, which usually
				// shows the question the run stopped on.
				Assert.True(DateTime.Now < end, "timed out at line " + line + "; " + string.Join(" | ", messages.ToArray()));
				Thread.Sleep(100);
			}
		}

		/// <summary>The text of a message box, or of the labels the form shows.</summary>
		private static string MessageText(Control form)
		{
			// The program's message form keeps its text in this private field; any other control
			// is searched through its children.
			FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			if (field != null)
				return (string)field.GetValue(form);
			// a label shows its text when it fits its (scrolling) panel
			bool shown = form is Label && form.Visible && form.Height > 1 && form.Width <= form.Parent.ClientSize.Width;
			string text = shown ? form.Text : "";
			foreach (Control control in form.Controls)
				text += MessageText(control);
			return text;
		}

		private static void Invoke(string command)
		{
			((JallaRel.DbTools.App.AppCommandBarsService)ServiceManager.CommandBars).UpdateCommands(); // as on the program's idle
			// Anything but Handled, such as a command disabled in the current state, fails the
			// test.
			Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(command, ConfigRes.GroupDebugger));
		}

		/// <summary>
		/// Read by the dialog answer whenever a parameters form opens. Only its first Length
		/// parameters are written, so an empty array leaves the form's values as they were.
		/// </summary>
		private object[] parameterValues;
		private IDataConnection connection;
		private IHierarchy hierarchy;
		private DebuggerModule debugger;

		/// <summary>
		/// Answers the program's dialogs (the parameters of a run get parameterValues, a question
		/// gets Yes) and opens a connection to the test database.
		/// </summary>
		private System.Windows.Forms.Timer Start()
		{
			// The database is recreated before the answering starts and the connection opens after
			// it, so a dialog raised while connecting is already answered.
			CreateDatabase();
			System.Windows.Forms.Timer answering = AnswerDialogs(form =>
			{
				// A form with a private editor field is taken to be the parameters form.
				FieldInfo editor = form.GetType().GetField("editor", BindingFlags.NonPublic | BindingFlags.Instance);
				messages.Add(form.GetType().Name + ": " + MessageText(form));
				if (editor != null)
				{
					IList parameters = ((ParametersControl)editor.GetValue(form)).Parameters;
					for (int i = 0; i < parameterValues.Length; i++)
						((System.Data.IDataParameter)parameters[i]).Value = parameterValues[i];
					form.DialogResult = DialogResult.OK;
				}
				else
				{
					// a question of the program's own message form: Yes
					foreach (Control control in form.Controls)
						if (control is Button && control.Text == GlossaryRes.YesButton)
						{
							((Button)control).PerformClick();
							return;
						}
					// Reached only when the form has no Yes button; the result is then set
					// directly.
					form.DialogResult = DialogResult.Yes;
				}
				// The Yes-button path returns before this line and leaves the closing to its
				// click.
				form.Close();
			});
			program.Run(() =>
			{
				// The hierarchy of this connection is what Routine searches for folders and
				// routines.
				connection = ProgramFixture.Connect(Database);
				hierarchy = connection.GetNestedHierarchy();
				debugger = (DebuggerModule)ServiceManager.Debugger;
			});
			return answering;
		}

		private void Finish(System.Windows.Forms.Timer answering)
		{
			program.Run(() =>
			{
				// Stopped through Run because the timer belongs to the UI thread.
				answering.Stop();
				// The connection is null when Start failed before connecting; it is closed and
				// removed so the next test's connection is the only one.
				if (connection != null)
				{
					connection.Close();
					ServiceManager.Connections.RemoveConnection(connection);
				}
			});
		}

		/// <summary>Creates the procedure without parameters, compiles it for debugging and steps into it.</summary>
		private INode StepInto(string name, string body)
		{
			// The body must start with its own newline; the procedure takes no parameters, so
			// parameterValues may be empty.
			ProgramFixture.Execute("CREATE PROCEDURE " + Database + "." + name + "()" + body);
			INode node = null;
			program.Run(() =>
			{
				node = Routine("Procedures", name);
				ClickMenu(node, MySqlSR.MySqlDbObject_CompileDebugMenu);
				ClickMenu(node, SR.DebugStepIntoCmdText);
			});
			// Returns only after the session has stopped at the first statement, with the node
			// kept for later menu clicks.
			WaitFor(() => debugger.InBreakMode);
			return node;
		}

		private INode Routine(string folder, string name)
		{
			// The folder is looked up under the root, then the routine inside it; selecting it
			// mirrors a user's click before its menu is used.
			INode node = Child(hierarchy, Child(hierarchy, null, folder), name);
			((JallaRel.DbTools.Controls.HierarchyControl)ServiceManager.Explorer.HierarchyWindow).SelectNode(node, false);
			return node;
		}

		[Fact]
		public void RoutineIsCompiledForDebuggingSteppedWatchedRestartedAndStopped()
		{
			// Without this database, the first Compile for Debugging asks to deploy the engine,
			// which messages[0] expects.
			ProgramFixture.Execute("DROP DATABASE IF EXISTS cr_debug");
			// Fills p_customer and p_amount in that order.
			parameterValues = new object[] { 7, 2.5m };
			System.Windows.Forms.Timer answering = Start();
			try
			{
				INode node = null;
				program.Run(() =>
				{
					node = Routine("Procedures", "add_order");
					// Compile for Debugging puts the traced routine on the server
					ClickMenu(node, MySqlSR.MySqlDbObject_CompileDebugMenu);
				});
				// Exactly one add_order routine whose definition contains cr_debug.TRACE shows
				// that the compiled copy replaced the plain one.
				Assert.Equal(1L, Count("SELECT COUNT(*) FROM information_schema.routines WHERE routine_schema = '" + Database + "' AND routine_name = 'add_order' AND routine_definition LIKE '%cr_debug.TRACE%'"));
				// Taken before any run, so the check after Stop can prove that neither run left a
				// connection open.
				long connections = Count("SELECT COUNT(*) FROM information_schema.processlist");

				// Step Into starts the session and stops at the first statement
				program.Run(() => ClickMenu(node, SR.DebugStepIntoCmdText));
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					// the routine's document shows its text as written, the statement selected
					Assert.Equal(2, debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					ConnectedDocument document = (ConnectedDocument)ServiceManager.Documents.ActiveDocument;
					Assert.DoesNotContain("cr_debug", document.TextEditor.Text);
					Assert.StartsWith("INSERT INTO orders", document.TextEditor.SelectedText);
					Assert.Equal("7", debugger.Evaluate("p_customer"));
					Invoke(ConfigRes.CmdDebugStepOver);
				});
				WaitFor(() => debugger.InBreakMode && debugger.CurrentFrame.DocumentContext.StatementRange.Y == 3);

				// Restart runs it again from its start, with the parameters last given (OK keeps them)
				parameterValues = new object[0];
				program.Run(() => Invoke(ConfigRes.CmdDebugRestart));
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					Assert.Equal(2, debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					Assert.Equal("7", debugger.Evaluate("p_customer"));
					Invoke(ConfigRes.CmdDebugStepOver);
				});
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					Assert.Equal(3, debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					Invoke(ConfigRes.CmdDebugStop);
				});
				WaitFor(() => !debugger.HasDebugSession);
				// Each run executed the INSERT once, so exactly two rows exist for customer 7 with
				// amount 2.5.
				Assert.Equal(2L, Count("SELECT COUNT(*) FROM " + Database + ".orders WHERE customer_id = 7 AND amount = 2.5"));
				// no connection of either run is left
				WaitFor(() => Count("SELECT COUNT(*) FROM information_schema.processlist") == connections);

				// Compile puts the routine back as written
				program.Run(() => ClickMenu(node, SR.DbObject_CompileMenu));
				// Zero definitions containing cr_debug means every routine of the test database is
				// back in its written form.
				Assert.Equal(0L, Count("SELECT COUNT(*) FROM information_schema.routines WHERE routine_schema = '" + Database + "' AND routine_definition LIKE '%cr_debug%'"));
				Assert.Equal("BEGIN\n  INSERT INTO orders (customer_id, amount) VALUES (p_customer, p_amount);\nEND", ProgramFixture.Scalar("SELECT routine_definition FROM information_schema.routines WHERE routine_schema = '" + Database + "' AND routine_name = 'add_order'"));
				// the questions and messages on the way: deploy the engine, compiled, the parameters (twice)
				Assert.True(messages.Count == 5, string.Join(" | ", messages.ToArray()));
				Assert.Equal("Form: " + MySqlSR.DeployDebugEngine, messages[0]);
				Assert.Contains("compiled for debugging", messages[1]);
				Assert.StartsWith("ParametersForm", messages[2]);
				Assert.StartsWith("ParametersForm", messages[3]);
				Assert.Contains("compiled successfully", messages[4]);
			}
			finally
			{
				Finish(answering);
			}
		}

		[Fact]
		public void StopWhileTheRoutineRunsLeavesTheConnectionOpen()
		{
			parameterValues = new object[0];
			System.Windows.Forms.Timer answering = Start();
			try
			{
				INode node = StepInto("slow_order", "\nBEGIN\n  DO SLEEP(5);\n  INSERT INTO orders (customer_id) VALUES (9);\nEND");
				// Stop while the routine sleeps ends the run by killing the debugger's connections
				program.Run(() => Invoke(ConfigRes.CmdDebugStepOver));
				program.Run(() => Invoke(ConfigRes.CmdDebugStop));
				WaitFor(() => !debugger.HasDebugSession);
				Thread.Sleep(1000); // the killed connections report their failure
				program.Run(() =>
				{
					// Killing the debugger's connections must not close the test's own connection.
					Assert.True(connection.IsOpen);
					ClickMenu(node, SR.DbObject_CompileMenu);
				});
				// Compile still works on that connection and removes the traced code.
				Assert.Equal(0L, Count("SELECT COUNT(*) FROM information_schema.routines WHERE routine_schema = '" + Database + "' AND routine_definition LIKE '%cr_debug%'"));
			}
			finally
			{
				Finish(answering);
			}
		}

		/// <summary>Types the name into the empty last row of the grid and presses Enter.</summary>
		private static void TypeRow(DataGridView grid, string name)
		{
			// The last row is the grid's empty new row; BeginEdit(true) selects its text before
			// the name replaces it.
			grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[0];
			grid.BeginEdit(true);
			grid.EditingControl.Text = name;
			// ProcessDialogKey is protected, so it is called by reflection; Enter commits the edit
			// as a key press would.
			typeof(DataGridView).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { Keys.Enter });
		}

		[Fact]
		public void WatchesTypedIntoTheWindowShowTheirValuesFromTheFirstStatementOfALoop()
		{
			// p_n = 3; the test watches only the first iterations.
			parameterValues = new object[] { 3 };
			System.Windows.Forms.Timer answering = Start();
			DataGridView grid = null;
			try
			{
				ProgramFixture.Execute("CREATE PROCEDURE " + Database + ".loop_total(IN p_n INT)\nBEGIN\n  DECLARE i INT DEFAULT 0;\n  DECLARE total INT DEFAULT 0;\n  WHILE i < p_n DO\n    SET i = i + 1;\n    SET total = total + i;\n  END WHILE;\n  INSERT INTO orders (customer_id, amount) VALUES (p_n, total);\nEND");
				program.Run(() =>
				{
					Invoke(ConfigRes.CmdDebugWatches);
					grid = (DataGridView)ServiceManager.Windows.FindToolWindow(ConfigRes.WatchesWindowId).HostedControl.Controls[0];
				});
				foreach (string name in new string[] { "p_n", "i", "total" })
					program.Run(() => TypeRow(grid, name));
				program.Run(() => ClickMenu(Routine("Procedures", "loop_total"), SR.DebugStepIntoCmdText));
				// the values at the WHILE, then after each step
				int[] lines = { 4, 5, 6, 5 };
				string[] values = { "3 0 0", "3 0 0", "3 1 0", "3 1 1" };
				for (int step = 0; step < lines.Length; step++)
				{
					WaitFor(() => debugger.InBreakMode);
					program.Run(() =>
					{
						Assert.Equal(lines[step], debugger.CurrentFrame.DocumentContext.StatementRange.Y);
						// Column 1 of the first three rows holds the values of p_n, i and total,
						// typed in that order.
						Assert.Equal(values[step], string.Join(" ", Array.ConvertAll(new int[] { 0, 1, 2 }, row => grid.Rows[row].Cells[1].Value)));
						// Step Into for the first three stops, and Stop at the last, so the loop
						// never finishes.
						Invoke(step < lines.Length - 1 ? ConfigRes.CmdDebugStepInto : ConfigRes.CmdDebugStop);
					});
				}
				WaitFor(() => !debugger.HasDebugSession);
			}
			finally
			{
				// Clearing the watches keeps them out of other tests; the next test expects
				// exactly "a b".
				program.Run(() => debugger.Watches.Clear());
				Finish(answering);
			}
		}

		[Fact]
		public void ANameTypedRightAfterTheEnterOfAWatchIsAddedBesideIt()
		{
			// No session or database is needed; only the watches grid and the module's list are
			// used.
			DebuggerModule module = (DebuggerModule)ServiceManager.Debugger;
			DataGridView grid = null;
			try
			{
				program.Run(() =>
				{
					Invoke(ConfigRes.CmdDebugWatches);
					grid = (DataGridView)ServiceManager.Windows.FindToolWindow(ConfigRes.WatchesWindowId).HostedControl.Controls[0];
					TypeRow(grid, "a");
				});
				// the next name is typed where Enter left the grid
				program.Run(() =>
				{
					// No cell is chosen here: editing starts wherever the Enter of the first name
					// left the current cell.
					grid.BeginEdit(true);
					grid.EditingControl.Text = "b";
					typeof(DataGridView).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { Keys.Enter });
				});
				// Both names must be in the module's watch list, in typing order.
				Assert.Equal("a b", program.Run(() => string.Join(" ", module.Watches.Cast<string>())));
			}
			finally
			{
				program.Run(() => module.Watches.Clear());
			}
		}

		/// <summary>The line of the document's text that holds the text.</summary>
		private static int LineOf(ConnectedDocument document, string text)
		{
			// CRLF is normalised before splitting; the result is the zero-based index of the first
			// matching line, or -1 when none matches.
			string[] lines = document.TextEditor.Text.Replace("\r\n", "\n").Split('\n');
			return Array.FindIndex(lines, line => line.Contains(text));
		}

		[Fact]
		public void StepsIntoACalledFunctionStopsAtItsBreakpointAndRunsToTheCursor()
		{
			// p_customer = 3, the customer of the two seeded orders.
			parameterValues = new object[] { 3 };
			System.Windows.Forms.Timer answering = Start();
			try
			{
				INode caller = null;
				ConnectedDocument function = null;
				int returnLine = -1;
				program.Run(() =>
				{
					INode called = Routine("Functions", "order_count");
					ClickMenu(called, MySqlSR.MySqlDbObject_CompileDebugMenu);
					caller = Routine("Procedures", "count_orders");
					// Both routines are compiled for debugging, so the session can step from the
					// caller into the function.
					ClickMenu(caller, MySqlSR.MySqlDbObject_CompileDebugMenu);

					// a breakpoint on the function's RETURN, set in its document, shows its mark
					ClickMenu(called, SR.Open);
					function = (ConnectedDocument)ServiceManager.Documents.ActiveDocument;
					returnLine = LineOf(function, "RETURN n");
					// Column 2 on the RETURN line; toggling acts on the caret's line.
					function.TextEditor.CaretPosition = new System.Drawing.Point(2, returnLine);
					Invoke(ConfigRes.CmdDebugToggleBreakpoint);
					Assert.Single(debugger.BreakpointRequests);
					RichTextBox editor = (RichTextBox)function.TextEditor;
					editor.Select(editor.GetFirstCharIndexFromLine(returnLine), 3);
					// Selecting the first three characters of the line exposes the mark's back
					// colour, which must be dark red.
					Assert.Equal(System.Drawing.Color.DarkRed.ToArgb(), editor.SelectionBackColor.ToArgb());

					ClickMenu(caller, SR.DebugStepIntoCmdText);
				});
				WaitFor(() => debugger.InBreakMode);

				// Step Into goes into the function, Run on to its breakpoint: both routines on the stack
				program.Run(() => Invoke(ConfigRes.CmdDebugStepInto));
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					Assert.Same(function, ServiceManager.Documents.ActiveDocument);
					Assert.Equal(LineOf(function, "SELECT COUNT"), debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					Invoke(ConfigRes.CmdDebugRun);
				});
				WaitFor(() => debugger.InBreakMode);
				ConnectedDocument callerDocument = null;
				program.Run(() =>
				{
					Assert.Equal(returnLine, debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					// Index 0 is the function's frame, and index 1 the caller that is waiting on
					// it.
					Assert.Equal(2, debugger.Program.CallStack.Count);
					Assert.StartsWith("count_orders", ((IStackFrame)debugger.Program.CallStack[1]).Name);
					// n is 2 because of the two seeded orders of customer 3.
					Assert.Equal("2", debugger.Evaluate("n"));
					Assert.Equal("3", debugger.Evaluate("p_customer"));
					Invoke(ConfigRes.CmdDebugStepOut);
				});
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					// back in the caller, after the call
					callerDocument = (ConnectedDocument)ServiceManager.Documents.ActiveDocument;
					Assert.Contains("count_orders", callerDocument.Moniker);
					Assert.Single(debugger.Program.CallStack);
					// Step Out finishes the call and stops at the statement after it, with total
					// already 2.
					Assert.Equal(LineOf(callerDocument, "SET p_count"), debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					Assert.Equal("2", debugger.Evaluate("total"));
					Invoke(ConfigRes.CmdDebugRun);
				});
				WaitFor(() => !debugger.HasDebugSession);
				// the end of the run shows the value of the OUT parameter p_count
				WaitFor(() => messages.Count(m => m.StartsWith("ParametersForm")) == 2);

				// without the breakpoint, Run to Cursor stops at the caret's line
				program.Run(() =>
				{
					// Without this, the run would stop again at the function's RETURN before
					// reaching the cursor.
					Invoke(ConfigRes.CmdDebugDeleteBreakpoints);
					ClickMenu(caller, SR.DebugStepIntoCmdText);
				});
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					callerDocument.TextEditor.CaretPosition = new System.Drawing.Point(2, LineOf(callerDocument, "SET p_count"));
					Invoke(ConfigRes.CmdRunToCursor);
				});
				WaitFor(() => debugger.InBreakMode);
				program.Run(() =>
				{
					Assert.Equal(LineOf(callerDocument, "SET p_count"), debugger.CurrentFrame.DocumentContext.StatementRange.Y);
					Assert.Single(debugger.Program.CallStack);
					Invoke(ConfigRes.CmdDebugRun);
				});
				WaitFor(() => !debugger.HasDebugSession);
				// Two parameters forms per run, two runs: four in all.
				WaitFor(() => messages.Count(m => m.StartsWith("ParametersForm")) == 4);
			}
			finally
			{
				Finish(answering);
			}
		}

		[Fact]
		public void F9AfterAClickRightOfTheCurrentStatementsLineTogglesThatLine()
		{
			parameterValues = new object[0];
			System.Windows.Forms.Timer answering = Start();
			try
			{
				StepInto("two_lines", "\nBEGIN\n  SELECT 1\n    INTO @one;\nEND");
				int line = program.Run(() =>
				{
					// a click right of the end of the statement's first line, then F9
					RichTextBox editor = (RichTextBox)((ConnectedDocument)ServiceManager.Documents.ActiveDocument).TextEditor;
					MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, editor.ClientSize.Width - 10, editor.GetPositionFromCharIndex(editor.GetFirstCharIndexFromLine(2)).Y + 2, 0);
					foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
						typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { click });
					Invoke(ConfigRes.CmdDebugToggleBreakpoint);
					Invoke(ConfigRes.CmdDebugStop);
					// The breakpoint's line is read on the UI thread and returned for the
					// assertion after the session ends.
					return ((BreakpointRequest)debugger.BreakpointRequests[0]).Position.Y;
				});
				WaitFor(() => !debugger.HasDebugSession);
				Assert.Equal(2, line);
			}
			finally
			{
				// Removing the breakpoint keeps later tests from finding it; the function test
				// expects exactly one.
				program.Run(() => debugger.DeleteAllBreakpoints());
				Finish(answering);
			}
		}

		[Fact]
		public void AProcedureResultSetIsShownInTheDataWindowWhenTheRunEnds()
		{
			parameterValues = new object[0];
			System.Windows.Forms.Timer answering = Start();
			try
			{
				StepInto("order_total", "\nBEGIN\n  DECLARE total INT DEFAULT 0;\n  SELECT COUNT(*) INTO total FROM orders;\n  SELECT total;\nEND");
				program.Run(() => Invoke(ConfigRes.CmdDebugRun));
				WaitFor(() => !debugger.HasDebugSession);
				// After the run, the data window's current table must hold the final SELECT's
				// result.
				System.Data.DataTable result = program.Run(() => ((DataViewService)ServiceManager.GetService(typeof(IDataViewService))).DataView.CurrentTable);
				Assert.Equal("total", result.Columns[0].ColumnName);
				// The count of the two seeded orders, compared as text.
				Assert.Equal("2", Convert.ToString(result.Rows[0][0]));
			}
			finally
			{
				Finish(answering);
			}
		}
	}
}
