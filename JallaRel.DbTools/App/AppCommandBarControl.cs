using DevExpress.XtraBars;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// A command's link on a bar. The caption is the link's own, the enabled state the item's.
	/// </summary>
	internal class AppCommandBarControl : ICommandBarControl
	{
		private BarItemLink link;

		public AppCommandBarControl(BarItemLink link)
		{
			this.link = link;
		}

		public BarItemLink Link
		{
			get { return link; }
		}

		public string Caption
		{
			get { return link.Caption; }
			set { link.UserCaption = value; }
		}

		public bool Enabled
		{
			get { return link.Item.Enabled; }
			set { link.Item.Enabled = value; }
		}
	}
}
