using System;
using System.Drawing;

using DevExpress.XtraBars;

namespace JallaRel.DbTools.App
{
	/// <summary>
	/// Writes to a text item on the status bar of the main form's BarManager.
	/// </summary>
	public class AppStatusBarService : IStatusBarService
	{
		private Bar statusBar;
		private BarStaticItem textItem;

		public AppStatusBarService(BarManager barManager)
		{
			statusBar = barManager.StatusBar;
			textItem = new BarStaticItem();
			textItem.Manager = barManager;
			barManager.Items.Add(textItem);
			textItem.Name = "StatusBarText";
			textItem.AutoSize = true;
			statusBar.AddItem(textItem);
		}

		/// <summary>
		/// Shows or hides the status bar (option ShowStatusBar).
		/// </summary>
		public bool Visible
		{
			get { return statusBar.Visible; }
			set
			{
				statusBar.OptionsBar.Hidden = !value;
				statusBar.Visible = value;
			}
		}

		public void SetText(string text)
		{
			textItem.Caption = text == null ? string.Empty : text;
			textItem.Appearance.ForeColor = Color.Empty;
			textItem.Appearance.BackColor = Color.Empty;
		}

		public void SetText(string text, Color foreColor, Color backColor)
		{
			textItem.Caption = text == null ? string.Empty : text;
			textItem.Appearance.ForeColor = foreColor;
			textItem.Appearance.BackColor = backColor;
		}

		public void Clear()
		{
			SetText(string.Empty);
		}
	}
}
