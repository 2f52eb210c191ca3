using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The place of a content among the contents of the window that shows it.
	/// </summary>
	public class RestoreWindowContent : RestoreContent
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
