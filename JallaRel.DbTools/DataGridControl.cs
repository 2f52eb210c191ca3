/*
 * Backs a DevExpress grid that views and edits data sets, together with a helper that configures
 * each of the grid's column views. The grid hides the navigator's Edit and page buttons and turns
 * navigator errors into application error messages. It creates its binary, long-string, date and
 * time editors lazily, registers each once, and shares them. DataColumnViewHelper picks one of
 * these editors per populated column and handles invalid values and rows by clearing errors on
 * rows that were not added, reporting the error and throwing OperationAbortedException, a type the
 * grid's navigator handler does not report. WrapUpdateException maps data-layer exceptions to
 * DbToolsException messages.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Container;


using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.XtraPrinting;

using DevExpress.Data;
using DevExpress.XtraGrid.Views.Base;

using JallaRel.Common;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Grid control used to view and edit data.
	/// </summary>
	internal class DataGridControl : CustomGridControl
	{
		/// <summary>
		/// Each field holds an index into RepositoryItems, with -1 meaning the editor has not been
		/// added yet; the matching property adds its editor on first read and returns the item at
		/// the stored index afterwards, so every column using that editor shares one repository
		/// item.
		/// </summary>
		int binaryEdit = -1;
		int lobStringEdit = -1;
		int dateEdit = -1;
		int timeEdit = -1;

		internal DataGridControl()
			: base()
		{
			ConfigNavigator();
			
			// applies to TextEdit mainly
            EditImmediatelly = true;

			// To swallow all exceptions
			EmbeddedNavigator.NavigatorException += new 
				NavigatorExceptionEventHandler(HandleNavigatorException);

			// We must be very carefull with this
			CausesValidation = false;
		}

		/// <summary>
		/// Shows the editor error text through the editor helper.
		/// </summary>
		public bool ShowEditorError(string errorText)
		{
			// Returns false when the editor helper did not show the text; InvalidValueException
			// then falls back to an error dialog.
			return EditorHelper.ShowEditorError (errorText);
		}

		internal RepositoryItem BinaryEdit 
		{
			get 
			{
                if (binaryEdit == -1)
                {
                    binaryEdit = RepositoryItems.Add(
                        LobEditInfo.BlobEditItem);
                }

                return RepositoryItems[binaryEdit];
			}
		}
		internal RepositoryItem LongStringEdit
		{
			get
			{
                if (lobStringEdit == -1)
                {
                    lobStringEdit = RepositoryItems.Add(LobEditInfo.ClobEditItem);
                }

                return RepositoryItems[lobStringEdit];
			}
		}
		internal RepositoryItem DateEdit
		{
			get
			{
                if (dateEdit == -1)
                {
                    dateEdit = RepositoryItems.Add(
						new RepositoryItemDateTimeEdit());
                }
				return RepositoryItems[dateEdit];
			}
		}
		internal RepositoryItem TimeEdit
		{
			get
			{
                if (timeEdit == -1)
                {
                    timeEdit = RepositoryItems.Add(
                        new RepositoryItemTimeSpanEdit());
                }
				return RepositoryItems[timeEdit];
			}
		}

		/// <summary>
		/// The Contains check means an editor taken from a column's "Editor" extended property is
		/// registered only once, even when several columns share it.
		/// </summary>
		internal void AddCustomRepoItem(RepositoryItem item)
		{
			if (! this.RepositoryItems.Contains (item))
			{
				this.RepositoryItems.Add (item);
			}
		}

		/// <summary>
		/// Above 5000 rows the user is asked first, and declining returns before any print option
		/// or default view is touched. The exported view briefly becomes the default view for the
		/// preview, and the previous default view is restored afterwards.
		/// </summary>
		public override void ShowPrintPreview ()
		{
			BaseView viewToExport = GetViewToExport();
			if (viewToExport.RowCount > 5000)
			{
				if (! ServiceManager.Messages.AskQuestion(null, SR.PrintWarning))
				{
					return;
				}
			}

			IOptionService options = ServiceManager.Options;
			
			if(viewToExport is GridView)
			{
				GridOptionsPrint gridprint = 
						(viewToExport as GridView).OptionsPrint;

				gridprint.AutoWidth = (bool) options.GetValue ("AutoWidth");
				gridprint.PrintHorzLines = (bool) options.GetValue ("PrintHorizontalLines");
				gridprint.PrintVertLines = (bool) options.GetValue ("PrintVerticalLines");

			}
			else if(viewToExport is CardView)
			{
				CardOptionsPrint cardprint = 
						(viewToExport as CardView).OptionsPrint;

				cardprint.PrintCardCaption = (bool) options.GetValue ("PrintCardCaptions");
				cardprint.PrintEmptyFields = (bool) options.GetValue ("PrintEmptyFields");
				cardprint.AutoHorzWidth = (bool) options.GetValue ("AutoWidth");
			}

			BaseView currentView = this.DefaultView;
			this.SetDefaultView(viewToExport);
			// Both layout keys are static members of the DevExpress classes, so they apply to
			// every print preview in the process; they are built from the product key global
			// followed by "Printing\\".
			string key = ServiceManager.Globals[ConfigRes.ProductKey] + "Printing\\";
			DevExpress.XtraPrinting.Preview.PrintPreviewFormExBase.fLayoutKey = key;
			DevExpress.XtraPrinting.Preview.PrintBarManagerConfigurator.LayoutVersionKey = key + @"PrintManager";
			DevExpress.XtraPrinting.PrintHelper.ShowPreview (this, this.LookAndFeel);
			this.SetDefaultView (currentView);
		}

		private void ConfigNavigator()
		{
			ControlNavigatorButtons buttons = this.EmbeddedNavigator.Buttons;
			buttons.Edit.Visible = false;
			buttons.NextPage.Visible = false;
			buttons.PrevPage.Visible = false;
			this.EmbeddedNavigator.Font = this.Font;
		}

		/// <summary>
		/// OperationAbortedException is thrown by the helper's handlers after they have already
		/// reported the problem, so it gets no second message; any other exception is passed
		/// through WrapUpdateException before it is shown. NoAction stops the grid from taking
		/// further action of its own.
		/// </summary>
		private void HandleNavigatorException(object sender, NavigatorExceptionEventArgs e)
		{
			if (! (e.Exception is OperationAbortedException))
			{
				ServiceManager.Messages.ShowError (this, 
					DataColumnViewHelper.WrapUpdateException (e.Exception));
			}
			e.ExceptionMode = ExceptionMode.NoAction;
		}
	}//class
    /// <summary>
    /// Attaches to the invalid-row, invalid-value and column-populated events of the view passed to
    /// the constructor and then works on the base class's view field.
    /// </summary>
    internal class DataColumnViewHelper : ColumnViewHelper
	{
		public DataColumnViewHelper (ColumnView view) : base(view)
		{
			view.InvalidRowException += new InvalidRowExceptionEventHandler (InvalidRowException);
			view.InvalidValueException += new InvalidValueExceptionEventHandler (InvalidValueException);
			view.ColumnPopulated += new ColumnPopulatedDelegate (ColumnPopulated);
		}//constructor

		/// <summary>
		/// Only tables whose rows report errors are visited. Rows in the Added state keep their
		/// errors: if a modified row and a new row both have errors, only the modified row is
		/// cleared.
		/// </summary>
		public static void ClearErrors(DataSet dataSet)
		{
			if (dataSet.HasErrors)
			{
				foreach (DataTable table in dataSet.Tables)
				{
					// Rows added by the user keep their errors
					DataRow [] rows = table.GetErrors ();

					if (rows != null && rows.Length > 0)
					{
						foreach (DataRow row in rows)
						{
							if (row.RowState != DataRowState.Added)
							{
								row.ClearErrors ();
							}
						}
					}
				}
			}
		}//method

		/// <summary>
		/// Branch order matters. Wrapped exceptions keep their message and inner exception.
		/// InvalidOperationException is replaced by a fixed command-generation message without an
		/// inner exception. For a concurrency failure, the row's state picks the insert, delete or
		/// update message. Any other exception is returned unchanged.
		/// </summary>
		public static Exception WrapUpdateException (Exception e)
		{
			if (e is DbException || e is DataException || e is ArgumentException)
			{
				return new DbToolsException(e.Message, e);
			}
			else if (e is InvalidOperationException)
			{
				return new DbToolsException(SR.DataViewControl_CannotGenerateCommand); 
			}
			else if (e is DBConcurrencyException)
			{
				DataRow row = ((DBConcurrencyException) e).Row;
				if (row.RowState == DataRowState.Added)
				{
					return new DbToolsException (SR.InsertCommandFailed, e);
				}
				else if (row.RowState == DataRowState.Deleted)
				{
					return new DbToolsException (SR.DeleteCommandFailed, e);
				}
				else
				{
					return new DbToolsException (SR.UpdateCommandFailed, e);
				}
			}
			else
			{
				return e;
			}
		}//method
		
		/// <summary>
		/// Looks up an instance member by name, public or not, field first and then property. It
		/// returns null both when neither member exists and when the member's value is null, and
		/// callers treat the two cases the same way.
		/// </summary>
		private static object GetPrivatePropertyOrField(object obj, string name)
		{
			// Process Fields first, because public Properties can throw invalid cast 
			// execption in IList casting.
			FieldInfo fieldInfo = obj.GetType().GetField(name, BindingFlags.NonPublic 
					| BindingFlags.Public | BindingFlags.Instance);
			if (fieldInfo != null)
			{
				return fieldInfo.GetValue(obj);
			}

			PropertyInfo propInfo = obj.GetType().GetProperty(name, BindingFlags.NonPublic 
					| BindingFlags.Public | BindingFlags.Instance);
			if (propInfo != null)
			{
				return propInfo.GetValue(obj, null);
			}

			return null;
		}
		/// <summary>
		/// Errors are cleared only when the grid is bound to a DataSet with exactly one table and
		/// that table does not cache updates. The throw at the end always aborts the edit.
		/// </summary>
		private void InvalidValueException (object sender, InvalidValueExceptionEventArgs e)
		{
			DataSet ds = view.GridControl.DataSource as DataSet;

			if ((ds != null) && (ds.Tables.Count == 1))
			{
				DbDataTable dt = (DbDataTable) ds.Tables[0];

				if ((dt != null) && (! dt.CachedUpdates))
				{
					ClearErrors(ds);
				}
			}
			DataGridControl dgrcOwner = view.GridControl as DataGridControl;
			if (dgrcOwner != null && ! dgrcOwner.ShowEditorError (e.ErrorText))
			{
				ServiceManager.Messages.ShowError (view.GridControl, e.ErrorText);
			}

			throw new OperationAbortedException();

		}//method

		/// <summary>
		/// For a single non-cached table the row exception is set to Ignore before the errors are
		/// cleared. The wrapped exception is then reported, and the throw aborts the operation.
		/// </summary>
		private void InvalidRowException (object sender, InvalidRowExceptionEventArgs e)
		{
			DataSet ds = view.GridControl.DataSource as DataSet;

			if ((ds != null) && (ds.Tables.Count == 1))
			{
				DbDataTable dt = (DbDataTable) ds.Tables[0];

				if ((dt != null) && (! dt.CachedUpdates))
				{
					e.ExceptionMode = ExceptionMode.Ignore;
					ClearErrors(ds);
				}
			}

			ServiceManager.HandleException (this, 
				WrapUpdateException (e.Exception));

			throw new OperationAbortedException();
		}

		private void ColumnPopulated(GridColumn column, DataColumnInfo info, int num)
		{
			if (column == null || info == null)
			{
				return;
			}
			
			DataGridControl grid = view.GridControl as DataGridControl;
			if (grid == null)
			{
				return;
			}
			
			// Widens card views so the caption fits: a caption measuring 80.4 px gives (int)80.9 +
			// 100 = 180, so a 150 px CardWidth grows to 180, while a wider card is left as it is.
			CardView cardView = column.View as CardView;
			
			if (cardView != null)
			{
				Graphics g = Graphics.FromHwnd(grid.Handle);
				SizeF size = g.MeasureString(column.Caption, cardView.Appearance.FieldCaption.Font);
				
				int width = (int) (size.Width + 0.5) + 100; // additional space
				
				if (cardView.CardWidth < width)
				{
					cardView.CardWidth = width;
				}
			}

			RepositoryItem repoItem = null;
			
			DbDataTable dataTable = null;

			// Looks for a DbDataTable behind the list source through a member named "DataTable"
			// and then one named "Table". A table that is found has nulls allowed in this column.
			object dataSource = view.DataController.ListSource;

			// data table behind the list source
            if (dataSource != null)
            {
                dataTable = (GetPrivatePropertyOrField(dataSource, "DataTable") as DbDataTable);

			    if (dataTable == null)
			    {
				    dataTable = (GetPrivatePropertyOrField(dataSource, "Table") as DbDataTable);
			    }

			    if (dataTable != null)
                {
                    dataTable.Columns[info.Name].AllowDBNull = true;
                }
            }

            // An "Editor" extended property on the column takes precedence over any choice made
            // from the column type.
            if ((dataTable != null) && (dataTable.Columns[info.Name].ExtendedProperties.Contains("Editor")))
            {
                    repoItem = (RepositoryItem)dataTable.Columns[info.Name].ExtendedProperties["Editor"];
                    grid.AddCustomRepoItem(repoItem);
            }
            else if (info.Type == typeof(byte[]))
			{
				repoItem = grid.BinaryEdit;
			}
			else if (info.Type == typeof(string))
			{
                // Strings start with the long-string editor and fall back to the default editor
                // when the size found is below 50. The starting size equals the 50 threshold, so
                // when no size is found the long-string editor stays: a "size" of 20 drops it, and
                // 4000 keeps it. A list source holding more than one item sets the size to 0.
                repoItem = grid.LongStringEdit;

                long lobSize = 50;
                long size = lobSize;

                if (dataTable != null)
                {
                    DataColumn dataColumn = dataTable.Columns[info.Name];

                    if ((dataColumn != null) && (dataColumn.ExtendedProperties.Count > 0))
                    {
                        size = ((long)dataColumn.ExtendedProperties["size"]);
                    }
                }
                else if ((dataSource is IList) && ((IList)dataSource).Count > 1)
                {
                    // The data source is a list of strings
                    size = 0;
                }
                else
                {
                    // Searches the attributes of the list source's "Value" for one whose Name
                    // equals the column caption. Only the first match is read.
                    object valueObject = GetPrivatePropertyOrField(dataSource, "Value");
                    if (valueObject != null)
                    {
                        IList collAtt = GetPrivatePropertyOrField(valueObject, "Attributes") as IList;
                        if (collAtt != null)
                        {
                            foreach (object att in collAtt)
                            {
                                string name = GetPrivatePropertyOrField(att, "Name") as string;
                                if (name != null && name == info.Caption)
                                {
                                    object dataSize = GetPrivatePropertyOrField(att, "dataSize");
                                    try
                                    {
                                        if (dataSize != null)
                                        {
                                            // The unboxing cast succeeds only for a boxed int; on
                                            // failure the catch leaves the size at 50.
                                            size = (int)dataSize;
                                        }
                                    }
                                    catch { } // NO-OP
                                    break;
                                }
                            }
                        }
                    }
                }

                if (size < lobSize)
                {
                    repoItem = null;
                }
			}
			else if (info.Type == typeof(DateTime))
			{
				repoItem = grid.DateEdit;
			}
			else if (info.Type == typeof(TimeSpan))
			{
				repoItem = grid.TimeEdit;
			}

			if (repoItem != null)
			{
				column.ColumnEdit = repoItem;
				column.ColumnEdit.NullText = "(null)";
			}

			// The null text is also set on RealColumnEdit, so columns left on their default editor
			// show "(null)" as well. Repository items are shared, so a NullText change applies to
			// every column that uses the same item.
			column.RealColumnEdit.NullText = "(null)";

		}//method
	}//class

	/// <summary>
	/// Both refresh overrides ignore the caller's useRowsKeeper flag and always pass false to the
	/// base class.
	/// </summary>
	class CustomViewDataController : 
		ViewDataController
	{
		protected override void DoRefresh(bool useRowsKeeper)
		{
			base.DoRefresh (false);
		}

		protected override void DoRefreshCore(bool useRowsKeeper)
		{
			base.DoRefreshCore (false);
		}

	}
}//namespace
