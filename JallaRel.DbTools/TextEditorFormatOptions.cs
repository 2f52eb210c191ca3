/*
 * Options page with three check boxes for outlining when a file opens, collapsing regions, and
 * highlighting selects. LoadToControls copies the option service's values into the boxes, and
 * ApplyChanges writes them back. The highlight setting is written through SetValue under the key
 * "HighlightSelects", while the other two are assigned through properties.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools 
{
	public class TextEditorFormatOptions : BaseOptionsControl
	{
		private Label lbOutliningPan;
		private Label lbOutlining;
		private CheckBox cbOuliningOnOpen;
		private CheckBox cbCollapseRegionsOnOpen;
		private Label lbSyntaxPan;
		private Label lbSyntax;
		private CheckBox cbHighlightSelects;
		
		private IContainer components = null;

		public TextEditorFormatOptions()
		{
			InitializeComponent();
			UpdateLanguage();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && this.components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		public override void LoadToControls() 
		{
			OptionService os = (OptionService) ServiceManager.Options;
			cbOuliningOnOpen.Checked = os.OutliningOnFileOpen;
			cbCollapseRegionsOnOpen.Checked = os.CollapseRegions;
			cbHighlightSelects.Checked = os.HighlightSelects;
		}

		public override void ApplyChanges()
		{
			OptionService os = (OptionService) ServiceManager.Options;
			os.OutliningOnFileOpen = cbOuliningOnOpen.Checked;
			os.CollapseRegions = cbCollapseRegionsOnOpen.Checked;
			// The key string must match the name the service uses for this setting.
			os.SetValue( "HighlightSelects", cbHighlightSelects.Checked );
		}
		
		#region Component Designer generated code
		
		/// <summary>
		/// The pan labels are 2-pixel-high Fixed3D labels that draw separator lines beside the
		/// section captions. cbHighlightSelects starts checked until LoadToControls overwrites it.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbOutlining = new Label();
			this.lbOutliningPan = new Label();
			this.cbOuliningOnOpen = new CheckBox();
			this.cbCollapseRegionsOnOpen = new CheckBox();
			this.lbSyntax = new Label();
			this.lbSyntaxPan = new Label();
			this.cbHighlightSelects = new CheckBox();
			this.SuspendLayout();
			
			this.lbOutlining.AutoSize = true;
			this.lbOutlining.FlatStyle = FlatStyle.System;
			this.lbOutlining.Location = new System.Drawing.Point( 8, 0 );
			this.lbOutlining.TabIndex = 100;
			this.lbOutlining.Name = "lbOutlining";
			this.lbOutlining.Size = new System.Drawing.Size( 0, 16 );
			
			this.lbOutliningPan.BorderStyle = BorderStyle.Fixed3D;
			this.lbOutliningPan.Location = new System.Drawing.Point( 60, 6 );
			this.lbOutliningPan.TabIndex = 10;
			this.lbOutliningPan.Name = "lbIndentPan";
			this.lbOutliningPan.Size = new System.Drawing.Size( 344, 2 );
			
			this.cbOuliningOnOpen.FlatStyle = FlatStyle.System;
			this.cbOuliningOnOpen.Location = new System.Drawing.Point( 16, 16 );
			this.cbOuliningOnOpen.TabIndex = 101;
			this.cbOuliningOnOpen.Name = "cbOuliningOnOpen";
			this.cbOuliningOnOpen.Size = new System.Drawing.Size( 368, 18 );
			
			this.cbCollapseRegionsOnOpen.FlatStyle = FlatStyle.System;
			this.cbCollapseRegionsOnOpen.Location = new System.Drawing.Point( 16, 37 );
			this.cbCollapseRegionsOnOpen.TabIndex = 102;
			this.cbCollapseRegionsOnOpen.Name = "cbCollapseRegionsOnOpen";
			this.cbCollapseRegionsOnOpen.Size = new System.Drawing.Size( 368, 24 );
			
			this.lbSyntax.AutoSize = true;
			this.lbSyntax.FlatStyle = FlatStyle.System;
			this.lbSyntax.Location = new System.Drawing.Point( 8, 72 );
			this.lbSyntax.TabIndex = 104;
			this.lbSyntax.Name = "lbSyntax";
			this.lbSyntax.Size = new System.Drawing.Size( 0, 16 );
			
			this.lbSyntaxPan.BorderStyle = BorderStyle.Fixed3D;
			this.lbSyntaxPan.Location = new System.Drawing.Point( 52, 80 );
			this.lbSyntaxPan.TabIndex = 103;
			this.lbSyntaxPan.Name = "lbSyntaxPan";
			this.lbSyntaxPan.Size = new System.Drawing.Size( 352, 2 );
			
			this.cbHighlightSelects.Checked = true;
			this.cbHighlightSelects.CheckState = CheckState.Checked;
			this.cbHighlightSelects.FlatStyle = FlatStyle.System;
			this.cbHighlightSelects.Location = new System.Drawing.Point( 16, 88 );
			this.cbHighlightSelects.Name = "cbHighlightSelects";
			this.cbHighlightSelects.Size = new System.Drawing.Size( 368, 24 );
			this.cbHighlightSelects.TabIndex = 105;
			
			this.Controls.Add( this.cbHighlightSelects );
			this.Controls.Add( this.lbSyntax );
			this.Controls.Add( this.lbSyntaxPan );
			this.Controls.Add( this.cbCollapseRegionsOnOpen );
			this.Controls.Add( this.cbOuliningOnOpen );
			this.Controls.Add( this.lbOutlining );
			this.Controls.Add( this.lbOutliningPan );
			this.Name = "TextEditorFormatOptions";
			this.Size = new Size( 528, 432 );
			this.ResumeLayout( false );
		}
		
		#endregion
		
		#region UI control string resources
		
		private void UpdateLanguage()
		{
		  lbSyntax.Text = OptionsRes.TextEditorFormatOptions_lbSyntaxText;
		  cbHighlightSelects.Text = OptionsRes.TextEditorFormatOptions_cbHighlightSelectsText;
		  cbOuliningOnOpen.Text = OptionsRes.TextEditorFormatOptions_cbOuliningOnOpenText;
		  cbCollapseRegionsOnOpen.Text = OptionsRes.TextEditorFormatOptions_cbCollapseRegionsOnOpenText;
		  lbOutlining.Text = OptionsRes.TextEditorFormatOptions_lbOutliningText;
		}
		
		#endregion
	}
}
