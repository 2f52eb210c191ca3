using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.App {
  /// <summary>
  /// Application splash screen.
  /// </summary>
  public class SplashForm : Form {
    #region Static members
    /// <summary>
    /// Only one splash exists at a time. Show replaces this reference.
    /// </summary>
    private static SplashForm form = null;

    public static void Show() {
      form = new SplashForm();
      ((Control)form).Show();
      // Under Mono the form is only mapped once its window notices are read; until then Update
      // cannot paint it.
      Application.DoEvents();
      ((Control)form).Update();
    }

    /// <summary>
    /// Hides Control.Update so Startup can repaint the splash between slow steps. Does nothing when
    /// no splash is shown.
    /// </summary>
    public static new void Update() {
      if (form != null) {
        form.BringToFront();
        ((Control)form).Update();
      }
    }

    /// <summary>
    /// Clearing the reference makes later Update and Hide calls do nothing.
    /// </summary>
    public static void Hide() {
      if (form != null) {
        form.Close();
        form.Dispose();
        form = null;
      }
    }
    #endregion

    private System.Windows.Forms.PictureBox splashPictureBox;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private SplashForm() {
      InitializeComponent();
      Font = WinUtils.FontTahoma;
      splashPictureBox.Image = MiscUtils.GetBitmap(GetType().Assembly, "Splash.jpg");
      splashPictureBox.Location = new Point(0, 0);
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // The bitmap loaded in the constructor belongs to this form and is released here.
        if (splashPictureBox.Image != null) splashPictureBox.Image.Dispose();
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        cp.Style &= ~0x00800000; // Turn off border (WS_BORDER)
        return cp;
      }
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad (e);
      //  auto size the form to always match the bitmap, because we don't have a border
      this.Size = splashPictureBox.Size;
      //  center splash form on the primary screen
      Size size = Screen.PrimaryScreen.WorkingArea.Size;
      // Example: a 1280x1024 working area and a 400x300 form give Left 440 and Top 362.
      this.Left = (size.Width - this.Width) / 2;
      this.Top = (size.Height - this.Height) / 2;
    }

    #region Interface Builder stuff
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.splashPictureBox = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // splashPictureBox
      // 
      this.splashPictureBox.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.splashPictureBox.Name = "pictureBox";
      this.splashPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.splashPictureBox.TabIndex = 0;
      this.splashPictureBox.TabStop = false;
      this.splashPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.splashPictureBox_Paint);
      // 
      // SplashForm
      // 
      this.AutoScale = false;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.splashPictureBox});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "SplashForm";
      this.ControlBox = false;
      this.ShowInTaskbar = false;
      this.Text = "";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Both lines are right-aligned 20 px from the form's right edge. The version is drawn at y 90
    /// and the trial line above it at y 70.
    /// </summary>
    private void splashPictureBox_Paint(object sender, PaintEventArgs e) {
      //  splash screen doubles as a heads-up display - so we write the version on it...
      Version version = Assembly.GetEntryAssembly().GetName().Version;
      string text = String.Format("{0} {1}.{2}.{3}",
        SR.Version, version.Major, version.Minor, version.Build);
      Brush brush = Brushes.Black;
      SizeF size = e.Graphics.MeasureString(text, this.Font);
      float x = this.Width - size.Width - 20;
      e.Graphics.DrawString(text, this.Font, brush, x, 90);
      WinUtils.FixFPU();
      // ...and the number of days left on the trial version.
      Font font = new Font(Font.FontFamily, 8, FontStyle.Bold);
      brush = Brushes.Red;
      text = "Trial days left: " + TrialForm.DaysLeft + " of " + TrialForm.TrialPeriod;
      size = e.Graphics.MeasureString(text, font);
      x = this.Width - size.Width - 20;
      e.Graphics.DrawString(text, font, brush, x, 70);
    }
  }
}
