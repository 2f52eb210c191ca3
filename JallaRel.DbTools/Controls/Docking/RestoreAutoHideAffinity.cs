using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The auto-hide edge of a content and its place in that edge's bar.
	/// </summary>
	public class RestoreAutoHideAffinity : RestoreAutoHideState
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
			position = (content.DockContent.AutoHideGroup != null && content.DockContent.AutoHideGroup.FindDockContent(content.DockContent) != null ? content.DockContent.AutoHideGroup.FindContentParent(content.DockContent).Items.IndexOf(content.DockContent.AutoHideGroup.FindDockContent(content.DockContent)) : -1);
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
