using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// A link label for the start page: it sizes itself to its text, is underlined only while the
	/// mouse is over it, and starts its link on Enter or Space as well as on a click.
	/// </summary>
	public class CustomLinkLabel : LinkLabel
	{
		public CustomLinkLabel()
		{
			this.AutoSize = true;
			this.Font = WinUtils.FontTahoma;
			this.LinkBehavior = LinkBehavior.HoverUnderline;
			this.Cursor = Cursors.Hand;
			this.TabStop = true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) && Links.Count > 0)
			{
				e.Handled = true;
				OnLinkClicked(new LinkLabelLinkClickedEventArgs(Links[0]));
				return;
			}
			base.OnKeyDown(e);
		}
	}
}
