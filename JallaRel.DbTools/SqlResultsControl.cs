using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The "Data" view of a SQL document: one grid per result table and a log of the statements
	/// run with their status (or a fixed-width text form of the results when the text data
	/// view option is on). It is the data view a closing document saves the cached changes of.
	/// </summary>
	internal class SqlResultsControl : DataViewControl, IDataView
	{
		private TabControl tabs;
		private TextBox messages;
		private TabPage messagesPage;
		private bool textMode;

		public SqlResultsControl()
		{
			// the pages hold the grids
			Controls.Clear();
			tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			messages = new TextBox();
			messages.Multiline = true;
			messages.ReadOnly = true;
			messages.ScrollBars = ScrollBars.Both;
			messages.WordWrap = false;
			messages.Dock = DockStyle.Fill;
			messages.Font = new Font(FontFamily.GenericMonospace, 9f);
			messagesPage = new TabPage("Messages");
			messagesPage.Controls.Add(messages);
			tabs.TabPages.Add(messagesPage);
			Controls.Add(tabs);
		}

		/// <summary>
		/// Show results as text instead of grids.
		/// </summary>
		public bool TextMode
		{
			get { return textMode; }
			set { textMode = value; }
		}

		public int TableCount
		{
			get { return tabs.TabPages.Count - 1; }
		}

		/// <summary>
		/// Removes all result tables and messages.
		/// </summary>
		public new void Clear()
		{
			for (int i = tabs.TabPages.Count - 1; i >= 0; i--)
			{
				TabPage page = tabs.TabPages[i];
				if (page != messagesPage)
				{
					tabs.TabPages.RemoveAt(i);
					page.Dispose();
				}
			}
			messages.Clear();
		}

		public void AddMessage(string text)
		{
			if (text == null)
				return;
			messages.AppendText(text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine) + Environment.NewLine);
		}

		/// <summary>
		/// Adds a page showing a result table.
		/// </summary>
		public void AddTable(DataTable table)
		{
			TabPage page = new TabPage(string.Format("Result {0}", tabs.TabPages.Count));
			if (textMode)
			{
				TextBox text = new TextBox();
				text.Multiline = true;
				text.ReadOnly = true;
				text.WordWrap = false;
				text.ScrollBars = ScrollBars.Both;
				text.Font = new Font(FontFamily.GenericMonospace, 9f);
				text.Dock = DockStyle.Fill;
				DataTableReader reader = WithColumnSizes(table).CreateDataReader();
				DataFormatter formatter = new DataFormatter(reader);
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(formatter.FormatHeader());
				while (reader.Read())
					sb.Append("\r\n").Append(formatter.FormatRecord());
				text.Text = sb.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
				page.Controls.Add(text);
			}
			else
			{
				DataGridView grid = new DataGridView();
				grid.Dock = DockStyle.Fill;
				grid.ReadOnly = true;
				grid.AllowUserToAddRows = false;
				grid.AllowUserToDeleteRows = false;
				grid.DataError += new DataGridViewDataErrorEventHandler(OnDataError);
				grid.DataSource = table;
				page.Controls.Add(grid);
			}
			ShowPage(page);
		}

		/// <summary>
		/// Puts the page before Messages and shows it.
		/// </summary>
		private void ShowPage(TabPage page)
		{
			tabs.TabPages.Insert(tabs.TabPages.Count - 1, page);
			// a page put in at the selected index (Messages', after Clear) stays hidden on Mono, which
			// switches pages only on a change of index: to Messages, then to the page
			tabs.SelectedTab = messagesPage;
			tabs.SelectedTab = page;
		}

		/// <summary>
		/// A copy of table whose text columns carry the sizes the server gave (the text form
		/// is as wide as the columns are).
		/// </summary>
		private static DataTable WithColumnSizes(DataTable table)
		{
			DataTable schema = table.ExtendedProperties["Schema"] as DataTable;
			if (schema == null || !schema.Columns.Contains("ColumnSize") || schema.Rows.Count != table.Columns.Count)
				return table;
			// a plain table: provider tables need their own construction
			DataTable copy = new DataTable(table.TableName);
			foreach (DataColumn column in table.Columns)
				copy.Columns.Add(column.ColumnName, column.DataType);
			foreach (DataRow row in table.Rows)
				copy.Rows.Add(row.ItemArray);
			for (int i = 0; i < copy.Columns.Count; i++)
			{
				if (copy.Columns[i].DataType != typeof(string) || schema.Rows[i]["ColumnSize"] == DBNull.Value)
					continue;
				try
				{
					int size = Convert.ToInt32(schema.Rows[i]["ColumnSize"]);
					if (size > 0)
						copy.Columns[i].MaxLength = size;
				}
				catch (Exception e)
				{
					// a value longer than the reported size keeps the column unsized
					Utils.Tracer.WriteException(e);
				}
			}
			return copy;
		}

		public void ShowData(DataSet dataSet)
		{
			AddData(dataSet, null);
		}

		/// <summary>
		/// Adds a page showing the result tables of one statement: the data view control (grid
		/// with paging, editing and export) or, in text mode, the tables as text.
		/// </summary>
		public void AddData(DataSet dataSet, IDataConnectionSupport connectionSupport)
		{
			if (dataSet == null || dataSet.Tables.Count == 0)
				return;
			if (!textMode)
			{
				try
				{
					DataViewControl view = new DataViewControl();
					view.Dock = DockStyle.Fill;
					view.ShowData(dataSet, connectionSupport);
					TabPage page = new TabPage(string.Format("Result {0}", tabs.TabPages.Count));
					page.Controls.Add(view);
					ShowPage(page);
					return;
				}
				catch (Exception e)
				{
					Utils.Tracer.WriteException(e);
				}
			}
			foreach (DataTable table in dataSet.Tables)
				AddTable(table);
		}

		/// <summary>
		/// The data view control of the selected result page, if any.
		/// </summary>
		public DataViewControl CurrentDataView
		{
			get
			{
				TabPage page = tabs.SelectedTab;
				return page != null && page.Controls.Count > 0 ? page.Controls[0] as DataViewControl : null;
			}
		}

		/// <summary>
		/// Saves the cached changes of each result page.
		/// </summary>
		public override void SaveCachedChanges()
		{
			foreach (TabPage page in tabs.TabPages)
				if (page.Controls.Count > 0 && page.Controls[0] is DataViewControl)
					((DataViewControl)page.Controls[0]).SaveCachedChanges();
		}

		public void ShowMessages()
		{
			// after Clear the index may already be Messages' while a removed page was shown
			tabs.SelectedIndex = -1;
			tabs.SelectedTab = messagesPage;
		}

		private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// values the grid cannot show (binary data) are left as they are
			e.ThrowException = false;
		}
	}
}
