/*
 * A menu item that can carry a group-start flag and an image. Setting a non-null image switches
 * the item to owner drawing, so the measuring and drawing overrides below run only for items that
 * have an image. They lay out a 16-pixel image column followed by the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// An item of a node's context menu. BeginGroup asks the menu that shows it for a separator
	/// before the item; an item with an image draws it left of the text.
	/// </summary>
	public class ContextMenuItem : MenuItem
	{
		private bool beginGroup;
		private Image image;

		public ContextMenuItem(string text) : base(text)
		{
		}

		public ContextMenuItem(string text, EventHandler onClick) : base(text, onClick)
		{
		}

		public ContextMenuItem(string text, bool beginGroup, EventHandler onClick) : base(text, onClick)
		{
			this.beginGroup = beginGroup;
		}

		public ContextMenuItem(string text, Image image, EventHandler onClick) : this(text, image, false, onClick)
		{
		}

		public ContextMenuItem(string text, Image image, bool beginGroup, EventHandler onClick) : base(text, onClick)
		{
			this.beginGroup = beginGroup;
			Image = image;
		}

		public bool BeginGroup
		{
			get { return beginGroup; }
			set { beginGroup = value; }
		}

		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				// OwnerDraw follows the image, so clearing the image hands drawing back to the
				// standard menu renderer.
				OwnerDraw = image != null;
			}
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			base.OnMeasureItem(e);
			// Ampersands are stripped because they mark mnemonics and are not drawn as characters.
			Size text = TextRenderer.MeasureText(Text.Replace("&", ""), SystemInformation.MenuFont);
			// The width is the text plus 16 for the image and 12 of padding, so a 60-pixel text
			// gives 88.
			e.ItemWidth = text.Width + 16 + 12;
			// The item is at least 20 pixels high: a 15-pixel text gives max(19, 20) = 20.
			e.ItemHeight = Math.Max(text.Height + 4, 20);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			bool selected = (e.State & DrawItemState.Selected) != 0;
			e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Menu, e.Bounds);
			if (image != null)
				e.Graphics.DrawImage(image, e.Bounds.Left + 2, e.Bounds.Top + (e.Bounds.Height - 16) / 2, 16, 16);
			Rectangle textBounds = new Rectangle(e.Bounds.Left + 24, e.Bounds.Top, e.Bounds.Width - 24, e.Bounds.Height);
			Color color = !Enabled ? SystemColors.GrayText : selected ? SystemColors.HighlightText : SystemColors.MenuText;
			// The bold font is created here and disposed below; the shared system menu font is
			// never disposed.
			Font font = DefaultItem ? new Font(SystemInformation.MenuFont, FontStyle.Bold) : SystemInformation.MenuFont;
			TextRenderer.DrawText(e.Graphics, Text, font, textBounds, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			if (DefaultItem)
				font.Dispose();
		}
	}
}
