/*
 * Tool window that mirrors the error list service in a details ListView, one row per error showing
 * its category, line, description, file name and column. On construction it copies the entries
 * already present and then subscribes to ErrorAdded and ErrorRemoved. Events that arrive on other
 * threads are re-posted to the UI thread with BeginInvoke, and Dispose unsubscribes the same
 * handler instances. Double-click or Enter hands the first selected error back to the service for
 * navigation.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The "Error List" tool window: the entries of the error list service (errors, warnings and
	/// server messages of the scripts run) with their file and line; double-click goes to the
	/// line in the editor.
	/// </summary>
	internal class ErrorListControl : JallaRel.DbTools.Controls.ToolWindowControl
	{
		public const string ErrorListWindowId = "{6F0C2B1E-7A43-4D5E-9C1B-3E8A2D4F5B60}";

		private ListView list;
		/// <summary>
		/// Kept in fields so BeginInvoke can re-post the same handler and Dispose can remove
		/// exactly the delegates that were added.
		/// </summary>
		private ErrorListEventHandler addedHandler;
		private ErrorListEventHandler removedHandler;

		public static Control ErrorListControlCreator()
		{
			return new ErrorListControl();
		}

		public ErrorListControl()
		{
			list = new ListView();
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.FullRowSelect = true;
			list.HideSelection = false;
			// Columns by position are category (no header), line, description, file and column;
			// AddItem fills the sub-items in this order.
			list.Columns.Add(string.Empty, 70);
			list.Columns.Add("Line", 45);
			list.Columns.Add("Description", 520);
			list.Columns.Add("File", 120);
			list.Columns.Add("Column", 55);
			list.DoubleClick += new EventHandler(OnDoubleClick);
			list.KeyDown += new KeyEventHandler(OnKeyDown);
			Controls.Add(list);

			addedHandler = new ErrorListEventHandler(OnErrorAdded);
			removedHandler = new ErrorListEventHandler(OnErrorRemoved);
			IErrorListService errors = ServiceManager.ErrorList;
			if (errors != null)
			{
				for (int i = 0; i < errors.Count; i++)
					AddItem(errors[i]);
				errors.ErrorAdded += addedHandler;
				errors.ErrorRemoved += removedHandler;
			}
		}

		/// <summary>
		/// The shown entries (one list item per error, the error in its Tag).
		/// </summary>
		public ListView List
		{
			get { return list; }
		}

		private void AddItem(IError error)
		{
			ListViewItem item = new ListViewItem(error.Category.ToString());
			// A line or column of zero or less shows as an empty cell.
			item.SubItems.Add(error.Line > 0 ? error.Line.ToString() : string.Empty);
			// Line breaks become spaces, so a multi-line message stays on one row.
			item.SubItems.Add((error.Description ?? string.Empty).Replace("\r", " ").Replace("\n", " "));
			// Only the file name part of the moniker is shown, for example "b.sql" for
			// "C:\a\b.sql".
			item.SubItems.Add(error.Moniker == null ? string.Empty : Path.GetFileName(error.Moniker));
			item.SubItems.Add(error.Column > 0 ? error.Column.ToString() : string.Empty);
			item.Tag = error;
			list.Items.Add(item);
		}

		private void OnErrorAdded(object sender, ErrorListEventArgs e)
		{
			// entries come from the script runner's worker thread too
			if (InvokeRequired)
			{
				// BeginInvoke does not wait, so the posting thread is not held up by the UI.
				BeginInvoke(addedHandler, new object[] { sender, e });
				return;
			}
			AddItem(e.Error);
		}

		private void OnErrorRemoved(object sender, ErrorListEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(removedHandler, new object[] { sender, e });
				return;
			}
			// Finds the row by the error object itself, comparing the Tag by reference, and
			// removes only the first match.
			foreach (ListViewItem item in list.Items)
				if (item.Tag == e.Error)
				{
					list.Items.Remove(item);
					break;
				}
		}

		private void NavigateToSelected()
		{
			// Only the first selected row is used; nothing happens when there is no selection or
			// no service.
			if (list.SelectedItems.Count > 0 && ServiceManager.ErrorList != null)
				ServiceManager.ErrorList.NavigateToError((IError)list.SelectedItems[0].Tag);
		}

		private void OnDoubleClick(object sender, EventArgs e)
		{
			NavigateToSelected();
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				NavigateToSelected();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && ServiceManager.ErrorList != null)
			{
				ServiceManager.ErrorList.ErrorAdded -= addedHandler;
				ServiceManager.ErrorList.ErrorRemoved -= removedHandler;
			}
			base.Dispose(disposing);
		}
	}
}
