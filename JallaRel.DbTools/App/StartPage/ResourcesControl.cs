using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App.StartPage
{
	/// <summary>
	/// The Resources panel of the start page: links to the product's home page, forum and
	/// support address, and to the maker's site. The addresses come from the provider's
	/// ProductInfo and the ProductHomePage global.
	/// </summary>
	internal sealed class ResourcesControl : Control, IContentControl
	{
		private const int LineHeight = 18;

		public ResourcesControl()
		{
			this.Name = "ResourcesControl";
			this.BackColor = Color.White;
			this.Size = new Size(190, LineHeight * 4);
			this.TabStop = false;
		}

		#region Methods
		/// <summary>
		/// The height of the links: the control itself stretches with its frame, so Fill does not
		/// size it (a height set while the frame is stretched left it none after the frame shrank).
		/// </summary>
		public Size MinimalSize
		{
			get
			{
				return new Size(this.Width, Math.Max(Controls.Count, 1) * LineHeight);
			}
		}

		public void Fill()
		{
			if (Controls.Count > 0)
				return;

			ProductInfo info = StandardCommandBar.Provider != null ?
				StandardCommandBar.Provider.CreateObject("ProductInfo") as ProductInfo : null;
			string homePage = ServiceManager.Globals[ConfigRes.ProductHomePage] as string;

			int top = 0;
			top = AddLink(SR.StartPageResource_ProductHome, homePage, top);
			if (info != null)
			{
				top = AddLink(SR.StartPageResource_Forum, info.Forum, top);
				top = AddLink(SR.StartPageResource_Support, info.Email, top);
				top = AddLink(SR.StartPageResource_JallaRel, SiteOf(info.WebAddress), top);
			}
		}

		/// <summary>
		/// The site part ("http://host/") of an address.
		/// </summary>
		private static string SiteOf(string address)
		{
			Uri uri;
			if (address != null && Uri.TryCreate(address, UriKind.Absolute, out uri))
				return uri.GetLeftPart(UriPartial.Authority) + "/";
			return address;
		}

		private int AddLink(string text, string address, int top)
		{
			if (address == null || address.Length == 0)
				return top;

			CustomLinkLabel link = new CustomLinkLabel();
			link.Text = text;
			link.Tag = address;
			link.Location = new Point(0, top);
			link.Width = this.Width;
			link.TabIndex = Controls.Count;
			link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
			Controls.Add(link);
			return top + LineHeight;
		}
		#endregion

		#region Event Handler
		void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MiscUtils.OpenLinkNewWindow((string)((Control)sender).Tag);
		}
		#endregion
	}
}
