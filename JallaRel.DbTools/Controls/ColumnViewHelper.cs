using System;
using DevExpress.XtraGrid.Views.Base;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Base of the helpers that add behaviour to a grid view (editors of the columns, error
	/// handling); it keeps the view.
	/// </summary>
	public class ColumnViewHelper
	{
		protected ColumnView view;

		public ColumnViewHelper(ColumnView view)
		{
			this.view = view;
		}

		public ColumnView View
		{
			get { return view; }
		}
	}
}
