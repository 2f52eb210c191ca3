/*
 * Option page that maps three environment settings to check boxes. LoadToControls copies the
 * settings from ServiceManager.Options into the boxes, and ApplyChanges writes them back. Both pin
 * settings are stored inverted, so a checked box means the option is false. The second pin box is
 * enabled only while the first is checked, both on load and whenever the first one changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
   public class EnvGeneralOptions : BaseOptionsControl
   {
      protected System.Windows.Forms.Label label6;
      protected System.Windows.Forms.Label lbSettingsPan;
      protected System.Windows.Forms.CheckBox chkStopOnError;
      protected System.Windows.Forms.CheckBox chkPinDocumentsByDefault;
      protected System.Windows.Forms.CheckBox chkPinDocumentsDbSourceObject;

      private System.ComponentModel.IContainer components = null;

      #region Construction

      /// <summary>
      /// InitializeStrings must follow InitializeComponent, which creates the label and check boxes
      /// it writes text into.
      /// </summary>
      public EnvGeneralOptions()
      {
         InitializeComponent();
         InitializeStrings();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }		
      #endregion

      #region Control Members
      public override void LoadToControls()
      {
         chkStopOnError.Checked = ServiceManager.Options.StopOnError;
         // Inverted: PinDocumentByDefault true shows an unchecked box, and ApplyChanges inverts
         // again, so an unchanged page writes the same value back.
         chkPinDocumentsByDefault.Checked = !ServiceManager.Options.PinDocumentByDefault;
         // Enabled is set explicitly because CheckedChanged fires only when Checked actually
         // changes, which it may not during a load.
         chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;
         chkPinDocumentsDbSourceObject.Checked = !ServiceManager.Options.PinDocumentDbSourceObject;
      }

      public override void ApplyChanges()
      {
         ServiceManager.Options.StopOnError = chkStopOnError.Checked;
         ServiceManager.Options.PinDocumentByDefault = !chkPinDocumentsByDefault.Checked;
         ServiceManager.Options.PinDocumentDbSourceObject = !chkPinDocumentsDbSourceObject.Checked;
      }
      #endregion

      #region Windows Form Designer generated code
      private void InitializeComponent()
      {
         this.Size = new System.Drawing.Size(400, 271);
         this.label6 = new System.Windows.Forms.Label();
         this.lbSettingsPan = new System.Windows.Forms.Label();
         this.chkStopOnError = new System.Windows.Forms.CheckBox();
         this.chkPinDocumentsByDefault = new System.Windows.Forms.CheckBox();
         this.chkPinDocumentsDbSourceObject = new System.Windows.Forms.CheckBox();
         this.SuspendLayout();
         // 
         // label6
         // 
         this.label6.AutoSize = true;
         this.label6.Location = new System.Drawing.Point(8, 0);
         this.label6.Name = "label6";
         this.label6.Size = new System.Drawing.Size(45, 13);
         this.label6.TabIndex = 0;
         // 
         // lbSettingsPan
         // 
         this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
         this.lbSettingsPan.Name = "lbSettingsPan";
         this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
         this.lbSettingsPan.TabIndex = 19;
         // 
         // chkStopOnError
         //          
         this.chkStopOnError.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.chkStopOnError.Location = new System.Drawing.Point(16, 24);
         this.chkStopOnError.Name = "chkStopOnError";
         this.chkStopOnError.Size = new System.Drawing.Size(400, 18);
         this.chkStopOnError.TabIndex = 1;
         // 
         // chkPinDocumentsByDefault
         // 
         this.chkPinDocumentsByDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.chkPinDocumentsByDefault.Location = new System.Drawing.Point(16, 45);
         this.chkPinDocumentsByDefault.Name = "chkPinDocumentsByDefault";
         this.chkPinDocumentsByDefault.Size = new System.Drawing.Size(300, 18);
         this.chkPinDocumentsByDefault.TabIndex = 3;
         this.chkPinDocumentsByDefault.CheckedChanged += new System.EventHandler(this.chkPinDocumentByDefault_CheckedChanged);
         // 
         // chkPinDocumentsDbSourceObject
         // 
         this.chkPinDocumentsDbSourceObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.chkPinDocumentsDbSourceObject.Location = new System.Drawing.Point(32, 66);
         this.chkPinDocumentsDbSourceObject.Name = "chkPinDocumentsDbSourceObject";
         this.chkPinDocumentsDbSourceObject.Size = new System.Drawing.Size(300, 18);
         this.chkPinDocumentsDbSourceObject.TabIndex = 4;
         // 
         // EnvGeneralOptions
         // 
         this.Controls.AddRange(new System.Windows.Forms.Control[] {            
            this.label6,
            this.chkStopOnError,
            this.chkPinDocumentsByDefault,
            this.chkPinDocumentsDbSourceObject,
            this.lbSettingsPan});
         this.Name = "EnvGeneralOptions";
         this.Size = new System.Drawing.Size(428, 307);
         this.ResumeLayout(false);

      }

      #endregion

      private void InitializeStrings()
      {
         chkStopOnError.Text = OptionsRes.EnvGeneralOptions_chkStopOnErrorText;
         chkPinDocumentsDbSourceObject.Text = OptionsRes.EnvGeneralOptions_chkPinDocumentsDbSourceObjectText;
         chkPinDocumentsByDefault.Text = OptionsRes.EnvGeneralOptions_chkPinDocumentsByDefaultText;
         label6.Text = OptionsRes.EnvGeneralOptions_label6Text;
      }

      /// <summary>
      /// The sub-option stays usable only while the first box is checked, that is, while
      /// PinDocumentByDefault would be saved as false.
      /// </summary>
      private void chkPinDocumentByDefault_CheckedChanged(object sender, System.EventArgs e)
      {
         chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;      
      }
   }
}
