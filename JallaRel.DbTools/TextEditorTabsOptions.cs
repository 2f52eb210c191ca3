/*
 * Provides an options page for the text editor's indent style, tab size and tab-versus-spaces
 * setting, backed by the shared OptionService from ServiceManager.Options. LoadToControls turns
 * the service values into radio button states and text, and ApplyChanges turns them back.
 * ValidateControls checks that the tab size text is an integer from 1 to 255. ApplyChanges parses
 * the tab size without a check of its own, so it relies on text that ValidateControls accepts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
    public class TextEditorTabsOptions : BaseOptionsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        private Label label2;
        private Label label4;
        private Label lbTextSettingsPan;
        private RadioButton rbBlockIndent;
        private RadioButton rbNoneIndent;
        private RadioButton rbSmartIndent;
        private TextBox edTabSize;
        private Label lbTabSize;
        /// <summary>
        /// panel1 holds rbKeepTabs and rbInsertSpaces in a separate container, so WinForms treats
        /// them as their own radio group and checking one of them does not clear the indent-style
        /// buttons.
        /// </summary>
        private Panel panel1;
        private RadioButton rbKeepTabs;
        private RadioButton rbInsertSpaces;
        private Label lbDisplayPan;


        public TextEditorTabsOptions()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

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
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lbTextSettingsPan = new System.Windows.Forms.Label();
            this.lbDisplayPan = new System.Windows.Forms.Label();
            this.rbBlockIndent = new System.Windows.Forms.RadioButton();
            this.rbNoneIndent = new System.Windows.Forms.RadioButton();
            this.rbSmartIndent = new System.Windows.Forms.RadioButton();
            this.edTabSize = new System.Windows.Forms.TextBox();
            this.lbTabSize = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbKeepTabs = new System.Windows.Forms.RadioButton();
            this.rbInsertSpaces = new System.Windows.Forms.RadioButton();            
            this.panel1.SuspendLayout();            
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 16);
            this.label2.TabIndex = 100;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 16);
            this.label4.TabIndex = 100;
            // 
            // lbTextSettingsPan
            // 
            this.lbTextSettingsPan.BorderStyle = BorderStyle.Fixed3D;
            this.lbTextSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbTextSettingsPan.Name = "lbTextSettingsPan";
            this.lbTextSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.lbTextSettingsPan.TabIndex = 26;
            // 
            // lbDisplayPan
            // 
            this.lbDisplayPan.BorderStyle = BorderStyle.Fixed3D;
            this.lbDisplayPan.Location = new System.Drawing.Point(48, 112);
            this.lbDisplayPan.Name = "lbDisplayPan";
            this.lbDisplayPan.Size = new System.Drawing.Size(356, 2);
            this.lbDisplayPan.TabIndex = 19;
            // 
            // rbBlockIndent
            // 
            this.rbBlockIndent.Checked = true;
            this.rbBlockIndent.FlatStyle = FlatStyle.System;
            this.rbBlockIndent.Location = new System.Drawing.Point(16, 48);
            this.rbBlockIndent.Name = "rbBlockIndent";
            this.rbBlockIndent.Size = new System.Drawing.Size(120, 18);
            this.rbBlockIndent.TabIndex = 102;
            this.rbBlockIndent.TabStop = true;
            // 
            // rbNoneIndent
            // 
            this.rbNoneIndent.FlatStyle = FlatStyle.System;
            this.rbNoneIndent.Location = new System.Drawing.Point(16, 24);
            this.rbNoneIndent.Name = "rbNoneIndent";
            this.rbNoneIndent.Size = new System.Drawing.Size(120, 18);
            this.rbNoneIndent.TabIndex = 101;
            // 
            // rbSmartIndent
            // 
            this.rbSmartIndent.FlatStyle = FlatStyle.System;
            this.rbSmartIndent.Location = new System.Drawing.Point(16, 72);
            this.rbSmartIndent.Name = "rbSmartIndent";
            this.rbSmartIndent.Size = new System.Drawing.Size(120, 18);
            this.rbSmartIndent.TabIndex = 103;
            // 
            // edTabSize
            // 
            this.edTabSize.Location = new System.Drawing.Point(120, 125);
            this.edTabSize.Name = "edTabSize";
            this.edTabSize.Size = new System.Drawing.Size(64, 20);
            this.edTabSize.TabIndex = 107;
            this.edTabSize.Text = "";
            // 
            // lbTabSize
            // 
            this.lbTabSize.AutoSize = true;
            this.lbTabSize.FlatStyle = FlatStyle.System;
            this.lbTabSize.Location = new System.Drawing.Point(16, 129);
            this.lbTabSize.Name = "lbTabSize";
            this.lbTabSize.Size = new System.Drawing.Size(0, 16);
            this.lbTabSize.TabIndex = 106;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbKeepTabs);
            this.panel1.Controls.Add(this.rbInsertSpaces);
            this.panel1.Location = new System.Drawing.Point(16, 153);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 48);
            this.panel1.TabIndex = 115;
            // 
            // rbKeepTabs
            // 
            this.rbKeepTabs.FlatStyle = FlatStyle.System;
            this.rbKeepTabs.Location = new System.Drawing.Point(0, 24);
            this.rbKeepTabs.Name = "rbKeepTabs";
            this.rbKeepTabs.Size = new System.Drawing.Size(200, 24);
            this.rbKeepTabs.TabIndex = 117;
            // 
            // rbInsertSpaces
            // 
            this.rbInsertSpaces.FlatStyle = FlatStyle.System;
            this.rbInsertSpaces.Location = new System.Drawing.Point(0, 0);
            this.rbInsertSpaces.Name = "rbInsertSpaces";
            this.rbInsertSpaces.Size = new System.Drawing.Size(168, 24);
            this.rbInsertSpaces.TabIndex = 115;
            // 
            // TextEditorTabsOptions
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.edTabSize);
            this.Controls.Add(this.lbTabSize);
            this.Controls.Add(this.rbBlockIndent);
            this.Controls.Add(this.rbNoneIndent);
            this.Controls.Add(this.rbSmartIndent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lbTextSettingsPan);
            this.Controls.Add(this.lbDisplayPan);            
            this.Name = "TextEditorTabsOptions";

            this.Size = new System.Drawing.Size(408, 292);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);            
        }
        #endregion

        private void InitializeText()
        {
            rbKeepTabs.Text = OptionsRes.TextEditorTabsOptions_rbKeepTabsText; 
            rbInsertSpaces.Text = OptionsRes.TextEditorTabsOptions_rbInsertSpacesText; 
            rbBlockIndent.Text = OptionsRes.TextEditorTabsOptions_rbBlockIndentText; 
            rbNoneIndent.Text = OptionsRes.TextEditorTabsOptions_rbNoneIndentText; 
            rbSmartIndent.Text = OptionsRes.TextEditorTabsOptions_rbSmartIndentText; 
            lbTabSize.Text = OptionsRes.TextEditorTabsOptions_lbTabSizeText; 
            label2.Text = OptionsRes.TextEditorTabsOptions_label2Text; 
            label4.Text = OptionsRes.TextEditorTabsOptions_label4Text; 
        }


        public override void LoadToControls()
        {
            OptionService srv = (OptionService)ServiceManager.Options;

            switch (srv.IndentStyle)
            {
                case IndentStyle.Block:
                    rbBlockIndent.Checked = true;
                    break;
                case IndentStyle.Smart:
                    rbSmartIndent.Checked = true;
                    break;
                case IndentStyle.None:
                // Any IndentStyle value other than Block or Smart falls through to the None
                // button, which mirrors ApplyChanges writing None when neither Block nor Smart is
                // checked.
                default:
                    rbNoneIndent.Checked = true;
                    break;
            }


            edTabSize.Text = Convert.ToString(srv.TabSize);

            rbKeepTabs.Checked = srv.KeepTabs;
            // Unchecking rbKeepTabs does not check its partner, so when KeepTabs is false
            // rbInsertSpaces is checked explicitly to leave one of the pair selected.
            if (!rbKeepTabs.Checked)
                rbInsertSpaces.Checked = true;

        }

        public override void ApplyChanges()
        {
            OptionService srv = (OptionService)ServiceManager.Options;

            if (rbBlockIndent.Checked)
                srv.IndentStyle = IndentStyle.Block;
            else if (rbSmartIndent.Checked)
                srv.IndentStyle = IndentStyle.Smart;
            else
                srv.IndentStyle = IndentStyle.None;

            srv.TabSize = Convert.ToInt32(edTabSize.Text);

            srv.KeepTabs = rbKeepTabs.Checked;
        }

        public override void ValidateControls()
        {
            try
            {
                // For example "8" passes, while "0" or "300" fails the range test, and "abc" or an
                // empty box makes Convert.ToInt32 throw.
                int tmp = Convert.ToInt32(edTabSize.Text);
                if (tmp < 1 || tmp > 255)
                    throw new Exception(SR.InvalidTabSize);
            }
            catch
            {
                // Both the range exception and any parse or overflow exception land here and are
                // replaced by one exception carrying SR.InvalidTabSize, so the caller sees the
                // same message for every bad input.
                throw new Exception(SR.InvalidTabSize);
            }
        }
    }
}
