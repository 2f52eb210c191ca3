using System;
using DevExpress.XtraGrid.Views.Grid;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The product's table view of a grid.
	/// </summary>
	public class CustomGridView : GridView
	{
		private bool keepSelection;

		public CustomGridView()
			: base()
		{
		}

		/// <summary>
		/// When true the selected rows stay selected while another view (a copy of this one made
		/// for export) works on the same data.
		/// </summary>
		public bool KeepSelection
		{
			get { return keepSelection; }
			set { keepSelection = value; }
		}
	}
}
