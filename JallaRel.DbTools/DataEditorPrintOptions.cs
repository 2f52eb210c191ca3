/*
 * Builds a print options page whose visible check boxes map one to one onto OptionService print
 * flags. LoadToControls copies the flags in and ApplyChanges copies them out, each before calling
 * the base class. The header, footer and selected-cards boxes are created and captioned but stay
 * hidden and have no option behind them. No validation override exists, since every input is a
 * check box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Options page for printing grids and cards, read from and written to the shared
	/// OptionService.
	/// </summary>
	public class DataEditorPrintOptions : BaseOptionsControl
	{
		protected System.Windows.Forms.Label label17;
		protected System.Windows.Forms.Label label18;
		private System.Windows.Forms.CheckBox chkPrintHeader;
		private System.Windows.Forms.CheckBox chkPrintFooter;
		private System.Windows.Forms.CheckBox chkPrintHorLines;
		private System.Windows.Forms.CheckBox chkPrintVertLines;
		private System.Windows.Forms.CheckBox chkAutoWidth;
		protected System.Windows.Forms.Label label1;
		protected System.Windows.Forms.Label label2;
		protected System.Windows.Forms.Label label3;
		protected System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkPrintSelectedCards;
		private System.Windows.Forms.CheckBox chkPrintEmptyFileds;
		private System.Windows.Forms.CheckBox chkPrintCaptions;
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose does not touch it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The twelve colors are allocated here, and nothing in this page reads or writes them.
		/// </summary>
		private Color[] arColor = new Color[12];

		public DataEditorPrintOptions()
		{
			InitializeComponent();

			InitializeStrings();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Override methods

		public override void LoadToControls()
		{
			// Throws InvalidCastException if Options is not an OptionService, before any box is
			// set.
			OptionService options = (OptionService)ServiceManager.Options;

			// The header, footer and selected-cards boxes are never loaded or saved, and they are
			// hidden.
			chkAutoWidth.Checked = options.AutoWidth;

			chkPrintHorLines.Checked = options.PrintHorizontalLines;
			chkPrintVertLines.Checked = options.PrintVerticalLines;

			chkPrintEmptyFileds.Checked = options.PrintEmptyFields;
			chkPrintCaptions.Checked = options.PrintCardCaptions;

			// The base call runs after this page's own boxes are filled, so anything the base does
			// on load sees them already set.
			base.LoadToControls();
		}

		public override void ApplyChanges()
		{
			// Same cast as on load; a failure here leaves every option unchanged, since the cast
			// comes before any write.
			OptionService options = (OptionService)ServiceManager.Options;

			options.AutoWidth = chkAutoWidth.Checked;

			options.PrintHorizontalLines = chkPrintHorLines.Checked;
			options.PrintVerticalLines = chkPrintVertLines.Checked;

			options.PrintEmptyFields = chkPrintEmptyFileds.Checked;
			options.PrintCardCaptions = chkPrintCaptions.Checked;

			// Own values are written before the base call, so the base sees the options already
			// updated.
			base.ApplyChanges();
		}

		#endregion
	
		#region Implement

		/// <summary>
		/// The hidden header and footer boxes are placed at (16,65) and (16,86), the same points as
		/// the horizontal and vertical line boxes. Making them visible would put them on top of
		/// those boxes.
		/// </summary>
		private void InitializeComponent()
		{
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.chkPrintHeader = new System.Windows.Forms.CheckBox();
			this.chkPrintFooter = new System.Windows.Forms.CheckBox();
			this.chkPrintHorLines = new System.Windows.Forms.CheckBox();
			this.chkPrintVertLines = new System.Windows.Forms.CheckBox();
			this.chkAutoWidth = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.chkPrintSelectedCards = new System.Windows.Forms.CheckBox();
			this.chkPrintEmptyFileds = new System.Windows.Forms.CheckBox();
			this.chkPrintCaptions = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(8, 46);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(0, 16);
			this.label17.TabIndex = 15;
			// 
			// label18
			// 
			this.label18.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label18.Location = new System.Drawing.Point(52, 52);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(352, 2);
			this.label18.TabIndex = 16;
			// 
			// chkPrintHeader
			// 
			this.chkPrintHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintHeader.Location = new System.Drawing.Point(16, 65);
			this.chkPrintHeader.Name = "chkPrintHeader";
			this.chkPrintHeader.TabIndex = 17;
			this.chkPrintHeader.Visible = false;
			// 
			// chkPrintFooter
			// 
			this.chkPrintFooter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintFooter.Location = new System.Drawing.Point(16, 86);
			this.chkPrintFooter.Name = "chkPrintFooter";
			this.chkPrintFooter.TabIndex = 18;
			this.chkPrintFooter.Visible = false;
			// 
			// chkPrintHorLines
			// 
			this.chkPrintHorLines.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintHorLines.Location = new System.Drawing.Point(16, 65);
			this.chkPrintHorLines.Name = "chkPrintHorLines";
			this.chkPrintHorLines.Size = new System.Drawing.Size(192, 24);
			this.chkPrintHorLines.TabIndex = 19;
			// 
			// chkPrintVertLines
			// 
			this.chkPrintVertLines.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintVertLines.Location = new System.Drawing.Point(16, 86);
			this.chkPrintVertLines.Name = "chkPrintVertLines";
			this.chkPrintVertLines.Size = new System.Drawing.Size(192, 24);
			this.chkPrintVertLines.TabIndex = 20;
			// 
			// chkAutoWidth
			// 
			this.chkAutoWidth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoWidth.Location = new System.Drawing.Point(16, 21);
			this.chkAutoWidth.Name = "chkAutoWidth";
			this.chkAutoWidth.Size = new System.Drawing.Size(192, 24);
			this.chkAutoWidth.TabIndex = 14;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(0, 16);
			this.label1.TabIndex = 22;
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(52, 6);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(352, 2);
			this.label2.TabIndex = 23;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(0, 16);
			this.label3.TabIndex = 24;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new System.Drawing.Point(52, 117);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(352, 2);
			this.label4.TabIndex = 25;
			// 
			// chkPrintSelectedCards
			// 
			this.chkPrintSelectedCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintSelectedCards.Location = new System.Drawing.Point(16, 174);
			this.chkPrintSelectedCards.Name = "chkPrintSelectedCards";
			this.chkPrintSelectedCards.Size = new System.Drawing.Size(192, 24);
			this.chkPrintSelectedCards.TabIndex = 28;
			this.chkPrintSelectedCards.Visible = false;
			// 
			// chkPrintEmptyFileds
			// 
			this.chkPrintEmptyFileds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintEmptyFileds.Location = new System.Drawing.Point(16, 153);
			this.chkPrintEmptyFileds.Name = "chkPrintEmptyFileds";
			this.chkPrintEmptyFileds.Size = new System.Drawing.Size(200, 24);
			this.chkPrintEmptyFileds.TabIndex = 27;
			// 
			// chkPrintCaptions
			// 
			this.chkPrintCaptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintCaptions.Location = new System.Drawing.Point(16, 132);
			this.chkPrintCaptions.Name = "chkPrintCaptions";
			this.chkPrintCaptions.Size = new System.Drawing.Size(218, 24);
			this.chkPrintCaptions.TabIndex = 26;
			// 
			// DataEditorPrintOptions
			// 
			this.Controls.Add(this.chkPrintSelectedCards);
			this.Controls.Add(this.chkPrintEmptyFileds);
			this.Controls.Add(this.chkPrintCaptions);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.chkAutoWidth);
			this.Controls.Add(this.chkPrintVertLines);
			this.Controls.Add(this.chkPrintHorLines);
			this.Controls.Add(this.chkPrintFooter);
			this.Controls.Add(this.chkPrintHeader);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.label18);
			this.Name = "DataEditorPrintOptions";
			this.Size = new System.Drawing.Size(400, 271);
			this.ResumeLayout(false);

		}

		#endregion

		#region Support methods

		/// <summary>
		/// label2, label4 and label18 are 352 by 2 Fixed3D bars drawn as lines, and they get no
		/// caption.
		/// </summary>
		private void InitializeStrings()
		{
			label17.Text = OptionsRes.DataEditorPrintOptions_label17Text;
			// Captions are still set on the hidden boxes, so they stay labelled if they are shown
			// later.
			chkPrintHeader.Text = OptionsRes.DataEditorPrintOptions_chkPrintHeaderText;
			chkPrintFooter.Text = OptionsRes.DataEditorPrintOptions_chkPrintFooterText;

			chkPrintHorLines.Text = OptionsRes.DataEditorPrintOptions_chkPrintHorLinesText;
			chkPrintVertLines.Text = OptionsRes.DataEditorPrintOptions_chkPrintVertLinesText;
			chkAutoWidth.Text = OptionsRes.DataEditorPrintOptions_chkAutoWidthText;

			label1.Text = OptionsRes.DataEditorPrintOptions_label1Text;
			// label3 sits at y=112 above the caption, empty-field and selected-card boxes, so it
			// heads that lower group.
			label3.Text = OptionsRes.DataEditorPrintOptions_label3Text;
			chkPrintSelectedCards.Text = OptionsRes.DataEditorPrintOptions_chkPrintSelectedCardsText;
			chkPrintEmptyFileds.Text = OptionsRes.DataEditorPrintOptions_chkPrintEmptyFiledsText;
			chkPrintCaptions.Text = OptionsRes.DataEditorPrintOptions_chkPrintCaptionsText;
		}

		#endregion
	}
}
