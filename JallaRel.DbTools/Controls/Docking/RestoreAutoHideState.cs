using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The edge whose auto-hide bar holds the content while it is auto-hidden, and its slide-in size.
	/// </summary>
	public class RestoreAutoHideState : RestoreContentState
	{
		public override void Capture(Content content)
		{
			base.Capture(content);
			Size = content.AutoHideSize;
		}

		public override void Apply(Content content)
		{
			if (Side != Crownwood.DotNetMagic.Docking.State.Floating)
				content.DockContent.DockSide = Side;
			if (Size.Width > 0 && Size.Height > 0)
				content.AutoHideSize = Size;
		}
	}
}
