/*
 * Supplies the panel that the toolbar customization dialog shows. It is a DevExpress
 * CustomizationControl whose constructor restyles the inherited controls, fills their captions
 * from AppRes and applies the application's window style. CustomBarLocalizer creates an instance
 * and returns it to DevExpress as the customization control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using DevExpress.XtraBars.Customization;

namespace JallaRel.DbTools.App {
	public class BarCustomizationControl : CustomizationControl {
		public BarCustomizationControl() {
			InitializeComponent();
			InitializeText();
			// Moves the divider labels to the back of the z-order, so controls that overlap them
			// are drawn on top.
			lbDivider1.SendToBack();
			lbDivider2.SendToBack();
			lbDivider3.SendToBack();
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
			WinUtils.SetDevExpressControlsStyle(pnlNBDlg, ServiceManager.Windows.Style);
		}

		/// <summary>
		/// Builds a new instance of the runtime type instead of copying state, so a subclass clones
		/// as itself. This needs a public parameterless constructor, which reruns all of the setup.
		/// </summary>
		public override CustomizationControl Clone() {
			return Activator.CreateInstance(GetType()) as CustomizationControl;
		}

		/// <summary>
		/// Only adjusts controls the base class already declares. Layout is suspended on each
		/// container and then resumed with false, so these edits don't trigger a layout pass here.
		/// </summary>
		private void InitializeComponent() {
			tpToolbars.SuspendLayout();
			tpOptions.SuspendLayout();
			tabControl.SuspendLayout();
			tpCommands.SuspendLayout();
			pnlNBDlg.SuspendLayout();
			SuspendLayout();
			// 
			// tpToolbars
			// 
			tpToolbars.BackColor = System.Drawing.SystemColors.Control;
			// 
			// tpOptions
			// 
			tpOptions.BackColor = System.Drawing.SystemColors.Control;
			// 
			// tpCommands
			// 
			tpCommands.BackColor = System.Drawing.SystemColors.Control;
			// 
			// btClose
			// 
			btClose.Size = new System.Drawing.Size(112, 24);
			btClose.Location = new System.Drawing.Point(242, 288);
			// 
			// lbDescCaption
			// 
			lbDescCaption.AutoSize = true;
			lbDescCaption.BackColor = System.Drawing.SystemColors.Control;
			this.lbDescCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbOptions_Other
			// 
			lbOptions_Other.AutoSize = true;
			lbOptions_Other.BackColor = System.Drawing.SystemColors.Control;
			this.lbOptions_Other.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbOptions_PCaption
			// 
			lbOptions_PCaption.AutoSize = true;
			lbOptions_PCaption.BackColor = System.Drawing.SystemColors.Control;
			this.lbOptions_PCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbOptions_PCaption.Location = new System.Drawing.Point(16, 8);
			// 
			// lbDivider1
			// 
			lbDivider1.BackColor = System.Drawing.SystemColors.Control;
			this.lbDivider1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbDivider1.Location = new System.Drawing.Point(16, 128);
			lbDivider1.Size = new System.Drawing.Size(328, 2);
			// 
			// lbDivider2
			// 
			lbDivider2.BackColor = System.Drawing.SystemColors.Control;
			this.lbDivider2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbDivider2.Location = new System.Drawing.Point(16, 16);
			lbDivider2.Size = new System.Drawing.Size(328, 2);
			// 
			// lbDivider3
			// 
			lbDivider3.BackColor = System.Drawing.SystemColors.Control;
			this.lbDivider3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbDivider3.Location = new System.Drawing.Point(8, 173);
			lbDivider3.Size = new System.Drawing.Size(333, 2);
			// 
			// lbCategoriesCaption
			// 
			lbCategoriesCaption.BackColor = System.Drawing.SystemColors.Control;
			this.lbCategoriesCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbCommandsCaption
			// 
			lbCommandsCaption.BackColor = System.Drawing.SystemColors.Control;
			this.lbCommandsCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbToolbarCaption
			// 
			lbToolbarCaption.BackColor = System.Drawing.SystemColors.Control;
			this.lbToolbarCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbDescription
			// 
			lbDescription.BackColor = System.Drawing.SystemColors.Control;
			this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbOptions_MenuAnimation
			// 
			lbOptions_MenuAnimation.BackColor = System.Drawing.SystemColors.Control;
			this.lbOptions_MenuAnimation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lCommands
			// 
			lCommands.BackColor = System.Drawing.SystemColors.Control;
			this.lCommands.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lCategories
			// 
			lCategories.BackColor = System.Drawing.SystemColors.Control;
			this.lCategories.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// lbNBDlgCaption
			// 
			lbNBDlgCaption.BackColor = System.Drawing.SystemColors.Control;
			this.lbNBDlgCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			tpToolbars.ResumeLayout(false);
			tpOptions.ResumeLayout(false);
			tabControl.ResumeLayout(false);
			tpCommands.ResumeLayout(false);
			pnlNBDlg.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Captions come from AppRes, so a caption is changed in the resources. Check boxes take
		/// theirs through Properties.Caption.
		/// </summary>
		private void InitializeText() {
			btNewBar.Text = AppRes.BarCustomizationForm_btNewBarText;
			lbCategoriesCaption.Text = AppRes.BarCustomizationForm_lbCategoriesCaptionText;
			lbCommandsCaption.Text = AppRes.BarCustomizationForm_lbCommandsCaptionText;
			btClose.Text = AppRes.BarCustomizationForm_btCloseText;
			lbToolbarCaption.Text = AppRes.BarCustomizationForm_lbToolbarCaptionText;
			lbDescCaption.Text = AppRes.BarCustomizationForm_lbDescCaptionText;
			tpToolbars.Text = AppRes.BarCustomizationForm_tpToolbarsText;
			btRenameBar.Text = AppRes.BarCustomizationForm_btRenameBarText;
			btResetBar.Text = AppRes.BarCustomizationForm_btResetBarText;
			btDeleteBar.Text = AppRes.BarCustomizationForm_btDeleteBarText;
			tpOptions.Text = AppRes.BarCustomizationForm_tpOptionsText;
			lbOptions_MenuAnimation.Text = AppRes.BarCustomizationForm_lbOptions_MenuAnimationText;
			cbOptions_largeIcons.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_largeIconsPropertiesCaption;
			cbOptions_ShowShortcutInTips.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_ShowShortcutInTipsPropertiesCaption;
			cbOptions_showTips.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_showTipsPropertiesCaption;
			lbOptions_Other.Text = AppRes.BarCustomizationForm_lbOptions_OtherText;
			btOptions_Reset.Text = AppRes.BarCustomizationForm_btOptions_ResetText;
			cbOptions_showFullMenusAfterDelay.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_showFullMenusAfterDelayPropertiesCaption;
			cbOptionsShowFullMenus.Properties.Caption = AppRes.BarCustomizationForm_cbOptionsShowFullMenusPropertiesCaption;
			lbOptions_PCaption.Text = AppRes.BarCustomizationForm_lbOptions_PCaptionText;
			tpCommands.Text = AppRes.BarCustomizationForm_tpCommandsText;
			lbNBDlgCaption.Text = AppRes.BarCustomizationForm_lbNBDlgCaptionText;
			btNBDlgCancel.Text = AppRes.BarCustomizationForm_btNBDlgCancelText;
			btNBDlgOk.Text = AppRes.BarCustomizationForm_btNBDlgOkText;
		}
	}
}
