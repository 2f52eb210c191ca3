/*
 * Provides an options page of check boxes for the text editor's statement completion, editor
 * settings and display settings. Each check box is bound to one boolean property of the shared
 * OptionService obtained from ServiceManager.Options. The constructor builds the controls and then
 * fills their captions from OptionsRes. LoadToControls copies values from the service into the
 * check boxes, and ApplyChanges copies them back. The member-list box also governs the
 * after-first-char box, which is enabled only while the member-list box is checked, both after
 * loading and whenever the user toggles it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
    public class TextEditorGeneralOptions : BaseOptionsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        private Label lbDisplay;
        private Label lbSettings;
        /// <summary>
        /// lbTextSettingsPan, lbDisplayPan and label1 carry no text; each is a 352 by 2 pixel
        /// Fixed3D label drawn as a horizontal rule beside a section heading.
        /// </summary>
        private Label lbTextSettingsPan;
        private CheckBox chkVirtualWhitespace;
        private CheckBox chkBracketMatching;
        private CheckBox chkIndicatorMargin;
        private CheckBox chkVScroll;
        private CheckBox chkHScroll;
        private Label lbDisplayPan;
        private CheckBox chkLineNumbers;
        private CheckBox chkAutoList;
        private CheckBox chkCharTyped;
        private CheckBox chkParameterInfo;
        private CheckBox chkQuickInfo;
        private Label label1;
        private Label lbStatementCompletion;


        public TextEditorGeneralOptions()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Captions are assigned after InitializeComponent because the labels and check boxes
            // only exist once it has created them.
            InitializeText();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbDisplay = new Label();
            this.lbSettings = new Label();
            this.lbTextSettingsPan = new Label();
            this.chkVirtualWhitespace = new CheckBox();
            this.chkBracketMatching = new CheckBox();
            this.chkIndicatorMargin = new CheckBox();
            this.chkVScroll = new CheckBox();
            this.chkHScroll = new CheckBox();
            this.lbDisplayPan = new Label();
            this.chkLineNumbers = new CheckBox();
            this.chkAutoList = new CheckBox();
            this.chkCharTyped = new CheckBox();
            this.chkParameterInfo = new CheckBox();
            this.chkQuickInfo = new CheckBox();
            this.label1 = new Label();
            this.lbStatementCompletion = new Label();            
            this.SuspendLayout();
            // 
            // lbDisplay
            // 
            this.lbDisplay.AutoSize = true;
            this.lbDisplay.Location = new System.Drawing.Point(8, 176);
            this.lbDisplay.Name = "lbDisplay";
            this.lbDisplay.Size = new System.Drawing.Size(41, 16);
            this.lbDisplay.TabIndex = 100;
            // 
            // lbSettings
            // 
            this.lbSettings.AutoSize = true;
            this.lbSettings.Location = new System.Drawing.Point(8, 112);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 16);
            this.lbSettings.TabIndex = 100;
            // 
            // lbTextSettingsPan
            // 
            this.lbTextSettingsPan.BorderStyle = BorderStyle.Fixed3D;
            this.lbTextSettingsPan.Location = new System.Drawing.Point(52, 120);
            this.lbTextSettingsPan.Name = "lbTextSettingsPan";
            this.lbTextSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.lbTextSettingsPan.TabIndex = 26;
            // 
            // chkVirtualWhitespace
            // 
            this.chkVirtualWhitespace.FlatStyle = FlatStyle.System;
            this.chkVirtualWhitespace.Location = new System.Drawing.Point(16, 128);
            this.chkVirtualWhitespace.Name = "chkVirtualWhitespace";
            this.chkVirtualWhitespace.Size = new System.Drawing.Size(152, 18);
            this.chkVirtualWhitespace.TabIndex = 5;
            // 
            // chkBracketMatching
            // 
            this.chkBracketMatching.FlatStyle = FlatStyle.System;
            this.chkBracketMatching.Location = new System.Drawing.Point(16, 152);
            this.chkBracketMatching.Name = "chkBracketMatching";
            this.chkBracketMatching.Size = new System.Drawing.Size(216, 18);
            this.chkBracketMatching.TabIndex = 6;
            // 
            // chkIndicatorMargin
            // 
            this.chkIndicatorMargin.FlatStyle = FlatStyle.System;
            this.chkIndicatorMargin.Location = new System.Drawing.Point(16, 215);
            this.chkIndicatorMargin.Name = "chkIndicatorMargin";
            this.chkIndicatorMargin.Size = new System.Drawing.Size(144, 18);

            this.chkIndicatorMargin.TabIndex = 8;
            // 
            // chkVScroll
            // 
            this.chkVScroll.FlatStyle = FlatStyle.System;
            this.chkVScroll.Location = new System.Drawing.Point(16, 238);
            this.chkVScroll.Name = "chkVScroll";
            this.chkVScroll.Size = new System.Drawing.Size(216, 18);
            this.chkVScroll.TabIndex = 9;
            // 
            // chkHScroll
            // 
            this.chkHScroll.FlatStyle = FlatStyle.System;
            this.chkHScroll.Location = new System.Drawing.Point(16, 263);
            this.chkHScroll.Name = "chkHScroll";
            this.chkHScroll.Size = new System.Drawing.Size(216, 16);
            this.chkHScroll.TabIndex = 10;
            // 
            // lbDisplayPan
            // 
            this.lbDisplayPan.BorderStyle = BorderStyle.Fixed3D;
            this.lbDisplayPan.Location = new System.Drawing.Point(52, 184);
            this.lbDisplayPan.Name = "lbDisplayPan";
            this.lbDisplayPan.Size = new System.Drawing.Size(352, 2);
            this.lbDisplayPan.TabIndex = 19;
            // 
            // chkLineNumbers
            // 
            this.chkLineNumbers.FlatStyle = FlatStyle.System;
            this.chkLineNumbers.Location = new System.Drawing.Point(16, 192);
            this.chkLineNumbers.Name = "chkLineNumbers";
            this.chkLineNumbers.Size = new System.Drawing.Size(144, 18);

            this.chkLineNumbers.TabIndex = 7;
            // 
            // chkAutoList
            // 
            this.chkAutoList.FlatStyle = FlatStyle.System;
            this.chkAutoList.Location = new System.Drawing.Point(16, 16);
            this.chkAutoList.Name = "chkAutoList";
            this.chkAutoList.Size = new System.Drawing.Size(344, 18);
            this.chkAutoList.TabIndex = 1;
            this.chkAutoList.CheckedChanged += new EventHandler(chkAutoList_CheckedChanged);
            // 
            // chkCharTyped
            // 
            this.chkCharTyped.FlatStyle = FlatStyle.System;
            this.chkCharTyped.Location = new System.Drawing.Point(32, 40);
            this.chkCharTyped.Name = "chkCharTyped";
            this.chkCharTyped.Size = new System.Drawing.Size(400, 18);
            this.chkCharTyped.TabIndex = 2;
            // 
            // chkParameterInfo
            // 
            this.chkParameterInfo.FlatStyle = FlatStyle.System;
            this.chkParameterInfo.Location = new System.Drawing.Point(16, 65);
            this.chkParameterInfo.Name = "chkParameterInfo";
            this.chkParameterInfo.Size = new System.Drawing.Size(208, 16);
            this.chkParameterInfo.TabIndex = 3;
            // 
            // chkQuickInfo
            // 
            this.chkQuickInfo.FlatStyle = FlatStyle.System;
            this.chkQuickInfo.Location = new System.Drawing.Point(16, 88);
            this.chkQuickInfo.Name = "chkQuickInfo";
            this.chkQuickInfo.Size = new System.Drawing.Size(208, 16);
            this.chkQuickInfo.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.BorderStyle = BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(52, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(352, 2);
            this.label1.TabIndex = 107;
            // 
            // lbStatementCompletion
            // 
            this.lbStatementCompletion.AutoSize = true;
            this.lbStatementCompletion.Location = new System.Drawing.Point(8, 0);
            this.lbStatementCompletion.Name = "lbStatementCompletion";
            this.lbStatementCompletion.Size = new System.Drawing.Size(114, 16);
            this.lbStatementCompletion.TabIndex = 108;
            // 
            // TextEditorGeneralOptions
            // 
            this.Controls.Add(this.lbStatementCompletion);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkQuickInfo);
            this.Controls.Add(this.chkParameterInfo);
            this.Controls.Add(this.chkAutoList);
            this.Controls.Add(this.chkCharTyped);
            this.Controls.Add(this.lbDisplay);
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.lbTextSettingsPan);
            this.Controls.Add(this.chkVirtualWhitespace);
            this.Controls.Add(this.chkBracketMatching);
            this.Controls.Add(this.chkIndicatorMargin);
            this.Controls.Add(this.chkVScroll);
            this.Controls.Add(this.chkHScroll);
            this.Controls.Add(this.lbDisplayPan);
            this.Controls.Add(this.chkLineNumbers);
            this.Name = "TextEditorGeneralOptions";

            this.Size = new System.Drawing.Size(408, 292);
            this.ResumeLayout(false);
        }
        #endregion

        private void InitializeText()
        {
            lbDisplay.Text = OptionsRes.TextEditorGeneralOptions_lbDisplayText; 
            lbSettings.Text = OptionsRes.TextEditorGeneralOptions_lbSettingsText; 
            chkVirtualWhitespace.Text = OptionsRes.TextEditorGeneralOptions_chkVirtualWhitespaceText; 
            chkBracketMatching.Text = OptionsRes.TextEditorGeneralOptions_chkBracketMatchingText; 
            chkIndicatorMargin.Text = OptionsRes.TextEditorGeneralOptions_chkIndicatorMarginText; 
            chkVScroll.Text = OptionsRes.TextEditorGeneralOptions_chkVScrollText; 
            chkHScroll.Text = OptionsRes.TextEditorGeneralOptions_chkHScrollText; 
            chkLineNumbers.Text = OptionsRes.TextEditorGeneralOptions_chkLineNumbersText; 
            chkAutoList.Text = OptionsRes.TextEditorGeneralOptions_chkAutoListText; 
            chkCharTyped.Text = OptionsRes.TextEditorGeneralOptions_chkCharTypedText; 
            chkParameterInfo.Text = OptionsRes.TextEditorGeneralOptions_chkParameterInfoText; 
            chkQuickInfo.Text = OptionsRes.TextEditorGeneralOptions_chkQuickInfoText; 
            lbStatementCompletion.Text = OptionsRes.TextEditorGeneralOptions_lbStatementCompletionText;
        }


        private void chkAutoList_CheckedChanged(object sender, EventArgs e)
        {
            // A disabled check box keeps its Checked value, so ApplyChanges still saves
            // ShowAfterFirstCharTyped while member listing is off.
            chkCharTyped.Enabled = chkAutoList.Checked;
        }
                
        public override void LoadToControls()
        {
            // The cast throws InvalidCastException if ServiceManager.Options is not an
            // OptionService.
            OptionService srv = (OptionService)ServiceManager.Options;

            chkParameterInfo.Checked = srv.ShowParameterInfo;
            chkQuickInfo.Checked = srv.ShowQuickInfo;
            chkAutoList.Checked = srv.AutoListMembers;
            chkCharTyped.Checked = srv.ShowAfterFirstCharTyped;
            // Setting Checked raises CheckedChanged only when the value actually changes, so if
            // AutoListMembers matches the box's current state the handler does not run; the
            // enabled state is therefore set here directly.
            chkCharTyped.Enabled = chkAutoList.Checked;
            
            chkVirtualWhitespace.Checked = srv.VirtualWhitespace;
            chkBracketMatching.Checked = srv.BracketMatching;
            chkLineNumbers.Checked = srv.ShowLineNumbers;
            chkIndicatorMargin.Checked = srv.ShowIndicatorMargin;
            chkVScroll.Checked = srv.ShowVScroll;
            chkHScroll.Checked = srv.ShowHScroll;
        }

        public override void ApplyChanges()
        {
            OptionService srv = (OptionService)ServiceManager.Options;

            // Each check box writes back to the same property it was loaded from, so a load
            // followed by an apply with no user edits leaves these service values as they were.
            srv.AutoListMembers = chkAutoList.Checked;
            srv.ShowAfterFirstCharTyped = chkCharTyped.Checked;
            srv.ShowParameterInfo = chkParameterInfo.Checked;
            srv.ShowQuickInfo = chkQuickInfo.Checked;
            
            srv.VirtualWhitespace = chkVirtualWhitespace.Checked;
            srv.BracketMatching = chkBracketMatching.Checked;
            srv.ShowLineNumbers = chkLineNumbers.Checked;
            srv.ShowIndicatorMargin = chkIndicatorMargin.Checked;
            srv.ShowVScroll = chkVScroll.Checked;
            srv.ShowHScroll = chkHScroll.Checked;
    
        }
    }
}
