// Stand-in for DevExpress.LookAndFeel: look-and-feel settings only stored (plain Windows Forms
// draws everything in its own style).
using System;

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin, Simple }

	public partial class UserLookAndFeel
	{
		static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel(null);
		LookAndFeelStyle style = LookAndFeelStyle.Flat;
		bool useDefault = true;

		public UserLookAndFeel(object owner) { Owner = owner; }
		public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }
		public object Owner { get; private set; }
		public LookAndFeelStyle Style
		{
			get { return useDefault && this != defaultLookAndFeel ? defaultLookAndFeel.style : style; }
			set { style = value; OnChanged(); }
		}
		public bool UseDefaultLookAndFeel { get { return useDefault; } set { useDefault = value; OnChanged(); } }
		public bool UseWindowsXPTheme { get; set; }
		/// <summary>
		/// Only stored here, so it changes no painting and raises no StyleChanged; in DevExpress it
		/// selects the skin that controls are drawn with.
		/// </summary>
		public string SkinName { get; set; }
		public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefault)
		{
			this.style = style; UseWindowsXPTheme = useWindowsXPTheme; this.useDefault = useDefault; OnChanged();
		}
		public void Assign(UserLookAndFeel source)
		{
			if (source == null) return;
			style = source.style; useDefault = source.useDefault; UseWindowsXPTheme = source.UseWindowsXPTheme; OnChanged();
		}
		public event EventHandler StyleChanged;
		void OnChanged() { if (StyleChanged != null) StyleChanged(this, EventArgs.Empty); }
	}
}
