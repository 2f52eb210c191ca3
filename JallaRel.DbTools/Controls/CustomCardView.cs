using System;
using DevExpress.XtraGrid.Views.Card;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// The product's card view of a grid (one card per row).
	/// </summary>
	public class CustomCardView : CardView
	{
		public CustomCardView()
			: base()
		{
		}
	}
}
