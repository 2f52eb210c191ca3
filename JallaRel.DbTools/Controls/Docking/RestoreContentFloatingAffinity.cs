/*
 * Extends the docked side-and-size state with the floating form's location, and captures, applies
 * and saves the location along with the rest.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// Where a floating content's form goes: its location and size.
	/// </summary>
	public class RestoreContentFloatingAffinity : RestoreContentState
	{
		private Point location = Point.Empty;

		public Point Location
		{
			get { return location; }
			set { location = value; }
		}

		public override void Capture(Content content)
		{
			base.Capture(content);
			location = content.DisplayLocation;
			// Overwrites the docked size the base just captured with the floating size, so Size
			// here means the floating size.
			Size = content.FloatingSize;
		}

		public override void Apply(Content content)
		{
			// The base Apply is not called, so DisplaySize is never set from this state. The
			// location is always applied, even when it is 0,0 after a missing attribute.
			if (Side != Crownwood.DotNetMagic.Docking.State.Floating)
				content.DockContent.DockSide = Side;
			content.DisplayLocation = location;
			if (Size.Width > 0 && Size.Height > 0)
				content.FloatingSize = Size;
		}

		public override void SaveInternalToXml(XmlTextWriter xmlOut)
		{
			base.SaveInternalToXml(xmlOut);
			// Location is written after the base's State and Size attributes.
			xmlOut.WriteAttributeString("Location", ConversionHelper.PointToString(location));
		}

		public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
			base.LoadInternalFromXml(xmlIn, formatVersion);
			location = ConversionHelper.StringToPoint(xmlIn.GetAttribute("Location"));
		}
	}
}
