using DevExpress.XtraBars;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// A toolbar; it is shown or hidden by the command bar contexts that own it.
	/// </summary>
	internal class AppToolBar : AppCommandBar
	{
		private Bar bar;

		public AppToolBar(AppCommandBarsService service, string name, CommandBarType type, Bar bar)
			: base(service, name, type)
		{
			this.bar = bar;
		}

		public Bar NativeBar
		{
			get { return bar; }
		}

		protected override BarItemLinkCollection Links
		{
			get { return bar.ItemLinks; }
		}

		public override bool Visible
		{
			get { return bar.Visible; }
			set { bar.Visible = value; }
		}
	}
}
