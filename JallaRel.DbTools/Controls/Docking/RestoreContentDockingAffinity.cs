using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// Where a docked content goes: its side, size and place in the window of that side.
	/// </summary>
	public class RestoreContentDockingAffinity : RestoreContentState
	{
		private int position = -1;

		/// <summary>
		/// The content's place among the contents it was shown with, or -1.
		/// </summary>
		public int Position
		{
			get { return position; }
			set { position = value; }
		}

		public override void Capture(Content content)
		{
			base.Capture(content);
			position = (content.DockContent.ParentWindowContent != null ? content.DockContent.ParentWindowContent.Contents.IndexOf(content.DockContent) : -1);
		}

		public override void SaveInternalToXml(XmlTextWriter xmlOut)
		{
			base.SaveInternalToXml(xmlOut);
			xmlOut.WriteAttributeString("Position", position.ToString(CultureInfo.InvariantCulture));
		}

		public override void LoadInternalFromXml(XmlTextReader xmlIn, int formatVersion)
		{
			base.LoadInternalFromXml(xmlIn, formatVersion);
			string text = xmlIn.GetAttribute("Position");
			if (text != null)
				int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out position);
		}
	}
}
