using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// A user control (wizard page, embedded panel) laid out for the program's default font that
	/// scales itself, and with ScaleControls its children, to the font it gets from its host.
	/// </summary>
	public class ScalableControl : UserControl
	{
		#region Fields

		private bool autoScale = true;
		private bool scaleControls = true;
		/// <summary>
		/// The font the current layout was made for.
		/// </summary>
		private Font layoutFont;

		#endregion

		public ScalableControl()
		{
			this.Font = WinUtils.FontTahoma;
			layoutFont = this.Font;
		}

		#region Properties

		/// <summary>
		/// Gets or sets whether PerformFontScaling rescales the control.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoScale
		{
			get { return autoScale; }
			set { autoScale = value; }
		}

		/// <summary>
		/// Gets or sets whether the child controls are rescaled with the control; when false only
		/// the control's own size changes and the children keep their layout (anchors still apply).
		/// </summary>
		[DefaultValue(true)]
		public bool ScaleControls
		{
			get { return scaleControls; }
			set { scaleControls = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Rescales the layout from the font it was made for to the current font.
		/// </summary>
		public void PerformFontScaling()
		{
			if (!autoScale || layoutFont == null)
				return;

			SizeF from = MeasureFont(layoutFont);
			SizeF to = MeasureFont(this.Font);
			layoutFont = this.Font;
			if (from.Width <= 0 || from.Height <= 0)
				return;

			float dx = to.Width / from.Width;
			float dy = to.Height / from.Height;
			if (Math.Abs(dx - 1f) < 0.01f && Math.Abs(dy - 1f) < 0.01f)
				return;

			if (scaleControls)
			{
				Scale(new SizeF(dx, dy));
			}
			else
			{
				Size = new Size((int)Math.Round(Width * dx), (int)Math.Round(Height * dy));
			}
		}

		private static SizeF MeasureFont(Font font)
		{
			// The average character width and the line height of the font, as for form scaling.
			const string sample = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				SizeF size = g.MeasureString(sample, font);
				return new SizeF(size.Width / sample.Length, font.GetHeight(g));
			}
		}

		#endregion
	}
}
