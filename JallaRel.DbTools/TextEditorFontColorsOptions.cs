/*
 * Options page for the text editor's display items: one font family and size shared by every item,
 * plus per-item colors and bold/italic style. LoadToControls copies the option service's
 * FontColorsOptions into the working list dictFontColors, and the event handlers edit only that
 * copy. Each handler finds the edited entry through GetKeyOfCurSelectedItem and then refreshes the
 * sample label. ApplyChanges writes the shared name and size into every entry and pushes each
 * entry back to the service. The constructor collects fixed-pitch fonts through GDI enumeration,
 * and the family combo draws those names in bold.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;

using JallaRel.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	public partial class TextEditorFontColorsOptions : BaseOptionsControl
	{
		private Button btDefaults;
		private ComboBox cbFontFamily;
		private Label lbFontSample;
		private ComboBox cbSize;
		private ListBox lbItems;
		private DevExpress.XtraEditors.ColorEdit cbForeColor;
		private DevExpress.XtraEditors.ColorEdit cbBackColor;
		private CheckBox chkItalic;
		private Label lbFontSize;
		private Label lbDisplayItems;
		private Label lbFontName;
		private Label lbForeColor;
		private Label lbBackColor;
		private Label lbFontSampleSignature;
		private CheckBox chkBold;
		/// <summary>
		/// Working copy of the service's entries, keyed by element key with TextElement values.
		/// LoadToControls must fill it before any handler that reads it runs.
		/// </summary>
		private SortedList dictFontColors;
		/// <summary>
		/// The shared font name, written into every entry by ApplyChanges.
		/// </summary>
		private string _selectedFontName;
		private int _selectedFontSize;
		/// <summary>
		/// Full names of fixed-pitch fonts found by EnumFontFamExProc; used only to choose bold
		/// text in the family combo.
		/// </summary>
		private ArrayList _fonts;
		
		public TextEditorFontColorsOptions() 
		{
			// Required designer variable.
			this.components = null;
			
			InitializeComponent();
			UpdateLanguage();
			
			_fonts = new ArrayList( 50 );
			NativeMethods.LogFont logFont = new NativeMethods.LogFont();
			// DEFAULT_CHARSET asks the enumeration for faces in all character sets; the callback
			// filters on the pitch bit itself.
			logFont.lfCharSet = NativeMethods.DEFAULT_CHARSET; 
			logFont.lfPitchAndFamily = NativeMethods.FIXED_PITCH;
			using ( Graphics g = this.CreateGraphics() )
			{
				IntPtr hdc = g.GetHdc();
				UnsafeNativeMethods.EnumFontFamiliesEx( hdc, ref logFont, 
					new UnsafeNativeMethods.FONTENUMPROC( EnumFontFamExProc ), 0, 0);
				// The device context is released inside the using block, so it is given back
				// before the Graphics object is disposed.
				g.ReleaseHdc( hdc );
			}
			
			foreach ( FontFamily font in FontFamily.Families )
			{
				cbFontFamily.Items.Add( font.Name );
			}
			cbFontFamily.SelectedIndex = 0;
			// Fills the size list with 19 entries, from 6 through 24.
			for ( int i = 6; i <= 24; i++ )
			{
				cbSize.Items.Add( i );
			}
		}
		
		private IContainer components;
		private string mstrNotEqualName = "";
		/// <summary>
		/// Callback for EnumFontFamiliesEx. It keeps names that differ from mstrNotEqualName and
		/// carry the FIXED_PITCH bit, and it returns nonzero so that enumeration continues.
		/// </summary>
		private int EnumFontFamExProc(ref NativeMethods.ENUMLOGFONT lf,
			IntPtr lpntme, int FontType, IntPtr lParam)
		{
			if ( String.Compare(lf.elfFullName, mstrNotEqualName)  != 0 &&
				(lf.elfLogFont.lfPitchAndFamily & NativeMethods.FIXED_PITCH) != 0 )
			{
				_fonts.Add( lf.elfFullName ); 
			}
			return 1;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && this.components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
				
		private void InitializeComponent()
		{
			this.chkItalic = new CheckBox();
			this.chkBold = new CheckBox();
			this.cbSize = new ComboBox();
			this.lbFontSize = new Label();
			this.btDefaults = new Button();
			this.cbForeColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbItems = new ListBox();
			this.lbDisplayItems = new Label();
			this.cbFontFamily = new ComboBox();
			this.lbFontSample = new Label();
			this.cbBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.lbForeColor = new Label();
			this.lbBackColor = new Label();
			this.lbFontSampleSignature = new Label();
			this.lbFontName = new Label();
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).BeginInit();
			this.SuspendLayout();
			
			this.chkItalic.FlatStyle = FlatStyle.System;
			this.chkItalic.Location = new System.Drawing.Point( 304, 60 );
			this.chkItalic.TabIndex = 30;
			this.chkItalic.Name = "chkItalic";
			this.chkItalic.Size = new System.Drawing.Size( 72, 24 );
			this.chkItalic.CheckedChanged += new System.EventHandler(this.chkItalic_CheckedChanged);
			
			this.chkBold.FlatStyle = FlatStyle.System;
			this.chkBold.Location = new System.Drawing.Point( 232, 60 );
			this.chkBold.TabIndex = 29;
			this.chkBold.Name = "chkBold";
			this.chkBold.Size = new System.Drawing.Size( 72, 24 );
			this.chkBold.CheckedChanged += new System.EventHandler(this.chkItalic_CheckedChanged);
			
			this.cbSize.Location = new System.Drawing.Point( 232, 20 );
			this.cbSize.TabIndex = 25;
			this.cbSize.Validating += new System.ComponentModel.CancelEventHandler(this.cbSize_Validating);
			this.cbSize.Name = "cbSize";
			this.cbSize.Size = new System.Drawing.Size( 64, 21 );
			this.cbSize.SelectedIndexChanged += new System.EventHandler(this.cbSize_SelectedIndexChanged);
			
			this.lbFontSize.AutoSize = true;
			this.lbFontSize.FlatStyle = FlatStyle.System;
			this.lbFontSize.Location = new System.Drawing.Point( 232, 4 );
			this.lbFontSize.TabIndex = 24;
			this.lbFontSize.Name = "lbFontSize";
			this.lbFontSize.Size = new System.Drawing.Size( 29, 16 );
			
			this.btDefaults.FlatStyle = FlatStyle.System;
			this.btDefaults.Location = new System.Drawing.Point( 304, 20 );
			this.btDefaults.TabIndex = 26;
			this.btDefaults.Name = "btDefaults";
			this.btDefaults.Size = new System.Drawing.Size( 80, 23 );
			this.btDefaults.Click += new System.EventHandler(this.btDefaults_Click);
			
			this.cbForeColor.EditValue = Color.Empty;
			this.cbForeColor.Location = new System.Drawing.Point( 232, 108 );
			this.cbForeColor.Name = "cbForeColor";
			this.cbForeColor.Properties.Buttons.AddRange(
				new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(
				DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbForeColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbForeColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbForeColor.Size = new System.Drawing.Size( 152, 20 );
			this.cbForeColor.TabIndex = 32;
			this.cbForeColor.EditValueChanged += new System.EventHandler(this.cbForeColor_EditValueChanged);
			
			this.lbItems.Location = new System.Drawing.Point( 8, 65 );
			this.lbItems.TabIndex = 28;
			this.lbItems.Name = "lbItems";
			this.lbItems.Size = new System.Drawing.Size( 200, 121 );
			this.lbItems.SelectedIndexChanged += new System.EventHandler(this.lbItems_SelectedIndexChanged);
			this.lbItems.Sorted = true;
			
			this.lbDisplayItems.AutoSize = true;
			this.lbDisplayItems.FlatStyle = FlatStyle.System;
			this.lbDisplayItems.Location = new System.Drawing.Point( 8, 49 );
			this.lbDisplayItems.TabIndex = 27;
			this.lbDisplayItems.Name = "lbDisplayItems";
			this.lbDisplayItems.Size = new System.Drawing.Size( 75, 16 );
			
			this.cbFontFamily.DrawMode = DrawMode.OwnerDrawFixed;
			this.cbFontFamily.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbFontFamily.Location = new System.Drawing.Point( 8, 20 );
			this.cbFontFamily.TabIndex = 22;
			this.cbFontFamily.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbFontFamily_DrawItem);
			this.cbFontFamily.Name = "cbFontFamily";
			this.cbFontFamily.Size = new System.Drawing.Size( 200, 21 );
			this.cbFontFamily.SelectionChangeCommitted += new System.EventHandler(this.cbFontFamily_SelectionChangeCommitted);
			
			this.lbFontSample.BackColor = Color.White;
			this.lbFontSample.BorderStyle = BorderStyle.FixedSingle;
			this.lbFontSample.Location = new System.Drawing.Point( 8, 213 );
			this.lbFontSample.TabIndex = 23;
			this.lbFontSample.TextAlign = ContentAlignment.MiddleCenter;
			this.lbFontSample.Name = "lbFontSample";
			this.lbFontSample.Size = new System.Drawing.Size( 384, 48 );
			this.lbFontSample.Paint += new System.Windows.Forms.PaintEventHandler(this.pbFontSample_Paint);
			
			this.cbBackColor.EditValue = Color.Empty;
			this.cbBackColor.Location = new System.Drawing.Point( 232, 156 );
			this.cbBackColor.Name = "cbBackColor";
			this.cbBackColor.Properties.Buttons.AddRange(
				new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(
				DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbBackColor.Size = new System.Drawing.Size( 152, 20 );
			this.cbBackColor.TabIndex = 34;
			this.cbBackColor.ColorChanged += new System.EventHandler(this.cbBackColor_ColorChanged);
			
			this.lbForeColor.AutoSize = true;
			this.lbForeColor.FlatStyle = FlatStyle.System;
			this.lbForeColor.Location = new System.Drawing.Point( 232, 92 );
			this.lbForeColor.TabIndex = 31;
			this.lbForeColor.Name = "lbForeColor";
			this.lbForeColor.Size = new System.Drawing.Size( 87, 16 );
			
			this.lbBackColor.AutoSize = true;
			this.lbBackColor.FlatStyle = FlatStyle.System;
			this.lbBackColor.Location = new System.Drawing.Point( 232, 140 );
			this.lbBackColor.TabIndex = 33;
			this.lbBackColor.Name = "lbBackColor";
			this.lbBackColor.Size = new System.Drawing.Size( 92, 16 );
			
			this.lbFontSampleSignature.AutoSize = true;
			this.lbFontSampleSignature.FlatStyle = FlatStyle.System;
			this.lbFontSampleSignature.Location = new System.Drawing.Point( 8, 196 );
			this.lbFontSampleSignature.TabIndex = 35;
			this.lbFontSampleSignature.Name = "lbFontSampleSignature";
			this.lbFontSampleSignature.Size = new System.Drawing.Size( 46, 16 );
			
			this.lbFontName.AutoSize = true;
			this.lbFontName.FlatStyle = FlatStyle.System;
			this.lbFontName.Location = new System.Drawing.Point( 8, 4 );
			this.lbFontName.TabIndex = 21;
			this.lbFontName.Name = "lbFontName";
			this.lbFontName.Size = new System.Drawing.Size( 219, 16 );
			
			this.Controls.Add( this.chkBold );
			this.Controls.Add( this.cbSize );
			this.Controls.Add( this.lbFontSize );
			this.Controls.Add( this.btDefaults );
			this.Controls.Add( this.cbForeColor );
			this.Controls.Add( this.lbItems );
			this.Controls.Add( this.cbFontFamily );
			this.Controls.Add( this.lbFontSample );
			this.Controls.Add( this.cbBackColor );
			this.Controls.Add( this.lbDisplayItems );
			this.Controls.Add( this.lbForeColor );
			this.Controls.Add( this.lbBackColor );
			this.Controls.Add( this.lbFontSampleSignature );
			this.Controls.Add( this.lbFontName );
			this.Controls.Add( this.chkItalic );
			this.Name = "TextEditorFontColorsOptions";
			this.Size = new Size( 400, 271 );
			((System.ComponentModel.ISupportInitialize)(this.cbForeColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbBackColor.Properties)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		public override void LoadToControls() 
		{
			OptionService os = (OptionService) ServiceManager.Options;
			// A new copy on every load discards edits that were never applied. The font name and
			// size come from the "Plain Text" entry.
			dictFontColors = new SortedList( os.FontColorsOptions );
			_selectedFontName = ((TextElement)dictFontColors["Plain Text"]).FontName;
			_selectedFontSize = Convert.ToInt32( ((TextElement)dictFontColors["Plain Text"]).FontSize );
			// The list box lives as long as the control, so its items are added only on the first
			// load.
			if ( lbItems.Items.Count == 0 )
				foreach ( TextElement t in dictFontColors.Values )
				{
					lbItems.Items.Add( t.DisplayName );
				}
			lbItems.SelectedIndex = lbItems.FindString( 
				SR.TextEditorOption_PlainText ); 
			
			// FindString returns -1 for an unknown name, which leaves the combo without a
			// selection.
			cbFontFamily.SelectedIndex = cbFontFamily.FindString( _selectedFontName );
			cbSize.Text = _selectedFontSize.ToString();
		}
		
		public override void ApplyChanges() 
		{
			// Writes entries to the service by index. This relies on the service list and the copy
			// holding the same keys in the same sorted order.
			for ( int ctr = 0; ctr < dictFontColors.Count; ctr++ ) 
			{
				TextElement tElm = (TextElement)dictFontColors.GetByIndex( ctr );
				tElm.FontName = _selectedFontName; 
				tElm.FontSize = _selectedFontSize;
				dictFontColors.SetByIndex( ctr, tElm );
				( (OptionService)ServiceManager.Options )
					.FontColorsOptions.SetByIndex( ctr, tElm ); 
			}
		}
		
		/// <summary>
		/// Maps the selected display name back to its key by a linear scan, because lbItems sorts
		/// by display name while dictFontColors sorts by key. It returns the first match, or null
		/// when no entry matches. It needs an item to be selected.
		/// </summary>
		private string GetKeyOfCurSelectedItem() 
		{
			string curSelDispName = (string)lbItems.SelectedItem;			
			foreach ( DictionaryEntry dEntry in dictFontColors ) 
			{
				if ( curSelDispName.CompareTo( ((TextElement)dEntry.Value).DisplayName ) == 0 ) 
				{
					return (string)dEntry.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the sample font from the shared name and size plus the selected entry's own
		/// style.
		/// </summary>
		private void ReLoadFontColorsSample() 
		{
			WinUtils.FixFPU();
			lbFontSample.Font = new Font( _selectedFontName, _selectedFontSize, 
				((TextElement)dictFontColors[GetKeyOfCurSelectedItem()]).ItemFontStyle );
		}
		
		#region Event Handlers

		private void cbFontFamily_DrawItem(object sender, 
			System.Windows.Forms.DrawItemEventArgs e) 
		{
			// An index below zero is passed when there is no item to draw.
			if ( e.Index < 0 )
				return;
			WinUtils.FixFPU();
			Font f = new Font(e.Font.Name, e.Font.Size, FontStyle.Regular );
			foreach ( string font in _fonts ) 
			{
				if ( String.Compare( font, (string)cbFontFamily.Items[e.Index] ) == 0 )
				{
					WinUtils.FixFPU();
					f = new Font(e.Font.Name, e.Font.Size, FontStyle.Bold );
					break;
				}
			}
			e.DrawBackground();
			Color foreColorToUse = Color.FromKnownColor( KnownColor.WindowText );
			if ( (e.State & DrawItemState.Focus) != 0 )
			{
				foreColorToUse = Color.FromKnownColor( KnownColor.HighlightText );
			}
			e.Graphics.DrawString((string)cbFontFamily.Items[e.Index], f,
				new SolidBrush( foreColorToUse ), e.Bounds, StringFormat.GenericDefault);
			// Only the font is disposed after drawing; the brush is not.
			f.Dispose();		
		}

		/// <summary>
		/// Raised only for selections committed by the user, so the selection set in the
		/// constructor and in LoadToControls does not reach this handler. The closed combo shows a
		/// fixed-pitch name in bold, as the drop-down list does.
		/// </summary>
		private void cbFontFamily_SelectionChangeCommitted(object sender, 
			System.EventArgs e) 
		{
			FontStyle fs = FontStyle.Regular;
			foreach ( string font in _fonts ) 
			{
				if ( String.Compare( font, (string)cbFontFamily.SelectedItem ) == 0 )
				{
					fs = FontStyle.Bold;
					break;
				}
			}
			WinUtils.FixFPU();
			cbFontFamily.Font = new Font( cbFontFamily.Font.Name, 
				cbFontFamily.Font.Size, fs );
			_selectedFontName = (string)cbFontFamily.SelectedItem;
			ReLoadFontColorsSample();
		}

		/// <summary>
		/// Bold and italic share the Font flag, so the two boxes are always enabled or disabled
		/// together.
		/// </summary>
		private void CheckStyleElements( TextElement tElm )
		{
			cbForeColor.Enabled = ( tElm.EnabledControls & 
				TextElement.EnabledControlsFlags.ForeColor) == 0 ? false: true;
			cbBackColor.Enabled = ( tElm.EnabledControls & 
				TextElement.EnabledControlsFlags.BackColor) == 0 ? false: true;
			chkBold.Enabled = chkItalic.Enabled = ( tElm.EnabledControls & 
				TextElement.EnabledControlsFlags.Font) == 0 ? false: true;
		}
		
		private void lbItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			TextElement tElm = (TextElement)dictFontColors[GetKeyOfCurSelectedItem()];
			CheckStyleElements( tElm );
			// Setting these editors raises their change handlers, which write the values back into
			// the newly selected entry. Bold is set before italic, so the entry's style is correct
			// once both boxes are set.
			cbForeColor.Color = tElm.ForeColor;
			cbBackColor.Color = tElm.BackColor;
			chkBold.Checked = (tElm.ItemFontStyle & FontStyle.Bold) == 0 ? false: true;
			chkItalic.Checked = (tElm.ItemFontStyle & FontStyle.Italic) == 0 ? false : true;
			lbFontSample.Invalidate();
		}

		private void cbForeColor_EditValueChanged(object sender, System.EventArgs e)
		{
			// Changes only the selected entry in the working copy; the service sees it at
			// ApplyChanges.
			TextElement tElm = (TextElement)dictFontColors[GetKeyOfCurSelectedItem()];
			tElm.ForeColor = cbForeColor.Color;
			lbFontSample.ForeColor = cbForeColor.Color;
			dictFontColors[GetKeyOfCurSelectedItem()] = tElm;
		}

		private void cbBackColor_ColorChanged(object sender, System.EventArgs e)
		{
			TextElement tElm = (TextElement)dictFontColors[GetKeyOfCurSelectedItem()];
			tElm.BackColor = cbBackColor.Color;
			// A Transparent or Empty color is stored as chosen, but the sample shows white.
			lbFontSample.BackColor = Color.White;
			if ( cbBackColor.Color != Color.Transparent && 
				cbBackColor.Color != Color.Empty  )
			{
				lbFontSample.BackColor = cbBackColor.Color;
			}
			dictFontColors[GetKeyOfCurSelectedItem()] = tElm;
		}

		/// <summary>
		/// Wired to both the bold and the italic box. It rebuilds the style from both boxes, so
		/// bold checked and italic unchecked gives Bold alone. Any other style bits in the entry
		/// are replaced.
		/// </summary>
		private void chkItalic_CheckedChanged(object sender, System.EventArgs e)
		{
			TextElement tElm = (TextElement)dictFontColors[GetKeyOfCurSelectedItem()];
			FontStyle fs = FontStyle.Regular;
			if ( chkBold.Checked )
			{
				fs |= FontStyle.Bold;
			}
			if ( chkItalic.Checked )
			{
				fs |= FontStyle.Italic;
			}
			tElm.ItemFontStyle = fs;
			dictFontColors[GetKeyOfCurSelectedItem()] = tElm;

			ReLoadFontColorsSample();
		}

		/// <summary>
		/// Typed sizes arrive through validation and sizes picked from the list through the index
		/// change; both paths lead to the same update.
		/// </summary>
		private void cbSize_Validating(object sender, CancelEventArgs e)
		{
			OnSelectedFontSizeChanged();
		}
		
		private void cbSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnSelectedFontSizeChanged();
		}
		
		private void pbFontSample_Paint(object sender, PaintEventArgs e)
		{
			TextElement tElm = (TextElement)dictFontColors[GetKeyOfCurSelectedItem()];
			// Only entries marked Bordered get a frame around the sample text.
			if ( !tElm.Bordered )
				return;

			SizeF size = e.Graphics.MeasureString( lbFontSample.Text, 
				lbFontSample.Font, lbFontSample.ClientSize.Width - 4);
			
			// Centres the frame on the measured text. With a 382×46 client area and text measuring
			// 120×16, the frame starts at (131, 15).
			PointF pnt = (PointF)( lbFontSample.ClientSize - size );
			pnt.X /= 2;
			pnt.Y /= 2;

			e.Graphics.DrawRectangle( new Pen( lbFontSample.ForeColor, 1), 
				pnt.X, pnt.Y, size.Width, size.Height );
		}

		private void btDefaults_Click(object sender, EventArgs e)
		{
			OptionService os = (OptionService) ServiceManager.Options;
			// Refills only the working copy. The service changes only when ApplyChanges runs.
			os.FillFontColorsByDefault( dictFontColors );
			// Takes the name and size from the first entry in key order, not from the "Plain Text"
			// entry.
			_selectedFontName = ((TextElement)dictFontColors.GetByIndex( 0 )).FontName;
			_selectedFontSize = Convert.ToInt32( ((TextElement)dictFontColors.GetByIndex( 0 )).FontSize);
			cbFontFamily.SelectedIndex = cbFontFamily.FindString( _selectedFontName );
			cbSize.Text = _selectedFontSize.ToString();
			// Called directly to reload the editors for the item that is still selected.
			lbItems_SelectedIndexChanged( null, null );
		}

		#endregion
		
		#region UI control string resources
		
		/// <summary>
		/// Must run after InitializeComponent, because it sets captions on the controls created
		/// there.
		/// </summary>
		private void UpdateLanguage()
		{
		  chkItalic.Text = OptionsRes.TextEditorFontColorsOptions_chkItalicText;
		  chkBold.Text = OptionsRes.TextEditorFontColorsOptions_chkBoldText;
		  lbFontSize.Text = OptionsRes.TextEditorFontColorsOptions_lbFontSizeText;
		  btDefaults.Text = OptionsRes.TextEditorFontColorsOptions_btDefaultsText;
		  lbFontSample.Text = OptionsRes.TextEditorFontColorsOptions_lbFontSampleText;
		  lbDisplayItems.Text = OptionsRes.TextEditorFontColorsOptions_lbDisplayItemsText;
		  lbForeColor.Text = OptionsRes.TextEditorFontColorsOptions_lbForeColorText;
		  lbBackColor.Text = OptionsRes.TextEditorFontColorsOptions_lbBackColorText;
		  lbFontSampleSignature.Text = OptionsRes.TextEditorFontColorsOptions_lbFontSampleSignatureText;
		  lbFontName.Text = OptionsRes.TextEditorFontColorsOptions_lbFontNameText;
		}
		
		#endregion
	}
}
