/*
 * Runs the toolbar customization dialog on the panel that CustomBarLocalizer supplies. It forces a
 * 3D look and swaps in a delete that asks for confirmation.
 */
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Customization;

namespace JallaRel.DbTools.App {
	public class BarCustomizationForm : CustomizationForm {
		/// <summary>
		/// Reading BarCustomization creates the localizer and its control on first use.
		/// </summary>
		public BarCustomizationForm()
			: base(CustomBarLocalizer.BarCustomization, UserLookAndFeel.Default) {
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.SuspendLayout();
			UpdateLookAndFeel(LookAndFeel, localizationManager.pnlNBDlg);
			UpdateLookAndFeel(LookAndFeel, this);
			this.ResumeLayout(false);
		}

		protected override void OnClosed(EventArgs e) {
			// Assigning null restores the BarLocalizer that was active before, so the next dialog
			// gets a fresh control.
			CustomBarLocalizer.BarCustomization = null;
			base.OnClosed(e);
		}

		protected override void HandleEvents() {
			base.HandleEvents();
			// The base handler is detached first, so a click runs only the confirming one.
			LManager.btDeleteBar.Click -= new System.EventHandler(this.btDeleteBar_Click);
			LManager.btDeleteBar.Click += new System.EventHandler(this.btDeleteBar_ClickHandler);
		}

		protected void btDeleteBar_ClickHandler(object sender, EventArgs e) {
			DevExpress.XtraBars.Bar currentBar = GetSelectedToolBar();
			if (currentBar != null) {
				if (!ServiceManager.Messages.AskQuestionFormatted(this, SR.DeleteToolBar, currentBar.BarName)) {
					return;
				}
				currentBar.Dispose();
				// Selects the first remaining bar, or nothing when no bars are left.
				InitToolbarsBox(Manager.Bars.Count > 0 ? Manager.Bars[0] : null);
			}
		}
	}
}
