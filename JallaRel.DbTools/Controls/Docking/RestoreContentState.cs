/*
 * Records a content's dock side and docked size, applies them back to a content, and reads and
 * writes them as XML attributes. Subclasses extend each of these steps after calling the base.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The side a content docks to and its docked size.
	/// </summary>
	public class RestoreContentState : RestoreContent
	{
		/// <summary>
		/// The side defaults to DockRight and the size to empty until they are captured or loaded.
		/// </summary>
		private Crownwood.DotNetMagic.Docking.State side = Crownwood.DotNetMagic.Docking.State.DockRight;
		private Size size = Size.Empty;

		public Crownwood.DotNetMagic.Docking.State Side
		{
			get { return side; }
			set { side = value; }
		}

		public Size Size
		{
			get { return size; }
			set { size = value; }
		}

		public override void Capture(Content content)
		{
			side = content.DockContent.DockSide;
			size = content.DisplaySize;
		}

		public override void Apply(Content content)
		{
			// A Floating side is never pushed to the DockContent; only docked sides are.
			if (side != Crownwood.DotNetMagic.Docking.State.Floating)
				content.DockContent.DockSide = side;
			// A zero or negative size leaves the current display size unchanged. This covers
			// Size.Empty and the 0,0 read from a missing attribute.
			if (size.Width > 0 && size.Height > 0)
				content.DisplaySize = size;
		}

		public override void SaveInternalToXml(XmlTextWriter xmlOut)
		{
			base.SaveInternalToXml(xmlOut);
			// The enum name is written so that Enum.Parse in LoadInternalFromXml can read it back.
			xmlOut.WriteAttributeString("State", side.ToString());
			xmlOut.WriteAttributeString("Size", ConversionHelper.SizeToString(size));
		}

		public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
			base.LoadInternalFromXml(xmlIn, formatVersion);
			string text = xmlIn.GetAttribute("State");
			// A missing or empty State attribute keeps the current side; an unknown name makes
			// Enum.Parse throw.
			if (text != null && text.Length > 0)
				side = (Crownwood.DotNetMagic.Docking.State)Enum.Parse(typeof(Crownwood.DotNetMagic.Docking.State), text);
			size = ConversionHelper.StringToSize(xmlIn.GetAttribute("Size"));
		}
	}
}
