using DevExpress.XtraBars;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// A menu: the main menu bar, or a sub-menu (BarSubItem) of another menu.
	/// </summary>
	internal class AppMenuBar : AppCommandBar
	{
		private Bar bar;
		private BarSubItem subItem;

		public AppMenuBar(AppCommandBarsService service, string name, Bar bar)
			: base(service, name, CommandBarType.MenuBar)
		{
			this.bar = bar;
		}

		public AppMenuBar(AppCommandBarsService service, string name, BarSubItem subItem)
			: base(service, name, CommandBarType.MenuBar)
		{
			this.subItem = subItem;
		}

		/// <summary>
		/// The BarSubItem of a sub-menu, or the Bar of the main menu.
		/// </summary>
		public object NativeItem
		{
			get { return subItem != null ? (object)subItem : bar; }
		}

		protected override BarItemLinkCollection Links
		{
			get { return subItem != null ? subItem.ItemLinks : bar.ItemLinks; }
		}

		public override bool Visible
		{
			get
			{
				if (subItem != null)
					return subItem.Visibility != BarItemVisibility.Never;
				return bar.Visible;
			}
			set
			{
				if (subItem != null)
					subItem.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never;
				else
					bar.Visible = value;
			}
		}
	}
}
