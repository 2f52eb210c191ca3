// Stand-in for DevExpress XtraBars (bar manager, bars, items) built on plain Windows Forms:
// enums, event args and delegates of the bar manager.
using System;
using System.ComponentModel;

namespace DevExpress.XtraBars
{
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
	[Flags]
	public enum BarCanDockStyle { Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
	public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
	public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
	public enum AnimationType { Default, System, None, Random, Unfold, Slide, Fade }

	public partial class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; private set; }
		public BarItemLink Link { get; private set; }
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public partial class CreateCustomizationFormEventArgs : EventArgs
	{
		public DevExpress.XtraBars.Customization.CustomizationForm CustomizationForm { get; set; }
	}
	public delegate void CreateCustomizationFormEventHandler(object sender, CreateCustomizationFormEventArgs e);

	public partial class CreateToolbarEventArgs : EventArgs
	{
		public CreateToolbarEventArgs(Bar bar) { Bar = bar; }
		public Bar Bar { get; private set; }
	}
	public delegate void CreateToolbarEventHandler(object sender, CreateToolbarEventArgs e);

	public partial class ShortcutItemClickEventArgs : CancelEventArgs
	{
		public ShortcutItemClickEventArgs(BarItem item) { Item = item; }
		public BarItem Item { get; private set; }
	}
	public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);
}
