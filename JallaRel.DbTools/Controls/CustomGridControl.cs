using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The product's grid: a grid control whose editors can open at once, with print preview
	/// of the view the user works in.
	/// </summary>
	public class CustomGridControl : GridControl
	{
		private bool editImmediatelly;

		public CustomGridControl()
			: base()
		{
		}

		/// <summary>
		/// When true a cell editor opens on the first click into the cell.
		/// </summary>
		public bool EditImmediatelly
		{
			get { return editImmediatelly; }
			set
			{
				editImmediatelly = value;
				ApplyEditorShowMode(MainView as ColumnView);
			}
		}

		private void ApplyEditorShowMode(ColumnView view)
		{
			if (view != null)
				view.OptionsBehavior.EditorShowMode = editImmediatelly ? EditorShowMode.MouseDown : EditorShowMode.Default;
		}

		/// <summary>
		/// The view that is printed or exported: the focused (default) view.
		/// </summary>
		public BaseView GetViewToExport()
		{
			BaseView view = DefaultView;
			return view != null ? view : MainView;
		}

		/// <summary>
		/// Shows the print preview of the view to export.
		/// </summary>
		public virtual void ShowPrintPreview()
		{
			BaseView current = DefaultView;
			BaseView view = GetViewToExport();
			SetDefaultView(view);
			try
			{
				DevExpress.XtraPrinting.PrintHelper.ShowPreview(this, LookAndFeel);
			}
			finally
			{
				SetDefaultView(current);
			}
		}
	}
}
